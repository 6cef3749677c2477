// Starts Platform Panic on the engine stand-in at title_screen and runs the commands typed on standard
// input, one a line, until its end: frames N, key NAME, type TEXT, click NAME, pause, swipe DX DY, show [TEXT].
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.register();
		Engine.LoadScene(TransitionController.TITLE);

		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			run(line.Trim());
		}
	}

	public static void run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? string.Empty : line.Substring(space + 1);

		switch (command) {
			case "frames":
				Engine.Frames(int.Parse(argument));
				break;
			case "key":
				Engine.KeyDown(argument);
				Engine.Frame();
				break;
			case "type":
				Engine.TypeText(argument);
				Engine.Frame();
				break;
			case "click":
				click(argument);
				break;
			case "pause":
				Engine.ApplicationPause(true);
				break;
			case "swipe":
				string[] distance = argument.Split(' ');
				swipe(float.Parse(distance[0]), float.Parse(distance[1]));
				break;
			case "show":
				show(argument);
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + command);
				break;
		}
	}

	// mouse down, then up, over the active button of that name
	public static bool click(string name)
	{
		foreach (GameObject obj in Engine.Live()) {
			if (obj.name == name && obj.activeInHierarchy && obj.GetComponent<SimpleButton>() != null) {
				Vector3 point = Camera.main.WorldToScreenPoint(obj.collider2D.bounds.center);
				Engine.SetMouse(point, true, false);
				Engine.Frame();
				Engine.SetMouse(point, false, true);
				Engine.Frame();
				return true;
			}
		}
		Console.WriteLine("no button: " + name);
		return false;
	}

	// a touch that begins at the screen's centre, moves by dx, dy pixels and ends, a frame each
	public static void swipe(float dx, float dy)
	{
		Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 end = start + new Vector2(dx, dy);
		Engine.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
		Engine.Frame();
		Engine.SetTouches(new Touch { position = end, phase = TouchPhase.Moved });
		Engine.Frame();
		Engine.SetTouches(new Touch { position = end, phase = TouchPhase.Ended });
		Engine.Frame();
	}

	// each active object with an enabled sprite, or a TextComponent, whose name holds the text
	public static void show(string filter)
	{
		foreach (GameObject obj in Engine.Live()) {
			if (!obj.activeInHierarchy || !obj.name.Contains(filter)) {
				continue;
			}
			Transform parent = obj.transform.parent;
			if (parent != null && parent.GetComponent<TextComponent>() != null) {
				continue;
			}

			TextComponent text = obj.GetComponent<TextComponent>();
			SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
			if (text != null) {
				Console.WriteLine(obj.name + " " + obj.transform.position + ": " + (text.getStringValue() != string.Empty ? text.getStringValue() : text.getValue().ToString()));
			}
			else if (sprite != null && sprite.enabled && sprite.sprite != null) {
				Console.WriteLine(obj.name + " " + obj.transform.position + ": " + sprite.sprite.name);
			}
		}
	}
}
