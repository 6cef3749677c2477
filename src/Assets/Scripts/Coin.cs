/*
 * Animates a coin and runs its pickup. Character calls collect on trigger contact, which updates
 * the counters and achievements at once and starts a one-shot sequence that FixedUpdate plays
 * before hiding the coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public Sprite[] animSprites;
	public Sprite[] collectedSprites;

	private SpriteRenderer spriteRenderer;
	private int timer=0;
	private int collectTimer = 0;


	// Use this for initialization
	void Start () {
		spriteRenderer = this.renderer as SpriteRenderer;
		spriteRenderer.sprite = animSprites[0];

		// Move to the center of the tile. Pixel adjustment!
		this.transform.Translate(new Vector3(GameController.tileSize/2.0f, -GameController.tileSize/2+(4.0f)/GameController.pixelsPerUnit, 0));

	}
	
	void FixedUpdate () {
		timer++;
		if(collectTimer == 0)
		{
			// Idle loop: each of 29 sprites shows for two fixed steps, so animSprites needs at
			// least 29 entries.
			spriteRenderer.sprite = animSprites[(timer/2)%(29)];
		}
		else
		{
			// collectTimer runs from 1 to 8 here, showing collectedSprites 0 to 7, so that array
			// needs eight entries; after the eighth step the coin is deactivated.
			spriteRenderer.sprite = collectedSprites[(collectTimer-1)];
			collectTimer++;
			if(collectTimer == 9)
			{
				this.gameObject.SetActive(false);
			}
			if(collectTimer == 2)
			{
				// Runs once, on the first step after collection starts.
				this.transform.Translate(new Vector3(0, -16.0f/GameController.pixelsPerUnit, 0));
			}
		}
	}

	public void collect()
	{
		// This guard makes repeated contacts count the coin only once.
		if(collectTimer == 0)
		{
			collectTimer = 1;
			GameController.totalCoins++;
			Persistent.instance.totalCoinsCollectedInRun++;
			GameController.instance.coinsCollectedInLastRoom++;
			SoundManager.instance.playSound(Persistent.instance.coinAudioClip, 0.9f);

			// Achievement: get 10 points having collected all coins in the each room
			if(Persistent.instance.score == 10 && Persistent.instance.totalCoinsCollectedInRun == Persistent.instance.totalCoinsInRun)
			{
				Debug.Log("Achievement: SCORE_10_ALL_COINS");
				Achievements.report(Achievements.ACHIEVEMENTS.SCORE_10_ALL_COINS);
			}

			// Achievement: get 5 coins in 1 room
			if(GameController.instance.coinsCollectedInLastRoom >= 5)
			{
				Debug.Log("Achievement: COLLECT_5_COINS_IN_A_ROOM");
				Achievements.report(Achievements.ACHIEVEMENTS.COLLECT_5_COINS_IN_A_ROOM);
			}
		}
	}
}
