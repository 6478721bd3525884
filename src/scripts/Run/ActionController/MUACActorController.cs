/*
 * Drives a running character on a rhythm stage. Each UpdatePosition call runs the current per-mode
 * position delegate, then resolves ground contact with a circle cast, writes the transform, passes
 * speed and air state to the actor and raises notification events. StartSyncMusic hooks music
 * section changes, which set the gravity, jump velocity and beat-synced motion length used by
 * jumps and motions. Marks within reach are stored per element type and attribute, keeping the
 * closest candidate; fire and release calls score the stored mark, and HitAction turns a score
 * into a jump, a motion or a stumble. Mode methods (run, swing, rope, ball, trampoline, fire ring)
 * swap the position delegate, and the hold and one-shot records decide which motion to restore
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Weltavan;
using Weltavan.ActionPart.Stage;
using UU;
using UnityEngine;

using ActAttr = MUActAttr;

/// <summary>
/// アクターコントローラ
/// </summary>
public class MUACActorController : UUMonoBehaviour
{
    /// <summary>
    /// 走りの力
    /// </summary>
    public const float MOVE_FORCE = 365f;

    /// <summary>
    /// Upper clamp for vertical velocity in the run update; the lower clamp there is -1000.
    /// </summary>
    public const float MAX_JUMP_SPEED = 1000f;

    public const float MAX_RUN_SPEED = 10f;

    /// <summary>
    /// Added to the body centre's x to get the rhythm position, and also used as a fraction of
    /// actor height when placing a centred skill effect.
    /// </summary>
    public const float RhythmPositionOffset = 0.6f;

    /// <summary>
    /// ターゲッティングによるとりうるマーク距離
    /// </summary>
    public static float TargetScope = 0.4f;

    /// <summary>
    /// ミスの場合に設定するノーマライズ距離
    /// </summary>
    public static float MissDistance {
        // TargetScope scaled by the part of the range below GoodLower; for example, a GoodLower of
        // 0.5 would give 0.4 * 0.5 = 0.2.
        get { return TargetScope * (1f - MUNotesHitLevel.GoodLower); }
    }

    /// <summary>
    /// たまねぎ型で保持する要素の配列インデックス用
    /// </summary>
    private static int[] s_targetMarksIndexs = new int[]{
        0, // Jump
        0, // Rhythm
        1, // Action
        0, // ActionRelease
        2, // ActionHold
    };

    /// <summary>
    /// アクターハンドル
    /// </summary>
    private MUActor _actor;

    /// <summary>
    /// キャラクターボイスソース
    /// </summary>
    private MUAudioVoice _audioVoice;

    /// <summary>
    /// 移動方向ベクトル
    /// </summary>
    private Vector3 _velocity = Vector3.zero;

    /// <summary>
    /// 捕捉しているマーク
    /// </summary>
    private TargetMark[,] _targetMarks = new TargetMark[3, UUExt.GetEnumLength(typeof(MUActAttr))];

    /// <summary>
    /// 表情コントローラ
    /// </summary>
    private MUActorFaceController _faceController;

    /// <summary>
    /// キャラクターのスキルボイス
    /// </summary>
    private Voice _voice;

    /// <summary>
    /// 重力加速度
    /// </summary>
    private float _gravity;

    /// <summary>
    /// 位置
    /// </summary>
    private Vector3 _position;

    /// <summary>
    /// 地面との衝突情報
    /// </summary>
    private Collider2D _groundCollider;

    /// <summary>
    /// 接触するマークの捕捉内容を自動的に回収するフラグ
    /// </summary>
    private int _autoCollectCount;

    /// <summary>
    /// ジャンプ力
    /// </summary>
    private float _jumpVelocity;

    /// <summary>
    /// モーション時に身体角度を戻す設定を使用しない
    /// </summary>
    private bool _disableUpRotateOffset;

    /// <summary>
    /// 身体角度の戻す設定値
    /// </summary>
    private float _upRotateOffset;

    /// <summary>
    /// スキルエフェクトオブジェクト
    /// </summary>
    private MUACSOSkillFx _skillFx;

    /// <summary>
    /// 現在のリズム位置
    /// </summary>
    private float _rhythmPosition;

    /// <summary>
    /// 前のリズム位置
    /// </summary>
    private float _prevRhythmPosition;

    /// <summary>
    /// オーラの更新処理
    /// </summary>
    private UUUpdate _skillUpdate;

    /// <summary>
    /// Kept so EndSyncMusic can unsubscribe the same handlers it added.
    /// </summary>
    private SectionController _sc;

    /// <summary>
    /// アクタの状態
    /// </summary>
    private ActorMode _actorMode;

    /// <summary>
    /// セクションの長さ
    /// </summary>
    private float _sectionActLength;

    /// <summary>
    /// ワンショットで再生したモーション情報
    /// </summary>
    private PlayOneShotMotionInfo _playOneShotMotionInfo;

    /// <summary>
    /// ホールド状態のモーション情報
    /// </summary>
    private PlayHoldMotionInfo _playHoldMotionInfo;

    /// <summary>
    /// ジャンプを通知
    /// </summary>
    public event Action onJumped;

    /// <summary>
    /// 接地判定用の衝突情報を変更したことを通知
    /// </summary>
    public event Action<Collider2D> onChangedGround;

    /// <summary>
    /// 座標変更を通知
    /// </summary>
    public event Action<Transform> onChangedPosition;

    /// <summary>
    /// 移動アップデートを通知
    /// </summary>
    public event Action<MUACActorController> onUpdated;

    /// <summary>
    /// アクターのアクションの解放
    /// </summary>
    public event Action<MUActSlot, MUActAttr> onMarkActionRelease;

    /// <summary>
    /// ホールド状態に変わった
    /// </summary>
    public event Action<bool> onChangedHoldMode;

    /// <summary>
    /// アクターモードの変更を通知
    /// </summary>
    public event Action<ActorMode> onChangedActorMode;

    /// <summary>
    /// 位相位置のブリッジ用
    /// </summary>
    public event Action<MUACSOMark, float> onChangeTargetMark;

    /// <summary>
    /// 接地を通知
    /// </summary>
    private event Action onGrounded;

    /// <summary>
    /// Per-mode movement step. Each mode start replaces it, and EndSyncMusic nulls it.
    /// UpdatePosition invokes it first, so the ground check compares the moved _position with last
    /// frame's transform.
    /// </summary>
    private event Action<float> onUpdatePosition;

    /// <summary>
    /// 高さ
    /// </summary>
    public float height {
        // Full vertical size of the actor bounds, used for effect placement and to raise the
        // section jump height.
        get { return _actor.bounds.size.y; }
    }

    /// <summary>
    /// アクター
    /// </summary>
    public MUActor actor {
        get {
            return _actor;
        }
        set {
            // Only a real change rebuilds state: UpdateActor re-reads the starting position,
            // recreates the face controller and reparents the skill effect.
            if (_actor != value) {
                _actor = value;
                UpdateActor();
            }
        }
    }

    /// <summary>
    /// 加算発光色
    /// </summary>
    public Color additiveColor {
        get {
            // Falls back to black when there is no actor, and the setter ignores writes in that
            // case.
            return _actor != null ? _actor.additiveColor : Color.black;
        }
        set {
            if (_actor != null) {
                _actor.additiveColor = value;
            }
        }
    }

    /// <summary>
    /// キャラクターボイス
    /// </summary>
    public Voice voice {
        get {
            return _voice;
        }
        set {
            _voice = value;
        }
    }

    /// <summary>
    /// 位置
    /// </summary>
    public Vector2 position {
        // _position is a Vector3, so this getter drops z and the setter stores z as 0.
        get { return _position; }
        set { _position = value; }
    }

    /// <summary>
    /// 横位置
    /// </summary>
    public float positionX {
        get { return _position.x; }
        set { _position.x = value; }
    }

    /// <summary>
    /// 縦位置
    /// </summary>
    public float positionY {
        get { return _position.y; }
        set { _position.y = value; }
    }

    /// <summary>
    /// 身体ボーンの基本角度からの回転オフセット角度
    /// </summary>
    public float upRotateOffset {
        get { return _upRotateOffset; }
        set { _upRotateOffset = value; }
    }

    /// <summary>
    /// 上部ボーンの回転
    /// </summary>
    public Quaternion bodyRotation
    {
        get { return _actor.bodyRotation; }
    }

    /// <summary>
    /// 身体ボーンの中心位置のワールド座標
    /// </summary>
    public Vector2 centerWorldPosition {
        get { return _actor.centerTransform.position; }
    }

    /// <summary>
    /// 目の位置の世界座標
    /// </summary>
    public Vector3 eyeWorldPosition {
        get { return _actor.eyeTransform.position; }
    }

    /// <summary>
    /// アクタの枠
    /// </summary>
    public Bounds bounds {
        get { return _actor.bounds; }
    }

    /// <summary>
    /// 地面と接地しているか
    /// </summary>
    public bool grounded {
        // Grounded means a collider was found by the last GroundCollision call.
        get { return _groundCollider != null; }
    }

    /// <summary>
    /// 接地判定用の衝突情報
    /// </summary>
    public Collider2D groundCollider {
        get {
            return _groundCollider;
        }
        private set {
            // Only a real change counts, so setting the same collider every frame raises nothing.
            if (_groundCollider != value) {
                bool grdPrev = grounded;
                _groundCollider = value;
                bool grdNext = grounded;

                // Only the air-to-ground transition resets the jump counter and raises onGrounded,
                // which cancels grounded-cancel one-shot motions; moving between two colliders
                // skips this.
                if (grdPrev != grdNext && grdNext) {
                    ResetJump();
                    if (onGrounded != null) {
                        onGrounded();
                    }
                }

                // Raised on every change, including leaving the ground (null) and switching
                // colliders.
                if (onChangedGround != null) {
                    onChangedGround(_groundCollider);
                }
            }
        }
    }

    /// <summary>
    /// リズム位置
    /// </summary>
    public float rhythmPosition {
        get { return _rhythmPosition; }
    }

    /// <summary>
    /// 前リズム位置
    /// </summary>
    public float prevRhythmPosition {
        get { return _prevRhythmPosition; }
    }

    /// <summary>
    /// 接触するマークの捕捉内容を自動的に回収するフラグ
    /// </summary>
    public bool isAutoCollecting {
        // A counter rather than a flag, so nested Start/EndAutoCollect pairs keep it active until
        // the last EndAutoCollect.
        get { return _autoCollectCount > 0; }
    }

    /// <summary>
    /// モーション
    /// </summary>
    public MUActor.MotionID motion {
        get { return _actor.motion; }
        set { _actor.motion = value; }
    }

    /// <summary>
    /// 手のワールド座標
    /// </summary>
    public Vector2 handRPosition {
        set {
            // Moves the whole actor so its right hand lands on the given point, using the hand's
            // offset from the last written transform. Example: hand at (2,3) with _position (1,1)
            // gives an offset of (1,2), so setting (5,5) puts _position at (4,3).
            Vector2 dif = _actor.handRTransform.position - _position;
            _position = value - dif;
        }
    }

    /// <summary>
    /// スキルエフェクトオブジェクト
    /// </summary>
    public MUACSOSkillFx skillFx {
        get { return _skillFx; }
        set {
            // Reparents and repositions the effect only when a different object is assigned.
            if (_skillFx != value) {
                _skillFx = value;
                UpdateSkillFx();
            }
        }
    }

    /// <summary>
    /// アクタの状態
    /// </summary>
    public ActorMode actorMode {
        get {
            return _actorMode;
        }
        private set {
            // onChangedActorMode fires only on an actual mode change.
            if (_actorMode != value) {
                _actorMode = value;

                if (onChangedActorMode != null) {
                    onChangedActorMode(_actorMode);
                }
            }
        }
    }

    /// <summary>
    /// ホールド状態中か
    /// </summary>
    public bool actorHold {
        // Same test as isHolding: a hold motion is active whenever its id is not Idle.
        get { return _playHoldMotionInfo.id != MUActor.MotionID.Idle; }
    }

    void Awake()
    {
        // Every controller gets its own voice player component, which PlayActiveSkill uses.
        _audioVoice = gameObject.AddComponent<MUAudioVoice>();

		for (int i = 0; i < _targetMarks.GetLength(0); i++) {
			for (int j = 0; j < _targetMarks.GetLength(1); j++) {
				// TargetMark is a struct, so each slot is written through the array element; the
				// later Clear calls also mutate elements in place, not copies.
				_targetMarks[i, j] = new TargetMark();
			}
		}

        // Puts every slot in the empty state, with a null mark and distance float.MaxValue.
        ClearTargetMark();
    }

    void UpdateActor()
    {
        if (_actor != null) {
            // Takes the new actor's root local position as the controller position, so the next
            // UpdatePosition starts from where the actor already is.
            _position = _actor.rootTransform.localPosition;

            _faceController = new MUActorFaceController(_actor);
        } else {
            _faceController = null;
        }

        UpdateSkillFx();
    }

    void UpdateSkillFx()
    {
        // With an actor, the effect hangs under its root. Centre places it at 0.6 of the height,
        // pushed forward by 0.2 of the height; for example, height 2 gives (0, 1.2, 0.4). Bottom
        // keeps it at floor level.
        if (_skillFx != null) {
            if (_actor != null) {
                _skillFx.transform.SetParent(_actor.rootTransform);

                switch (_skillFx.position) {
                default:
                case MUACSOSkillFx.Position.Center:
                    _skillFx.transform.localPosition = new Vector3(0, height * RhythmPositionOffset, height * 0.2f);
                    break;

                case MUACSOSkillFx.Position.Bottom:
                    _skillFx.transform.localPosition = new Vector3(0, 0, height * 0.2f);
                    break;
                }
            } else {
                // Without an actor, the effect falls back to this object's origin.
                _skillFx.transform.SetParent(this.transform);
                _skillFx.transform.localPosition = Vector3.zero;
            }

            // Scale is halved in both branches.
            _skillFx.transform.localScale = Vector3.one * 0.5f;
        }
    }

    /// <summary>
    /// モーション置き換え情報を設定
    /// </summary>
    public void SetOverrideMotions(MUActor.OverrideMotions motions)
    {
        _actor.SetOverrideMotions(motions);
    }

    /// <summary>
    /// 外観リソースの設定
    /// </summary>
    public void SetAppearance(MUActor.ResourceSet ars)
    {
        _actor.SetAppearance(ars);
    }

    /// <summary>
    /// ターゲットマークを設定
    /// </summary>
    public void SetTargetMark(MUACSOMark mark, float normalDistance)
    {
        // The row comes from the element type: Jump, Rhythm and ActionRelease share row 0, Action
        // uses row 1 and ActionHold row 2. The column is the attribute. Because of the shared row,
        // those three types with the same attribute compete for one slot. Set keeps the smaller
        // distance.
        _targetMarks[s_targetMarksIndexs[(int)mark.elementType], (int)mark.actAttr].Set(mark, normalDistance);

        // Only Action marks are forwarded to onChangeTargetMark listeners.
        if (mark.elementType == ElementType.Action && onChangeTargetMark != null) {
            onChangeTargetMark(mark, normalDistance);
        }
    }

    TargetMark GetTargetMark(ElementType type, MUActAttr sa)
    {
        // Returns a copy of the struct, so callers can read it but changes would not reach the
        // array.
        return _targetMarks[s_targetMarksIndexs[(int)type], (int)sa];
    }

    /// <summary>
    /// ターゲットマークを解除
    /// </summary>
    public void ClearTargetMark(MUACSOMark mark)
    {
        // Clears the slot only if it still holds this exact mark, so a closer mark that replaced
        // it stays.
        _targetMarks[s_targetMarksIndexs[(int)mark.elementType], (int)mark.actAttr].Clear(mark);

        // Any Action mark passed here sends a null target to listeners, whether or not it was the
        // stored one.
        if (mark.elementType == ElementType.Action && onChangeTargetMark != null) {
            onChangeTargetMark(null, 0f);
        }
    }

    /// <summary>
    /// ターゲットマーク解除
    /// </summary>
    public void ClearTargetMark()
    {
                for (int i = 0; i < _targetMarks.GetLength(0); i++) {
                        for (int j = 0; j < _targetMarks.GetLength(1); j++) {
                                // Mutates each element in place through the array indexer.
                                _targetMarks[i, j].Clear();
                        }
                }
    }

    public override void Cleanup()
    {
        base.Cleanup();
    }

    /// <summary>
    /// ジャンプを開始
    /// </summary>
    public void Jump(MUActAttr sa)
    {
        // Standing on a trampoline boosts the launch to 1.5x minus 0.2; for example, 10 becomes
        // 14.8.
        float jv = _jumpVelocity;
        if (_groundCollider != null) {
            MUACSOTrampoline trampoline = _groundCollider.GetComponent<MUACSOTrampoline>();
            if (trampoline != null) {
                jv = jv * 1.5f - 0.2f;
            }
        }

        Jump(jv);
    }

    /// <summary>
    /// ジャンプを開始
    /// </summary>
    public void Jump()
    {
        Jump(_jumpVelocity);
    }

    public void JumpWithTimeAndGravity(float time, float oneTimeGravity)
    {
        // The section gravity is swapped out for this jump and restored by a delayed fixed-step
        // action after time seconds.
        float backupGravity = _gravity;
        _gravity = oneTimeGravity;

        // A launch speed of -g*t/2 makes the vertical velocity reverse exactly after time under
        // constant g, so the arc returns to its start height. Example: g = -20 and t = 1 give 10,
        // with the apex at 0.5 s.
        Jump(-0.5f * oneTimeGravity * time);

        UUExtEventDelegator.DelayFixedActionWithSeconds(this, () => {
            _gravity = backupGravity;
        }, time);
    }

    public void JumpWithTimeAndVelocity(float time, float oneTimeVelocity)
    {
        float backupGravity = _gravity;
        // Gravity of -2v/t makes a launch at v land back at its start height after t; for example,
        // v = 8 and t = 2 give g = -8.
        _gravity = -2f * oneTimeVelocity / time;

        Jump(oneTimeVelocity);

        UUExtEventDelegator.DelayFixedActionWithSeconds(this, () => {
            _gravity = backupGravity;
        }, time);
    }

    /// <summary>
    /// ジャンプを開始
    /// </summary>
    public void Jump(float jv)
    {
        // Sets the velocity rather than adding to it. The actor's airState then counts jumps: from
        // the falling state (-1) it becomes 2, otherwise it goes up by one.
        _velocity.y = jv;

        if (_actor.airState < 0) {
            _actor.airState = 2;
        } else {
            ++_actor.airState;
        }

        if (onJumped != null) {
            onJumped();
        }
    }

    Collider2D GroundCollision()
    {
        Collider2D collD = null;
        // No ground is found while rising, so a jump leaves the ground in the same frame.
        if (_velocity.y <= 0f) {
            // The cast starts one unit above last frame's transform and sweeps a radius-0.5 circle
            // toward the newly moved _position, so fast falls cannot pass through thin ground.
            Vector2 rootPos = this.transform.position; rootPos += Vector2.up;
            Vector2 dir = ((Vector2)_position) - rootPos;
            var hits = Physics2D.CircleCastAll(
                rootPos, 0.5f,
                dir.normalized, dir.magnitude,
                MUACLayerMask.Main
            );

            if (hits != null) {
                foreach (var hit in hits) {
                    // Keeps the highest hit point above the new position and snaps y up to it.
                    // Example: moved to y -0.3 over ground at 0, y becomes 0.
                    if (hit.point.y > _position.y) {
                        _position.y = hit.point.y;
                        collD = hit.collider;
                    }
                }

                if (collD != null) {
                    // Landing halves the vertical velocity instead of zeroing it.
                    _velocity.y *= 0.5f;
                    return collD;
                }
            }
        }

        return collD;
    }

    void ResetJump()
    {
        // airState 0 is the grounded, no-jump state that Jump counts up from.
        _actor.airState = 0;
    }

    /// <summary>
    /// 座標更新
    /// </summary>
    public void UpdatePosition(float dt)
    {
        // The order matters: move first, then collide against last frame's transform, and only
        // then write the transform.
        if (onUpdatePosition != null) {
            onUpdatePosition(dt);
        }

        groundCollider = GroundCollision();

        // airState becomes -1 only once falling faster than 10, so short drops keep their jump
        // count.
        if (grounded) {
            _actor.airState = 0;
        } else if (_velocity.y < -10f) {
            _actor.airState = -1;
        }

        transform.position = _position;

        // Eases the yaw toward 90 degrees plus the body offset (unless a motion disables it),
        // closing dt*90 of the gap per call; for example, dt = 0.01 closes 90 percent.
        float baseC = 90f + (_disableUpRotateOffset ? 0f : _upRotateOffset);
        float diffC = baseC - transform.localEulerAngles.y;
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y + diffC * dt * 90f, 0f);

        // Animation inputs: walk speed is vx/5, the move effect starts above 2 and foot dust needs
        // ground and more than 5.
        float absv = Mathf.Abs(_velocity.x);
        _actor.moveSpeed = _velocity.x / 5f;
        _actor.jumpSpeed = _velocity.y;

        _actor.effect.moveEffect = absv > 2f;
        _actor.effect.footDust = grounded && absv > 5f;

        // Read after the transform write, so it reflects this frame's body centre.
        _rhythmPosition = GetRhythmPosition();

        if (onChangedPosition != null) {
            onChangedPosition(this.transform);
        }

        if (onUpdated != null) {
            onUpdated(this);
        }

        // Updated after the events, so onChangedPosition and onUpdated listeners see both the
        // previous and the current rhythm position for crossing tests.
        _prevRhythmPosition = _rhythmPosition;
    }

    float GetRhythmPosition()
    {
        return _actor.centerTransform.position.x + RhythmPositionOffset;
    }

    /// <summary>
    /// リズム判定の範囲
    /// </summary>
    public MUBounds1 GetRhythmRange()
    {
        Bounds bounds = _actor.bounds;

        // World-space vertical span with one extra unit on top; for example, bounds 0..2 at
        // position y 3 give 3..6. GetRhythmBounds below is the same span without the position.
        return new MUBounds1(bounds.min.y + _position.y, bounds.max.y + _position.y + 1f);
    }

    public MUBounds1 GetRhythmBounds()
    {
        Bounds bounds = _actor.bounds;

        return new MUBounds1(bounds.min.y, bounds.max.y + 1f);
    }

    /// <summary>
    /// 自分と全ての子孫の GameObject に action を行う
    /// </summary>
    public void ActionForAll(Action<GameObject> action)
    {
        ActionForAll(transform, action);
    }

    static void ActionForAll(Transform t, Action<GameObject> action)
    {
        // Depth-first: the action runs on a parent before its children, starting with this object.
        action(t.gameObject);
        foreach (Transform child in t) {
            ActionForAll(child, action);
        }
    }

    delegate void OnReleaseMarkAction(MUACSOMark mark, MUNotesHitLevel hitLevel);

    static MUNotesHitLevel GetMarkHitLevelFromNormalizeDistance(float normalizeDistance)
    {
        // Distances more negative than -(1 - GoodLower) score 0; otherwise the score falls
        // linearly with the absolute distance. For example, 0.2 gives 0.8 and 1.5 gives 0.
        // HitAction treats 0 as a miss.
        return normalizeDistance < -(1f - MUNotesHitLevel.GoodLower)
            ? new MUNotesHitLevel(0)
            : new MUNotesHitLevel(1f - Mathf.Clamp01(Mathf.Abs(normalizeDistance)));
    }

    /// <summary>
    /// 位相に対してヒットを試みる
    /// </summary>
    MUNotesHitLevel HitMark(ElementType type, MUActSlot sas, MUActAttr sa)
    {
        MUACSOMark mark;
        return HitMark(type, sas, sa, out mark);
    }

    /// <summary>
    /// 位相に対してヒットを試みる
    /// </summary>
    MUNotesHitLevel HitMark(ElementType type, MUActSlot sas, MUActAttr sa, out MUACSOMark mark)
    {
        // Works on a copy of the slot. A candidate must exist, be a valid target and match the
        // slot (or accept All) before it is scored.
        TargetMark tgm = GetTargetMark(type, sa);
        mark = tgm.mark;
        MUNotesHitLevel hitLevel;
        if (mark != null) {
            if (mark.isValidTarget) {
                if (mark.hitSlot == MUActSlot.All || mark.hitSlot == sas) {
                    hitLevel = GetMarkHitLevelFromNormalizeDistance(tgm.normalizeDistance);

                    // The mark gets the final say: it may change the level or return null to
                    // refuse the hit.
                    hitLevel = tgm.mark.Hit(type, sas, sa, hitLevel);

                    if (hitLevel != null) {
                        // Only an accepted hit removes the mark from its slot, so a refused mark
                        // can be tried again.
                        ClearTargetMark(mark);
                    }

                    return hitLevel;
                }
            }
        }

        // Null means nothing was scored, which ReleaseAct relies on.
        return null;
    }

    /// <summary>
    /// 上位相の解放
    /// </summary>
    public void UpRhythmRelease(MUActAttr sa)
    {
    }

    MUActor.MotionID GetMotion(MUActAttr aa)
    {
        // Each colored attribute has a ground and an air variant; None and any other value fall
        // back to Idle.
        switch (aa) {
        case MUActAttr.Yellow: return grounded ? MUActor.MotionID.SpecialAct1 : MUActor.MotionID.SpecialAct2;
        case MUActAttr.Red: return grounded ? MUActor.MotionID.SpecialAct3 : MUActor.MotionID.SpecialAct4;
        case MUActAttr.Green: return grounded ? MUActor.MotionID.SpecialAct5 : MUActor.MotionID.SpecialAct6;
        }

        return MUActor.MotionID.Idle;
    }

    /// <summary>
    /// スロットを取得
    /// </summary>
    public MUActSlot GetActSlot(MUActAttr aa)
    {
        // Fixed attribute-to-direction mapping; unlisted values give Unknown.
        switch (aa) {
        case MUActAttr.None: return MUActSlot.Down;
        case MUActAttr.Yellow: return MUActSlot.Left;
        case MUActAttr.Red: return MUActSlot.Up;
        case MUActAttr.Green: return MUActSlot.Right;
        }
        return MUActSlot.Unknown;
    }

    /// <summary>
    /// 基準リズムの発火用
    /// </summary>
    public void FireRhythm(MUActSlot sas, MUActAttr aa)
    {
        MUACSOMark mark;
        // Always looks up the Rhythm slot with attribute None, whatever aa is; any reaction comes
        // from the mark's own Hit.
        HitMark(ElementType.Rhythm, sas, ActAttr.None, out mark);
    }

    /// <summary>
    /// アクションの発火用
    /// </summary>
    public void FireAct(MUActSlot sas, MUActAttr sa)
    {
        MUACSOMark mark;
        HitMark(ElementType.Action, sas, sa, out mark);
    }

    /// <summary>
    /// アクションマークに対して判定処理を行う
    /// </summary>
    public void HitAction(MUACSOMark mark, MUActSlot sas, MUNotesHitLevel hitLevel)
    {
        // A non-null level above 0 counts as a success; null and 0 both fall through to the
        // stumble branch.
        if (hitLevel != null && hitLevel > 0) {
            switch (mark.elementType) {
            case ElementType.Jump:
                // A scored jump mark smiles and jumps with the trampoline boost check.
                _faceController.PlayOneShot(this, MUActor.EyeType.Smile, MUActor.MouthType.Smile);
                Jump(ActAttr.None);
                break;

            case ElementType.Rhythm:
                // Rhythm and Action-down motions are suppressed while a hold motion or a swing is
                // active, so they do not override it.
                if (!isHolding && actorMode != ActorMode.Swing) {
                    PlayOneShotMotion(false, MUActor.MotionID.RhythmCenter);
                }
                break;

            case ElementType.Action:
                switch (mark.actionMode) {
                case MUACSOMark.ActionMode.Down:
                    if (!isHolding && actorMode != ActorMode.Swing) {
                        // Action-down motions are stretched to the section's beat-based act
                        // length.
                        PlayOneShotMotion(true, mark.actAttr);
                    }
                    break;

                case MUACSOMark.ActionMode.Hold:
                default:
                    break;
                }
                break;

            case ElementType.ActionRelease:
                if (onMarkActionRelease != null) {
                    onMarkActionRelease(sas, mark.actAttr);
                }
                break;
            }
        } else {
            // The stumble's natural length also sets how long the surprised face lasts.
            float length = PlayOneShotMotion(false, MUActor.MotionID.Stumble);
            _faceController.PlayOneShot(this, MUActor.EyeType.Surprise, MUActor.MouthType.Surprise, length);

            // PlayOneShotMotion disabled the body rotation offset; a stumble turns it back on.
            _disableUpRotateOffset = false;
        }
    }

    /// <summary>
    /// リリースタイプのアクションマークに対して判定処理を行う
    /// </summary>
    public void ReleaseAct(MUActSlot sas, MUActAttr sa)
    {
        MUACSOMark mark;
        // A release that scored a mark raises nothing here; only an unscored release is forwarded
        // straight to onMarkActionRelease.
        MUNotesHitLevel hitLevel = HitMark(ElementType.ActionRelease, sas, sa, out mark);
        if (hitLevel == null) {
            if (onMarkActionRelease != null) {
                onMarkActionRelease(sas, sa);
            }
        }
    }

    /// <summary>
    /// スキルの再生
    /// </summary>
    public void PlayActiveSkill(MUSkillRuntime skill)
    {
        // The voice clip is played even when there is no skill effect.
        _audioVoice.PlayOneShot(_voice.activeSkill);

        Color orig = _skillFx != null ? _skillFx.mainColor : Color.black;
        if (_skillFx != null) {
            _skillFx.Play();
        }

        // The glow target is 10 percent of the effect's main color, or black without an effect.
        Color dest = orig * 0.1f;
        Color currentColor = _actor.additiveColor;
        // Stops any earlier glow animation so two animations never write additiveColor at once.
        UUUpdate.Stop(_skillUpdate);

        // Flash: 0.1 s ramp up, 0.4 s hold, 0.1 s fade to black. An interrupted ramp goes straight
        // to black.
        if (skill.isFlash) {
            _skillUpdate = UUUpdates.New(new List<UUUpdate>() {
                UUAnimation.NewLinear(0.1f, (d) => {
                    _actor.additiveColor = Color.Lerp(currentColor, dest, d);
                }, (finished) => {
                    if (finished) {
                        _actor.additiveColor = dest;
                    } else {
                        _actor.additiveColor = Color.black;
                    }
                }),

                UUUpdateWait.New(0.4f),

                UUAnimation.NewLinear(0.1f, (d) => {
                    _actor.additiveColor = Color.Lerp(dest, Color.black, d);
                }, (finished) => {
                    _actor.additiveColor = Color.black;
                }),
            });
        } else {
            // Without a flash, the color ramps over 0.3 s and stays at the target until
            // StopActiveSkill.
            _skillUpdate = UUAnimation.NewLinear(0.3f, (d) => {
                _actor.additiveColor = Color.Lerp(currentColor, dest, d);
            }, (finished) => {
                if (finished) {
                    _actor.additiveColor = dest;
                } else {
                    _actor.additiveColor = Color.black;
                }
            });
        }

        // Runs on fixed steps using the actor's time object, so the actor's own time scaling
        // affects it.
        UUExtEventDelegator.FixedLoop(this, _skillUpdate, _actor.timeObject);
    }

    /// <summary>
    ///  スキルの停止
    /// </summary>
    public void StopActiveSkill()
    {
        if (_skillFx != null) {
            _skillFx.Stop();
        }

        // Fades from whatever color is showing, so stopping mid-ramp does not jump.
        Color currentColor = _actor.additiveColor;
        UUUpdate.Stop(_skillUpdate);
        _skillUpdate = UUAnimation.NewLinear(0.3f, (d) => {
            _actor.additiveColor = Color.Lerp(currentColor, Color.black, d);
        }, (finished) => {
            _actor.additiveColor = Color.black;
        });

        UUExtEventDelegator.FixedLoop(this, _skillUpdate, _actor.timeObject);
    }

    /// <summary>
    /// 自動ヒットの開始用
    /// </summary>
    public void StartAutoCollect()
    {
        _autoCollectCount++;
    }

    /// <summary>
    /// 自動ヒットの終了用
    /// </summary>
    public void EndAutoCollect()
    {
        // Never goes below zero, so an extra End call is harmless.
        if (_autoCollectCount > 0) {
            _autoCollectCount--;
        }
    }

    /// <summary>
    /// 自動ヒット状態を強制クリア用
    /// </summary>
    public void ClearAutoCollect()
    {
        _autoCollectCount = 0;
    }

    /// <summary>
    /// シンクした音楽のセクション制御に開始
    /// </summary>
    public void StartSyncMusic(SectionController sc)
    {
        _sc = sc;

        // Section changes must arrive before jumps: _gravity and _jumpVelocity stay 0 until
        // UpdateGravity runs.
        sc.onChangeSection += OnChangeSection;
        sc.onChangePositionY += OnChangePositionY;
        StartRun();
    }

    /// <summary>
    /// シンクした音楽のセクション制御を終了
    /// </summary>
    public void EndSyncMusic()
    {
        if (_sc != null) {
            _sc.onChangeSection -= OnChangeSection;
            _sc.onChangePositionY -= OnChangePositionY;

            _sc = null;
        }

        // Dropping the delegate freezes movement. UpdatePosition(0) then pushes the final state
        // (ground, transform and zero walk speed) to the actor and listeners.
        onUpdatePosition = null;
        _velocity.x = 0;
        actorMode = ActorMode.None;

        UpdatePosition(0f);
    }

    void OnChangeSection(SectionController sc)
    {
        UpdateGravity(sc);

        // An even beats-per-bar uses 2 beats and an odd one uses 3. Example: 3 beats of 0.2 s
        // gives 0.6 s, which is kept.
        if (sc.SectionBeatPerBar > 1f) {
            int tr = sc.SectionBeatPerBar % 2f == 0f ? 2 : 3;
            _sectionActLength = sc.SectionBeatLength * tr;

            // Example: 4 beats per bar with 0.5 s beats gives 1.0 s, which exceeds 0.75, so one
            // beat (0.5 s) is used.
            if (_sectionActLength > 0.75f) {
                // 0.75秒を超える場合はアクションのループ時間が合わないため、Beatに合わせる
                _sectionActLength = sc.SectionBeatLength;
            }
        } else {
            _sectionActLength = sc.SectionBeatLength;
        }

        // One quarter turn per beat; for example, 2 beats per second gives 180 degrees per second.
        _actor.effect.moveTrailRotationSpeed = 360f * 0.25f * sc.SectionBPS;
    }

    void OnChangePositionY(SectionController sc, float value)
    {
        positionY = value;
    }

    float GetRunVelocity()
    {
        // Scales a base of 5 by the stage width; a stage x scale of 10.24 gives exactly 5.
        return 5f * MUACScene.instance.stageScale.x / 10.24f;
    }

    void SetRunUpdate()
    {
        onUpdatePosition = (dt) => {
            // Gravity is integrated into vertical velocity, then clamped between -1000 and
            // MAX_JUMP_SPEED.
            _velocity.y = Mathf.Clamp(_velocity.y + dt * _gravity, -1000f, MAX_JUMP_SPEED);
            // x is not integrated from _velocity.x: it follows the stage position via
            // GetTimePositionX, and _velocity.x only drives animation.
            _position = new Vector3(GetTimePositionX(), _position.y + _velocity.y * dt, 0f);
        };

        _velocity.x = GetRunVelocity();
    }

    void StartRun()
    {
        // Re-entering Run is ignored; callers in other modes rely on this to reinstall the run
        // update.
        if (actorMode == ActorMode.Run) {
            return;
        }

        SetRunUpdate();

        actorMode = ActorMode.Run;
    }

    void UpdateGravity(SectionController sc)
    {
        float sbl = sc.SectionBeatLength;

        if (sbl > 0f) {
            // One jump should span two beats minus 0.01 s, rising for half of that.
            sbl *= 2f;
            sbl -= (0.01f);

            // Target apex height is the sequence's vertical scale plus a quarter of the actor
            // height.
            float jumpHeight = sc.sequenceData.Scale.y + height * 0.25f;
            float t = sbl * 0.5f;
            float tt = t * t;

            // From h = v*t/2 with v = -g*t: g = -2h/t^2. Example: beat 0.5 s gives t = 0.495; h =
            // 2 gives g ≈ -16.3 and v ≈ 8.08, peaking at 2.
            float g1 = -2f * jumpHeight / tt;
            _gravity = g1;
            _jumpVelocity = -g1 * t;
        }
    }

    float GetTimePositionX()
    {
        // The actor may be ahead of the stage position but is never left behind it.
        float sx = MUACScene.instance.sectionController.StagePosition;
        return _position.x < sx ? sx : _position.x;
    }

    /// <summary>
    /// ホールド開始
    /// </summary>
    public void StartHold(MUACSOMarkHold hold, MUActAttr aa)
    {
        // Only one hold at a time; a second StartHold is ignored until EndHold.
        if (_playHoldMotionInfo.id != MUActor.MotionID.Idle) {
            return;
        }

        _faceController.Play(MUActor.EyeType.Smile, MUActor.MouthType.Smile);

        SetHoldMotion(aa);

        if (onChangedHoldMode != null) {
            onChangedHoldMode(true);
        }
    }

    /// <summary>
    /// ホールド終了
    /// </summary>
    public void EndHold(MUACSOMarkHold hold)
    {
        // Ignored when no hold motion is active, so unmatched ends do nothing.
        if (_playHoldMotionInfo.id == MUActor.MotionID.Idle) {
            return;
        }

        _faceController.Stop();

        // Falls back to idle only if no one-shot motion is still playing.
        ClearHoldMotion();

        if (onChangedHoldMode != null) {
            onChangedHoldMode(false);
        }
    }

    public void StartHoldSwing(Transform holdTransform_, float holdTime_)
    {
        if (actorMode == ActorMode.Swing) {
            return;
        }

        // Drops the running one-shot without restoring it, since the swing motion is set below.
        CancelOneShotMotion();

        Vector2 startPosition = _position;
        Quaternion startRotation = _actor.centerTransform.localRotation;
        Quaternion midRotation = Quaternion.AngleAxis(30, Vector3.right);
        Quaternion endRotation = Quaternion.identity;
        Vector2 holdPositionOffset = new Vector2(0, -0.1f);

        // Phase one takes 0.1 s, tilting the body 30 degrees and sliding the hand from the start
        // toward the hold point. Phase two lasts holdTime_: it untilts over the first half of the
        // eased progress while pinning the hand 0.1 below the hold point. Completion calls
        // EndHoldSwing().
        var swingUpdate = UUUpdateQueues.New(new List<UUUpdate>(){
            UUAnimation.NewLinear(0.1f, 0f, (d) => {
                _actor.centerTransform.localRotation = Quaternion.Lerp(startRotation, midRotation, d);
                handRPosition = startPosition * (1f - d) + (Vector2)holdTransform_.position * d + holdPositionOffset;
            }),

            UUAnimation.NewEaseOut(holdTime_, 0f, (d) => {
                if (d < (0.5f)) {
                    d /= 0.5f;
                    _actor.centerTransform.localRotation = Quaternion.Lerp(midRotation, endRotation, d);
                } else {
                    _actor.centerTransform.localRotation = endRotation;
                }

                handRPosition = (Vector2)holdTransform_.position + holdPositionOffset;
            }),
        }, (finished) => {
            EndHoldSwing();
        });

        // Replacing the delegate removes gravity and ground-following; only the swing queue moves
        // the actor.
        onUpdatePosition = (dt) => {
            swingUpdate.Update(dt);
        };
        _velocity.x = GetRunVelocity();

        SetHoldMotion(MUActor.MotionID.SwingLoop, 1f);
        // Hanging counts as grounded for the jump counter, so the release jump starts from 0.
        ResetJump();

        _faceController.Play(MUActor.EyeType.Smile, MUActor.MouthType.Smile);

        actorMode = ActorMode.Swing;
    }

    public void StartSwing(float holdTime_)
    {
        // A longer hold plays the swing motion more slowly; for example, a holdTime_ of 0.6 gives
        // speed 0.5.
        SetHoldMotion(MUActor.MotionID.Swing, 0.3f / holdTime_);
    }

    public void EndHoldSwing(MUNotesHitLevel hitLevel_, MUActAttr aa_, float holdTime_, float swingHeight_)
    {
        if (actorMode != ActorMode.Swing) {
            return;
        }

        // Runs before the jump, because it zeroes the vertical velocity that the jump then sets.
        EndHoldSwing();

        if (hitLevel_ > 0) {
            // The launch uses v = 4h/T, and JumpWithTimeAndVelocity sets g = -8h/T^2, so the peak
            // rises exactly swingHeight_. Example: h = 2 and holdTime 1 give T = 0.75 and v ≈
            // 10.67.
            float jumpTime = holdTime_ * 0.75f;

            float g = 4f * swingHeight_ / jumpTime;
            JumpWithTimeAndVelocity(jumpTime, g);

            // The attribute motion spans three act lengths and is cut short on landing.
            PlayOneShotMotion(true, aa_, 3, true);
        }
    }

    void EndHoldSwing()
    {
        _velocity.y = 0;

        float motSpeed = _actor.motionSpeed;
        Quaternion rot = _actor.centerTransform.localRotation;
        float p = _position.x;

        // Over 0.2 s, x catches up with the stage position, the body straightens and motion speed
        // returns to 1; then run mode resumes.
        UUAnimation swingEnd = UUAnimation.NewEaseInOut(0.2f, (d) => {
            _position.x = MathExt.Lerp(p, GetTimePositionX(), d);
            _actor.centerTransform.localRotation = Quaternion.Lerp(rot, Quaternion.identity, d);
            _actor.motionSpeed = MathExt.Lerp(motSpeed, 1f, d);
        }, (finished) => {
            StartRun();
        });

        onUpdatePosition = (dt) => {
            // Until StartRun, y only follows the current vertical velocity, which is not changed
            // by gravity here.
            _position.y += _velocity.y * dt;
            swingEnd.Update(dt);
        };

        _faceController.Stop();
        ClearHoldMotion();
    }

    public void StartRopeRun(MUACSORope rope)
    {
        if (actorMode == ActorMode.Rope) {
            return;
        }

        onUpdatePosition = (dt) => {
            // The rope is told the actor's x and returns its sag height, which becomes the actor's
            // y.
            rope.deflectionX = _position.x = GetTimePositionX();
            _position.y = rope.deflectionY;
        };
        _velocity.x = GetRunVelocity();
        _velocity.y = 0f;

        _faceController.Play(MUActor.EyeType.Smile, MUActor.MouthType.Smile);
        actorMode = ActorMode.Rope;
    }

    public void EndRopeRun(MUACSORope rope)
    {
        if (actorMode == ActorMode.Rope) {
            // Leaving is ignored unless the actor is on the rope.
            _faceController.Stop();

            StartRun();
        }
    }

    public void StartBallRun(MUACSOBalanceBall ball)
    {
        if (actorMode == ActorMode.Ball) {
            return;
        }

        // A negative velocity makes the walk animation speed negative. The position delegate is
        // left as it was.
        _velocity.x = -GetRunVelocity();

        _faceController.Play(MUActor.EyeType.Smile, MUActor.MouthType.Smile);
        actorMode = ActorMode.Ball;
    }

    public void EndBallRun(MUACSOBalanceBall ball)
    {
        if (actorMode == ActorMode.Ball) {
            // Restores the forward animation speed before switching back to run.
            _velocity.x = GetRunVelocity();

            _faceController.Stop();

            StartRun();
        }
    }

    public void StartTrampolineRun(MUACSOTrampoline trampoline)
    {
        if (actorMode == ActorMode.Trampoline) {
            return;
        }

        onUpdatePosition = (dt) => {
            _position.x = GetTimePositionX();
            // Pins the actor to the trampoline top until JumpTrampoline.
            _position.y = trampoline.top;
        };
        _velocity.x = GetRunVelocity();
        _velocity.y = 0f;

        actorMode = ActorMode.Trampoline;
    }

    public void JumpTrampoline(MUACSOTrampoline trampoline)
    {
        if (actorMode != ActorMode.Trampoline) {
            return;
        }

        // Restores gravity integration but keeps the Trampoline mode, so EndTrampolineRun still
        // matches.
        SetRunUpdate();
    }

    public void EndTrampolineRun(MUACSOTrampoline trampoline)
    {
        if (actorMode != ActorMode.Trampoline) {
            return;
        }

        // StartRun only returns early when already in Run, so this reinstalls the run update.
        StartRun();
    }

    public void StartFireRing(MUACSOFireRing fireRing)
    {
        if (actorMode == ActorMode.FireRing) {
            return;
        }

        // The fire ring keeps normal run physics and only changes the mode.
        SetRunUpdate();

        actorMode = ActorMode.FireRing;
    }

    public void EndFireRing(MUACSOFireRing fireRing)
    {
        if (actorMode != ActorMode.FireRing) {
            return;
        }

        StartRun();
    }

    float PlayOneShotMotion(bool syncBeat, MUActAttr aa, float count = 1, bool groundedCancel = false)
    {
        return PlayOneShotMotion(syncBeat, GetMotion(aa), count, groundedCancel);
    }

    float PlayOneShotMotion(bool syncBeat, MUActor.MotionID mot, float count = 1, bool groundedCancel = false)
    {
        // With groundedCancel set, nothing plays while on the ground, and 0 is returned.
        if (groundedCancel && grounded) {
            return 0f;
        }

        float normalSpeedLength = _actor.GetMotionLength(mot);
        // Actors without this motion get nothing, and callers receive 0 as the length.
        if (normalSpeedLength == 0f) {
            return 0f;
        }

        // Stops the previous wait so its completion cannot restore over the new motion.
        UUUpdate.Stop(_playOneShotMotionInfo.update);

        if (groundedCancel) {
            // Landing will cut this motion short; the completion callback removes the handler
            // again.
            onGrounded += OnGroundedCancelOneShotMotion;
        }

        float length, speed;
        if (syncBeat) {
            // Beat-synced: the motion loops count times within count act lengths. Example: a 0.8 s
            // motion, 0.5 s act and count 3 give length 1.5 s and speed 1.6.
            length = _sectionActLength * count;
            speed = normalSpeedLength * count / length;
        } else {
            length = normalSpeedLength;
            speed = 1;
        }

        _playOneShotMotionInfo.id = mot;
        _playOneShotMotionInfo.speed = speed;
        _actor.SetMotion(mot, speed);

        // Body rotation easing is off while a one-shot motion plays.
        _disableUpRotateOffset = true;

        _playOneShotMotionInfo.update = UUUpdateWait.New(length, (finished) => {
            // The record is cleared on natural finish and on stop; update becomes null, which
            // ClearHoldMotion checks.
            _playOneShotMotionInfo.id = MUActor.MotionID.Idle;
            _playOneShotMotionInfo.speed = 0f;
            _playOneShotMotionInfo.update = null;

            onGrounded -= OnGroundedCancelOneShotMotion;

            // Only a natural finish restores a motion; a stopped wait leaves the motion to whoever
            // stopped it.
            if (finished) {
                RestoreOneShotMotion();
            }
        });

        UUExtEventDelegator.FixedLoop(this, _playOneShotMotionInfo.update, _actor.timeObject);

        return length;
    }

    void OnGroundedCancelOneShotMotion()
    {
        // On landing the wait is stopped without restoring, so the restore is done here.
        CancelOneShotMotion();
        RestoreOneShotMotion();
    }

    bool isHolding {
        get { return _playHoldMotionInfo.id != MUActor.MotionID.Idle; }
    }

    void RestoreOneShotMotion()
    {
        // Holding wins over idle, so a one-shot played during a hold returns to the hold loop.
        if (isHolding) {
            // ホールド状態に戻す
            _actor.SetMotion(_playHoldMotionInfo.id, _playHoldMotionInfo.speed);
        } else {
            // 待機状態に戻す
            _disableUpRotateOffset = false;
            _actor.SetMotion(MUActor.MotionID.Idle, 1f);
        }
    }

    void CancelOneShotMotion()
    {
        UUUpdate.Stop(ref _playOneShotMotionInfo.update);
    }

    void SetHoldMotion(MUActAttr aa)
    {
        SetHoldMotion(GetMotion(aa));
    }

    void SetHoldMotion(MUActor.MotionID mot)
    {
        float normalSpeedLength = _actor.GetMotionLength(mot);
        if (normalSpeedLength == 0f) {
            return;
        }

        // Speed makes one motion cycle last one act length; for example, 0.8 s over 0.4 s gives 2.
        SetHoldMotion(mot, normalSpeedLength / _sectionActLength);
    }

    void SetHoldMotion(MUActor.MotionID mot, float speed)
    {
        // Body rotation easing is off while a hold motion plays.
        _disableUpRotateOffset = true;

        _playHoldMotionInfo.id = mot;
        _playHoldMotionInfo.speed = speed;
        _actor.SetMotion(mot, speed);
    }

    void ClearHoldMotion()
    {
        // A running one-shot is left alone; its completion sees no hold and returns to idle
        // itself.
        if (_playOneShotMotionInfo.update == null) {
            _disableUpRotateOffset = false;
            _actor.SetMotion(MUActor.MotionID.Idle, 1f);
        }

        _playHoldMotionInfo.id = MUActor.MotionID.Idle;
        _playHoldMotionInfo.speed = 0f;
    }

    /// <summary>
    /// アクタの状態
    /// </summary>
    public enum ActorMode
    {
        /// <summary>
        /// Each Start method compares the current mode with its own value to ignore repeated entry.
        /// None is set by EndSyncMusic.
        /// </summary>
        None,      //!< なし
        Run,       //!< 走り
        Swing,     //!< ぶらさがり
        Rope,      //!< ロープ上走り
        Ball,      //!< 球上走り
        Trampoline,//!< トランポリン
        FireRing,  //!< 火の輪ジャンプ
    }

    /// <summary>
    /// Serializable so the clips can be assigned in the inspector.
    /// </summary>
    [Serializable]
    public struct Voice
    {
        public AudioClip activeSkill;
        public AudioClip passiveSkill;
    }

    /// <summary>
    /// ターゲット情報
    /// </summary>
    private struct TargetMark
    {
        /// <summary>
        /// The mark reference and its normalized distance always change together, through Set and
        /// Clear.
        /// </summary>
        private MUACSOMark _mark;
        private float _normalizeDistance;

        public MUACSOMark mark {
            get { return _mark; }
        }

        public float normalizeDistance {
            get { return _normalizeDistance; }
        }

        /// <summary>
        /// 設定
        /// </summary>
        public void Set(MUACSOMark mark_, float normalizeDistance_)
        {
            // An empty slot always accepts. Otherwise the smaller signed distance wins, so -0.1
            // replaces 0.3 even though its absolute value is not smaller.
            if (_mark == null || _normalizeDistance > normalizeDistance_) {
                _mark = mark_;
                _normalizeDistance = normalizeDistance_;
            }
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear()
        {
            _mark = null;
            // float.MaxValue keeps the empty state distinct; the null mark check alone already
            // lets the next Set replace it.
            _normalizeDistance = float.MaxValue;
        }

        /// <summary>
        /// 指定マークのクリア
        /// </summary>
        public void Clear(MUACSOMark mark_)
        {
            // Removes only the same mark, so a closer replacement survives a late clear of the old
            // one.
            if (_mark == mark_) {
                Clear();
            }
        }
    }

    struct PlayOneShotMotionInfo
    {
        public MUActor.MotionID id;
        public float speed;
        /// <summary>
        /// Non-null only while a one-shot wait is running.
        /// </summary>
        public UUUpdate update;
    }

    struct PlayHoldMotionInfo
    {
        /// <summary>
        /// An id of Idle means no hold is active.
        /// </summary>
        public MUActor.MotionID id;
        public float speed;
    }
}
