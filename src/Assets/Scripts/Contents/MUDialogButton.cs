/*
 * Wraps the MUUIButton on the same GameObject for dialog use: the label text drives the button
 * width, and a color type plus an active flag drive the tint of the button image. Setting text, or
 * turning adjustSizeX on, recomputes the width from the label's preferred width. Setting colorType
 * or buttonActive repaints the image, and the inactive state takes priority over the color type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログのボタン(プレハブ Dialog/MUDialogButton)。ボタン本体は同じ GameObject の MUUIButton。
/// </summary>
[RequireComponent(typeof(MUUIButton))]
public class MUDialogButton : MonoBehaviour {
	public enum ColorType {
		None,
		Green,
		Red,
		White,
		Yellow,
	}

	/// <summary>
	/// Width added around the label text; with MinWidth, a label whose preferred width is 100 gives
	/// 180, which is raised to 200, while 150 gives 230.
	/// </summary>
	const float TextMargin = 80.0f;
	const float MinWidth = 200.0f;

	[SerializeField]
	Text _label = null;

	bool _adjustSizeX = true;
	bool _buttonActive = true;
	ColorType _colorType;

	//
	// ==============================
	// properties
	// ==============================
	RectTransform rectTransform {
		// Looked up on every access rather than cached.
		get { return GetComponent<RectTransform>(); }
	}

	MUUIButton button {
		get { return GetComponent<MUUIButton>(); }
	}

	public Button.ButtonClickedEvent onClick {
		get { return button.onClick; }
	}

	public string text {
		get { return _label.text; }
		set {
			_label.text = value;
			if(_adjustSizeX) {
				AdjustWidth();
			}
		}
	}

	public float width {
		get { return rectTransform.sizeDelta.x; }
		set { rectTransform.SetWidth(value); }
	}

	public float height {
		get { return rectTransform.sizeDelta.y; }
		set { rectTransform.SetHeight(value); }
	}

	/// <summary>文字に合わせて幅を変えるか</summary>
	public bool adjustSizeX {
		get { return _adjustSizeX; }
		set {
			_adjustSizeX = value;
			if(_adjustSizeX) {
				AdjustWidth();
			}
		}
	}

	/// <summary>ボタン名(ナビゲーションが MUUIButton.GetButton で探す)</summary>
	public string buttonId {
		get { return button.buttonId; }
		set { button.buttonId = value; }
	}

	public ColorType colorType {
		get { return _colorType; }
		set {
			_colorType = value;
			UpdateColor();
		}
	}

	/// <summary>無効にすると灰色になり押せない</summary>
	public bool buttonActive {
		get { return _buttonActive; }
		set {
			_buttonActive = value;
			// Changes interactable and the tint together; buttonInteractable below changes only
			// interactable and leaves _buttonActive and the tint as they were.
			button.interactable = value;
			UpdateColor();
		}
	}

	public bool buttonInteractable {
		get { return button.interactable; }
		set { button.interactable = value; }
	}

	//
	// ==============================
	// private method
	// ==============================
	void AdjustWidth() {
		var textWidth = _label.preferredWidth + TextMargin;
		width = textWidth > MinWidth ? textWidth : MinWidth;
	}

	void UpdateColor() {
		var image = button.image;
		// Gray while inactive whatever _colorType holds; the stored color type is kept, so
		// reactivating restores that color.
		if(!_buttonActive) {
			image.color = Color.gray;
			return;
		}
		switch(_colorType) {
		case ColorType.Green: image.color = new Color(0.45f, 0.8f, 0.3f); break;
		case ColorType.Red: image.color = new Color(0.9f, 0.3f, 0.35f); break;
		case ColorType.Yellow: image.color = new Color(1.0f, 0.75f, 0.15f); break;
		// None and White both land here.
		default: image.color = Color.white; break;
		}
	}
}
