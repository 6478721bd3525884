/*
 * Holds one character's id and shows its sprite with an unread count on a badge. actorId is only
 * meaningful after Init, and image exposes the Image to callers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスト一覧(旧版)のトップに並ぶキャラ画像一人分(画像, 未読ストーリー数)
/// </summary>
public class MUCastListActorImageInfo : MonoBehaviour {

  [SerializeField]
  private Image _image;
  [SerializeField]
  private MUUIBadge _badge;

  private int _actorId;

  public int actorId {
    get { return _actorId; }
  }

  public Image image {
    get { return _image; }
  }

  public void Init(int actorId, Sprite sprite, int unread) {
    _actorId = actorId;
    _image.sprite = sprite;
    _badge.number = unread;
  }
}
