/*
 * Describes one costume as master data, filled by the JWData property processor: name, appearance
 * value, star attribute, four stats, rarity, owning actor, series, level limits and skills. A
 * static cache collects these records so costume instances can find their master by id. The
 * appearance value is read from a resource id string whose first two characters are skipped, and
 * outfitType rebuilds that string form.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

[System.Serializable]
public class MUCostumeMasterData : JWData
{
	[SerializeField]
	protected int _id;
	[SerializeField]
	protected string _name;
	[SerializeField]
	protected ulong _appearanceId;
	[SerializeField]
	protected MUStarAttr _starAttr;
	[SerializeField]
	protected int _actorId;
	[SerializeField]
	protected int _seriesId;
	[SerializeField]
	protected int _equipexpId;
	[SerializeField]
	protected int _rarity;
	[SerializeField]
	protected int _maxLevel;
	[SerializeField]
	protected int _level;

	[SerializeField]
	protected float _specialEfficacy;

	/// <summary>
	/// Stats indexed by MUActAttr, one slot per enum value; rhythm uses the None slot, technique
	/// Yellow, physical Red and charisma Green.
	/// </summary>
	[SerializeField]
	protected int[] _status = new int[UUExt.GetEnumLength(typeof(MUActAttr))];
	[SerializeField]
	protected MUSkillData[] _skills = new MUSkillData[1];

	public MUCostumeMasterData() { }

	private static JWDataListDictionary<MUCostumeMasterData> s_cache = new JWDataListDictionary<MUCostumeMasterData>();

	public override int id { get { return _id; } }

	public string name { get { return _name; } }
	public ulong appearanceId { get { return _appearanceId; } set { _appearanceId = value; } }
	// 衣装のリソースID ("ch" + 見た目ID 9桁)
	public string outfitType { get { return "ch" + string.Format("{0:D9}", _appearanceId); } }
	/// <summary>
	/// Reverses outfitType, so "ch000012345" gives 12345. Null, strings of two characters or fewer,
	/// and tails that do not parse all give 0, since TryParse sets its output to 0 on failure.
	/// </summary>
	public static ulong GetAppearanceId(string outfitType) {
		ulong appearanceId = 0;
		if (!string.IsNullOrEmpty(outfitType) && outfitType.Length > 2)
			ulong.TryParse(outfitType.Substring(2), out appearanceId);
		return appearanceId;
	}
	public MUStarAttr starAttr { get { return _starAttr; } }
    public int rarity {  get { return _rarity; } }
    
	public int actorId { get { return _actorId; } }
	public int seriesId { get { return _seriesId; } }
	public int equipexpId { get { return _equipexpId; } }
	public int maxLevel { get { return _maxLevel; } }
	public int level { get { return _level; } }

	public int[] status { get { return _status;  } }
	public int rhythm { get { return _status.SafeGet(MUActAttr.None); } private set { _status.SafeSet(MUActAttr.None, value); } }
	public int technique { get { return _status.SafeGet(MUActAttr.Yellow); } private set { _status.SafeSet(MUActAttr.Yellow, value); } }
	public int physical { get { return _status.SafeGet(MUActAttr.Red); } private set { _status.SafeSet(MUActAttr.Red, value); } }
	public int charisma { get { return _status.SafeGet(MUActAttr.Green); } private set { _status.SafeSet(MUActAttr.Green, value); } }

	public int GetStatus(MUActAttr sa) { return _status.SafeGet(sa); }
	public float specialEfficacy { get { return _specialEfficacy; } }
	public MUSkillData[] skills { get { return _skills; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.Property("costumeId", ref _id, 0);
		proc.Property("name", ref _name, string.Empty);

		// The appearance value is taken only when reading, by parsing resourceId after its first
		// two characters; no resourceId key is written back.
		if (proc.isReader)
		{
			var resourceId = string.Empty;
			proc.Property("resourceId", ref resourceId, string.Empty);

			if (!string.IsNullOrEmpty(resourceId))
				ulong.TryParse(resourceId.Substring(2), out _appearanceId);
		}

		proc.ValueFromStringProperty("attribute", ref _starAttr, MUStarAttrUtil.Infos.valueDictionary);

		// Properties cannot be passed by ref, so each stat goes through the local n. On a write n
		// carries the current value out, on a read it receives the input value, and assigning it
		// back stores it in the _status slot.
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
		
		proc.Property("rarity", ref _rarity, 0);
		proc.Property("actorId", ref _actorId, 0);
		proc.Property("seriesId", ref _seriesId, 0);
		proc.Property("equipExpId", ref _equipexpId, 0);
		proc.Property("maxLevel", ref _maxLevel, 0);
		proc.Property("level", ref _level, 0);
		proc.DataProperty("skill", ref _skills, this);
	}

	/// <summary>
	/// The cache starts empty and only grows through AddCache, which appends a whole list;
	/// ClearCache drops every entry.
	/// </summary>
	public static JWDataCollectionReader<MUCostumeMasterData> cache { get { return s_cache; } }
	public static void AddCache(JWDataList<MUCostumeMasterData> list) { s_cache.AddRange(list); }
	public static void ClearCache() { s_cache.Clear(); }
}
