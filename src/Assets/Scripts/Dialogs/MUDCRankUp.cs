/*
 * Rank-up dialog content: GetContent instantiates the prefab and SetContent shows the old and new
 * rank, e.g. 4 and 5 render as "4 → 5".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランクアップダイアログ
/// </summary>
public class MUDCRankUp : MUDialogContent
{
#region serialize
	[SerializeField] Text _rankText;
#endregion

#region public
	public static MUDCRankUp GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCRankUp>("Dialog/MUDCRankUp");
	}

	public void SetContent(int rank, int newRank)
	{
		_rankText.text = string.Format("{0} → {1}", rank, newRank);
	}
#endregion
}
