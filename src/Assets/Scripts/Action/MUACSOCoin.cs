/*
 * Collectible coin. Init shows the body, positions it and subscribes to beat pulses and actor
 * updates. Each actor update checks whether the actor's rhythm position crossed the coin's x this
 * frame within the actor's rhythm range. Hit then removes the listeners, hides the body, plays the
 * effect and counts the coin.
 */
using System;
using UnityEngine;

public class MUACSOCoin : MUACStageElement
{
	[SerializeField]
	protected GameObject _body;

	UUUpdate _beatAnim;

	protected override void Awake()
	{
		base.Awake();

		// コインだけはカメラの方を向いて欲しい
		var v = MUACScene.instance.mainCamera.transform.forward;
		// Zeroing y keeps the facing rotation to a yaw only, so the coin stays upright.
		v.y = 0f;
		transform.rotation = Quaternion.LookRotation(v);
	}

	public void Init(float x, float y)
	{
		_body.SetActive(true);
		transform.SetLocalPositionXY(x, y);

		var Scene = MUACScene.instance;
		Scene.sectionController.onChangeBeatAnimation += PlayBeatAnimation;
		Scene.actor.onUpdated += OnUpdatedAvatar;
	}

	protected override void OnRelease()
	{
		ClearEvents();
		base.OnRelease();
	}

	void ClearEvents()
	{
		var Scene = MUACScene.instance;
		if (Scene.sectionController != null)
		{
			Scene.sectionController.onChangeBeatAnimation -= PlayBeatAnimation;
		}
		if (Scene.actor != null)
		{
			Scene.actor.onUpdated -= OnUpdatedAvatar;
		}

		UUUpdate.Stop(ref _beatAnim);
	}

	void OnUpdatedAvatar(MUACActorController actor)
	{
		if (!_body.activeSelf)
		{
			return;
		}

		float Px = actor.rhythmPosition;
		MUBounds1 Range = actor.GetRhythmRange();

		Vector3 P = transform.position;
		// A crossing test (previous < x <= current) catches the coin even when a frame skips past
		// it, and fires only once per pass.
		if (P.x <= Px && P.x > actor.prevRhythmPosition && Range.Contains(P.y))
		{
			Hit();
		}
	}

	void Hit()
	{
		if (!_body.activeSelf)
		{
			return;
		}

		// Unsubscribing first stops further updates or beat pulses from touching the hidden coin.
		ClearEvents();
		_body.SetActive(false);

		MUACScene.instance.CoinHitEffect(transform);
		MUACScene.instance.playData.GetCoin();
	}

	void PlayBeatAnimation()
	{
		// Stops any running bounce so that pulses restart it rather than stack.
		UUUpdate.Stop(ref _beatAnim);

		var core = UUStandardAnimation.GetBounce(0.15f, 1f, (float d) =>
		{
			// At the peak (d = 1), the body is 1.3 times its size and tilted 15 degrees.
			_body.SetLocalScaleXY(1f +  d * 0.3f);
			_body.SetLocalEulerAngleZ(d * 15f);
		});

		var anim = UUUpdateQueues.New(core);
		this.FixedLoop(() => {
			return anim.Update(MUACScene.deltaTime);
		}, true);

		_beatAnim = anim;
	}
}
