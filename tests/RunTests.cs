/*
 * Plays new runs in the live game and checks the run itself: the start room being built, the
 * character dropping in, turns and jumps from keys and swipes, rooms added and entered as the
 * score rises, coins, and how flipped and hard rooms place their tiles. A room's tiles are the
 * live objects parented directly to it, and at picks them by grid cell. landed treats a character
 * below y -5.49 as on the floor.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	static GameObject[] tiles(GameObject room)
	{
		return Engine.Live().Where(o => o.transform.parent == room.transform).ToArray();
	}

	static int activeCoins(GameObject room)
	{
		return tiles(room).Count(t => t.GetComponent<Coin>() && t.activeSelf);
	}

	// the tiles at a column and row of the room, as placed
	static GameObject[] at(GameObject room, int column, int row)
	{
		// Column c sits at x = c * 0.25 and row r at y = -r * 0.25 in the room's space, matched
		// within 0.01. Column 5, row 4 is at (1.25, -1).
		return tiles(room).Where(t => Mathf.Abs(t.transform.localPosition.x - column * 0.25f) < 0.01f && Mathf.Abs(t.transform.localPosition.y + row * 0.25f) < 0.01f).ToArray();
	}

	static bool landed()
	{
		return Play.character.transform.position.y < -5.49f;
	}

	[Fact]
	public void NewGameBuildsTheStartRoomAndDropsTheCharacterIn()
	{
		using (Play play = new Play()) {
			play.frames(15);
			play.click("play_button");
			// Waits for the scene load to be printed, then gives the controller one frame to build
			// the room.
			play.until(() => play.printed("load scene game"), 30);
			play.frames(1);
			GameObject room = GameController.instance.currentRoom;
			Assert.Equal("start_dressed", room.name);
			// Each non-null cell of the room data's tile grid makes exactly one child object.
			Assert.Equal(Persistent.instance.currentRoomData.tGrid.Cast<Tile>().Count(t => t != null), tiles(room).Length);
			Assert.Equal(0, activeCoins(room));
			Assert.Equal(0, GameController.instance.scoreText.getValue());
			Assert.False(GameController.instance.tutorial.renderer.enabled);	// until the hand first shows

			// The height on the first frame is the top of the drop. Once landed, 30 frames must
			// carry the character more than half a unit along x.
			float top = Play.character.transform.position.y;
			play.until(landed, 150);
			Assert.True(top > -1);
			float x = Play.character.transform.position.x;
			play.frames(30);
			Assert.True(Play.character.transform.position.x > x + 0.5f);
			Assert.True(landed());
			Assert.StartsWith("hand_", (GameController.instance.tutorial.renderer as SpriteRenderer).sprite.name);
		}
	}

	[Fact]
	public void ArrowsAndSwipesTurnAndJump()
	{
		using (Play play = new Play()) {
			play.newGame();
			Character c = Play.character;
			float fastest = 0;
			// Tracks the lowest y velocity of the fall. It must lie between -3.39 and -3.4 -
			// 0.1962 - 0.001, about -3.597.
			play.until(() => { fastest = System.Math.Min(fastest, c.rigidbody2D.velocity.y); return c.transform.position.y < -5.3f; });
			Assert.InRange(fastest, -3.4f - 9.81f * 0.02f - 0.001f, -3.39f);
			play.key("UpArrow");	// just before landing
			play.until(() => play.printed("delayed jump"), 10);
			Assert.True(c.rigidbody2D.velocity.y > 3);
			play.until(landed);

			play.key("LeftArrow");
			Assert.True(c.goingLeft);
			play.frames(1);
			// Turning left mirrors the x scale and moves the right-side check to the character's
			// left.
			Assert.True(c.transform.localScale.x < 0 && c.rightCheck.position.x < c.transform.position.x);
			// A swipe of 40 to the right turns the character at once, before any frame runs; a
			// swipe of 40 upward jumps.
			Program.swipe(40, 0);
			Assert.False(c.goingLeft);
			play.frames(1);
			Assert.True(c.transform.localScale.x > 0 && c.rightCheck.position.x > c.transform.position.x);
			Program.swipe(-40, 0);
			Assert.True(c.goingLeft);
			play.key("RightArrow");
			Assert.False(c.goingLeft);
			Program.swipe(0, 40);
			Assert.True(c.rigidbody2D.velocity.y > 3);
			play.until(landed);
			// Two frames after landing, the up arrow jumps directly, with no delay.
			play.frames(2);
			play.key("UpArrow");
			Assert.True(c.rigidbody2D.velocity.y > 3);
		}
	}

	[Fact]
	public void RoomsFollowOneAnotherAndTheGameSpeedsUp()
	{
		using (Play play = new Play()) {
			play.newGame();
			GameController game = GameController.instance;
			GameObject start = game.currentRoom;
			// Two room creations run at once, one on each side. The right one is unflipped and the
			// left one is flipped.
			play.until(() => game.roomCreations.Count == 2, 60);
			GameObject right = game.roomCreations.Select(r => r.room).First(r => r.transform.position.x > 0);
			GameObject left = game.roomCreations.Select(r => r.room).First(r => r.transform.position.x < 0);
			Room room = right.GetComponent<Room>();
			Assert.Equal("walkway", room.roomData.roomName);	// side-bottom rooms for RB and LB, the easiest at score 0
			Assert.False(room.hard || room.flipped);
			Assert.True(left.GetComponent<Room>().flipped);
			// All the new room's tiles start on one y and spread over six rows ten frames later.
			// When the creations end, the tile count matches the grid.
			Assert.Single(tiles(right).Select(t => t.transform.localPosition.y).Distinct());
			play.frames(10);
			Assert.Equal(6, tiles(right).Select(t => t.transform.localPosition.y).Distinct().Count());
			play.until(() => game.roomCreations.Count == 0);
			Assert.Equal(room.roomData.tGrid.Cast<Tile>().Count(t => t != null), tiles(right).Length);

			// Score and best are set to 5, so entering the next room counts 6. The time scale then
			// rises to 1.011 and the score digit's combined scale peaks between 1.1 and 1.2.
			Persistent.instance.score = 5;
			GameController.bestScore = 5;
			play.until(() => Persistent.instance.score == 6, 300);
			Assert.Equal(right, game.currentRoom);
			Assert.Equal(1.011f, Persistent.instance.timeScale, 4);
			Assert.Equal(1.011f, Time.timeScale, 4);
			play.until(() => game.scoreText.getValue() == 6, 20);
			GameObject digit = tiles(game.scoreText.gameObject).Single();
			Assert.InRange(digit.transform.localScale.x * game.scoreText.transform.localScale.x, 1.1f, 1.2f);	// the score pulses at 1.2, not its square
			play.until(() => Play.find("best_label") != null, 40);
			play.frames(20);
			Assert.Equal(6, game.scoreText.getValue());
			// Once best_label has shown and 20 frames have passed, the camera is at x 5.25 and the
			// new room's door colliders are on. The start and left rooms are then inactive.
			Assert.Equal(5.25f, Camera.main.transform.position.x, 2);
			Assert.All(room.doorTiles, d => Assert.True(d.GetComponent<BoxCollider2D>().enabled));
			Assert.False(start.activeSelf || left.activeSelf);

			play.until(() => Persistent.instance.score == 7, 300);	// by the floor
			Assert.Equal("shaft", Persistent.instance.currentRoomData.roomName);
			Assert.True(Persistent.instance.currentRoomIsFlipped);
			Assert.False(Play.character.goingLeft);
			play.until(() => Play.character.goingLeft, 60);	// it turns at the wall
			play.until(() => Camera.main.transform.position.y < -8.99f, 40);
		}
	}

	[Fact]
	public void CoinsAreCollectedIntoTheCounterAndTheRun()
	{
		using (Play play = new Play()) {
			play.newGame();
			play.until(landed);
			Persistent.instance.score = 9;
			play.until(() => play.printed("ReportAchievement(ACHIEVEMENT_ID_SCORE_10_ALL_COINS)"), 300);
			int coins = GameController.instance.coinsCollectedInLastRoom;	// every coin of the run is in this room
			Assert.Equal(coins, Persistent.instance.totalCoinsInRun);
			Assert.Equal(coins, GameController.totalCoins);
			Assert.Equal(coins, GameController.instance.coinText.getValue());
			Assert.True(play.printed("ReportAchievement(ACHIEVEMENT_ID_COLLECT_5_COINS_IN_A_ROOM)"));
			Assert.Equal("walkway", Persistent.instance.currentRoomData.roomName);
		}
	}

	[Fact]
	public void FlippedRoomsAreMirroredAndHardOnesSwapTheirTiles()
	{
		using (Play play = new Play()) {
			play.newGame();
			RoomData ledges = Persistent.instance.sideTopRooms.First(r => r.roomName == "ledges");
			GameObject hard = ledges.launchRoomCreation(20, 0, true, true, true);
			GameObject easy = ledges.launchRoomCreation(30, 0, false, false, true);
			play.frames(1);
			// Columns in the mirrored room are 13 minus the easy one, so easy column 8 is hard
			// column 5. There the hard room has a crumble tile where the easy one has a cloud, and
			// its first moving tile's second path point has x -1.
			Assert.True(at(hard, 13 - 8, 4).Single().GetComponent<CrumbleTile>());
			Assert.True(at(hard, 13 - 7, 4).Single().GetComponent<CloudPlatform>());
			Assert.Equal(8, at(hard, 13 - 2, 4).Single().layer);
			Assert.Empty(at(hard, 2, 4));
			Assert.True(at(easy, 8, 4).Single().GetComponent<CloudPlatform>());
			Assert.Equal(-1f, tiles(hard).Select(t => t.GetComponent<MovingTile>()).First(t => t).path[1].x);
		}
	}

	[Fact]
	public void TurnsAndTheDelayedJumpWindow()
	{
		using (Play play = new Play()) {
			play.newGame();
			Character c = Play.character;
			// Traced from the results: 0 sets going left, 1 sets going right, and -1 flips the
			// direction.
			int[] turns = { 0, 0, -1, 1, -1, 1 };
			bool[] left = { true, true, false, false, true, false };
			for (int i = 0; i < turns.Length; i++) {
				c.switchDirection(turns[i]);
				Assert.Equal(left[i], c.goingLeft);
			}

			// An up press at y -4.6, well above the floor, is outside the window. No delayed jump
			// happens, and the character is still landed 10 frames later.
			play.until(() => c.transform.position.y < -4.6f);
			play.key("UpArrow");	// too early
			play.until(landed);
			play.frames(10);
			Assert.False(play.printed("delayed jump"));
			Assert.True(landed());
		}
	}
}
