/*
 * Shows a text label above a progress bar with a percentage readout, sized to fit the text.
 * Setting text that ends in "..." strips the dots and redraws the label with 0 to 3 dots in turn.
 * Each FixedUpdate draws the bar and readout from the clamped progress value. SetContent stores
 * the maximum size that every later text change lays out against.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UU;

// 진행상태창
public class MUDCProgress : MUDialogContent {
	[SerializeField] private Text _label = null;
	[SerializeField] private Image _progressBarBase = null;
	[SerializeField] private Image _progressBar = null;
	[SerializeField] private Text _progressText = null;

	private Vector2 _maxSize;
	private UULoopHandle _dotUpdate;
	private float _progress;

	public static MUDCProgress GetContent() {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCProgress>("Dialog/MUDCProgress");
	}

	public string text {get{return _label.text;} set {SetText(value);}}
	public int textFontSize {get{return _label.fontSize;} set {_label.fontSize = value;}}
	/// <summary>
	/// Clamped to 0..1, so the bar never grows past its base.
	/// </summary>
	public float progress {get{return _progress;} set {_progress = Mathf.Clamp01(value);}}

	private static Func<string, string> GetDotFunc() {
		int dotCount = 0;
		float dotTime = Time.realtimeSinceStartup;
		return delegate(string txt) {
			// Dot count steps every half second of real time and wraps 3 back to 0.
			if(Time.realtimeSinceStartup - dotTime >= 0.5f) {
				dotTime = Time.realtimeSinceStartup;
				dotCount = (dotCount + 1) % 4;
			}
			for(int i=0 ; i<dotCount ; ++i)
				txt += ".";
			return txt;
		};
	}

	public void SetContent(string text_, Vector2? maxSize_ = null) {
		_progressBar.SetActive(false);
		// With no size given, the shared default content maximum is used.
		_maxSize = maxSize_ != null ? maxSize_.Value : MUDialogContent.contentMaxSize;
		SetText(text_);
	}

	void SetText(string text_) {
		// Stops the earlier dot animation so only one loop writes the label.
		UULoopHandle.Remove(ref _dotUpdate);
		_label.text = text_;

		UpdateLayout();

		// Plain "..." alone, with length 3, is not animated.
		if(text_.Length > 3 && text_.Substring(text_.Length-3, 3) == "...") {
			string baseText = text_.Substring(0, text_.Length-3);
			_label.alignment = TextAnchor.MiddleLeft;
			Func<string, string> dotFunc = GetDotFunc();
			_dotUpdate = UUExtEventDelegator.Loop(this, delegate {
				_label.text = dotFunc(baseText);
				return true;
			}, true);
		}
	}

	void UpdateLayout() {
		// 컨텐츠 크기 계산 (텍스트 + 진행상태바)
		Vector2 textSize = _label.CalcSetSize(_maxSize);
		Vector2 progressBarSize = _progressBarBase.rectTransform.sizeDelta;
		float margin = 20F;
		// Height is text + 40 + bar + 20 margin; width is the wider of text and bar.
		Vector2 contentSize = new Vector2(textSize.x > progressBarSize.x ? textSize.x : progressBarSize.x, textSize.y + 40F + progressBarSize.y + margin);

		// 텍스트 수직 정렬
		_label.SetLocalPositionY((contentSize.y - textSize.y) * 0.5F);
		// 진행상태바 수직 정렬
		_progressBarBase.SetLocalPositionY(progressBarSize.y * 0.5F - contentSize.y * 0.5F + margin);

		// 컨텐츠 크기 지정
		size = contentSize;
	}

	void FixedUpdate() {
		// 진행상태바, 텍스트
		if(_progress != 0F) {
			_progressBar.SetActive(true);
			// Width runs from 22 up to base width minus 18; a 440 base at 0.5 gives 22 + 0.5 * 400
			// = 222.
			_progressBar.rectTransform.SetWidth(22F + _progress * (_progressBarBase.rectTransform.sizeDelta.x - 18F - 22F));
		}
		else _progressBar.SetActive(false);

		_progressText.text = string.Format("{0}<size=30>%</size>", Mathf.RoundToInt(_progress * 100F));
	}
}
