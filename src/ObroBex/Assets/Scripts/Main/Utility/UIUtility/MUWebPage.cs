using UnityEngine.UI;

/// <summary>
/// Web用ページ呼出テスト
/// </summary>
public class MUWebPage {
	/// <summary>
	/// Get Page url from name.
	/// </summary>
	/// <returns>The page URL.</returns>
	/// <param name="name">Name.</param>
	public static string GetUrl(string name) {
		return MUGameSetting.instance.apiDirection.path + "page/" + name;
	}
}
