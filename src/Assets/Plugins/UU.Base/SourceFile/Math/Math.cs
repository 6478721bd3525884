using UnityEngine;

namespace UU {
	public static class Math {
		// 3次エルミート補間. p0, v0 : 始点と始点の速度, p1, v1 : 終点と終点の速度, t : 0 ～ 1.
		public static float Hermite(float p0, float v0, float p1, float v1, float t) {
			float t2 = t * t;
			float t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * p0 + (t3 - 2 * t2 + t) * v0 + (-2 * t3 + 3 * t2) * p1 + (t3 - t2) * v1;
		}

		// Hermite の t についての微分 (速度).
		public static float HermiteV(float p0, float v0, float p1, float v1, float t) {
			float t2 = t * t;
			return (6 * t2 - 6 * t) * p0 + (3 * t2 - 4 * t + 1) * v0 + (-6 * t2 + 6 * t) * p1 + (3 * t2 - 2 * t) * v1;
		}

		// 線分 start-end の中点から見た position の位置: 線分からの垂直な距離 (start から end へ向かって左がマイナス).
		public static float Distance(Vector3 position, Vector2 start, Vector2 end) {
			Vector2 dir = end - start;
			float length = dir.magnitude;
			Vector2 center = (start + end) * 0.5f;
			Vector2 rel = new Vector2(position.x - center.x, position.y - center.y);
			if (length <= 0.0f) {
				return rel.magnitude;
			}
			return (rel.x * dir.y - rel.y * dir.x) / length;
		}
	}
}
