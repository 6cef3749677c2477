// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}

	public class AsyncOperation
	{
		internal AsyncOperation()
		{
		}

		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		// The scene is loaded at the end of the current frame
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			// Unity opens the address in the browser. This stub only prints it.
			Console.WriteLine("open url: " + url);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			// In a Unity web player this calls a JavaScript function on the page. This stub only
			// prints the call.
			Console.WriteLine(("external call: " + functionName + " " + string.Join(" ", args)).TrimEnd());
		}

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.quit = true;
		}
	}

	// Assets by path: those the host registers; a folder's text files under the Resources folder
	public static class Resources
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		// Host: makes an asset (a blank sprite, a silent clip) loadable by that path
		public static void Register(string path, Object asset)
		{
			registered[path.Trim('/')] = asset;
		}

		internal static void Clear()
		{
			registered.Clear();
		}

		public static Object Load(string path)
		{
			path = path.Trim('/');
			Object asset;
			return registered.TryGetValue(path, out asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		// The folder's text assets by file name
		public static Object[] LoadAll(string path)
		{
			path = path.Trim('/');
			List<Object> found = new List<Object>();
			string dir = Path.Combine(folder, path);
			if (Directory.Exists(dir)) {
				foreach (string file in Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)) {
					found.Add(new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)));
				}
			}
			return found.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return LoadAll(path).OfType<T>().ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Unity frees assets that are no longer referenced. This stub does nothing and gives
			// an operation already done.
			return new AsyncOperation { isDone = true };
		}
	}

	// Kept in a file (PLATFORM_PANIC_PREFS, else playerprefs.txt here), read on first use, written on each change
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		internal static void Forget()
		{
			values = null;
			file = null;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) {
					values = new Dictionary<string, object>();
					string env = Environment.GetEnvironmentVariable("PLATFORM_PANIC_PREFS");
					file = string.IsNullOrEmpty(env) ? "playerprefs.txt" : env;
					if (File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							string[] parts = line.Split('\t');
							if (parts.Length != 3) {
								continue;
							}
							values[parts[1]] = parts[0] == "i" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values) {
				string value = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(p.Value is int ? "i" : "s").Append('\t').Append(p.Key).Append('\t').Append(value).Append('\n');
			}
			File.WriteAllText(file, b.ToString());
		}
	}

	// A real HTTP GET; a coroutine that yields it resumes once it is done
	public sealed class WWW
	{
		/// <summary>
		/// Unity's WWW has no timeout of its own. Here a request fails after ten seconds.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		volatile bool done;
		byte[] data = new byte[0];
		string failure;
		Texture2D image;

		public WWW(string url)
		{
			Task.Run(async () => {
				try {
					using (HttpResponseMessage response = await client.GetAsync(url)) {
						data = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) {
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
				catch (Exception e) {
					failure = e.Message;
				}
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

		public Texture2D texture
		{
			get
			{
				if (done && failure == null && image == null) {
					// Unity decodes the downloaded image into the texture. This stub ignores the
					// data and gives a blank Texture2D.
					image = new Texture2D();
				}
				return image;
			}
		}
	}
}
