/*
 * Float helpers: an unclamped lerp, degree/radian conversion, and wrapping into (-180, 180] so
 * that ShortestAngleDeg stays within half a turn of from.
 */
using UnityEngine;

namespace UU {
	public static class MathExt {
		public static float Lerp(float from, float to, float t) {
			return from + (to - from) * t;
		}

		public static float ToRad(float deg) {
			return deg * Mathf.Deg2Rad;
		}

		public static float ToDeg(float rad) {
			return rad * Mathf.Rad2Deg;
		}

		// -180 ～ 180 の範囲に収めた角度.
		private static float Angle180(float deg) {
			// % keeps the sign, so -540 becomes -180, and the second branch lifts it to 180; 270
			// becomes -90. For ShortestAngleDeg(350, 10), -340 wraps to 20, giving 370.
			deg %= 360.0f;
			if (deg > 180.0f) {
				deg -= 360.0f;
			} else if (deg <= -180.0f) {
				deg += 360.0f;
			}
			return deg;
		}

		public static Vector3 Angle180(Vector3 euler) {
			return new Vector3(Angle180(euler.x), Angle180(euler.y), Angle180(euler.z));
		}

		// from から最短で回ったときの to の角度 (from との差が -180 ～ 180 になる).
		public static float ShortestAngleDeg(float from, float to) {
			return from + Angle180(to - from);
		}
	}
}
