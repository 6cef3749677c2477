/*
 * Drives the end-of-run popup through its panels in a live game (continue, score, character, store
 * and highscores) and the ad rules around game ends. Each test builds a Play and uses the static
 * helpers here to reach a panel. toScore starts a game, sets coins and score, kills the character
 * and skips any continue offer. Checks read saved prefs, the panel id, text components found by
 * name, and the service calls printed to the captured console. press, reloaded and the typing
 * helpers add the frames a panel or a new scene needs before its results can be read.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using ID = InGamePopup.POPUP_ID;

public class PopupTests
{
	static ID panel()
	{
		return GameController.instance.popup.getCurrentPanelId();
	}

	// a click, the frame in which the panel reads it, and one for a new panel's start
	static void press(Play play, string name)
	{
		play.click(name);
		play.frames(2);
	}

	// the character dies as the spikes make it; the popup opens at its death frame 50 and slides in
	static void die(Play play)
	{
		Play.character.die();
		// Waits for the time scale to reach 0, which these tests take as the popup being open; 200
		// frames covers the death count of 50 and the slide.
		play.until(() => Time.timeScale == 0, 200);
	}

	/// <summary>
	/// Coins and score are set after newGame, while the run is going. The continue panel shows only
	/// for some coin and pref states, and skip is pressed only then, so callers end on SCORE either
	/// way.
	/// </summary>
	static void toScore(Play play, int coins, int score = 0)
	{
		play.newGame();
		GameController.totalCoins = coins;
		Persistent.instance.score = score;
		die(play);
		if (panel() == ID.CONTINUE) {
			press(play, "skip_button");
		}
	}

	// the game scene loaded again (continue or play again) and started
	static void reloaded(Play play)
	{
		// A new GameController instance exists only once the game scene has loaded again; the two
		// frames after let it start.
		GameController old = GameController.instance;
		play.until(() => GameController.instance != old, 60);
		play.frames(2);
	}

	static string text(string name)
	{
		// Play.find returns null when no active object has that name, so a missing name ends in a
		// NullReferenceException, not a failed assert.
		return Play.find(name).GetComponent<TextComponent>().getStringValue();
	}

	static void type(Play play, string text)
	{
		Engine.TypeText(text);
		play.frames(1);
	}

	static void backspace(Play play, int times)
	{
		// play.key already runs one frame, and the extra frame gives each keystroke two.
		for (int i = 0; i < times; i++) {
			play.key("backspace");
			play.frames(1);
		}
	}

	static void highscores(Play play)
	{
		// Opens the highscores panel directly rather than by a button, then gives it two frames,
		// as press does.
		GameController.instance.popup.switchPanel(ID.HIGHSCORES);
		play.frames(2);
	}

	// the table's line i: rank, name and score
	static string line(int i)
	{
		// Takes every active object named text_*, in Engine.Live order, and reads them three at a
		// time as rank, name and score: line(5) joins texts 15, 16 and 17. This relies on Live
		// listing the cells in row order.
		string[] texts = Engine.Live().Where(o => o.name.StartsWith("text_") && o.activeInHierarchy).Select(o => o.GetComponent<TextComponent>().getStringValue()).ToArray();
		return texts[3 * i] + texts[3 * i + 1] + texts[3 * i + 2];
	}

	static int count(Play play, string text)
	{
		// Splitting on the text gives one more piece than there are matches: "a ShowAd() b
		// ShowAd()" splits into 3 pieces, so the count is 2.
		return play.output.ToString().Split(text).Length - 1;
	}

	[Fact]
	public void ContinueKeepsTheRunAfterTheCountdown()
	{
		using (Play play = new Play()) {
			play.newGame();
			// Waits for the first point, so there is a score for the continue to keep.
			play.until(() => Persistent.instance.score == 1);
			string room = Persistent.instance.currentRoomData.roomName;
			// 20 coins shows the continue panel, and the 5 left afterwards means a continue costs
			// 15.
			GameController.totalCoins = 20;
			die(play);
			Assert.Equal(ID.CONTINUE, panel());

			press(play, "continue_button");
			reloaded(play);
			Assert.Equal(5, PlayerPrefs.GetInt("total coins"));
			Assert.Equal(1, Persistent.instance.totalUsedContinue);
			Assert.Equal(room, Persistent.instance.currentRoomData.roomName);
			// The reloaded run counts down from 3. Time stays stopped for 120 frames and runs
			// again within 20 more, with the score kept.
			Assert.Equal(3, GameController.instance.countdown.getValue());
			play.frames(120);
			Assert.Equal(0, Time.timeScale);
			play.frames(20);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(1, Persistent.instance.score);
		}
	}

	[Fact]
	public void ContinueNeedsFifteenCoinsOrASeenContinue()
	{
		using (Play play = new Play()) {
			play.newGame();
			die(play);	// no coins, never seen
			Assert.Equal(ID.SCORE, panel());

			// With continue marked as seen, 14 coins still bring the continue panel. Pressing
			// continue there does nothing: coins stay 14 and no continue is counted.
			PlayerPrefs.SetInt("has seen continue", 1);
			PlayerPrefs.SetInt("total coins", 14);
			// Space on the score panel plays again.
			play.key("space");
			reloaded(play);
			die(play);
			Assert.Equal(ID.CONTINUE, panel());
			press(play, "continue_button");
			play.frames(20);
			Assert.Equal(14, GameController.totalCoins);
			Assert.Equal(0, Persistent.instance.totalUsedContinue);
			press(play, "skip_button");
			Assert.Equal(ID.SCORE, panel());
		}
	}

	[Fact]
	public void ScorePanelSavesAndPlaysAgain()
	{
		using (Play play = new Play()) {
			toScore(play, 100, 30);
			Assert.Equal(30, PlayerPrefs.GetInt("best score"));
			Assert.Equal(30, Play.find("best").GetComponent<TextComponent>().getValue());
			Assert.Equal(100, PlayerPrefs.GetInt("total coins"));
			// The default of -1 makes this fail if the key was never written; the finished run
			// stores 0.
			Assert.Equal(0, PlayerPrefs.GetInt("has swiped up", -1));
			Assert.NotNull(Play.find("new_character"));	// the knight costs 100
			Assert.True(play.printed("ReportAchievement(ACHIEVEMENT_ID_SCORE_5)"));
			Assert.True(play.printed("ReportAchievement(ACHIEVEMENT_ID_SCORE_30)"));
			Assert.True(play.printed("SubmitScore(YOUR_LEADERBOARD_ID, 30)"));

			// Each button is pressed in turn, and the next loop checks the print each one causes,
			// in the same order.
			foreach (string name in new[] { "leaderboard_button", "achievements_button", "share_button", "more_games_button", "remove_ads_button" }) {
				press(play, name);
			}
			foreach (string call in new[] { "ShowLeaderboard", "ShowAchievements", "SocialShare", "open url", "RemoveAdsInApp" }) {
				Assert.True(play.printed(call), call);
			}

			// Space starts a fresh run, with the score back at 0 and the start room again.
			play.key("space");
			reloaded(play);
			Assert.Equal(0, Persistent.instance.score);
			Assert.Equal("start_dressed", Persistent.instance.currentRoomData.roomName);
		}
	}

	[Fact]
	public void CharacterUnlockedSelectedAndRunNextGame()
	{
		using (Play play = new Play()) {
			toScore(play, 150);
			press(play, "character_button");
			// One step right from the first character shows the one costing 100. Unlocking it
			// takes 150 down to 50.
			press(play, "right_arrow_button");
			Assert.Equal(100, Play.find("cost").GetComponent<TextComponent>().getValue());
			press(play, "unlock_button");
			Assert.Equal(50, PlayerPrefs.GetInt("total coins"));
			Assert.Equal(1, PlayerPrefs.GetInt("unlocked2"));
			Assert.True(play.printed("UNLOCK_A_CHARACTER"));
			press(play, "select_button");
			Assert.Equal(1, PlayerPrefs.GetInt("character"));

			// Back goes up one panel each time: store to character, then character to score.
			press(play, "coins_button");
			Assert.Equal(ID.STORE, panel());
			press(play, "back_button");
			Assert.Equal(ID.CHARACTER, panel());
			press(play, "back_button");
			Assert.Equal(ID.SCORE, panel());
			play.restart();	// the app again: the saved choice runs
			play.newGame();
			Assert.StartsWith("knight", (Play.character.renderer as SpriteRenderer).sprite.name);
		}
	}

	[Fact]
	public void UnlockNeedsTheCostAndTheLastReportsAll()
	{
		using (Play play = new Play()) {
			toScore(play, 250);
			press(play, "character_button");
			press(play, "left_arrow_button");	// round to the last, for 1500
			press(play, "unlock_button");
			// 250 is short of the last character's 1500, so coins are unchanged and no select
			// button appears.
			Assert.Equal(250, GameController.totalCoins);
			Assert.Null(Play.find("select_button"));

			// With all but the last unlocked and 1600 coins, the unlock goes through, leaving 1600
			// - 1500 = 100. Unlocking the final character reports the all-characters achievement.
			GameController.unlocked = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 0 };
			GameController.totalCoins = 1600;
			press(play, "unlock_button");
			Assert.Equal(100, PlayerPrefs.GetInt("total coins"));
			Assert.True(play.printed("ReportAchievement(ACHIEVEMENT_ID_UNLOCK_ALL_CHARACTERS)"));
		}
	}

	[Fact]
	public void StoreShowsThePacksAndCreditsNothing()
	{
		using (Play play = new Play()) {
			toScore(play, 20);
			press(play, "character_button");
			press(play, "coins_button");
			string[] texts = { "quantity1", "quantity2", "quantity3" };
			// Reads the three packs' quantity texts by name and joins them with spaces.
			Assert.Equal("250 1000 5000", string.Join(" ", texts.Select(text)));
			press(play, "tier1_button");
			press(play, "tier2_button");
			press(play, "tier3_button");
			Assert.NotNull(Play.find("grey_button1"));	// no prices from billing: the packs can't be bought
			Assert.False(play.printed("PurchaseInApp"));
			Assert.Equal(20, GameController.totalCoins);
		}
	}

	[Fact]
	public void HighscoresSubmitTheBestOnceAndPage()
	{
		using (Play play = new Play()) {
			// Fifteen ACE scores from 100 down to 86 fill the table before the run that scores 7.
			for (int i = 0; i < 15; i++) {
				HighScore.instance.Submit("ACE", 100 - i, 0);
			}
			toScore(play, 0, 7);
			highscores(play);
			Assert.Equal("1.ACE100", line(0));
			// Typed "bob" is stored as BOB. Submitting saves 7 under highscoreSaved and closes the
			// name prompt.
			type(play, "bob");
			press(play, "submit_button");
			Assert.Equal(7, PlayerPrefs.GetInt("highscoreSaved"));
			Assert.Null(Play.find("name_prompt"));

			press(play, "next_button");
			Assert.Equal("11.ACE90", line(0));
			Assert.Equal("16.BOB7", line(5));
			Assert.Equal("17.......", line(6));
			press(play, "prev_button");
			Assert.Equal("10.ACE91", line(9));

			press(play, "back_button");
			Assert.Equal(ID.SCORE, panel());
			// Opened again after the best score is saved, the panel has no submit button.
			highscores(play);
			Assert.Null(Play.find("submit_button"));	// the best is in
		}
	}

	[Fact]
	public void HighscoreNamesAndPagesKeepTheirLimits()
	{
		using (Play play = new Play()) {
			toScore(play, 0);
			highscores(play);
			TextComponent name = Play.find("name").GetComponent<TextComponent>();
			// "a1b-c" keeps only its letters, uppercased, to give ABC; one backspace leaves AB.
			type(play, "a1b-c");
			backspace(play, 1);
			Assert.Equal("AB", name.getStringValue());
			// Fourteen more letters would make 16, but only 10 are taken, so the name stops at 12
			// letters.
			type(play, "iiiiiiiiiiiiii");
			Assert.Equal("ABIIIIIIIIII", name.getStringValue());	// 12 letters
			// Three backspaces leave 9 letters. Only two of the three W's fit, so width, not the
			// letter count, stops the last one.
			backspace(play, 3);
			for (int i = 0; i < 3; i++) {
				type(play, "w");
			}
			Assert.Equal("ABIIIIIIIWW", name.getStringValue());	// 82 pixels

			// The first page has no prev button. Nine nexts reach the tenth page, ranks 91 to 100,
			// all empty, and there the next button is gone.
			Assert.Null(Play.find("prev_button"));
			for (int i = 0; i < 9; i++) {
				press(play, "next_button");
			}
			Assert.Equal("91.......", line(0));
			Assert.Null(Play.find("next_button"));
		}
	}

	[Fact]
	public void AdShowsAtTheThirdEndScreenByDefault()
	{
		using (Play play = new Play()) {
			play.newGame();
			// LoadAd has been printed only by the start of the third game, and ShowAd() appears
			// first at the third death.
			for (int game = 1; game <= 3; game++) {
				Assert.Equal(game == 3, play.printed("LoadAd"));
				die(play);
				Assert.Equal(game == 3 ? 1 : 0, count(play, "ShowAd()"));
				play.key("space");
				reloaded(play);
			}
		}
	}

	static void config(string xml)
	{
		// Calls the non-public SetAdsParameters on the live AdsManager through reflection,
		// wrapping the given configs in an ads element.
		MethodInfo set = typeof(AdsManager).GetMethod("SetAdsParameters", BindingFlags.NonPublic | BindingFlags.Instance);
		set.Invoke(AdsManager.instance, new object[] { "<ads>" + xml + "</ads>" });
	}

	// games ended and restarted with an ad loaded: 1 for each that shows one
	static string ads(Play play, int games)
	{
		// For each game it loads an ad, ends the game and presses restart, then appends how many
		// ShowAd() prints that game added. Two games where only the first shows an ad give "10".
		string shown = "";
		for (int i = 0; i < games; i++) {
			int before = count(play, "ShowAd()");
			GameServices.LoadAd("unit");
			AdsManager.instance.EndOfGame();
			AdsManager.instance.RestartPressed();
			play.frames(1);
			shown += count(play, "ShowAd()") - before;
		}
		return shown;
	}

	[Fact]
	public void AdsFollowTheirConfig()
	{
		using (Play play = new Play()) {
			config("<config platform='ios'><enabled>false</enabled></config><config platform='android'><mode>game</mode>" +
				"<display>onRestart</display><start>1</start><frequency>2</frequency><frequency session='1'>9</frequency></config>");
			// With these configs, five games show an ad at the second and fourth only.
			Assert.Equal("01010", ads(play, 5));

			// Time mode with frequency 60: the first game after the start second shows an ad, and
			// the next, moments later, doesn't.
			config("<config><mode>time</mode><start>0</start><frequency>60</frequency></config>");
			Thread.Sleep(1000);	// the start second is past
			Assert.Equal("10", ads(play, 2));

			config("<config><mode>game</mode><start>0</start><frequency>1</frequency></config>");
			Assert.Equal("1", ads(play, 1));
			// AdsRemoved set to "true" stops both showing and loading. Once it is cleared, a
			// config with enabled false also shows none.
			PlayerPrefs.SetString("AdsRemoved", "true");
			Assert.Equal("0", ads(play, 1));
			Assert.False(AdsManager.instance.ShouldLoadAd());
			PlayerPrefs.SetString("AdsRemoved", "");
			config("<config><enabled>false</enabled></config>");
			Assert.Equal("0", ads(play, 1));

			// The delay is parsed while the current culture uses a comma decimal separator, and
			// then the culture is restored. No ad by frame 20 but one by frame 30 shows that 0.5
			// was read as half a second.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();	// a device that writes 0,5
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			CultureInfo.CurrentCulture = comma;
			config("<config><display delay='0.5'>onEndScreen</display><enabled>true</enabled></config>");
			CultureInfo.CurrentCulture = culture;
			int shown = count(play, "ShowAd()");
			GameServices.LoadAd("unit");
			AdsManager.instance.EndOfGame();
			play.frames(20);
			Assert.Equal(shown, count(play, "ShowAd()"));
			play.frames(10);
			Assert.Equal(shown + 1, count(play, "ShowAd()"));	// after the delay of 0.5 s
		}
	}
}
