/*
 * Plays a spike trap's one-time extend animation. Calling trigger() starts a frame counter that
 * Update advances once per frame. From 24 to 32 the counter swaps the sprite every two frames, and
 * at 28 it marks the trap out and plays a sound. The counter is never reset, so the trap fires
 * only once.
 */
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
	public Sprite[] animSprites;
	
	private bool isOut;
	
	private SpriteRenderer spriteRenderer;
	private int triggerTimer;
	
	void Start ()
	{
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites [0];
	}
	
	void Update ()
	{
		if (triggerTimer > 0) {
			triggerTimer++;
			// The counter starts at 1 and gains one per Update, so this first change comes 23
			// frames after trigger.
			if (triggerTimer == 24) {
				spriteRenderer.enabled = true;
				spriteRenderer.sprite = animSprites [0];
			}
			if (triggerTimer == 26) {
				spriteRenderer.enabled = true;
				spriteRenderer.sprite = animSprites [1];
			}
			if (triggerTimer == 28) {
				spriteRenderer.sprite = animSprites [2];
				isOut = true;
				SoundManager.instance.playSound (Persistent.instance.spiketrapAudioClip, 0.65f);
			}
			if (triggerTimer == 30)
				spriteRenderer.sprite = animSprites [3];
			if (triggerTimer == 32)
				spriteRenderer.sprite = animSprites [4];
		}
	}
		
	public void trigger ()
	{
		// Only starts from idle, so later calls never restart the sequence.
		if (triggerTimer == 0)
			triggerTimer = 1;
	}
	
	public bool getOut ()
	{
		return isOut;
	}
}
