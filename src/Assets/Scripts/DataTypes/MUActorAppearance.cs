/*
 * Packs an actor appearance into one decimal ulong and splits it back out. Elements reads each
 * field by dividing by its place unit and taking a remainder, and Get multiplies the fields back
 * and sums them. MUActorAppearance wraps the packed id with conversions and value equality.
 * MUActorAppearances holds a two-slot array, whose element constructor fills slot 0.
 */
using System;

/// <summary>
/// アクターの見た目ID.
/// 10進の桁で要素を持つ: chara(2) costumeGroup(3) costume(3) costumeSeparate(1) costumeColor(2).
/// 例: 1001001101 = chara 1, group 1, costume 1, separate 1, color 1.
/// 衣装マスターの appearanceId は chara を除いた下9桁.
/// </summary>
[Serializable]
public struct MUActorAppearance {
	/// <summary>
	/// Place values of the fields; chara has no upper modulus, so it takes every digit above the
	/// ninth.
	/// </summary>
	const ulong CharaUnit		= 1000000000UL;
	const ulong GroupUnit		= 1000000UL;
	const ulong CostumeUnit		= 1000UL;
	const ulong SeparateUnit	= 100UL;

	public ulong id;

	public MUActorAppearance(ulong id_) {
		id = id_;
	}

	public int chara { get { return new Elements(id).chara; } }
	public int costumeSeparate { get { return new Elements(id).costumeSeparate; } }

	/// <summary>
	/// 見た目IDの要素.
	/// </summary>
	[Serializable]
	public struct Elements {
		public int chara;
		public int costumeGroup;
		public int costume;
		public int costumeSeparate;	// 1:セット 2:トップス 3:ボトムス
		public int costumeColor;

		public Elements(ulong appearanceId) {
			chara			= (int)(appearanceId / CharaUnit);
			// For 1001001101: /1000000 = 1001 and %1000 = 1 gives the group; /1000 = 1001001 and
			// %1000 = 1 gives the costume; /100 %10 = 1 gives separate; %100 = 1 gives the color.
			costumeGroup	= (int)(appearanceId / GroupUnit % 1000);
			costume			= (int)(appearanceId / CostumeUnit % 1000);
			costumeSeparate	= (int)(appearanceId / SeparateUnit % 10);
			costumeColor	= (int)(appearanceId % SeparateUnit);
		}

		public ulong Get() {
			// A field wider than its digits spills into the next one, e.g. costumeColor 150 adds 1
			// to the separate digit, so Get round-trips only when each field fits its width.
			return (ulong)chara * CharaUnit
				+ (ulong)costumeGroup * GroupUnit
				+ (ulong)costume * CostumeUnit
				+ (ulong)costumeSeparate * SeparateUnit
				+ (ulong)costumeColor;
		}

		public static explicit operator Elements(ulong id) { return new Elements(id); }
		public static explicit operator ulong(Elements elements) { return elements.Get(); }
	}

	/// <summary>
	/// Implicit from ulong and Elements and explicit back, so raw ids and element sets can be
	/// assigned directly.
	/// </summary>
	public static implicit operator MUActorAppearance(ulong id) { return new MUActorAppearance(id); }
	public static explicit operator ulong(MUActorAppearance appearance) { return appearance.id; }
	public static implicit operator MUActorAppearance(Elements elements) { return new MUActorAppearance(elements.Get()); }
	public static explicit operator Elements(MUActorAppearance appearance) { return new Elements(appearance.id); }

	public static bool operator ==(MUActorAppearance a, MUActorAppearance b) { return a.id == b.id; }
	public static bool operator !=(MUActorAppearance a, MUActorAppearance b) { return a.id != b.id; }
	public override bool Equals(object obj) { return obj is MUActorAppearance && ((MUActorAppearance)obj).id == id; }
	public override int GetHashCode() { return id.GetHashCode(); }
	public override string ToString() { return id.ToString(); }
}

/// <summary>
/// アクターの見た目ID 一式 (0:本体またはトップス, 1:ボトムス).
/// </summary>
[Serializable]
public class MUActorAppearances {
	/// <summary>
	/// Both slots start at id 0.
	/// </summary>
	MUActorAppearance[] _ids = new MUActorAppearance[2];

	public MUActorAppearances() {
	}

	public MUActorAppearances(int chara, int costumeGroup, int costume, int costumeSeparate, int costumeColor) {
		var elements = new MUActorAppearance.Elements();
		elements.chara				= chara;
		elements.costumeGroup		= costumeGroup;
		elements.costume			= costume;
		elements.costumeSeparate	= costumeSeparate;
		elements.costumeColor		= costumeColor;
		// Converted to an id through the implicit Elements operator; slot 1 stays 0.
		_ids[0] = elements;
	}

	/// 設定は値の複写 (呼び出し側は ids = other.ids で中身を移す; 同じ配列を共有すると見た目の変化が判らない).
	public MUActorAppearance[] ids {
		get { return _ids; }
		// Clone gives this object its own array, so later writes through the indexer don't reach
		// the caller's array; a null value throws.
		set { _ids = (MUActorAppearance[])value.Clone(); }
	}

	public MUActorAppearance this[int index] {
		// Valid indexes are 0 and 1 unless ids was replaced with an array of another length.
		get { return _ids[index]; }
		set { _ids[index] = value; }
	}

	public int Length { get { return _ids.Length; } }
}
