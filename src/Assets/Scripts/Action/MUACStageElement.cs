/*
 * Base for stage parts, handling their appearance and removal relative to the actor.
 * RequestEnableAnimation shows a hidden element at zero scale. Once the element is less than 10.24
 * units ahead of the actor, it uncovers that area and bounces the element to full scale. Deactive
 * marks the element for removal and, through actor updates if needed, waits until the actor is far
 * enough past or behind it. OnRelease then unhooks and raises onRelease. Subclasses extend
 * OnRelease and call the base.
 */
using System;
using Weltavan.ActionPart.Stage;
using UnityEngine;

/// <summary>
/// ステージ部品.
/// </summary>
public class MUACStageElement : MUACStageObject
{
	public class RowData
	{
		public readonly MUBounds1 bounds;
		public readonly StepData stepData;
		public readonly MUACStageElement.RowData rowData;

		public RowData(MUBounds1 bounds_, StepData stepData_, MUACStageElement.RowData rowData_)
		{
			bounds		= bounds_;
			stepData	= stepData_;
			rowData		= rowData_;
		}
	}

	//

	public event Action<MUACStageElement> onRelease;

	/// <summary>
	/// Set by OnDestroy so later enable requests do not touch a destroyed object.
	/// </summary>
	private bool _isDestroy			= false;
	private bool _isDeactive		= false;

	//

	public virtual ElementType elementType
	{
		get { return ElementType.None; }
	}

	public virtual float length
	{
		get { return 0.0f; }
	}

	public virtual bool elementDisabled
	{
		get { return !gameObject.activeSelf; }
		// Disabling means deactivating the game object, which the getter reads back inverted.
		set { if (!_isDestroy) { gameObject.SetActive(!value); } }
	}

	public virtual Vector3 center
	{
		get { return transform.position; }
	}

	public virtual Vector3 size
	{
		get { return Vector3.one; }
	}

	//

	protected virtual void OnDestroy()
	{
		_isDestroy		= true;
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	protected virtual void OnRelease()
	{
		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		actor.onUpdated			-= OnUpdatedAvatarForDeactive;
		// Cleared so a reused element can be deactivated again.
		_isDeactive				= false;

		onRelease?.Invoke(this);
	}

	public void RequestEnableAnimation()
	{
		if (!_isDestroy && !gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			transform.localScale	= Vector3.zero;

			MUACScene scene			= MUACScene.instance;
			MUACActorController actor	= scene.actor;
			if (!CheckEnableAnimation(actor))
			{
				// Declared null first so the lambda can unhook itself once it has fired.
				Action<MUACActorController> onUpdatedAvatar	= null;
				onUpdatedAvatar	= (MUACActorController ava) =>
				{
					if (CheckEnableAnimation(ava))
					{
						ava.onUpdated	-= onUpdatedAvatar;
					}
				};
				actor.onUpdated	+= onUpdatedAvatar;
			}
		}
	}

	private bool CheckEnableAnimation(MUACActorController actor)
	{
		float toActorDistance	= transform.position.x - actor.transform.position.x;
		// Also true when the actor is already past, since the distance is then negative.
		if (toActorDistance < 10.24f)
		{
			EnableAnimation();
			return true;
		}
		return false;
	}

	private void EnableAnimation()
	{
		MUACScene scene			= MUACScene.instance;
		scene.SecretUncoverElement(center, size.magnitude);

		UUUpdateQueues atc	= UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.5f, transform.localScale, Vector3.one, (Vector3 s) =>
		{
			transform.localScale	= s;
		}, 0.2f));
		this.FixedLoop(() => atc.Update(MUACScene.deltaTime));
	}

	/// <summary>
	/// 退場される時間になった.
	/// </summary>
	public virtual void Deactive()
	{
		// Repeat calls and inactive elements return here, so the handler is hooked at most once.
		if (!gameObject.activeSelf || _isDeactive) { return; }
		_isDeactive				= true;
		MUACScene scene			= MUACScene.instance;
		MUACActorController actor = scene.actor;
		if (!CheckDeactive(actor))
		{
			actor.onUpdated		+= OnUpdatedAvatarForDeactive;
		}
	}

	private void OnUpdatedAvatarForDeactive(MUACActorController actor)
	{
		CheckDeactive(actor);
	}

	private bool CheckDeactive(MUACActorController actor)
	{
		if (!gameObject.activeSelf || !_isDeactive) { return true; }
		// Compares actor.positionX with the local x. For x 100 and length 20, release happens once
		// the actor is beyond 130.24 or before 69.28.
		if (actor.positionX > transform.localPosition.x + length + 10.24f ||
			actor.positionX < transform.localPosition.x - 30.72f)
		{
			actor.onUpdated		-= OnUpdatedAvatarForDeactive;
			OnRelease();
			return true;
		}
		return false;
	}
}
