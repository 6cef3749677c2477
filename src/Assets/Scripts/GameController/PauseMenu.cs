/*
 * Pause overlay that polls three buttons each frame and hides itself before acting. Resume hands
 * control back to GameController. Restart resets the persistent run state and starts the "game"
 * transition. Exit zeroes the score and opens the score popup.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class PauseMenu : MonoBehaviour
{
	public GameObject exitButton;
	private SimpleButton exitButtonScript;
	public GameObject restartButton;
	private SimpleButton restartButtonScript;
	public GameObject resumeButton;
	private SimpleButton resumeButtonScript;

	// Use this for initialization
	void Start() 
	{
		exitButtonScript = exitButton.GetComponent<SimpleButton>();
		restartButtonScript = restartButton.GetComponent<SimpleButton>();
		resumeButtonScript = resumeButton.GetComponent<SimpleButton>();


	}

	// Update is called once per frame
	void Update() 
	{
		if(resumeButtonScript.isPressed())
		{
			gameObject.SetActive(false);
			
			GameController.instance.unpauseGame();
		}

		if(restartButtonScript.isPressed())
		{
			gameObject.SetActive(false);

			Persistent.instance.resetGame();
			GameController.instance.transition.fadeIn("game");
		}

		if(exitButtonScript.isPressed())
		{
			// Zeroing first means ScorePanel leaves its score text unset, since it only writes
			// scores above 0.
			Persistent.instance.score = 0;

			gameObject.SetActive(false);
			GameController.instance.popup.open(InGamePopup.POPUP_ID.SCORE);

		}
	}
}
