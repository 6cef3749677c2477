// Stand-in for the Unity engine (UnityEngine, 4.x API), written from the game's callers; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A 2D transform: position, a rotation about z (degrees, counter-clockwise) and a scale, composed
	// through the parent (its position, rotation and scale), so a child of a flipped object is mirrored.
	public sealed class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 localPos;
		[NonSerialized] Vector3 localScl = Vector3.one;
		[NonSerialized] internal float localAngle;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.LocalToWorld(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.WorldToLocal(value); }
		}

		// Setting it keeps the world position, as Unity 4 does; null makes the object a root.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				Attach(value);
				position = world;
			}
		}

		internal Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		internal void Attach(Transform newParent)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null) {
					return localScl;
				}
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			}
		}

		internal float worldAngle
		{
			get
			{
				if (parentTransform == null) {
					return localAngle;
				}
				Vector3 s = parentTransform.lossyScale;
				return parentTransform.worldAngle + (s.x * s.y < 0 ? -localAngle : localAngle);
			}
		}

		internal static Vector3 Rotated(Vector3 v, float degrees)
		{
			if (degrees == 0) {
				return v;
			}
			double a = degrees * Math.PI / 180.0;
			double c = Math.Cos(a), s = Math.Sin(a);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}

		static float Divide(float a, float b)
		{
			return Math.Abs(b) < 1e-12f ? 0f : a / b;
		}

		internal Vector3 LocalToWorld(Vector3 p)
		{
			p = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			p = Rotated(p, localAngle) + localPos;
			return parentTransform == null ? p : parentTransform.LocalToWorld(p);
		}

		internal Vector3 WorldToLocal(Vector3 p)
		{
			if (parentTransform != null) {
				p = parentTransform.WorldToLocal(p);
			}
			p = Rotated(p - localPos, -localAngle);
			return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
		}

		// Moves in the object's own space: rotated by its world rotation, not scaled.
		public void Translate(Vector3 translation)
		{
			position = position + Rotated(translation, worldAngle);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localAngle += eulerAngles.z;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			if (axis.z == 0) {
				return;
			}
			float a = axis.z < 0 ? -angle : angle;
			Vector3 p = position;
			position = point + Rotated(p - point, a);
			localAngle += a;
		}

		public Transform Find(string name)
		{
			foreach (Transform child in children) {
				if (child.gameObject.name == name) {
					return child;
				}
			}
			return null;
		}
	}
}
