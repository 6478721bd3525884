/*
 * Dialog content that only displays an issued take-over code and password; SetContent writes both
 * into their text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCInheritingDataCreateResult : MUDialogContent
{
	[SerializeField]
	Text _id = null;

	[SerializeField]
	Text _pass = null;
	
	public static MUDCInheritingDataCreateResult GetContent()
    {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInheritingDataCreateResult>("Dialog/MUDCInheritingDataCreateResult");
    }

	public void SetContent(string id, string pass)
	{
		_id.text = id;
		_pass.text = pass;
	}
}
