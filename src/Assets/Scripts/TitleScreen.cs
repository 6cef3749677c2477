/*
 * Runs the title screen. Start fits the camera and the title elements to the screen's aspect
 * ratio, starts the music and records whether the player is signed in to game services.
 * FixedUpdate animates the logo and start sprites and slides four service buttons in or out below
 * the options button, using optionsOpenFactor from 0 to 1. Update enables or disables the buttons
 * depending on the ad popup and the in-game popup, reacts to presses, and starts the game through
 * the transition. playButtonDownIsValid is cleared whenever another button is held, so a play
 * press is ignored if any other button was held during it.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
  public SimpleButton playButton;
  public SimpleButton cogButton;
  public InGamePopup inGamePopup;
  public TransitionController transition;
  public GameObject logo;
  public Sprite[] logoSprites;
  private SpriteRenderer logoSpriteRenderer;
  public GameObject illustration;
  public GameObject start;
  public Sprite[] startSprites;
  private SpriteRenderer startSpriteRenderer;
  public GameObject copyright;
  public PopupController crossPromotionPopup;
  public SimpleButton optionsButton;
  public SimpleButton[] gameServicesButtons;
  /// <summary>
  /// Slide position of the service buttons: 0 is fully collapsed onto the options button and 1 is
  /// fully spread out.
  /// </summary>
  private float optionsOpenFactor;
  private bool optionsClosing = true;
  private bool optionsOpening = false;
  private bool googleSignedIn = false;
	
  /// <summary>
  /// A play press only counts if this flag has stayed set since the play button was last up.
  /// </summary>
  public bool playButtonDownIsValid = true;
	
  public static TitleScreen instance;
  /// <summary>
  /// Counts fixed steps that are not frozen by the ad popup; it selects the animation frames.
  /// </summary>
  private int timer;

  private void Start () {
    Time.timeScale = 1;
    instance = this;
    logoSpriteRenderer = (logo.renderer as SpriteRenderer);
    startSpriteRenderer = (start.renderer as SpriteRenderer);
    
    float screenFactor = 1.5f; // 3/2, original camera size
    // The orthographic size is scaled by the aspect ratio relative to 3:2; e.g. a 1080x1920
    // portrait screen gives ratio 1.778, newRatio 1.185 and size 2.96.
    float cameraRatio = (float)Screen.height / (float)Screen.width;
    float newRatio = cameraRatio / screenFactor;
    float defaultOrthoSize = 2.5f; // default value of orthographic size
    defaultOrthoSize *= newRatio;
    
    Camera.main.orthographicSize = defaultOrthoSize;
    
    // newRatio * 2.5 - 2.5 is how much the half-height grew (0.46 in the example above). Top
    // elements move up by it, bottom elements move down by it, and the illustration moves down by
    // a quarter of it.
    cogButton.transform.position = new Vector3(cogButton.transform.position.x, cogButton.transform.position.y + newRatio * 2.5f - 2.5f, cogButton.transform.position.z);
    logo.transform.position = new Vector3(logo.transform.position.x, logo.transform.position.y + newRatio * 2.5f - 2.5f, logo.transform.position.z);
    illustration.transform.position = new Vector3(illustration.transform.position.x, illustration.transform.position.y - (newRatio * 2.5f - 2.5f) / 4, illustration.transform.position.z);
    start.transform.position = new Vector3(start.transform.position.x, start.transform.position.y - (newRatio * 2.5f - 2.5f) / 1, start.transform.position.z);
    playButton.transform.position = new Vector3(playButton.transform.position.x, playButton.transform.position.y - (newRatio * 2.5f - 2.5f) / 1, playButton.transform.position.z);
    copyright.transform.position = new Vector3(copyright.transform.position.x, copyright.transform.position.y - (newRatio * 2.5f - 2.5f) / 1, copyright.transform.position.z);

    optionsButton.transform.position = new Vector3(optionsButton.transform.position.x, optionsButton.transform.position.y + (newRatio * 2.5f - 2.5f) / 1, optionsButton.transform.position.z);

    SoundManager.instance.playMusic(SoundManager.instance.musicAudioClip, 0.85f);

    // Google Services
    GameServices.TrackScreenView("Title");
	// Cached for FixedUpdate, which uses it to decide whether the first two service buttons are
	// shown; GoogleServicesStateUpdated keeps it current.
	if (GameServices.IsPlayerSignedIn()) {
	  googleSignedIn = true;
	} else {
	  googleSignedIn = false;
	}
  }
  
  private void FixedUpdate () {
    // While the ad popup is shown, both the sprite animation and the button slide freeze.
    if (AdsManager.instance.popUpDisplayed) {
      return;
    }
    timer++;
    // Logo frames advance every second step through 16 sprites and start frames every step through
    // 21, so the arrays need at least 16 and 21 entries.
    logoSpriteRenderer.sprite = logoSprites[timer / 2 % 16];
    startSpriteRenderer.sprite = startSprites[timer / 1 % 21];
    
    // manage options opening
    if (optionsOpening) {
      // At 0.16 per step the slide takes about 7 steps each way. Buttons are shown once the factor
      // passes 0.1 and hidden again when it falls to 0.1, so they stay hidden while stacked near
      // the options button.
      optionsOpenFactor += 0.16f; // add a factor
      if (optionsOpenFactor >= 0.1f) {
        for (var i = 0; i < 3; i++) {
          gameServicesButtons[i].gameObject.SetActive(true);
        }
        gameServicesButtons[3].gameObject.SetActive(true);
        // The first two buttons are shown only while signed in; this overrides the loop above,
        // which turned them on.
        if (googleSignedIn) {	
          gameServicesButtons[0].gameObject.SetActive(true);
          gameServicesButtons[1].gameObject.SetActive(true);
        } else {
          gameServicesButtons[0].gameObject.SetActive(false);
          gameServicesButtons[1].gameObject.SetActive(false);
        }
      }
      if (optionsOpenFactor >= 1) {
        optionsOpenFactor = 1;
      }
    } else {
      optionsOpenFactor -= 0.16f; // add a factor
      if (optionsOpenFactor <= 0.1f) { // close button when it is very close of the default position
        for (var i = 0; i < 4; i++) {
          gameServicesButtons[i].gameObject.SetActive(false);
        }
      }
      if (optionsOpenFactor <= 0) {
        optionsOpenFactor = 0;
      }
    }
    
    // place buttons
    var googleOffset = 0;
    for (var i = 0; i < 4; i++) {
      gameServicesButtons[i].gameObject.transform.position = new Vector3(gameServicesButtons[i].gameObject.transform.position.x, optionsButton.gameObject.transform.position.y - (35 * (googleOffset + 1) * optionsOpenFactor / GameController.pixelsPerUnit), gameServicesButtons[i].gameObject.transform.position.z);
      if (i >= 2 || googleSignedIn) {
        googleOffset++;
      }
    }
  }
 
  private void Update () {
    // The ad popup disables every button, including the cog, and stops all input handling. The
    // in-game popup leaves the cog clickable so that it can close the popup again.
    if (AdsManager.instance.popUpDisplayed || inGamePopup.isOpen()) {
      if (AdsManager.instance.popUpDisplayed) {
        cogButton.setClickable(false);
      }
      playButton.setClickable(false);
      optionsButton.setClickable(false);
      for (var i = 0; i < 4; i++) {
        TitleScreen.instance.gameServicesButtons[i].setClickable(false);
      }
      if (AdsManager.instance.popUpDisplayed) {
        return;
      }
    } else {
      cogButton.setClickable(true);
      playButton.setClickable(true);
      optionsButton.setClickable(true);
      for (var i = 0; i < 4; i++) {
        TitleScreen.instance.gameServicesButtons[i].setClickable(true);
      }
    }
    
    if (cogButton.isPressed()) {
      // The cog toggles the settings popup and hides the popup's dark background when closing it.
      if (inGamePopup.isOpen()) {
        inGamePopup.darkBackground.SetActive(false);
        inGamePopup.close();
      } else {
        inGamePopup.open(InGamePopup.POPUP_ID.SETTINGS);
      }
    }
    if (cogButton.isDown()) {
      playButtonDownIsValid = false;
    }
    
    if (Input.GetKeyDown(KeyCode.Escape)) {
      GameServices.ShowExitConfirm();
    }

    // Nothing below this point is handled while the in-game popup is open.
    if (inGamePopup.isOpen()) {
      return;
    }

    if (optionsButton.isPressed()) {
      if (optionsOpening) {
        optionsOpening = false;
      } else {
        optionsOpening = true;
      }
    }
    if (optionsButton.isDown()) {
      playButtonDownIsValid = false;
    }

    // Google Services
    if (gameServicesButtons[0].isPressed()) { //leaderboard
      GameServices.ShowLeaderboard("LEADERBOARD_ID_PLACEHOLDER");
    }
    if (gameServicesButtons[1].isPressed()) { //achievement
      GameServices.ShowAchievements();
    }
    // !google play game services
    if (gameServicesButtons[2].isPressed()) { // CROSS PROMO
      Application.OpenURL("https://play.google.com/store/apps/developer?id=Ralnozo");
      GameServices.TrackEvent("Cross Promotion", "Clicked Ralnozo Cueboy", string.Empty);
	}
    // The last service button toggles sign-in; googleSignedIn is not changed here and only follows
    // GoogleServicesStateUpdated.
    if (gameServicesButtons[3].isPressed()) {
	  if (GameServices.IsPlayerSignedIn()) {
        GameServices.ForceSignOut();
	  } else {
	    GameServices.ForceSignIn();
	  }
	}
    // end Google services
    
    for (var i = 0; i < 4; i++) {
      if (gameServicesButtons[i].isDown()) {
        playButtonDownIsValid = false;
      }
    }

    // A play press is ignored while the transition is already active or if another button was held
    // during it. Otherwise any persistent game state is reset before fading in with "game".
    if (playButton.isPressed()) {
      if (transition.gameObject.activeInHierarchy) return;
      if (!playButtonDownIsValid) return;

      if (Persistent.instance != null) {
        Persistent.instance.resetGame();
      }
    
      transition.fadeIn("game");
    }
    // Re-arm the flag once the play button is no longer held.
    if (!playButton.isDown()) {
      playButtonDownIsValid = true;
    }
  }
  
  // Google Services
  public void GoogleServicesStateUpdated(string msg) {
    // The message argument is ignored; the sign-in state is simply read again.
    if (GameServices.IsPlayerSignedIn()) {
	  googleSignedIn = true;
	} else {
	  googleSignedIn = false;
	}
  }

  public void Quit(string msg) {
    // The message argument is unused.
    Application.Quit();
  }
}
