/*
 * Web page dialog content: SetContent sets the URL, the page loads after the dialog is shown, and
 * the web view closes before the dialog hides.
 */
using UnityEngine;

public class MUDCEventInfo : MUDialogContent
{
	[SerializeField]
	MUUIWebViewController _webView = null;

	public static MUDCEventInfo GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCEventInfo>("Dialog/MUDCEventInfo");
	}
	
	public void SetContent(string url)
	{
		_webView.url = url;
	}

	public override void OnWillHide ()
	{
		_webView.CloseWebView();
	}

	public override void OnDidShow()
	{
		_webView.Load();
	}

}
