/*
 * A tab button that also holds which costume type it selects.
 */
using UnityEngine;

public class MUCostumeReinforceTab : MUUITabButtonBase {

	public MUCostumeWindowInfo.CostumeType viewItemType;
}
