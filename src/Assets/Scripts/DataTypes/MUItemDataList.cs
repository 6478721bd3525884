/*
 * Reads a list of items from the "result" key of its input, and each item is processed as an
 * MUItemData with this list as parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

public class MUItemDataList : JWData 
{
	List<MUItemData> _itemList;
	
	public List<MUItemData> itemList { get { return _itemList; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.DataProperty("result", ref _itemList, this);
	}
}
