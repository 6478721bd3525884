using UnityEngine;
using System;

[ExecuteInEditMode]
public class MUActorController : MUMonoBehaviourWithTimeObject
{
	private class ResourceSet
	{
		public readonly MUActor.ResourceSet ars;
		public readonly MUActor.OverrideMotionDictionary motions;
		public ResourceSet(MUActor.ResourceSet ars_, MUActor.OverrideMotionDictionary motions_)
		{
			ars = ars_;
			motions = motions_;
		}
	};

	[SerializeField]
	protected MUActor _actor;
	[SerializeField]
	protected bool _autoLoading = true;
	[SerializeField]
	protected bool _autoCreateActor;
	[SerializeField]
	private MUActorAppearances _appearances = new MUActorAppearances();
	[SerializeField]
	private MUActSetData _actSetData;
	[SerializeField]
	private Color _additiveColor;
	[SerializeField]
	private float _moveSpeed;
	[SerializeField]
	private float _gravity = 9.8f;
	[SerializeField]
	private bool _moveEffect = false;
	[SerializeField]
	private float _moveEffectRotationSpeed = 360f;
	[SerializeField]
	private bool _footDust;
#pragma warning disable 0169
	[SerializeField]
	private UU.IntBits7 _motion;
	[SerializeField]
	private UU.IntBits4 _eye;
	[SerializeField]
	private UU.IntBits4 _mouth;
	[SerializeField]
	private UU.IntBits4 _emotion;
	[SerializeField]
	private bool _hasCollider;
#pragma warning restore
	private float _groundY;
	private UUUpdate _jumpAnim;
	private UUUpdate _rotateAnim;
	private UULoopHandle _animatorUpdate;
	private ResourceSet _resourceSet;
	public MUActor actor { get { return _actor; } set { SetActor(value); } }
	public MUActSetData actSet { get { return _actSetData; } }
	public bool hasAnimatorUpdate { get { return _animatorUpdate!=null; } set { SetAnimatorUpdate(value); } }
	public MUActor.MotionID motion { get { return _actor!=null?_actor.motion:MUActor.MotionID.Idle; } set { _motion.value = (int)value; if (_animatorUpdate==null && _actor!=null) _actor.motion = value; } }
	public MUActor.EmotionID emotion { get { return _actor!=null?_actor.emotion:MUActor.EmotionID.None; } set { _emotion.value = (int)value; if (_animatorUpdate==null && _actor!=null) _actor.emotion = value; } }
	public MUActor.EyeType eye { get { return _actor!=null?_actor.eye:MUActor.EyeType.Normal; } set { _eye.value = (int)value; if (_animatorUpdate==null && _actor!=null) _actor.eye = value; } }
	public MUActor.MouthType mouth { get { return _actor!=null?_actor.mouth:MUActor.MouthType.Normal; } set { _mouth.value = (int)value; if (_animatorUpdate==null && _actor!=null) _actor.mouth = value; } }
	protected virtual bool autoCreateActor { get { return _autoCreateActor; } }
	protected virtual bool autoLoading
	{
		get
		{
#if UNITY_EDITOR
			if (!Application.isPlaying) return false;
#endif
			return _autoLoading;
		}
	}
	public MUActorAppearances appearances { get { return _appearances; } set { SetAppearance(value); } }
	public MUActorAppearance appearance { get { return _appearances[0]; } set { SetAppearance(value); } }
	public int charaId { get { return _appearances[0].chara; } }
	public float moveSpeed { get { return _moveSpeed; } set { _moveSpeed = value; if (_animatorUpdate==null && _actor!=null) _actor.moveSpeed = value; } }
	public bool moveEffect
	{
		get { return _moveEffect; }
		set
		{
			_moveEffect = value;
			if (_animatorUpdate==null && _actor!=null && _actor.effect!=null) _actor.effect.moveEffect = value;
		}
	}
	public float moveEffectRotationSpeed
	{
		get { return _moveEffectRotationSpeed; }
		set
		{
			_moveEffectRotationSpeed = value;
			if (_animatorUpdate==null && _actor!=null && _actor.effect!=null) _actor.effect.moveTrailRotationSpeed = value;
		}
	}
	public bool footDust
	{
		get { return _footDust; }
		set
		{
			_footDust = value;
			if (_animatorUpdate==null && _actor!=null && _actor.effect!=null) _actor.effect.footDust = value;
		}
	}
	protected virtual void Awake()
	{
		CreateActor();
	}
	private void CreateActor()
	{
		if (_actor==null && autoCreateActor)
		{
			_actor = MUActor.AddActor(transform);
			if (_resourceSet!=null)
			{
				SetAppearance(_resourceSet.ars, _resourceSet.motions);
			}
		}
	}

	protected virtual void Start()
	{
		if (_actor!=null)
		{
			_actor.SetLayerToAll(gameObject.layer);
			_groundY = _actor.rootTransform.localPosition.y;
			_actor.hasCollider = _hasCollider;
			if (autoLoading)
			{
				Load();
			}
		}
	}
	public void Load()
	{
		_actor.appearances = _appearances;
		if (_actor.isOverridedAnimator)
		{
			SetAnimatorUpdate(true);
		}
		else
		{
			InitMotions(delegate(MUActor.OverrideMotionDictionary motions)
				{
					_actor.SetOverrideMotions(motions);
					SetAnimatorUpdate(true);
				});
		}
	}
	private void SetAppearance(MUActorAppearance value)
	{
		_appearances[0] = value;
		if (_actor!=null)
		{
			_actor.appearances = _appearances;
		}
	}
	private void SetAppearance(MUActorAppearances value)
	{
		_appearances.ids = value.ids;
		if (_actor!=null)
		{
			_actor.appearances = _appearances;
		}
	}
	private void SetAppearanceWithString(string values)
	{
		string[] element = values.Split(',');
		if (element.Length > 0)
		{
			_appearances[0] = (MUActorAppearance)ulong.Parse(element[0]);
		}
		if (element.Length > 1)
		{
			_appearances[1] = (MUActorAppearance)ulong.Parse(element[1]);
		}
		if (_actor!=null)
		{
			_actor.appearances = _appearances;
		}
	}
	public void SetAppearance(MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
	{
		if (ars==null) return;
		_appearances = ars.ids;
		if (_actor!=null)
		{
			_actor.SetAppearance(ars);
			_actor.SetOverrideMotions(motions);
			SetAnimatorUpdate(true);
			_resourceSet = null;
		}
		else
		{
			_resourceSet = new ResourceSet(ars, motions);
		}
	}
	public UUResources.RequestGroup GetLoadRequests(Action<bool> completion=null)
	{
		return MUActor.GetLoadRequests(_appearances, _actSetData,
			delegate(UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
			{
				SetAppearance(ars, motions);
				if (completion!=null) completion(ars!=null && motions!=null);
			});
	}
	private void SetActor(MUActor value)
	{
		if (_actor != value)
		{
			if (_actor!=null)
			{
			}
			_actor = value;
			UpdateActor();
		}
	}

	protected virtual void UpdateActor()
	{
		if (_actor!=null)
		{
			_motion.value = (int)_actor.motion;
			_emotion.value = (int)_actor.emotion;
			_eye.value = (int)_actor.eye;
			_mouth.value = (int)_actor.mouth;
			_additiveColor = _actor.additiveColor;
			_appearances.ids = _actor.appearances.ids;
			_hasCollider = _actor.hasCollider;
			_moveSpeed = _actor.moveSpeed;
			if (_actor.effect!=null)
			{
				_moveEffect = _actor.effect.moveEffect;
				_moveEffectRotationSpeed = _actor.effect.moveTrailRotationSpeed;
				_footDust = _actor.effect.footDust;
			}
		}
		SetAnimatorUpdate(_actor!=null);
	}
	private void SetAnimatorUpdate(bool value)
	{
		if (!gameObject.activeSelf) return;
		UULoopHandle.Remove(ref _animatorUpdate);
		if (value)
		{
			_animatorUpdate = UUExtEventDelegator.FixedLoop(this, delegate()
					{
						UpdatePosition();
						return true;
					}, true);
		}
	}

	protected virtual void InitMotions(Action<MUActor.OverrideMotionDictionary> completion)
	{
		MUActor.GetStandardMotions(_appearances[0].chara, _actSetData, completion);
	}

	protected virtual void SetMotionsForChara(int chara)
	{
		MUActor.GetMotions(chara, delegate(MUActor.OverrideMotionDictionary result)
			{
				_actor.SetOverrideMotions(result);
			});
	}
	public void SetMotionsForActSet(MUActSetData actSet)
	{
		MUActor.GetMotions(actSet, delegate(MUActor.OverrideMotionDictionary result)
			{
				_actor.SetOverrideMotions(result);
			});
	}

	public void PlayOneShot(MUActor.MotionID playMotion, float count=1f, float delay=0f, float endOffset=-0.1f, float forcedTime=0f, Action<bool> completion=null)
	{
		if (_actor != null)
		{
			_motion.value = (int)playMotion;
			_actor.PlayOneShot(playMotion, count, delay, endOffset, forcedTime, delegate(bool finished)
					{
						_motion.value = (int)_actor.motion;
						if (completion != null) completion(finished);
					});

		}
	}

	protected virtual bool UpdatePosition()
	{
		if (_actor != null && _actor.isInitializedAnimator)
		{
			if (_autoLoading)
			{
				int prevChara = _actor.appearance.chara;
				if (_appearances != _actor.appearances)
				{
					_actor.appearances = _appearances;
					int nextChara = _appearances[0].chara;
					if (prevChara != nextChara)
					{
						SetMotionsForChara(nextChara);
						return false;
					}
				}
			}
			_actor.moveSpeed = _moveSpeed;
			_actor.motion = (MUActor.MotionID)_motion.value;
			_actor.additiveColor = _additiveColor;
			_actor.emotion = (MUActor.EmotionID)_emotion.value;
			_actor.eye = (MUActor.EyeType)_eye.value;
			_actor.mouth = (MUActor.MouthType)_mouth.value;
			if (_actor.effect!=null)
			{
				_actor.effect.moveEffect = _moveEffect;
				_actor.effect.moveTrailRotationSpeed = _moveEffectRotationSpeed;
				_actor.effect.footDust = _footDust;
			}
			return true;
		}
		return false;
	}

	// Velocityからジャンプする
	public void JumpWithVelocity(float velocity)
	{
		UUUpdate.Stop(_jumpAnim);
		_actor.airState++;

		UUUpdateAction newJumpAnim = UUUpdateAction.New(delegate(float dt)
			{
				float newY = _actor.rootTransform.localPosition.y;
				velocity -= _gravity * dt;
				newY += velocity * dt;
				if (newY < _groundY)
				{
					newY = _groundY;
					velocity = 0f;
					_actor.airState = 0;
					_jumpAnim = null;
				}
				_actor.jumpSpeed = velocity;
				_actor.rootTransform.SetLocalPositionY(newY);
				return _actor.airState!=0;
			});
		_jumpAnim = newJumpAnim;
		UUExtEventDelegator.FixedLoop(this, delegate(){return newJumpAnim.Update(deltaTime);}, true);
	}
	// time秒後に戻ってくるジャンプ
	public void JumpWithTime(float time)
	{
		JumpWithVelocity(0.5f*_gravity*time);
	}
	public void RotateLocal(Vector3 direction, float duration)
	{
		UUUpdate.Stop(_rotateAnim);
		direction.y = 0f;
		direction.Normalize();
		Quaternion prevRotation = _actor.rootTransform.localRotation;
		Quaternion nextRotation = Quaternion.LookRotation(direction, Vector3.up);
		UUAnimation newRotateAnim = UUAnimation.NewEaseInOut(duration, 
			delegate(float d)
			{
				_actor.rootTransform.localRotation = Quaternion.LerpUnclamped(prevRotation, nextRotation, d);
			},
			delegate(bool finished)
			{
				_rotateAnim = null;
			});
		UUExtEventDelegator.FixedLoop(this, delegate{return newRotateAnim.Update(deltaTime);}, true);
		_rotateAnim = newRotateAnim;
	}
	public void Rotate(Vector3 direction, float duration)
	{
		UUUpdate.Stop(_rotateAnim);
		direction.y = 0f;
		direction.Normalize();
		Quaternion prevRotation = _actor.rootTransform.rotation;
		Quaternion nextRotation = Quaternion.LookRotation(direction, Vector3.up);
		UUAnimation newRotateAnim = UUAnimation.NewEaseInOut(duration, 
			delegate(float d)
			{
				_actor.rootTransform.rotation = Quaternion.LerpUnclamped(prevRotation, nextRotation, d);
			},
			delegate(bool finished)
			{
				_rotateAnim = null;
			});
		UUExtEventDelegator.FixedLoop(this, delegate{return newRotateAnim.Update(deltaTime);}, true);
		_rotateAnim = newRotateAnim;
	}
}
