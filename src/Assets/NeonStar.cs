/*
 * Shows a steady lit sprite, and once more than 70 updates have passed since the last flicker,
 * each update has a one-in-fifty chance to start a burst of flickers.
 */
using UnityEngine;

public class NeonStar : MonoBehaviour {

	public Sprite[] animSprites;
	
	SpriteRenderer spriteRenderer;
	
	int flickerTimer = 0;
	int nFlickers;
	
	int betweenFlickerTimer = 1;
	
	void Start () {
		spriteRenderer = renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];
	}
	
	void Update () {
		if (flickerTimer == 0 && betweenFlickerTimer > 70) {
			int r = (int)Random.Range(0f, 50f);
			if(r == 0){
				flickerTimer = 1;
				nFlickers = (int)Random.Range(2f, 5f);
			}
		}
		betweenFlickerTimer ++;
		
		if(flickerTimer > 0){
			betweenFlickerTimer = 0;
			
			spriteRenderer.sprite = animSprites[flickerTimer - 1];
			flickerTimer ++;
			// Each flicker shows frames 0 to 5, then the count drops, and the final flicker
			// returns the star to idle.
			if(flickerTimer == 7){
				nFlickers --;
				
				if(nFlickers == 0){
					flickerTimer = 0;
				} else {
					flickerTimer = 1;
                }
            }
		} else {
			spriteRenderer.sprite = animSprites[5];
		}
	}
}
