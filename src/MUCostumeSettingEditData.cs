/*
 * Pairs an actor with tops and bottoms values that are filled only through JWData property
 * processing under the keys "tops" and "bottoms", both defaulting to 0.
 */
using UnityEngine;

public class MUCostumeSettingEditData : UU.JWData
{
	private MUActorData _actor;

	protected int _tops;

	protected int _bottoms;

	public MUActorData actor
	{
		get
		{
			return _actor;
		}
	}

	public int tops
	{
		get
		{
			return _tops;
		}
	}

	public int bottoms
	{
		get
		{
			return _bottoms;
		}
	}

	public MUCostumeSettingEditData(MUActorData actor_)
	{
		_actor = actor_;
	}

	protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
	{
		base.PropertyProcess(proc, parent);
		proc.Property("tops", ref _tops, 0);
		proc.Property("bottoms", ref _bottoms, 0);
	}
}
