/*
 * Dialog content for one song mission: GetContent instantiates the prefab and SetContent copies
 * the mission's condition text and its reward's sprite and text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楽曲マイソロジーの報酬を取得できなかった理由ダイアログ
/// </summary>
public class MUDCSongMissionDetail : MUDialogContent
{
#region serialize
	[SerializeField] Text _condText;
	[SerializeField] Image _rewardIcon;
	[SerializeField] Text _rewardText;
#endregion

#region public
	public static MUDCSongMissionDetail GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCSongMissionDetail>("Dialog/MUDCSongMissionDetail");
	}

	public void SetContent(MURepertoireMissionData.MissionData missionData)
	{
		// missionData and its reward are read without checks, so both must be non-null.
		_condText.text = missionData.GetConditionText();

		_rewardIcon.sprite = missionData.reward.sprite;
		_rewardText.text = missionData.reward.GetRewardText();
	}
#endregion
}
