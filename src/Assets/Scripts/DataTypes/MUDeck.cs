/*
 * Describes a deck as a list of slots, each pairing an actor record with its act slot data; both
 * levels are filled by the JWData property processor, nested with their container as parent.
 */
using UU;
using UnityEngine;

//------------------------------------------------

public class MUDeckSlotData : JWData
{
	MUActorData _actor;
	MUActSlotData _acts;
	
	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty("actor", ref _actor, this);
		proc.DataProperty("acts", ref _acts, this);
	}
}

// デッキのルートデータ
public class MUDeckData : JWData
{
	JWDataList<MUDeckSlotData> _slots;
	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty("slots", ref _slots, this);
	}
}
