/*
 * Lets the player pick a singer from a list shown inside a content dialog. Show builds the
 * content, fills the list view with one text row per singer and preselects the first row. On the
 * 決定 button, it passes the singer at the list's selected index to okAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// 一緒に出演するシンガー（フレンド・NPC）を一覧から選ぶダイアログ
/// </summary>
public class MUSelectPerformanceSelectFriendDialogContent : MUDialogContent
{
	[SerializeField]
	private MUUIListViewController _listViewController = null;

	private UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> _singerList = null;

	public static MUSelectPerformanceSelectFriendDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUSelectPerformanceSelectFriendDialogContent>("Dialog/MUSelectPerformanceSelectFriendDialogContent");
	}

	/// <summary>
	/// シンガー一覧を出し、決定で選んだシンガーを okAction に渡します
	/// </summary>
	public static void Show(UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList, Action<MUSelectPerformanceJWData.PlaySingerList> okAction)
	{
		var content = GetContent();
		content.SetContent(singerList);
		MUContentDialog.GetContentDialog(false, true).ShowWithButton("シンガー選択",
			content,
			delegate {
				var singer = content.selectedSinger;
				if (singer != null && okAction != null) {
					okAction(singer);
				}
			},
			"決定",
			null,
			"閉じる");
	}

	public MUSelectPerformanceJWData.PlaySingerList selectedSinger {
		get {
			int index = _listViewController.selectedIndex;
			// A negative or out-of-range selection yields null, and the OK handler then skips
			// okAction.
			return index >= 0 && index < _singerList.Count ? _singerList[index] : null;
		}
	}

	public void SetContent(UU.JWDataList<MUSelectPerformanceJWData.PlaySingerList> singerList)
	{
		_singerList = singerList;
		var infos = new List<MUUIListItemView.Info>();
		foreach (var singer in singerList) {
			var skillName = singer.skill != null ? singer.skill.name : string.Empty;
			// Each row joins the singer type's name, the owner name, "Rank" plus the owner rank,
			// and the skill name, which is empty when the singer has no skill.
			infos.Add(new MUUIListItemView.Info(MUSinger.Infos[singer.singerType].name + " " + singer.singerOwnerName + " Rank" + singer.singerOwnerRank + " " + skillName));
		}
		_listViewController.SetItemInfos(infos);
		_listViewController.selectedIndex = 0;
	}
}
