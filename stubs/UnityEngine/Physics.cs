// A plain stand-in of Unity (headless): colliders as axis-aligned boxes around their transforms (rotation ignored),
// and the ray, line and point queries the game makes against them. No simulation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = Vector3.Scale(localSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(localCenter), size);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { var v = Vector3.one * radius * 2; v[direction] = Math.Max(height, radius * 2); return v; } }
	}

	public class Collider2D : Behaviour
	{
		internal virtual Vector2 localSize { get { return Vector2.one; } }
		public Vector2 offset { get; set; }
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = Vector2.Scale(localSize, new Vector2(Math.Abs(s.x), Math.Abs(s.y)));
				var c = transform.TransformPoint(offset);
				return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(size.x, size.y, 0));
			}
		}
		/// <summary>
		/// Tests the collider's axis-aligned bounds, so a CircleCollider2D also contains the box's
		/// corners, where Unity tests the collider's actual shape.
		/// </summary>
		public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector2 localSize { get { return Vector2.one * radius * 2; } }
	}
	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new[] { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
		internal override Vector2 localSize
		{
			get
			{
				if (points.Length == 0) return Vector2.zero;
				Vector2 a = points[0], b = points[0];
				foreach (var p in points) { a = Vector2.Min(a, p); b = Vector2.Max(b, p); }
				return b - a;
			}
		}
	}

	public class Rigidbody : Component
	{
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 connectedAnchor { get; set; }
	}
	public class ConfigurableJoint : Joint { }

	public struct RaycastHit
	{
		internal Collider _collider;
		public Collider collider { get { return _collider; } }
		/// <summary>
		/// Unity gives the transform of the hit collider's Rigidbody when it has one; this stub
		/// always gives the collider's own transform.
		/// </summary>
		public Transform transform { get { return _collider == null ? null : _collider.transform; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public struct RaycastHit2D
	{
		internal Collider2D _collider;
		public Collider2D collider { get { return _collider; } }
		public Transform transform { get { return _collider == null ? null : _collider.transform; } }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit._collider != null; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				// A ray whose origin is already inside a box hits it here at distance 0, where
				// Unity's Physics.Raycast does not report a collider that contains the ray's
				// origin.
				if (RayBox(ray.origin, ray.direction, c.bounds, out d) && d <= best)
				{
					best = d; hit = true;
					// The normal is always the reversed ray direction, not the surface normal that
					// Unity reports.
					hitInfo = new RaycastHit { _collider = c, point = ray.GetPoint(d), distance = d, normal = -ray.direction };
				}
			}
			return hit;
		}

		internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			dist = 0;
			for (int i = 0; i < 3; i++)
			{
				float lo = b.min[i], hi = b.max[i];
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			foreach (var c in Object.FindObjectsOfType<Collider2D>())
				if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
		}
		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			foreach (var c in Colliders(layerMask)) if (c.OverlapPoint(point)) return c;
			return null;
		}
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			var d = end - start;
			var all = Cast(start, 0f, d.normalized, d.magnitude, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			return Cast(origin, radius, direction, distance, layerMask);
		}
		static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(layerMask))
			{
				var b = c.bounds;
				// The swept circle is modelled by growing the box by the radius, so the grown
				// box's corners catch hits that a real circle cast would miss.
				b.extents += new Vector3(radius, radius, 1);
				float d;
				if (Physics.RayBox(new Vector3(origin.x, origin.y, 0), new Vector3(direction.x, direction.y, 0), b, out d) && d <= distance)
					hits.Add(new RaycastHit2D { _collider = c, point = origin + direction * d, distance = d, fraction = distance > 0 ? d / distance : 0 });
			}
			hits.Sort((a, b2) => a.distance.CompareTo(b2.distance));
			return hits.ToArray();
		}
	}
}
