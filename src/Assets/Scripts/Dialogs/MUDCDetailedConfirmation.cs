/*
 * Dialog content that stacks a message, a top border, a detail text and a bottom border
 * vertically. SetContent fills both texts and calls UpdateLayout. UpdateLayout measures each text,
 * lays the stack out downward from 0, resizes its own RectTransform to fit, then shifts every item
 * up by half the height so that the stack is centred.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUDCDetailedConfirmation : MUDialogContent {
	//
	// ==============================
	// serialized
	// ==============================
	[SerializeField]
	Text _messageText;
	[SerializeField]
	Image _borderTop;
	[SerializeField]
	Text _detailText;
	[SerializeField]
	Image _borderBottom;


	//
	// ==============================
	// class method
	// ==============================
	public static MUDCDetailedConfirmation GetContent() {
		return InstantiateAndGetComponent<MUDCDetailedConfirmation>("Dialog/MUDCDetailedConfirmation");
	}

	//
	// ==============================
	// properties
	// ==============================
	public string messageText {
		get { return _messageText.text; }
		set { _messageText.text = value; }
	}

	//
	// ==============================
	// public methods
	// ==============================
	public void SetContent(string message_, string detail_, Vector2 maxSize_) {
		_messageText.text = message_;
		_detailText.text = detail_;

		UpdateLayout(maxSize_);
	}

	/// <summary>
	/// Trace with texts measuring 60 and 100 high: message centre -30, top border -100, detail
	/// centre -190, bottom border -280 and height 300; adding 150 gives 120, 50, -40 and -130.
	/// </summary>
	public void UpdateLayout(Vector2 maxSize_) {
		Vector3 v;

		var curretPositionY = 0.0f;
		// 配置位置
		var positionYs = new float[4];
		// 各ラベルのサイズは保存だけしておく
		v = _messageText.CalcSetSize(new Vector2(maxSize_.x, 140));
		positionYs[0] = curretPositionY - (v.y * 0.5f);
		curretPositionY -= v.y + 40;
		positionYs[1] = curretPositionY;
		curretPositionY -= 40;
		// The detail text gets the height left in maxSize_.y after the message block, minus 80.
		v = _detailText.CalcSetSize(new Vector2(maxSize_.x, maxSize_.y + curretPositionY - 80));
		positionYs[2] = curretPositionY - (v.y * 0.5f);
		curretPositionY -= v.y + 40;
		positionYs[3] = curretPositionY;
		var size = new Vector2(maxSize_.x, -curretPositionY + 20);

		// サイズ反映
		var rectTransform = GetComponent<RectTransform>();
		rectTransform.sizeDelta = size;
		// センタリング位置に調整
		for(var i = 0; i < positionYs.Length; ++i)
			positionYs[i] += size.y * 0.5f;
		// 各アイテムの位置調整
		this._messageText.rectTransform.SetLocalPositionY(positionYs[0]);
		this._borderTop.rectTransform.SetLocalPositionY(positionYs[1]);
		this._detailText.rectTransform.SetLocalPositionY(positionYs[2]);
		this._borderBottom.rectTransform.SetLocalPositionY(positionYs[3]);
	}
}
