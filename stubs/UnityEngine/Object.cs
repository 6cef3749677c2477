// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Fields marked [NonSerialized] in this assembly are bookkeeping: Instantiate never copies them.
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return id;
		}

		public static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			// Unity's Instantiate accepts any Object, and for a component it clones the
			// component's GameObject and returns the matching component. This stub casts to
			// GameObject, so any other Object fails the cast.
			return Clone.Hierarchy((GameObject)original);
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) {
				Engine.pendingDestroy.Add(obj);
			}
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).transform.root.gameObject.dontDestroy = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool asset;
		[NonSerialized] internal bool dontDestroy;
		[NonSerialized] bool active = true;
		[NonSerialized] Transform trans;

		/// <summary>
		/// Unity rejects a tag that is not defined in the project's tag list. This plain field
		/// accepts any string.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.gameObject = this;
			components.Add(trans);
			Engine.objects.Add(this);
		}

		// Not an asset (a prefab made by Engine.MakePrefab) nor inside one
		internal bool live
		{
			get { return !asset && (trans.parent == null || trans.parent.gameObject.live); }
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) {
				return;
			}
			active = value;
			if (value && activeInHierarchy) {
				Engine.AwakeHierarchy(this);
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (c is MonoBehaviour && activeInHierarchy) {
				Engine.AwakeHierarchy(this);
			}
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.components.Add(c);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
			internal set { go = value; }
		}

		public Transform transform { get { return go.transform; } }
		/// <summary>
		/// Unity's Component.tag can also be set, writing the GameObject's tag. This stub only
		/// gives a getter.
		/// </summary>
		public string tag { get { return go.tag; } }

		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public Collider2D collider2D { get { return go.collider2D; } }

		public T GetComponent<T>() where T : Component
		{
			return go.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool enabledState = true;

		public bool enabled
		{
			get { return enabledState; }
			// Unity calls OnEnable or OnDisable when this changes. This stub only stores the flag.
			set { enabledState = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		/// <summary>
		/// Unity returns a Coroutine that can be yielded or stopped. This stub returns nothing.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		public void StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) {
				Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return;
			}
			StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	// Instantiate: clones a GameObject with its children and components, the way Unity copies
	// serialized state, re-pointing references into the cloned hierarchy at the clones.
	static class Clone
	{
		internal static GameObject Hierarchy(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject root = Copy(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localAngle = source.transform.worldAngle;
			foreach (Component[] pair in pairs) {
				Fields(pair[0], pair[1], map);
			}
			if (root.activeInHierarchy) {
				Engine.AwakeHierarchy(root);
			}
			return root;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.SetActive(source.activeSelf);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) {
				go.transform.Attach(parent);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localAngle = source.transform.localAngle;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) {
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(new Component[] { c, copy });
			}
			foreach (Transform child in source.transform.children) {
				Copy(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}

		// Game scripts: public fields; the engine's own components: all their state.
		static void Fields(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (!engine && (f.IsInitOnly || !f.IsPublic)) {
						continue;
					}
					object copy;
					if (Value(f.GetValue(source), map, out copy)) {
						f.SetValue(target, copy);
					}
				}
			}
		}

		// Values Unity serializes: plain values, strings, engine objects, arrays and lists of these.
		// Anything else (dictionaries, plain classes) keeps the clone's initializer value.
		static bool Value(object v, Dictionary<Object, Object> map, out object copy)
		{
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType) {
				return true;
			}
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				if (map.TryGetValue(o, out mapped)) {
					copy = mapped;
				}
				return true;
			}
			Array array = v as Array;
			if (array != null && array.Rank == 1) {
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					object e;
					if (Value(array.GetValue(i), map, out e)) {
						a.SetValue(e, i);
					}
				}
				copy = a;
				return true;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) {
					object e;
					list.Add(Value(item, map, out e) ? e : null);
				}
				copy = list;
				return true;
			}
			return false;
		}
	}
}
