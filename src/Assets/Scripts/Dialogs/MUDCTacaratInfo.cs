/*
 * Dialog content showing the user's total, free and paid tacarat; SetContent must run after
 * GetContent for the texts to be filled.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// タカラット所持数確認ダイアログ
/// </summary>
public class MUDCTacaratInfo : MUDialogContent
{
#region serialize
	[SerializeField]
	[FormerlySerializedAs("alltakaratto")]
	private Text _tacaratText;
	[SerializeField]
	[FormerlySerializedAs("freetakaratto")]
	private Text _freeTacaratText;
	[SerializeField]
	[FormerlySerializedAs("paidtakaratto")]
	private Text _paidTacaratText;
#endregion

#region public
	public static MUDCTacaratInfo GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCTacaratInfo>("Dialog/MUDCTacaratInfo");
	}

	public void SetContent()
	{
		// Values are read from the user data at call time, so later changes show only after
		// SetContent runs again.
		var userData = MUGameManager.instance.ownUserData;

		_tacaratText.text = MUTacarat.GetDisplayString(userData.tacarat);
		_freeTacaratText.text = MUTacarat.GetDisplayString(userData.freeTacarat);
		_paidTacaratText.text = MUTacarat.GetDisplayString(userData.paidTacarat);
	}
#endregion
}
