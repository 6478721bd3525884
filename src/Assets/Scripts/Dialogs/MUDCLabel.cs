/*
 * Dialog content that shows a single text label. SetContent sets the text, and UpdateLayout then
 * sizes the content to the measured label.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUDCLabel : MUDialogContent {
	[SerializeField]
	private Text _label = null;

	//
	// ==============================
	// class method
	// ==============================
	public static MUDCLabel GetContent() {
		return InstantiateAndGetComponent<MUDCLabel>("Dialog/MUDCLabel");
	}

	//
	// ==============================
	// properties
	// ==============================
	public string text {
		get {
			return _label.text;
		}
		set {
			_label.text = value;
		}
	}
	public int textFontSize {
		get {
			return _label.fontSize;
		}
		set {
			_label.fontSize = value;
		}
	}

	//
	// ==============================
	// public methods
	// ==============================
	public void SetContent(string text_, Vector2? maxSize_ = null) {
		_label.text = text_;

		UpdateLayout(maxSize_);
	}

	/// <summary>
	/// Measures the label within maxSize_, or within contentMaxSize when maxSize_ is null. It keeps
	/// a minimum height of 80, so a label 30 high yields 80, and stores the result as the content
	/// size.
	/// </summary>
	public void UpdateLayout(Vector2? maxSize_ = null) {
		var maxSize = maxSize_ ?? contentMaxSize;
		var size = _label.CalcSetSize(maxSize);
		if(size.y < 80.0f) {
			size.y = 80.0f;
		}
		this.size = size;
	}
}
