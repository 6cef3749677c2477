using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the example, from title_screen, with empty prefs; what the game prints is kept.
// Each test's end checks that no script threw.
public class Play : IDisposable
{
	public static string prefs = Path.Combine(Path.GetTempPath(), "platform-panic-test-prefs.txt");

	public StringWriter output = new StringWriter();
	StringWriter errors = new StringWriter();
	TextWriter oldOut = Console.Out;
	TextWriter oldError = Console.Error;

	public Play()
	{
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLATFORM_PANIC_PREFS", prefs);
		Console.SetOut(output);
		Console.SetError(errors);
		restart();
	}

	// the app starts again: the prefs file is kept, the rest is new
	public void restart()
	{
		Engine.Reset();
		HighScore.instance = new HighScore();
		GameController.currentCharacterID = 0;
		GameController.unlocked = new int[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 };
		Scenes.register();
		Engine.LoadScene(TransitionController.TITLE);
	}

	public void Dispose()
	{
		Console.SetOut(oldOut);
		Console.SetError(oldError);
		Assert.Equal(string.Empty, errors.ToString());
	}

	public void frames(int n)
	{
		Engine.Frames(n);
	}

	public void key(string name)
	{
		Engine.KeyDown(name);
		Engine.Frame();
	}

	public void click(string name)
	{
		Assert.True(Program.click(name), "no button " + name);
	}

	public bool printed(string text)
	{
		return output.ToString().Contains(text);
	}

	// the title's play button, then the transition, to a running new game
	public void newGame()
	{
		frames(15);
		click("play_button");
		frames(15);
	}

	// a new game, then "game" loaded again in that room, as a continue leaves the run
	public void continueIn(string room, bool flipped = false)
	{
		newGame();
		Persistent p = Persistent.instance;
		p.currentRoomData = p.sideTopRooms.Concat(p.sideBottomRooms).Concat(p.topRooms).First(r => r.roomName == room);
		p.currentRoomIsFlipped = flipped;
		GameController.instance.transition.fadeIn(TransitionController.GAME);
	}

	public static GameObject find(string name)
	{
		foreach (GameObject obj in Engine.Live()) {
			if (obj.name == name && obj.activeInHierarchy) {
				return obj;
			}
		}
		return null;
	}

	public static Character character
	{
		get { return GameController.instance.character; }
	}

	// runs frames until the condition holds, at most max
	public void until(Func<bool> condition, int max = 600)
	{
		for (int i = 0; i < max && !condition(); i++) {
			Engine.Frame();
		}
		Assert.True(condition(), "not within " + max + " frames");
	}
}
