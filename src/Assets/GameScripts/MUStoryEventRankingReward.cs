/*
 * Builds the reward canvas. It shows a label with the player's current rank and a detail window
 * for the ranking costume. It also fills a scrolling list in which each rank band gets a coloured
 * range header followed by reward rows.
 */
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using uTools;
using UU;

public class MUStoryEventRankingReward : MUBaseCanvas
{
    [SerializeField] 
    private GameObject _viewContent;

    [SerializeField]
    private MURankingRange _rankingPrefab;

	[SerializeField]
	private MURankingReward _rewardPrefab;

    [SerializeField]
    private MUStoryEventTopRewardDetailWindow _statusWindow;

    [SerializeField]
    private Text _currentRank;

	public void SetRank(int rank)
	{
        _currentRank.text = "現在の順位:<size=48><color=orange>" + rank + "</color></size>位";
	}

	public void SetShowCostumeStatus(MUSelectPerformanceJWData.EventRewardData data)
    {
        _statusWindow.SetRankingInfo(data, false);

        CreateRankingWindow(data);
    }

    public void CreateRankingWindow(MUSelectPerformanceJWData.EventRewardData data)
    {
        foreach(var ranking in data.rankRewardList)
        {
            // Headers read like "1位~10位", built from rankFrom and rankTo.
            AddRankingRange(ranking.color, ranking.rankFrom + "位~" + ranking.rankTo + "位");
            AddRankingReward(ranking.rewardList);
        }
    }

    void AddRankingRange(string hexColor, string range = "")
	{
        var rankingRange = Instantiate(_rankingPrefab, Vector3.zero, Quaternion.identity) as MURankingRange;
        rankingRange.rankingRangeText = range;
        rankingRange.SetColor(hexColor);


        rankingRange.transform.SetParent(_viewContent.transform, false);
	}

    /// <summary>
    /// Each reward prefab is filled slot by slot from the front of the list, and used entries are
    /// removed, until the list is empty. For example, 5 rewards and a prefab with 3 slots give one
    /// full row and one row holding 2. newDataList is the same list as dataList, so the event
    /// data's reward list is empty afterwards.
    /// </summary>
    void AddRankingReward(List<MUSelectPerformanceJWData.RewardData> dataList)
    {
        List<MUSelectPerformanceJWData.RewardData> newDataList = new List<MUSelectPerformanceJWData.RewardData>();
        newDataList = dataList;

        while(newDataList.Count != 0)
        {
            var rankingReward = Instantiate(_rewardPrefab, Vector3.zero, Quaternion.identity) as MURankingReward;

            var reward = rankingReward;

            foreach(var info in reward.rewardInfoList)
            {
                info.SetActive(true);
                info.rewardNameText = newDataList[0].name;
                info.rewardValueText = newDataList[0].num.ToString();
                info.SetIcon(newDataList[0].resourceId);
                newDataList.RemoveAt(0);

                // Stops once the last reward is placed. Later slots keep whatever state the prefab
                // gives them.
                if(newDataList.Count == 0)
                {
                    break;
                }
            }
            rankingReward.transform.SetParent(_viewContent.transform, false);
        }
    }

}
