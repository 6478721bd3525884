/*
 * Moves a stamp image by dragging and removes it on request. Each drag adds the pointer's delta to
 * the stamp's anchored position. The delete button passes this stamp's StampInfo to the scene's
 * DeleteStamp, and Delete destroys the stamp's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ギャラリーに貼ったスタンプ. ドラッグで動かし, 削除ボタンで外す.
/// </summary>
public class MUGalleryDragStamp : MonoBehaviour, IDragHandler
{
    [SerializeField] Image _image;

    StampInfo _info;

    public StampInfo info
    {
        get { return _info; }
    }

    public void Init(MUGalleryScene.GallerySceneData.StampData data)
    {
        // A new StampInfo is made on every Init, so each placed stamp has its own object
        // reference. DeleteStamp receives that reference.
        _info = new StampInfo();
        _info.displayname = data.displayName;
        _image.sprite = data.image;
    }

    public void OnDrag(PointerEventData eventData)
    {
        var rt = transform as RectTransform;
        // The pointer delta is added as it comes, with no clamping, so the stamp can be dragged
        // beyond its parent's bounds.
        rt.anchoredPosition += eventData.delta;
    }

    /// <summary>
    /// [EVENT] 削除ボタン
    /// </summary>
    public void OnPressDelete()
    {
        // Looks up the first MUGalleryScene in the loaded scenes on every press and hands it this
        // stamp's info rather than the component itself.
        FindObjectOfType<MUGalleryScene>().DeleteStamp(_info);
    }

    public void Delete()
    {
        Destroy(gameObject);
    }

    public class StampInfo
    {
        public string displayname;
    }
}
