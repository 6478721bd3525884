/*
 * Group of mission cells for one category: shows the category's highest value and hands missions
 * to the cells by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楽曲マイソロジー
/// </summary>
public class MUDCSongMissionItems : MonoBehaviour
{
#region serialize
	[SerializeField] Text _highestValue;
	[SerializeField] List<MUDCSongMissionItem> _items;
#endregion

#region public
	public void SetData(int highest, List<MURepertoireMissionData.MissionData> missionsData)
	{
		_highestValue.text = highest.ToString();

		int index = 0;
		foreach(var item in _items)
			item.SetData(missionsData.SafeGet(index++));
	}

	public void AddNewGetAnimation(List<UUUpdate> list, ref float delay)
	{
		foreach(var item in _items)
		{
			// Only cells that add an animation advance delay, so stamps appear 0.3 s apart, e.g.
			// three new stamps start at 0, 0.3 and 0.6 and delay leaves at 0.9 for the next group.
			if(item.AddNewGetAnimation(list, delay))
				delay += 0.3f;
		}
	}

	public void GetNewGetRewardMissions(List<MURepertoireMissionData.MissionData> list)
	{
		foreach(var item in _items)
			item.GetNewGetRewardMissions(list);
	}
#endregion
}
