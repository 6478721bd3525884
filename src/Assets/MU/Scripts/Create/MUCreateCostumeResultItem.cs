/*
 * Results canvas shown after a creation performance. ShowType picks the costume or act panel, and
 * the buttons read that choice back. Repeat raises CreateCostume or CreateAct for the manager to
 * handle. Detail opens the matching detail panel and reports through ShowDetailCharacter whether
 * the costume detail is up. Return to top goes through the manager's static switch request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCreateCostumeResultItem : MUBaseCanvas {

	[System.Serializable]
	public class ShowCostumeStatus{
		[SerializeField]
		private MUUICharacterStatusInfo _status;
		[SerializeField]
		private Text _gradeText;
		[SerializeField]
		private MUUICharacterSkillInfo _skill;

		public MUUICharacterStatusInfo status{get{return this._status;}}
		public Text gradeText{get{return this._gradeText;}}
		public MUUICharacterSkillInfo skill{get{return this._skill;}}



	}

	[SerializeField]
	private GameObject _costume;
	[SerializeField]
	private GameObject _act;

	[SerializeField]
	private GameObject _costumeDetail;
	[SerializeField]
	private GameObject _actDetail;

	[SerializeField]
	private Image _favoritebutton;

	[SerializeField]
	private Sprite _favoriteOn;
	[SerializeField]
	private Sprite _favoriteOff;

	[SerializeField]
	private ShowCostumeStatus _showCostumeStatus;

	public event System.Action CreateCostume;
	public event System.Action CreateAct;

	public event System.Action<bool> ShowDetailCharacter;


	#region Action

	private void Start(){
		this.CreateStatusValue ();

	}

	// デバッグデータ
	private void CreateStatusValue(){
		// Integer Random.Range excludes its upper bound, so level is 0 to 19, grade 0 to 4 and
		// each point bonus 0 to 998. The slider value is 0 to 1 inclusive.
		this._showCostumeStatus.status.charName.text = "サーカススタイル";
		this._showCostumeStatus.status.currentLv.text = Random.Range (0, 20).ToString ();
		this._showCostumeStatus.status.maxLv.text = "20";
		this._showCostumeStatus.status.expSlider.value = Random.Range (0.0f, 1.0f);
		this._showCostumeStatus.gradeText.text = Random.Range (0, 5).ToString () + "/5";
		this._showCostumeStatus.status.vocalPoint.text = "+" + Random.Range (0, 999).ToString ();
		this._showCostumeStatus.status.dancePoint.text = "+" + Random.Range (0, 999).ToString ();
		this._showCostumeStatus.status.visualPoint.text = "+" + Random.Range (0, 999).ToString ();
		this._showCostumeStatus.status.luckPoint.text = "+" + Random.Range (0, 999).ToString ();

	}


	#endregion


	#region function

	public void ShowType(string type){
		// Any string other than "costume" or "act" hides both panels.
		_costume.SetActive (type == "costume" ? true : false);
		_act.SetActive (type=="act" ? true: false);
	}
	#endregion
	#region Button Action

	public void OnPushFavoriteButton(){
		// Toggles by sprite name, so any sprite whose name differs from _favoriteOn's switches to
		// on.
		_favoritebutton.sprite = (_favoritebutton.sprite.name == _favoriteOn.name) ? _favoriteOff : _favoriteOn;	
	}


	// たいとるボタン
	public void OnPushReturnTop(){
		MUCreateCostumeManager.ChangeCanvasAction (MUCreateCostume_CHANGE_CANVAS.TOP_MENU);
	}

	// もう一度作成
	public void OnPushRepeatButton(){
		// The costume panel being active is the only test. In every other state, including neither
		// panel shown, the act event is raised.
		if (_costume.activeSelf) {
			this.CreateCostume ();
		} else {
			this.CreateAct ();
		}
	}

	// 詳細ボタン
	public void OnPushDetailButton(){
		_costumeDetail.SetActive (_costume.activeSelf);
		_actDetail.SetActive (_act.activeSelf);
		// Passes true only when the costume detail is open; the manager forwards this to the
		// character canvas.
		this.ShowDetailCharacter (_costumeDetail.activeSelf);

	} 

	// 詳細閉じるボタンボタン
	public void OnPushDetailCloseButton(){
		_costumeDetail.SetActive (false);
		_actDetail.SetActive (false);
		this.ShowDetailCharacter (_costumeDetail.activeSelf);

	}

	#endregion

}
