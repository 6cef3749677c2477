/*
 * Runs one endless-room play session in Unity. It restores saved progress from PlayerPrefs, builds
 * pooled wall, background and bullet objects, and sorts every room layout by difficulty into three
 * lists. Each physics step it watches the character cross the camera's edges. When that happens,
 * moveToNewRoom swaps in the matching pre-built neighbour and starts changingRoomTimer; later
 * steps of that timer score the room, close its doors and, at 45, discard unused neighbours and
 * call pickNextRoom for each exit. Neighbours are built a row every second frame in
 * updateRoomCreations, which then scatters coins, while Update handles pause input, the continue
 * countdown and the coin counter because FixedUpdate stops when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization; 

public class GameController : MonoBehaviour
{
    protected const int refWidth = 640;
    protected const int refHeight = 960;

    /// <summary>
    /// Set in Start; other scripts and this class's own bullet pool reach the controller through
    /// it, so nothing may use it before Start has run.
    /// </summary>
    public static GameController instance = null;

    protected int screenWidth;
    protected int screenHeight;

    public int nColumnsAdded = 0;

    // Editor fields
    public GameObject[] roomPrefabs;
    public Sprite[] tileSprites;
    public Sprite[] backgroundSprites;
    public PhysicsMaterial2D wallMaterial;
    public TransitionController transition;
    public GameObject darkBackground;
    public InGamePopup popup;
    public TextComponent scoreText;
    public TextComponent coinText;
    public GameObject coinSymbol;
    public GameObject coinCounter;
    public SimpleButton cogButton;
    public GameObject pauseMenu;
    public GameObject bestLabel;
    public Sprite[] coinSprites;
    public Sprite[] bestLabelSprites;
    /// <summary>
    /// Zero means idle; any positive value is a step count driving the new-best label blink in
    /// FixedUpdate, started when the score passes the stored best.
    /// </summary>
    int showBestLabelTimer = 0;

    public TextComponent countdown;
    public GameObject landingPuff;
    public GameObject skateboard;
    public GameObject deathImpact;
    public Tutorial tutorial;
    public GameObject popupAdvert;

    // Instantiated by code
    protected GameObject[] backgroundTiles = new GameObject[66];
    /// <summary>
    /// 70 wall tiles plus 70 flipped ones; getWallTile adds 70 for flipped tiles and clamps to the
    /// last index.
    /// </summary>
    protected GameObject[] wallTiles = new GameObject[140];

    public static float pixelsPerUnit = 64.0f;
    public static float tileSizeInPixels = 16.0f;
    /// <summary>
    /// 64 / 16 = 4 tiles per world unit, which matches tileSize of 0.25.
    /// </summary>
    public static float tilesPerUnit = pixelsPerUnit / tileSizeInPixels;
    public static float tileSize = 0.25f;
    /// <summary>
    /// Half a room's width (7 tiles, 1.75 units); the camera sits this far right of a room's origin
    /// and a side move shifts it by twice this.
    /// </summary>
    public static float roomXOffset = 7 * tileSize;
    /// <summary>
    /// Half a room's height (12 tiles, 3 units); rooms extend downward from their origin, so the
    /// camera sits this far below it.
    /// </summary>
    public static float roomYOffset = 12 * tileSize;

    /// <summary>
    /// Counts FixedUpdate steps and drives the screen-shake sine wave.
    /// </summary>
    public int timer = 0;
    /// <summary>
    /// Incremented on every room change; the score text only pops when it is above zero.
    /// </summary>
    public int nRoomsSinceRestarted = 0;

    private bool paused = false;

    /// <summary>
    /// Point the camera eases toward; moves shift it by a whole room, and pickNextRoom places
    /// neighbours relative to it.
    /// </summary>
    Vector3 cameraTarget = Vector3.zero;

    /// <summary>
    /// False while the camera is still easing toward cameraTarget.
    /// </summary>
    bool cameraOnTarget = true;

    enum DIRECTIONS {
        LEFT,
        RIGHT,
        BOTTOM
    };

    public GameObject currentRoom;
    GameObject previousRoom;
    /// <summary>
    /// Neighbour rooms built for the current room's exits, at most one per direction because Add
    /// rejects a repeated key; cleared when a room change finishes.
    /// </summary>
    private Dictionary<DIRECTIONS, GameObject> newRooms = new Dictionary<DIRECTIONS, GameObject>();

    public Character character;

    public static int totalCharacters = 9;
    public static int totalCoins = 0;
    public static int bestScore = 0;
    public static int currentCharacterID = 0;
    /// <summary>
    /// One flag per character, matching totalCharacters; only the first starts unlocked, and Start
    /// overwrites all nine from PlayerPrefs once "unlocked1" has been saved as non-zero.
    /// </summary>
    public static int[] unlocked = new int[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 };

    /// <summary>
    /// Saved 0/1 flags; once all three swipes are 1 the tutorial is hidden on the next room change.
    /// </summary>
    public static int hasSwipedUp = 0;
    public static int hasSwipedLeft = 0;
    public static int hasSwipedRight = 0;
    public static int hasSeenContinue = 0;

    /// <summary>
    /// Zero when no transition runs; moveToNewRoom sets it to 1 and FixedUpdate advances it, firing
    /// steps at 1, 2, 17, 18, 40 and 45 before resetting it.
    /// </summary>
    public int changingRoomTimer = 0;
    /// <summary>
    /// Shake amplitudes in world units, decayed each step in FixedUpdate.
    /// </summary>
    protected float screenShakeXValue = 0;
    protected float screenShakeYValue = 0;

    int coinTimer = 0;
    /// <summary>
    /// Score pop size; set to 1.2 on a room change and shrunk by 0.07 a step back to 1.
    /// </summary>
    float scoreScale = 1;

    /// <summary>
    /// Amount the shown coin total drops every 5 frames while it counts down after spending; zero
    /// means not yet chosen.
    /// </summary>
    int coinCounterStep = 0;
    int displayedCoins = 0;

    /// <summary>
    /// Zero when no resume countdown runs; otherwise a frame count starting at 1 and advanced in
    /// Update.
    /// </summary>
    int countdownTimer = 0;

    public int coinsCollectedInLastRoom = 0;

    private static bool sfxEnabled = true;

    public bool isSfxEnabled() {
        return sfxEnabled;
    }

    /// <summary>
    /// Opens the pause menu whenever Unity reports an application pause, whatever pauseStatus
    /// holds, unless a countdown or popup is already showing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (countdownTimer == 0 && popup.getCurrentPanelId() == InGamePopup.POPUP_ID.NONE) {
            pauseMenu.gameObject.SetActive(true);

            pauseGame();
        }
    }    

    // Used for initialization
    void Start()
    {
        if (AdsManager.instance.ShouldLoadAd()) {
            GameServices.LoadAd("YOUR_AD_UNIT_ID");
        }

        // Must be set before createBulletPool, which reaches the prefab lookup through instance.
        instance = this;

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        float cameraWidth = 1.5f;
        // Orthographic size scales with the aspect ratio relative to 1.5 (the 960 by 640 layout),
        // so the width shown stays fixed: at 960/640 the size is 2.5, and a 1920 by 1080 screen
        // gives 1.778 / 1.5 × 2.5 ≈ 2.96.
        float ratio = (float)Screen.height / (float)Screen.width;
        float ratioScale = ratio / cameraWidth;
        float cameraSize = 2.5f;
        cameraSize *= ratioScale;
        Camera.main.orthographicSize = cameraSize;

        totalCoins = PlayerPrefs.GetInt("total coins");
        displayedCoins = totalCoins;
        bestScore = PlayerPrefs.GetInt("best score");

        currentCharacterID = PlayerPrefs.GetInt("character");
        // A zero means the flags were never saved, so the defaults with only the first character
        // unlocked stay in place.
        if (PlayerPrefs.GetInt("unlocked1") != 0) {
            for (int i = 0; i < totalCharacters; i++) {
                unlocked[i] = PlayerPrefs.GetInt("unlocked" + (i + 1));
            }
        }

        hasSwipedUp = PlayerPrefs.GetInt("has swiped up");
        hasSwipedLeft = PlayerPrefs.GetInt("has swiped left");
        hasSwipedRight = PlayerPrefs.GetInt("has swiped right");
        hasSeenContinue = PlayerPrefs.GetInt("has seen continue");

        // The pools come before any room is created, since getWallTile and getBackgroundTile hand
        // out these instances.
        createBackgroundTiles();
        createWallTiles();

        // Create persistent object
        Persistent.create();

        // Each layout enters its list twice, once with its normal difficulty and once as the hard
        // variant, each shifted by a random amount in [-0.2, 0.2] so equal ratings sort
        // differently each session.
        for (int i = 0; i < Persistent.instance.sideTopRooms.Length; i++) {
            sideTopRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.sideTopRooms[i].difficulty1 + Random.Range(-0.2f, 0.2f), roomData = Persistent.instance.sideTopRooms[i] });
            sideTopRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.sideTopRooms[i].difficulty2 + Random.Range(-0.2f, 0.2f), hard = true, roomData = Persistent.instance.sideTopRooms[i] });
        }

        for (int i = 0; i < Persistent.instance.sideBottomRooms.Length; i++) {
            sideBottomRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.sideBottomRooms[i].difficulty1 + Random.Range(-0.2f, 0.2f), roomData = Persistent.instance.sideBottomRooms[i] });
            sideBottomRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.sideBottomRooms[i].difficulty2 + Random.Range(-0.2f, 0.2f), hard = true, roomData = Persistent.instance.sideBottomRooms[i] });
        }

        for (int i = 0; i < Persistent.instance.topRooms.Length; i++) {
            topRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.topRooms[i].difficulty1 + Random.Range(-0.2f, 0.2f), roomData = Persistent.instance.topRooms[i] });
            topRoomsOrdered.Add(new OrderedRoomInfo() { difficulty = Persistent.instance.topRooms[i].difficulty2 + Random.Range(-0.2f, 0.2f), hard = true, roomData = Persistent.instance.topRooms[i] });
        }

        // Sorted ascending so pickNextRoom can map a difficulty of 0 to 9 onto a list index.
        sideBottomRoomsOrdered = order(sideBottomRoomsOrdered);
        sideTopRoomsOrdered = order(sideTopRoomsOrdered);
        topRoomsOrdered = order(topRoomsOrdered);

        // The first room is built at origin (0, 0) and extends right and down, so the camera
        // starts at its centre.
        Camera.main.transform.position = new Vector3(roomXOffset, -roomYOffset, -10.0f);
        cameraTarget = Camera.main.transform.position;

        // Persistent carries the room to rebuild, which after a continue is the room the run was
        // in; the last argument builds it in one pass rather than row by row.
        GameObject room = Persistent.instance.currentRoomData.launchRoomCreation(0, 0, Persistent.instance.currentRoomIsFlipped, Persistent.instance.currentRoomIsHard, true);
        currentRoom = room;

        currentRoom.GetComponent<Room>().flipped = Persistent.instance.currentRoomIsFlipped;
        currentRoom.GetComponent<Room>().hard = Persistent.instance.currentRoomIsHard;

        // Any room other than the starting one means the run is resumed: time is frozen and Update
        // runs a 3-2-1 countdown from countdownTimer = 1.
        if (Persistent.instance.currentRoomData.roomName != "start_dressed") {
            // Continue is most likely being pressed, so pause and show a countdown before starting
            pauseGame();

            countdownTimer = 1;
            countdown.setValue(3);
            GameServices.TrackScreenView("Continue Game");
        }
        else {
            Time.timeScale = Persistent.instance.timeScale;

            countdown.setVisible(false);
            GameServices.TrackScreenView("New Game");
        }

        previousRoom = null;

        createBulletPool();

        scoreText.setValue(Persistent.instance.score);
        // Moves each HUD element up by the camera's extra orthographic size (2.5 × ratioScale −
        // 2.5), keeping it the same distance from the top edge on taller screens.
        scoreText.transform.position = new Vector3(scoreText.transform.position.x, scoreText.transform.position.y + (ratioScale * 2.5f) - 2.5f, scoreText.transform.position.z);
        coinText.setValue(totalCoins);
        coinText.transform.position = new Vector3(coinText.transform.position.x, coinText.transform.position.y + (ratioScale * 2.5f) - 2.5f, coinText.transform.position.z);
        coinCounter.transform.position = new Vector3(coinCounter.transform.position.x, coinCounter.transform.position.y + (ratioScale * 2.5f) - 2.5f, coinCounter.transform.position.z);
        cogButton.transform.position = new Vector3(cogButton.transform.position.x, cogButton.transform.position.y + (ratioScale * 2.5f) - 2.5f, cogButton.transform.position.z);

        if (Persistent.instance.score > 0 && hasSwipedUp == 1 && hasSwipedLeft == 1 && hasSwipedRight == 1) {
            tutorial.hide();
        }

        // The short fall sound plays only on a run with no continues used and no long fall already
        // playing; the flag is then cleared.
        if (Persistent.instance.totalUsedContinue == 0 && !Persistent.instance.isPlayingLongFall) {
            SoundManager.instance.playSound(Persistent.instance.trapdoorFallShortAudioClip, 0.5f, false);
        }

        Persistent.instance.isPlayingLongFall = false;
    }

    /// <summary>
    /// Advances every pending RoomCreation, iterating backward so finished entries can be removed
    /// mid-loop. Staged creations build row n at timer 2n; the entry finishes once timer / 2 passes
    /// ROWS − 1, one frame after the last row.
    /// </summary>
    void updateRoomCreations() {
        for (int i = roomCreations.Count - 1; i >= 0; i--) {
            // Local row index; it hides the timer field.
            float timer = 0;

            if (roomCreations[i].allAtOnce) {
                do {
                    roomCreations[i].roomData.createRoomLine(roomCreations[i], (int)timer);
                    timer++;
                } while (timer < RoomData.ROWS);
            }
            else {
                // Odd frames give a fraction and are skipped: timer 6 builds row 3, timer 7 builds
                // nothing.
                timer = (float)roomCreations[i].timer / 2.0f;
                if (timer == (int)timer) {
                    roomCreations[i].roomData.createRoomLine(roomCreations[i], (int)timer);
                }

                roomCreations[i].timer++;
            }

            if (timer > RoomData.ROWS - 1) {
                bool at_least_one_coin_activated = false;
                for (int j = 0; j < roomCreations[i].coins.Count; j++) {
                    // Each coin has a 1 in max_roll chance; max_roll shrinks with score using
                    // integer division and is floored at 2: score 0 gives 1 in 8, score 12 or more
                    // gives 1 in 2.
                    int max_roll = (16 - Persistent.instance.score) / 2;

                    if (max_roll < 2) {
                        max_roll = 2;
                    }

                    int r = Random.Range(0, max_roll);
                    if (r == 0) {
                        at_least_one_coin_activated = true;
                        roomCreations[i].coins[j].SetActive(true);
                        roomCreations[i].roomScript.totalActiveCoins += 1;
                    }
                }

                // Guarantees at least one active coin in any room that has coin spots.
                if (!at_least_one_coin_activated && roomCreations[i].coins.Count > 0) {
                    int c = Random.Range(0, roomCreations[i].coins.Count);
                    roomCreations[i].coins[c].SetActive(true);
                    roomCreations[i].roomScript.totalActiveCoins += 1;
                }

                roomCreations[i] = null;
                roomCreations.RemoveAt(i);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The cog or Escape closes an open pause menu, leaves for the title screen while a popup
        // shows, or otherwise opens the pause menu; only the popup exit works during a countdown.
        if (cogButton.isPressed() || Input.GetKeyDown(KeyCode.Escape)) {
            if (pauseMenu.gameObject.activeInHierarchy && countdownTimer == 0) {
                pauseMenu.gameObject.SetActive(false);

                unpauseGame();
            }
            else {
                if (popup.getCurrentPanelId() != InGamePopup.POPUP_ID.NONE) {
                    instance.transition.fadeIn("title_screen");
                }
                else if (countdownTimer == 0) {
                    pauseMenu.gameObject.SetActive(true);

                    pauseGame();
                }
            }
        }

        updateRoomCreations();
    
        // The countdown lives in Update because FixedUpdate is not called while Time.timeScale is
        // 0.
        if (countdownTimer > 0) {
            if (character == null) {
                // The character has died, so don't do anything
                return;
            }

            countdownTimer++;

            // Toggling the character every 5 frames makes it blink during the countdown.
            if (countdownTimer % 5 == 0 && character != null) {
                character.gameObject.SetActive(!character.gameObject.activeInHierarchy);
            }

            // A new digit every 45 frames: countdownTimer 46 shows 2, 91 shows 1, and at 136 the
            // value reaches 0, which ends the countdown and restores time.
            if ((countdownTimer - 1) % 45 == 0) {
                int val = 3 - ((countdownTimer - 1) / 45);
                if (val > 0) {
                    countdown.setValue(val);
                }
                else {
                    countdownTimer = 0;
                    countdown.setVisible(false);
                    character.gameObject.SetActive(true);

                    unpauseGame();
                }
            }
        }

        coinTimer++;

        // Gains show at once; only losses are animated below.
        if (totalCoins > displayedCoins) {
            displayedCoins = totalCoins;
            coinText.setValue(displayedCoins);
        }

        // After spending, the shown total counts down toward totalCoins while the coin icon cycles
        // through 8 sprites, so coinSprites needs at least 8 entries.
        if (totalCoins < displayedCoins) {
            SpriteRenderer sr = coinSymbol.renderer as SpriteRenderer;

            coinText.setValue(displayedCoins);
            sr.sprite = coinSprites[(coinTimer / 2) % 8];

            if (coinCounterStep == 0) {
                // The step is a twentieth of the gap, at least 1: spending 500 drops the display
                // by 25 every 5 frames, reaching the total in about 100 frames.
                coinCounterStep = (displayedCoins - totalCoins) / 20;
                if (coinCounterStep < 1) {
                    coinCounterStep = 1;
                }
            }

            if (coinTimer % 5 == 0) {
                displayedCoins = displayedCoins - coinCounterStep;

                if (displayedCoins <= totalCoins) {
                    displayedCoins = totalCoins;
                    coinCounterStep = 0;
                    sr.sprite = coinSprites[0];
                    coinText.setValue(displayedCoins);
                }
            }
        }
    }

    void FixedUpdate()
    {
        timer++;

        if (scoreScale > 1) {
            scoreScale -= 0.07f;
            if (scoreScale < 1) {
                scoreScale = 1;
            }

            scoreText.setScale(scoreScale);
        }

        // After 30 steps the new-best sound plays once, then the label shows for 10 of every 18
        // steps until step 132 hides it.
        if (showBestLabelTimer > 0) {
            showBestLabelTimer++;
            if (showBestLabelTimer >= 30) {
                if (showBestLabelTimer == 30) {
                    SoundManager.instance.playSound(Persistent.instance.newBestAudioClip, 0.7f, false);
                }
                if (((showBestLabelTimer - 30) % 18) <= 9) {
                    bestLabel.SetActive(true);
                    SpriteRenderer sr = bestLabel.renderer as SpriteRenderer;

                    sr.sprite = bestLabelSprites[0];
                }
                else {
                    bestLabel.SetActive(false);
                }
            }

            if (showBestLabelTimer == 30 + 30 + 36 + 36) {
                bestLabel.SetActive(false);
                showBestLabelTimer = 0;
            }
        }

        if (changingRoomTimer > 0) {
            changingRoomTimer++;

            // Step 2 adds the new room's active coin count to the run's total of coins offered.
            if (changingRoomTimer == 2) {
                coinsCollectedInLastRoom = 0;
                Persistent.instance.totalCoinsInRun += currentRoom.GetComponent<Room>().totalActiveCoins;
            }

            // Step 18 closes every door tile of the room just entered.
            if (changingRoomTimer == 18) {
                Room roomRef = currentRoom.GetComponent<Room>();

                for (int i = 0; i < roomRef.doorTiles.Count; i++) {
                    Door doorRef = roomRef.doorTiles[i].GetComponent<Door>();
                    doorRef.close();
                }
            }

            if (changingRoomTimer == 40) {
                SoundManager.instance.playMusic(SoundManager.instance.musicAudioClip, 0.85f);
            }

            if (changingRoomTimer == 40 + 60) {
                bestLabel.SetActive(false);
            }

            // Step 45 ends the transition: unused neighbours and the room just left are
            // deactivated, and fresh neighbours are picked for each exit of the new room.
            if (changingRoomTimer == 45) {
                changingRoomTimer = 0;

                foreach(KeyValuePair<DIRECTIONS, GameObject> p in newRooms) {
                    GameObject room = p.Value;
                    if (room == currentRoom) {
                        continue;
                    }

                    room.SetActive(false);
                }

                if (previousRoom) { 
                    previousRoom.SetActive(false);
                }

                newRooms.Clear();

                Room roomRef = currentRoom.GetComponent<Room>();

                for (int i = 0; i < roomRef.roomData.exits.Count; i++) {
                    RoomData.PossibleExits exit = roomRef.roomData.exits[i];

                    // A flipped room mirrors its stored exits with getFlippedX before neighbours
                    // are chosen.
                    if (roomRef.flipped) {
                        exit = RoomData.getFlippedX(exit);
                    }

                    // Target difficulty tracks score / 2.4 capped at 9, then jitters: below 7 by
                    // ±2.4, from 7 up by −3.4 to +1.0, and is clamped to 0–9. Score 12 gives 5, so
                    // 2.6 to 7.4; score 30 gives 9, so 5.6 to 9 after clamping.
                    float roomDifficulty = Persistent.instance.score / 2.4f;
                    if (roomDifficulty > 9) {
                        roomDifficulty = 9;
                    }

                    if (roomDifficulty < 7) {
                        roomDifficulty = roomDifficulty + Random.Range(-2.4f, 2.4f);
                    } else {
                        roomDifficulty = roomDifficulty + Random.Range(-3.4f, 1.0f);
                    }
                    

                    if (roomDifficulty < 0) {
                        roomDifficulty = 0;
                    }

                    if (roomDifficulty > 9) {
                        roomDifficulty = 9;
                    }

                    // Left exits request a flipped room and right exits an unflipped one; of the
                    // bottom exits, BR is flipped and BL is not.
                    if (exit == RoomData.PossibleExits.LT) {
                        pickNextRoom(sideTopRoomsOrdered, roomDifficulty, true, DIRECTIONS.LEFT);
                    }

                    if (exit == RoomData.PossibleExits.LB) {
                        pickNextRoom(sideBottomRoomsOrdered, roomDifficulty, true, DIRECTIONS.LEFT);
                    }

                    if (exit == RoomData.PossibleExits.RT) {
                        pickNextRoom(sideTopRoomsOrdered, roomDifficulty, false, DIRECTIONS.RIGHT);
                    }

                    if (exit == RoomData.PossibleExits.RB) {
                        pickNextRoom(sideBottomRoomsOrdered, roomDifficulty, false, DIRECTIONS.RIGHT);
                    }

                    if (exit == RoomData.PossibleExits.BL) {
                        pickNextRoom(topRoomsOrdered, roomDifficulty, false, DIRECTIONS.BOTTOM);
                    }

                    if (exit == RoomData.PossibleExits.BR) {
                        pickNextRoom(topRoomsOrdered, roomDifficulty, true, DIRECTIONS.BOTTOM);
                    }
                }
            }
        }
        
        if (instance.character == null) {
            // The character has died, so don't do anything
            return;
        }

        // Crossing half a room past the camera's centre horizontally, or below it, starts a move;
        // moveToNewRoom ignores the call while a transition is running.
        if (!instance.character.isDead()) {
            // Player is still alive

            if (instance.character.transform.position.x > Camera.main.transform.position.x + roomXOffset) {
                // Going to the room to the RIGHT
                moveToNewRoom(DIRECTIONS.RIGHT);
            }
            else if (instance.character.transform.position.x < Camera.main.transform.position.x - roomXOffset) {
                // Going to the room to the LEFT
                moveToNewRoom(DIRECTIONS.LEFT);
            }
            else if (instance.character.transform.position.y < Camera.main.transform.position.y - roomYOffset) {
                // Going to the BOTTOM ROOM
                moveToNewRoom(DIRECTIONS.BOTTOM);
            }

            // First frame changing room
            if (changingRoomTimer == 1) {
                // Step 1 runs in the same step that moveToNewRoom set the timer, so the score and
                // speed change as the edge is crossed.
                Persistent.instance.score += 1;
                // Fires only when the score passes the stored best by exactly one, and only once a
                // best above 1 exists.
                if (Persistent.instance.score - bestScore == 1 && bestScore > 1) {
                    // Just entered a new best room
                    showBestLabelTimer = 1;
                }

                instance.character.enterRoomPos = instance.character.transform.position;

                // From score 6 each room speeds the game by 0.011, capped at 1.5; the value lives
                // in Persistent so unpausing and continuing restore it.
                if (Persistent.instance.score >= 6) {
                    Persistent.instance.timeScale += 0.011f;
                    if (Persistent.instance.timeScale > 1.5f) {
                        Persistent.instance.timeScale = 1.5f;
                    }
                    Time.timeScale = Persistent.instance.timeScale;
                }

                // Bullets from the old room are all returned to the pool.
                destroyAllBullets();
            }

            if (changingRoomTimer == 17) {
                if (nRoomsSinceRestarted > 0)  {
                    scoreText.setValue(Persistent.instance.score);
                    scoreScale = 1.2f;
                    scoreText.setScale(scoreScale);
                }
            }

            if (cameraOnTarget == false) {
                // Eases a quarter of the remaining distance each step and snaps once the squared
                // distance falls under 0.00097, about 2 pixels at 64 pixels per unit.
                Camera.main.transform.position = Camera.main.transform.position + ((cameraTarget - Camera.main.transform.position) / 4.0f);

                // Conversion to Vector2 drops z, so only x and y are compared.
                Vector2 diffV = cameraTarget - Camera.main.transform.position;
                float diff = System.Math.Abs(diffV.sqrMagnitude);

                if (diff < 0.00097f) {
                    Camera.main.transform.position = cameraTarget;
                    cameraOnTarget = true;
                }
            }
        }
        else {
            // Make sure the camera doesn't accidentaly "get off" after the room is flipped
            Camera.main.transform.position = cameraTarget;
        }

        if (screenShakeXValue > 0 || screenShakeYValue > 0) {
            // Screen shake
            Vector3 offset = new Vector3(0, 0, 0);

            // Both axes follow the same sine of the step count, repeating about every 5.6 steps,
            // scaled by amplitudes that drop by 0.002 a step.
            offset.x = Mathf.Sin((timer * 3.14f) / 2.8f) * screenShakeXValue;
            offset.y = Mathf.Sin((timer * 3.14f) / 2.8f) * screenShakeYValue;

            Camera.main.transform.position = Camera.main.transform.position + offset;

            screenShakeXValue -= 0.002f;
            if (screenShakeXValue < 0) {
                screenShakeXValue = 0;
            }

            screenShakeYValue -= 0.002f;
            if (screenShakeYValue < 0) {
                screenShakeYValue = 0;
            }
        }
    }

    /// <summary>
    /// Maps roomDifficulty 0–9 linearly onto the sorted list: with 20 entries and 4.5, p = 19 / 9 ×
    /// 4.5 = 9.5, truncated to 9. If that entry is the current layout, the next one is tried; past
    /// the end it picks at random from the upper two thirds, and if the next is also the current
    /// layout it picks at random below it.
    /// </summary>
    void pickNextRoom(List<OrderedRoomInfo> list, float roomDifficulty, bool flipped, DIRECTIONS dir) {
        int p = (int)(((float)(list.Count - 1) / 9.0f) * roomDifficulty); // range 0 - (list.Count - 1)
        RoomData rd = list[p].roomData;

        if (rd == currentRoom.GetComponent<Room>().roomData) {
            p++;

            if (p == list.Count) {
                p = Random.Range(list.Count / 3, list.Count);
            }
            else if (list[p].roomData == currentRoom.GetComponent<Room>().roomData) {
                p = Random.Range(0, p);
            }

            rd = list[p].roomData;
        }

        GameObject room = null;
        if (dir == DIRECTIONS.LEFT) {
            // Room origins are their top-left corners: a left neighbour starts two half-widths
            // left of the current left edge, a right one at the current right edge, both level
            // with the top, and the bottom one at the left edge directly below.
            room = rd.launchRoomCreation(cameraTarget.x - (3 * roomXOffset), cameraTarget.y + roomYOffset, flipped, list[p].hard, false);
        }
        else if (dir == DIRECTIONS.RIGHT) {
            room = rd.launchRoomCreation(cameraTarget.x + roomXOffset, cameraTarget.y + roomYOffset, flipped, list[p].hard, false);
        }
        else if (dir == DIRECTIONS.BOTTOM) {
            room = rd.launchRoomCreation(cameraTarget.x - roomXOffset, cameraTarget.y - roomYOffset, flipped, list[p].hard, false);
        }

        // Add throws ArgumentException if the direction already holds a room, so newRooms must be
        // cleared before a new set is picked.
        newRooms.Add(dir, room);

        Room roomRef = room.GetComponent<Room>();
        roomRef.flipped = flipped;
        roomRef.hard = list[p].hard;
    }

    /// <summary>
    /// Does nothing while a transition runs. Side moves turn the character to face the travel
    /// direction (0 left, 1 right) and start its disableSwipeTimer; the camera target moves one
    /// room, and the matching neighbour becomes current and is saved in Persistent so a continue
    /// can rebuild it.
    /// </summary>
    void moveToNewRoom(DIRECTIONS direction) {
        if (changingRoomTimer == 0) {
            changingRoomTimer = 1;

            if (direction != DIRECTIONS.BOTTOM) {
                character.disableSwipeTimer = 1;

                if (direction == DIRECTIONS.LEFT) {
                    character.switchDirection(0);
                }

                if (direction == DIRECTIONS.RIGHT) {
                    character.switchDirection(1);
                }
            }

            cameraOnTarget = false;

            nRoomsSinceRestarted++;

            Vector3 roomShiftOffset = new Vector3();
            if (direction == DIRECTIONS.RIGHT) {
                roomShiftOffset = new Vector3(roomXOffset * 2, 0, 0);
            }
            else if (direction == DIRECTIONS.LEFT) {
                roomShiftOffset = new Vector3(-roomXOffset * 2, 0, 0);
            }
            else if (direction == DIRECTIONS.BOTTOM) {
                roomShiftOffset = new Vector3(0, -roomYOffset * 2, 0);
            }

            cameraTarget = cameraTarget + roomShiftOffset;

            // If no neighbour exists in that direction, currentRoom stays unchanged while the
            // camera still moves.
            foreach(KeyValuePair<DIRECTIONS, GameObject> p in newRooms) {
                if (p.Key == direction) {
                    GameObject room = p.Value;

                    previousRoom = currentRoom;
                    currentRoom = room;

                    Persistent.instance.currentRoomData = currentRoom.GetComponent<Room>().roomData;
                    Persistent.instance.currentRoomIsHard = currentRoom.GetComponent<Room>().hard;
                    Persistent.instance.currentRoomIsFlipped = currentRoom.GetComponent<Room>().flipped;
                }
            }

            if (hasSwipedUp == 1 && hasSwipedLeft == 1 && hasSwipedRight == 1) {
                tutorial.hide();
            }
        }
    }

    /// <summary>
    /// Freezes physics and FixedUpdate; unpauseGame restores the run's saved timeScale rather than
    /// 1.
    /// </summary>
    public void pauseGame() {
        Time.timeScale = 0.0f;
        paused = true;
    }

    public void unpauseGame() {
        Time.timeScale = Persistent.instance.timeScale;
        paused = false;
    }

    public bool isPaused() {
        return paused;
    }

    /// <summary>
    /// Arguments are in pixels and converted to world units; a yValue of −1 copies the x amplitude.
    /// </summary>
    public void screenShake(float xValue, float yValue = -1) { 
        screenShakeXValue = xValue / pixelsPerUnit;

        if (yValue == -1) {
            screenShakeYValue = screenShakeXValue;
        }
        else {
            screenShakeYValue = yValue / pixelsPerUnit;
        }
    }
 
    // Gets a tile prefab
    public GameObject getTilePrefab(string name) {
        // "-" marks an empty cell and yields null, as does any name with no matching prefab.
        if (name == "-") {
            return null;
        }

        for (int i = 0; i < roomPrefabs.Length; i++) {
            if (roomPrefabs[i].name == name) {
                return roomPrefabs[i];
            }
        }
        return null;
    }

    // Gets a wall tile
    public GameObject getWallTile(string name, bool flipped = false) {
        // "tile_small" maps to slot 0 (70 if flipped); numeric names are 1-based, so "12" is slot
        // 11, or 81 flipped, and anything past 139 uses the last slot. A name that is neither
        // throws from Int32.Parse.
        int index;
        if (name == "tile_small") {
            index = 0;

            if (flipped) {
                index = 70;
            }
        }
        else {
            index = System.Int32.Parse(name);
            index--;
            if (flipped) {
                index += 70;
            }

            if (index > (wallTiles.Length - 1)) {
                index = (wallTiles.Length - 1);
            }
        }

        return wallTiles[index];
    }

    // Gets a background tile (non-physics tile)
    public GameObject getBackgroundTile(string name, bool flipped = false) {
        // The first five characters are dropped and the rest parsed as a 1-based number; flipped
        // tiles live 33 slots later.
        string subName = name.Remove(0, 5);
        int index = System.Int32.Parse(subName);
        index--;

        if (flipped) {
            index += 33;
        }

        return backgroundTiles[index];
    }
    
    // Create wall tiles
    protected void createWallTiles() {
        // Each of the 140 pooled tiles gets the tileSprites entry at its own index, so tileSprites
        // needs at least 140 entries; all start inactive.
        for (int i = 0; i < wallTiles.Length; i++) {
            GameObject prefab = getTilePrefab("tile_small");
            GameObject tile = Instantiate(prefab) as GameObject;

            SpriteRenderer sr = tile.renderer as SpriteRenderer;
            sr.sprite = tileSprites[i];

            tile.SetActive(false);
            wallTiles[i] = tile;
        }
    }

    // Create background tiles
    protected void createBackgroundTiles() {
        // Same scheme for the 66 background tiles, which need 66 backgroundSprites.
        for (int i = 0; i < backgroundTiles.Length; i++) {
            GameObject prefab = getTilePrefab("background_tile");
            GameObject tile = Instantiate(prefab) as GameObject;

            SpriteRenderer sr = tile.renderer as SpriteRenderer;
            sr.sprite = backgroundSprites[i];

            tile.SetActive(false);
            backgroundTiles[i] = tile;
        }
    }

    // Rooms
    public class RoomCreation {
        // Settings
        public bool allAtOnce = false;

        // Variables
        public RoomData roomData;

        public float xOffset;
        public float yOffset;

        public bool roomFlippedX;

        public bool hard = false;
        /// <summary>
        /// Frames since creation began; updateRoomCreations builds a row on each even value.
        /// </summary>
        public int timer = 0;

        public GameObject room;
        public Room roomScript;

        /// <summary>
        /// Inactive coin objects; updateRoomCreations activates a random subset once every row
        /// exists.
        /// </summary>
        public List<GameObject> coins = new List<GameObject>();
    }

    /// <summary>
    /// One entry per layout and difficulty rating; hard marks the second rating.
    /// </summary>
    public struct OrderedRoomInfo {
        public float difficulty;
        public bool hard;
        public RoomData roomData;
    }

    // Rooms
    private List<OrderedRoomInfo> sideTopRoomsOrdered = new List<OrderedRoomInfo>();
    private List<OrderedRoomInfo> sideBottomRoomsOrdered = new List<OrderedRoomInfo>();
    private List<OrderedRoomInfo> topRoomsOrdered = new List<OrderedRoomInfo>();

    // These lists hold the rooms currently being created
    public List<RoomCreation> roomCreations = new List<RoomCreation>();  
      
    public struct BulletInfo {
        public bool available;
        public Bullet bulletScript;
    };

    /// <summary>
    /// Fixed pool of 16; createBullet returns null when every slot is in use.
    /// </summary>
    public BulletInfo[] bullets = new BulletInfo[16];

    /// <summary>
    /// Must run after instance is set and before createBullet; each bullet starts inactive at z =
    /// 2.
    /// </summary>
    void createBulletPool() {
        for (int i = 0; i < 16; i++) {
            GameObject prefab = instance.getTilePrefab("bullet_anim");
            GameObject bullet = Instantiate(prefab) as GameObject;

            bullet.SetActive(false);
            bullet.transform.localPosition = new Vector3(0, 0, 2);

            bullets[i].bulletScript = bullet.GetComponent<Bullet>();
            bullets[i].available = true;
        }
    }

    /// <summary>
    /// Takes the first free slot, parents it to the current room and positions it locally. Rotating
    /// by −rotation first undoes the previous shot's angle, so the new angle r is absolute rather
    /// than added on.
    /// </summary>
    public GameObject createBullet(Vector3 pos, int r) {
        GameObject bulletGameObject = null;

        for (int i = 0; i < 16; i++) {
            if (bullets[i].available == true) {
                bullets[i].available = false;

                bullets[i].bulletScript.gameObject.transform.parent = currentRoom.transform;

                // Reset the rotation and set the new rotation
                bullets[i].bulletScript.gameObject.transform.Rotate(new Vector3(0, 0, -bullets[i].bulletScript.rotation));
                bullets[i].bulletScript.rotation = r;
                bullets[i].bulletScript.gameObject.transform.localPosition = pos;
                bullets[i].bulletScript.gameObject.transform.Rotate(new Vector3(0, 0, r));

                bullets[i].bulletScript.gameObject.SetActive(true);
            
                bullets[i].bulletScript.reset();
                 
                bulletGameObject = bullets[i].bulletScript.gameObject;
                break;
            }
        }

        return bulletGameObject;
    }

    /// <summary>
    /// Matches by reference; a bullet not in the pool is ignored.
    /// </summary>
    public void destroyBullet(Bullet bullet) {
        for (int i = 0; i < 16; i++) {
            if (bullets[i].bulletScript == bullet) {
                bullets[i].available = true;
                bullets[i].bulletScript.gameObject.SetActive(false);
                break;
            }
        }
    }

    public void destroyAllBullets() {
        for (int i = 0; i < 16; i++) {
            destroyBullet(bullets[i].bulletScript);
        }
    }

    /// <summary>
    /// Insertion sort, ascending by difficulty: each item moves in front of the first earlier item
    /// that is harder, so equal ratings keep their order. It reorders the given list in place and
    /// returns it.
    /// </summary>
    List<OrderedRoomInfo> order(List<OrderedRoomInfo> list) {
        for (var i = 0; i < list.Count; i++) {
            for (var j = 0; j < i; ++j) {
                if (list[i].difficulty < list[j].difficulty) {
                    OrderedRoomInfo tmp = list[i];
                    list.RemoveAt(i);
                    list.Insert(j, tmp);
                    break;
                }
            }
        }

        return list;
    }
}
