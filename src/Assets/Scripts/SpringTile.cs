/*
 * Launches the character upward. trigger() sets the character's vertical velocity to force, starts
 * the animation and plays a sound. Update then shows animSprites[1] through [9], one per frame,
 * before returning to sprite 0, so at least ten sprites are required.
 */
using UnityEngine;

public class SpringTile : MonoBehaviour
{
	
	const float force = 6f;
	public Sprite[] animSprites;
	
	private SpriteRenderer spriteRenderer;
	private int timer;
	
	void Start ()
	{
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites [0];
	}
	
	void Update ()
	{
		if (timer > 0) {
			spriteRenderer.sprite = animSprites [timer];
			timer++;
			if (timer >= 10) {
				timer = 0;			
				spriteRenderer.sprite = animSprites [0];
			}
		}
	}
	
	public void trigger ()
	{
		// Ignored while the animation runs, giving one launch per cycle.
		if (timer == 0) {
			Character character = GameController.instance.character;
			
			BoxCollider2D collider = GetComponent<BoxCollider2D> ();
			// Compares only transform y positions, so a character whose position is lower than the
			// spring's is not launched.
			if (collider.transform.position.y > character.transform.position.y)
				return;
			
			timer = 1;
			character.rigidbody2D.velocity = new Vector2 (character.rigidbody2D.velocity.x, force);
			SoundManager.instance.playSound (Persistent.instance.springAudioClip, 0.8f);
		}
	}
}
