/*
 * Plays breakSprites once, one per physics step, after the first destroyOnImpact call, with the
 * collider already off, and then deactivates the icicle.
 */
using UnityEngine;

public class Icicle : MonoBehaviour {

	public Sprite[] breakSprites;

	SpriteRenderer spriteRenderer;

	int breakTimer = 0;

	void Start() {
		spriteRenderer = renderer as SpriteRenderer;
	}

	void FixedUpdate() {
		if (breakTimer > 0) {
			spriteRenderer.sprite = breakSprites [breakTimer - 1];
			breakTimer ++;
			if (breakTimer > breakSprites.Length) {
				gameObject.SetActive(false);
			}
		}
	}

	public void destroyOnImpact(){
		if (breakTimer == 0) {
			breakTimer = 1;
			collider2D.enabled = false;
		}
	}
}
