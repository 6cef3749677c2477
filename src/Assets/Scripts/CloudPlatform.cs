using UnityEngine;

public class CloudPlatform : MonoBehaviour {
	private float offsetY;
	private float feetOffset;

	private BoxCollider2D collider;

	public GameObject flame;

	// Use this for initialization
	void Start () {
		if(GameController.instance.character != null)
		{
			SpriteRenderer spriteRenderer = GameController.instance.character.renderer as SpriteRenderer;
			feetOffset = spriteRenderer.bounds.size.y/3.0f;
		}
		collider = this.GetComponent<BoxCollider2D>();
	}
	
	// Update is called once per frame
	void Update () {
		Character character = GameController.instance.character;
		if(GameController.instance.character != null)
		{
			SpriteRenderer spriteRenderer = GameController.instance.character.renderer as SpriteRenderer;
			feetOffset = spriteRenderer.bounds.size.y/3.0f;
		}

		if(character != null && collider.transform.position.y + offsetY // the position of the cloud
		   < character.transform.position.y - feetOffset // the position of the ground the character is running on
		   && character.rigidbody2D.velocity.y <= 0)
		{
			// character is above the ground, and moving downwards or still
			collider.enabled = true;
		}
		// player is either below the ground, or above the ground while moving upwards
		else
		{
			collider.enabled = false;
		}
	}
}
