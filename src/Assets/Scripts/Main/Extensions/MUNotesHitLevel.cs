/*
 * Represents a note judgement as an integer from -1 to 3 with value-based comparison. A level
 * comes either from an int, which is clamped, or from a normalized hit position checked against
 * the static lower bounds from Perfect downward. A level can be lowered one step with -- or forced
 * to miss.
 */
using UnityEngine;

/// <summary>
/// ノーツの判定レベル. 値は MUNotesHitLevelUtil と同じ (perfect=3, excellent=2, good=1, miss=0).
/// 判定されなかった時は NOT_HIT(-1).
/// </summary>
public class MUNotesHitLevel {
	const int MissValue			= 0;
	const int GoodValue			= 1;
	const int ExcellentValue	= 2;
	const int PerfectValue		= 3;
	const int NotHitValue		= -1;

	// 判定の下限 (正規化した位置: 1 が中心). MUACScene が判定レベルに合わせて設定する.
	public static float GoodLower		= 0.3f;
	public static float ExcellentLower	= 0.5f;
	public static float PerfectLower	= 0.7f;

	/// <summary>
	/// Each access builds a new instance, so compare with == rather than by reference.
	/// </summary>
	public static MUNotesHitLevel Miss		{ get { return new MUNotesHitLevel(MissValue); } }
	public static MUNotesHitLevel Good		{ get { return new MUNotesHitLevel(GoodValue); } }
	public static MUNotesHitLevel Excellent	{ get { return new MUNotesHitLevel(ExcellentValue); } }
	public static MUNotesHitLevel Perfect	{ get { return new MUNotesHitLevel(PerfectValue); } }
	public static MUNotesHitLevel NOT_HIT	{ get { return new MUNotesHitLevel(NotHitValue); } }
	// 別名 (ギミック側の呼び名)
	public static MUNotesHitLevel Bad		{ get { return Miss; } }
	public static MUNotesHitLevel Normal	{ get { return Good; } }
	public static MUNotesHitLevel Awesome	{ get { return Perfect; } }
	public static MUNotesHitLevel Over		{ get { return Perfect; } }

	int _value;

	public MUNotesHitLevel(int value) {
		// Out-of-range values are clamped, e.g. 7 becomes 3 and -5 becomes -1.
		_value = Mathf.Clamp(value, NotHitValue, PerfectValue);
	}

	// normalized: 中心からのずれを 0..1 にしたもの (1 が中心).
	public MUNotesHitLevel(float normalized) {
		// With the defaults, 0.6 fails 0.7 but passes 0.5, giving Excellent; anything below 0.3,
		// negatives included, is Miss, and this path never yields NOT_HIT.
		if (normalized >= PerfectLower) {
			_value = PerfectValue;
		} else if (normalized >= ExcellentLower) {
			_value = ExcellentValue;
		} else if (normalized >= GoodLower) {
			_value = GoodValue;
		} else {
			_value = MissValue;
		}
	}

	public void SetMiss() {
		_value = MissValue;
	}

	public static explicit operator int(MUNotesHitLevel level) { return level._value; }
	public static explicit operator MUNotesHitLevel(int value) { return new MUNotesHitLevel(value); }

	// 1 段階下げる (miss より下には下がらない).
	public static MUNotesHitLevel operator --(MUNotesHitLevel level) {
		// NOT_HIT also becomes Miss, because -2 is raised to 0.
		return new MUNotesHitLevel(Mathf.Max(level._value - 1, MissValue));
	}

	public static bool operator ==(MUNotesHitLevel a, MUNotesHitLevel b) {
		// Two nulls are equal and a single null is unequal, so Equals returns false for objects of
		// other types.
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
			return ReferenceEquals(a, b);
		}
		return a._value == b._value;
	}
	public static bool operator !=(MUNotesHitLevel a, MUNotesHitLevel b) { return !(a == b); }
	public static bool operator >(MUNotesHitLevel a, MUNotesHitLevel b) { return a._value > b._value; }
	public static bool operator <(MUNotesHitLevel a, MUNotesHitLevel b) { return a._value < b._value; }
	public static bool operator >=(MUNotesHitLevel a, MUNotesHitLevel b) { return a._value >= b._value; }
	public static bool operator <=(MUNotesHitLevel a, MUNotesHitLevel b) { return a._value <= b._value; }
	public static bool operator >(MUNotesHitLevel a, int b) { return a._value > b; }
	public static bool operator <(MUNotesHitLevel a, int b) { return a._value < b; }

	public override bool Equals(object obj) { return this == (obj as MUNotesHitLevel); }
	/// <summary>
	/// Hashes by value, consistent with ==.
	/// </summary>
	public override int GetHashCode() { return _value; }
	public override string ToString() { return _value.ToString(); }
}
