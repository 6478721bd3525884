/*
 * Draws one reward row from a RewardInfo: the icon from its resource id, the point threshold, the
 * count and the achieved mark. A RewardInfo is built from either a point reward or a donation
 * reward. Both go through one private constructor, which also passes the name to the base Info.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント報酬（pt 報酬、贈り物報酬）の一覧の一行。到達済みの報酬には印を出します
/// </summary>
public class MUSelectPerformanceRewardItemListView : MUUIListItemView
{
	[SerializeField]
	private MUItemIcon _itemIcon;

	[SerializeField]
	private Text _point;

	[SerializeField]
	private Text _num;

	[SerializeField]
	private GameObject _achieved;

	public class RewardInfo : MUUIListItemView.Info
	{
		private int _point;
		private string _name;
		private string _resourceId;
		private int _num;
		private bool _isAchieved;

		public RewardInfo(MUSelectPerformanceJWData.EventRewardData.EventPointRewardData data, bool isAchieved)
			: this(data.point, data.name, data.resourceId, data.num, isAchieved)
		{
		}

		public RewardInfo(MUSelectPerformanceJWData.EventDonationRewardDataInfo data, bool isAchieved)
			: this(data.point, data.name, data.resourceid, data.num, isAchieved)
		{
		}

		RewardInfo(int point, string name, string resourceId, int num, bool isAchieved) : base(name)
		{
			_point = point;
			_name = name;
			_resourceId = resourceId;
			_num = num;
			_isAchieved = isAchieved;
		}

		public int point { get { return _point; } }
		public string name { get { return _name; } }
		public string resourceId { get { return _resourceId; } }
		public int num { get { return _num; } }
		public bool isAchieved { get { return _isAchieved; } }
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// info must hold a RewardInfo; the cast gives null for any other Info type.
		var reward = info as RewardInfo;
		_itemIcon.SetItemIconForResourceID(reward.resourceId);
		// N0 adds digit grouping with no decimals in the current culture, so 12000 shows as
		// 12,000pt where commas group digits.
		_point.text = reward.point.ToString("N0") + "pt";
		// A count of 3 shows as ×3.
		_num.text = "×" + reward.num;
		_achieved.SetActive(reward.isAchieved);
	}
}
