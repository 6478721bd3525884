/*
 * Dialog content with no behavior of its own beyond GetContent, which instantiates its prefab.
 */
using UnityEngine;
using UnityEngine.UI;


public class MUDCInheritingDataTop : MUDialogContent
{
	public static MUDCInheritingDataTop GetContent()
    {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInheritingDataTop>("Dialog/MUDCInheritingDataTop");
    }
}
