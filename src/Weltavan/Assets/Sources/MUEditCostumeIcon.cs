/*
 * Extends the item icon with a selection marker and a set-bonus indicator. Showing the indicator
 * activates its canvas group and starts a repeating tween that drives the group's alpha through
 * SetValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUEditCostumeIcon : MUItemIcon {
	/// <summary>
	/// 選択中のイメージ
	/// </summary>
	[SerializeField]
	private Image _selectingImage;
	/// <summary>
	/// セットボーナス発生イメージ
	/// </summary>
	[SerializeField]
	private Image _setBonusImage;
	[SerializeField]
	private CanvasGroup _cg;
	/// <summary>
	/// 選択中のイメージが表示されているか
	/// </summary>
	public bool IsActiveSelectingImage {
		get {
			// IsActive is true only while the image is enabled and its GameObject is active in the
			// hierarchy, so this can be false even after SetSelectingImageEnable(true).
			return _selectingImage.IsActive();
		}
	}
	/// <summary>
	/// 選択中のイメージを表示
	/// </summary>
	public void SetSelectingImageEnable(bool active) {
		_selectingImage.enabled = active;
	}
	/// <summary>
	/// セットボーナス発生イメージを隠す
	/// </summary>
	public void HideSetBonus(){
		_cg.gameObject.SetActive (false);
	}
	/// <summary>
	/// セットボーナス発生イメージを表示
	/// </summary>
	public void ShowSetBonus(){
		_cg.gameObject.SetActive (true);
		// iTween calls SetValue by name each frame, easing from 0 to 1 over one second, and
		// pingPong then runs it back to 0, so the indicator keeps fading in and out.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad, "loopType", iTween.LoopType.pingPong, "onupdate", "SetValue"));
	}
	private void SetValue(float f){
		_cg.alpha = f;
	}
}
