/*
 * Animates a mine from the shared game timer until explode is called, then plays a one-time
 * explosion and deactivates itself.
 */
using UnityEngine;

public class Mine : MonoBehaviour {

	public Sprite[] animSprites;
	public Sprite[] explosionSprites;
	
	SpriteRenderer spriteRenderer;
	
	int explodeTimer = 0;

	int roomFlipped = 1;
	
	void Start() {
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites [0];
		GameObject parentObject = transform.parent.gameObject;
		Room r = parentObject.GetComponent<Room> ();
		if (r.flipped) {
			roomFlipped = -1;
		}
	}
	
	void FixedUpdate() {
		if (explodeTimer == 0) {
			// Shows each of 16 frames for two timer ticks; for example, timer 35 gives frame 17 %
			// 16 = 1.
			spriteRenderer.sprite = animSprites [(GameController.instance.timer / 2) % 16];
		} else{
			if(explodeTimer == 1){
				transform.Translate(new Vector3(GameController.tileSize/2f * roomFlipped, -GameController.tileSize/2f, 0));
			}
			spriteRenderer.sprite = explosionSprites [explodeTimer - 1];
			explodeTimer ++;
			// Steps 1 to 17 show explosionSprites 0 to 16, so that array needs at least 17
			// entries.
			if(explodeTimer == 18){
				gameObject.SetActive(false);
			}
		}
	}
	
	public void explode(){
		if(explodeTimer == 0){
			explodeTimer = 1;
			
			SoundManager.instance.playSound(Persistent.instance.explosionAudioClip, 1f, false);
		}
	}
}
