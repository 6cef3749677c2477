// The host's part: the scenes and prefabs that Unity's editor would hold for Platform Panic, built with
// blank placeholder art and sound, and registered with the engine stand-in.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Layer index for solid tiles, the moving tile and the cloud. character() turns it into the
	/// mask 1 &lt;&lt; 8 = 256, so these are the objects the character's ground check can hit.
	/// </summary>
	const int GROUND = 8;

	/// <summary>
	/// Set by camera() and read by text(), so in each scene build camera() must run before the
	/// first text() call. Each build replaces both with new objects.
	/// </summary>
	static GameObject digitPrefab;
	static Sprite[] digitSprites;

	// Registers the scenes and the art and sound that the scripts load by path
	public static void register()
	{
		// Each path gets a placeholder AudioClip carrying that same path, so a script that loads
		// any of these names through Resources finds a clip; a path missing from this list has
		// nothing registered.
		string[] sounds = { "music/endless_platformer_mas", "sfx/button_bip", "sfx/button_bip2", "sfx/character_arrow",
			"sfx/jump", "sfx/land", "sfx/switch_direction", "sfx/death", "sfx/coin", "sfx/crumble", "sfx/spring",
			"sfx/spiketrap", "sfx/explosion", "sfx/bullet", "sfx/door_close", "sfx/door_hit", "sfx/new_best",
			"sfx/trapdoor_fall_short" };
		foreach (string path in sounds) {
			Resources.Register(path, new AudioClip(path));
		}
		// Registers sprites under numbers/number_0 through numbers/number_41, one per loop index.
		for (int i = 0; i < 42; i++) {
			Resources.Register("numbers/number_" + i, new Sprite("number_" + i));
		}

		// Only the builders are stored here. Program loads the title scene right after register,
		// so register has to come first.
		Engine.RegisterScene(TransitionController.TITLE, buildTitle);
		Engine.RegisterScene(TransitionController.GAME, buildGame);
	}

	/// <summary>
	/// Builds count placeholder sprites named name_0 to name_{count-1}, passing size as both size
	/// arguments. For example, sprites("coin", 3) gives coin_0, coin_1 and coin_2 at the default
	/// 0.25.
	/// </summary>
	static Sprite[] sprites(string name, int count, float size = 0.25f)
	{
		Sprite[] result = new Sprite[count];
		for (int i = 0; i < count; i++) {
			result[i] = new Sprite(name + "_" + i, size, size);
		}
		return result;
	}

	/// <summary>
	/// The parent is attached before localPosition is set, so x and y are offsets from the parent;
	/// with no parent they are world coordinates. A SpriteRenderer is added only when a sprite is
	/// passed.
	/// </summary>
	static GameObject create(string name, GameObject parent, float x, float y, Sprite sprite = null)
	{
		GameObject obj = new GameObject(name);
		if (parent != null) {
			obj.transform.parent = parent.transform;
		}
		obj.transform.localPosition = new Vector3(x, y, 0);
		if (sprite != null) {
			obj.AddComponent<SpriteRenderer>().sprite = sprite;
		}
		return obj;
	}

	/// <summary>
	/// Adds a box of the given size whose centre sits x, y from the object. Trigger boxes only
	/// report overlaps; the others take part in collisions.
	/// </summary>
	static BoxCollider2D box(GameObject obj, float width, float height, float x, float y, bool trigger = false)
	{
		BoxCollider2D collider = obj.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(width, height);
		collider.offset = new Vector2(x, y);
		collider.isTrigger = trigger;
		return collider;
	}

	/// <summary>
	/// Makes a 0.4 by 0.4 button whose renderer starts with its own up sprite. The trigger box of
	/// the same size gives Program's click a point to aim at, the box's bounds centre. The flag
	/// string goes to SimpleButton as is and is null by default.
	/// </summary>
	static SimpleButton button(string name, GameObject parent, float x, float y, string flag = null)
	{
		GameObject obj = create(name, parent, x, y, new Sprite(name + "_up", 0.4f, 0.4f));
		box(obj, 0.4f, 0.4f, 0, 0, true);
		SimpleButton script = obj.AddComponent<SimpleButton>();
		script.spriteUp = new Sprite(name + "_up", 0.4f, 0.4f);
		script.spriteDown = new Sprite(name + "_down", 0.4f, 0.4f);
		script.flag = flag;
		return script;
	}

	/// <summary>
	/// Text objects get a SpriteRenderer before their TextComponent. They share the digit sprites
	/// and digit prefab from the last camera() call, and alignment defaults to centred.
	/// </summary>
	static TextComponent text(string name, GameObject parent, float x, float y, TextComponent.ALIGN align = TextComponent.ALIGN.CENTER)
	{
		GameObject obj = create(name, parent, x, y);
		obj.AddComponent<SpriteRenderer>();
		TextComponent script = obj.AddComponent<TextComponent>();
		script.numberSprites = digitSprites;
		script.digitPrefab = digitPrefab;
		script.align = align;
		return script;
	}

	/// <summary>
	/// Returns its argument, so a newly built object can be made a prefab and assigned in one
	/// expression.
	/// </summary>
	static GameObject prefab(GameObject obj)
	{
		Engine.MakePrefab(obj);
		return obj;
	}

	// the scene's camera, and the digit prefab and sprites that its texts use
	static GameObject camera()
	{
		GameObject obj = create("Main Camera", null, 0, 0);
		// At z = -10 the camera sits in front of everything built at z = 0. The MainCamera tag is
		// what Camera.main looks up, and Program's click converts button positions through
		// Camera.main.
		obj.transform.position = new Vector3(0, 0, -10);
		obj.tag = "MainCamera";
		obj.AddComponent<Camera>().orthographicSize = 2.5f;
		// Ten digit sprites, digit_0 to digit_9, and a new digit prefab are made for each scene
		// and kept in the statics that text() reads.
		digitSprites = sprites("digit", 10);
		digitPrefab = prefab(create("digit", null, 0, 0, new Sprite("digit")));
		return obj;
	}

	static TransitionController transition(GameObject cam, bool loadingAnim)
	{
		// The black fade sprite is a child of the camera, so it follows the view. The loading
		// animation is built only when asked for, starts inactive and gets two sprites.
		GameObject obj = create("transition", cam, 0, 0, new Sprite("black", 1, 1));
		TransitionController script = obj.AddComponent<TransitionController>();
		if (loadingAnim) {
			script.loadingAnim = create("loading", cam, 1.2f, -2.2f, new Sprite("loading"));
			script.loadingAnim.SetActive(false);
			script.loadingSprites = sprites("loading", 2);
		}
		return script;
	}

	static InGamePopup popup(GameObject cam, GameObject darkBackground)
	{
		// The popup starts 8 units above the camera's centre and shares the dark background object
		// that the caller keeps.
		GameObject obj = create("popup", cam, 0, 8);
		InGamePopup script = obj.AddComponent<InGamePopup>();
		script.darkBackground = darkBackground;
		return script;
	}

	// title_screen: the logo, play, the options with the four services buttons, the settings cog and its popup
	static void buildTitle()
	{
		GameObject cam = camera();
		create("SoundManager", null, 0, 0).AddComponent<SoundManager>();
		create("AdsManager", null, 0, 0).AddComponent<AdsManager>();

		GameObject darkBackground = create("dark_background", cam, 0, 0, new Sprite("dark", 1, 1));
		darkBackground.SetActive(false);

		// The settings panel becomes a prefab with its seven buttons as children. It is handed to
		// the popup rather than shown directly.
		GameObject settings = prefab(create("settings_panel", null, 0, 0, new Sprite("settings_panel", 3, 4)));
		SettingsPanel settingsScript = settings.AddComponent<SettingsPanel>();
		settingsScript.backButton = button("back_button", settings, -1, -1.5f);
		settingsScript.ralnozoLink = button("ralnozo_link", settings, 1, -1.5f);
		// The music on and off buttons share one position, and so do the two sfx buttons.
		settingsScript.musicOnButton = button("music_on_button", settings, -0.5f, 0.5f);
		settingsScript.musicOffButton = button("music_off_button", settings, -0.5f, 0.5f);
		settingsScript.sfxOnButton = button("sfx_on_button", settings, 0.5f, 0.5f);
		settingsScript.sfxOffButton = button("sfx_off_button", settings, 0.5f, 0.5f);
		settingsScript.restorePurchasesButton = button("restore_purchases_button", settings, 0, -0.5f);

		TitleScreen title = create("TitleScreen", null, 0, 0).AddComponent<TitleScreen>();
		title.inGamePopup = popup(cam, darkBackground);
		title.inGamePopup.settingsPanel = settings;
		title.transition = transition(cam, true);
		title.logo = create("logo", null, 0, 1.5f, new Sprite("logo"));
		title.logoSprites = sprites("logo", 16);
		title.illustration = create("illustration", null, 0, 0, new Sprite("illustration"));
		title.start = create("start", null, 0, -1.2f, new Sprite("start"));
		title.startSprites = sprites("start", 21);
		title.copyright = create("copyright", null, 0, -2.3f, new Sprite("copyright"));
		title.crossPromotionPopup = create("cross_promotion_popup", null, 0, 0).AddComponent<PopupController>();
		// The play button sits on the same spot as the start graphic, 1.2 units below centre.
		title.playButton = button("play_button", null, 0, -1.2f);
		title.cogButton = button("cog_button", null, 1.3f, 2.2f);
		title.optionsButton = button("options_button", null, -1.3f, 2.2f);
		// All four services buttons are placed on the options button's spot and start inactive,
		// stored in gameServicesButtons in this order.
		string[] services = { "leaderboard_button", "achievements_button", "more_games_button", "sign_in_button" };
		title.gameServicesButtons = new SimpleButton[4];
		for (int i = 0; i < 4; i++) {
			title.gameServicesButtons[i] = button(services[i], null, -1.3f, 2.2f);
			title.gameServicesButtons[i].gameObject.SetActive(false);
		}
	}

	// game: the GameController and its interface, the character, the tile prefabs and the popup's panels
	static void buildGame()
	{
		GameController game = create("GameController", null, 0, 0).AddComponent<GameController>();
		game.changingRoomTimer = 1;	// the start room is entered as a new room: its doors, music and exits
		// camera() runs before any text() call below, which the digit statics need.
		GameObject cam = camera();

		game.tileSprites = sprites("wall", 140);
		game.backgroundSprites = sprites("background", 66);
		game.wallMaterial = new PhysicsMaterial2D();
		// roomPrefabs holds the tile prefabs in the order tilePrefabs adds them.
		game.roomPrefabs = tilePrefabs();

		// The dark background and popup are built before the five panels are attached. Each panel
		// builder returns a prefab, not a shown object.
		game.darkBackground = create("dark_background", cam, 0, 0, new Sprite("dark", 1, 1));
		game.darkBackground.SetActive(false);
		game.popup = popup(cam, game.darkBackground);
		game.popup.scorePanel = scorePanel();
		game.popup.characterPanel = characterPanel();
		game.popup.continuePanel = continuePanel();
		game.popup.storePanel = storePanel();
		game.popup.highscoresPanel = highscoresPanel();
		game.transition = transition(cam, false);

		game.scoreText = text("score", cam, 0, 2.2f);
		// The coin text and symbol are children of coin_counter, so moving the counter moves both.
		// The symbol sits 0.3 to the right of the number.
		game.coinCounter = create("coin_counter", cam, 1.2f, 2.2f);
		game.coinText = text("coins", game.coinCounter, 0, 0);
		game.coinSymbol = create("coin_symbol", game.coinCounter, 0.3f, 0, new Sprite("coin_symbol"));
		game.coinSprites = sprites("coin_symbol", 8);
		game.cogButton = button("cog_button", cam, -1.3f, 2.2f);
		game.bestLabel = create("best_label", cam, 0, 1.7f, new Sprite("best"));
		game.bestLabel.SetActive(false);
		game.bestLabelSprites = sprites("best", 1);
		game.countdown = text("countdown", cam, 0, 0.5f);
		game.landingPuff = create("landing_puff", null, 0, 0, new Sprite("puff"));
		game.deathImpact = create("death_impact", null, 0, 0, new Sprite("impact"));
		game.skateboard = create("skateboard", null, 0, 0, new Sprite("skateboard"));
		// The skateboard gets a body and a solid 0.2 by 0.05 box, so physics simulates it.
		game.skateboard.AddComponent<Rigidbody2D>();
		box(game.skateboard, 0.2f, 0.05f, 0, 0);
		game.popupAdvert = create("popup_advert", cam, 0, 0);
		game.popupAdvert.SetActive(false);

		// The pause menu starts inactive. Its three buttons are stored as plain GameObjects,
		// stacked 0.7 apart.
		GameObject pause = create("pause_menu", cam, 0, 0, new Sprite("pause_menu", 2, 2));
		PauseMenu pauseScript = pause.AddComponent<PauseMenu>();
		pauseScript.resumeButton = button("resume_button", pause, 0, 0.5f).gameObject;
		pauseScript.restartButton = button("restart_button", pause, 0, -0.2f).gameObject;
		pauseScript.exitButton = button("exit_button", pause, 0, -0.9f).gameObject;
		pause.SetActive(false);
		game.pauseMenu = pause;

		Tutorial tutorial = create("tutorial", cam, 0.5f, -1, new Sprite("hand")).AddComponent<Tutorial>();
		tutorial.handSprites = sprites("hand", 6);
		tutorial.triangleHorizontalSprites = sprites("triangle_horizontal", 17);
		tutorial.triangleVerticalSprites = sprites("triangle_vertical", 17);
		tutorial.keysSprites = sprites("keys", 1);
		tutorial.trianglePrefab = prefab(create("triangle", null, 0, 0, new Sprite("triangle")));
		tutorial.renderer.enabled = false;	// Tutorial shows the hand when it appears
		game.tutorial = tutorial;

		// The character is built last, as a root object that is not stored on GameController.
		character();
	}

	static void character()
	{
		// The collider is 0.2 by 0.4, centred 0.05 below the character's position. ground_check
		// sits 0.25 below, right_check 0.14 right and 0.1 down, and the puff point 0.2 below.
		GameObject obj = create("character", null, 0.25f, 0, new Sprite("character", 0.5f, 0.5f));
		obj.AddComponent<Rigidbody2D>();
		box(obj, 0.2f, 0.4f, 0, -0.05f);
		Character script = obj.AddComponent<Character>();
		script.groundCheck = create("ground_check", obj, 0, -0.25f).transform;
		script.rightCheck = create("right_check", obj, 0.14f, -0.1f).transform;
		script.landingPuffPosRef = create("landing_puff_pos", obj, 0, -0.2f).transform;
		script.groundCollisionMask = 1 << GROUND;

		// Every public Sprite[] field of Character is filled by reflection with 25 sprites of size
		// 0.5, named after the field without "Sprites". A field named fooSprites would get foo_0
		// to foo_24, so a new sprite field needs no change here.
		foreach (System.Reflection.FieldInfo field in typeof(Character).GetFields()) {
			if (field.FieldType == typeof(Sprite[])) {
				field.SetValue(script, sprites(field.Name.Replace("Sprites", ""), 25, 0.5f));
			}
		}
	}

	/// <summary>
	/// A tile's position is its top-left corner. A solid tile's 0.25 box is offset 0.125 right and
	/// 0.125 down, so it spans x 0 to 0.25 and y -0.25 to 0. Only solid tiles get a box and the
	/// ground layer here; the caller adds any trigger boxes.
	/// </summary>
	static GameObject tile(string name, string tag, bool solid)
	{
		GameObject obj = create(name, null, 0, 0, new Sprite(name));
		obj.tag = tag;
		if (solid) {
			obj.layer = GROUND;
			box(obj, 0.25f, 0.25f, 0.125f, -0.125f);
		}
		return prefab(obj);
	}

	static GameObject[] tilePrefabs()
	{
		// Prefabs are added in a fixed order, which the returned array keeps.
		List<GameObject> prefabs = new List<GameObject>();
		prefabs.Add(tile("tile_small", "Untagged", true));
		prefabs.Add(tile("background_tile", "Untagged", false));

		GameObject bullet = tile("bullet_anim", "Untagged", false);
		bullet.AddComponent<Bullet>().animSprites = sprites("bullet", 33);
		prefabs.Add(bullet);

		GameObject coin = tile("coin", "coin", false);
		// Unlike the other tiles' boxes, the coin's 0.15 trigger box is centred on the tile's
		// position.
		box(coin, 0.15f, 0.15f, 0, 0, true);
		Coin coinScript = coin.AddComponent<Coin>();
		coinScript.animSprites = sprites("coin", 29);
		coinScript.collectedSprites = sprites("coin_collected", 8);
		prefabs.Add(coin);

		GameObject spikes = tile("spikes", "deadly", false);
		// The spike box is 0.12 high with its centre at -0.19, so it covers only y -0.25 to -0.13,
		// the lower part of the tile.
		box(spikes, 0.25f, 0.12f, 0.125f, -0.19f, true);
		prefabs.Add(spikes);

		GameObject trap = tile("spike_trap", "trap", false);
		box(trap, 0.25f, 0.25f, 0.125f, -0.125f, true);
		trap.AddComponent<SpikeTrap>().animSprites = sprites("spike_trap", 5);
		prefabs.Add(trap);

		GameObject mine = tile("mine", "deadly", false);
		box(mine, 0.2f, 0.2f, 0.125f, -0.125f, true);
		Mine mineScript = mine.AddComponent<Mine>();
		mineScript.animSprites = sprites("mine", 16);
		mineScript.explosionSprites = sprites("explosion", 17);
		prefabs.Add(mine);

		GameObject icicle = tile("icicle", "deadly", false);
		box(icicle, 0.15f, 0.2f, 0.125f, -0.1f, true);
		icicle.AddComponent<Icicle>().breakSprites = sprites("icicle_break", 6);
		prefabs.Add(icicle);

		GameObject cannon = tile("cannon", "Untagged", true);
		CannonTile cannonScript = cannon.AddComponent<CannonTile>();
		cannonScript.animSprites = sprites("cannon", 50);
		cannonScript.bulletSpot = create("bullet_spot", cannon, -0.105f, -0.125f).transform;
		prefabs.Add(cannon);

		GameObject spring = tile("spring", "spring", true);
		spring.AddComponent<SpringTile>().animSprites = sprites("spring", 10);
		prefabs.Add(spring);

		GameObject crumble = tile("crumble", "crumble", true);
		crumble.AddComponent<CrumbleTile>().animSprites = sprites("crumble", 28);
		prefabs.Add(crumble);

		// The moving tile is built without tile(). Its solid 0.25 box is centred on its position
		// instead of hanging below-right. It is on the ground layer and becomes a prefab only as
		// it is added.
		GameObject moving = create("moving_tile", null, 0, 0, new Sprite("moving_tile"));
		moving.tag = "moving_tile";
		moving.layer = GROUND;
		box(moving, 0.25f, 0.25f, 0, 0);
		MovingTile movingScript = moving.AddComponent<MovingTile>();
		movingScript.flame = create("flame", moving, 0, -0.2f, new Sprite("flame"));
		movingScript.flameSprites = sprites("flame", 16);
		prefabs.Add(prefab(moving));

		// The cloud is built as non-solid, then put on the ground layer with a thin solid box. The
		// box is 0.08 high and centred at -0.04, so it covers only the top strip, y -0.08 to 0.
		GameObject cloud = tile("cloud", "Untagged", false);
		cloud.layer = GROUND;
		box(cloud, 0.25f, 0.08f, 0.125f, -0.04f);
		cloud.AddComponent<CloudPlatform>();
		prefabs.Add(cloud);

		GameObject cctv = tile("cctv", "Untagged", false);
		cctv.AddComponent<CCTV>().animSprites = sprites("cctv", 13);
		prefabs.Add(cctv);

		GameObject neon = tile("neon_star", "Untagged", false);
		neon.AddComponent<NeonStar>().animSprites = sprites("neon_star", 6);
		prefabs.Add(neon);

		GameObject door = tile("tile_door", "Untagged", true);
		door.AddComponent<Door>().animSprites = sprites("door", 23);
		prefabs.Add(door);

		return prefabs.ToArray();
	}

	/// <summary>
	/// Every popup panel uses a 3 by 4 sprite named after the panel and starts as a root object at
	/// the origin.
	/// </summary>
	static GameObject panel(string name)
	{
		return create(name, null, 0, 0, new Sprite(name, 3, 4));
	}

	static GameObject scorePanel()
	{
		GameObject obj = panel("score_panel");
		ScorePanel script = obj.AddComponent<ScorePanel>();
		// Some panel fields take the button's GameObject and others take the SimpleButton itself,
		// as each field's type requires.
		script.playButton = button("play_button", obj, 0, -0.3f).gameObject;
		script.characterSelectButton = button("character_button", obj, 0.568f, -1).gameObject;
		script.leaderboardButton = button("leaderboard_button", obj, -1.2f, -1).gameObject;
		script.achievementsButton = button("achievements_button", obj, -0.6f, -1).gameObject;
		script.facebookButton = button("facebook_button", obj, -1.2f, -2.2f).gameObject;
		script.twitterButton = button("twitter_button", obj, -0.6f, -2.2f).gameObject;
		script.ralnozoButton = button("more_games_button", obj, 0, -1.6f).gameObject;
		script.removeAdsButton = button("remove_ads_button", obj, 0.6f, -1.6f).gameObject;
		script.appStoreButton = button("app_store_button", obj, -1.2f, 1.8f);
		script.playStoreButton = button("play_store_button", obj, -0.6f, 1.8f);
		script.mobileButton = button("mobile_button", obj, 0.6f, 1.8f);
		script.highscoreButton = button("highscores_button", obj, 1.2f, 1.8f);
		script.shareButton = button("share_button", obj, 1.2f, -1.6f);
		script.newCharacter = create("new_character", obj, 1.1f, -0.7f, new Sprite("new"));
		script.newCharSprites = sprites("new", 18);
		script.scoreText = text("score", obj, 0, 1.2f);
		script.bestText = text("best", obj, 0, 0.6f);
		// This sprite shares the character button's position, 0.568 right and 1 down.
		script.characterOnButton = create("character_on_button", obj, 0.568f, -1, new Sprite("character_on_button"));
		script.characterSprites = sprites("character", 9, 0.5f);
		return prefab(obj);
	}

	static GameObject characterPanel()
	{
		GameObject obj = panel("character_panel");
		CharacterPanel script = obj.AddComponent<CharacterPanel>();
		// Both arrows pass the same flag string, as the continue and skip buttons do with
		// "continue".
		script.leftArrowButton = button("left_arrow_button", obj, -1.2f, 0.3f, "character arrow");
		script.rightArrowButton = button("right_arrow_button", obj, 1.2f, 0.3f, "character arrow");
		script.selectButton = button("select_button", obj, 0, -0.6f, "select");
		script.unlockButton = button("unlock_button", obj, 0, -1.2f);
		script.coinsButton = button("coins_button", obj, 1.2f, 1.5f);
		script.backButton = button("back_button", obj, -1.2f, -2);
		script.character = create("shown_character", obj, 0, 0.3f, new Sprite("character", 0.5f, 0.5f));
		script.characterSprites = sprites("character", 9, 0.5f);
		script.costText = text("cost", obj, 0, -0.9f);
		return prefab(obj);
	}

	static GameObject continuePanel()
	{
		GameObject obj = panel("continue_panel");
		ContinuePanel script = obj.AddComponent<ContinuePanel>();
		script.continueButton = button("continue_button", obj, 0, 0, "continue");
		script.skipButton = button("skip_button", obj, 0, -1, "continue");
		script.costText = text("cost", obj, 0, 0.6f);
		return prefab(obj);
	}

	static GameObject storePanel()
	{
		GameObject obj = panel("store_panel");
		StorePanel script = obj.AddComponent<StorePanel>();
		script.backButton = button("back_button", obj, -1.2f, -2).gameObject;
		script.tier1Button = button("tier1_button", obj, -1, 0).gameObject;
		script.tier2Button = button("tier2_button", obj, 0, 0).gameObject;
		script.tier3Button = button("tier3_button", obj, 1, 0).gameObject;
		// Each grey button sits on its tier button's spot and starts inactive. The price texts are
		// 0.4 below the buttons and the quantity texts 0.4 above.
		script.greyButton1 = create("grey_button1", obj, -1, 0, new Sprite("grey"));
		script.greyButton2 = create("grey_button2", obj, 0, 0, new Sprite("grey"));
		script.greyButton3 = create("grey_button3", obj, 1, 0, new Sprite("grey"));
		script.greyButton1.SetActive(false);
		script.greyButton2.SetActive(false);
		script.greyButton3.SetActive(false);
		script.textPrice1 = text("price1", obj, -1, -0.4f);
		script.textPrice2 = text("price2", obj, 0, -0.4f);
		script.textPrice3 = text("price3", obj, 1, -0.4f);
		script.textQuantity1 = text("quantity1", obj, -1, 0.4f);
		script.textQuantity2 = text("quantity2", obj, 0, 0.4f);
		script.textQuantity3 = text("quantity3", obj, 1, 0.4f);
		return prefab(obj);
	}

	static GameObject highscoresPanel()
	{
		GameObject obj = panel("highscores_panel");
		HighscoresPanel script = obj.AddComponent<HighscoresPanel>();
		// HighscoresPanel finds this line's three left-aligned texts by the names text_rank,
		// text_name and text_score, so those names must not change. The line has no parent because
		// the panel instantiates it itself.
		GameObject line = create("highscore_line", null, 0, 0);
		text("text_rank", line, -1.2f, 0, TextComponent.ALIGN.LEFT);
		text("text_name", line, -0.7f, 0, TextComponent.ALIGN.LEFT);
		text("text_score", line, 1, 0, TextComponent.ALIGN.LEFT);
		script.linePrefab = prefab(line);
		script.backButton = button("back_button", obj, -1.2f, -2);
		script.prevButton = button("prev_button", obj, -0.6f, -2);
		script.nextButton = button("next_button", obj, 0.6f, -2);
		script.submitButton = button("submit_button", obj, 1.2f, 1.6f);
		script.textBest = text("best", obj, 0, 2);
		// The name prompt, the name text and the cursor start at one spot, 0.6 left of centre;
		// HighscoresPanel then moves the cursor to the end of the text.
		script.namePromptBox = create("name_prompt", obj, 0, 1.6f, new Sprite("name_prompt"));
		script.textName = text("name", obj, -0.6f, 1.6f, TextComponent.ALIGN.LEFT);
		script.cursor = create("cursor", obj, -0.6f, 1.6f, new Sprite("cursor"));
		return prefab(obj);
	}
}
