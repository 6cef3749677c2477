using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void PlayFadesOutAndStartsANewRun()
	{
		using (Play play = new Play()) {
			play.click("play_button");	// the transition is still fading in: refused
			Assert.Equal(TransitionController.TITLE, Application.loadedLevelName);

			play.frames(15);
			play.click("play_button");
			play.until(() => Application.loadedLevelName == TransitionController.GAME, 30);
			play.frames(2);
			Assert.Equal("start_dressed", Persistent.instance.currentRoomData.roomName);
			Assert.Equal(0, Persistent.instance.score);
			Assert.True(play.printed("GameServices.TrackScreenView(New Game)"));
		}
	}
}
