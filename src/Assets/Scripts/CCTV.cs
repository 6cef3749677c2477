/*
 * Turns a camera sprite toward the character by picking one of 13 frames from the angle between
 * them. It moves at most one frame per Update and mirrors the frame order when flipped.
 */
using UnityEngine;

public class CCTV : MonoBehaviour {
	public Sprite[] animSprites;

	private SpriteRenderer spriteRenderer;
	
	bool flipped;

	private int frame;
	
	private int lastFrame;
	
	void Start () {
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];
	}

	public void setup(bool f)
	{
		flipped = f;
	}

	// Update is called once per frame
	void Update () {
		
		Character c = GameController.instance.character;
		if (c == null)
			return;
		
		Vector2 distance = (Vector2)( c.transform.position - transform.position );
		
		float angle = Mathf.Atan2(distance.y,distance.x);
		// Converts radians to degrees and negates them; adding 360 keeps the angle in -90 to 270.
		// A character straight below gives 90, which is frame (90-30)*0.1 = 6.
		angle *= -360/2/Mathf.PI;
		
		if(angle < -90)
		{
			angle += 360;
		}
		
		// 0.1 per frame
		
		if(angle < 30)
		{
			angle = 30;
			return;
		}
		
		if(angle > 150)
		{
			angle = 150;
			return;
		}
		
		lastFrame = frame;
		
		if(flipped)
		{
			frame = 12 - (int)((angle - 30) * 0.1f);
		}
		else
		{
			frame = (int)((angle - 30) * 0.1f);
		}
			
		if(frame - lastFrame > 1)
		{
			frame = lastFrame+1;
		}
		else if(frame - lastFrame < -1)
		{
			frame = lastFrame-1;
		}
		
		if(frame < 0)
		{
			frame = 0;
		}
		
		if(frame > 12)
		{
			frame = 12;
		}	
		
		spriteRenderer.sprite = animSprites[frame];
		
	}
	
}
