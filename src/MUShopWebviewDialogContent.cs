/*
 * Dialog content that shows a URL in a web view. The URL is set first, the page loads once the
 * dialog has shown, and the view closes as the dialog starts hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUShopWebviewDialogContent : MUDialogContent
{
	[SerializeField]
	private MUUIWebViewController _webView = null;
	public static MUShopWebviewDialogContent GetContent ()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUShopWebviewDialogContent> ("Dialog/MUShopWebviewDialogContent");
	}

	public void SetContent (string url)
	{
		_webView.url = url;
	}

	public override void OnWillHide ()
	{
		_webView.CloseWebView ();
	}

	public override void OnDidShow ()
	{
		_webView.Load ();
	}
}
