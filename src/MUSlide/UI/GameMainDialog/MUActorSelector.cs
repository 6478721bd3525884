/*
 * Shows a ring of character actors around this object and turns the ring so that the chosen actor
 * stands at the front. Awake builds one SelectorActor per base character, spaced evenly by
 * _stepAngle. Start queues and loads their appearance resources, and isLoaded turns true once
 * every load callback has run. SetActiveActors chooses which actors are shown and numbers them
 * again, and _position indexes into _activeActors. Move turns the ring by a number of steps,
 * animates each actor along the circle and reports one combined result after all actors finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// アクター選択画面.
/// </summary>
public class MUActorSelector : MonoBehaviour {
    /// <summary>
    /// The order of this list sets each actor's starting slot on the ring; with 8 entries, Awake
    /// sets a step of 45 degrees.
    /// </summary>
    private static readonly MUChara.ID[] s_baseCharaList = {
        MUChara.ID.Ayari, MUChara.ID.Momo, MUChara.ID.Nanase, MUChara.ID.Waon,
        MUChara.ID.Nao, MUChara.ID.Masiro, MUChara.ID.Hatuhi, MUChara.ID.Yura
    };

    // 円の半径.
    private const float RADIUS = 6f;

    /// <summary>
    /// アクター選択作業クラス.
    /// </summary>
    private class SelectorActor {
        private MUActorSelector _owner;
        private MUChara.ID _actorId;
        private MUActor _actor;
        /// <summary>
        /// Slot of this actor among the shown actors; SetActiveActors sets it to -1 when the actor
        /// is hidden.
        /// </summary>
        private int _index;
        /// <summary>
        /// Running move animation; Move stops it before starting a new one so that two animations
        /// never write the same transform.
        /// </summary>
        private UUUpdate _update;
        private bool _isActive = true;
        /// <summary>
        /// Offset of the slot at angle zero, RADIUS units along -z; rotating it about the y axis
        /// places each slot.
        /// </summary>
        private static readonly Vector3 Direction = new Vector3(0, 0, -RADIUS);

        public SelectorActor(MUActorSelector owner_, MUChara.ID cid, int index_) {
            _owner = owner_;
            _actorId = cid;
            // The actor is created under the selector's transform and given the selector's layer,
            // so it draws on the same layer as the selector.
            _actor = MUActor.AddActor(_owner.transform);
            _actor.SetLayerToAll(_owner.gameObject.layer);
            _index = index_;
        }

        public int index {
            get { return _index; }
            set { _index = value; }
        }
        public MUChara.ID actorId {
            get { return _actorId; }
        }
        public MUActor actor {
            get { return _actor; }
        }
        public bool isActive {
            get { return _isActive; }
            set {
                // Hiding or showing also switches the underlying actor on or off.
                _isActive = value;
                _actor.SetActive(_isActive);
            }
        }

        /// <summary>
        /// クリーンアップ.
        /// </summary>
        public void Cleanup() {
        }

        /// <summary>
        /// リソース読み込みリクエストのリストを追加.
        /// </summary>
        /// <param name="requests">リクエストを追加するリスト.</param>
        /// <param name="completion">読み込み完了通知.</param>
        public void AddResourcesRequests(List<UUResources.IRequest> requests, Action<UUResources.ResultCode> completion) {
            var userData = MUGameManager.instance.ownUserData;
            MUActorAppearances actorAppearances;
            // A non-zero user id uses that user's stored appearance; otherwise a default
            // appearance is built from the character id alone.
            if (userData.userId != 0) {
                actorAppearances = userData.GetActorAppearances(_actorId);
            } else {
                actorAppearances = new MUActorAppearances((int)_actorId, 1, (int)_actorId, 1, 1);
            }
            requests.Add(MUActor.GetLoadRequests(actorAppearances,
                    MUActSetData.GetDefault(),
                    (UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary mot)
                        => {
                            // The loaded resource set and motion overrides go onto the actor
                            // before completion is called; completion is called whatever the
                            // result code is.
                            _actor.SetAppearance(ars);
                            _actor.SetOverrideMotions(mot);

                            if (completion != null) {
                                completion(code);
                            }
                        }));
        }

        /// <summary>
        /// アクターの位置を変更する.
        /// </summary>
        /// <param name="p">選択している位置.</param>
        public void SetPosition(int p) {
            float sa = _owner._stepAngle;
            // The angle is stepAngle * (index - p). Example: 8 actors, step 45 and p = 2 put actor
            // 2 at angle 0, i.e. at (0,0,-6), and actor 3 at 45 degrees. Each actor then faces
            // Vector3.back.
            _actor.rootTransform.localPosition = Quaternion.AngleAxis(sa * (-p + _index), Vector3.up) * Direction;
            _actor.rootTransform.localRotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
        }

        /// <summary>
        /// 現在の位置を角度に変換する.
        /// </summary>
        public float GetCurrentAngle() {
            // Negating the position and taking Atan2(x, z) gives the placement angle, and the
            // extra minus sign flips it. Actor 0, placed at stepAngle * (0 - p), therefore reads
            // back stepAngle * p; for example, step 45 and p = 3 give 135.
            var cp = -_actor.rootTransform.localPosition;
            float angle = -MathExt.ToDeg(Mathf.Atan2(cp.x, cp.z));
            return angle;
        }

        /// <summary>
        /// アクターの移動アニメーション.
        /// </summary>
        /// <param name="mb">動作実行MonoBehaviour.</param>
        /// <param name="p">動作後の選択位置.</param>
        /// <param name="completion">移動完了通知.</param>
        public void Move(MonoBehaviour mb, int p, Action<bool> completion = null) {
            float sa = _owner._stepAngle;
            // sr rotates Direction back onto the current position, so the path starts from where
            // the actor stands now, even in the middle of an earlier move.
            var sr = Quaternion.LookRotation(-_actor.rootTransform.localPosition, Vector3.up);
            var er = Quaternion.AngleAxis((-p + _index) * sa, Vector3.up);
            Vector3 cv = sr * Direction;
            Vector3 dv = er * Direction;
            // The sign of the cross product shows which way round the circle the path goes. The
            // actor's facing is turned 90 degrees from the radius so that it looks along its path.
            var dir = Quaternion.AngleAxis(Vector3.Cross(cv, dv).y < 0 ? 90f : -90f, Vector3.up);
            var sd = _actor.rootTransform.localRotation;
            var ed = Quaternion.LookRotation(Vector3.back, Vector3.up);
            float ang = Quaternion.Angle(sr, er);
            // A 45 degree turn gives 45 * 0.5 / 30 = 0.75 as the length passed to the animation.
            float duration = ang * 0.5f / 30f;
            float start = 0;
            duration -= start;

            UUUpdate.Stop(_update);

            // Starting prev at minus the current speed carries an ongoing move's speed into the
            // first update of this one; moveSpeed is the change in progress per update, times 100.
            float prev = -_actor.moveSpeed * 0.01f;
            Action<float> onUpdate = (float d) => {
                var cr = Quaternion.Lerp(sr, er, d);
                _actor.rootTransform.localPosition = cr * Direction;
                // During the first 20% of progress the facing blends from its start to the path
                // direction. During the last 20% it blends to facing back. In between it follows
                // the path.
                if (d < 0.2f) {
                    _actor.rootTransform.localRotation = Quaternion.Lerp(sd, cr * dir, d / 0.2f);
                } else if (d > 0.8f) {
                    _actor.rootTransform.localRotation = Quaternion.Lerp(cr * dir, ed, (d - 0.8f) / 0.2f);
                } else {
                    _actor.rootTransform.localRotation = cr * dir;
                }
                _actor.moveSpeed = (d - prev) / 0.01f;
                prev = d;
            };
            Action<bool> onFinished = (bool finished) => {
                // The speed goes back to zero only when the run completes. An unfinished run
                // leaves the speed as it was, which the next Move reads.
                if (finished) {
                    _actor.moveSpeed = 0;
                }
                _update = null;
                if (completion != null) {
                    completion(finished);
                }
            };
            // An actor at rest gets an ease-in-out curve. One still moving at 0.3 or faster gets
            // only ease-out, so it does not slow down and start again.
            if (_actor.moveSpeed < 0.3f) {
                _update = UUAnimation.NewEaseInOut(duration, start, onUpdate, onFinished);
            } else {
                _update = UUAnimation.NewEaseOut(duration, start, onUpdate, onFinished);
            }
            mb.Loop(_update);
        }
    }

    /// <summary>
    /// Index into _activeActors of the actor at the front of the ring.
    /// </summary>
    private int _position;
    [SerializeField]
    private Camera _renderCamera;
    /// <summary>
    /// Angle between neighbouring slots: 360 divided by the number of shown actors.
    /// </summary>
    private float _stepAngle;
    /// <summary>
    /// Every actor, in base list order, whether shown or hidden.
    /// </summary>
    private List<SelectorActor> _actors = new List<SelectorActor>();
    [NonSerialized]
    private List<SelectorActor> _activeActors = new List<SelectorActor>();
    private bool _isLoaded;

    /// <summary>
    /// 生成してリソース読み込みリクエストを追加する.
    /// </summary>
    /// <param name="transform">親.</param>
    /// <param name="requests">リクエストを追加するリスト.</param>
    private static MUActorSelector CreateAndAddResourcesRequests(Transform transform, List<UUResources.IRequest> requests) {
        // Creates the selector as a child of transform from the named asset path, then fills in
        // its load requests.
        MUActorSelector selector = UUExt.AddChild<MUActorSelector>(transform, "Dialog/MUActorSelector");
        selector.AddResourcesRequests(requests);
        return selector;
    }

    /// <summary>
    /// 生成してリソースを読み込む.
    /// </summary>
    /// <param name="transform">親.</param>
    public static MUActorSelector CreateAndLoadResources(Transform transform) {
        List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
        MUActorSelector selector = CreateAndAddResourcesRequests(transform, requests);
        // LoadGroup starts the loads and returns; isLoaded shows when all have completed.
        UUResources.RequestGroup.LoadGroup(requests.ToArray());
        return selector;
    }

    public Camera renderCamera {
        get { return _renderCamera; }
    }

    public bool isLoaded {
        get { return _isLoaded; }
    }

    public MUChara.ID selectedActor {
        get {
            // The getter indexes _activeActors directly, so it needs at least one shown actor.
            return _activeActors[_position].actorId;
        }
        set {
            // Looks the id up among the shown actors and places every actor, hidden ones too, with
            // no animation.
            _position = _activeActors.FindIndex((v) => v.actorId == value);

            foreach (var actor in _actors) {
                actor.SetPosition(_position);
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    void Awake() {
        // 360 / 8 = 45 degrees per slot before any filtering.
        _stepAngle = 360f / s_baseCharaList.Length;
        for (int i = 0; i < s_baseCharaList.Length; i++) {
            _actors.Add(new SelectorActor(this, s_baseCharaList[i], i));
        }
        // All actors start out shown, each with its list position as its index.
        _activeActors = new List<SelectorActor>(_actors);

        foreach (var actor in _activeActors) {
            actor.SetPosition(_position);
        }
    }

    void Start() {
        List<UUResources.IRequest> requests = new List<UUResources.IRequest>();

        AddResourcesRequests(requests);
        UUResources.RequestGroup.LoadGroup(requests.ToArray());
    }

    void OnDestroy() {
        Cleanup();
    }

    void Cleanup() {
    }

    /// <summary>
    /// 表示するアクターをセットする.
    /// </summary>
    /// <param name="actorIds">表示するアクターIDリスト.</param>
    /// <param name="deactive">falseなら指定したIDのみ、trueなら指定したID以外を表示する.</param>
    public void SetActiveActors(List<int> actorIds, bool deactive = false) {
        // Each int is cast to an id without any check and passed to the typed overload.
        List<MUChara.ID> convIds = new List<MUChara.ID>();

        foreach (var actorId in actorIds) {
            convIds.Add((MUChara.ID)actorId);
        }
        SetActiveActors(convIds, deactive);
    }

    /// <summary>
    /// 表示するアクターをセットする.
    /// </summary>
    /// <param name="actorIds">表示するアクターIDリスト.</param>
    /// <param name="deactive">falseなら指定したIDのみ、trueなら指定したID以外を表示する.</param>
    public void SetActiveActors(List<MUChara.ID> actorIds, bool deactive = false) {
        // A new list is built, and indexes follow base list order, so the ring keeps the base
        // order with hidden actors left out.
        _activeActors = new List<SelectorActor>();

        Func<SelectorActor, bool> selector;
        if (deactive) {
            // deactive = true shows every actor not in the list.
            selector = (a) => actorIds.IndexOf(a.actorId) < 0;
        } else {
            selector = (a) => actorIds.IndexOf(a.actorId) >= 0;
        }

        foreach (var actor in _actors) {
            if (selector(actor)) {
                actor.isActive = true;
                actor.index = _activeActors.Count;
                _activeActors.Add(actor);
            } else {
                actor.isActive = false;
                actor.index = -1;
            }
        }
        _stepAngle = 360f / _activeActors.Count;
        // After filtering, the selection goes back to the first shown actor and the ring snaps
        // there.
        _position = 0;

        foreach (var actor in _activeActors) {
            actor.SetPosition(_position);
        }
    }

    /// <summary>
    /// 読み込みリクエスト一覧を取得する.
    /// </summary>
    public void AddResourcesRequests(List<UUResources.IRequest> requests) {
        // The callbacks share loadedCount. isLoaded turns true when the count reaches the number
        // of all actors, whatever the result codes.
        int loadedCount = 0;
        foreach (var actor in _actors) {
            actor.AddResourcesRequests(requests, (code) => {
                ++loadedCount;

                if (_actors.Count == loadedCount) {
                    _isLoaded = true;
                }
            });
        }
    }

    public void SetAppearances(MUChara.ID id, MUActor.ResourceSet ars) {
        // Only shown actors are searched, so an id that is hidden or not present changes nothing.
        var actor = _activeActors.Find((v) => v.actorId == id);

        if (actor != null) {
            actor.actor.SetAppearance(ars);
        }
    }

    private int ClampPosition(int p) {
        if (p < 0) {
            // Wraps negative values upward. With 5 actors, -1 becomes -1 + 5 * (0 / 5 + 1) = 4,
            // and -6 becomes -6 + 10 = 4.
            p += _activeActors.Count * ((-p - 1) / _activeActors.Count + 1);
        } else {
            p %= _activeActors.Count;
        }
        return p;
    }

    private int GetCurrentPosition() {
        // Reads the ring's real angle from actor 0, which always sits at stepAngle * position. The
        // result therefore also holds in the middle of an animation.
        float angle = _activeActors[0].GetCurrentAngle();

        if (angle < 0) {
            angle += 360f;
        }

        // Rounds to the nearest slot. With step 45, an angle of 350 gives 7.78, which rounds to 8,
        // and 8 % 8 = 0.
        return Mathf.RoundToInt(angle / _stepAngle) % _activeActors.Count; 
    }

    //  指定した値IDの値が値H以上にならないように補正する.
    private int CirculationClamp(int p, int h) {
        // Same wrapping as ClampPosition, but with h given by the caller.
        if (p < 0) {
            p += h * ((-p - 1) / h + 1);
        } else {
            p %= h;
        }
        return p;
    }

    //  指定した値IDの値から指定したIDの値までの循環による値の差分.
    public int CirculationDifference(int a, int b, int h) {
        // 差を循環内に収める.
        int ca = CirculationClamp(a, h);
        int cb = CirculationClamp(b, h);

        // The difference is taken after wrapping and does not go the shorter way round. With a =
        // 7, b = 1 and h = 8, the result is -6, not +2.
        if (ca > cb) {
            int d = ca - cb;
            return -d;
        } else {
            int d = cb - ca;
            return d;
        }
    }

    /// <summary>
    /// 選択中のアクターを回転移動させる.
    /// </summary>
    /// <param name="mv">移動量.</param>
    public void Move(int mv, Action<bool> completion = null) {
        if (_activeActors.Count <= 0 || mv == 0) {
            return;
        }
        // The step count is added to the slot the ring shows now, so repeated input during an
        // animation builds on the visible slot.
        int currentPosition = GetCurrentPosition();

        // 移動後の位置.
        int newPosition = ClampPosition(currentPosition + mv);
        // If the target is already selected, nothing animates and completion is not called.
        if (_position == newPosition) {
            return;
        }
        _position = newPosition;

        int count = 0;
        int finishCount = 0;

        // The counters are shared by all callbacks. completion runs once, after the last actor
        // reports, and gets true only if every actor finished.
        foreach (var actor in _activeActors) {
            actor.Move(this, _position,
                (bool finished) => {
                    ++count;
                    if (finished) {
                        ++finishCount;
                    }
                    if (count == _activeActors.Count) {
                        bool isFinished = (count == finishCount);

                        if (completion != null) {
                            completion(isFinished);
                        }
                    }
                });
        }
    }

    public void WaitLoading(Action action) {
        // The progress display stays up until loading finishes.
        MUGameManager.instance.BeginWWWProgress();

        // 初期読み込み完了を待機する.
        this.Loop(() => {
            if (!isLoaded) {
                return true;
            }

            MUGameManager.instance.EndWWWProgress();
            action();
            return false;
        });
    }

    public int GetTargetMoveCount(MUChara.ID target) {
        int currentPosition = _position;
        // Steps are counted in both directions and the shorter way is returned, negative for
        // reverse. Example: 8 actors, position 1, target at 6 give forward 5 and reverse -3, so
        // the result is -3. On a tie (4 and -4) the reverse count is returned.
        int countFwd = 0;
        int countRev = 0;

        currentPosition = _position;
        while (_activeActors[currentPosition].actorId != target) {
            currentPosition = ClampPosition(currentPosition + 1);
            ++countFwd;
        }

        currentPosition = _position;
        while (_activeActors[currentPosition].actorId != target) {
            currentPosition = ClampPosition(currentPosition - 1);
            --countRev;
        }

        return (countFwd < -countRev) ? countFwd : countRev;
    }

    public IEnumerator SelectCastForTutorial(MUChara.ID target, MUChara.ID currentId, string showButtonName, Action<MUChara.ID> selectedId) {
        // Selects currentId first, so the step count is measured from there.
        selectedActor = currentId;
        var mvc = GetTargetMoveCount(target);

        // Marks the button, waits for loading after it is pressed and shows the navigation dialog
        // aimed at target. The coroutine yields one frame at a time until the dialog's last
        // callback sets selectFinished. It ends at once if currentId is already the target.
        if (mvc != 0) {
            bool selectFinished = false;
            MUGameManager.Tutorial.NavigateButton(showButtonName, (bool finished) => {
                WaitLoading(() => {
                    MUDCActorSelector.ShowNavigation(this, () => {
                        selectedId(selectedActor);
                    }, null, null, null, null, () => {
                        selectFinished = true;
                    }, target);
                });
            }, MUUINavigateMarkers.NaviType.ArrowDown);

            while (!selectFinished) {
                yield return null;
            }
        } else {
            yield break;
        }
    }

}
