/*
 * A tab button tagged with the trade display type it stands for.
 */
using UnityEngine;

public class MUTradeTab : MUUITabButtonBase {

	public MUTradeData.DisplayType itemtype;
}
