/*
 * Sprite button driven by the mouse pointer that latches a click for other scripts to poll. A
 * click counts only when the button goes down and comes back up while the pointer stays over its
 * collider. Leaving the collider, or setting clickable to false, resets both down and pressed.
 * isPressed consumes the latch, so only the first caller after a click sees true, and it plays a
 * click sound chosen by flag.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour     
{
	private bool clickable = true;

	public Sprite spriteUp;
	public Sprite spriteDown;
	private bool down = false;
	private bool pressed = false;

	public string flag; 

	private AudioClip buttonBipAudioClip;
	private AudioClip buttonBip2AudioClip;
	private AudioClip buttonSwitchAudioClip;

	private SpriteRenderer spriteRenderer;

	void  Start() 
	{
		spriteRenderer = renderer as SpriteRenderer;

		buttonBipAudioClip = Resources.Load("sfx/button_bip") as AudioClip;
		buttonBip2AudioClip = Resources.Load("sfx/button_bip2") as AudioClip;
		buttonSwitchAudioClip = Resources.Load("sfx/character_arrow") as AudioClip;
	} 

	void Update () 
	{
	
		Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// Without a 2D collider the button never reacts.
		if(collider2D && collider2D.OverlapPoint (touchPos) && clickable)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(spriteRenderer)
				{
					spriteRenderer.sprite = spriteDown;
				}
				down = true;

				SoundManager.instance.playSound (buttonBip2AudioClip, 0.25f, false);		
			}

			// The down check means a release only counts if the press also began over this button.
			if(Input.GetMouseButtonUp(0) && down)
			{
				pressed = true;
				down = false;

				if(spriteRenderer)
				{
					spriteRenderer.sprite = spriteUp;
				}
			}
		}
		else
		{
			if(spriteRenderer)
			{
				spriteRenderer.sprite = spriteUp;
			}

			down = false;
			pressed = false;
		}
	}

	public bool isDown()
	{
		return down;
	}

	public bool isPressed()
	{
		bool tempBool = pressed;
		if(pressed)
		{
			pressed = false;

			// "character arrow" gets its own sound, "select" and "continue" stay silent, and any
			// other flag gets the standard bip.
			if(flag == "character arrow")
			{
				SoundManager.instance.playSound (buttonSwitchAudioClip, 0.9f, false);
			}
			else if(flag != "select" && flag != "continue")
			{
				SoundManager.instance.playSound (buttonBipAudioClip, 0.4f, false);
			}
		}

		return tempBool; 
	}

	public void setClickable (bool isClickable)
	{
		clickable = isClickable;
	}
}
