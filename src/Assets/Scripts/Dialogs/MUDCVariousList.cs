/*
 * Legal notices list dialog; each button opens a web page or shop dialog for one notice.
 */
using UnityEngine;

/// <summary>
/// 各種表記ダイアログ
/// </summary>
public class MUDCVariousList : MUDialogContent
{
#region public
	public static MUDCVariousList GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCVariousList>("Dialog/MUDCVariousList");
	}
#endregion

#region private
	/// <summary>
	/// Every notice is opened with BackList as its callback, which builds a new list instance and
	/// shows it again, so leaving a notice returns to this list.
	/// </summary>
	void BackList()
	{
		var content = GetContent();
		MUContentDialog.GetContentDialog().ShowWithButton("各種表記", content);
	}

	public void OnPolicy()
	{
		MUDialogs.ShowWebView("policy", "利用規約", () => BackList());
	}

	public void OnCredit()
	{
		MUDialogs.ShowWebView("fixed/credit", "クレジット", () => BackList());
	}

	public void OnLicense()
	{
		MUDialogs.ShowWebView("fixed/license", "ライセンス", () => BackList());
	}

	public void OnPrivacy()
	{
		MUDialogs.ShowWebView("fixed/privacy", "プライバシーポリシー", () => BackList());
	}

	public void OnPressSCPButton()
	{
		MUShopDialog.ShowSCPDialog("特定商取引法", () => BackList());
	}

	public void OnPressSettlementButton()
	{
		MUShopDialog.ShowSettlementDialog("資金決済法", () => BackList());
	}
#endregion
}
