/*
 * Coin pickup effect that faces the camera horizontally. Init queues a 0.3 s ease that halves the
 * body's width, lifts it by 1 and fades it out, then a 0.7 s wait. When the queue ends, Init calls
 * the optional completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MUACSOCoinHit : MUACStageObject
{
	[SerializeField]
	MUSpriteRendererController _body;

	[SerializeField]
	SpriteRenderer _coin;

	public float scale
	{
		get
		{
			// The setter writes x and y together, so reading x stands for both.
			return _body.transform.localScale.x;
		}
		set
		{
			_body.SetLocalScaleXY(value);
		}
	}
	
	void Start()
	{
		var v = Camera.main.transform.forward;
		v.y = 0f;
		transform.rotation = Quaternion.LookRotation(v);
	}
	
	public void Init(Action completion)
	{
		var anim = UUUpdateQueues.New(GetHitAnimation(0.3f, 0.7f), (bool finished) => {
			if (completion != null)
			{
				completion();
			}
		});
		this.FixedLoop(
			() => { return anim.Update(MUACScene.deltaTime); },
			true
			);
	}

	public void SetSprite(Sprite sprite)
	{
		_coin.sprite = sprite;
	}

	List<UUUpdate> GetHitAnimation(float duration, float wait)
	{
		return new List<UUUpdate>() {
			// アニメを行う
			UUAnimation.NewEaseInOut(duration, 0f, (float d) => {
				_body.gameObject.SetLocalScaleX(1f - (d * 0.5f));
				_body.gameObject.SetLocalPositionY(d * 1f);
				_body.alpha = 1f - d;
			}),

			//ストップと
			UUUpdateWait.New(wait)
		};
	}
}
