/*
 * Groups the MUHomeActor children under this object into one favorite and the rest, found lazily
 * on first use. Selection lives in the Animator's integer parameter rather than a field. Start
 * hooks the state-machine behaviours named "Idle" and "Select", and entering Select raises
 * onSelected. Locking and unlocking selection only forward true or false to subscribers, and this
 * class stores no lock state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UU;

public class MUHomeActorLayout : MonoBehaviour {
    public static readonly int HASH_SelectedPositionNo = Animator.StringToHash("SelectedPositionNo");

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Transform[] _cameraTransforms;

    public Transform[] cameraTransforms {
        get { return _cameraTransforms; }
    }

    public MUHomeActor[] otherActors {
        get {
            _InitActors();
            return _otherActors;
        }
    }

    public MUHomeActor favoriteActor {
        get {
            _InitActors();
            return _favoriteActor;
        }
    }

    private MUHomeActor[] _otherActors;
    private MUHomeActor _favoriteActor;

    /// <summary>
    /// Checks the favorite first, then the others in child order, skipping destroyed entries.
    /// Returns null when no actor has the id.
    /// </summary>
    public MUHomeActor FindActor(int charaId) {
        _InitActors();
        if (_favoriteActor != null && _favoriteActor.charaId == charaId) {
            return _favoriteActor;
        }
        foreach (var e in otherActors) {
            if (e != null && e.charaId == charaId) {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// The cache is keyed on the favorite being null. Only the first child flagged as favorite
    /// becomes the favorite, and every other child, flagged or not, goes into the others array. If
    /// no child is flagged, the whole scan is redone on every call, because the favorite never gets
    /// set.
    /// </summary>
    private void _InitActors() {
        if (_favoriteActor == null) {
            var list = GetComponentsInChildren<MUHomeActor>();
            var other = new List<MUHomeActor>();
            foreach (var e in list) {
                if (_favoriteActor == null && e.favoriteActor) {
                    _favoriteActor = e;
                } else {
                    other.Add(e);
                }
            }
            _otherActors = other.ToArray();
        }
    }

    /// <summary>
    /// Setting this writes the Animator parameter, and the state machine's transitions decide what
    /// follows. The getter returns whatever the Animator currently holds.
    /// </summary>
    public int selectedPositionNo {
        get { return _animator.GetInteger(HASH_SelectedPositionNo); }
        set { _animator.SetInteger(HASH_SelectedPositionNo, value); }
    }

    public event System.Action<bool> onLockActorSelection;
    public event System.Action onSelected;

    private void Start() {
        // Handlers are attached by event name. Behaviours with any other name are ignored. The
        // Idle handlers and the Select exit handler do nothing.
        var behaviours = _animator.GetBehaviours<MUSMBEvent>();
        foreach (var v in behaviours) {
            switch (v.eventName) {
                case "Idle":
                    v.onStateEnter += Idle_onStateEnter;
                    v.onStateExit += Idle_onStateExit;
                    break;
                case "Select":
                    v.onStateEnter += Select_onStateEnter;
                    v.onStateExit += Select_onStateExit;
                    break;
            }
        }
    }

    private void Idle_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
    
    private void Idle_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
 
    /// <summary>
    /// This is the only place onSelected is raised, so it fires each time the Animator enters the
    /// Select state.
    /// </summary>
    private void Select_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (onSelected != null) {
            onSelected();
        }
    }

    private void Select_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
    
    public void LockActorSelection() {
        if (onLockActorSelection != null) {
            onLockActorSelection(true);
        }
    }
    public void UnlockActorSelection() {
        if (onLockActorSelection != null) {
            onLockActorSelection(false);
        }
    }
}
