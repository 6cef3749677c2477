/*
 * Checks the title screen and the in-game pause menu against the live engine: when play is
 * accepted, the options and settings panels, escape, and pausing. Most tests wait 15 frames first,
 * because play is refused while the title's transition fades in. Results are read from printed
 * service calls, found objects, the sound manager, the time scale and Engine state.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void PlayFadesOutAndStartsANewRun()
	{
		using (Play play = new Play()) {
			play.click("play_button");	// the transition is still fading in: refused
			Assert.False(play.printed("load scene game"));

			play.frames(15);
			play.click("play_button");
			play.until(() => play.printed("load scene game"), 30);
			play.frames(2);
			Assert.True(play.printed("GameServices.TrackScreenView(New Game)"));
		}
	}

	[Fact]
	public void OptionsOpenTheServicesAndSignInShowsLeaderboardAndAchievements()
	{
		using (Play play = new Play()) {
			play.frames(15);
			play.click("options_button");
			play.frames(10);
			Assert.NotNull(Play.find("more_games_button"));
			// The leaderboard and achievements buttons show only after sign-in. A second sign-in
			// press signs out and hides them again.
			Assert.Null(Play.find("leaderboard_button"));

			play.click("sign_in_button");
			play.frames(10);
			play.click("leaderboard_button");
			play.click("achievements_button");
			play.click("more_games_button");
			play.frames(1);
			Assert.True(play.printed("GameServices.ShowLeaderboard("));
			Assert.True(play.printed("GameServices.ShowAchievements()"));
			Assert.True(play.printed("open url: https://play.google.com/store/apps/developer?id=Ralnozo"));

			play.click("sign_in_button");
			play.frames(3);
			Assert.False(GameServices.IsPlayerSignedIn());
			Assert.Null(Play.find("achievements_button"));

			play.click("options_button");
			play.frames(10);
			Assert.Null(Play.find("sign_in_button"));
		}
	}

	[Fact]
	public void SettingsTurnMusicAndSoundOffAtOnceAndARestartKeepsThem()
	{
		using (Play play = new Play()) {
			play.frames(15);
			play.click("cog_button");
			play.frames(30);
			// The on buttons turn music and sound off. Music has stopped after 60 frames, and
			// music_off_button starts it again within one frame.
			play.click("music_on_button");
			play.click("sfx_on_button");
			play.frames(60);
			Assert.False(SoundManager.instance.musicIsPlaying);
			play.click("music_off_button");	// music back on
			play.frames(1);
			Assert.True(SoundManager.instance.musicIsPlaying);

			// Engine.played holds the sounds played so far, so its count is compared before and
			// after two button clicks.
			int played = Engine.played.Count;
			play.click("restore_purchases_button");
			play.click("ralnozo_link");
			play.frames(1);
			Assert.Equal(played, Engine.played.Count);	// the buttons' sounds are off
			Assert.True(play.printed("GameServices.RestoreInApp()"));
			Assert.True(play.printed("open url: "));
			play.click("back_button");
			play.frames(1);
			Assert.False(TitleScreen.instance.inGamePopup.isOpen());

			// restart keeps the prefs file, so music on and sound off come back.
			play.restart();
			play.frames(2);
			Assert.Equal(1, SoundManager.instance.musicEnabled);
			Assert.Equal(0, SoundManager.instance.sfxEnabled);
		}
	}

	[Fact]
	public void EscapeOnTheTitleConfirmsThenQuits()
	{
		using (Play play = new Play()) {
			play.frames(15);
			// Escape prints the exit confirm and sets Engine.quit in that same frame.
			play.key("Escape");
			Assert.True(play.printed("GameServices.ShowExitConfirm()"));
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void PlayIsRefusedWhileThePopupIsOpen()
	{
		using (Play play = new Play()) {
			play.frames(15);
			play.click("cog_button");
			play.frames(30);
			play.click("play_button");
			play.frames(30);
			Assert.False(play.printed("load scene game"));
		}
	}

	[Fact]
	public void PauseStopsTimeAndResumesRestartsOrExits()
	{
		using (Play play = new Play()) {
			play.newGame();
			play.frames(30);
			play.click("cog_button");
			play.frames(1);
			Assert.NotNull(Play.find("pause_menu"));
			Assert.Equal(0, Time.timeScale);
			play.click("resume_button");
			play.frames(1);
			Assert.Null(Play.find("pause_menu"));
			Assert.Equal(1, Time.timeScale);

			// An application pause opens the same menu as the cog. Restart from it reloads the
			// game with the score back at 0.
			Engine.ApplicationPause(true);
			Assert.NotNull(Play.find("pause_menu"));
			Persistent.instance.score = 3;
			GameController game = GameController.instance;
			play.click("restart_button");
			play.until(() => GameController.instance != game, 60);
			Assert.Equal(0, Persistent.instance.score);

			play.frames(5);
			// Escape also pauses. Exit goes to the score panel, and escape there returns to the
			// title, where options_button appears.
			play.key("Escape");
			Assert.Equal(0, Time.timeScale);
			play.click("exit_button");
			play.frames(1);
			Assert.Equal(InGamePopup.POPUP_ID.SCORE, GameController.instance.popup.getCurrentPanelId());
			play.key("Escape");
			play.until(() => Play.find("options_button") != null, 60);
		}
	}

	[Fact]
	public void PauseIsRefusedDuringTheCountdown()
	{
		using (Play play = new Play()) {
			// continueIn starts a countdown, and 30 frames in, neither escape nor an app pause
			// opens the menu.
			play.continueIn("ledges");
			play.frames(30);
			play.key("Escape");
			Engine.ApplicationPause(true);
			play.frames(2);
			Assert.Null(Play.find("pause_menu"));
		}
	}
}
