/*
 * Drives one animated character: it builds resource-load request trees for a character's body,
 * clothing, accessories, hands, face textures and motion clips, then applies the loaded
 * ResourceSet by instancing meshes onto the shared model and re-parenting their physics joint
 * chains. Movement, air state and motion reach the Animator through properties, and a one-shot
 * motion runs as a queued update that returns to Idle when it finishes. Blinking, emotions and
 * expressions swap textures or drive a second animator. Timed work is registered through
 * FixedLoop, much of it against the time object, and pausing that time object stops only the
 * animator and the effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

using UU;

public class MUActor : MUMonoBehaviourWithTimeObject {
	/// <summary>
	/// Resource path of the actor prefab. AddActor creates a child instance from it, and LoadPrefab
	/// returns its component for BoneInfos to read.
	/// </summary>
	private const string PrefabPath = "Actor/MUActor";

	/// <summary>
	/// Folder prefixes joined with generated asset names: texture requests go under pfCharaTex and
	/// model requests under pfCharaMdl. For example, chara 3 with EyeType.Normal requests
	/// pfCharaTex + "/cet03001".
	/// </summary>
	private const string pfCharaTex = "cht";
	private const string pfCharaMdl = "chm";
	private const string MotionDirectory = "mot";
	
	//--------
	public static readonly int HASH_Air = Animator.StringToHash("Air");
	/// <summary>
	/// Animator parameter IDs are hashed once at class load, so each SetFloat, SetInteger and
	/// SetTrigger call passes an int instead of hashing a string every frame.
	/// </summary>
	public static readonly int HASH_AirTrigger = Animator.StringToHash("AirTrigger");
	public static readonly int HASH_Speed = Animator.StringToHash("Speed");
	public static readonly int HASH_JumpSpeed = Animator.StringToHash("JumpSpeed");
	public static readonly int HASH_Motion = Animator.StringToHash("Motion");
	public static readonly int HASH_MotionTrigger = Animator.StringToHash("MotionTrigger");
	
	/// <summary>
	/// Model-space bounds that size the CapsuleCollider which hasCollider creates on demand.
	/// </summary>
	[SerializeField] protected Bounds _bounds;
	
	/// <summary>
	/// _root gives the facing direction. _body is the node tilted by move speed and rolled back to
	/// zero when a run state exits. _base backs centerTransform.
	/// </summary>
	[SerializeField] private GameObject		_root;
	[SerializeField] private GameObject		_body;
	[SerializeField] private GameObject		_base;
	[SerializeField] private GameObject		_center;

	/// <summary>
	/// Parents that joint chains are moved under, chosen by GetPhysicsParent from the chain's
	/// PhysicsType.
	/// </summary>
	[SerializeField] private Transform		_outerPhysics;
	[SerializeField] private Transform		_innerPhysics;
	/// <summary>
	/// Far end of the ground linecast in IsCollideOnGround.
	/// </summary>
	[SerializeField] private Transform		_groundCheck;
	
	/// <summary>
	/// Filled from the children in Awake when left unset, and paused whenever the time object is
	/// disabled.
	/// </summary>
	[SerializeField] private MUPuppetEffect _effect;
	/// <summary>
	/// Extra objects scaled uniformly together with the model by bodyScale. The field may be null.
	/// </summary>
	[SerializeField] private GameObject[]	_physicsGroup;

	[SerializeField] MUActorModel			_model;
	[SerializeField] Animator				_animator;

	/// <summary>
	/// Animator speed is blended from _prevAnimatorSpeed to _animatorSpeed by
	/// _motionSpeedTransition, which runs from 0 to 1. For example, prev 1.2, target 1.0 and
	/// transition 0.5 give an animator speed of 1.1.
	/// </summary>
	private float _animatorSpeed = 1.0f;
	private float _prevAnimatorSpeed = 1.0f;
	/// <summary>
	/// Last requested move speed, clamped to -1..1 by the moveSpeed setter. It drives the Speed
	/// parameter, the body tilt and the run animation speed.
	/// </summary>
	private float _moveSpeed;
	
	/// <summary>
	/// Non-null only while a PlayOneShot queue runs. SetMotion ignores requests during that time,
	/// so ordinary motion changes cannot replace the one-shot.
	/// </summary>
	private UUUpdate						_motionLoop;
	private float							_motionSpeedTransition;

	/// <summary>
	/// Tint pushed to the model and to every attached accessory by UpdateaAdditiveColor.
	/// </summary>
	private Color							_additiveColor;

	/// <summary>
	/// Created the first time hasCollider is set to true; after that it is only enabled or
	/// disabled.
	/// </summary>
	private Collider						_collider;
	/// <summary>
	/// Both lists stay null while empty, and SetAppearance clears and rebuilds them for every new
	/// appearance.
	/// </summary>
	private List<BodyPhysicsHandle>			_bodyPhysics;
	private List<AccessoryHandle>			_accessories;

	/// <summary>
	/// Last value written to the Air parameter. The airState setter compares against it to decide
	/// whether AirTrigger fires.
	/// </summary>
	private int								_airState;
	public event Action onChangedAppearance;
	
	/// <summary>
	/// The ResourceSet currently applied to the model. While a set is loading,
	/// SetAppearance(MUActorAppearances) also keeps a set here that holds only the requested ids.
	/// </summary>
	private ResourceSet						_appearance;
	/// <summary>
	/// Hand types copied from _model every fixed step by SetStandardLoop. A change swaps the hand
	/// mesh renderer.
	/// </summary>
	private HandType						_rightHand;
	private HandType						_leftHand;
	public static readonly int				HASH_Emotion_type = Animator.StringToHash("type");

	[SerializeField] Animator 				_emotionAnimator;
	
	private EmotionID						_emotion;

	/// <summary>
	/// The running blink update, null while blinking is off.
	/// </summary>
	private UUUpdate						_blinkingEye;
	/// <summary>
	/// True while the blink cycle has the eyes shut. In UpdateEye this overrides _eye.
	/// </summary>
	private bool							_blinkingCloseEye;
	private EyeType							_eye = EyeType.Normal;
	private MouthType						_mouth = MouthType.Normal;

	/// <summary>
	/// s_displayMotionInfos keeps the listing order, while s_motionInfos is indexed by MotionID
	/// value. InitMotionInfos builds both on first use.
	/// </summary>
	static MotionInfo[] s_displayMotionInfos;
	static MotionInfo[] s_motionInfos;

	/// <summary>
	/// The 0.2 s ramp started by ForcedSetMotion that moves _motionSpeedTransition from 0 to 1.
	/// </summary>
	private UUUpdate						_motionSpeedRateUpdate;

	/// <summary>
	/// Instantiates the actor prefab as a child of the given transform and returns its MUActor
	/// component.
	/// </summary>
	public static MUActor AddActor(Transform transform) {
		return UUExt.AddChild<MUActor>(transform, PrefabPath);
	}
	
	public static MUActor LoadPrefab() {
		return LoadAndGetComponent<MUActor>(PrefabPath);
	}


	/// <summary>
	/// フィールド更新を止めたり再開したりします。
	/// _animator, _effect のみの更新を止めるだけで、それ以外は更新され続けるようになる。
	/// </summary>
	/// <param name='obj'>フィールド更新を管理するオブジェクト</param>
	override protected void OnChangedEnableOfTimeObject(UUTime obj) {
		_animator.enabled = obj.enabled;
		_effect.isPause = !obj.enabled;
	}

	#region Properties

	public Vector3 direction {
		get { return _root.transform.rotation * Vector3.forward; }
	}

	public Vector3 localDirection {
		get { return _root.transform.localRotation * Vector3.forward; }
	}

	public float moveSpeed {
		get { return _animator.GetFloat(HASH_Speed); } // ←_animator の方がログを作るのに便利なのでこちらを優先
		// The setter clamps before storing, so 1.5 becomes 1.0. UpdateMoveSpeed then writes the
		// parameter and the body tilt together.
		set {
			_moveSpeed = Mathf.Clamp(value, -1.0f, 1.0f);
			UpdateMoveSpeed();
		}
	}
	
	public float jumpSpeed {
		get { return _animator.GetFloat(HASH_JumpSpeed); } // ←_animator の方がログを作るのに便利なのでこちらを優先
		set { _animator.SetFloat(HASH_JumpSpeed, value); }
	}

	/// <summary>
	/// Sets only the blend target. The animator's actual speed is recomputed from
	/// _prevAnimatorSpeed, this value and the current _motionSpeedTransition, so it equals this
	/// value only once the transition has reached 1.
	/// </summary>
	public float motionSpeed {
		get { return _animatorSpeed; }
		set {
			_animatorSpeed = value;
			UpdateAnimatorSpeed();
		}
	}

	/// <summary>
	/// The values 0, 1 and 2 match the integers the airState setter writes to the Air parameter.
	/// </summary>
	public enum AirState {
		Grounded,
		Jump,
		AirJump,
	}

	/// <summary>
	/// Setter trace: going from 0 to 1 writes Air=1 and fires AirTrigger, because 0 &lt; 1. Going
	/// from 1 to 0 writes Air=0 with no trigger. Any value above 2 is written as 2 after _airState
	/// is forced to 1, so the trigger fires even when the stored state was already 2. A negative
	/// stored state never fires the trigger, and repeating the stored value does nothing.
	/// </summary>
	public int airState {
		get { return _airState; }
		set {
			if (_airState != value) {
				if (value > 2) {
					_airState = 1;
					value = 2;
				}
				_animator.SetInteger(HASH_Air, value);
				if (_airState >= 0 && _airState < value) {
					_animator.SetTrigger(HASH_AirTrigger);
				}
				_airState = value;
			}
		}
	}

	/// <summary>
	/// Uniform scale: the getter reads only the model's x scale. The setter applies the same value
	/// to x, y and z of the model and of each _physicsGroup object.
	/// </summary>
	public float bodyScale {
		get { return _model.transform.localScale.x; }
		set {
			_model.transform.SetLocalScaleXYZ(value);
			if (_physicsGroup != null) {
				foreach (var physics in _physicsGroup) {
					physics.SetLocalScaleXYZ(value);
				}
			}
		}
	}

	public MUPuppetEffect effect {
		get { return _effect; }
	}

	public Transform rootTransform {
		get { return _root.transform; }
	}

	new Transform transform {
		get { return base.transform; }
	}

	public Transform eyeTransform {
		get { return _model.eye; }
	}

	public Transform centerTransform {
		get { return _base.transform; }
	}

	public Transform handRTransform {
		get { return _model.handR; }
	}

	public Transform modelTransform {
		get { return _model.transform; }
	}

	public Bounds bounds {
		get { return _bounds; }
	}

	public Quaternion bodyRotation {
		get { return _body.transform.localRotation; }
	}

	/// <summary>
	/// The getter returns false when no collider exists yet. Enabling creates a CapsuleCollider on
	/// the model once, centred on _bounds, with radius equal to the smaller of the x and z extents
	/// and height equal to the y extent. Extents (0.3, 0.8, 0.2) give radius 0.2 and height 0.8.
	/// Disabling only turns the component off, so re-enabling reuses it.
	/// </summary>
	public bool hasCollider {
		get { return _collider != null ? _collider.enabled : false; }
		set {
			if (hasCollider != value) {
				// 物理演算のために揺れものパラメータをコライダブルに設定
				if (value) {
					if (_collider == null) {
						var collider = _model.gameObject.AddComponent<CapsuleCollider>();
						collider.center = _bounds.center;
						collider.radius = (_bounds.extents.z < _bounds.extents.x) ? _bounds.extents.z : _bounds.extents.x;
						collider.height = _bounds.extents.y;
						_collider = collider;
					}
					_collider.enabled = true;
                } else {
					if (_collider != null) {
						_collider.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Both overloads move this actor's own transform, not _root. The one-argument form keeps world
	/// position, as Unity's SetParent does by default.
	/// </summary>
	public void SetParent(Transform parent) {
		this.transform.SetParent(parent);
	}
	
	public void SetParent(Transform parent, bool worldPositionStays) {
		this.transform.SetParent(parent, worldPositionStays);
	}
	
	public Color additiveColor {
		get { return _additiveColor; }
		set {
			if (_additiveColor != value) {
				_additiveColor = value;
				UpdateaAdditiveColor();
			}
		}
	}

	/// <summary>
	/// Also called at the end of SetAppearance, so newly built accessories pick up the current
	/// tint.
	/// </summary>
	private void UpdateaAdditiveColor() {
		_model.additiveColor = _additiveColor;
		if (_accessories != null) {
			foreach (var handle in _accessories) {
				handle.accessory.additiveColor = _additiveColor;
			}
		}
	}
	#endregion
	
	#region Monobehaviour

	//-----------------------------------------------------------------------------
	//■ Monobehaviour
	//-----------------------------------------------------------------------------

	void Awake () {
		// Awake resolves the effect, hooks the Run state events, starts the hand-sync loop, and
		// switches blinking on last.
		if (!_effect) {
			_effect = this.GetComponentInChildren<MUPuppetEffect>();
		}

		UpdateSMBEvents();
		SetStandardLoop();

		// 必ず、瞬きの状態をセットする。
		// 画像が貼り付いた時に「まばたき（目つむり）中だった」という不具合が発生するのを防ぐ。
		isBlinkingEye = true;
	}

	#endregion

	//-----------------------------------------------------------------------------
	void SetStandardLoop() {
		// The callback always returns true, so this loop runs for the actor's lifetime, and it is
		// registered without the time object. It copies the model's hand types into leftHand and
		// rightHand, whose setters swap meshes only on change.
		this.FixedLoop (() => {
			if (_model.leftHand != _leftHand) {
				leftHand = _model.leftHand;
			}
			if (_model.rightHand != _rightHand) {
				rightHand = _model.rightHand;
			}
			return true;
		});
	}

	/// <summary>
	/// Each handler is removed before it is added, so calling this again after a controller swap,
	/// as SetOverrideMotions does, leaves one subscription per behaviour. Only behaviours named Run
	/// or BehindRun get handlers.
	/// </summary>
	void UpdateSMBEvents() {
		var behaviours = _animator.GetBehaviours<MUSMBEvent>();
		foreach (var behaviour in behaviours) {
			switch (behaviour.eventName) {
			case "Run":
			case "BehindRun":
				behaviour.onStateEnter -= Run_onStateEnter;
				behaviour.onStateUpdate -= Run_onStateUpdate;
				behaviour.onStateExit -= Run_onStateExit;

				behaviour.onStateEnter += Run_onStateEnter;
				behaviour.onStateUpdate += Run_onStateUpdate;
				behaviour.onStateExit += Run_onStateExit;
				break;
			}
		}
	}

	#region Animator

	//-----------------------------------------------------------------------------
	//■ Animator
	//-----------------------------------------------------------------------------

	public bool isInitializedAnimator {
		get { return _animator.isInitialized; }
	}
	
	/// <summary>
	/// Computes the start speed that would stretch the current motion's clip to forcedTime; a 2 s
	/// clip with forcedTime 4 gives 0.5. Returns false when there is no override controller or no
	/// clip. Only _prevAnimatorSpeed changes, and it reaches the animator through
	/// UpdateAnimatorSpeed.
	/// </summary>
	public bool SetMotionSpeedForForcedTime(float forcedTime) {
		var clip = GetMotionClip(_motion);
		if (clip != null) {
			_prevAnimatorSpeed = clip.length / forcedTime;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when the clip cannot be found.
	/// </summary>
	public float GetMotionLength(MotionID motion_) {
		var clip = GetMotionClip(motion_);
		return clip != null ? clip.length : 0.0f;
	}

	/// <summary>
	/// Resolves a motion to the clip currently assigned to the first override name in its
	/// MotionInfo. Returns null when the animator is not using an AnimatorOverrideController.
	/// </summary>
	public AnimationClip GetMotionClip(MotionID motion) {
		var aoc = _animator.runtimeAnimatorController as AnimatorOverrideController;
		if (aoc != null) {
			var info = motionInfos.Get(motion);
			return aoc[info.overrideName];
		}
		return null;
	}

	/// <summary>
	/// Plays a motion count times after delay, then returns to Idle. Nothing happens, and
	/// completion is not called, when there is no override controller or no clip. A running
	/// one-shot is stopped first. On completion the blend start resets to 1 and _motionLoop is
	/// cleared so SetMotion works again. Idle is set only when the queue reports finished, and
	/// completion receives that flag.
	/// </summary>
	public void PlayOneShot(MotionID playMotion, float count = 1, float delay = 0.0f, float endOffset = -0.1f, float forcedTime = 0.0f, Action<bool> completion = null) {
		var aoc = _animator.runtimeAnimatorController as AnimatorOverrideController;
		if (aoc != null) {
			var info = motionInfos.Get(playMotion);
			var clip = aoc[info.overrideName];
			if (clip != null) {
				UUUpdate.Stop(ref _motionLoop);
				// The wait covers count plays, so a 1.5 s clip with count 2 waits 3 s. With
				// forcedTime 6, _prevAnimatorSpeed becomes 3 / 6 = 0.5 and the wait becomes 6 s;
				// the default endOffset of -0.1 ends it at 5.9 s.
				float totalTime = clip.length * count;
				if (forcedTime > 0.0f) {
					// 動作アニメーションの再生速度調整を行う
					_prevAnimatorSpeed = totalTime / forcedTime;
					totalTime = forcedTime;
				} else {
					// 動作アニメーションの再生速度を元に戻す
					_prevAnimatorSpeed = 1.0f;
				}
				// The queue first waits delay, then switches the motion through ForcedSetMotion,
				// which bypasses the _motionLoop guard in SetMotion, and then waits the play time.
				_motionLoop = UUUpdateQueues.New(new List<UUUpdate>() {
					UUUpdateWaitAction.New(delay, () => {
						ForcedSetMotion(playMotion);
					}),
					UUUpdateWait.New(totalTime + endOffset),
                }, finished => {
					_prevAnimatorSpeed = 1.0f;
					_motionLoop = null;
					if (finished) {
						ForcedSetMotion(MotionID.Idle);
					}
					if (completion != null) {
						completion(finished);
					}
				});
				this.FixedLoop(_motionLoop, timeObject);
			}
		}
	}

	//-----------------------------------------------------------------------------

	private void Run_onStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Entering a run state sets the target speed from _moveSpeed and reapplies the body tilt.
		// The update handler keeps the speed following moveSpeed on every frame the state is
		// active.
		_animatorSpeed = GetRunAnimatorSpeed();
		UpdateAnimatorSpeed();
		UpdateMoveSpeed();
	}
	
	private void Run_onStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		_animatorSpeed = GetRunAnimatorSpeed();
		UpdateAnimatorSpeed();
	}

	private void Run_onStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// On leaving a run state, the speed target eases from the run speed back to 1 and the
		// body's Z roll eases toward the angle ShortestAngleDeg gives, both over 0.2 s. The loop
		// keeps running while update.Update returns true.
		float fromAngle = _body.transform.localEulerAngles.z;
		float toAngle = 0.0f;
		toAngle = MathExt.ShortestAngleDeg(fromAngle, toAngle);
		var update = UUAnimation.NewEaseInOut(0.2f, d => {
			_animatorSpeed = MathExt.Lerp(GetRunAnimatorSpeed(), 1.0f, d);
			_body.SetLocalEulerAngleZ(MathExt.Lerp(fromAngle, toAngle, d));
			UpdateAnimatorSpeed();
		});
		this.FixedLoop (() => {
			return update.Update(deltaTime);
		});
	}

	/// <summary>
	/// Speed grows with the size of _moveSpeed in either direction: 0 gives 0.5, 0.5 or -0.5 give
	/// 0.85, and 1 or -1 give 1.2.
	/// </summary>
	private float GetRunAnimatorSpeed() {
		return _moveSpeed < 0 ? 0.5f - (_moveSpeed * 0.7f) : 0.5f + (_moveSpeed * 0.7f);
	}
	
	private void UpdateAnimatorSpeed() {
		// Right after ForcedSetMotion the transition is 0, so the animator starts at the previous
		// speed and reaches _animatorSpeed when the 0.2 s ramp ends.
		_animator.speed = Mathf.Lerp(_prevAnimatorSpeed, _animatorSpeed, _motionSpeedTransition);
	}

	private void UpdateMoveSpeed() {
		_animator.SetFloat(HASH_Speed, _moveSpeed);
		// Tilt is zero inside -0.6..0.6 and ramps linearly to ±10 degrees at ±1. For example, 0.8
		// gives rate 0.5 and 5 degrees, and -0.9 gives rate 0.75 and -7.5 degrees.
		if (_moveSpeed > 0.6f) {
			float rate = ((_moveSpeed - 0.6f) / 0.4f);
			_body.SetLocalEulerAngleX(10.0f * rate);
		} else if (_moveSpeed < -0.6f) {
			float rate = ((-_moveSpeed - 0.6f) / 0.4f);
			_body.SetLocalEulerAngleX(-10.0f * rate);
		} else {
			_body.SetLocalEulerAngleX(0.0f);
		}
	}

	#endregion

	//-----------------------------------------------------------------------------

	public bool IsCollideOnGround() {
		// Casts a 2D line from the actor's own position to _groundCheck against only the layer
		// named Stage. The RaycastHit2D result converts to true when a collider was hit.
		return Physics2D.Linecast(transform.position, _groundCheck.position, 1 << LayerMask.NameToLayer("Stage"));
	}

	//-----------------------------------------------------------------------------

	public MUActorAppearance appearance {
		get { return _appearance != null ? _appearance.ids[0] : new MUActorAppearance(0ul); }
		set {}
    }

	public MUActorAppearance secondaryAppearance {
		get { return _appearance != null ? _appearance.ids[1] : new MUActorAppearance(0ul); }
	}

	/// <summary>
	/// Setting appearances starts an asynchronous load through SetAppearance(MUActorAppearances),
	/// and the model changes only when that load completes.
	/// </summary>
	public MUActorAppearances appearances {
		get { return _appearance != null ? _appearance.ids : new MUActorAppearances(); }
		set { SetAppearance(value); }
	}

	/// <summary>
	/// Declaration order matters: each value indexes ResourceSet.handMeshs and, plus one, forms a
	/// digit in the hand model names.
	/// </summary>
	public enum HandType {
		Paper,
		Rock,
		Scissors,
	}

	/// <summary>
	/// Both hand setters act only on change. With no set applied, the stored type still changes but
	/// no mesh is swapped.
	/// </summary>
	public HandType rightHand {
		get { return _rightHand; }
		set {
			if (_rightHand != value) {
				_rightHand = value;
				UpdateRightHand();
			}
		}
	}

	public HandType leftHand {
		get { return _leftHand; }
		set {
			if (_leftHand != value) {
				_leftHand = value;
				UpdateLeftHand();
			}
		}
	}

	/// <summary>
	/// Looks up the entry for the current hand type and gives the model that entry's right-hand
	/// renderer, or null when that hand component is missing.
	/// </summary>
	private void UpdateRightHand() {
		if (_appearance != null) {
			var handMesh = _appearance.handMeshs.SafeGet(_rightHand);
			_model.rightHandMeshRenderer = handMesh.right != null ? handMesh.right.skinnedMeshRenderer : null;
		}
	}

	private void UpdateLeftHand() {
		if (_appearance != null) {
			var handMesh = _appearance.handMeshs.SafeGet(_leftHand);
			_model.leftHandMeshRenderer = handMesh.left != null ? handMesh.left.skinnedMeshRenderer : null;
		}
	}

	/// <summary>
	/// Skips the load when an existing set has matching first and second ids. Otherwise it stores
	/// the requested ids at once, so a repeated call with the same ids during loading is ignored.
	/// When the load finishes, SetAppearance(ResourceSet) applies the result; a failed load passes
	/// null, which clears the model. An invalid separate type yields no request group, and nothing
	/// loads.
	/// </summary>
	private void SetAppearance(MUActorAppearances ids) {
		if ((_appearance == null) || (_appearance != null && (_appearance.ids[0] != ids[0] || _appearance.ids[1] != ids[1]))) {
			if (_appearance == null) {
				_appearance = new ResourceSet();
			}
			_appearance.ids = ids;
			var loadRequests = GetLoadRequests(ids, resSet => {
				SetAppearance(resSet);
			});
			if (loadRequests != null) {
				loadRequests.Load(UUResources.LoadMode.Both);
			}
		}
    }

	//-----------------------------------------------------------------------------
	// レリック用読み込みリクエスト作成
	//-----------------------------------------------------------------------------
	static void AddAccessoryRequest(MUActorAppearance.Elements eles, ResourceSet resourceSet, List<UUResources.IRequest> requests, MUPuppetAccessoryBase.GroupId groupId, int id, int color) {
		// Queues one accessory as a group made of its model request, which reports the first half
		// of the progress and may add sub-requests, and its texture request. Hair always uses
		// color 1; other groups with color 0 take the costume color. Group 2, id 15, color 3
		// requests pfCharaMdl/cam02015 and pfCharaTex/cam0201503.
		MeshTex meshTex = new MeshTex();
		int group = (int) groupId;
		switch (groupId) {
		case MUPuppetAccessoryBase.GroupId.C01_Hair:
			color = 1;
			break;
		default:
			if (color == 0) {
				color = eles.costumeColor;
			}
			break;
		}

		// meshTex is a local struct captured by all three callbacks, so they fill the same
		// variable. The group callback copies it into resourceSet.accessories only on Success, so
		// a failed accessory is left out entirely.
		requests.Add(new UUResources.RequestGroup(
			new UUResources.IRequest[] {
				new UUResources.RequestCompletionControl<GameObject>(
					pfCharaMdl + "/" + string.Format("cam{0:D2}{1:D3}", group, id),
					(meshResult, progressAction, completionAction) => {
						meshTex.mesh = meshResult.asset;
						OnLoadAccessoryModel(eles, resourceSet, ref meshTex, meshResult, progressAction, completionAction);
					},
					pv => { return pv * 0.5f; }
				),
				new UUResources.Request<Texture>(
					pfCharaTex + "/" + string.Format("cam{0:D2}{1:D3}{2:D2}", group, id, color),
					texResult => {
						meshTex.texture = texResult.asset;
					}
				),
			},
			(accResult) => {
				if (accResult.code == UUResources.ResultCode.Success) {
					resourceSet.accessories.Add(meshTex);
				}
			})
		);
	}

	//-----------------------------------------------------------------------------
	// アクセサリー本体モデル読み込み完了時の処理
	//-----------------------------------------------------------------------------
	static void OnLoadAccessoryModel(MUActorAppearance.Elements eles, ResourceSet resourceSet, ref MeshTex meshTex, UUResources.Result<GameObject> result, Action<float> progress, Action completion) {
		// Calls completion once. When the model has an MUPuppetAccessoryBase that needs extra
		// loads, completion waits for that group; otherwise it runs immediately. The extra group's
		// progress maps to 0.5..1.0.
		if (result.asset != null) {
			MUPuppetAccessoryBase accessory = result.asset.GetComponent<MUPuppetAccessoryBase>();
			if (accessory != null) {
				//-----------------
				List<UUResources.IRequest> partRequests = new List<UUResources.IRequest>();
				AddAccessoryRequests(partRequests, eles, resourceSet, ref meshTex, accessory);

				//-----------------
				if (partRequests.Count > 0) {
					UUResources.RequestGroup.LoadGroup(partRequests.ToArray(), (groupResult) => {
						completion();
					}, pv => {
						progress(0.5f + (pv * 0.5f));
					});
					return;
				}
			}
		}
		completion();
	}

	//-----------------------------------------------------------------------------
	// アクセサリーのテクスチャ読み込み&SubGameObject読み込みリクエスト作成
	//-----------------------------------------------------------------------------
	static void AddAccessoryRequests(List<UUResources.IRequest> requests, MUActorAppearance.Elements eles, ResourceSet resourceSet, ref MeshTex meshTex, MUPuppetAccessoryBase accessory) {
		// Sub-texture names are parsed into part IDs, and color 0 is replaced by the costume
		// color. Each result is written back at its position in subTextures using a per-iteration
		// copy of the index, so results follow name order. Nested accessories are then queued with
		// the same filter as the body's.
		if (accessory.subTextureNames != null && accessory.subTextureNames.Count > 0) {
			int no = 0;
			var subTextures = new List<Texture>();
			meshTex.subTextures = subTextures;
			foreach (string subTexNmae in accessory.subTextureNames) {
				MUPuppetParts.ID id = new MUPuppetParts.ID(subTexNmae);
				if (id.color == 0) {
					id.color = eles.costumeColor;
				}
				int lambdaC = no;
				requests.Add(new UUResources.Request<Texture>(pfCharaTex + "/" + id.ToString(), texResult => {
					subTextures.ForceSet(lambdaC, texResult.asset);
				}));
				no++;
			}
		}
		AddAccessoryRequests(requests, eles, resourceSet, accessory.accessories);
	}
	
	//-----------------------------------------------------------------------------
	// サブアクセサリーのテクスチャ読み込み&SubGameObject読み込みリクエスト作成
	//-----------------------------------------------------------------------------
	static void AddAccessoryRequests(List<UUResources.IRequest> requests, MUActorAppearance.Elements eles, ResourceSet resourceSet, List<MUPuppetAccessoryBase.InfoWithRequired> baseAccessories) {
		// An entry with no requirements is always kept. An entry with requirements is kept only if
		// at least one required Info is also in the same list. With A requiring B, the list [A, B]
		// queues both, while [A] alone queues nothing. Equality is checked after casting each
		// entry to Info.
		List<MUPuppetAccessoryBase.InfoWithRequired> accessories = new List<MUPuppetAccessoryBase.InfoWithRequired>();
		foreach (var baseAcc in baseAccessories) {
			if (baseAcc.requiredAccessories != null && baseAcc.requiredAccessories.Count > 0) {
				MUPuppetAccessoryBase.Info rAcc;
				foreach (var info in baseAcc.requiredAccessories) {
					rAcc = info;
					// rAcc is reassigned before each FindIndex, and the lambda reads it during
					// that synchronous call.
					if (baseAccessories.FindIndex((a) => { return (MUPuppetAccessoryBase.Info) a == rAcc; }) >= 0) {
						accessories.Add(baseAcc);
						break;
					}
				}
			} else {
				accessories.Add(baseAcc);
			}
		}
		foreach (var accessory in accessories) {
			AddAccessoryRequest(eles, resourceSet, requests, accessory.groupId, accessory.id, accessory.color);
		}
	}

	//-----------------------------------------------------------------------------
	// 本体モデル読み込み完了時の処理
	//-----------------------------------------------------------------------------
	static void OnLoadBaseModel(MUActorAppearance.Elements eles, ResourceSet resourceSet, int no, UUResources.Result<GameObject> result, Action<float> progress, Action completion) {
		// Calls completion once: after all part requests finish, or immediately when the asset has
		// no MUPuppetBody. The body texture color is 1 for Fixed01 bodies and the costume color
		// otherwise, appended to the body asset's name as two digits, so color 4 adds 04.
		if (result.asset != null) {
			MUPuppetBody body = result.asset.GetComponent<MUPuppetBody>();
			if (body != null) {
				//-----------------
				List<UUResources.IRequest> partRequests = new List<UUResources.IRequest>();
				int bodyColor = 0;
				switch (body.colorType) {
				case MUPuppetBody.ColorType.Fixed01:	bodyColor = 1; break;
				case MUPuppetBody.ColorType.Specify:
				default:								bodyColor = eles.costumeColor; break;
				}
				partRequests.Add(new UUResources.Request<Texture>(Path.Combine(pfCharaTex, body.name+string.Format("{0:D2}", bodyColor)), texResult => {
					resourceSet.meshTex[no].texture = texResult.asset;
				}));

				//-----------------
				var accessories = new List<MUPuppetAccessoryBase.InfoWithRequired>();

				// For a positive chara, a hair and a tail are always queued. Charas above 10 are
				// reduced by 10 and add 100 to the accessory id: chara 13 gives id 3 and hair/tail
				// id 103, while chara 4 gives 4. A hair or tail listed on the body replaces the
				// default, and other body accessories with color 0 take the body color.
				if (eles.chara > 0) {
					int id = eles.chara;
					int addFront = 0;
					if (id > 10) {
						addFront = 1;
						id = id - 10;
					}
					var defHair = new MUPuppetAccessoryBase.InfoWithRequired(MUPuppetAccessoryBase.GroupId.C01_Hair, id + (addFront * 100), 1);
					var defTail = new MUPuppetAccessoryBase.InfoWithRequired(MUPuppetAccessoryBase.GroupId.C02_Tail, id + (addFront * 100), 1);

					if (body.accessories != null) {
						foreach (var acc in body.accessories) {
							switch (acc.groupId) {
							case MUPuppetAccessoryBase.GroupId.C01_Hair:
								defHair = new MUPuppetAccessoryBase.InfoWithRequired(acc, 1);
								// A body hair id keeps its tens digit and takes the chara as its
								// last digit unless the two already match. With chara 3, hair 52
								// gives org 50 and cos 2, so the id becomes 53; hair 53 stays 53.
								int a = defHair.id;
								int org = (a / 10) * 10;
								int cos = a - org + (addFront * 100);
								if (eles.chara != cos) {
									defHair.id = org + id;
								}
								break;
							case MUPuppetAccessoryBase.GroupId.C02_Tail:
								defTail = acc;
								break;
							default:
								if (acc.color == 0) {
									accessories.Add(new MUPuppetAccessoryBase.InfoWithRequired(acc, bodyColor));
								} else {
									accessories.Add(acc);
								}
								break;
							}
						}
					}
					accessories.Add(defHair);
					accessories.Add(defTail);
				} else {
					// With chara 0 no hair or tail is queued, and the body's other accessories
					// keep their own colors without the bodyColor fill used above.
					if (body.accessories != null) {
						foreach (var acc in body.accessories) {
							switch (acc.groupId) {
							case MUPuppetAccessoryBase.GroupId.C01_Hair:
							case MUPuppetAccessoryBase.GroupId.C02_Tail:
								break;
							default:
								accessories.Add(acc);
								break;
							}
						}
					}
				}

				AddAccessoryRequests(partRequests, eles, resourceSet, accessories);

				//-----------------
				switch (eles.costumeSeparate) {
				// Only separate types 1 and 2 load hand meshes: one right and one left model per
				// HandType. Hand id 5 with Rock gives chm/cdm0521 for the right hand and
				// chm/cdm0522 for the left. A load with no asset stores null for that hand.
				case 1:
				case 2:
					// The array exists before the requests run, so their callbacks can write by
					// HandType index.
					resourceSet.handMeshs = new ResourceSet.HandMesh[(int) typeof(HandType).GetEnumLength()];
					foreach (HandType hand in Enum.GetValues(typeof(HandType))) {
						var lambdaHandType = hand;
						partRequests.Add(new UUResources.Request<GameObject>("chm/" + string.Format("cdm{0:D2}{1:D1}1", body.hands.right.id, (int) lambdaHandType + 1), handResult => {
							if (handResult.asset != null) {
								resourceSet.handMeshs[(int) lambdaHandType].right = handResult.asset.GetComponent<MUPuppetHand>();
							} else {
								resourceSet.handMeshs[(int) lambdaHandType].right = null;
							}
						}));
						partRequests.Add(new UUResources.Request<GameObject>("chm/" + string.Format("cdm{0:D2}{1:D1}2", body.hands.left.id, (int) lambdaHandType + 1), handResult => {
							if (handResult.asset != null) {
								resourceSet.handMeshs[(int) lambdaHandType].left = handResult.asset.GetComponent<MUPuppetHand>();
							} else {
								resourceSet.handMeshs[(int) lambdaHandType].left = null;
							}
						}));
					}
					break;
				}

				//-----------------
				if (partRequests.Count > 0) {
					UUResources.RequestGroup.LoadGroup(partRequests.ToArray(), (groupResult) => {
						completion();
					}, pv => {
						progress(0.5f + (pv * 0.5f));
                    });
					return;
				}
			}
		}
		completion();
	}

	//-----------------------------------------------------------------------------
	// アクターとして必要なパーツ群をロードするリクエストを作成
	//-----------------------------------------------------------------------------
	static void AddBodyRequests(ResourceSet resourceSet, int no, List<UUResources.IRequest> requests, ulong id) {
		// Decodes the raw appearance id and requests the body model. Its name joins a three-digit
		// costume group, a three-digit costume and a one-digit separate type, so group 1, costume
		// 23, separate 2 gives chm0010232. The model is stored in meshTex[no] before
		// OnLoadBaseModel queues the textures, accessories and hands.
		MUActorAppearance.Elements eles = (MUActorAppearance.Elements)id;
		string prefabName = string.Format("chm{0:D3}{1:D3}{2:D1}", eles.costumeGroup, eles.costume, eles.costumeSeparate);
		requests.Add(new UUResources.RequestCompletionControl<GameObject>(
			Path.Combine(pfCharaMdl, prefabName),
			(result, progressAction, completionAction) => {
				resourceSet.meshTex[no].mesh = result.asset;
				OnLoadBaseModel(eles, resourceSet, no, result, progressAction, completionAction);
			},
			pv => { return pv * 0.5f; }
		));
	}

	//-----------------------------------------------------------------------------
	// アクターに必要なリソースをロードしてUUResources.RequestGroupにまとめて返します。
	//-----------------------------------------------------------------------------
	public static UUResources.RequestGroup GetLoadRequests(MUActorAppearances ids, Action<ResourceSet> completion = null) {
		// Builds the request tree but does not start it. Separate type 1 loads one body into slot
		// 0. Type 2 loads slots 0 and 1 only when a second id with separate type 3 exists;
		// otherwise no body or face request is added. Other types log an error and return null.
		// Completion receives null instead of the set unless the group ends in Success.
		var requests = new List<UUResources.IRequest>();
		var resourceSet = new ResourceSet();

		resourceSet.ids = ids;

		// キャラコスチュームの分離設定を見て、読み込むリクエストを変更
		MUActorAppearance.Elements eles = (MUActorAppearance.Elements)ids[0];
		// In this method, eles.chara is read only for the face texture names below.
		if (eles.chara == 0) {
			//--- charaにcostumeGroupの値を入れます
			eles.chara = eles.costumeGroup;
		}
		switch (eles.costumeSeparate) {
		case 1:
			// 本体
			AddBodyRequests(resourceSet, 0, requests, (ulong)ids[0]);
			break;
		case 2:
			// 本体 & 服
			if (ids.Length > 1) {
				MUActorAppearance eles2 = ids[1];
				if (eles2.costumeSeparate == 3) {
					AddBodyRequests(resourceSet, 0, requests, (ulong)ids[0]);
					AddBodyRequests(resourceSet, 1, requests, (ulong)ids[1]);
				}
			}
			break;
		default:
			UUDebug.LogErrorFormat(UUDebug.ToLog("Invalid SeparateType... {0}"), eles.costumeSeparate);
			return null;
        }
		// 本体が見つかった場合だけ、他の情報(顔)を読み込む
		if (requests.Count > 0) {
			resourceSet.eyeTextures = new Texture[typeof(EyeType).GetEnumLength()];
			foreach (EyeType eye in Enum.GetValues(typeof(EyeType))) {
				int no = (int)eye;
				// Face textures are requested once per enum value and stored by index. Chara 3
				// gives cet03001 for Normal through cet03007 for Seriously, and cmt03001 through
				// cmt03006 for mouths.
				requests.Add(new UUResources.Request<Texture>(pfCharaTex + "/" + string.Format("cet{0:D2}{1:D3}", eles.chara, no+1), result => {
					resourceSet.eyeTextures[no] = result.asset;
				}));
			}
			
			resourceSet.mouthTextures = new Texture[typeof(MouthType).GetEnumLength()];
			foreach (MouthType mouth in Enum.GetValues(typeof(MouthType))) {
				int no = (int)mouth;
				requests.Add(new UUResources.Request<Texture>(pfCharaTex + "/" + string.Format("cmt{0:D2}{1:D3}", eles.chara, no+1), result => {
					resourceSet.mouthTextures[no] = result.asset;
				}));
			}
		}
		return new UUResources.RequestGroup(requests.ToArray(), result => {
			if (result.code != UUResources.ResultCode.Success) {
				resourceSet = null;
			}
			if (completion != null) {
				completion(resourceSet);
			}
		});
	}

	//-----------------------------------------------------------------------------

	public static UUResources.RequestGroup GetLoadRequests(MUActorAppearances appearances, MUActSetData actSetData, Action<UUResources.ResultCode, ResourceSet, OverrideMotionDictionary> completion = null) {
		// Combines the appearance tree and the standard motion tree into one group. The inner
		// callbacks store their outputs in ars and motions, and the outer callback passes both on
		// with the overall result code. Motions use appearances[0].chara as given, so chara 0
		// falls back to 6 in AddMotionsForAppearance.
		ResourceSet ars = null;
		OverrideMotionDictionary motions = null;
		var requests = new List<UUResources.IRequest>();
		// 通常キャラリソース
		var cars = GetLoadRequests(appearances, resultArs => {
			ars = resultArs;
		});
		// モーションリソース
		var cMotions = GetLoadRequestsForStandardMotions(appearances[0].chara, actSetData, resultMotions => {
			motions = resultMotions;
		});
		requests.Add(cars);
		requests.Add(cMotions);
		return new UUResources.RequestGroup(requests.ToArray(), (result) => {
			if (completion != null) {
				completion(result.code, ars, motions);
			}
		});
	}
	
	//-----------------------------------------------------------------------------

	public struct MeshTex {
		/// <summary>
		/// One loaded model with its main texture and optional sub-textures. Because it is a
		/// struct, adding it to a list stores a copy, so it must be complete before it is stored.
		/// </summary>
		public GameObject mesh;
		public Texture texture;
		public List<Texture> subTextures;
	}

	// リソースのセット
	public class ResourceSet {
		/// <summary>
		/// The loaded right and left hand components for one HandType; either may be null.
		/// </summary>
		public struct HandMesh {
			public MUPuppetHand right;
			public MUPuppetHand left;
		}

		private MUActorAppearances _appearances = new MUActorAppearances();
		
		/// <summary>
		/// Slot 0 holds the body and slot 1 the clothing loaded for separate type 2. SetAppearance
		/// applies each slot to the model body mesh with the same index.
		/// </summary>
		public MeshTex[] meshTex = new MeshTex[2];
		public List<MeshTex> accessories = new List<MeshTex>();
		public HandMesh[] handMeshs;
		public Texture[] eyeTextures;
		public Texture[] mouthTextures;

		/// <summary>
		/// The setter copies value.ids into this set's own MUActorAppearances object instead of
		/// replacing the object.
		/// </summary>
		public MUActorAppearances ids {
			get { return _appearances; }
			set { _appearances.ids = value.ids; }
		}
	}

	public struct BoneInfo {
		/// <summary>
		/// A bone's local position, rotation and scale, captured when the BoneInfo is built.
		/// </summary>
		public readonly PRS initialPrs;

		public BoneInfo(Transform bone) {
			initialPrs.position = bone.localPosition;
			initialPrs.rotation = bone.localRotation;
			initialPrs.scale = bone.localScale;
		}
	}

	/// <summary>
	/// Maps bone names to their initial local pose across every body mesh of a model. The shared
	/// instance is built on first access from the actor prefab's model.
	/// </summary>
	public class BoneInfos {
		private static BoneInfos s_instance;
		private Dictionary<string, BoneInfo> _bones;

		public BoneInfos(MUActorModel model) {
			_bones = new Dictionary<string, BoneInfo>();
			for (int i = 0; i < model.bodyMeshCount; i++) {
				var meshRenderer = model.GetBodyMesh(i);
				foreach (var bone in meshRenderer.bones) {
					_bones.SafeAdd(bone.name, new BoneInfo(bone));
				}
			}
		}

		private static BoneInfos LoadAndNew() {
			var actor = MUActor.LoadPrefab();
			return new BoneInfos(actor._model);
		}

		public static BoneInfos instance {
			get {
				if (s_instance == null) {
					s_instance = LoadAndNew();
				}
				return s_instance;
			}
		}

		public bool TryGetBoneInfo(string name, out BoneInfo info) {
			return _bones.TryGetValue(name, out info);
		}

		public IEnumerator<KeyValuePair<string, BoneInfo>> GetEnumerator() {
			foreach (var pair in _bones) {
				yield return pair;
			}
		}
	}

	/// <summary>
	/// Holds one body joint chain so that ClearBodyPhysics can remove it when the appearance
	/// changes.
	/// </summary>
	public class BodyPhysicsHandle {
		public readonly MUPuppet.BonePhysics.JointInfo jointInfo;

		public BodyPhysicsHandle(MUPuppet.BonePhysics.JointInfo jointInfo_) {
			jointInfo = jointInfo_;
		}

		public void Remove() {
			jointInfo.Remove();
		}
	}

	/// <summary>
	/// SetAppearance destroys the accessory's own GameObject right after AddAccessory. The handle
	/// therefore keeps direct references to the mesh root, joint node and joint infos that
	/// AddAccessory re-parents.
	/// </summary>
	public class AccessoryHandle {
		private MUPuppetAccessoryBase _accessory;
		private GameObject _meshRoot;
		private Transform _jointNode;
		private List<MUPuppet.BonePhysics.JointInfo> _jointInfos;

		public AccessoryHandle(MUPuppetAccessoryBase accessory_) {
			if (accessory_ != null) {
				_accessory = accessory_;
				_meshRoot = accessory_.meshRoot;
				_jointNode = accessory_.jointNode != null ? accessory_.jointNode.transform : null;
				_jointInfos = accessory_.jointInfos;
			}
		}

		public List<MUPuppet.BonePhysics.JointInfo> jointInfos {
			get { return _jointInfos; }
		}

		public MUPuppetAccessoryBase accessory {
			get { return _accessory; }
		}

		public GameObject meshRoot {
			get { return _meshRoot; }
		}

		public Transform jointNode {
			get { return _jointNode; }
		}

		/// <summary>
		/// Destroys the mesh root and joint node immediately rather than at frame end, removes each
		/// joint chain, and clears all references; afterwards accessory returns null.
		/// </summary>
		public void Remove() {
			GameObject.DestroyImmediate(_meshRoot);
			_meshRoot = null;
			if (_jointNode != null) {
				GameObject.DestroyImmediate(_jointNode.gameObject);
			}
			_jointNode = null;
			if (_jointInfos != null) {
				foreach (var info in _jointInfos) {
					info.Remove();
				}
				_jointInfos = null;
			}
			_accessory = null;
		}
	}

	/// <summary>
	/// Follows connectedBody links upward from cj, one ConfigurableJoint per step. It returns true
	/// on reaching target and false at a body without a ConfigurableJoint. For a chain C to B to A,
	/// starting at C with target A returns true. A null cj returns false.
	/// </summary>
	private bool IsCJParent(ConfigurableJoint cj, Transform target) {
		while (cj != null) {
			Transform tran = cj.connectedBody.transform;
			if (tran == target) {
				return true;
			} else {
				cj = tran.GetComponent<ConfigurableJoint>();
			}
		}
		return false;
	}

	/// <summary>
	/// Maps Inner and Outer to their parent transforms and any other type to null.
	/// </summary>
	private Transform GetPhysicsParent(MUPuppet.PhysicsType physicsType) {
		switch (physicsType) {
		case MUPuppet.PhysicsType.Inner:
			return _innerPhysics;
		case MUPuppet.PhysicsType.Outer:
			return _outerPhysics;
		default:
			return null;
		}
	}

	/// <summary>
	/// Sets connectedAnchor to the world-space offset from the connected body to this node, taken
	/// after the node has moved. Returns false when the node has no ConfigurableJoint.
	/// </summary>
	private bool RefreshConnectedAnchor(Transform node) {
		var cj = node.GetComponent<ConfigurableJoint>();
		if (cj != null) {
			cj.connectedAnchor = node.position - cj.connectedBody.transform.position;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Attaches a physics chain to the model bone that has the same name as jointNode. The steps
	/// are: move the chain root under the physics parent; pull each child whose joint chain leads
	/// to jointNode under jointNode; reset jointNode and attach it to the bone; move those children
	/// back, keeping their new world poses, and refresh their anchors. Returns false and changes
	/// nothing when jointNode is null or no bone matches.
	/// </summary>
	private bool JointPhysics(Transform jointNode, MUPuppet.BonePhysics.BonesNodeInfo bonesNodeInfo) {
		if (jointNode != null) {
			var boneNode = _model.transform.FindChildren(jointNode.name);
			if (boneNode != null) {
				Transform parent = GetPhysicsParent(bonesNodeInfo.type);
				bonesNodeInfo.node.SetParent(parent, false);
				// i advances only when a child stays, because moving a child removes it and shifts
				// the next child into index i.
				for (int i = 0; i < bonesNodeInfo.node.childCount; ) {
					Transform tran = bonesNodeInfo.node.GetChild(i);
					var cj = tran.GetComponent<ConfigurableJoint>();
					if (IsCJParent(cj, jointNode)) {
						tran.SetParent(jointNode);
					} else {
						i++;
                    }
				}
				jointNode.ResetLocal();
				jointNode.SetParent(boneNode, false);
				// Always takes child 0, because each SetParent shrinks jointNode's child list
				// until it is empty.
				while (jointNode.childCount > 0) {
					Transform tran = jointNode.GetChild(0);
					tran.SetParent(bonesNodeInfo.node);
					RefreshConnectedAnchor(tran);
				}
				return true;
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------------

	public void SetAppearance(ResourceSet ars) {
		// Applying the same set again does nothing. Old body physics and accessories are removed
		// before anything new is built. onChangedAppearance fires after all other changes,
		// including in the null case that clears the model.
		if (_appearance == ars) {
			return;
		}
		_appearance = ars;
		
		// 以前の見た目の情報を削除
		ClearBodyPhysics();
		ClearAccessory();

		if (ars != null) {
			//-------------
			//--- キャラクター見た目変更
			//-------------
			int metNo = 0;
			foreach (var meshTex in ars.meshTex) {
				if (meshTex.mesh != null) {
					// Each slot's body prefab is instantiated only to take its physics chains and
					// its skinned mesh renderer for model slot metNo; the temporary object is then
					// destroyed.
					var body = GameObject.Instantiate(meshTex.mesh).GetComponent<MUPuppetBody>();
					if (body.physics != null) {
						_bodyPhysics = _bodyPhysics ?? new List<BodyPhysicsHandle>();
						foreach (var info in body.physics.infos) {
							// Only chains that found their bone get a handle, so ClearBodyPhysics
							// removes exactly those.
							if (JointPhysics(info.jointNode, info.bonesNodeInfo)) {
								var handle = new BodyPhysicsHandle(new MUPuppet.BonePhysics.JointInfo(info.jointNode, info.bonesNodeInfo));
								_bodyPhysics.Add(handle);
							}
						}
					}
					_model.SetBodyMesh(metNo, body.skinnedMeshRenderer);
					GameObject.Destroy(body.gameObject);
				} else {
					_model.SetBodyMesh(metNo, null);
				}
				// The slot texture is set even when the mesh is null.
				_model.SetBodyTexture(metNo, meshTex.texture);
				metNo++;
			}

			//-------------
			//--- アクセサリー反映
			//-------------
			foreach (var meshTex in ars.accessories) {
				// Accessories without a loaded mesh are skipped. Each loaded one is instantiated,
				// textured, attached through AddAccessory, and its temporary object is destroyed.
				if (meshTex.mesh != null) {
					var accessory = GameObject.Instantiate(meshTex.mesh).GetComponent<MUPuppetAccessoryBase>();
					accessory.texture = meshTex.texture;
					if (meshTex.subTextures != null) {
						for (int i = 0; i < meshTex.subTextures.Count; i++) {
							accessory.SetSubTexture(i, meshTex.subTextures[i]);
						}
					}
					AddAccessory(accessory);
					GameObject.Destroy(accessory.gameObject);
				}
			}

			//-------------
			//--- 顔機能反映
			//-------------
			UpdateEye();
			UpdateMouth();

			//-------------
			//--- 手機能反映
			//-------------
			UpdateRightHand();
			UpdateLeftHand();
		} else {
			// A null set clears every body slot, body texture and face texture; hand renderers are
			// left as they are.
			_model.ClearBodyMesh();
			_model.ClearBodyTexture();
			_model.eyeTexture = null;
			_model.mouthTexture = null;
		}
		UpdateaAdditiveColor();
		if (onChangedAppearance != null) {
			onChangedAppearance();
		}
	}

	/// <summary>
	/// The accessory stays inactive while its parts are re-parented and is reactivated at the end.
	/// The returned handle is also kept in _accessories for ClearAccessory and RemoveAccessory.
	/// </summary>
	public AccessoryHandle AddAccessory(MUPuppetAccessoryBase accessory) {
		accessory.SetActive(false);
		AccessoryHandle handle = new AccessoryHandle(accessory);
		// メッシュの登録
		if (handle.meshRoot != null) {
			// The mesh goes under the model with its local pose kept, and every child takes the
			// actor's layer.
			handle.meshRoot.transform.SetParent(_model.transform, false);
			handle.meshRoot.SetLayerToAll(base.gameObject.layer);
        }
		// モデルの場合に固有のジョイントがあれば処理
		if (handle.jointNode != null) {
			// When the accessory has its own joint node, all its bone chains are first gathered
			// under it. The node is then reset and attached to the model bone of the same name,
			// with a marker component added. If no bone matches, the node stays where it is.
			foreach (var info in handle.jointInfos) {
				foreach (var bonesNodeInfo in info.bonesNodeInfos) {
					bonesNodeInfo.node.SetParent(handle.jointNode);
				}
			}
			handle.jointNode.ResetLocal();
			var boneNode = _model.transform.FindChildren(handle.jointNode.name);
			if (boneNode != null) {
				handle.jointNode.transform.SetParent(boneNode, false);
				handle.jointNode.gameObject.AddComponent<MUActorAccessoryJointNode>();
			}
		}

		// 揺れものパラメータがあれば物理演算のために外部化
		if (handle.jointInfos != null && handle.jointInfos.Count > 0) {
			foreach (var info in handle.jointInfos) {
				if (info.jointNode != null) {
					// Chains with a joint node go through JointPhysics using only their first
					// BonesNodeInfo.
					JointPhysics(info.jointNode, info.bonesNodeInfos.SafeGet(0));
				} else {
					foreach (var bonesNodeInfo in info.bonesNodeInfos) {
						Transform parent = GetPhysicsParent(bonesNodeInfo.type);
						if (parent != null) {
							// A chain without a joint node is first placed under handle.jointNode
							// with its local pose kept, then moved to the physics parent keeping
							// its world pose. Each direct child's anchor is then refreshed.
							bonesNodeInfo.node.SetParent(handle.jointNode, false);
							bonesNodeInfo.node.SetParent(parent);
							foreach (Transform node in bonesNodeInfo.node) {
								RefreshConnectedAnchor(node);
							}
						}
					}
				}
			}
		}
		// Sync nodes are bound by name to transforms found under the model.
		if (accessory.syncNodes != null) {
			foreach (var syncNode in accessory.syncNodes) {
				syncNode.node = _model.transform.FindChildren(syncNode.nodeName);
			}
		}
		if (_accessories == null) {
			_accessories = new List<AccessoryHandle>();
        }
		accessory.SetActive(true);
		_accessories.Add(handle);
		return handle;
	}

	/// <summary>
	/// 以前の本体の物理情報を削除
	/// </summary>
	private void ClearBodyPhysics() {
		// Removes every body joint chain and drops the list. Does nothing when nothing is
		// attached.
		if (_bodyPhysics != null) {
			foreach (var handle in _bodyPhysics) {
				handle.Remove();
			}
			_bodyPhysics = null;
		}
	}

	/// <summary>
	/// 以前のアクセサリー情報を削除
	/// </summary>
	public void ClearAccessory() {
		if (_accessories != null) {
			foreach (var handle in _accessories) {
				handle.Remove();
			}
			_accessories = null;
		}
	}

	/// <summary>
	/// アタッチされているアクセサリーの削除
	/// </summary>
	/// <param name='handle'>アタッチされているアクセサリーのハンドル</param>
	public bool RemoveAccessory(AccessoryHandle handle) {
		// Returns false when the handle is not in the list, for example after ClearAccessory.
		// Otherwise it removes the handle's objects and its entry.
		if (_accessories != null) {
			int index = _accessories.IndexOf(handle);
			if (index >= 0) {
				handle.Remove();
				_accessories.RemoveAt(index);
				return true;
			}
		}
		return false;
	}

	

	#region エモーション

	public EmotionID emotion {
		get { return _emotion; }
		set {
			// A non-None emotion activates the emotion animator and sets its type. None writes the
			// type first, then deactivates every child and the animator's own object. Setting the
			// current value does nothing.
			if (_emotion != value) {
				_emotion = value;
				if (_emotion != EmotionID.None) {
					_emotionAnimator.gameObject.SetActive(true);
					_emotionAnimator.SetInteger(HASH_Emotion_type, (int)value);
				} else {
					_emotionAnimator.SetInteger(HASH_Emotion_type, (int)value);
					_emotionAnimator.gameObject.ActionForAllChildren(g => { g.SetActive(false); });
					_emotionAnimator.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Values are written as integers to the emotion animator's type parameter, so order matters.
	/// </summary>
	public enum EmotionID {
		None,
		Enjoy,
		Happy,
		Love,
		Down,
		Exclamation,
		Question,
		Flash,
		Hurry,
		Angry,
		Silent,
		Sleep,
	}
	
	#endregion

	#region 瞬き

	/// <summary>
	/// 瞬きの状態管理
	/// </summary>
	/// <value><c>true</c> if blinking; otherwise, <c>false</c>.</value>
	public bool isBlinkingEye {
		get { return _blinkingEye != null; }
		set {
			// Turning blinking on starts a loop whose timer begins at 0, so the first tick flips
			// the eye state at once. After that the eyes stay open for a random 2 to 6 s and
			// closed for a random 0.05 to 0.1 s. Turning blinking off stops the loop and leaves
			// _blinkingCloseEye as it was.
			if (isBlinkingEye != value) {
				UUUpdate.Stop(ref _blinkingEye);
				if (value) {
					float blinkingTime = 0.0f;
					_blinkingEye = UUUpdateAction.New(dt => {
						blinkingTime -= dt;
						if (blinkingTime <= 0.0f) {
							_blinkingCloseEye = !_blinkingCloseEye;	// 瞬き状態の反転
							blinkingTime = (_blinkingCloseEye) ? UnityEngine.Random.Range(0.05f, 0.1f) : UnityEngine.Random.Range(2.0f, 6.0f);
							UpdateEye();
						}
						return true;	// 戻り値がfalseにならない
					});
					this.FixedLoop (_blinkingEye, timeObject);
				}
			}
		}
	}

	private void UpdateEye() {
		if (_appearance != null) {
			// While the blink cycle has the eyes shut, the Close texture is shown whatever eye is
			// selected.
			_model.eyeTexture = _appearance.eyeTextures.SafeGet(_blinkingCloseEye ? EyeType.Close : _eye);
		}
	}

	#endregion

	#region 表情

	public EyeType eye {
		get { return _eye; }
		set {
			// The eye and mouth setters update textures only on change and only while an
			// appearance is applied; SetAppearance reapplies both.
			if (_eye != value) {
				_eye = value;
				UpdateEye();
			}
		}
	}

	public MouthType mouth {
		get { return _mouth; }
		set {
			if (_mouth != value) {
				_mouth = value;
				UpdateMouth();
			}
		}
	}

	private void UpdateMouth() {
		if (_appearance != null) {
			_model.mouthTexture = _appearance.mouthTextures.SafeGet(_mouth);
		}
	}
	
	/// <summary>
	/// Order matters: each value indexes eyeTextures and, plus one, numbers its texture file. The
	/// seven values load seven eye textures, and Close doubles as the blink texture.
	/// </summary>
	public enum EyeType {
		Normal,
		Close,
		Smile,
		Surprise,
		Sorrow,
		Angry,
		Seriously,
	}

	/// <summary>
	/// The same rule applies to mouths: six values load six textures, indexed by value.
	/// </summary>
	public enum MouthType {
		Normal,
		Close,
		Smile,
		Surprise,
		Sorrow,
		Angry,
	}
	#endregion

	#region モーション
	
	public static MotionInfo[] displayMotionInfos {
		get {
			// Both accessors build the tables on first use, so neither returns null.
			InitMotionInfos();
			return s_displayMotionInfos;
		}
	}

	public static MotionInfo[] motionInfos {
		get {
			InitMotionInfos();
			return s_motionInfos;
		}
	}
	
	private static void InitMotionInfos() {
		// s_motionInfos also serves as the built flag.
		if (s_motionInfos != null) {
			return;
		}

		s_displayMotionInfos = new List<MotionInfo>() {
			new MotionInfo(MotionID.Idle, "アイドリング", "dmot_usu_idle"),
			new MotionInfo(MotionID.Congratulation, "やったね！", "dmot_usu_congratulation,dmot_usu_congratulation_idle"),
			new MotionInfo(MotionID.Laugh, "笑う", "dmot_usu_laugh"),
			new MotionInfo(MotionID.Skip, "スキップ", "dmot_usu_skip"),
			new MotionInfo(MotionID.Groundwood, "地団駄", "dmot_usu_groundwood"),
			new MotionInfo(MotionID.WaveHands, "手を振る", "dmot_usu_wavehands"),
			new MotionInfo(MotionID.ThrowingKiss, "投げキッス", "dmot_usu_throwingkiss"),
			new MotionInfo(MotionID.Bow, "お辞儀", "dmot_usu_bow"),
			new MotionInfo(MotionID.Stumble, "躓く", "dmot_usu_stumble"),
			new MotionInfo(MotionID.Sit, "座る", "dmot_usu_sit"),
			new MotionInfo(MotionID.RhythmCenter, "リズム", "dmot_rhythm_center", MotionType.Upper),
			new MotionInfo(MotionID.ActLeft, "アクト［左］", "dmot_act_left"),
			new MotionInfo(MotionID.ActLeftAir, "アクト［左］空中", "dmot_act_left_air"),
			new MotionInfo(MotionID.ActUp, "アクト［上］", "dmot_act_up"),
			new MotionInfo(MotionID.ActUpAir, "アクト［上］空中", "dmot_act_up_air"),
			new MotionInfo(MotionID.ActRight, "アクト［右］", "dmot_act_right"),
			new MotionInfo(MotionID.ActRightAir, "アクト［右］空中", "dmot_act_right_air"),
			new MotionInfo(MotionID.SwingLoop, "ブランコ溜め"),
			new MotionInfo(MotionID.Swing, "ブランコ"),
		}.ToArray();

		// The lookup array is sized by the largest id listed. Sit is 18, which gives 19 entries,
		// and each entry is stored at its own id, so display order does not affect lookup.
		int max = 0;
		foreach (var item in s_displayMotionInfos) {
			if (max < (int)item.id) {
				max = (int)item.id;
			}
		}

		s_motionInfos = new MotionInfo[max + 1];

		foreach (var item in s_displayMotionInfos) {
			s_motionInfos.Set(item.id, item);
        }
	}

	/// <summary>
	/// Describes one motion: its display name and the override names whose clips it replaces. A
	/// comma-separated string gives several names, as with Congratulation's two. A null or empty
	/// string gives one empty name, so overrideCount is at least 1.
	/// </summary>
	public class MotionInfo {
		public readonly MotionID id;
		public readonly MotionType type;
		public readonly string displayName;
		public readonly string[] overrideNames;

		public MotionInfo(MotionID id_, string displayName_, string overrideName_ = null, MotionType type_ = MotionType.Normal) {
			id = id_;
			displayName = displayName_;
			type = type_;
			if (string.IsNullOrEmpty(overrideName_)) {
				overrideNames = new string[] { string.Empty };
			} else {
				overrideNames = overrideName_.Split(',');
			}
		}
		/// <summary>
		/// The first name, used by GetMotionClip and PlayOneShot.
		/// </summary>
		public string overrideName {
			get { return overrideNames[0]; }
		}
		public int overrideCount {
			get { return overrideNames.Length; }
		}
	}

	/// <summary>
	/// The integer values are sent as the Motion animator parameter and index s_motionInfos, so
	/// reordering changes both. The SpecialAct names are aliases that share the Act values.
	/// </summary>
	public enum MotionID {
		Idle,
		Congratulation,
		Laugh,
		Skip,
		Groundwood,
		WaveHands,
		ThrowingKiss,
		Bow,
		Stumble,
		SwingLoop,
		Swing,
		RhythmCenter,
		ActLeft,
		ActLeftAir,
		ActUp,
		ActUpAir,
		ActRight,
		ActRightAir,
		Sit,
		// 色ごとのアクト (地上/空中): Yellow=左, Red=上, Green=右
		SpecialAct1 = ActLeft,
		SpecialAct2 = ActLeftAir,
		SpecialAct3 = ActUp,
		SpecialAct4 = ActUpAir,
		SpecialAct5 = ActRight,
		SpecialAct6 = ActRightAir,
	}

	/// <summary>
	/// Stored on each MotionInfo; RhythmCenter is the only Upper entry.
	/// </summary>
	public enum MotionType {
		Normal,
		Upper,
	}
	
	private MotionID _motion;

	public MotionID motion {
		get { return _motion; }
		set { SetMotion(value); }
	}

	public bool isOverridedAnimator {
		get { return _animator.runtimeAnimatorController as AnimatorOverrideController != null; }
	}

	/// <summary>
	/// Ignored when the motion is unchanged or a one-shot is running; otherwise speed becomes the
	/// new blend target.
	/// </summary>
	public void SetMotion(MotionID value, float speed = 1.0f) {
		if (_motion != value) {
			if (_motionLoop == null) {
				ForcedSetMotion(value, speed);
			}
		}
	}

	/// <summary>
	/// Sends the motion, then starts a 0.2 s linear blend from the old target speed to speed.
	/// Coming from a run at 1.2 with speed 1, the animator goes from 1.2 to 1.0. Any earlier ramp
	/// is stopped first.
	/// </summary>
	private void ForcedSetMotion(MotionID value, float speed = 1.0f) {
		_motion = value;
		
		UpdateAnimatorMotion();

		_motionSpeedTransition = 0.0f;
		_prevAnimatorSpeed = _animatorSpeed;
		_animatorSpeed = speed;

		UUUpdate.Stop(_motionSpeedRateUpdate);
		_motionSpeedRateUpdate = UUAnimation.NewLinear(0.2f, d => {
			_motionSpeedTransition = d;
			UpdateAnimatorSpeed();
		});
		this.FixedLoop (_motionSpeedRateUpdate, timeObject);
	}

	/// <summary>
	/// Writes the motion integer and fires MotionTrigger. SetOverrideMotions calls it again after a
	/// controller swap to restart the current motion.
	/// </summary>
	private void UpdateAnimatorMotion() {
		_animator.SetInteger(HASH_Motion, (int)_motion);
		_animator.SetTrigger(HASH_MotionTrigger);
	}

	//---
	[System.Serializable]
	public class MotionClips {
		/// <summary>
		/// Ordered clips for one motion, matched by position to its override names.
		/// </summary>
		public List<AnimationClip> clips = new List<AnimationClip>();

		public MotionClips() {}

		public MotionClips(AnimationClip clip_) {
			this.clips = new List<AnimationClip>() { clip_ };
        }

		/// <summary>
		/// This constructor keeps the given list itself; the array constructor copies into a new
		/// list.
		/// </summary>
		public MotionClips(List<AnimationClip> clips_) {
			this.clips = clips_;
        }

		public MotionClips(AnimationClip[] clips_) {
			clips = new List<AnimationClip>(clips_);
		}

		/// <summary>
		/// The first clip, or null when the list is null or empty.
		/// </summary>
		public AnimationClip clip {
			get { return clips != null && clips.Count > 0 ? clips[0] : null; }
		}
	}

	public class OverrideMotionDictionary : Dictionary<MotionID, MotionClips> {
		public OverrideMotionDictionary() {
		}

		/// <summary>
		/// Appends a clip to the motion's list and creates the entry on first use, so repeated adds
		/// for one id build a multi-clip entry.
		/// </summary>
		public void SafeAdd(MotionID key, AnimationClip value) {
			MotionClips clips;
			if (!this.TryGetValue(key, out clips)) {
				clips = new MotionClips();
				Add(key, clips);
			}
			clips.clips.Add(value);
        }
	}

	[System.Serializable]
	public class OverrideMotions {
		private delegate void ConvertFunc(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip);
		private delegate void ConvertMultiFunc(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips);

		public Usual usual;
		public Rhythm rhythm;
		public Act act;

		public OverrideMotions() {
		}

		public OverrideMotions(OverrideMotionDictionary dict) {
			SetOverrideDictionary(dict);
        }
		
		[System.Serializable]
		public struct Usual {
			public AnimationClip	idle;
			public MotionClips		congratulation;
			public AnimationClip	laugh;
			public AnimationClip	skip;
			public AnimationClip	groundwood;
			public AnimationClip	waveHands;
			public AnimationClip	throwingKiss;
			public AnimationClip	bow;
			public AnimationClip	stumble;
			public AnimationClip	sit;
		}
		
		[System.Serializable]
		public struct Rhythm {
			public AnimationClip center;
		}

		[System.Serializable]
		public struct Act {
			public AnimationClip left;
			public AnimationClip leftAir;
			public AnimationClip up;
			public AnimationClip upAir;
			public AnimationClip right;
			public AnimationClip rightAir;
		}

		/// <summary>
		/// Convert lists each field with its MotionID once and runs with either the writers or the
		/// readers, which keeps both directions in step; a new field needs one line here.
		/// </summary>
		private void Convert(OverrideMotionDictionary dict, ConvertFunc funcS, ConvertMultiFunc funcM) {
			funcS(dict, MotionID.Idle,			ref usual.idle);
			funcM(dict, MotionID.Congratulation,ref usual.congratulation);
			funcS(dict, MotionID.Laugh,			ref usual.laugh);
			funcS(dict, MotionID.Skip,			ref usual.skip);
			funcS(dict, MotionID.Groundwood,	ref usual.groundwood);
			funcS(dict, MotionID.WaveHands,		ref usual.waveHands);
			funcS(dict, MotionID.ThrowingKiss,	ref usual.throwingKiss);
			funcS(dict, MotionID.Bow,			ref usual.bow);
			funcS(dict, MotionID.Stumble,		ref usual.stumble);
			funcS(dict, MotionID.Sit,			ref usual.sit);
			funcS(dict, MotionID.RhythmCenter,	ref rhythm.center);
			funcS(dict, MotionID.ActLeft,		ref act.left);
			funcS(dict, MotionID.ActLeftAir,	ref act.leftAir);
			funcS(dict, MotionID.ActUp,			ref act.up);
			funcS(dict, MotionID.ActUpAir,		ref act.upAir);
			funcS(dict, MotionID.ActRight,		ref act.right);
			funcS(dict, MotionID.ActRightAir,	ref act.rightAir);
		}

		private void WriteSingle(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip) {
			dict.SafeSet(id, new MotionClips(clip), true);
		}
		/// <summary>
		/// Readers take the first clip, or null when the id is absent.
		/// </summary>
		private void ReadSingle(OverrideMotionDictionary dict, MotionID id, ref AnimationClip clip) {
			var clips = dict.SafeGet(id, null);
			clip = clips != null ? clips.clip : null;
		}
		private void WriteMulti(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips) {
			dict.SafeSet(id, clips, true);
		}
		private void ReadMulti(OverrideMotionDictionary dict, MotionID id, ref MotionClips clips) {
			clips = dict.SafeGet(id, null);
		}

		public OverrideMotionDictionary GetOverrideDictionary() {
			var dict = new OverrideMotionDictionary();
			Convert(dict, WriteSingle, WriteMulti);
			return dict;
		}

		/// <summary>
		/// Overwrites every field; ids missing from dict leave their fields null.
		/// </summary>
		public void SetOverrideDictionary(OverrideMotionDictionary dict) {
			Convert(dict, ReadSingle, ReadMulti);
        }
	}
		
	public void SetOverrideMotions(OverrideMotions motions) {
		SetOverrideMotions(motions.GetOverrideDictionary());
	}

	/// <summary>
	/// Reuses the animator's override controller, or wraps its current controller in a new one; a
	/// new one is not installed on the animator here.
	/// </summary>
	private AnimatorOverrideController GetAnimatorOverrideController() {
		AnimatorOverrideController aoc = _animator.runtimeAnimatorController as AnimatorOverrideController;
		if (aoc == null) {
			aoc = new AnimatorOverrideController();
			aoc.runtimeAnimatorController = _animator.runtimeAnimatorController;
		}
		return aoc;
	}

	/// <summary>
	/// Each motion's clips are assigned to its override names in order, and a name without a clip
	/// gets null, so Congratulation given one clip sets its second name to null. Motions absent
	/// from newClips keep their current overrides. The controller is assigned to the animator only
	/// after all names are set.
	/// </summary>
	public void SetOverrideMotions(OverrideMotionDictionary newClips) {
		var aoc = GetAnimatorOverrideController();

		var infos = motionInfos;
		MotionInfo info;
		foreach (var pair in newClips) {
			info = infos.Get(pair.Key);
			if (info != null && info.overrideCount > 0) {
				OverrideMotionProc(info, pair.Value.clips, (name, clip) => aoc[name] = clip);
			}
		}
		_animator.runtimeAnimatorController = aoc;
		_model.ClearMotionStatus();		// アニメーションの動きに反映させるために、Mecanimの状態の更新を止め、次の初期化完了時(Move 0)に更新を再開する

		this.FixedLoop (() => {
			if (_animator.isInitialized) {
				// AnimationClip変更後の初期化が済んでいない場合はStateMachineBehaviorに登録されているRun()等の関数の呼び出しが抜けてしまう為、
				// もう1回呼び出しを行う
				UpdateSMBEvents();
				// 表示途中で AnimationClip を変更した場合に状態が更新されないため、特別に更新
				if (_motion != MotionID.Idle) {
					UpdateAnimatorMotion();
				}
				return false;	// 初期化が終わったので更新フレームを破棄
			}
			return true;	// 初期化が終わるまで毎フレーム更新
		});
	}

	/// <summary>
	/// Pairs override names with clips by position and passes null for names beyond the end of the
	/// clip list.
	/// </summary>
	private void OverrideMotionProc(MotionInfo info, List<AnimationClip> clips, Action<string, AnimationClip> proc) {
		int no = 0;
		foreach (string overrideName in info.overrideNames) {
			proc(overrideName, no < clips.Count ? clips[no] : null);
			no++;
		}
	}

	/// <summary>
	/// Builds a key template from an empty OverrideMotions, then replaces each entry with the
	/// controller's clip for every override name of that motion. The entries are first copied into
	/// a list because values are replaced during the loop. For a name with no override, the
	/// AnimatorOverrideController indexer returns the original clip.
	/// </summary>
	public OverrideMotionDictionary GetOverrideMotionDictionary() {
		var aoc = GetAnimatorOverrideController();

		// 値のConvert用にテンプレートを取得 ( .clips = null でOK )
		var om = new OverrideMotions();
		var omd = om.GetOverrideDictionary();
		
		// .clips にセットするクリップを取得して値をConvert
		foreach (var pair in new List<KeyValuePair<MotionID, MotionClips>>(omd)) {
			var clips = new List<AnimationClip>();
			OverrideMotionProc(motionInfos.Get(pair.Key), omd[pair.Key].clips, (name, clip) => clips.Add(aoc[name]));
			omd[pair.Key] = new MotionClips(clips);
		}
		return omd;
	}

	public OverrideMotions GetOverrideMotions() {
		var om = new OverrideMotions();		// 本来は内部に不要な構造体（設定するメンバー）を持っているだけだが、良い感じに外部に依存しない初期化をしたクラスがついでにぶら下がっており、これを利用する
		om.SetOverrideDictionary(GetOverrideMotionDictionary());
		return om;
	}

	/// <summary>
	/// Queues the Idle clip and the two-part Congratulation for one chara. Chara 3 requests
	/// mot/mot_03001000, mot/mot_03006000 and mot/mot_03006001.
	/// </summary>
	public static void AddMotionsForAppearance(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, int charaId) {
		if (charaId == 0) {
			charaId = 6;			// リセが用意されていなかった模様
		}
		requests.Add(new UUResources.Request<AnimationClip>(string.Format("mot/mot_{0:D2}001000", charaId), (result => {
			motions.SafeAdd(MotionID.Idle, result.asset);
		})));

		// Both halves land in a fixed two-slot array, so their order holds however they arrive.
		// The group callback ignores its result and adds the entry even when a half did not load.
		var congratulationList = new AnimationClip[2];
		requests.Add(
			new UUResources.RequestGroup(
				new UUResources.IRequest[] {
					new UUResources.Request<AnimationClip>(string.Format("mot/mot_{0:D2}006000", charaId), (result => {
						congratulationList[0] = result.asset;
					})),
					new UUResources.Request<AnimationClip>(string.Format("mot/mot_{0:D2}006001", charaId), (result => {
						congratulationList[1] = result.asset;
					})),
				},
				(result => {
					motions.SafeAdd(MotionID.Congratulation, new MotionClips(congratulationList));
				}))
			);
	}

	/// <summary>
	/// A null or empty name queues nothing, so that motion stays out of the dictionary and
	/// SetOverrideMotions leaves its current clip in place.
	/// </summary>
	private static void AddActSetMotions(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, MotionID id, string name) {
		if (!string.IsNullOrEmpty(name)) {
			requests.Add(new UUResources.Request<AnimationClip>("act/" + name, (result => {
				motions.SafeAdd(id, result.asset);
			})));
		}
	}

	public static void AddMotionsForActSet(OverrideMotionDictionary motions, List<UUResources.IRequest> requests, MUActSetData actSet) {
		if (actSet == null) {
			actSet = MUActSetData.def;	// nullならデフォルト
		}
		//--- act/
		AddActSetMotions(motions, requests, MotionID.RhythmCenter,	"act_00000010");
		// The six act motions come from the act set's ground and air names for left, up and right.
		AddActSetMotions(motions, requests, MotionID.ActLeft,		actSet.left.motionGround);
		AddActSetMotions(motions, requests, MotionID.ActLeftAir,	actSet.left.motionAir);
		AddActSetMotions(motions, requests, MotionID.ActUp,			actSet.up.motionGround);
		AddActSetMotions(motions, requests, MotionID.ActUpAir,		actSet.up.motionAir);
		AddActSetMotions(motions, requests, MotionID.ActRight,		actSet.right.motionGround);
		AddActSetMotions(motions, requests, MotionID.ActRightAir,	actSet.right.motionAir);
	}

	/// <summary>
	/// Eight usual motions use fixed clips whatever the chara; the appearance and act-set motions
	/// are added after them. completion is invoked with no null check and whatever the result, so
	/// it must be non-null, and the dictionary it receives may be partly filled.
	/// </summary>
	public static UUResources.RequestGroup GetLoadRequestsForStandardMotions(int charaId, MUActSetData actSet, Action<OverrideMotionDictionary> completion) {
		var motions = new OverrideMotionDictionary();
		var requests = new List<UUResources.IRequest>() {
			//--- mot/
			new UUResources.Request<AnimationClip>("mot/mot_00007002", result => {
				motions.SafeAdd(MotionID.Laugh, result.asset);} ),
			new UUResources.Request<AnimationClip>("mot/mot_00008009", result => {
				motions.SafeAdd(MotionID.Skip, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00007012", result => {
				motions.SafeAdd(MotionID.Groundwood, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00008015", result => {
				motions.SafeAdd(MotionID.WaveHands, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00008016", result => {
				motions.SafeAdd(MotionID.ThrowingKiss, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00008005", result => {
				motions.SafeAdd(MotionID.Bow, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00008010", result => {
				motions.SafeAdd(MotionID.Stumble, result.asset); } ),
			new UUResources.Request<AnimationClip>("mot/mot_00008003", result => {
				motions.SafeAdd(MotionID.Sit, result.asset); } ),
		};
		AddMotionsForAppearance(motions, requests, charaId);
		AddMotionsForActSet(motions, requests, actSet);
		return new UUResources.RequestGroup(requests.ToArray(), result => {
			completion.Invoke(motions);
		});
	}

	/// <summary>
	/// Starts loading at once with chara 0, which AddMotionsForAppearance maps to 6, and with the
	/// default act set.
	/// </summary>
	public static void GetStandardMotions(Action<OverrideMotionDictionary> completion) {
		var requests = GetLoadRequestsForStandardMotions(0, null, completion);
		requests.Load(UUResources.LoadMode.Both);
	}

	public static void GetStandardMotions(int charaId, MUActSetData actSet, Action<OverrideMotionDictionary> completion) {
		var requests = GetLoadRequestsForStandardMotions(charaId, actSet, completion);
		requests.Load(UUResources.LoadMode.Both);
	}

	public static void GetMotions(MUChara.ID charaId, Action<OverrideMotionDictionary> completion) {
		GetMotions((int) charaId, completion);
	}

	/// <summary>
	/// Loads only Idle and Congratulation for one chara.
	/// </summary>
	public static void GetMotions(int charaId, Action<OverrideMotionDictionary> completion) {
		var requests = new List<UUResources.IRequest>();
		var motions = new OverrideMotionDictionary();
		AddMotionsForAppearance(motions, requests, charaId);
		var request = new UUResources.RequestGroup(requests.ToArray(), result => {
			completion.Invoke(motions);
		});
		request.Load(UUResources.LoadMode.Both);
	}
	
	/// <summary>
	/// Loads only the rhythm and act motions; a null act set uses the default.
	/// </summary>
	public static void GetMotions(MUActSetData actSet, Action<OverrideMotionDictionary> completion) {
		var requests = new List<UUResources.IRequest>();
		var motions = new OverrideMotionDictionary();
		AddMotionsForActSet(motions, requests, actSet);
		var request = new UUResources.RequestGroup(requests.ToArray(), result => {
			completion.Invoke(motions);
		});
		request.Load(UUResources.LoadMode.Both);
	}
	#endregion
}
