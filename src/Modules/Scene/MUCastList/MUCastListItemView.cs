using UnityEngine;

/// <summary>
/// キャスト一覧(旧版)のキャスト選択ボタン: 押されると MUCastListManager.OnPushCastSelect に自分を渡す
/// </summary>
public class MUCastListItemView : MonoBehaviour {

  [SerializeField]
  private int _actorId;

  public int actorId {
    get { return _actorId; }
  }
}
