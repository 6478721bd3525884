using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// スライド形チュートリアル説明クラス
/// </summary>
[Serializable]
public class MUTutorialSlide : ScriptableObject
{
	#region UnityEditorで変更できる変数

	[SerializeField]
	private List<MUTutorialSlideDialog.SlideInfo> _slideInfos = null;	// スライド情報

	#endregion

	#region メンバ変数

	private const bool EncryptHistory = true;			// チュートリアル閲覧履歴を暗号化するか否か
	private const string InfoDirectory = "TutorialSlide";

	/// スライドの種類/////////////////////////
	public enum SlideType
	{
		Home,
		Gacha,
		Cast,
		Training,
		EditCostume,
		Shop,
		Mission,
		Inventory,
		Takeover,
		PresentBox,
		Friend,
		Profile,
		Ranking,
		MakeCostume,
		ListenMusic,
		Story,
		EventStory,
		Gallery
	}
	private SlideType _slideType;
	/////////////////////////////////////////

	#endregion

	#region パブリックメソッド

	/// <summary>
	/// スライドチュートリアル説明中に使用するデータ(画像)を取得(未表示の場合)
	/// </summary>
	/// <returns>The resources requests not displayed.</returns>
	/// <param name="type">Type.</param>
	/// <param name="requests">Requests.</param>
	public static MUTutorialSlide AddResourcesRequestsNotDisplayed(SlideType type, List<UUResources.IRequest> requests)
	{
		// 未表示かつチュートリアル進行中でなければ追加
		if (!IsDisplayed(type) && !MUGameManager.Tutorial.isActive) {
			return AddResourcesRequests(type, requests);
		}
		return null;
	}
	/// <summary>
	/// スライドチュートリアル説明中に使用するデータ(画像)を取得
	/// </summary>
	/// <returns>The resources requests.</returns>
	/// <param name="type">Type.</param>
	/// <param name="requests">Requests.</param>
	public static MUTutorialSlide AddResourcesRequests(SlideType type, List<UUResources.IRequest> requests)
	{
		MUTutorialSlide slide = LoadTutorialSlide(type);

		foreach (MUTutorialSlideDialog.SlideInfo obj in slide._slideInfos) {
			obj.AddResourcesRequests(requests);
		}

		return slide;
	}
	/// <summary>
	/// スライドチュートリアル説明を再生
	/// </summary>
	/// <param name="slide">Slide.</param>
	/// <param name="completion">Completion.</param>
	/// <param name="only">If set to <c>true</c> only.</param>
	public static bool Show(MUTutorialSlide slide, Action completion = null, bool only = true)
	{
		if (slide == null) {
			return false;
		}

		MUTutorialSlideDialog contentDialog = MUTutorialSlideDialog.GetContentDialog(false, only);
		contentDialog.ShowWithButton(slide._slideInfos, null, null, null, null, null, () => {
			// 閲覧履歴を保存しておく
			UU.FileUtility.WritePersistentString(InfoDirectory, slide._slideType.ToString(), "1", true, false);

			if (completion != null) {
				completion();
			}
		});
		return true;
	}
	/// <summary>
	/// スライドチュートリアルの閲覧履歴を削除する
	/// </summary>
	public static void DeleteHistory()
	{
		UU.FileUtility.DeletePersistentDirectory(InfoDirectory, EncryptHistory);
	}

	#endregion

	#region プライベートメソッド

	/// <summary>
	/// 閲覧履歴確認
	/// </summary>
	/// <returns><c>true</c>, if displayed was ised, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	private static bool IsDisplayed(SlideType type)
	{
		string sInfo;

		if (!UU.FileUtility.ReadPersistentString(InfoDirectory, type.ToString(), out sInfo, EncryptHistory)) {
			sInfo = "0";
		}
		return UUExt.SafeParseInt(sInfo) != 0;
	}
	/// <summary>
	/// スライドチュートリアル ロード
	/// </summary>
	/// <returns>The tutorial slide.</returns>
	/// <param name="type">Type.</param>
	private static MUTutorialSlide LoadTutorialSlide(SlideType type)
	{
		MUTutorialSlide slide = Resources.Load<MUTutorialSlide>("Tutorial/tut_slide_" + type.ToString().ToLower());
		slide._slideType = type;
		return slide;
	}

	#endregion
}
