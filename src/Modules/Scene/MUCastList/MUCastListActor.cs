/*
 * Records which character is current and shows or hides the character container, and wires one
 * handler to the voice button. currentId only reflects the last ShowActor call.
 */
using UnityEngine;
using System;

/// <summary>
/// キャスト一覧(旧版)のキャラ表示: 選ばれたキャラ(currentId)とボイスボタン
/// </summary>
public class MUCastListActor : MUBaseCanvas {

  [SerializeField]
  private GameObject _actorContainer;
  [SerializeField]
  private MUUIButton _voiceButton;

  private int _currentId;

  public int currentId {
    get { return _currentId; }
  }

  public void SetVoiceEvent(Action onPushVoice) {
    _voiceButton.onClick.RemoveAllListeners();
    // A null onPushVoice only fails when the button is clicked, because the lambda invokes it at
    // that moment.
    _voiceButton.onClick.AddListener(() => onPushVoice());
  }

  // isShow: このキャンバスでキャラを見せるか(選択画面では選択画面側が見せる)
  public void ShowActor(bool isShow, int actorId) {
    _currentId = actorId;
    _actorContainer.SetActive(isShow);
  }
}
