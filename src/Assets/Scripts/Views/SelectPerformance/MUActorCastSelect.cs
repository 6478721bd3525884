/*
 * Shows or hides the cast buttons and records which cast was pressed last; GetAppearance returns
 * that cast's first appearance from the player's own data. Button i stands for cast id i + 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パフォーマー選択ダイアログを出している間、画面に並べるキャスト（1～8）。押したキャストを選びます
/// </summary>
public class MUActorCastSelect : MonoBehaviour
{
	// キャストID 1～8 の順
	[SerializeField]
	private List<MUUIButton> _actorButtons = null;

	private int _selectedId = 0;
	private bool _isListening = false;

	/// <summary>
	/// isDraw：表示する、disableIds：選べないキャスト、selectedId：選んでおくキャスト
	/// </summary>
	public void SetDrawMode(bool isDraw, List<int> disableIds = null, int selectedId = 0)
	{
		gameObject.SetActive(isDraw);
		if (!isDraw) {
			return;
		}
		// Listeners are added only once, so repeated SetDrawMode calls do not stack them.
		if (!_isListening) {
			_isListening = true;
			for (int i = 0; i < _actorButtons.Count; ++i) {
				// Copied into a local so each listener keeps its own id instead of sharing the
				// loop variable.
				int id = i + 1;
				_actorButtons[i].onClick.AddListener(() => _selectedId = id);
			}
		}
		_selectedId = selectedId;
		for (int i = 0; i < _actorButtons.Count; ++i) {
			_actorButtons[i].interactable = disableIds == null || !disableIds.Contains(i + 1);
		}
	}

	/// <summary>
	/// 選んだキャストの今の見た目
	/// </summary>
	public MUActorAppearance GetAppearance()
	{
		var own = MUGameManager.instance.ownUserData;
		return own.GetActorData((MUChara.ID)_selectedId).GetActorAppearances(own.costumes)[0];
	}
}
