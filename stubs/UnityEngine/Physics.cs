// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine): box colliders, ray casts, layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	// center and size are in the transform's local space.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		// Oriented-box slab test; as in Unity a ray starting inside the box does not hit it.
		internal bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform tr = transform;
			Vector3 c = tr.TransformPoint(center), s = tr.lossyScale;
			Vector3[] axes = { tr.right, tr.up, tr.forward };
			float[] half = { Math.Abs(s.x * size.x) * 0.5f, Math.Abs(s.y * size.y) * 0.5f, Math.Abs(s.z * size.z) * 0.5f };
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(axes[i], c - origin), f = Vector3.Dot(axes[i], dir);
				if (Math.Abs(f) < 1e-7f)
				{
					if (e - half[i] > 0f || e + half[i] < 0f) return false;
					continue;
				}
				float t1 = (e - half[i]) / f, t2 = (e + half[i]) / f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tNear) { tNear = t1; normal = f > 0f ? -axes[i] : axes[i]; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (tNear < 0f || tNear > maxDistance) return false;
			distance = tNear;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		// Only mesh colliders give texture coordinates in Unity; box hits give zero.
		public Vector2 textureCoord { get { return Vector2.zero; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		// Every enabled BoxCollider of an active object on a masked layer, triggers included.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = Vector3.Normalized(direction);
			if (dir.magnitude == 0f) return hits;
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				BoxCollider b = o as BoxCollider;
				if (b == null || !b.enabled || (layerMask & (1 << b.gameObject.layer)) == 0) continue;
				float d;
				Vector3 n;
				if (b.Intersect(origin, dir, maxDistance, out d, out n))
					hits.Add(new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = b });
			}
			return hits;
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask() { Reset(); }

		// The host names the project's layers (Unity keeps them in the project's tag manager).
		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException("layer");
			names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (!string.IsNullOrEmpty(names[i]) && names[i] == layerName) return i;
			return -1;
		}

		internal static void Reset()
		{
			Array.Clear(names, 0, names.Length);
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
		}
	}
}
