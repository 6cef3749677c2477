/*
 * Once crumble() is called, animates the tile over fixed ticks, plays a sound midway, then
 * deactivates it.
 */
using UnityEngine;

public class CrumbleTile : MonoBehaviour {
	
	public Sprite[] animSprites;

	private SpriteRenderer spriteRenderer;
	private int crumbleTimer=0;
	
	
	// Use this for initialization
	void Start () {
		spriteRenderer = this.renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];
	}
	
	void FixedUpdate () {
		if(crumbleTimer > 0)
		{
			// The index jumps every three ticks (timer 4 shows frame 3) up to 27, so 28 sprites
			// are needed.
			spriteRenderer.sprite = animSprites[(crumbleTimer/3)*3];
			crumbleTimer ++;
			if(crumbleTimer == 14)
			{
				SoundManager.instance.playSound(Persistent.instance.crumbleAudioClip, 0.6f);
			}
			if(crumbleTimer >= 29)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	
	public void crumble()
	{
		if(crumbleTimer == 0)
		{
			crumbleTimer = 1;
		}
	}
}
