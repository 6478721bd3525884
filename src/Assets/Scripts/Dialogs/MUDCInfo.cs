/*
 * Web page dialog content with an optional once-a-day checkbox. SetContent sets the URL, whether
 * the checkbox row is visible and the checkbox's initial state. The page loads after the dialog
 * shows and closes before it hides.
 */
using UnityEngine;

public class MUDCInfo : MUDialogContent
{
	[SerializeField]
	MUUIWebViewController _webView = null;

	[SerializeField]
	GameObject _onceADay = null;

	[SerializeField]
	MUUIToggleButton _onceADayButton = null;

	public static MUDCInfo GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInfo>("Dialog/MUDCInfo");
	}
	
	public void SetContent(string url, bool showOnceADay, bool onceADay)
	{
		_webView.url = url;
		_onceADay.SetActive(showOnceADay);
		_onceADayButton.isChecked = onceADay;
	}

	public override void OnWillHide ()
	{
		_webView.CloseWebView();
	}
	
	public override void OnDidShow()
	{
		_webView.Load();
	}

	//一日一回読むボタンがチェックされているかを返す
	public bool isCheckedOnceADay
	{
		get { return _onceADayButton.isChecked; }
	}

}
