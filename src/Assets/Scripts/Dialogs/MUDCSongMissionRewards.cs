/*
 * Dialog content that lists reward rows. SetContent turns each mission into a RewardInfo holding
 * the condition text, reward sprite and reward text, keeps list order and passes all of them to
 * the list view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 楽曲マイソロジー報酬表示用のページ
/// </summary>
public class MUDCSongMissionRewards : MUDialogContent
{
#region serialize
	[SerializeField] MUUIListViewController _listView;
#endregion

#region public
	public static MUDCSongMissionRewards GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCSongMissionRewards>("Dialog/MUDCSongMissionRewards");
	}

	public void SetContent(List<MURepertoireMissionData.MissionData> missionsData)
	{
		List<MUUIListItemView.Info> itemInfos = new List<MUUIListItemView.Info>();

		// An empty mission list gives the list view no items.
		foreach(var missionData in missionsData)
		{
			itemInfos.Add(new MUDCSongMissionRewardItemView.RewardInfo(
				missionData.GetConditionText(),
				missionData.reward.sprite,
				missionData.reward.GetRewardText()));
		}

		_listView.SetItemInfos(itemInfos);
	}
#endregion
}
