/*
 * Stores a URL and on Load hands it to Application.OpenURL, skipping null or empty values.
 */
using UnityEngine;

// Web ページの表示. ページは端末のブラウザ機能で開く (Application.OpenURL).
public class MUUIWebViewController : MonoBehaviour {
	string _url;

	public string url {
		set {
			_url = value;
		}
	}

	public void Load() {
		if (!string.IsNullOrEmpty(_url)) {
			Application.OpenURL(_url);
		}
	}

	public void CloseWebView() {
		// 開いたページは端末のブラウザが持っている. ここで閉じるビューはない
	}
}
