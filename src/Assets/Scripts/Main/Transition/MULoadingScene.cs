using UnityEngine;
using System;
using UnityEngine.UI;
using UU;

/// <summary>
/// シーン変更のローディング画面
/// </summary>
public class MULoadingScene : MonoBehaviour
{
	// 開始通知
	event System.Action onStart;

	/// <summary>
	/// プログレス（０〜１）
	/// </summary>
	public virtual float progress {
		// The base class ignores writes and always reads 1, so a loading screen without a bar
		// counts as finished.
		set { }
		get { return 1.0f; }
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public virtual void FadeIn() { }
	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="start">タイトル表示等、表示開始したタイミング</param>
	/// <param name="completion">画面遷移要求するタイミング</param>
	public virtual void FadeOut(Action start, Action completion) { }
	/// <summary>
	/// 遷移キャンセル
	/// </summary>
	public virtual void CancelTransition() { }

	protected virtual void Awake () {
		MUGameManager.instance.UpdateResolution (gameObject, true);
	}
	/// <summary>
	/// 初期化してフェードイン
	/// </summary>
	/// <param name="onStart">表示開始したタイミング等</param>
	/// <param name="nextSceneData">遷移先に渡すデータ</param>
	public virtual void InitAndFadeIn(Action onStart, object nextSceneData) {
		progress = 0.0f;
		// Handlers are added, not replaced. OnStart fires everything queued once and then clears
		// it, so a second call before OnStart fires both handlers.
		this.onStart += onStart;
		FadeIn();
	}

	/// <summary>
	/// 開始通知
	/// </summary>
	protected void OnStart() {
		if (onStart != null) {
			onStart();
			onStart = null;
		}
	}
}
