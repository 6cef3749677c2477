/*
 * Runs a cannon's animation and firing cycle on FixedUpdate ticks, only while its room is current.
 * The timer counts from 0 to 149 and wraps; ticks 0 to 49 play frames, tick 16 fires, and frame 49
 * is held for the rest of the cycle.
 */
using UnityEngine;

public class CannonTile : MonoBehaviour {
	private const int FIRE_TIMER = 150;
	
	public Sprite[] animSprites;
	
	private SpriteRenderer spriteRenderer;
	
	/// <summary>
	/// Starting at 50 delays the first shot by 100+16 = 116 ticks; variant 2 starts at 125, so it
	/// fires after 25+16 = 41 ticks, half a cycle offset.
	/// </summary>
	private int timer = 50; 
	
	int rotation;
	bool flippedX;
	
	public Transform bulletSpot;
	private int variant = 1;
	
	// Use this for initialization
	void Start () {
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];
	}
	
	public void setup(int r, bool f, Vector3 pos, int v)
	{
		rotation = r;
		flippedX = f;
		variant = v;
		if (variant == 2){
			timer = FIRE_TIMER/2+50;
		}
	}

	void FixedUpdate () {
		GameObject room = transform.parent.gameObject;
		if(room != GameController.instance.currentRoom)
			return;
		
		if(timer <= 49)
		{
			spriteRenderer.sprite = animSprites[timer];
			if(timer == 16)
			{
				fire();
			}
		}
		else
		{
			spriteRenderer.sprite = animSprites[49];
		}
		timer++;
		
		if(timer == FIRE_TIMER)
		{
			timer = 0;
		}
	}
	
	void fire()
	{
		// A horizontal flip swaps 0 with 180 and 90 with -90.
		int r = rotation;
		if(flippedX)
		{
			if(rotation == 0)
				r = 180;
			else if(rotation == 180)
				r = 0;
			else if(rotation == 90)
				r = -90;
			else if(rotation == -90)
				r = 90;
		}
		
		// The bullet is placed relative to the current room's origin.
		GameController.instance.createBullet( bulletSpot.position - GameController.instance.currentRoom.transform.position, r);
		
		SoundManager.instance.playSound(Persistent.instance.bulletAudioClip,0.7f,false);
		
	}

}
