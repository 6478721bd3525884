/*
 * Lets the actor ride a ball. Init places the ball at the start of its bounds and waits for the
 * actor to land on its collider. Landing calls GetOnBall, which swaps that listener for jump,
 * position and mark listeners and starts the actor's ball run. While riding, the ball follows the
 * actor's x and its body rolls. Reaching the length, jumping or getting a Miss mark ends the ride
 * through GetOffBall. OnRelease removes each listener the ride may have added.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class MUACSOBalanceBall : MUACStageElement
{
	[SerializeField]
	CircleCollider2D _collider;

	[SerializeField]
	GameObject _body;

	float _radius;

	// オブジェクトの開始位置(x)
	float _startPositionX;

	// 距離
	float _length;

	MUACActorController _getOnAvatar;
	public override float length
	{
		get
		{
			return _length;
		}
	}
	public float height
	{
		get
		{
			// The top of the ball, which is its centre y plus the collider radius.
			return transform.localPosition.y + _radius;
		}
	}

	protected override void OnRelease()
	{
		base.OnRelease();

		var actor = MUACScene.instance.actor;
		actor.onChangedGround -= OnChangedGround;

		actor.onJumped -= OnJumped;
		actor.onChangedPosition -= OnChangedPosition;
		var PlayData = MUACScene.instance.playData;
		if (PlayData != null)
		{
			PlayData.onGetMark -= OnGetMark;
		}
	}

	public override void Deactive()
	{
		base.Deactive();
	}

	public void Init(MUBounds1 bounds, float y, int length)
	{
		gameObject.SetActive(true);

		var actor = MUACScene.instance.actor;

		_startPositionX = bounds.min;
		// The travel distance is the bounds size times the count; for example, size 2 with length
		// 3 gives 6 units before the ride completes.
		_length = bounds.size * length;

		_radius = _collider.radius;

		actor.onChangedGround += OnChangedGround;

		_getOnAvatar = null;
		transform.SetLocalPositionXY(_startPositionX, y);
	}

	void OnChangedGround(Collider2D collider)
	{
		var actor = MUACScene.instance.actor;
		if (_collider != collider)
		{
			return;
		}

		GetOnBall(actor);
	}

	void OnChangedPosition(Transform tr)
	{
		var px = tr.localPosition.x;
		var dx = px - _startPositionX;
		// While the actor is still behind the start, the ball stays pinned at the start and does
		// not rotate.
		if (dx > 0f)
		{
			this.SetLocalPositionX(px);
			// Rolls one full turn (-360 degrees) per π times the radius travelled; for example,
			// radius 1 and dx = π gives -360.
			_body.SetLocalEulerAngleZ(-360f * dx / _radius / Mathf.PI);
		}
		else
		{
			this.SetLocalPositionX(_startPositionX);
			_body.SetLocalEulerAngleZ(0f);
		}

		// GetOffBall() passes true, so the ground listener is not restored and the ball cannot be
		// boarded again until Init runs.
		if (dx >= _length)
		{
			GetOffBall();

			MUACScene.instance.CaptureObject(Weltavan.ActionPart.Stage.ElementType.BalanceBall, MUNotesHitLevel.Awesome);
		}
	}

	public void GetOnBall(MUACActorController actor)
	{
		// Re-landing on the ball while already riding must not add the same handlers twice.
		if (_getOnAvatar == actor)
		{
			return;
		}
		_getOnAvatar = actor;

		// The ground listener is dropped while riding; GetOffBall(false) restores it.
		actor.onChangedGround -= OnChangedGround;

		actor.onJumped += OnJumped;
		actor.onChangedPosition += OnChangedPosition;
		var PlayData = MUACScene.instance.playData;
		if (PlayData != null)
		{
			PlayData.onGetMark += OnGetMark;
		}

		MUACScene.instance.actor.StartBallRun(this);
	}

	public void GetOffBall()
	{
		GetOffBall(true);
	}

	public void GetOffBall(bool trueOff)
	{
		if (_getOnAvatar == null)
		{
			return;
		}

		_getOnAvatar.onJumped -= OnJumped;
		_getOnAvatar.onChangedPosition -= OnChangedPosition;
		var PlayData = MUACScene.instance.playData;
		if (PlayData != null)
		{
			PlayData.onGetMark -= OnGetMark;
		}
		MUACScene.instance.actor.EndBallRun(this);
		if (!trueOff)
		{
			// After a jump, the ground listener comes back so that landing on the ball again
			// restarts the ride.
			_getOnAvatar.onChangedGround += OnChangedGround;
		}
		_getOnAvatar = null;
	}

	void OnJumped()
	{
		// Jumping off counts as an Awesome capture, the same as reaching the end.
		GetOffBall(false);

		MUACScene.instance.CaptureObject(Weltavan.ActionPart.Stage.ElementType.BalanceBall, MUNotesHitLevel.Awesome);
	}

	void OnGetMark(MUNotesHitLevel hitLevel)
	{
		if (hitLevel == MUNotesHitLevel.Miss)
		{
			GetOffBall();
		}
	}
}
