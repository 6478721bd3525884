/*
 * One mission cell in the song mission dialog. It shows the mission's target value and a stamp for
 * achieved missions, and opens the detail dialog when clicked. For a newly achieved mission it
 * adds a stamp animation and the mission itself to lists built by its parent group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楽曲マイソロジー
/// </summary>
public class MUDCSongMissionItem : MonoBehaviour
{
#region serialize
	[SerializeField] MUUIButton _button;
	[SerializeField] Text _target;
	[SerializeField] Image _achiBase;
	[SerializeField] Image _achi;

	[SerializeField] GameObject _prefabAchiEx;

	[SerializeField] MUAudioSE _audioSE;
	[SerializeField] AudioClip _seAchi;
#endregion

#region member
	MURepertoireMissionData.MissionData _missionData;
#endregion

#region public
	public void SetData(MURepertoireMissionData.MissionData missionData)
	{
		_missionData = missionData;

		UpdateData();
	}

	void UpdateData()
	{
		if(_missionData != null)
		{
			// The target uses thousands separators, e.g. 12345 shows as 12,345.
			_target.text = string.Format("{0:#,0}", _missionData.value);

			// A newly achieved mission starts with the stamp hidden so the stamp animation can
			// reveal it; an earlier achievement shows the stamp at once.
			if(_missionData.isNewGet)
			{
				_achiBase.gameObject.SetActive(false);
				_achi.gameObject.SetActive(false);
			}
			else if(_missionData.isGet)
			{
				_achiBase.gameObject.SetActive(true);
				_achi.gameObject.SetActive(true);
			}

			_button.onClick.AddListener(OnClick);
		}
		else
		{
			_target.text = "----";
			_achiBase.gameObject.SetActive(false);
			_achi.gameObject.SetActive(false);
			_button.onClick.RemoveListener(OnClick);
		}
	}

	void OnClick()
	{
		MUDialogs.AddSongMissionDetail(_missionData);
	}

	public bool AddNewGetAnimation(List<UUUpdate> list, float delay)
	{
		if(_missionData.isNewGet)
		{
			list.Add(MUAnimation.GetStamp(_achi, _prefabAchiEx, _seAchi, delay, _achiBase));
			// Returning true tells the group to push back the delay for the next stamp.
			return true;
		}
		return false;
	}

	public void GetNewGetRewardMissions(List<MURepertoireMissionData.MissionData> list)
	{
		if(_missionData.isNewGet)
		{
			list.Add(_missionData);
		}
	}
#endregion
}
