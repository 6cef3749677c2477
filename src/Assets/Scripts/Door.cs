/*
 * Closes a door on request by enabling its collider, then animates one frame per physics tick,
 * with screen shake and an impact sound at tick 7.
 */
using UnityEngine;

public class Door : MonoBehaviour {
	
	public Sprite[] animSprites;

	private SpriteRenderer spriteRenderer;
	private BoxCollider2D collider;
	private int timer=0;

	// Use this for initialization
	void Start () {
		spriteRenderer = this.renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];

		collider = this.GetComponent<BoxCollider2D>();
		collider.enabled = false;
	}
	
	void FixedUpdate () {
		if(timer > 0)
		{
			// The timer indexes frames directly up to 22, so 23 sprites are needed.
			spriteRenderer.sprite = animSprites[(timer)];
			timer ++;
			if(timer == 7)
			{
				GameController.instance.screenShake(0.2f, 1.7f);
				SoundManager.instance.playSound(Persistent.instance.doorHitAudioClip, 0.4f);
			}
			if(timer >= 23)
			{
				// Resetting lets close() replay the animation, while the collider stays enabled.
				timer = 0;
			}
		}
	}
	
	public void close()
	{
		if(timer == 0)
		{
			timer = 1;
			collider.enabled = true;
			SoundManager.instance.playSound(Persistent.instance.doorCloseAudioClip, 0.3f);
		}
	}
}
