/*
 * Slides a modal popup in from above and back out, and hosts one panel prefab at a time. open()
 * and close() set a target height and start a frame counter. Update eases the popup toward that
 * height each frame. When it arrives it either pauses the game by setting Time.timeScale to 0, or,
 * after a close, destroys the panel and deactivates itself. switchPanel() swaps the hosted panel
 * while the popup stays open and gives it a short scale pop. openTimer and closeTimer work as
 * mutually exclusive flags: whichever is nonzero decides the direction, and isOpen() reports
 * openTimer.
 */
using UnityEngine;

public class InGamePopup : MonoBehaviour
{
	public enum POPUP_ID
	{
		NONE,
		SCORE,
		CHARACTER,
		CONTINUE,
		STORE,
		SETTINGS,
		HIGHSCORES
	}

	/// <summary>
	/// Local y the popup rests at while hidden; open() targets 0 instead.
	/// </summary>
	const int yOutPos = 8;

	private float yPos = yOutPos;
	private float yPosLast = yOutPos;
	private float yTarget = yOutPos;

	/// <summary>
	/// Frame counters rather than times: Update advances them per frame, so the slide keeps
	/// animating after timeScale has been set to 0.
	/// </summary>
	private int openTimer = 0;
	private int closeTimer = 0;

	private float panelScale;

	public GameObject darkBackground;

	public GameObject scorePanel;
	public GameObject characterPanel;
	public GameObject continuePanel;
	public GameObject storePanel;
	public GameObject settingsPanel;
	public GameObject highscoresPanel;

	private GameObject currentPanel;
	private POPUP_ID currentPanelId;

	/// <summary>
	/// Held only for callers through the getter and setter; starts as SCORE.
	/// </summary>
	private POPUP_ID backButtonPanelId = POPUP_ID.SCORE;
	// Use this for initialization
	void Start() 
	{
		gameObject.SetActive(false);

		SpriteRenderer spriteRenderer = darkBackground.renderer as SpriteRenderer;
		spriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, .65f);
		// Integer division by 64, so a 1920x1080 resolution gives a 30x16 scale.
		darkBackground.transform.localScale = new Vector2(Screen.currentResolution.width/64, Screen.currentResolution.height/64);
		gameObject.transform.localPosition = new Vector3(0f, yOutPos, 10);
	}

	public void open(POPUP_ID id = POPUP_ID.CONTINUE)
	{
		// Ignored while already opening or open; clearing closeTimer lets an open interrupt a
		// close in progress.
		if(openTimer == 0)
		{		
			gameObject.SetActive(true);
			
			openTimer = 1;
			closeTimer = 0;
			yTarget = 0;

			removeCurrentPanel();
			attachPanel(id);
		}
	}

	public void switchPanel(POPUP_ID id)
	{
		removeCurrentPanel();
		attachPanel(id);

		// Starts the pop: Update shrinks this by 0.013 per frame, so 1.04 becomes 1.027, 1.014,
		// 1.001, then clamps to 1 on the fourth frame.
		panelScale = 1.04f;
		applyScale();
	}

	public void setBackButtonPanelId(POPUP_ID id)
	{
		backButtonPanelId = id;
	}

	public POPUP_ID getBackButtonPanelId()
	{
		return backButtonPanelId;
	}

	void applyScale()
	{
		Vector3 scale = transform.localScale;
		scale.x = panelScale;
		scale.y = panelScale;
		transform.localScale = scale;
	}

	/// <summary>
	/// Instantiates the matching prefab as a child at the popup's origin, so it moves and scales
	/// with the popup; NONE matches no case and attaches nothing.
	/// </summary>
	protected void attachPanel(POPUP_ID id) 
	{
		currentPanelId = id;

		switch (id) 
		{
			case POPUP_ID.SCORE:       
				currentPanel = Instantiate(scorePanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);        
			    break;
			    
			case POPUP_ID.CHARACTER:       
				currentPanel = Instantiate(characterPanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);        
			    break;

			case POPUP_ID.CONTINUE:       
				currentPanel = Instantiate(continuePanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);   
				break;

			case POPUP_ID.STORE:      
				currentPanel = Instantiate(storePanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);   
				break;

			case POPUP_ID.SETTINGS:      
				currentPanel = Instantiate(settingsPanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);   
				break;

			case POPUP_ID.HIGHSCORES:      
				currentPanel = Instantiate(highscoresPanel) as GameObject;          
				currentPanel.transform.parent = gameObject.transform;
				currentPanel.transform.localPosition = new Vector2(0, 0);   
				break;
		}

	}

	protected void removeCurrentPanel()
	{
		if(currentPanel != null)
		{
			Destroy(currentPanel);
		}
	}

	public void close ()
	{
		if(closeTimer == 0)
		{			
			closeTimer = 1;
			openTimer = 0;
			yTarget = yOutPos;
			// Restores the game time that Update stopped when the open finished.
			Time.timeScale = 1;
		}
	}

	// Update is called once per frame
	void Update() 
	{
		if(panelScale > 1f)
		{
			panelScale -= 0.013f;

			if(panelScale < 1f)
			{
				panelScale = 1f;
			}

			applyScale();
		}
		if(openTimer > 0)
		{
			openTimer++;
		}
		else if(closeTimer > 0)
		{
			closeTimer++;
		}

		if(openTimer > 0 || closeTimer > 0)
		{
			yPosLast = yPos;

			// Moves a fifth of the remaining distance, then caps large steps: opening from 8, the
			// raw step is 1.6, so y becomes 7.4; closing from 0 moves 0.45 per frame until raw
			// steps drop to 0.6 or less.
			yPos = yPos + (yTarget-yPos)/5f;

			if(Mathf.Abs(yPos - yPosLast) > 0.6f)
			{
				if(openTimer > 0)
				{
					yPos = yPosLast + -0.6f;
				}
				else if (closeTimer > 0)
				{
					yPos = yPosLast + 0.45f;
				}
			}

			// Snaps once within one pixel; a finished close tears down the panel and hides the
			// popup, a finished open freezes game time.
			if(Mathf.Abs(yTarget-yPos) < 1f/GameController.pixelsPerUnit) 
			{
				yPos = yTarget; 

				if(closeTimer > 0)
				{
					currentPanelId = POPUP_ID.NONE;
					removeCurrentPanel();	
					gameObject.SetActive(false);
				}
				else
				{
					Time.timeScale = 0;
				}
			}	

			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, yPos, 10);
		}
	}

	public bool isOpen()
	{
		return openTimer > 0;
	}

	public POPUP_ID getCurrentPanelId()
	{
		return currentPanelId;
	}
}
