/*
 * Exposes a character panel's serialized widgets through read-only properties: the name, current
 * and max level, experience slider and the four point texts. Other code fills them in, and this
 * component sets no values itself.
 */
using UnityEngine;
using UnityEngine.UI;

// キャラクターのステータス表示 (名前, レベル, 経験値, 各ポイント).
public class MUUICharacterStatusInfo : MonoBehaviour {
	[SerializeField]
	private Text _charName;
	[SerializeField]
	private Text _currentLv;
	[SerializeField]
	private Text _maxLv;
	[SerializeField]
	private Slider _expSlider;
	[SerializeField]
	private Text _vocalPoint;
	[SerializeField]
	private Text _dancePoint;
	[SerializeField]
	private Text _visualPoint;
	[SerializeField]
	private Text _luckPoint;

	public Text charName{get{return this._charName;}}
	public Text currentLv{get{return this._currentLv;}}
	public Text maxLv{get{return this._maxLv;}}
	public Slider expSlider{get{return this._expSlider;}}
	public Text vocalPoint{get{return this._vocalPoint;}}
	public Text dancePoint{get{return this._dancePoint;}}
	public Text visualPoint{get{return this._visualPoint;}}
	public Text luckPoint{get{return this._luckPoint;}}
}
