/*
 * Refreshes the home screen's user status header: after the base update, it copies the locally
 * held user's name, rank and experience into the header's texts and experience bar.
 */
using UU;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MUHome上方に表示されるユーザのステータス一覧表示用UI。
/// </summary>
public class MUHomeUIUserStatus : MUUIUserStatus
{
	/// <summary>ユーザ名テキスト。</summary>
	[SerializeField] private Text _userNameText;
	/// <summary>ランクテキスト。</summary>
	[SerializeField] private Text _rankNumberText;
	/// <summary>経験値バー。</summary>
	[SerializeField] private MUUIExpBar _expBar;

	/// <summary>
	/// ステータス表示を更新する。
	/// </summary>
	public override void UpdateStatus()
	{
		base.UpdateStatus();
		
		var userData = MUGameManager.instance.ownUserData;
		// With no own user data held yet, only the base update runs and these fields keep their
		// previous values.
		if (userData != null)
		{
			_userNameText.text = userData.name;
			_rankNumberText.text = userData.rank.ToString();
			_expBar.SetExp(userData.exp, userData.nextExp);
		}
	}
}
