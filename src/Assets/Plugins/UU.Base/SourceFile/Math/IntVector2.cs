/*
 * Integer 2D point compared by value. Equals accepts only a boxed IntVector2. The hash is x*31+y,
 * so (1,0) and (0,31) both hash to 31.
 */
namespace UU {
	[System.Serializable]
	public struct IntVector2 {
		public int x;
		public int y;

		public static readonly IntVector2 zero = new IntVector2(0, 0);

		public IntVector2(int x_, int y_) {
			x = x_;
			y = y_;
		}

		public static bool operator ==(IntVector2 a, IntVector2 b) {
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(IntVector2 a, IntVector2 b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return obj is IntVector2 && this == (IntVector2)obj;
		}

		public override int GetHashCode() {
			return x * 31 + y;
		}
	}
}
