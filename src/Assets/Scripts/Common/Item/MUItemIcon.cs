/*
 * Drives one item icon in the UI: a main sprite, a selection-effect overlay, a numeric text label
 * and a row of star objects. Sprites come either synchronously from Resources or through request
 * lists that RequestGroup loads as a batch. While a batch runs, LoadImage shows a loading image
 * after a short delay, spins it, and fades it out when the group finishes. SetImage is where every
 * sprite gets applied, so both loading paths share its enable and fade-in rules. Star grid and
 * label layout are sized from the icon's own RectTransform, and each runs once, guarded by its
 * auto-layout flag.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UU;
using static UUResources;
using UnityEngine.UI;

/// <summary>
/// Mu item icon.
/// </summary>
public class MUItemIcon : MonoBehaviour
{
    /// <summary>
    /// Divisors applied to the icon's size. SetTextLayout reads fontsize_coefficient. SetStarLayout
    /// divides by the same 4.2 value, written inline.
    /// </summary>
    private const float starsize_coefficient = 4.2f;
    private const float fontsize_coefficient = 7.5f;

    /// <summary>
    /// The loading image.
    /// </summary>
    [SerializeField] UUAlphaAnimation _loadingImage;

    [SerializeField] private Image _mainimage;          // アイコンメイン画像
    [SerializeField] private Image _selecteffectimage;  // 選択時エフェクト
    [SerializeField] private Text _value;               // 数値表示
    [SerializeField] private MUUIButton _button;              // ボタンの当たり判定

    // 全星格納箱
    [SerializeField]
    private GameObject[] _stars;

    /// <summary>
    /// When left unassigned, SetStarLayout fills this from the parent of the first star the first
    /// time it runs.
    /// </summary>
    [SerializeField]
    private GridLayoutGroup _stargrid;

    /// <summary>
    /// Chooses the corner, pivot and text alignment that SetTextLayout gives the value label. None
    /// leaves the label's layout exactly as authored.
    /// </summary>
    [SerializeField]
    private TextSetting _textsetting;

    // 自動設定ON/OFF
    [SerializeField]
    private bool _isAutoLayOutStar = true;

    /// <summary>
    /// Cleared after SetTextLayout runs once. Later SetValue calls keep the first computed size and
    /// anchor, even if the icon's RectTransform changes afterwards.
    /// </summary>
    [SerializeField]
    private bool _isAutoLayOutText = true;

    public enum TextSetting
    {
        None, TopLeft_LeftAlignment, TopRight_RightAlignment, BottomLeft_LeftAlignment, BottomRight_RightAlignment
    }



    public MUUIButton button { get { return _button; } }

    /// 外見画像の幅取得
    float mainImageWidth { get { return base.gameObject.GetComponent<RectTransform>().sizeDelta.x; } }

    /// 外見画像の高さ取得
    float mainImageHeight { get { return base.gameObject.GetComponent<RectTransform>().sizeDelta.y; } }


    /// メイン画像取得と設定
    public Sprite mainImage {
        get { return _mainimage.sprite; }
        // Goes through SetImage, so assigning null hides the main image instead of showing an
        // empty white rectangle.
        set { SetImage(_mainimage, value); }
    }

    /// 選択時エフェクト画像 取得と設定
    public Sprite selecteffectimage {
        get { return _selecteffectimage.sprite; }
        // SetImage always disables the selection-effect image and returns early. So this setter
        // only hides the effect and leaves its stored sprite unchanged.
        set { SetImage(_selecteffectimage, value); }
    }

    /// 表示数値 取得と設定
    public string value
    {
        get { return _value.text; }
        set{ SetValue(value);}
    }

    /// <summary>表示数値を設定する</summary>
    /// <param name="val">表示数値</param>
    public void SetValue(string val) {
        // Layout is applied before the text is set, so the first value shown already uses the
        // computed font size and corner anchor.
        SetTextLayout();
        _value.text = val;
    }
    
    /// <summary>
    /// エフェクト画像の有効性を設定する。
    /// </summary>
    /// <param name='isEnable'>A の場合、 <c>true</c> 有効 <c>false</c> 無効。</param>
    public void SetEffectImageEnable(bool isEnable) {
        _selecteffectimage.enabled = isEnable;
    }

    /// <summary>
    /// メイン画像を設定する
    /// </summary>
    /// <param name="resourceid">表示したい画像ファイルの名前</param>
    public void SetMainImageForResourceID(string resourceid) {
        // Loads synchronously from Resources under the icon folder. A missing asset yields null,
        // which SetImage turns into a hidden main image.
        mainImage = Resources.Load<Sprite>("icon/" + resourceid);
    }
    
    /// <summary>
    /// 外見IDによって表示するアイコン画像を変更する
    /// （非推奨）
    /// </summary>
    /// <param name="appearanceid">Appearanceid. 外見ID</param>
    public void SetCostumeIconForAppearanceID(ulong appearanceid)
    {
        // Clearing first hides the previous icon while the new one loads. It also leaves the image
        // disabled with no sprite, which is the state SetImage needs before it will fade the
        // result in.
        mainImage = null;
        var requests = new List<IRequest>();
        // A 1/30 s threshold: a load that completes within about one 30 fps frame appears at once,
        // and a slower one fades in.
        AddResourcesRequestsForAppearanceID(requests, appearanceid, 1.0f / 30.0f);
        LoadImage(requests);
    }

    /// <summary>
    /// 外見IDから衣装アイコン画像を取得するリクエストを作成し、指定のリクエストリストに追加
    /// 呼ばれた回数分だけデータを読み込みに行くので注意（同一の外見IDを渡しても複数回読み込むことあり）
    /// </summary>
    /// <param name="requests">リクエストの追加先リスト</param>
    /// <param name="appearanceid">外見ID</param>
    /// <param name="animationElapsedTime">アニメーションが実行される時間</param>
    public void AddResourcesRequestsForAppearanceID(List<IRequest> requests, ulong appearanceid, float animationElapsedTime = 0.0f)
    {
        AddResourcesRequests(requests, GetCostumeResourceid(appearanceid), animationElapsedTime);
    }
    
    /// <summary>
    /// 指定したリソースのアイコン画像リクエストを指定のリクエストリストに追加
    /// </summary>
    /// <param name="requests">リクエストの追加先リスト</param>
    /// <param name="resouceId">リソースID</param>
    /// <param name="animationElapsedTime">アニメーションが実行される時間</param>
    public void AddResourcesRequests(List<IRequest> requests, string resouceId, float animationElapsedTime = 0.0f)
    {
        // Captured when the request is created, so the measured delay covers everything up to the
        // callback, including time waiting in the group.
        var startTime = Time.realtimeSinceStartup;
        requests.Add(new Request<Texture2D>(Path.Combine("icon", resouceId),
                                            (result) =>
                                                {
                                                    if (result.code == CommonResult.Success)
                                                    {
                                                        var delta = Time.realtimeSinceStartup - startTime;
                                                        // Fades only when the threshold is positive and was
                                                        // exceeded. With 1/30 s (about 0.033 s), a load
                                                        // taking 0.1 s fades in and one taking 0.01 s
                                                        // appears at once. The default threshold of 0 never
                                                        // fades.
                                                        SetImage(_mainimage,
                                                                result.asset.ToSprite(),
                                                                animationElapsedTime > 0.0f && delta > animationElapsedTime);
                                                    }
                                                    else
                                                    {
                                                        // Any non-success code clears the sprite, and
                                                        // SetImage then hides the main image.
                                                        mainImage = null;
                                                    }
                                                },
                                            null));
    }
    
    /// <summary>
    /// アイテムアイコンを設定する
    /// </summary>
    /// <param name="resourceId">リソースID</param>
    public void SetItemIconForResourceID(string resourceId) {
        // The icon is cleared first in every case. A null or empty ID leaves it hidden and starts
        // no load.
        mainImage = null;
        if (!string.IsNullOrEmpty(resourceId))
        {
            var requests = new List<IRequest>();
            AddResourcesRequests(requests, resourceId, 1.0f / 30.0f);
            LoadImage(requests);
        }
    }

    private void LoadImage(List<IRequest> requests)
    {
        // Captured by both lambdas below, so the completion callback can cancel whichever loops
        // exist when loading ends.
        UULoopHandle rotateLoop = null;
        UULoopHandle waitLoop = null;

        if (_loadingImage != null)
        {
            // The loading image appears only if loading is still running 0.3 s later, so fast
            // loads never flash it.
            waitLoop = UUExtEventDelegator.DelayActionWithSeconds(this,
                                                                () =>
                                                                {
                                                                    _loadingImage.Fade(1.0f, 0.3f, null);
                                                                    rotateLoop = UUExtEventDelegator.Loop(this,
                                                                                                                   () =>
                                                                                                                       {
                                                                                                                           // Rotates one full turn per second of frame time.
                                                                                                                           // Returning true keeps the loop alive until it is
                                                                                                                           // removed.
                                                                                                                           UUExt.AddLocalEulerAngleZ(_loadingImage.transform, Time.deltaTime * 360.0f);
                                                                                                                           return true;
                                                                                                                       },
                                                                                                                   true);
                                                                }, 
                                                                0.3f);
        }

        RequestGroup.LoadGroup(requests.ToArray(), 
                            (result) =>
                                {
                                    if (_loadingImage != null)
                                    {
                                        // Removing the wait loop stops a spinner that has not
                                        // appeared yet from starting after the load has already
                                        // finished.
                                        UULoopHandle.Remove(ref waitLoop);
                                        UULoopHandle.Remove(ref rotateLoop);
                                        _loadingImage.Fade(0.0f, 0.3f, null);
                                    }
                                });
    }
    /// <summary>
    /// 外見IDを補正する
    /// </summary>
    /// <param name="appearanceid">外見ID</param>
    /// <returns>補正済外見ID</returns>
    public string GetCostumeResourceid(ulong appearanceid)
    {
        // Seven-digit IDs get two leading zeros and all other lengths get one. For example,
        // 1234567 gives ch001234567 and 12345678 gives ch012345678.
        return appearanceid.ToString().Length == 7 ? "ch00" + appearanceid : "ch0" + appearanceid;
    }

    /// <summary>
    /// 画像を変更する
    /// </summary>
    /// <param name="image_">対象Image</param>
    /// <param name="sprite_">Image変更先</param>
    /// <param name="animation_">アニメーションの有無</param>
    public void SetImage(Image image_, Sprite sprite_, bool animation_ = false) {
        if (image_ == null) {
            return;
        }
        // The selection-effect image is never given a sprite here. It is only disabled, whatever
        // sprite_ holds.
        if (image_ == _selecteffectimage) {
            image_.enabled = false;
            return;
        }

        if (sprite_ == null) {
            image_.enabled = false;
        } else {
            // Fades in only an image that is currently hidden with no sprite, meaning one cleared
            // before loading. Replacing a visible sprite switches instantly.
            if (animation_ && !image_.enabled && image_.sprite == null)
            {
                // Alpha is set to zero first, so the image starts invisible when enabled below,
                // and the 0.3 s tween raises it to full opacity.
                image_.SetAlpha(0.0f);
                uTools.uTweenAlpha.Begin(image_.gameObject, 0.3f, 0.0f, 0.0f, 1.0f);
            }
            image_.enabled = true;
        }
        // The sprite is assigned in both branches, so passing null also clears the stored sprite,
        // which re-arms the fade-in for the next load.
        image_.sprite = sprite_;
    }

    /// <summary>
    /// 星を中央配置にする
    /// </summary>
    public void SetStarLayout()
    {
        if (!_isAutoLayOutStar)
        {
            return; // タイプ未選択　又はすでに設定後
        }
        if(_stargrid == null)
        {
            // Requires _stars to have at least one element whose parent carries a GridLayoutGroup.
            GetStarGrid();    
        }
        _stargrid.spacing = Vector2.zero;
        // Each cell is the icon size divided by 4.2, rounded up, in each direction. For example, a
        // 120 by 120 icon gives 120/4.2 ≈ 28.6, so 29 by 29 cells with no spacing.
        _stargrid.cellSize = new Vector2(Mathf.CeilToInt(mainImageWidth/ 4.2f),
                           Mathf.CeilToInt(mainImageHeight / 4.2f));
        RectOffset offset = new RectOffset();
        offset.bottom = 0;
        _stargrid.padding = offset;
        // Runs once. Resizing the icon later does not recompute the grid unless the flag is set
        // back to true.
        _isAutoLayOutStar = false; 
    }

    private void GetStarGrid()
    {
        Debug.LogWarning("_stargridの設定");
        _stargrid = _stars[0].transform.parent.gameObject.GetComponent<GridLayoutGroup>();
    }

    /// <summary>
    /// テキストの位置配置とサイズ変更
    /// </summary>
    public void SetTextLayout() {
        if (_textsetting == TextSetting.None) {
            return;
        }

        if (!_isAutoLayOutText)
        {
            return;     // 自動調整オフ
        }
        // The label's height and font size are both the icon height over 7.5, rounded up. For
        // example, a 150-high icon gets a 20-high label with 20-point text, as wide as the icon.
        var size = Mathf.CeilToInt(mainImageHeight / fontsize_coefficient);
        _value.rectTransform.sizeDelta = new Vector2(mainImageWidth, size);
        _value.fontSize = size;

        // Anchor, pivot and alignment are set to the same corner in each case. That way the zero
        // anchoredPosition below pins the label exactly into that corner.
        switch (_textsetting) {
            case TextSetting.TopLeft_LeftAlignment:
                _value.rectTransform.anchorMin = new Vector2(0.0f, 1.0f);
                _value.rectTransform.anchorMax = new Vector2(0.0f, 1.0f);
                _value.alignment = TextAnchor.UpperLeft;
                _value.rectTransform.pivot = new Vector2(0.0f, 1.0f);
            break;
            case TextSetting.TopRight_RightAlignment:
                _value.rectTransform.anchorMin = Vector2.one;
                _value.rectTransform.anchorMax = Vector2.one;
                _value.alignment = TextAnchor.UpperRight;
                _value.rectTransform.pivot = Vector2.one;
            break;
            case TextSetting.BottomLeft_LeftAlignment:
                _value.rectTransform.anchorMin = Vector2.zero;
                _value.rectTransform.anchorMax = Vector2.zero;
                _value.alignment = TextAnchor.LowerLeft;
                _value.rectTransform.pivot = Vector2.zero;
            break;
            case TextSetting.BottomRight_RightAlignment:
                _value.rectTransform.anchorMin = new Vector2(1.0f, 0.0f);
                _value.rectTransform.anchorMax = new Vector2(1.0f, 0.0f);
                _value.alignment = TextAnchor.LowerRight;
                _value.rectTransform.pivot = new Vector2(1.0f, 0.0f);
            break;
        }

        _value.rectTransform.anchoredPosition = Vector2.zero;
        _isAutoLayOutText = false; 
    }

    /// <summary>
    /// 光らせる星を決める
    /// </summary>
    /// <param name='count_'>A 何個星を光らせるか、追加するか</param>
    public void SetStar(int count_) {

        for (int i =0; i < _stars.Length; i++) {
            _stars[i].SetActive(false);
        }
    }

    /// <summary>
    /// デフォルトでこのアイテムを選択する OR されたあとに選択解除する
    /// </summary>
    public void SelectItem() {
        // Toggles visibility, so two calls restore the original state.
        _selecteffectimage.enabled = !_selecteffectimage.enabled;
    }

    // イラストの色を指定に変えます
    public void SetColor(Color c) {
        _mainimage.color = c;

        // Stars are tinted the same colour as the main image, through the Image component on each
        // star object.
        for (int i =0; i < _stars.Length;i++ ) {
            _stars[i].GetComponent<Image>().color = c;
        }
    }
}
