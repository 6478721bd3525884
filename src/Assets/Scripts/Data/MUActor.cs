/*
 * Holds actor records that the JWData property processor reads and writes by key. There are three
 * kinds: a base record with just the actor id, a full record with favor, level, four stat blocks
 * and costume ids, and a display record with tops and bottoms values. The full record turns its
 * costume ids into appearance values by looking each one up in a costume collection. It writes
 * appearance edits back through the same lookup. Each subclass processes the base actorId key
 * before its own keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

//------------------------------------------------

public class MUActorBaseData : JWData
{
	[SerializeField]
	protected MUChara.ID _actorId;
	public MUActorBaseData() { }
	public MUActorBaseData(MUChara.ID actorId_) { _actorId = actorId_; }

	public MUChara.ID actorId { get { return _actorId; } set { _actorId = value; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.EnumProperty("actorId", ref _actorId);
	}
}

//------------------------------------------------
// MUActorData

[System.Serializable]
public class MUActorData : MUActorBaseData
{
	[SerializeField]
	protected int _favor;
	[SerializeField]
	protected int _maxFavor;
	[SerializeField]
	protected int _level;
	[SerializeField]
	protected int _exp;
	[SerializeField]
	protected int _nextExp;
	[SerializeField]
	protected MUActStatusData _rhythmStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _techniqueStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _physicalStatus = new MUActStatusData();
	[SerializeField]
	protected MUActStatusData _charismaStatus = new MUActStatusData();
	/// <summary>
	/// Costume ids by slot, with two slots holding id 0 by default; only slot 0 carries the actor's
	/// character in the appearance methods below.
	/// </summary>
	[SerializeField]
	protected List<int> _costumes = new List<int> { 0, 0 };

	public MUActorData() { }
	public MUActorData(MUChara.ID actorId_) : base(actorId_) { }

	public List<int> costumes { get { return _costumes; } }

	public int rhythm { get { return _rhythmStatus.value; } private set { _rhythmStatus.value = value; } }
	public int technique { get { return _techniqueStatus.value; } private set { _techniqueStatus.value = value; } }
	public int physical { get { return _physicalStatus.value; } private set { _physicalStatus.value = value; } }
	public int charisma { get { return _charismaStatus.value; } private set { _charismaStatus.value = value; } }
	public int favor { get { return _favor; } set { _favor = value; } }

	public int rhythmexp { get { return _rhythmStatus.exp; } }
	public int techniqueexp { get { return _techniqueStatus.exp; } }
	public int physicalexp { get { return _physicalStatus.exp; } }
	public int charismaexp { get { return _charismaStatus.exp; } }

	public int rhythmnextexp { get { return _rhythmStatus.nextExp; } }
	public int techniquenextexp { get { return _techniqueStatus.nextExp; } }
	public int physicalnextexp { get { return _physicalStatus.nextExp; } }
	public int charismanextexp { get { return _charismaStatus.nextExp; } }

	/// <summary>
	/// Builds one appearance per costume slot: slot i takes the appearanceId of the costume whose
	/// id is _costumes[i]. A slot whose costume is not found keeps the value MUActorAppearances
	/// gives it by default.
	/// </summary>
	public MUActorAppearances GetActorAppearances(JWDataCollectionReader<MUCostumeData> costumes)
	{
		MUActorAppearances aps = new MUActorAppearances();

		for (int i = 0; i < _costumes.Count; i++)
		{
			MUCostumeData costumeData = costumes.AtId(_costumes[i]);

			if (costumeData != null)
			{
				aps.ids[i] = (MUActorAppearance)costumeData.appearanceId;
			}
		}

		// Only slot 0 is stamped with the actor, even when its costume was missing; with actor id
		// 3, slot 0 ends up with chara 3 and the other slots keep whatever chara their costume
		// data held.
		var aa = (MUActorAppearance.Elements)aps.ids[0];
		aa.chara = (int)_actorId;
		aps.ids[0] = (MUActorAppearance)aa;

		return aps;
	}

	/// <summary>
	/// Single-slot form of GetActorAppearances using slot 0. An empty _costumes list throws on the
	/// index, and a missing costume yields 0 rather than an appearance carrying the actor's chara.
	/// </summary>
	public MUActorAppearance GetActorAppearance(JWDataCollectionReader<MUCostumeData> costumes)
	{
		MUCostumeData costumeData = costumes.AtId(_costumes[0]);

		if (costumeData != null)
		{
			var aa = (MUActorAppearance.Elements)costumeData.appearanceId;
			aa.chara = (int)_actorId;
			return (MUActorAppearance)aa;
		}

		return (MUActorAppearance)0UL;
	}
	/// <summary>
	/// Inverse of GetActorAppearance: the chara element of value becomes this actor's id, and the
	/// rest, with chara cleared to 0, is stored on the slot-0 costume, whose setter forwards it to
	/// its master record. If that costume is not found, neither the actor id nor any costume
	/// changes.
	/// </summary>
	public void SetActorAppearance(JWDataCollectionReader<MUCostumeData> costumes, MUActorAppearance value)
	{
		MUCostumeData costumeData = costumes.AtId(_costumes[0]);

		if (costumeData != null)
		{
			var aa = (MUActorAppearance.Elements)value;
			_actorId = (MUChara.ID)aa.chara;
			aa.chara = 0;
			costumeData.appearanceId = (ulong)aa;
		}
	}

	/// <summary>
	/// Keeps the caller's list itself rather than a copy, so later edits to that list change this
	/// actor's costumes.
	/// </summary>
	public void SetCostume(List<int> costumes)
	{
		_costumes = costumes;
	}

	/// <summary>
	/// Arguments pass to UpdateStatusInfo in the order exp, maxexp, value, level; the three setters
	/// below follow the same pattern for their own stat block.
	/// </summary>
	public void SetRhythmExpInfo(int exp, int maxexp, int value, int level)
	{
		_rhythmStatus.UpdateStatusInfo(exp, maxexp, value, level);
	}
	public void SetTechniqueExpInfo(int exp, int maxexp, int value, int level)
	{
		_techniqueStatus.UpdateStatusInfo(exp, maxexp, value, level);
	}
	public void SetPhysicalExpInfo(int exp, int maxexp, int value, int level)
	{
		_physicalStatus.UpdateStatusInfo(exp, maxexp, value, level);
	}
	public void SetCharismaExpInfo(int exp, int maxexp, int value, int level)
	{
		_charismaStatus.UpdateStatusInfo(exp, maxexp, value, level);
	}

	/// <summary>
	/// Stat blocks are nested records processed with this actor as parent, while the scalar keys
	/// use 0 as their default.
	/// </summary>
	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		base.PropertyProcess(proc, parent);
		proc.Property("favor", ref _favor, 0);
		proc.Property("maxFavor", ref _maxFavor, 0);
		proc.Property("level", ref _level, 0);
		proc.Property("exp", ref _exp, 0);
		proc.Property("nextExp", ref _nextExp, 0);
		proc.DataProperty("rhythm", ref _rhythmStatus, this);
		proc.DataProperty("technique", ref _techniqueStatus, this);
		proc.DataProperty("physical", ref _physicalStatus, this);
		proc.DataProperty("charisma", ref _charismaStatus, this);
		proc.Property("costumes", ref _costumes);
	}
}

//------------------------------------------------
// MUActorForDisplayData

public class MUActorForDisplayData : MUActorBaseData
{
	/// <summary>
	/// Set only through PropertyProcess, since neither field has a setter.
	/// </summary>
	protected int _tops;
	protected int _bottoms;

	public MUActorForDisplayData() { }
	
	public int tops { get { return _tops; } }
	public int bottoms { get { return _bottoms; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		base.PropertyProcess(proc, parent);
		proc.Property("tops", ref _tops, 0);
		proc.Property("bottoms", ref _bottoms, 0);
	}
}
