/*
 * Base stage mark that tracks the actor on every update, shrinks a timing ring as the actor
 * approaches, pulses to the beat and turns a player input into a hit level. Init shows the body
 * and subscribes to beat and actor events. OnUpdatedAvatar measures distance, flags the pass and
 * sets or drops the mark as the actor's target. Hit and Miss both go through DoHit, which plays
 * effects, reports the result and releases the mark.
 */
using UnityEngine;

using Weltavan.ActionPart.Stage;

public class MUACSOMark : MUACStageElement {

	public enum ActionMode {
		None,
		Down,
		Hold,
		Release,
		StartSwing,
	}

	public delegate void OnHit(ElementType type, MUActSlot sas, MUActAttr sa, MUACSOMark mark, MUNotesHitLevel hitLevel);

	public event OnHit onHit;

	/// <summary>
	/// The base ignores assignments to these virtual properties, so Init's actionMode = Down only
	/// takes effect in a subclass that overrides them.
	/// </summary>
	public virtual bool isValidTarget {
		get {
			return true;
		}
		set {
		}
	}

	public virtual ActionMode actionMode {
		get {
			return ActionMode.Down;
		}
		set {
		}
	}

	public virtual MUActSlot hitSlot {
		get {
			return MUActSlot.Unknown;
		}
		set {
		}
	}

	public bool isPassing {
		get {
			return _isPassing;
		}
	}

	/// <summary>
	/// Indexed by the mark's element type value. Hit treats an input as the right kind only when
	/// its type equals the entry.
	/// </summary>
	static private ElementType[] s_hitTypes = new ElementType[] {
		ElementType.None,
		ElementType.Rhythm,
		ElementType.Action,
		ElementType.Rhythm,
		ElementType.ActionRelease
	};

	[SerializeField]
	protected GameObject _body;

	[SerializeField]
	protected GameObject _beatBody;

	[SerializeField]
	protected SpriteRenderer _mark;

	[SerializeField]
	protected SpriteRenderer _timing;

	protected float _distanceLevel;
	protected float _beatScale;
	protected float _beatRotation;
	protected bool _isPassing;

	private UUUpdate _beatAnim;

	public virtual MUActAttr actAttr {
		get {
			return MUActAttr.None;
		}
		set {
		}
	}

	protected override void Awake() {
		base.Awake();
		// Faces along the camera's forward direction flattened to the horizontal plane, so the
		// mark stays upright.
		var look = MUACScene.instance.mainCamera.transform.forward;
		look.y = 0f;
		transform.rotation = Quaternion.LookRotation(look);
	}

	public virtual void Init() {
		_body.SetActive(true);
		_isPassing = false;
		actionMode = ActionMode.Down;
		var scene = MUACScene.instance;
		scene.sectionController.onChangeBeatAnimation += PlayBeatAnimation;
		scene.actor.onUpdated += OnUpdatedAvatar;
	}

	private void OnInitialized () {
	}
		
	public void Init(Vector2 p) {
		Init();
		this.SetLocalPositionXY(p.x, p.y);
		OnInitialized();
	}

	public void Init(float x, float y) {
		Init();
		this.SetLocalPositionXY(x, y);
		OnInitialized();
	}

	public void Init(Vector3 localPosition, MUActAttr aa) {
		Init();
		transform.localPosition = localPosition;
		this.actAttr = aa;
		OnInitialized();
	}

	public void Init(float x, float y, MUActAttr aa) {
		Init(x, y);
		this.actAttr = aa;
		OnInitialized();
	}

	public void Init(MUActAttr aa) {
		Init();
		this.actAttr = aa;
		OnInitialized();
	}

	protected override void OnRelease() {
		ClearEvents();
		onHit = null;
		base.OnRelease();
	}

	private void ClearEvents() {
		var scene = MUACScene.instance;
		// The null checks let release run even when the scene's controller or actor is already
		// gone.
		if(scene.sectionController != null) {
			scene.sectionController.onChangeBeatAnimation -= PlayBeatAnimation;
		}
		if(scene.actor != null) {
			scene.actor.onUpdated -= OnUpdatedAvatar;
		}
		UUUpdate.Stop(ref _beatAnim);
	}


	private void Lost(MUACActorController actor) {
		// A mark that was already passed and then leaves scope is resolved as a hit with level 0
		// and no input type.
		if(_isPassing) {
			Hit(ElementType.None, MUActSlot.Unknown, MUActAttr.None, new MUNotesHitLevel(0));
		}
		actor.ClearTargetMark(this);
	}

	private void OnUpdatedAvatar(MUACActorController actor) {
		if(!_body.activeSelf) {
			return;
		}
		var p = actor.rhythmPosition;
		var bounds = actor.GetRhythmRange();
		var pos = transform.position;
		float ts = MUACActorController.TargetScope;
		// st is the mark's distance ahead of the actor in stage units, and hr is that distance as
		// a fraction of the target scope. For example, st = 0.5 gives distanceLevel 0.75 unless hr
		// falls below -(1 - GoodLower).
		float rdist = pos.x - p;
		float st = rdist / MUACScene.instance.stageScale.x;
		float s = Mathf.Abs(st);
		float hr = st / ts;
		distanceLevel = hr < -(1f - MUNotesHitLevel.GoodLower) ? -1f : 1f - st / 2;
		// If the mark is outside the actor's vertical range (with a 0.5 margin) or farther than
		// the target scope in either direction, it is dropped from targeting.
		if(!bounds.Contains(pos.y, 0.5f) || s > MUACActorController.TargetScope) {
			Lost(actor);
			return;
		}
		var prevPos = actor.prevRhythmPosition;
		// True only on the update where the rhythm position crosses the mark's x.
		if(p >= pos.x && prevPos < pos.x) {
			_isPassing = true;
			// When auto-collecting, the matching input is replayed through the UI controller for
			// the type or action mode, and the mark is not set as target.
			if(actor.isAutoCollecting) {
				var scene = MUACScene.instance;
				switch(elementType) {
					case ElementType.Rhythm:
					case ElementType.Jump:
						scene.uiActionController.InvokeRhythmTap(this.actAttr, 0.1f);
						break;
					default:
						switch(this.actionMode) {
							case ActionMode.Hold:
							case ActionMode.StartSwing:
								scene.uiActionController.InvokeAction(this.actAttr);
								break;
							case ActionMode.Release:
								scene.uiActionController.InvokeActionRelease(this.actAttr);
								break;
							case ActionMode.Down:
								scene.uiActionController.InvokeActionTap(this.actAttr, 0.1f);
								break;
						}
						break;
				}
				return;
			}else{
				MUACScene.instance.PassedMark(this);
			}
		}
		actor.SetTargetMark(this, hr);
	}

	public float distanceLevel {
		get {
			return _distanceLevel;
		}
		set {
			_distanceLevel = value;
			UpdateScale();
		}
	}

	public void Passing() {
		_isPassing = true;
	}

	public void Miss() {
		DoHit(ElementType.None, MUActSlot.Unknown, MUActAttr.None, new MUNotesHitLevel(0));
		MUACScene.instance.actor.ClearTargetMark(this);
	}

	private bool DoHit(ElementType type, MUActSlot sas, MUActAttr sa, MUNotesHitLevel hitLevel) {
		if(!_body.activeSelf) {
			return false;
		}
		// Unsubscribing first stops further tracking and beat updates. The hidden body then makes
		// any second hit return false.
		ClearEvents();
		var scene = MUACScene.instance;
		_body.SetActive(false);
		scene.MarkHitEffect(elementType, transform, (int)hitLevel, _beatBody.transform.localScale.x, _mark.sprite);
		scene.MarkHitTextEffect(transform, (int)hitLevel);
		if(hitLevel > 0) {
			scene.MarkGetEffect(elementType, transform, this.actAttr);
		}
		// onHit must fire here, before OnRelease clears it.
		if(onHit != null) {
			onHit(type, sas, sa, this, hitLevel);
		}
		scene.playData.HitNotes(type, sas, hitLevel);
		OnRelease();
		MUACScene.instance.actor.HitAction(this, sas, hitLevel);
		return true;
	}

	public MUNotesHitLevel Hit(ElementType type, MUActSlot asl, MUActAttr aa, MUNotesHitLevel hitLevel) {
		// A wrong input type is a miss; the right type with the wrong attribute loses one level.
		// Null is returned when the mark was already hit.
		if(s_hitTypes.SafeGet(this.elementType) != type) {
			hitLevel.SetMiss();
		} else if(actAttr != aa) {
			--hitLevel;
		}
		return DoHit(type, asl, aa, hitLevel) ? hitLevel : null;
	}

	private void PlayBeatAnimation() {
		if(gameObject.activeInHierarchy) {
			// Stops the running pulse so repeated beats don't stack animations.
			UUUpdate.Stop(_beatAnim);
			_beatAnim = UUUpdateQueues.New(
				UUStandardAnimation.GetBounce(.15f, 1f, (d) => {
					_beatScale = d * .3f;
					UpdateScale();
					_beatRotation = d * 15f;
					_beatBody.SetLocalEulerAngleZ(_beatRotation);
				})
			);
			this.FixedLoop(_beatAnim, MUACScene.timeObject);
		}
	}

	protected virtual void UpdateScale() {
		// A negative distanceLevel hides the timing ring. Otherwise the ring's scale runs from 1
		// at level 0 down to 0.66 at level 1, and the beat body grows by up to 0.3 during a pulse.
		if(_distanceLevel < 0) {
			_timing.gameObject.SetActive(false);
		}else{
			_timing.gameObject.SetActive(true);
			_timing.transform.SetLocalScaleXY(1f - Mathf.Clamp01(_distanceLevel) * 0.34f);
		}
		_beatBody.SetLocalScaleXY(1f + _beatScale);
	}

}
