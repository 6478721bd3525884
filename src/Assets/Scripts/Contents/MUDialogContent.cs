/*
 * Base for dialog contents: it keeps its size on its RectTransform and finds its dialog by
 * searching up its parents. It also offers empty virtual hooks that subclasses override to react
 * to the dialog.
 */
using UnityEngine;

/// <summary>
/// ダイアログの中身の基底。MUContentDialog などのコンテナに入れて表示する。
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MUDialogContent : UUMonoBehaviour {
	// 中身の最大サイズ(ダイアログの枠に収まる大きさ)
	static readonly Vector2 s_contentMaxSize = new Vector2(760.0f, 560.0f);

	//
	// ==============================
	// properties
	// ==============================
	public static Vector2 contentMaxSize {
		get { return s_contentMaxSize; }
	}

	/// <summary>
	/// Reads and writes sizeDelta, which matches the real size only when the anchors do not
	/// stretch.
	/// </summary>
	public Vector2 size {
		get { return GetComponent<RectTransform>().sizeDelta; }
		set { GetComponent<RectTransform>().sizeDelta = value; }
	}

	/// <summary>入っているダイアログ</summary>
	public MUContentDialog parentDialog {
		// Searched again on each access, so it follows the content into another dialog; it is null
		// outside any MUContentDialog.
		get { return GetComponentInParent<MUContentDialog>(); }
	}

	//
	// ==============================
	// ダイアログからの通知(派生クラス用)
	// ==============================
	public virtual void OnWillShow() {
	}

	public virtual void OnDidShow() {
	}

	public virtual void OnWillHide() {
	}

	public virtual void OnOk() {
	}

	public virtual void OnCancel() {
	}

	public virtual void UpdateShowAnimation(float value) {
	}

	public virtual void UpdateHideAnimation(float value) {
	}
}
