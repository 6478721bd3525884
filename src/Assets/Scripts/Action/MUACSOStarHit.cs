/*
 * Plays a one-shot star effect that turns to the camera's horizontal heading and then calls back.
 * Init picks the hit animation when a left circle renderer is assigned and the miss animation
 * otherwise. It drives the chosen animation on every fixed step with the scene's delta time. Each
 * animation combines a queue of timed phases with a spin over the whole duration, and the
 * completion handed to Init is passed on as the group's completion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 星表示.
/// </summary>
public class MUACSOStarHit : UUMonoBehaviour
{
	[SerializeField]
	private GameObject _body = null;
	[SerializeField]
	private SpriteRenderer _star = null;
	[SerializeField]
	private SpriteRenderer _circleR = null;
	[SerializeField]
	private SpriteRenderer _circleL = null;

	/// <summary>
	/// Peak circle alpha, also reused as the duration fraction of the second hit phase and the
	/// first miss phase, so changing it changes timing too.
	/// </summary>
	private const float BaseAlpha	= 0.3f;

	//

	public float scale
	{
		// Reads only the x scale, while the setter writes x and y alike.
		get { return _body.transform.localScale.x; }
		set { UUExt.SetLocalScaleXY(_body, value); }
	}

	//

	public void Init(Action completion)
	{
		Vector3 forward	= Camera.main.transform.forward;
		// Dropping the vertical part keeps the effect upright, so only the camera's yaw is
		// followed.
		forward.y		= 0;
		transform.rotation = Quaternion.LookRotation(forward);
		UUExt.SetAlpha(_star, 0.7f);

		UUUpdate update;
		// The miss animation touches only _star, so prefabs without circle renderers must take
		// this branch.
		if (_circleL != null)
		{
			update	= GetHitAnimation(0.6f, 0.7f, (bool finished) =>
			{
				completion?.Invoke();
			});
		}
		else
		{
			update	= GetMissAnimation(0.6f, 0.4f, (bool finished) =>
			{
				completion?.Invoke();
			});
		}
		this.FixedLoop(() => update.Update(MUACScene.deltaTime));
	}

	/// <summary>
	/// 画像設定.
	/// </summary>
	/// <param name="sprite">スプライト.</param>
	public void SetSprite(Sprite sprite)
	{
		_star.sprite = sprite;
	}

	/// <summary>
	/// ヒットアニメーション取得.
	/// </summary>
	private UUUpdates GetHitAnimation(float duration, float wait, Action<bool> completion)
	{
		// With duration 0.6 the queued phases last 0.06, 0.18 and 0.36 seconds (fractions 0.1, 0.3
		// and 0.6 summing to 1), then the 0.7 wait. Phase one fades circles to 0.225 at half scale
		// and grows the star to 1.2 at full alpha; phase two brings circles to 0.3 and scale 1
		// while the star reaches 1.4 and fades out; phase three fades the circles.
		return UUUpdates.New(new List<UUUpdate>()
		{
			UUUpdateQueues.New(new List<UUUpdate>()
			{
				UUAnimation.NewLinear(duration * 0.1f, 0.0f, (d)=>
				{
					UUExt.SetAlpha(_circleL, d * BaseAlpha * 0.75f);
					UUExt.SetAlpha(_circleR, d * BaseAlpha * 0.75f);
					UUExt.SetLocalScaleXY(_circleL.gameObject, d * 0.5f);
					UUExt.SetLocalScaleXY(_circleR.gameObject, d * 0.5f);
					UUExt.SetLocalScaleXY(_star.gameObject, 1.0f + d * 0.2f);
					UUExt.SetAlpha(_star, 0.7f + BaseAlpha * d);
				}),
				UUAnimation.NewLinear(duration * BaseAlpha, 0.0f, (d)=>
				{
					UUExt.SetAlpha(_circleL, BaseAlpha * (0.75f + d * 0.25f));
					UUExt.SetAlpha(_circleR, BaseAlpha * (0.75f + d * 0.25f));
					UUExt.SetLocalScaleXY(_circleL.gameObject, 0.5f + d * 0.5f);
					UUExt.SetLocalScaleXY(_circleR.gameObject, 0.5f + d * 0.5f);
					UUExt.SetLocalScaleXY(_star.gameObject, 1.2f + d * 0.2f);
					UUExt.SetAlpha(_star, 1.0f - d);
				}),
				UUAnimation.NewEaseInOut(duration * 0.6f, 0.0f, (d)=>
				{
					UUExt.SetAlpha(_circleL, BaseAlpha * (1.0f - d));
					UUExt.SetAlpha(_circleR, BaseAlpha * (1.0f - d));
					UUExt.SetLocalScaleXY(_circleL.gameObject, 1.0f + d * 0.2f);
					UUExt.SetLocalScaleXY(_circleR.gameObject, 1.0f + d * 0.2f);
				}),
				UUUpdateWait.New(wait),
			}),
			UUAnimation.NewLinear(duration, 0.0f, (d)=>
			{
				// The two circles turn in opposite directions, the angle being d / duration times
				// 720 degrees.
				UUExt.SetLocalEulerAngleZ(_circleL.gameObject, -d / duration * 360.0f * 2.0f);
				UUExt.SetLocalEulerAngleZ(_circleR.gameObject, d / duration * 360.0f * 2.0f);
			}),
		}, completion);
	}
	/// <summary>
	/// ミスアニメーション取得.
	/// </summary>
	private UUUpdates GetMissAnimation(float duration, float wait, Action<bool> completion)
	{
		// The star rises from y0 = 0 to y1 = 1 over 0.3 of the duration, then falls to y2 = -10
		// while its alpha drops from 0.7 to 0 over the remaining 0.7.
		float y0	= 0.0f;
		float y1	= y0 + 1.0f;
		float y2	= -10.0f;

		return UUUpdates.New(new List<UUUpdate>()
		{
			UUUpdateQueues.New(new List<UUUpdate>()
			{
				UUAnimation.NewEaseOut(duration * BaseAlpha, (d)=>
				{
					UUExt.SetLocalPositionY(_star.gameObject, (1.0f - d) * y0 + y1 * d);
				}),
				UUAnimation.NewEaseIn(duration * 0.7f, (d)=>
				{
					UUExt.SetLocalPositionY(_star.gameObject, (1.0f - d) * y1 + y2 * d);
					UUExt.SetAlpha(_star, 0.7f * (1.0f - d));
				}),
				UUUpdateWait.New(wait),
			}),
			UUAnimation.NewLinear(duration, (d)=>
			{
				// Spins the star by d / duration times 1080 degrees while it rises and falls.
				UUExt.SetLocalEulerAngleZ(_star.gameObject, d / duration * 360.0f * 3.0f);
			}),
		}, completion);
	}
}
