/*
 * Dialog content wrapping a web view: SetContent stores the URL, the page loads once the dialog
 * has shown, and the web view is closed before the dialog hides.
 */
using UnityEngine;

/// <summary>
/// 利用規約ダイアログ
/// </summary>
public class MUDCUserPolicy : MUDialogContent
{
#region serialize
	[SerializeField] MUUIWebViewController _webView;
#endregion

#region public
	public static MUDCUserPolicy GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCUserPolicy>("Dialog/MUDCUserPolicy");
	}

	public void SetContent(string url)
	{
		_webView.url = url;
	}
#endregion

#region protected
	public override void OnWillHide()
	{
		_webView.CloseWebView();
	}

	public override void OnDidShow()
	{
		_webView.Load();
	}
#endregion
}
