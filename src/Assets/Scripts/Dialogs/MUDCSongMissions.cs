/*
 * Song mission dialog whose three groups are filled, in order, from the score, combo and
 * play-count data. The UI is locked when the dialog starts to show. OnDidShow queues stamp
 * animations for all newly achieved missions with staggered delays. When they finish it waits one
 * second, unlocks, plays the reward sound and opens the reward list for those missions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 楽曲マイソロジーダイアログ
/// </summary>
public class MUDCSongMissions : MUDialogContent
{
#region serialize
	[SerializeField] List<MUDCSongMissionItems> _missions;

	[SerializeField] MUAudioSE _audioSE;
	[SerializeField] AudioClip _seReward;
#endregion

#region public
	public static MUDCSongMissions GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCSongMissions>("Dialog/MUDCSongMissions");
	}

	public void SetContent(MURepertoireMissionData.MissionSetData missionsData)
	{
		_missions[0].SetData(missionsData.maxScore, missionsData.scoreList);
		_missions[1].SetData(missionsData.maxCombo, missionsData.comboList);
		_missions[2].SetData(missionsData.playCount, missionsData.playList);
	}
#endregion

#region protected
	public override void OnWillShow()
	{
		base.OnWillShow();
		MUGameManager.instance.LockUI();
	}

	public override void OnDidShow()
	{
		base.OnDidShow();

		//スタンプアニメの追加
		float delay = 0.0f;
		List<MURepertoireMissionData.MissionData> missionsData = new List<MURepertoireMissionData.MissionData>();
		var progresses = new List<UUUpdate>();

		foreach(var missions in _missions)
		{
			missions.AddNewGetAnimation(progresses, ref delay);
			missions.GetNewGetRewardMissions(missionsData);
		}

		// Animations and reward entries are both added exactly for missions marked as newly
		// achieved, so this branch runs only when there are rewards to list; each branch unlocks
		// the UI locked in OnWillShow.
		if(progresses.Count > 0)
		{
			this.Loop(UUUpdates.New(progresses, (finished) => 
			{
				this.DelayActionWithSeconds(() =>
				{
					MUGameManager.instance.UnlockUI();
					_audioSE.PlayOneShot(_seReward);
					MUDialogs.AddSongMissionRewards(missionsData);
				}, 1.0f);
			}), true);
		}	
		else
		{
			MUGameManager.instance.UnlockUI();
		}
	}
#endregion
}
