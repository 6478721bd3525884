/*
 * Reward dialog content showing a condition text plus an optional reward's icon, name and count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬ダイアログ
/// </summary>
public class MUDCReward : MUDialogContent
{
#region serialize
	[SerializeField] Text _condText;
	[SerializeField] Image _rewardIcon;
	[SerializeField] Text _rewardText;
	[SerializeField] Text _rewardNumText;
#endregion

#region public
	public static MUDCReward GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCReward>("Dialog/MUDCReward");
	}

	public void SetContent(string achiContent, MUGeneralItemData reward)
	{
		_condText.text = achiContent;

		// With a null reward only the condition text is set and the reward widgets keep their
		// prefab contents. A count of 3 shows as 3個.
		if(reward != null)
		{
			_rewardIcon.sprite = reward.sprite;
			_rewardText.text = reward.name;
			_rewardNumText.text = string.Format("{0}個", reward.num);
		}
	}
#endregion
}
