/*
 * Generic web view dialog content: the URL given to SetContent is loaded after the dialog has
 * shown, and the web view is closed before the dialog hides.
 */
using UnityEngine;

/// <summary>
/// WebViewダイアログ
/// </summary>
public class MUDCWebView : MUDialogContent
{
#region serialize
	[SerializeField] MUUIWebViewController _webView;
#endregion

#region public
	public static MUDCWebView GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCWebView>("Dialog/MUDCWebView");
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
