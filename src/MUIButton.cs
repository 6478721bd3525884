/*
 * Describes a button without exposing the Unity Button itself: its id, enabled state and rect, its
 * press events, sound type and click event, plus a way to add a handler that runs on one click
 * only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// ボタンIFクラス
public interface MUIButton {
  string buttonId { get; } // ボタン名.
  bool buttonEnabled { get; set; } // ボタン有効設定.

  Rect buttonRect { get; } // ボタンRect.

  event UnityAction onPreClick; // クリック直前通知.
  event UnityAction onDown; // 押下.
  event UnityAction onUp; // 押上.

  MUButtonSoundType soundType { get; set; } // ボタン音.

  // buttonにアクセスしない形に
  Transform transform { get; }
  UnityEngine.RectTransform rectTransform { get; }
  UnityEngine.UI.Button.ButtonClickedEvent onClick { get; }

  /// <summary>
  /// 押下時一度だけ実行処理を追加する
  /// </summary>
  void AddOneTimeClickEvent(System.Action action);
}
