/*
 * Builds a hold note: a textured line from a start mark to a release mark, with both marks taken
 * from object caches and placed beside this element. The Init overloads chain down to the last
 * one, and a MakeSegments callback supplies the line points at progress 0. A good hit on the start
 * mark subscribes to actor events that shrink the line, check the actor stays on the line and
 * watch for the holding slot being let go. A hit on the release mark fades the line, undoes those
 * subscriptions and ends the hold. Cleanup gathered in _releaseMethods runs in OnRelease.
 */
using System;
using Weltavan.ActionPart;
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOMarkHold : MUACStageElement
{
    /// <summary>
    /// Base line opacity, set in Init and scaled down to zero by FadeoutLine.
    /// </summary>
    const float LineAlpha = 0.75f;

    /// <summary>
    /// Returns line points relative to this element for a progress from 0 to 1; the segments setter
    /// also moves the spark to the first point.
    /// </summary>
    public delegate Vector3[] MakeSegments(float progress, float length, float height);
    public event MUACSOMark.OnHit onHoldMark;
    public event MUACSOMark.OnHit onReleaseMark;

    [SerializeField] MUACSOLineMesh _lineMesh;
    [SerializeField] MeshRenderer _meshRenderer;
    [SerializeField] Texture2D[] _textures;
    [SerializeField] GameObject _spark;
    [SerializeField] ParticleSystem[] _particles;

    MUACSOStar _markHold;
    MUACSOActionRelease _markRelease;
    float _length;
    float _height;

    /// <summary>
    /// Set only by the MakeSegments overload of Init and cleared in OnRelease; a hold hit
    /// subscribes OnUpdatedForHold only while this is non-null.
    /// </summary>
    MakeSegments _makeSegmants;

    /// <summary>
    /// The first and last segment points plus the (x, y) offset; they stay zero when segments is
    /// null or empty, and OnUpdatedScope measures the actor against them.
    /// </summary>
    Vector2 _startPosition;
    Vector2 _endPosition;
    /// <summary>
    /// Multicast cleanup: Init replaces it, FadeoutLine appends to it, and OnRelease runs it once
    /// and clears it.
    /// </summary>
    Action _releaseMethods;

    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.Hold; } }

    public Vector3[] segments
    {
        get { return _lineMesh.segments; }
        set
        {
            _lineMesh.segments = value;
            // The spark follows the head of the shrinking line; an empty array leaves it where it
            // is.
            if (value.Length > 0) _spark.transform.localPosition = value[0];
        }
    }

    public MUACSOStar markHold { get { return _markHold; } }
    public MUACSOActionRelease markRelease { get { return _markRelease; } }
    public override float length { get { return _length; } }

    /// <summary>
    /// Init resets this to true, so it must be set to false after Init to skip the range check
    /// during a hold.
    /// </summary>
    bool _checkReleaseMarkRange = false;
    public bool checkReleaseMarkRange
    {
        get { return _checkReleaseMarkRange; }
        set { _checkReleaseMarkRange = value; }
    }

    static Vector3[] DefaultMakeSegments(float progress, float length, float height)
    {
        // Example: progress 0.5, length 100, height 20 gives (50,10,0) and (100,20,0), so the line
        // shrinks from its start toward the fixed end.
        return new Vector3[] { new Vector3(length * progress, height * progress, 0f), new Vector3(length, height, 0f) };
    }

    public void Init(MUBounds1 bounds, float y, float h, RTHoldData data)
    {
        // The width is bounds.size times the note length, e.g. size 10 and length 4 give 40 units,
        // starting at bounds.min.
        Init(bounds.min, y, bounds.size * data.length, h, data.markSA,
             data.actionInstanceCache.instances, data.actionReleaseInstanceCache.instances);
    }

    public void Init(float x, float y, float w, float h, MUActAttr sa,
                     MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {
        Init(x, y, w, h, new MakeSegments(DefaultMakeSegments), sa, actionIC, releaseIC);
    }

    public void Init(float x, float y, float w, float h, MakeSegments makeSegments, MUActAttr sa,
                     MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {
        _makeSegmants = makeSegments;
        // Progress 0 gives the full, unshrunk line for the first draw.
        Init(x, y, w, h, _makeSegmants(0f, w, h), sa,
             MUACSOMark.ActionMode.Hold, MUACSOMark.ActionMode.Release,
             actionIC, releaseIC);
    }

    public void Init(float x, float y, float w, float h, Vector3[] segments, MUActAttr sa,
                     MUACSOMark.ActionMode modeHold, MUACSOMark.ActionMode modeRelease,
                     MUACStageObjectCache<MUACStageElement> actionIC, MUACStageObjectCache<MUACStageElement> releaseIC)
    {
        // 本体
        UUExt.SetPositionXY(transform, x, y);
        _length = w;
        _height = h;

        UUExt.SetAlpha(_meshRenderer.material, LineAlpha);
        // The attribute cast to int indexes _textures, so every attribute value used needs a
        // texture in that slot.
        Texture texture = _textures[((int)sa)];
        _meshRenderer.material.mainTexture = texture;

        // Vector3 values stored in Vector2 fields drop z.
        _startPosition = Vector3.zero;
        _endPosition = Vector3.zero;

        if (segments != null)
        {
            _lineMesh.segments = segments;
            if (segments.Length > 0)
            {
                _startPosition = segments[0] + new Vector3(x, y, 0);
                _endPosition = segments[segments.Length - 1] + new Vector3(x, y, 0);
            }
        }

        // 開始
        var item = actionIC.SafePop();
        _markHold = item.value as MUACSOStar;
        // The marks are parented to this element's parent rather than to it, so their positions
        // add the (x, y) offset to the segment points.
        _markHold.transform.SetParent(transform.parent, false);
        _markHold.transform.localPosition = _startPosition;
        _markHold.Init(sa);
        _markHold.actionMode = modeHold;
        _markHold.onHit += OnHitHoldMark;

        // 終了
        var item2 = releaseIC.SafePop();
        _markRelease = item2.value.GetComponent<MUACSOActionRelease>();
        _markRelease.transform.SetParent(transform.parent, false);
        _markRelease.transform.localPosition = _endPosition;
        _markRelease.Init(sa);
        _markRelease.actionMode = modeRelease;
        // The release mark can't be hit until a good hold hit enables it.
        _markRelease.isValidTarget = false;
        _markRelease.onHit += OnHitReleaseMark;

        _checkReleaseMarkRange = true;

        // Unhooks and deactivates whichever marks are still held; each hit handler nulls its
        // field, so marks already handled are skipped.
        _releaseMethods = delegate
        {
            if (_markHold != null)
            {
                _markHold.onHit -= OnHitHoldMark;
                _markHold.Deactive();
                _markHold = null;
            }
            
            if (_markRelease != null)
            {
                _markRelease.onHit -= OnHitReleaseMark;
                _markRelease.Deactive();
                _markRelease = null;
            }
        };

        // スパーク初期化
        _spark.SetActive(false);

        // パーティクル初期化
        Color color = MUActAttrColor.Get(sa);
        foreach (ParticleSystem particle in _particles)
        {
            particle.startColor = color;
        }
    }

    protected override void OnRelease()
    {
        MUACActorController actor = MUACScene.instance.actor;

        // 各イベント終了時に呼ばれるメソッドの処理
        if (_releaseMethods != null)
        {
            // Runs before the actor events are removed, which stops the mark handlers and the fade
            // loop first.
            _releaseMethods();
            _releaseMethods = null;
        }

        // 解除
        actor.onUpdated -= OnUpdatedForHold;
        actor.onUpdated -= OnUpdatedScope;
        actor.onMarkActionRelease -= OnMarkActionRelease;

        _makeSegmants = null;

        base.OnRelease();
    }

    void FadeoutLine()
    {
        // A 0.3 second linear fade from LineAlpha to zero.
        var anim = UUAnimation.NewLinear(0.3f, 0f, delegate(float d)
        {
            UUExt.SetAlpha(_meshRenderer.material, (1f - d) * LineAlpha);
        });

        var loop = this.FixedLoop(() => anim.Update(MUACScene.deltaTime));

        // Stops the fade loop if the element is released before it ends.
        _releaseMethods += delegate
        {
            UULoopHandle.Remove(ref loop);
        };
    }

    void OnHitHoldMark(ElementType type, MUActSlot sas, MUActAttr aa, MUACSOMark mark, MUNotesHitLevel hitLevel)
    {
        MUACScene stage = MUACScene.instance;
        MUACActorController actor = stage.actor;

        // Unhooked first, so each hold mark reports at most once.
        _markHold.onHit -= OnHitHoldMark;
        // A hold hit at or below Miss fails the whole note by missing the release mark as well.
        if (hitLevel <= MUNotesHitLevel.Miss)
        {
            _markRelease.Miss();
        }
        else
        {
            if (_makeSegmants != null)
                actor.onUpdated += OnUpdatedForHold;

            // スパークON
            _markRelease.isValidTarget = true;
            _markRelease.hitSlot = sas;

            if (_checkReleaseMarkRange)
            {
                // ホールド中にずれないよう
                actor.onUpdated += OnUpdatedScope;
            }

            _spark.SetActive(true);

            // SE再生
            stage.PlaySEHolding(((int)hitLevel));

            // アバターに通知
            actor.onMarkActionRelease += OnMarkActionRelease;
            actor.StartHold(this, aa);
        }

        // Nulled so the cleanup in _releaseMethods skips this mark.
        _markHold = null;

        if (onHoldMark != null)
            onHoldMark(type, sas, aa, mark, hitLevel);
    }

    void OnUpdatedScope(MUACActorController actor)
    {
        MUBounds1 bounds = actor.GetRhythmBounds();
        // リリースをる座標
        Vector3 relPosition = actor.centerWorldPosition;
        // 始点と終点の真ん中から見た場合の押している場所の位置(左はマイナス)
        float actorDistance = UU.Math.Distance(relPosition, _startPosition, _endPosition);

        // When the rhythm bounds reject the actor's distance from the line, the hold is broken.
        if (!bounds.Contains(actorDistance, 1f))
        {
            // ロングノーツミス
            _markRelease.Hit(ElementType.None, MUActSlot.Unknown, MUActAttr.None, new MUNotesHitLevel(0));
        }
    }

    void OnMarkActionRelease(MUActSlot sas, MUActAttr sa)
    {
        // Only the slot that started the hold can end it; releases on other slots are ignored.
        if (_markRelease.hitSlot != sas)
            return;

        MUACScene stage = MUACScene.instance;
        MUACActorController actor = stage.actor;
        actor.onMarkActionRelease -= OnMarkActionRelease;

        if (_markRelease != null)
            _markRelease.Miss();
    }

    void OnHitReleaseMark(ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark mark, MUNotesHitLevel hitLevel)
    {
        // The fade starts before the cleanup below and keeps running until it finishes or
        // OnRelease removes it.
        FadeoutLine();

        _markRelease.onHit -= OnHitReleaseMark;
        _markRelease = null;

        // スパークOFF・SEストップ
        _spark.SetActive(false);

        MUACScene stage = MUACScene.instance;
        MUACActorController actor = stage.actor;

        // All three handlers are removed even if some were never added; removing an absent handler
        // from a C# event has no effect.
        actor.onUpdated -= OnUpdatedScope;
        actor.onUpdated -= OnUpdatedForHold;
        actor.onMarkActionRelease -= OnMarkActionRelease;

        if (onReleaseMark != null)
            onReleaseMark(type, sas, sa, mark, hitLevel);

        stage.StopSEHolding();
        actor.EndHold(this);
    }

    void OnUpdatedForHold(MUACActorController actor)
    {
        float rp = actor.rhythmPosition;
        Vector3 ap = transform.position;
        // Example: rhythmPosition 150, x 100 and length 200 give progress 0.25; the value is
        // clamped, so the line neither regrows nor overshoots.
        float progress = Mathf.Clamp01((rp - ap.x) / _length);

        segments = _makeSegmants(progress, _length, _height);
    }
}
