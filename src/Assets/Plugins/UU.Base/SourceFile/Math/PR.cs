/*
 * Plain transform value holders; the PR constructor turns Euler degrees into a quaternion, while
 * PRS has no constructor.
 */
using UnityEngine;

namespace UU {
	// 位置と回転.
	public struct PR {
		public Vector3 position;
		public Quaternion rotation;

		public PR(Vector3 position_, Vector3 euler_) {
			position = position_;
			rotation = Quaternion.Euler(euler_);
		}
	}

	// 位置と回転とスケール.
	public struct PRS {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}
}
