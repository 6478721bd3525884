/*
 * Shows a tutorial as a horizontal strip of slide images inside a dialog and pages through it one
 * slide at a time. ShowWithButton stores the slide list and has Init build the strip, then Show
 * lays out the bottom buttons and plays the show animation. The arrow handlers, the coMove
 * coroutine and ArrowEnable share _index, _isWork and _isEnd. The bottom button container stays
 * hidden until the last slide is reached. Slide textures should be loaded through
 * AddResourcesRequests before ShowWithButton, because Init copies each texture into its image
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

public class MUTutorialSlideDialog : MUDialog 
{
	[System.Serializable]
	public class SlideInfo
	{
		[SerializeField]
		string _name;
		public string name { get { return _name;} }

		Texture _texture;
		public Texture texture { get { return _texture;}}

		Vector3 _pos;
		public Vector3 pos { get { return _pos;}set{_pos=value;}}

		public void SetName(string path)
		{
			_name = path;
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests)
		{
			// Loads from under the "tutorial" folder. The callback fills _texture only when the
			// request completes, so texture stays null until then.
			requests.Add(new UUResources.Request<Texture>(System.IO.Path.Combine("tutorial", _name), (result) => {
				_texture = result.asset;
			}));
		}

		public void AddResourcesRequests(List<UUResources.IRequest> requests, bool isCDN)
		{
			// Uses _name as the full path with no folder prefix. isCDN only selects this overload
			// and is never read.
			requests.Add(new UUResources.Request<Texture>(_name, (result) => {
				_texture = result.asset;
			}));
		}
	}

	[SerializeField]
	private RectTransform _buttonContainer;
	[SerializeField]
	private GameObject _imageContainer;
	[SerializeField]
	private GameObject _imagePrefab;

	[SerializeField]
	private Image _NextArrow;
	[SerializeField]
	private Image _PrevArrow;

	[SerializeField]
	private Text _currentPauge;
	[SerializeField]
	private Text _summary;

	[SerializeField]
	MUUIButton _nextButton;


	private MUDialogButton[] _buttons;


	List<SlideInfo> _infoList;//画像情報


	int _index = 0;//今どの画像を表示しているか　0始まり

	bool _isEnd = false;//最後の画像か

	IEnumerator _co;

	bool _isWork = false;//アニメーション中か

	// ダイアログ終了後の遷移・報酬などに依存しない表示
	public static MUTutorialSlideDialog GetContentDialog(bool systemDialog = false, bool only = true)
	{
		MUTutorialSlideDialog dialog = MUDialog.LoadAndInstantiate<MUTutorialSlideDialog>("MUTutorialSlideDialog", systemDialog, only);
		return dialog;
	}

	//指定された画像リストを与えて各パネルを作る
	public void ShowWithButton(List<SlideInfo> infoList, System.Action finishPlayShowAction = null, System.Action changeAction = null, string changeText = null, System.Action closeAction = null, string closeText = null, System.Action completion = null)
	{
		SetupDialog(infoList);
		
		MUDialog.ButtonInfo changeButtonInfo = new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, changeText != null ? changeText : "閉じる", MUDialogButton.ColorType.Yellow, changeAction);
		MUDialog.ButtonInfo[] buttonInfos = {changeButtonInfo};

		Show(buttonInfos, completion);
	}

	void SetupDialog(List<SlideInfo> infoList)
	{
		_infoList = infoList;
		Init();
	}

	void Init()
	{
		//始めに左端から1378間隔に並べる
		_index = 0;
		// With a single slide, index 0 is already the last one, so _isEnd starts true and the
		// button container is shown at the end of Init.
		_isEnd = _index == _infoList.Count - 1 ? true : false;

		_buttonContainer.SetActive(false);

		//一度全画像を左から整列させる
		for (int i = 0; i < _infoList.Count; i++) {

			MUTutorialSlideImage imageComponent;

			// Example: slide 2 gets pos (-2756,0,0) and its image sits at +2756. Tweening the
			// container to pos therefore brings that slide to the center.
			_infoList[i].pos = Vector3.left * 1378 * i;

			//指定したprefabにて子オブジェクトとして追加
			imageComponent = UUExt.AddChild<MUTutorialSlideImage>(_imageContainer.transform,_imagePrefab);

			//UIImageにてロードした画像を代入
			imageComponent.texture = _infoList[i].texture;


			//配置はローカルからみたInfoのposを反転したものにして表示位置を調整
			imageComponent.transform.localPosition = _infoList[i].pos * -1;

			// Every image raises the same handlers, so any slide can page the whole strip.
			imageComponent.onNext +=OnPushNextArrow;
			imageComponent.onPrev +=OnPushPrevArrow;
		}


		ArrowEnable();

		if (_isEnd) {
			_buttonContainer.SetActive(_isEnd);
		}

		return;

	}

	public void OnPushNextArrow()
	{
		// The _isWork guard allows only one move at a time, and the index check stops paging past
		// the last slide.
		if (_isWork || _index == _infoList.Count-1)
			//アニメーション中か、もう最後だったら抜ける
			return;

		if (_co != null) {
			StopCoroutine(_co);
		}
		_co = null;
		// The pre-increment changes _index before the target pos is read, so the tween goes to the
		// new slide.
		_co = coMove(_infoList[++_index].pos);
		StartCoroutine(_co);

	}

	public void OnPushPrevArrow()
	{
		if (_isWork || _index == 0)
			//アニメーション中か、もう最初だったら抜ける
			return;

		// Leaving the last slide hides the end buttons at once and restores the next button,
		// before the move finishes.
		_buttonContainer.SetActive(false);
		_nextButton.SetActive(true);

		if (_co != null) {
			StopCoroutine(_co);
		}
		_co = null;
		_co = coMove(_infoList[--_index].pos);
		StartCoroutine(_co);
	}


	//目的位置までスムーズに移動するコルーチン
	IEnumerator coMove(Vector3 toPos)
	{

		_isWork = true;

		// The tween lasts 0.2 s, the same as the wait below, so the arrows update only after the
		// container has arrived.
		uTweenPosition.Begin(_imageContainer,_imageContainer.transform.localPosition,toPos,0.2f,0f).easeType = uTools.EaseType.easeOutExpo;


		yield return new WaitForSeconds(0.2f);

		ArrowEnable();

		_isWork = false;
		


		// ArrowEnable has just recomputed _isEnd from the new _index.
		if (_isEnd) {
			_buttonContainer.SetActive(true);
			_nextButton.SetActive(false);

		}


	}


	//左右矢印の表示・非表示
	void ArrowEnable()
	{
		_NextArrow.enabled = true;
		_PrevArrow.enabled = true;

		_nextButton.SetActive(true);
		// _isEnd is reset here and set again only when _index is on the last slide.
		_isEnd = false;

		if (_index == _infoList.Count-1) {
			_NextArrow.enabled = false;
			_nextButton.SetActive(false);
			_isEnd = true;

		}

		if (_index == 0) {
			_PrevArrow.enabled = false;
		}

		UpdatePauge ();
	}

	void UpdatePauge()
	{
		// Example: index 0 of 5 slides shows "1/5".
		_currentPauge.text = (_index + 1).ToString() + "/" + _infoList.Count.ToString();
	}


	//仕様に合わせてオーバーライド　ほぼ移植
	public void Show(MUDialog.ButtonInfo[] buttonInfos, System.Action completion)
	{

		Reset();

		_completion = completion;

		int buttonIndex = 0;

		bool isSetClose = false;

		if (buttonInfos != null)
		{
			// Sized for every info. Close entries create no button, so Resize later shrinks the
			// array to the buttons actually made.
			_buttons = new MUDialogButton[buttonInfos.Length];

			foreach (var x in buttonInfos)
			{
				switch (x.type)
				{
				case ButtonInfo.Type.Close:
					isSetClose = true;
					break;
				default:
					MUDialogButton button = UUExt.AddChild<MUDialogButton>(_buttonContainer, "Dialog/MUDialogButton");
					_buttons[buttonIndex] = button;
					buttonIndex++;
					SetupButton(button, x);
					// Ids count from 1 in creation order.
					button.buttonId = isSystemDialog ? System.String.Empty : "dialogButton" + buttonIndex;

					if (x.type == ButtonInfo.Type.Cancel)
						isSetClose = true;
					break;
				}
			}

			System.Array.Resize(ref _buttons, buttonIndex);

			//横幅計算
			const float spacing = 75;
			// Example: two buttons of widths 200 and 300 give virWidth 75+500=575. Left starts at
			// -287.5, and the centers land at -187.5 and 137.5, which keeps the row symmetric
			// about 0.
			float virWidth = (_buttons.Length - 1) * spacing;
			foreach (var b in _buttons)
			{
				virWidth += b.width;
			}

			float buttonLeft = -virWidth * 0.5f;
			foreach (var b in _buttons)
			{
				float w2 = b.width * 0.5f;
				buttonLeft += w2;
				
				b.transform.localPosition = new Vector3(buttonLeft, 0f);
				b.height = 112;
				buttonLeft += (w2 + spacing);
			}

			UUExt.SetWidth(_buttonContainer, virWidth);
		}

		PlayShow(null);
	}
}
