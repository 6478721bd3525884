/*
 * Shows a text sprite that rises 2.25 units over 0.75 seconds while its glow and then its text
 * fade, facing the camera's yaw, then hides itself and calls back.
 */
using UnityEngine;
using System;

/// <summary>
/// 星ヒットテキスト表示.
/// </summary>
public class MUACSOStarHitText : UUMonoBehaviour
{
	[SerializeField]
	private GameObject _body = null;
	[SerializeField]
	private SpriteRenderer _text = null;
	[SerializeField]
	private SpriteRenderer _glow = null;

	//

	public void Init(Action completion)
	{
		gameObject.SetActive(true);

		Vector3 forward	= MUACScene.instance.mainCamera.transform.forward;
		forward.y		= 0;
		transform.rotation = Quaternion.LookRotation(forward);

		UUAnimation atc	= UUAnimation.NewLinear(0.75f, 0.0f, (d)=>
		{
			UUExt.SetLocalPositionY(_body, d * 2.25f);
			UUExt.SetLocalScaleXY(_body, 1.25f);
			// Text stays opaque until d = 0.8 and then fades linearly, for example d = 0.9 gives
			// alpha 0.5.
			UUExt.SetAlpha(_text, d < 0.8f ? 1.0f : 1.0f - (d - 0.8f) / 0.2f);
			// Glow fades quadratically, so d = 0.5 already gives 0.25.
			UUExt.SetAlpha(_glow, (1.0f - d) * (1.0f - d));
		}, (bool finished)=>
		{
			gameObject.SetActive(false);
			completion?.Invoke();
		});
		this.FixedLoop(() => atc.Update(MUACScene.deltaTime));
	}
}
