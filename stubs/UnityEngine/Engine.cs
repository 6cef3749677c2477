// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Not Unity: the host's side of the stand-in. It registers and loads scenes, turns objects into
	// prefabs, feeds input and runs frames in the order Unity runs them.
	public static class Engine
	{
		public static bool quit;
		public static List<AudioClip> played = new List<AudioClip>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();

		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static string pendingLoad;
		static List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static bool building;
		static double accumulator;
		static int frameCount;

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal int frame;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Loads a scene now (the host, at start)
		public static void LoadScene(string name)
		{
			Load(name);
		}

		// The object and its children (also those added later) become an asset: never updated, never started, never found
		public static void MakePrefab(GameObject go)
		{
			go.asset = true;
		}

		public static IEnumerable<GameObject> Live()
		{
			return objects.Where(go => go.live && !go.destroyed).ToList();
		}

		// Input for the next frame
		public static void KeyDown(string name)
		{
			KeyCode key = Input.Parse(name);
			if (key == KeyCode.None) {
				throw new ArgumentException("unknown key: " + name);
			}
			Input.keys.Add(key);
		}

		public static void TypeText(string s)
		{
			Input.typed += s;
		}

		public static void SetMouse(Vector3 screenPos, bool down, bool up)
		{
			Input.mouse = screenPos;
			Input.mouseDown = down;
			Input.mouseUp = up;
		}

		public static void SetTouches(params Touch[] touches)
		{
			Input.touchList = (Touch[])touches.Clone();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours()) {
				if (IsLive(mb)) {
					Call(mb, "OnApplicationPause", paused);
				}
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) {
				Frame();
			}
		}

		public static void Frame()
		{
			frameCount++;

			// 1. Start, once, before a component's first update
			bool any = true;
			while (any) {
				any = false;
				foreach (MonoBehaviour mb in Behaviours()) {
					if (!mb.started && mb.enabled && IsLive(mb)) {
						any = true;
						if (!mb.awoken) {
							mb.awoken = true;
							Call(mb, "Awake");
						}
						mb.started = true;
						Call(mb, "Start");
					}
				}
			}

			// 2. Fixed steps, as many as the time scale allows, each followed by physics
			accumulator += Time.timeScale;
			while (accumulator >= 1 - 1e-6) {
				accumulator -= 1;
				Update("FixedUpdate");
				Physics2D.Step();
			}

			// 3. Update
			Update("Update");

			// 4. Invokes and coroutines
			foreach (Invocation inv in invokes.ToList()) {
				if (inv.owner == null) {
					invokes.Remove(inv);
				}
				else if (Time.time >= inv.due) {
					invokes.Remove(inv);
					Call(inv.owner, inv.method);
				}
			}
			foreach (Routine r in routines.ToList()) {
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy) {
					routines.Remove(r);
				}
				else if (Ready(r)) {
					Resume(r);
				}
			}

			// 5. Time
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;

			// 6. Destroy
			List<Object> doomed = pendingDestroy.ToList();
			pendingDestroy.Clear();
			foreach (Object o in doomed) {
				DestroyNow(o);
			}
			Compact();

			// 7. Scene load
			if (pendingLoad != null) {
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
				foreach (AsyncOperation op in pendingOperations) {
					op.isDone = true;
				}
				pendingOperations.Clear();
			}

			// 8. One-frame input
			Input.Clear();
		}

		// Tests: forget everything
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				MarkDestroyed(go);
			}
			objects.Clear();
			components.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			routines.Clear();
			scenes.Clear();
			pendingLoad = null;
			pendingOperations.Clear();
			building = false;
			accumulator = 0;
			frameCount = 0;
			quit = false;
			played.Clear();
			Input.Clear();
			Input.mouse = Vector3.zero;
			Resources.Clear();
			PlayerPrefs.Forget();
			Physics2D.Clear();
			Time.timeScale = 1;
			Time.time = 0;
			Time.deltaTime = 0.02f;
			Time.fixedDeltaTime = 0.02f;
			Random.seed = 12345;
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			pendingLoad = name;
			if (op != null) {
				pendingOperations.Add(op);
			}
		}

		static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: no such scene");
				return;
			}
			Console.WriteLine("load scene " + name);
			foreach (GameObject go in objects.ToList()) {
				if (go.live && !go.destroyed && go.transform.parent == null && !go.dontDestroy) {
					DestroyNow(go);
				}
			}
			Compact();
			building = true;
			try {
				build();
			}
			finally {
				building = false;
			}
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.awoken && IsLive(mb)) {
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
		}

		// Awake for the components that never had it, in a live object that is active in hierarchy
		internal static void AwakeHierarchy(GameObject go)
		{
			if (building || !go.live || go.destroyed) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken && !mb.destroyed) {
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					AwakeHierarchy(child.gameObject);
				}
			}
		}

		internal static bool IsLive(Component c)
		{
			return !c.destroyed && c.gameObject.live && c.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return components.OfType<MonoBehaviour>().ToList();
		}

		static void Update(string method)
		{
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && mb.enabled && IsLive(mb)) {
					Call(mb, method);
				}
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) {
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children) {
				MarkDestroyed(child.gameObject);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) {
				return;
			}
			GameObject go = (GameObject)o;
			go.transform.Attach(null);
			MarkDestroyed(go);
		}

		static void Compact()
		{
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// Methods found by name as Unity finds them: on the type or a base, private ones included, the most derived first
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(type, out cache)) {
				cache = new Dictionary<string, MethodInfo>();
				methods[type] = cache;
			}
			MethodInfo found;
			if (!cache.TryGetValue(name, out found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				cache[name] = found;
			}
			return found;
		}

		// Calls a script's method by name; an exception is printed, as Unity logs it, and the frame goes on
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) {
				return;
			}
			int count = m.GetParameters().Length;
			if (count != 0 && count != args.Length) {
				return;
			}
			try {
				m.Invoke(mb, count == 0 ? null : args);
			}
			catch (TargetInvocationException e) {
				LogException(e.InnerException);
			}
		}

		static void LogException(Exception e)
		{
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Resume(r)) {
				routines.Add(r);
			}
		}

		// Runs the coroutine to its next yield; false once it is over
		static bool Resume(Routine r)
		{
			bool more;
			try {
				more = r.body.MoveNext();
			}
			catch (Exception e) {
				LogException(e);
				more = false;
			}
			r.frame = frameCount;
			if (!more) {
				routines.Remove(r);
			}
			return more;
		}

		static bool Ready(Routine r)
		{
			object waitFor = r.body.Current;
			if (waitFor is WWW) {
				return ((WWW)waitFor).isDone;
			}
			if (waitFor is AsyncOperation) {
				return ((AsyncOperation)waitFor).isDone;
			}
			return frameCount > r.frame;
		}
	}
}
