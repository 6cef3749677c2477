/*
 * End-of-run score screen spawned inside the in-game popup. Start does its one-time work in a
 * fixed order: it folds the run's score into the best score before saving to PlayerPrefs, then
 * checks for an affordable locked character and reports score achievements. It also submits the
 * score, arranges the buttons and logs an analytics screen view by score band. Update counts
 * frames to drive the new-character animation and the ad-driven music fade. It also polls every
 * button and routes presses to the game transition, the popup's other panels or GameServices
 * calls.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ScorePanel : MonoBehaviour
{
	public GameObject playButton;
	private SimpleButton playButtonScript;

	public GameObject characterSelectButton;
	private SimpleButton characterSelectScript;

	public GameObject leaderboardButton;
	private SimpleButton leaderboardButtonScript;

	public GameObject achievementsButton;
	private SimpleButton achievementsButtonScript;

	public GameObject facebookButton;
	private SimpleButton facebookButtonScript;

	public GameObject twitterButton;
	private SimpleButton twitterButtonScript;

	public GameObject ralnozoButton;
	private SimpleButton ralnozoButtonScript;

	public GameObject removeAdsButton;
	private SimpleButton removeAdsButtonScript;

	public SimpleButton appStoreButton;
	public SimpleButton playStoreButton;
	public SimpleButton mobileButton;
	public SimpleButton highscoreButton;
	public SimpleButton shareButton;

	public GameObject newCharacter;
	public Sprite[] newCharSprites;

	public TextComponent scoreText;
	public TextComponent bestText;

	public GameObject characterOnButton;
	private SpriteRenderer characterSpriteRenderer;
	public Sprite[] characterSprites;
	private Vector3 characterPosUp;
	private Vector3 characterPosDown;

	/// <summary>
	/// Frames since the panel started; drives the label animation and the single ad check at frame
	/// 30.
	/// </summary>
	int timer = 0;

	bool showNewLabel = false;

	// Use this for initialization
	void Start() 
	{
		AdsManager.instance.EndOfGame();

		GameController.instance.darkBackground.gameObject.SetActive(true);
		GameController.instance.scoreText.setVisible(false);

		playButtonScript = playButton.GetComponent<SimpleButton>();
		characterSelectScript = characterSelectButton.GetComponent<SimpleButton>();
		facebookButtonScript = facebookButton.GetComponent<SimpleButton>();
		twitterButtonScript = twitterButton.GetComponent<SimpleButton>();
		leaderboardButtonScript = leaderboardButton.GetComponent<SimpleButton>();
		achievementsButtonScript = achievementsButton.GetComponent<SimpleButton>();
		ralnozoButtonScript = ralnozoButton.GetComponent<SimpleButton>();
		removeAdsButtonScript = removeAdsButton.GetComponent<SimpleButton>();
		

		characterSpriteRenderer = characterOnButton.renderer as SpriteRenderer;
		characterSpriteRenderer.sprite = characterSprites[GameController.currentCharacterID];

		characterPosUp = new Vector3(characterOnButton.transform.localPosition.x, characterOnButton.transform.localPosition.y, characterOnButton.transform.localPosition.z);
		// Pressed pose, the same spot lowered by 2/pixelsPerUnit; Update restores characterPosUp
		// every frame and applies this only while the character button is held.
		characterPosDown = new Vector3(characterOnButton.transform.localPosition.x, characterOnButton.transform.localPosition.y-2/GameController.pixelsPerUnit, characterOnButton.transform.localPosition.z);

		// Must run before the PlayerPrefs writes below so that a new best is persisted.
		if(Persistent.instance.score > GameController.bestScore)
		{
			GameController.bestScore = Persistent.instance.score;
		}

		// A score of 0, as set by the pause menu's exit, leaves the score text as authored.
		if(Persistent.instance.score > 0)
		{
			scoreText.setValue(Persistent.instance.score);
		}

		bestText.setValue(GameController.bestScore);

		PlayerPrefs.SetInt("best score", GameController.bestScore);
		PlayerPrefs.SetInt("total coins", GameController.totalCoins);
		PlayerPrefs.SetInt("has swiped up", GameController.hasSwipedUp);
		PlayerPrefs.SetInt("has swiped left", GameController.hasSwipedLeft);
		PlayerPrefs.SetInt("has swiped right", GameController.hasSwipedRight);

		PlayerPrefs.Save();

		showNewLabel = false;
		newCharacter.SetActive(false);

		// Shows the label if any character is affordable but still locked; the break stops at the
		// first match, so the sound plays once. Assumes characterCosts and unlocked hold at least
		// totalCharacters entries.
		for(int i = 0; i < GameController.totalCharacters; i++)
		{
			if(GameController.totalCoins >= CharacterPanel.characterCosts[i])
			{
				if(GameController.unlocked[i] == 0)
				{
					showNewLabel = true;
					SoundManager.instance.playSound (Persistent.instance.newBestAudioClip, 0.6f, false);
					break;
				}
			}
		}

		// Thresholds are cumulative: a score of 12 reports both SCORE_5 and SCORE_10.
		if(Persistent.instance.score >= 5)
		{
			Debug.Log("Achievement: SCORE_5");
			Achievements.report(Achievements.ACHIEVEMENTS.SCORE_5);
		}
		if(Persistent.instance.score >= 10)
		{
			Debug.Log("Achievement: SCORE_10");
			Achievements.report(Achievements.ACHIEVEMENTS.SCORE_10);
		}
		if(Persistent.instance.score >= 20)
		{
			Debug.Log("Achievement: SCORE_20");
			Achievements.report(Achievements.ACHIEVEMENTS.SCORE_20);
		}
		if(Persistent.instance.score >= 30)
		{
			Debug.Log("Achievement: SCORE_30");
			Achievements.report(Achievements.ACHIEVEMENTS.SCORE_30);
		}

		// Store, mobile and highscore buttons end up hidden, the share button shown and both
		// social buttons hidden, with character select moved to x 0.568.
		appStoreButton.gameObject.SetActive(false);
		playStoreButton.gameObject.SetActive(false);
		mobileButton.gameObject.SetActive(false);
		highscoreButton.gameObject.SetActive(false);

		shareButton.gameObject.SetActive(false);

		GameServices.SubmitScore("YOUR_LEADERBOARD_ID", Persistent.instance.score);
			
		shareButton.gameObject.SetActive(true);
		facebookButton.SetActive(false);
		twitterButton.SetActive(false);
		characterSelectButton.transform.localPosition = new Vector3(0.568f, characterSelectButton.transform.localPosition.y, characterSelectButton.transform.localPosition.z);

		SoundManager.instance.playMusic(SoundManager.instance.musicAudioClip, 0.85f);

		// Bands are contiguous from 1 upward, so each positive score logs exactly one view (12
		// logs the 10-14 band); a score of 0 logs nothing.
		if(Persistent.instance.score == 1)
		{
			GameServices.TrackScreenView("Score Panel: score 1");
		}
		else if(Persistent.instance.score >= 2 && Persistent.instance.score < 5)
		{
			GameServices.TrackScreenView("Score Panel: score 2-4");
		}
		else if(Persistent.instance.score >= 5 && Persistent.instance.score < 10)
		{
			GameServices.TrackScreenView("Score Panel: score 5-9");
		}
		else if(Persistent.instance.score >= 10 && Persistent.instance.score < 15)
		{
			GameServices.TrackScreenView("Score Panel: score 10-14");
		}
		else if(Persistent.instance.score >= 15 && Persistent.instance.score < 20)
		{
			GameServices.TrackScreenView("Score Panel: score 15-19");
		}
		else if(Persistent.instance.score >= 20 && Persistent.instance.score < 25)
		{
			GameServices.TrackScreenView("Score Panel: score 20-24");
		}
		else if(Persistent.instance.score >= 25 && Persistent.instance.score < 30)
		{
			GameServices.TrackScreenView("Score Panel: score 25-29");
		}
		else if(Persistent.instance.score >= 30 && Persistent.instance.score < 35)
		{
			GameServices.TrackScreenView("Score Panel: score 30-34");
		}
		else if(Persistent.instance.score >= 35)
		{
			GameServices.TrackScreenView("Score Panel: score 35 and more");
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		// Checked once, 30 frames in, so an ad that appears shortly after Start fades the music
		// out.
		if(timer ==  30)
		{
			if(GameServices.IsAdDisplayed())
			{
				SoundManager.instance.fadeOutMusic ();
			}
		}

		// Runs every frame: as soon as no ad is shown and music is not playing, the music fades
		// back in.
		if(GameServices.IsAdDisplayed() == false && SoundManager.instance.musicIsPlaying == false)
		{
			SoundManager.instance.fadeInMusic ();
		}

		if(showNewLabel == true)
		{
			
			newCharacter.SetActive(true);
			
			SpriteRenderer spriteRenderer = newCharacter.renderer as SpriteRenderer;
			// Advances one sprite per frame and wraps after 18, so newCharSprites needs at least
			// 18 entries.
			spriteRenderer.sprite = newCharSprites[(timer/1)%18];
		}

		timer++;

		// Reset every frame so the lowered pose below lasts only while the button is held.
		characterOnButton.transform.localPosition = characterPosUp;

		// The space key works as a keyboard shortcut for the play button.
		if(playButtonScript.isPressed() || Input.GetKeyDown("space"))
		{
			Debug.Log ("space");
			AdsManager.instance.RestartPressed();

			Persistent.instance.resetGame();
			GameController.instance.transition.fadeIn("game");


		}

		if(characterSelectScript.isPressed())
		{
			// Swaps to the character panel in place; switchPanel destroys this panel instance.
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.CHARACTER);
		}

		// isDown stays true while the pointer is held over the button, overriding the reset above
		// for this frame.
		if(characterSelectScript.isDown())
		{
			characterOnButton.transform.localPosition = characterPosDown;
		}

		if(leaderboardButtonScript.isPressed())
		{
			GameServices.ShowLeaderboard("YOUR_LEADERBOARD_ID");
		}

		if(achievementsButtonScript.isPressed())
		{
			GameServices.ShowAchievements();
		}

		if(facebookButtonScript.isPressed())
		{
			GameServices.SocialShareWithScreenshot("facebook", "Got " + Persistent.instance.score + " at Platform Panic! Can you beat me?! www.gamestudio.example #Ralnozo #Retro #PlatformPanic");
		}

		if(twitterButtonScript.isPressed())
		{
			GameServices.SocialShareWithScreenshot("twitter", "Got " + Persistent.instance.score + " at Platform Panic! Can you beat me?! www.gamestudio.example #Ralnozo #Retro #PlatformPanic");
		}

		// Sends the same text and screenshot as the first social button.
		if(shareButton.isPressed())
		{
			GameServices.SocialShareWithScreenshot("facebook", "Got " + Persistent.instance.score + " at Platform Panic! Can you beat me?! www.gamestudio.example #Ralnozo #Retro #PlatformPanic");
		}

		if(ralnozoButtonScript.isPressed())
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Ralnozo");
			GameServices.TrackEvent("Cross Promotion", "Clicked More Ralnozo", string.Empty);
		}

		if(appStoreButton.isPressed())
		{
			Application.ExternalCall("openExternalURL", "http://www.gamestudio.example/mobile/?app=platformpanic&type=ios");
		}

		if(playStoreButton.isPressed())
		{
			Application.ExternalCall("openExternalURL", "http://www.gamestudio.example/mobile/?app=platformpanic&type=play");
		}

		if(mobileButton.isPressed())
		{
			Application.ExternalCall("openExternalURL", "http://www.gamestudio.example/mobile/?app=platformpanic");
		}
		// Swaps in the highscores panel the same way character select swaps in its panel.
		if(highscoreButton.isPressed())
		{
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.HIGHSCORES);
		}

		if(removeAdsButtonScript.isPressed())
		{
			GameServices.RemoveAdsInApp();
		}
	}
}
