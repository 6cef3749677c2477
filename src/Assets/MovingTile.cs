/*
 * Moves a tile along its path at a fixed speed and, when a flame object is set, animates the flame
 * from the shared timer.
 */
using UnityEngine;

public class MovingTile : EntityOnPath {

	public GameObject flame;
	public Sprite[] flameSprites;
	SpriteRenderer flameSpriteRenderer;
	
	void Start () {
		if (flame) {
			flameSpriteRenderer = flame.renderer as SpriteRenderer;
		}
		speed = 0.012f;
		transform.Translate (new Vector3 (GameController.tileSize / 2f, - GameController.tileSize / 2f, 0));
	}
	
	public override void FixedUpdate () {
		base.FixedUpdate ();

		if (flame) {
			if(direction == DIRECTIONS.RIGHT){
				// Rightward movement uses flame frames 8 to 15, and every other direction uses
				// frames 0 to 7.
				flameSpriteRenderer.sprite = flameSprites[((GameController.instance.timer / 1) % 8) + 8];}
			else{
				flameSpriteRenderer.sprite = flameSprites[((GameController.instance.timer / 1) % 8)];
			}
		}
	}
}
