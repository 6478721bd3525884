/*
 * List item view for a mission reward row. RewardInfo extends the base Info, which receives the
 * condition text, with a reward icon and reward text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楽曲マイソロジー報酬表示用のアイテムビュー
/// </summary>
public class MUDCSongMissionRewardItemView : MUUIListItemView
{
#region serialize
	[SerializeField] Image _rewardIcon;
	[SerializeField] Text _rewardText;
#endregion

#region public
	public class RewardInfo : Info
	{
		Sprite _rewardIcon;
		string _rewardText;

		public RewardInfo(string conditionText_, Sprite rewardIcon_, string rewardText_) : base(conditionText_)
		{
			_rewardIcon = rewardIcon_;
			_rewardText = rewardText_;
		}

		public Sprite rewardIcon { get { return _rewardIcon; } }
		public string rewardText { get { return _rewardText; } }
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// The item's info is expected to be a RewardInfo, as MUDCSongMissionRewards creates; its
		// text and sprite are copied into the row.
		var rewardInfo = this.info as RewardInfo;

		_rewardText.text = rewardInfo.rewardText;
		_rewardIcon.sprite = rewardInfo.rewardIcon;
	}
#endregion
}
