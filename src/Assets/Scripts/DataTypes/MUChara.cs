/*
 * Defines the character ids with their keyed name table, a costume instance record linked to a
 * cached master record, and a dictionary of those records by id. A costume record reads its own
 * id, level, exp and four stats. After each read it fetches its master from
 * MUCostumeMasterData.cache by that id, so the cache must be filled before costume data is read
 * for the link to resolve. Name, rarity, skills and initial stats come from the master and fall
 * back to empty or zero values when no master is linked. Current stats and level stay in the
 * record itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

public static class MUChara
	{
		/// <summary>
		/// Values 9 and 10 are not used, None is an alias of Unknown at 0, and Invalid (-1) and
		/// EVENT (8800) lie outside the 1 to 15 range of the listed characters. Neither of those
		/// two has an entry in Infos.
		/// </summary>
		public enum ID
		{
			Unknown = 0,
			None = Unknown,
			Invalid = -1,
			Momo = 1,
			Ayari = 2,
			Nanase = 3,
			Masiro = 4,
			Yura = 5,
			Waon = 6,
			Hatuhi = 7,
			Nao = 8,
			Sora = 11,
			Mary = 12,
			Kate = 13,
			Mizu = 14,
			Hibiki = 15,
			EVENT = 8800,
		}
		
		// マスターに存在する解禁キャラ一覧
		// 順番 はマスターデータに依存する
		public static readonly EnumInfosWithKey<ID> Infos = new EnumInfosWithKey<ID>(
			new EnumInfoWithKey<ID>(ID.Unknown, "unknown" ,"不明"),
			new EnumInfoWithKey<ID>(ID.Momo, "momo", "建神 百"),
			new EnumInfoWithKey<ID>(ID.Ayari, "ayari", "北咲 彪凛"),
			new EnumInfoWithKey<ID>(ID.Nanase, "nanase", "紗曲 なな瀬"),
			new EnumInfoWithKey<ID>(ID.Masiro, "masiro", "黒憧 ましろ"),
			new EnumInfoWithKey<ID>(ID.Yura, "yura", "幻芭 ゆら"),
			new EnumInfoWithKey<ID>(ID.Waon, "waon", "狛守 和音"),
			new EnumInfoWithKey<ID>(ID.Hatuhi, "hatuhi", "布袋 はつ飛"),
			new EnumInfoWithKey<ID>(ID.Nao, "nao", "蜜目 凪緒"),
			new EnumInfoWithKey<ID>(ID.Sora, "sora", "祐天洗 宙"),
			new EnumInfoWithKey<ID>(ID.Mary, "mary", "夢路 メアリ"),
			new EnumInfoWithKey<ID>(ID.Kate, "kate", "夢路 ケイト"),
			new EnumInfoWithKey<ID>(ID.Mizu, "mizu", "映月 水"),
			new EnumInfoWithKey<ID>(ID.Hibiki, "hibiki", "立歌 響")
			);
	}

//------------------------------------------------

[System.Serializable]
public class MUCostumeData : JWData
{
	/// <summary>
	/// Null until set by the master constructor, New or UpdateMasterData; isNoneMasterData reports
	/// that case.
	/// </summary>
	[SerializeField]
	MUCostumeMasterData _masterData;

	[SerializeField]
	int _costumeId;
	[SerializeField]
	int _level;
	[SerializeField]
	int _maxLevel;
	[SerializeField]
	int _exp;
	[SerializeField]
	int _nextExp;

	[SerializeField]
	protected int[] _status = new int[UUExt.GetEnumLength(typeof(MUActAttr))];

	public MUCostumeData() { }
	/// <summary>
	/// Starts from the master's values: maxLevel and all stats are copied, and level and exp start
	/// at 0. _costumeId is 0 rather than the master's id, so id reads 0 until data is read in. A
	/// null master throws on the maxLevel access.
	/// </summary>
	public MUCostumeData(MUCostumeMasterData masterData)
	{
		_masterData = masterData;
		_costumeId = 0;
		_level = 0;
		_exp = 0;
		_nextExp = 0;
		_maxLevel = _masterData.maxLevel;

		// Copies the values, not the array, so later stat changes on this record leave the
		// master's array untouched. The copy throws if the master's array is longer than _status.
		System.Array.Copy(_masterData.status, _status, _masterData.status.Length);
	}
	
	/// <summary>
	/// Unlike the constructor, this links the master only: stats, maxLevel and id all stay 0.
	/// </summary>
	public static MUCostumeData New(MUCostumeMasterData mastarData)
	{
		return new MUCostumeData() { _masterData = mastarData };
	}

	public override int id { get { return _costumeId; } }
	public bool isNoneMasterData { get { return _masterData == null; } }

	public string name { get { return _masterData != null ? _masterData.name : string.Empty; } }
	/// <summary>
	/// Setting the appearance writes to the master record, and the value is dropped without notice
	/// when no master is linked.
	/// </summary>
	public ulong appearanceId { get { return _masterData != null ? _masterData.appearanceId : 0UL; } set { if (_masterData != null) _masterData.appearanceId = value; } }
	public MUStarAttr starAttr { get { return _masterData != null ? _masterData.starAttr : MUStarAttr.None; } }
	public int rarity { get { return _masterData != null ? _masterData.rarity : 0; } }
	public int actorid { get { return _masterData != null ? _masterData.actorId : 0; } }
	public int seriesid { get { return _masterData != null ? _masterData.seriesId : 0; } }
	public int equipexpid { get { return _masterData != null ? _masterData.equipexpId : 0; } }

	public int maxlevel { get { return _maxLevel; } set { _maxLevel = value; } }
	public int initialMaxLevel { get { return _masterData != null ? _masterData.maxLevel : 0; } }

	public int initialRhythm { get { return _masterData != null ? _masterData.rhythm : 0; } }
	public int initialTechnique { get { return _masterData != null ? _masterData.technique : 0; } }
	public int initialPhysical { get { return _masterData != null ? _masterData.physical : 0; } }
	public int initialCharisma { get { return _masterData != null ? _masterData.charisma : 0; } }

	public int GetInitialStatus(MUActAttr sa) { return _masterData != null ? _masterData.GetStatus(sa) : 0; }

	public int[] status { get { return _status; } }
	public int rhythm { get { return _status.SafeGet(MUActAttr.None); } private set { _status.SafeSet(MUActAttr.None, value); } }
	public int technique { get { return _status.SafeGet(MUActAttr.Yellow); } private set { _status.SafeSet(MUActAttr.Yellow, value); } }
	public int physical { get { return _status.SafeGet(MUActAttr.Red); } private set { _status.SafeSet(MUActAttr.Red, value); } }
	public int charisma { get { return _status.SafeGet(MUActAttr.Green); } private set { _status.SafeSet(MUActAttr.Green, value); } }

	public int GetStatus(MUActAttr sa) { return _status.SafeGet(sa); }
	public float specialEfficacy { get { return _masterData != null ? _masterData.specialEfficacy : 0.0f; } }
	/// <summary>
	/// Without a master, a new empty array is returned on each call, so callers never get null from
	/// this path.
	/// </summary>
	public MUSkillData[] skills { get { return _masterData != null ? _masterData.skills : new MUSkillData[0]; } }

	public int level { get { return _level; } }
	public int exp { get { return _exp; } }
	public int nextExp { get { return _nextExp; } }

	/// <summary>
	/// Relinks to the cached master that has this record's id. It runs after each read, so the link
	/// follows the costume id just read.
	/// </summary>
	public void UpdateMasterData()
	{
		_masterData = MUCostumeMasterData.cache.AtId(_costumeId);
	}
	/// <summary>
	/// Copies current stats, level, max level and exp from updateData, but keeps this record's own
	/// id and master link.
	/// </summary>
	public void UpdateCostumeData(MUCostumeData updateData)
	{
		rhythm = updateData.rhythm;
		technique = updateData.technique;
		physical = updateData.physical;
		charisma = updateData.charisma;

		_level = updateData.level;
		_maxLevel = updateData.maxlevel;
		_exp = updateData.exp;
		_nextExp = updateData.nextExp;
	}

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		base.PropertyProcess(proc, parent);

		proc.Property("costumeId", ref _costumeId, 0);
		proc.Property("level", ref _level, 0);
		proc.Property("maxLevel", ref _maxLevel, 0);
		proc.Property("exp", ref _exp, 0);
		proc.Property("nextExp", ref _nextExp, 0);

		int n = rhythm;
		proc.Property("rhythm", ref n, 0);
		rhythm = n;

		n = technique;
		proc.Property("technique", ref n, 0);
		technique = n;

		n = physical;
		proc.Property("physical", ref n, 0);
		physical = n;

		n = charisma;
		proc.Property("charisma", ref n, 0);
		charisma = n;

		// The costume id is read before the master lookup, so the link uses the new id rather than
		// the previous one.
		if (proc.isReader)
			UpdateMasterData();
	}
}

//------------------------------------------------

public class MUCostumeDictionary : Dictionary<int, MUCostumeData>
{
	public MUCostumeDictionary() : base() { }
	/// <summary>
	/// A null list leaves the dictionary empty; otherwise entries are keyed by each record's id and
	/// added through SafeAdd.
	/// </summary>
	public MUCostumeDictionary(MUCostumeData[] list) : base()
	{
		if (list != null)
			foreach (var d in list)
				this.SafeAdd(d.id, d);
	}
	public MUCostumeDictionary(List<MUCostumeData> list) : base()
	{
		if (list != null)
			foreach (var d in list)
				this.SafeAdd(d.id, d);
	}
}
