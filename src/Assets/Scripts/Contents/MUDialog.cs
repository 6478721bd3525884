/*
 * Base component for dialogs created from prefabs under Dialog/ in Resources. Each is parented to
 * a root from MUGameManager, or to a given root. s_dialogs lists live dialogs so that the only
 * option and HideDialogs can close others. Showing scales the panel from 0.8 to 1 and fades in the
 * panel and the background filter. Hiding runs back from the current values, then OnDidHide
 * destroys the object and runs _completion. _hide makes hiding start at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダイアログの基底。
/// プレハブ Dialog/(名前) をダイアログルートの下に作り、表示・非表示のアニメーションとボタンを扱う。
/// 閉じ終わると破棄して _completion を呼ぶ。
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MUDialog : UUMonoBehaviour {
	//
	// ==============================
	// ボタン情報
	// ==============================
	public class ButtonInfo {
		/// <summary>
		/// OnClickButton closes Ok buttons through PlayOkHide, and Cancel and Close through Hide.
		/// </summary>
		public enum Type {
			Ok,
			Cancel,
			Close,
		}

		private Type _type;
		private string _text;
		private MUDialogButton.ColorType _color;
		private Action _action;
		private bool _active = true;
		/// <summary>
		/// Set by Attach; until then SetActive only records the state.
		/// </summary>
		private MUDialogButton _button;

		public ButtonInfo(Type type, string text, MUDialogButton.ColorType color, Action action) {
			_type = type;
			_text = text;
			_color = color;
			_action = action;
		}

		public Type type { get { return _type; } }
		public string text { get { return _text; } }
		public MUDialogButton.ColorType color { get { return _color; } }
		public Action action { get { return _action; } }
		public bool active { get { return _active; } }

		/// <summary>ボタンの有効・無効。ボタンができる前に呼んでもよい。</summary>
		public void SetActive(bool active) {
			_active = active;
			if(_button != null) {
				_button.buttonActive = active;
			}
		}

		/// <summary>
		/// Applies the recorded state, so SetActive calls made before the button existed still take
		/// effect.
		/// </summary>
		internal void Attach(MUDialogButton button) {
			_button = button;
			button.buttonActive = _active;
		}
	}

	const string PrefabDirectory = "Dialog/";
	const float ShowTime = 0.25f;
	const float HideTime = 0.2f;
	/// <summary>
	/// The filter's full alpha; the filter's alpha is this value times the show or hide progress.
	/// </summary>
	const float FilterAlpha = 0.25f;
	/// <summary>
	/// Scale the panel grows from when shown and shrinks back to when hidden.
	/// </summary>
	const float ShowScale = 0.8f;

	// 表示中のダイアログ(作った順)
	static List<MUDialog> s_dialogs = new List<MUDialog>();

	[SerializeField]
	protected MUUIWidget _dialog;

	// 背面の操作を止めるフィルタ
	protected MUUIWidget _disableFilter;

	/// <summary>
	/// Taken and cleared by OnDidHide before it is called, so it runs at most once.
	/// </summary>
	protected Action _completion;
	/// <summary>
	/// Set when hiding starts; after that, further hides and button clicks are ignored.
	/// </summary>
	protected bool _hide;

	/// <summary>
	/// Set by LoadAndInstantiate together with _root; the only option matches on both, and
	/// HideDialogs spares system dialogs.
	/// </summary>
	private bool _systemDialog;
	private GameObject _root;

	//
	// ==============================
	// class method
	// ==============================
	public static GameObject dialogRoot {
		get { return GetRoot(false); }
	}

	// MUGameManager のダイアログルート(システムダイアログは別のルート)
	static GameObject GetRoot(bool systemDialog) {
		var manager = MUGameManager.instance;
		return systemDialog ? manager.systemDialogRoot : manager.dialogRoot;
	}

	/// <summary>
	/// ダイアログのプレハブを読んでルートの下に作る。
	/// only のときは同じルートにある他のダイアログ(システムダイアログかどうかも同じもの)を閉じる。
	/// </summary>
	public static T LoadAndInstantiate<T>(string prefab, bool systemDialog, bool only = false, GameObject root = null) where T : MUDialog {
		// A root passed by the caller wins; otherwise the kind of dialog chooses the manager's
		// root.
		if(root == null) {
			root = GetRoot(systemDialog);
		}
		if(only) {
			// Iterates a copy so changes to s_dialogs during Hide cannot break the loop. The new
			// dialog registers only later in its Awake, so it is not among those hidden.
			foreach(var other in s_dialogs.ToArray()) {
				// A custom root matches only dialogs created with that same root and the same
				// kind.
				if(other._root == root && other._systemDialog == systemDialog) {
					other.Hide();
				}
			}
		}
		// Null when the prefab is missing or lacks T; by then the other dialogs have already
		// started hiding.
		var dialog = UUMonoBehaviour.InstantiateAndGetComponent<T>(PrefabDirectory + prefab);
		if(dialog == null) {
			return null;
		}
		// Root stays null if the manager has none, and the dialog is then not parented.
		if(root != null) {
			dialog.transform.SetParent(root.transform, false);
		}
		dialog._systemDialog = systemDialog;
		dialog._root = root;
		return dialog;
	}

	/// <summary>システムダイアログ以外をすべて閉じる(画面遷移時)。</summary>
	public static void HideDialogs() {
		foreach(var dialog in s_dialogs.ToArray()) {
			if(!dialog._systemDialog) {
				dialog.Hide();
			}
		}
	}

	//
	// ==============================
	// properties
	// ==============================
	public bool isSystemDialog {
		get { return _systemDialog; }
	}

	protected virtual float dialogAlpha {
		// Subclasses can override this to fade something other than _dialog itself.
		get { return _dialog.alpha; }
		set { _dialog.alpha = value; }
	}

	//
	// ==============================
	// life cycle
	// ==============================
	protected virtual void Awake() {
		// Registered here and removed in OnDidHide or OnDestroy; a second Remove finds nothing and
		// does no harm.
		s_dialogs.Add(this);

		var filter = Resources.Load<GameObject>(PrefabDirectory + "MUDialogBGFilter");
		if(filter != null) {
			_disableFilter = this.AddChild<MUUIWidget>(filter);
			// Index 0 puts the filter first among the siblings, so it draws behind the dialog's
			// other children.
			_disableFilter.transform.SetSiblingIndex(0);
		}
	}

	protected virtual void OnDestroy() {
		s_dialogs.Remove(this);
	}

	//
	// ==============================
	// public method
	// ==============================
	/// <summary>OK で閉じる。</summary>
	public virtual void PlayOkHide() {
		PlayHide(true);
	}

	/// <summary>OK 以外(キャンセル・閉じる・呼び出し側の都合)で閉じる。</summary>
	public void Hide() {
		PlayHide(false);
	}

	//
	// ==============================
	// protected method
	// ==============================
	/// <summary>表示前の状態に戻す。</summary>
	protected void Reset() {
		// Returns to the hidden start state, so PlayShow grows from scale 0.8 and alpha 0; any
		// pending completion is dropped.
		_hide = false;
		_completion = null;
		_dialog.transform.localScale = Vector3.one * ShowScale;
		dialogAlpha = 0.0f;
		if(_disableFilter != null) {
			_disableFilter.alpha = 0.0f;
		}
	}

	/// <summary>ボタンに表示とクリック時の処理を割り当てる。</summary>
	protected void SetupButton(MUDialogButton button, ButtonInfo info) {
		// 文字で探せるように、ボタンの名前は文字にする
		button.name = info.text;
		button.text = info.text;
		button.colorType = info.color;
		info.Attach(button);
		// The listener captures info, so each click runs that button's action and then closes with
		// the matching hide.
		button.onClick.AddListener(() => OnClickButton(info));
	}

	protected virtual void PlayShow(Action completion = null) {
		var target = _dialog.transform;
		// At progress 0.5 the scale is 0.9, the panel alpha is 0.5, and the filter alpha is 0.125.
		StartCoroutine(Animate(ShowTime, value => {
			target.localScale = Vector3.one * Mathf.Lerp(ShowScale, 1.0f, value);
			dialogAlpha = value;
			if(_disableFilter != null) {
				_disableFilter.alpha = value * FilterAlpha;
			}
			UpdateShowAnimation(value);
		}, () => {
			OnDidShow();
			if(completion != null) {
				completion();
			}
		}));
	}

	// 表示アニメーションが終わった通知(派生クラス用)
	protected virtual void OnDidShow() {
	}

	// 閉じ始める通知(派生クラス用)
	protected virtual void OnWillHide(bool ok) {
	}

	protected virtual void OnDidHide() {
		s_dialogs.Remove(this);
		// Unity defers Destroy to the end of the frame, so the completion below runs while the
		// object still exists.
		Destroy(gameObject);
		var completion = _completion;
		_completion = null;
		if(completion != null) {
			completion();
		}
	}

	protected virtual void UpdateShowAnimation(float value) {
	}

	protected virtual void UpdateHideAnimation(float value) {
	}

	//
	// ==============================
	// private method
	// ==============================
	void OnClickButton(ButtonInfo info) {
		// Clicks during hiding are ignored, so a button's action cannot run again.
		if(_hide) {
			return;
		}
		if(info.action != null) {
			info.action();
		}
		if(info.type == ButtonInfo.Type.Ok) {
			PlayOkHide();
		}
		else {
			Hide();
		}
	}

	void PlayHide(bool ok) {
		if(_hide) {
			return;
		}
		_hide = true;

		// Runs before the first animation frame, with ok telling the OK close apart from the
		// others.
		OnWillHide(ok);

		var target = _dialog.transform;
		// Starts from the current alpha and scale, so a hide during showing shrinks from where the
		// panel is.
		var startAlpha = dialogAlpha;
		var startScale = target.localScale;
		StartCoroutine(Animate(HideTime, value => {
			target.localScale = Vector3.Lerp(startScale, Vector3.one * ShowScale, value);
			dialogAlpha = startAlpha * (1.0f - value);
			if(_disableFilter != null) {
				_disableFilter.alpha = (1.0f - value) * FilterAlpha;
			}
			// Subclasses get the remaining visibility, going from 1 to 0.
			UpdateHideAnimation(1.0f - value);
		}, OnDidHide));
	}

	static IEnumerator Animate(float time, Action<float> update, Action finished) {
		var elapsed = 0.0f;
		// The start state is applied before the first yield, so it shows in the frame the
		// coroutine starts.
		update(0.0f);
		while(elapsed < time) {
			yield return null;
			elapsed += Time.deltaTime;
			// The clamp makes the last value exactly 1; with time 0.25 and frames of 0.1, the
			// values are 0.4, 0.8, 1.
			update(Mathf.Clamp01(elapsed / time));
		}
		// Runs in the frame that reaches time, right after the final update.
		finished();
	}
}
