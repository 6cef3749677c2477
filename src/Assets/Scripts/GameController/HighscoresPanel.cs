/*
 * Shows the online high-score table ten ranks per page over pages 0 to 9, and lets the player type
 * a name to submit their best score. Start builds the ten rows and calls Retrieve with 1. Update
 * polls HighScore's isLoaded and isSubmitted flags to redraw or refetch the page, then handles
 * typing, paging and submitting. A requested page becomes scorePage only once its data arrives,
 * and paging is accepted again only after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighscoresPanel : MonoBehaviour 
{
	public GameObject linePrefab;

	public SimpleButton backButton;
	public SimpleButton prevButton;
	public SimpleButton nextButton;
	public SimpleButton submitButton;
	public TextComponent textBest;

	public TextComponent textName;
	public GameObject cursor;

	public GameObject namePromptBox;

	/// <summary>
	/// The ten row objects, reused for every page.
	/// </summary>
	private GameObject[] lines = new GameObject [10];

	protected int scorePage = 0;
	protected int requestedPage = 0;

	bool oldBackSpace = false;

	int timer = 0;

	bool canEnterName = true;
	// Use this for initialization
	void Start() 
	{
		for(int i = 0; i < 10; i++)
		{
			lines[i] = Instantiate(linePrefab) as GameObject;

			lines[i].transform.parent = this.transform;
			// Rows start at y 1.3, each 12 pixels below the one before, converted to units through
			// GameController.pixelsPerUnit.
			lines[i].transform.localPosition = new Vector3(0, 1.3f-(i*12)/GameController.pixelsPerUnit, 0);

			updateLine(lines[i], i+1, string.Empty, 0);
		}
		
		HighScore.instance.Retrieve(1);
		textBest.setValue(GameController.bestScore);


		cursor.transform.localPosition = textName.transform.localPosition + new Vector3(textName.getTotalSize()/GameController.pixelsPerUnit, 1/GameController.pixelsPerUnit, 0);

		int savedScore = PlayerPrefs.GetInt("highscoreSaved");

		// The submit button and name box stay only while the best score is above the score last
		// submitted, which is saved under highscoreSaved.
		if(savedScore >= GameController.bestScore)
		{
			submitButton.gameObject.SetActive(false);
			namePromptBox.SetActive(false);
		}
	}

	void updatePage(int minRank)
	{
		for(int i = 0; i < 10; i++)
		{
			// Every row first shows its rank for the page, such as 31 to 40 on page 3, with "...".
			// Then as many rows as HighScore returned, up to ten, take its rank, name and score.
			updateLine(lines[i], scorePage*10 + i+1, "...", 0);
		}

		for (int i = 0; i < 10; i++)
		{ 
			if(i >= HighScore.instance.highScores.Count)
			{
				break;
			}

			updateLine(lines[i], HighScore.instance.highScores[i].rank, HighScore.instance.highScores[i].userName, HighScore.instance.highScores[i].value);
		}
	}

	void updateLine(GameObject line, int rank, string name, int score)
	{
		GameObject rankTextGO = line.transform.Find("text_rank").gameObject;
		TextComponent rankText = rankTextGO.GetComponent<TextComponent>();
		rankText.setStringValue(rank.ToString() + ".");

		// With an empty name only the rank text changes, which is how Start fills the rows before
		// any data arrives.
		if(name != string.Empty)
		{
			GameObject nameTextGO = line.transform.Find("text_name").gameObject;
			TextComponent nameText = nameTextGO.GetComponent<TextComponent>();
			nameText.setStringValue(name.ToUpper());

			GameObject scoreTextGO = line.transform.Find("text_score").gameObject;
			TextComponent scoreText = scoreTextGO.GetComponent<TextComponent>();

			// A score of 0 shows "...". Longer scores keep only their first four characters, so
			// 123456 shows as 1234.
			if(score == 0)
			{
				scoreText.setStringValue("...");
			}
			else
			{
				string tempStr = score.ToString();
				if(tempStr.Length > 4)
				{
					tempStr = tempStr.Substring(0, 4);
				}
				scoreText.setStringValue(tempStr);
			}
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		timer++;

		if(canEnterName == true)
		{
			// The cursor is visible when timer % 50 is 26 to 49, which is 24 frames of every 50.
			cursor.SetActive(timer%50 > 25);
		}

		if(HighScore.instance.isLoaded)
		{
			scorePage = requestedPage;
			updatePage(scorePage*10 + 1);
			HighScore.instance.isLoaded = false;
		}

		if(HighScore.instance.isSubmitted)
		{
			HighScore.instance.Retrieve(scorePage*10 + 1);
			HighScore.instance.isSubmitted = false;
		}

		if(scorePage == 9)
		{
			nextButton.gameObject.SetActive(false);
		}
		else
		{
			nextButton.gameObject.SetActive(true);
		}

		if(scorePage == 0)
		{
			prevButton.gameObject.SetActive(false);
		}
		else
		{
			prevButton.gameObject.SetActive(true);
		}

		// oldBackSpace makes backspace remove one letter per press, not one per frame while held.
		if(Input.GetKey("backspace") && !oldBackSpace && textName.getLength() > 0)
		{
			var tempString = textName.getStringValue().Remove(textName.getLength()-1);
			textName.setStringValue(tempString);

			cursor.transform.localPosition = textName.transform.localPosition + new Vector3(textName.getTotalSize()/GameController.pixelsPerUnit, 1/GameController.pixelsPerUnit, 0);
			oldBackSpace = true;
		}
		else if(Input.inputString != string.Empty)
		{	
			var tempString = textName.getStringValue();
			tempString += GetFormatedStringFromInput(Input.inputString);
			// Letters are appended and capped at 12. If the text is then wider than 82, the last
			// letter is removed again, and the cursor moves to the text's new end.
			tempString = tempString.Substring(0, tempString.Length>12?12:tempString.Length);
			textName.setStringValue(tempString);

			if(textName.getTotalSize() > 82)
			{
				tempString = textName.getStringValue().Remove(textName.getLength()-1);
				textName.setStringValue(tempString);
			}
			cursor.transform.localPosition = textName.transform.localPosition + new Vector3(textName.getTotalSize()/GameController.pixelsPerUnit, 1/GameController.pixelsPerUnit, 0);
		}
		oldBackSpace = Input.GetKey("backspace");

		if(backButton.isPressed())
		{
			GameController.instance.popup.switchPanel(InGamePopup.POPUP_ID.SCORE);
		}

		if(nextButton.isPressed())
		{
			// While a page is still loading, paging presses are ignored and the rest of this
			// Update is skipped.
			if(requestedPage != scorePage)
			{
				return;
			}

			requestedPage++;
			// The page index stays within 0 to 9, and page p calls Retrieve with p*10+1.
			if(requestedPage > 9)
			{
				requestedPage = 9;
			}
			
			HighScore.instance.Retrieve(requestedPage*10 + 1);
		}

		if(prevButton.isPressed())
		{
			if(requestedPage != scorePage)
			{
				return;
			}

			requestedPage--;
			if(requestedPage < 0)
			{
				requestedPage = 0;
			}
			HighScore.instance.Retrieve(requestedPage*10 + 1);
		}

		if(submitButton.isPressed())
		{
			if(textName.getStringValue() != string.Empty)
			{
				Debug.Log ("submit");
				HighScore.instance.Submit(textName.getStringValue(), GameController.bestScore, 0);

				submitButton.gameObject.SetActive(false);
				namePromptBox.SetActive(false);
				
				// The submitted score is remembered, so Start hides the prompt on later visits
				// until a better score is reached.
				PlayerPrefs.SetInt("highscoreSaved", GameController.bestScore);
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Upper-cases the input and keeps only A to Z, so "a1b " becomes "AB".
	/// </summary>
	protected string GetFormatedStringFromInput (string input) 
	{
		input = input.ToUpper();

		string finalString = string.Empty;
		for(int i = 0; i < input.Length; i++)
		{
			if(input[i] >= 'A' && input[i] <= 'Z')
			{
				finalString += input[i];
			}
		}

		return finalString;
	}
}
