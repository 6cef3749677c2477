// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		/// <summary>
		/// Unity's Rigidbody2D also carries mass, gravity scale, drag and kinematic settings. Here
		/// a body has only a velocity, and every body falls under the same gravity.
		/// </summary>
		public Vector2 velocity { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		// The world box of the collider (axis-aligned)
		public virtual Bounds bounds
		{
			// Unity gives a collider bounds that fit its shape. A collider here that is not a
			// BoxCollider2D counts as a zero-size point at its position.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool OverlapPoint(Vector2 point)
		{
			if (!enabled || !gameObject.activeInHierarchy) {
				return false;
			}
			Bounds b = bounds;
			// Unity tests the collider's actual shape. This stub tests the axis-aligned box, so
			// for a rotated box, points in its corners of the box count as inside.
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }

		// The box's corners through the transform, so rotation, flip and scale apply
		public override Bounds bounds
		{
			get
			{
				Vector2 o = offset, h = size * 0.5f;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0), max = new Vector3(float.MinValue, float.MinValue, 0);
				for (int i = 0; i < 4; i++) {
					Vector3 corner = transform.LocalToWorld(new Vector3(o.x + (i < 2 ? -h.x : h.x), o.y + (i % 2 == 0 ? -h.y : h.y), 0));
					min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), 0);
					max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), 0);
				}
				return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), max - min);
			}
		}
	}

	public sealed class Collision2D
	{
		/// <summary>
		/// Unity's Collision2D also carries contact points, relative velocity, the other rigidbody
		/// and transform. This stub gives only the collider and its GameObject.
		/// </summary>
		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	/// <summary>
	/// In Unity this holds friction and bounciness. Here it is empty, and the physics step uses no
	/// material.
	/// </summary>
	public sealed class PhysicsMaterial2D : Object
	{
	}

	// Plain physics: axis-aligned boxes, gravity, bodies stopped by solid colliders, contact and trigger messages
	public static class Physics2D
	{
		/// <summary>
		/// Matches Unity's default 2D gravity, but Unity lets it be changed through
		/// Physics2D.gravity. Here it is fixed.
		/// </summary>
		const float Gravity = -9.81f;
		const float Epsilon = 1e-4f;
		const float Touch = 1e-3f;
		const float MaxMove = 0.1f;

		static HashSet<long> contacts = new HashSet<long>();
		static HashSet<long> triggers = new HashSet<long>();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (Component c in Engine.components) {
				Collider2D col = c as Collider2D;
				if (col == null || !col.enabled || ((1 << col.gameObject.layer) & layerMask) == 0 || !Engine.IsLive(col)) {
					continue;
				}
				Bounds b = col.bounds;
				// Unity measures against the collider's real shape. This stub measures the
				// distance from the point to the nearest edge of the axis-aligned bounds.
				float dx = Math.Max(Math.Max(b.min.x - point.x, 0), point.x - b.max.x);
				float dy = Math.Max(Math.Max(b.min.y - point.y, 0), point.y - b.max.y);
				if (dx * dx + dy * dy <= radius * radius) {
					return col;
				}
			}
			return null;
		}

		internal static void Clear()
		{
			contacts.Clear();
			triggers.Clear();
		}

		static long Key(Collider2D a, Collider2D b)
		{
			int lo = Math.Min(a.id, b.id), hi = Math.Max(a.id, b.id);
			return ((long)lo << 32) | (uint)hi;
		}

		// A collider's world box, taken once per body and step (only the body moves meanwhile)
		struct Box
		{
			internal Collider2D collider;
			internal float minX, minY, maxX, maxY;

			internal Box(Collider2D c)
			{
				collider = c;
				Bounds b = c.bounds;
				minX = b.min.x;
				maxX = b.max.x;
				minY = b.min.y;
				maxY = b.max.y;
			}

			internal float OverlapX(Box o) { return Math.Min(maxX, o.maxX) - Math.Max(minX, o.minX); }
			internal float OverlapY(Box o) { return Math.Min(maxY, o.maxY) - Math.Max(minY, o.minY); }
		}

		static bool InHierarchyOf(GameObject go, GameObject body)
		{
			for (Transform t = go.transform; t != null; t = t.parentTransform) {
				if (t.gameObject == body) {
					return true;
				}
			}
			return false;
		}

		static void Shift(Transform t, int axis, float d)
		{
			t.position = t.position + (axis == 0 ? new Vector3(d, 0, 0) : new Vector3(0, d, 0));
		}

		// One step, after each round of FixedUpdate
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Component c in Engine.components) {
				if (c is Collider2D && ((Collider2D)c).enabled && Engine.IsLive(c)) {
					colliders.Add((Collider2D)c);
				}
				else if (c is Rigidbody2D && Engine.IsLive(c)) {
					bodies.Add((Rigidbody2D)c);
				}
			}

			HashSet<long> nowContacts = new HashSet<long>();
			HashSet<long> nowTriggers = new HashSet<long>();
			List<Collider2D[]> contactEvents = new List<Collider2D[]>();
			List<Collider2D[]> triggerEvents = new List<Collider2D[]>();
			Action<Collider2D, Collider2D> contact = (bc, oc) => {
				if (nowContacts.Add(Key(bc, oc))) {
					contactEvents.Add(new Collider2D[] { bc, oc });
				}
			};

			foreach (Rigidbody2D rb in bodies) {
				GameObject go = rb.gameObject;
				Transform t = rb.transform;
				Vector2 v = rb.velocity;
				v.y += Gravity * dt;

				List<Collider2D> own = colliders.FindAll(c => c.gameObject == go);
				List<Collider2D> solids = own.FindAll(c => !c.isTrigger);
				if (own.Count == 0) {
					t.position = t.position + new Vector3(v.x * dt, v.y * dt, 0);
					rb.velocity = v;
					continue;
				}

				// what the body can reach in this step
				Box reach = new Box(own[0]);
				foreach (Collider2D c in own) {
					Box b = new Box(c);
					reach.minX = Math.Min(reach.minX, b.minX);
					reach.minY = Math.Min(reach.minY, b.minY);
					reach.maxX = Math.Max(reach.maxX, b.maxX);
					reach.maxY = Math.Max(reach.maxY, b.maxY);
				}
				float margin = Math.Max(reach.maxX - reach.minX, reach.maxY - reach.minY) + Math.Abs(v.x * dt) + Math.Abs(v.y * dt) + 0.1f;
				reach.minX -= margin;
				reach.minY -= margin;
				reach.maxX += margin;
				reach.maxY += margin;
				List<Box> others = new List<Box>();
				List<Box> otherTriggers = new List<Box>();
				foreach (Collider2D c in colliders) {
					if (c.gameObject == go) {
						continue;
					}
					Box b = new Box(c);
					if (b.OverlapX(reach) > 0 && b.OverlapY(reach) > 0 && !InHierarchyOf(c.gameObject, go)) {
						(c.isTrigger ? otherTriggers : others).Add(b);
					}
				}

				if (solids.Count == 0) {
					t.position = t.position + new Vector3(v.x * dt, v.y * dt, 0);
				}
				else {
					// out of any solid that moved into the body, along the smaller penetration
					foreach (Collider2D bc in solids) {
						foreach (Box o in others) {
							Box a = new Box(bc);
							float ox = a.OverlapX(o), oy = a.OverlapY(o);
							if (ox <= Epsilon || oy <= Epsilon) {
								continue;
							}
							if (ox < oy) {
								Shift(t, 0, a.minX + a.maxX < o.minX + o.maxX ? -ox : ox);
							}
							else {
								Shift(t, 1, a.minY + a.maxY < o.minY + o.maxY ? -oy : oy);
							}
							contact(bc, o.collider);
						}
					}
					// along x, then along y, in pieces no longer than MaxMove: pushed back out against the motion
					for (int axis = 0; axis < 2; axis++) {
						float vel = axis == 0 ? v.x : v.y;
						int pieces = Math.Max(1, (int)Math.Ceiling(Math.Abs(vel * dt) / MaxMove));
						bool stopped = false;
						for (int piece = 0; piece < pieces && !stopped; piece++) {
							Shift(t, axis, vel * dt / pieces);
							foreach (Collider2D bc in solids) {
								foreach (Box o in others) {
									Box a = new Box(bc);
									if (a.OverlapX(o) <= Epsilon || a.OverlapY(o) <= Epsilon) {
										continue;
									}
									float back = axis == 0 ? o.minX - a.maxX : o.minY - a.maxY;
									float forth = axis == 0 ? o.maxX - a.minX : o.maxY - a.minY;
									float push = vel > 0 ? back : vel < 0 ? forth : (-back < forth ? back : forth);
									Shift(t, axis, push);
									if ((vel > 0 && push < 0) || (vel < 0 && push > 0)) {
										stopped = true;
									}
									contact(bc, o.collider);
								}
							}
						}
						// Unlike Unity, a body that hits a solid loses all its velocity along that
						// axis: there is no bounce, friction or mass, and the other object is
						// never pushed.
						if (stopped && axis == 0) {
							v.x = 0;
						}
						else if (stopped) {
							v.y = 0;
						}
					}
					// what the body rests against
					foreach (Collider2D bc in solids) {
						Box a = new Box(bc);
						foreach (Box o in others) {
							float ox = a.OverlapX(o), oy = a.OverlapY(o);
							if (ox > -Touch && oy > -Touch && (ox > Epsilon || oy > Epsilon)) {
								contact(bc, o.collider);
							}
						}
					}
				}
				rb.velocity = v;

				foreach (Collider2D bc in own) {
					Box a = new Box(bc);
					foreach (Box o in otherTriggers) {
						long key = Key(bc, o.collider);
						if (a.OverlapX(o) > Epsilon && a.OverlapY(o) > Epsilon && nowTriggers.Add(key) && !triggers.Contains(key)) {
							triggerEvents.Add(new Collider2D[] { bc, o.collider });
						}
					}
				}
			}

			HashSet<long> before = contacts;
			contacts = nowContacts;
			triggers = nowTriggers;
			// Unity also sends OnCollisionExit2D when a contact ends. This stub sends only Enter
			// and Stay.
			foreach (Collider2D[] e in contactEvents) {
				string message = before.Contains(Key(e[0], e[1])) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
				Send(e[0].gameObject, message, new Collision2D(e[1]));
				Send(e[1].gameObject, message, new Collision2D(e[0]));
			}
			// Unity also sends OnTriggerStay2D and OnTriggerExit2D. This stub sends only
			// OnTriggerEnter2D.
			foreach (Collider2D[] e in triggerEvents) {
				Send(e[0].gameObject, "OnTriggerEnter2D", e[1]);
				Send(e[1].gameObject, "OnTriggerEnter2D", e[0]);
			}
		}

		static void Send(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) {
					Engine.Call((MonoBehaviour)c, message, argument);
				}
			}
		}
	}
}
