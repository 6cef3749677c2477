/*
 * Lets the player browse characters with two wrapping arrows, select an unlocked one, or unlock
 * the shown one for its cost in coins. Each change is saved to PlayerPrefs and redrawn through
 * showCharacter. The coins and back buttons move the popup to the store and score panels.
 */
using UnityEngine;

public class CharacterPanel : MonoBehaviour
{
	/// <summary>
	/// Cost per character index, from 0 for index 0 upward.
	/// </summary>
	public static int[] characterCosts = new int[] { 0, 100, 200, 300, 400, 500, 750, 1000, 1500 };

	public SimpleButton leftArrowButton;
	public SimpleButton rightArrowButton;
	public SimpleButton selectButton;
	public SimpleButton unlockButton;
	public SimpleButton coinsButton;
	public SimpleButton backButton;

	public GameObject character;
	public Sprite[] characterSprites;
	public TextComponent costText;

	int shownCharacter;

	// Use this for initialization
	void Start() 
	{
		GameController.instance.darkBackground.gameObject.SetActive(true);

		shownCharacter = GameController.currentCharacterID;
		showCharacter();

		GameServices.TrackScreenView("Character Select");
	}

	void showCharacter()
	{
		SpriteRenderer spriteRenderer = character.renderer as SpriteRenderer;
		spriteRenderer.sprite = characterSprites[shownCharacter];

		bool isUnlocked = GameController.unlocked[shownCharacter] == 1;
		selectButton.gameObject.SetActive(isUnlocked);
		unlockButton.gameObject.SetActive(!isUnlocked);
		costText.gameObject.SetActive(!isUnlocked);
		// The cost is set even for an unlocked character; it is hidden rather than cleared.
		costText.setValue(characterCosts[shownCharacter]);
	}

	// Update is called once per frame
	void Update() 
	{
		if(leftArrowButton.isPressed())
		{
			// Adding totalCharacters - 1 before the modulo keeps the index from going negative:
			// with 9 characters, 0 becomes 8.
			shownCharacter = (shownCharacter + GameController.totalCharacters - 1) % GameController.totalCharacters;
			showCharacter();
		}

		if(rightArrowButton.isPressed())
		{
			shownCharacter = (shownCharacter + 1) % GameController.totalCharacters;
			showCharacter();
		}

		if(selectButton.isPressed())
		{
			GameController.currentCharacterID = shownCharacter;
			PlayerPrefs.SetInt("character", shownCharacter);
			PlayerPrefs.Save();
			showCharacter();
		}

		// If the player has too few coins, the press does nothing.
		if(unlockButton.isPressed() && GameController.totalCoins >= characterCosts[shownCharacter])
		{
			GameController.totalCoins -= characterCosts[shownCharacter];
			GameController.unlocked[shownCharacter] = 1;

			bool allUnlocked = true;
			for(int i = 0; i < GameController.totalCharacters; i++)
			{
				// Every flag is rewritten under the keys unlocked1, unlocked2 and so on (index
				// plus one), and allUnlocked is worked out in the same pass.
				PlayerPrefs.SetInt("unlocked" + (i + 1), GameController.unlocked[i]);
				if(GameController.unlocked[i] == 0)
				{
					allUnlocked = false;
				}
			}
			PlayerPrefs.SetInt("total coins", GameController.totalCoins);
			PlayerPrefs.Save();

			Debug.Log("Achievement: UNLOCK_A_CHARACTER");
			// Reported on every unlock, not only the first.
			Achievements.report(Achievements.ACHIEVEMENTS.UNLOCK_A_CHARACTER);
			if(allUnlocked)
			{
				Debug.Log("Achievement: UNLOCK_ALL_CHARACTERS");
				Achievements.report(Achievements.ACHIEVEMENTS.UNLOCK_ALL_CHARACTERS);
			}
			showCharacter();
		}

		if(coinsButton.isPressed())
		{
			// The back panel id is set before switching, so it is already in place when the store
			// opens.
			GameController.instance.popup.setBackButtonPanelId(InGamePopup.POPUP_ID.CHARACTER);
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.STORE);
		}

		if(backButton.isPressed())
		{
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.SCORE);
		}
	}
}
