/*
 * Drives one adventure character drawn with a Spine SkeletonGraphic. MUCharInfo carries the
 * character's data. Init with a material applies the skin (face), an optional looping animation,
 * scale and colour, and caches the skin names that coSetFace checks against. The coroutines fade,
 * recolour, rescale or remove the character: they start uTools tweens on this GameObject and copy
 * each tween's value into the SkeletonGraphic colour every frame. Most members use _spine, which
 * only Init(ci, mat) assigns, so that overload must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using Spine.Unity;

public struct MUCharInfo
{
    /// <summary>
    /// システムで使うだけのID
    /// </summary>
    public string imgID;
    /// <summary>
    /// キャラクターの表情
    /// </summary>
    public string face;
    /// <summary>
    /// キャラクターの名前
    /// </summary>
    public string name;
    /// <summary>
    /// fakeName
    /// このデータ内でしか使われない名前
    /// advText内ではこの名前で管理
    /// </summary>
    public string fakeName;
    /// <summary>
    /// 最後に喋った時のデリゲートのナンバー
    /// </summary>
    public int lastTalkNum;
    /// <summary>
    /// キャラクターをどのタイプかわかるようにする
    /// ボイスを再生するのに使用
    /// </summary>
    public string colorType;
    /// <summary>
    /// キャラクターの衣装
    /// </summary>
    public string costume;
    /// <summary>
    /// ループ再生するアニメーション名
    /// </summary>
    public string anim;
    /// <summary>
    /// This constructor leaves anim empty, so Init(ci, mat) starts no animation for it.
    /// </summary>
    public MUCharInfo(string id_, string name_, string fakeName_, string face_, int talkNum_, string colorType_, string costume_)
    {
        imgID = id_;
        fakeName = fakeName_;
        face = face_;
        name = name_;
        lastTalkNum = talkNum_;
        colorType = colorType_;
        costume = costume_;
        anim = string.Empty;
    }

    public void Init(string id_, string name_, string fakeName_, string face_, int talkNum_, string colorType_, string costume_, string anim_)
    {
        imgID = id_;
        name = name_;
        fakeName = fakeName_;
        face = face_;
        name = name_;
        lastTalkNum = talkNum_;
        colorType = colorType_;
        costume = costume_;
        anim = anim_;
    }
}


/// <summary>
/// アドベンチャーパートに出てくるキャラの画像を制御してくれるスクリプト
/// </summary>
public class MUADUICharInfo : MonoBehaviour
{
    [SerializeField]
    Image _setImg;
    /// <summary>
    /// エモーションたち
    /// </summary>
    [SerializeField]
    MUADEmotion _emotion;

    /// <summary>
    /// キャラクターのデータ
    /// </summary>
    MUCharInfo _ci;

    /// <summary>
    /// 画像
    /// </summary>
    MeshRenderer _mesh;
    /// <summary>
    /// アセットバンドルから読みこんだ画像を入れる
    /// </summary>
    Material _nextMat;
    /// <summary>
    /// スピンクラス
    /// </summary>
    SkeletonGraphic _spine;

    /// <summary>
    /// キャラクターが喋っているかどうかで拡大率を変える用
    /// </summary>
    readonly Vector3 _up = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// Talking scales the character to 1.2 and idle to 1.19, a slight change when the speaker
    /// switches.
    /// </summary>
    readonly Vector3 _down = new Vector3(1.19f, 1.19f, 1.19f);

    /// <summary>
    /// キャラが現在再生しているアニメーション
    /// 入っていない時はstring.Empty
    /// </summary>
    string currentAnim = string.Empty;

    static string SHADER_COLOR_PROPERTY = "_Color";

    public MUCharInfo charInfo { get { return _ci; } set { _ci = value; } }

    public Material nextMat { set { _nextMat = value; } }


    /// <summary>
    /// 先に画像を読みこさせておくためのメソッド
    /// </summary>
    public void Init(MUCharInfo ci)
    {
        // Stores the data only; _spine and the skin list are not set here, so the coroutines still
        // need the material overload.
        _ci = ci;
        _nextMat = null;
    }

    /// <summary>
    /// キャラクターのデータと画像をセットする
    /// </summary>
    public void Init(MUCharInfo ci, Material mat)
    {

        _spine = GetComponent<SkeletonGraphic>();

        _spine.Skeleton.SetSkin(ci.face);

        // Resets the slots to the setup pose after the skin change so that the new skin's
        // attachments are shown.
        _spine.Skeleton.SetSlotsToSetupPose();

        if (ci.anim != string.Empty)
        {
            _spine.AnimationState.SetAnimation(0, ci.anim, true);
        }

        name = ci.name;

        _ci = ci;

        transform.localScale = _down;

        _nextMat = mat;

        _spine.material = mat;
        _spine.material.SetColor(SHADER_COLOR_PROPERTY, Color.white);
        // The character starts as half-transparent gray; coFadeIn raises alpha from this 0.5, and
        // SetColor moves toward white or gray.
        _spine.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        // Skin names are cached once per component, taken from the first skeleton seen.
        if(_faceList == null)
        {
            _faceList = new List<string>();
            foreach(var skin in _spine.SkeletonData.Skins)
            {
                _faceList.Add(skin.Name);
            }
        }
    }

    public IEnumerator coPlayEmotion(string emotionType, float delay, MUADUITalkOptions options = null)
    {
        Debug.Log(emotionType);
        foreach (EMOTION_TYPE eType in System.Enum.GetValues(typeof(EMOTION_TYPE)))
        {
            // Matches EMOTION_TYPE names ignoring case. An unknown name ends without waiting. In
            // fast mode the emotion is skipped before its delay.
            if (string.Equals(eType.ToString(), emotionType, System.StringComparison.InvariantCultureIgnoreCase))
            {
                if(options != null && options.IsFast())
                {
                    yield break;
                }

                yield return new WaitForSeconds(delay);
                yield return StartCoroutine(_emotion.coPlayEmotion(eType, options));
                break;
            }
        }
    }

    public IEnumerator coFadeIn(float duration, float delay)
    {
        Color col = _spine.color;

        var alpha = uTools.uTweenAlpha.Begin(gameObject, duration, delay, col.a, 1f);

        yield return null;

        // The tween's alpha is copied into _spine each frame until it reaches 1, and is then set
        // to exactly 1 while RGB stays unchanged.
        while (alpha.alpha < 1f)
        {
            Color setCol = new Color(col.r, col.g, col.b, alpha.alpha);
            _spine.color = setCol;
            yield return null;
        }
        _spine.color = new Color(col.r, col.g, col.b, 1f);
    }

    public IEnumerator coFadeOut(float duration, float delay)
    {
        Color col = _spine.color;

        var alpha = uTools.uTweenAlpha.Begin(gameObject, duration, delay, col.a, 0f);

        yield return null;

        // Mirrors coFadeIn: alpha is copied down until it reaches 0, then pinned at 0.
        while (alpha.alpha > 0f)
        {
            Color setCol = new Color(col.r, col.g, col.b, alpha.alpha);
            _spine.color = setCol;
            yield return null;
        }
        _spine.color = new Color(col.r, col.g, col.b, 0f);
    }

    public IEnumerator coSetMaterial(Material mat)
    {
        // A null material, or one with the same name as the current one, leaves the material
        // unchanged.
        if (mat == null)
        {
            yield break;
        }
        if (mat.name == _spine.material.name)
        {
            yield break;
        }

        _spine.material = mat;
    }

    List<string> _faceList;

    bool IsFace(string face)
    {
        // Stays false until Init(ci, mat) has filled the list, so coSetFace does nothing before
        // then.
        if(_faceList == null)
        {
            return false;
        }

        foreach(var face2 in _faceList)
        {
            if(face2 == face)
            {
                return true;
            }
        }

        return false;
    }

    public IEnumerator coSetFace(string setFace, float duration, float delay)
    {
        // An unknown face returns without any change.
        if(!IsFace(setFace)){
            yield break;
        }

        // "kihon" restarts the looping "mabataki" animation on track 0 only when switching from
        // another skin. Any other face clears all tracks, so no animation loops on it.
        if(setFace == "kihon")
        {
            if(_spine.Skeleton.Skin.Name != setFace)
            {
                _spine.AnimationState.SetAnimation(0, "mabataki", true);
            }
        }
        else
        {
            _spine.AnimationState.ClearTracks();
        }

        _spine.Skeleton.SetSkin(setFace);
        _spine.Skeleton.SetSlotsToSetupPose();

        yield break;
    }

    public IEnumerator coSetAnim(string setAnim)
    {
        yield break;
    }

    public void SetColor(bool istalk, float duration, float delay)
    {
        StartCoroutine(coSetColor(istalk, duration, delay));
    }

    IEnumerator coSetColor(bool istalk, float duration, float delay)
    {
        Color col = _spine.color;

        // Talking targets white and the 1.2 scale; otherwise gray and 1.19. The loop runs until
        // _spine.color compares equal to finishColor.
        Color finishColor = istalk ? Color.white : Color.gray;
        Vector3 scale = istalk ? _up : _down;

        var color = uTools.uTweenColor.Begin(gameObject, duration, delay, col, finishColor);

        yield return null;

        uTools.uTweenScale.Begin(gameObject, transform.localScale, scale, duration, delay);

        while (_spine.color != finishColor)
        {
            _spine.color = color.colorValue;
            yield return null;
        }
    }

    public IEnumerator coDeleteObject(float duration, float delay)
    {
        Color col = _spine.color;

        Color deleteCol = new Color(0, 0, 0, 0);

        // Fades to transparent black and then destroys the whole GameObject, so this component is
        // unusable afterwards.
        var color = uTools.uTweenColor.Begin(gameObject, duration, delay, col, deleteCol);

        yield return null;

        while (_spine.color != deleteCol)
        {
            _spine.color = color.colorValue;
            yield return null;
        }

        Destroy(gameObject);

        yield break;
    }

    void Awake()
    {
        // Objects without a SkeletonGraphic are left alone. Otherwise the graphic's material and
        // the first atlas material get the shader that Shader.Find returns for their current
        // shader's name.
        SkeletonGraphic skeleton = GetComponent<SkeletonGraphic>();
        if (skeleton == null)
        {
            return;
        }

        skeleton.material.shader = GetShader(skeleton.material.shader);
        skeleton.skeletonDataAsset.atlasAssets[0].materials[0].shader = GetShader(skeleton.skeletonDataAsset.atlasAssets[0].materials[0].shader);
    }

    Shader GetShader(Shader shader)
    {
        return Shader.Find(shader.name);
    }
}
