/*
 * Shows a ranking position as a medal image for ranks 1 to 3, or as numeric text for any other
 * rank.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class MURankingRankObject : MonoBehaviour {
  [SerializeField]
  private Text _ranktext;
  [SerializeField]
  private Image _firstimage;
  [SerializeField]
  private Image _secondimage;
  [SerializeField]
  private Image _thirdimage;
  [SerializeField]
  private GameObject _ranktextobject;

  public void SetRank(int rank) {
    // Every indicator is hidden first, so a reused object never keeps the image or text from its
    // previous rank.
    this._ranktextobject.SetActive(false);
    this._firstimage.enabled = false;
    this._secondimage.enabled = false;
    this._thirdimage.enabled = false;
    switch(rank) {
      case 1:
        this._firstimage.enabled = true;
        break;
      case 2:
        this._secondimage.enabled = true;
        break;
      case 3:
        this._thirdimage.enabled = true;
        break;
      // Covers zero, negative and above-three values; for example, rank 7 shows the text "7".
      default:
        this._ranktextobject.SetActive(true);
        this._ranktext.text = rank.ToString();
        break;
    }
  }
}
