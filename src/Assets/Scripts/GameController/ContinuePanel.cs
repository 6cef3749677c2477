/*
 * Offers a paid continue. With at least CONTINUE_COST coins, a press spends and saves them, counts
 * the continue and fades into the game scene; skip goes to the score panel.
 */
using UnityEngine;

public class ContinuePanel : MonoBehaviour
{
	public const int CONTINUE_COST = 15;

	public SimpleButton continueButton;
	public SimpleButton skipButton;
	public TextComponent costText;

	// Use this for initialization
	void Start() 
	{
		GameController.instance.darkBackground.gameObject.SetActive(true);
		costText.setValue(CONTINUE_COST);

		GameServices.TrackScreenView("Continue");
	}

	// Update is called once per frame
	void Update() 
	{
		// With fewer coins, the press is ignored.
		if(continueButton.isPressed() && GameController.totalCoins >= CONTINUE_COST)
		{
			GameController.totalCoins -= CONTINUE_COST;
			PlayerPrefs.SetInt("total coins", GameController.totalCoins);
			PlayerPrefs.Save();

			Persistent.instance.totalUsedContinue++;
			GameController.instance.transition.fadeIn("game");
		}

		if(skipButton.isPressed())
		{
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.SCORE);
		}
	}
}
