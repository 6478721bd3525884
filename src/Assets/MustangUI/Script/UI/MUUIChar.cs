/*
 * Shows one character through a Text and a ContentSizeFitter that Awake creates, sized to its
 * preferred size; setting character forces both layout passes at once so the size updates
 * immediately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUUIChar : MonoBehaviour {
	Text		_text;
	ContentSizeFitter _csf;

	public RectTransform rectTransform { get { return _text.rectTransform; } }
	public char character {
		get {
			// An empty text reads as the null character.
			return _text.text.Length > 0 ? _text.text[0] : '\0';
		}
		set {
			_text.text = Convert.ToString(value);
			_csf.SetLayoutHorizontal();
			_csf.SetLayoutVertical();
		}
	}
	public Font font {
		get {
			return _text.font;
		}
		set {
			_text.font = value;
		}
	}
	public int fontSize {
		get {
			return _text.fontSize;
		}
		set {
			_text.fontSize = value;
		}
	}

	void Awake() {
		_text = gameObject.AddComponent<Text>();
		_text.raycastTarget = false;
		_csf = gameObject.AddComponent<ContentSizeFitter>();
		_csf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
		_csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
	}
}
