using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TileTests
{
	// a run in that room, started as a continue starts one: GameController builds it, then counts 3-2-1
	static Play start(string name, bool flipped = false)
	{
		Play play = new Play();
		play.continueIn(name, flipped);
		play.until(() => GameController.instance.currentRoom.name == name && Time.timeScale > 0);
		return play;
	}

	// the first active tile of that name in the current room
	static GameObject tile(string name)
	{
		return Engine.Live().First(o => o.name == name + "(Clone)" && o.activeInHierarchy && o.transform.parent.gameObject == GameController.instance.currentRoom);
	}

	static string sprite(GameObject o)
	{
		return (o.renderer as SpriteRenderer).sprite.name;
	}

	static Character c
	{
		get { return Play.character; }
	}

	static void put(GameObject near, float dx, float dy)
	{
		c.transform.position = near.transform.position + new Vector3(dx, dy, 0);
	}

	static Bullet flying()
	{
		return Array.Find(GameController.instance.bullets, b => !b.available).bulletScript;
	}

	static InGamePopup.POPUP_ID popup()
	{
		return GameController.instance.popup.getCurrentPanelId();
	}

	[Fact]
	public void SpikesKillThenTheDeathOpensThePopup()
	{
		using (Play play = start("spike_pit")) {
			SpikeTrap trap = tile("spike_trap").GetComponent<SpikeTrap>();
			play.until(() => c.isDead());
			Assert.True(trap.getOut());	// sprung behind the character, which died on the spikes after it
			Assert.InRange(c.transform.position.x, 1.3f, 1.5f);
			play.frames(1);
			Assert.True(GameController.instance.deathImpact.renderer.enabled);
			play.frames(47);	// die() counted 1: the count of 50 opens the popup
			Assert.Equal(InGamePopup.POPUP_ID.NONE, popup());
			play.frames(1);
			Assert.Equal(InGamePopup.POPUP_ID.SCORE, popup());
		}
	}

	[Fact]
	public void TheTrapWhenOutTheMineAndTheIcicleKill()
	{
		using (Play play = start("spike_pit")) {
			SpikeTrap trap = tile("spike_trap").GetComponent<SpikeTrap>();
			play.until(trap.getOut);
			Assert.False(c.isDead());
			play.key("LeftArrow");	// back onto it
			play.until(() => c.isDead(), 20);
			Assert.True(c.transform.position.x < 1.2f);	// on the trap, short of the spikes
		}
		using (Play play = start("spike_pit")) {
			GameController.totalCoins = 15;
			GameObject mine = tile("mine");
			put(mine, -0.4f, 0);
			play.until(() => c.isDead(), 30);
			play.frames(50);
			Assert.False(mine.activeInHierarchy);	// exploded and gone
			Assert.Equal(InGamePopup.POPUP_ID.CONTINUE, popup());
		}
		using (Play play = start("shaft")) {
			GameObject icicle = tile("icicle");
			put(icicle, 0.125f, -0.3f);
			play.until(() => c.isDead(), 5);
			play.frames(7);
			Assert.False(icicle.activeInHierarchy);	// broken and gone
		}
	}

	[Fact]
	public void CannonBulletsFlyFromOutsideTheCannonAndKill()
	{
		foreach (bool flipped in new bool[] { false, true }) {
			using (Play play = start("shaft", flipped)) {
				if (flipped) {
					c.transform.position = new Vector3(3.1f, -0.7f, 0);	// the far end of the ledge: it runs left
				}
				play.until(() => flying() != null, 150);
				Transform bullet = flying().transform;
				float x = bullet.position.x;
				play.frames(10);
				Assert.Equal(flipped ? 0.3f : -0.3f, bullet.position.x - x, 2);
				put(bullet.gameObject, flipped ? 0.3f : -0.3f, 0);
				play.until(() => c.isDead(), 5);
				play.frames(17);
				Assert.Null(flying());	// it stopped there: back in the pool
			}
		}
	}

	static Bullet fire(float x, float y, int r)
	{
		return GameController.instance.createBullet(new Vector3(x, y, 0), r).GetComponent<Bullet>();
	}

	[Fact]
	public void BulletsStopAtWallsDoorsCannonsAndTheRoomsEdge()
	{
		using (Play play = start("shaft")) {
			// along row 12 to the left wall and to the cannon; up column 3 to the door; along row 1 out of the room
			Bullet[] b = { fire(1, -3.125f, 0), fire(2.125f, -3.125f, 180), fire(0.875f, -0.5f, -90), fire(2.5f, -0.375f, 180) };
			play.frames(60);
			Assert.All(b, x => Assert.False(x.gameObject.activeSelf));
			Assert.InRange(b[0].transform.position.x, 0.25f, 0.34f);
			Assert.InRange(b[1].transform.position.x, 2.9f, 3);
			Assert.InRange(b[2].transform.position.y, -0.34f, -0.25f);
			Assert.InRange(b[3].transform.position.x, 3.4f, 3.5f);
		}
	}

	[Fact]
	public void SpringThrowsCrumbleBreaksCctvTurnsNeonFlickers()
	{
		using (Play play = new Play()) {
			play.newGame();
			// the CCTV turns to the falling character; the neon stars flicker
			play.until(() => sprite(tile("cctv")) == "cctv_9", 60);
			play.until(() => sprite(tile("neon_star")) != "neon_star_5", 200);
		}
		using (Play play = start("walkway")) {
			play.until(() => c.rigidbody2D.velocity.y > 5.5f, 300);	// the spring throws the character
		}
		using (Play play = start("ledges")) {
			GameObject crumble = tile("crumble");
			play.until(() => !crumble.activeInHierarchy, 100);
			Assert.True(c.transform.position.x > crumble.transform.position.x + 0.25f);	// it ran on before
		}
	}

	[Fact]
	public void MovingTileCarriesTheCharacter()
	{
		using (Play play = start("ledges")) {
			MovingTile m = tile("moving_tile").GetComponent<MovingTile>();
			float x = m.transform.position.x;
			play.frames(1);
			put(m.gameObject, 0, 0.375f);
			play.frames(3);
			Assert.Equal(EntityOnPath.DIRECTIONS.RIGHT, m.direction);
			Assert.Equal(1.6f, c.rigidbody2D.velocity.x, 2);	// faster with it
			play.until(() => m.direction == EntityOnPath.DIRECTIONS.LEFT, 100);
			Assert.Equal(x + 1, m.transform.position.x, 2);	// turned at its path's end, 4 tiles on
			put(m.gameObject, 0, 0.375f);
			play.frames(3);
			Assert.Equal(0.6f, c.rigidbody2D.velocity.x, 2);	// slower against it
		}
	}

	[Fact]
	public void EntityOnPathGoesUpAndDownBetweenItsEnds()
	{
		using (Play play = start("ledges")) {
			MovingTile m = tile("moving_tile").GetComponent<MovingTile>();
			m.path[1] = new Vector3(0, 0.5f, 0);	// as RoomData sets "path 6 12 0 -2"
			float y = m.transform.position.y;
			play.frames(2);
			Assert.Equal(EntityOnPath.DIRECTIONS.UP, m.direction);	// up, as Character reads it
			play.until(() => m.direction == EntityOnPath.DIRECTIONS.DOWN, 60);
			Assert.Equal(y + 0.5f, m.transform.position.y, 2);
			play.until(() => m.direction == EntityOnPath.DIRECTIONS.UP, 60);
			Assert.Equal(y, m.transform.position.y, 2);
		}
	}

	[Fact]
	public void CloudsLetThroughFromBelowAndHoldFromAbove()
	{
		using (Play play = start("ledges")) {
			GameObject cloud = tile("cloud");
			float y = cloud.transform.position.y;
			put(cloud, 0.125f, -0.25f);
			play.frames(1);
			c.rigidbody2D.velocity = new Vector2(0, 4.05f);	// a jump from just below it
			play.until(() => c.transform.position.y > y + 0.25f, 20);
			play.until(() => c.rigidbody2D.velocity.y == 0, 40);
			Assert.Equal(y + 0.25f, c.transform.position.y, 2);
		}
	}
}
