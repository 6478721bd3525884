/// <summary>
/// 1次元の範囲 [min, max].
/// </summary>
public class MUBounds1 {
	public float min;
	public float max;

	public MUBounds1(float min_, float max_) {
		min = min_;
		max = max_;
	}

	/// <summary>
	/// Negative when max is below min.
	/// </summary>
	public float size { get { return max - min; } }

	public bool Contains(float value) {
		// Both ends count as inside.
		return min <= value && value <= max;
	}

	// margin だけ両側に広げた範囲で判定.
	public bool Contains(float value, float margin) {
		// E.g. [0, 10] with margin 2 accepts -2 through 12.
		return min - margin <= value && value <= max + margin;
	}

	// offset だけずらした範囲.
	public static MUBounds1 operator +(MUBounds1 bounds, float offset) {
		// Returns a new range and leaves the given one as it was.
		return new MUBounds1(bounds.min + offset, bounds.max + offset);
	}
}
