// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;

namespace UnityEngine
{
	// A blank image; its size is in world units, its pivot at its centre
	public sealed class Sprite : Object
	{
		readonly float width;
		readonly float height;

		public Sprite(string name, float width = 0.25f, float height = 0.25f)
		{
			this.name = name;
			this.width = width;
			this.height = height;
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(width, height, 0)); }
		}
	}

	public sealed class Texture2D : Object
	{
	}

	public sealed class TextAsset : Object
	{
		internal TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class Renderer : Component
	{
		bool enabledState = true;

		public bool enabled
		{
			get { return enabledState; }
			set { enabledState = value; }
		}

		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		// The sprite's size times the object's scale, around its position
		public Bounds bounds
		{
			get
			{
				Vector3 size = sprite.bounds.size;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
			}
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	// No sound device: Play records the clip in Engine.played
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public void Play()
		{
			if (clip != null) {
				Engine.played.Add(clip);
			}
		}
	}

	// An orthographic camera looking at a 640 x 960 screen
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// The first live, active camera whose object is tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.components) {
					Camera cam = c as Camera;
					if (cam != null && cam.enabled && Engine.IsLive(cam) && cam.gameObject.tag == "MainCamera") {
						return cam;
					}
				}
				return null;
			}
		}

		float UnitsPerPixel
		{
			get { return orthographicSize / (Screen.height / 2f); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (position.x - Screen.width / 2f) * UnitsPerPixel, cam.y + (position.y - Screen.height / 2f) * UnitsPerPixel, cam.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			return new Vector3((position.x - cam.x) / UnitsPerPixel + Screen.width / 2f, (position.y - cam.y) / UnitsPerPixel + Screen.height / 2f, position.z - cam.z);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = 640, height = 960 }; }
		}
	}
}
