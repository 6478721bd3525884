/*
 * Fades the marker's CanvasGroup alpha linearly from its current value to a target over a
 * duration. Any fade still held in _fade goes to UUUpdate.Stop first, and _fade is cleared before
 * completion gets the finished flag.
 */
using System;
using UnityEngine;
using UU;

/// <summary>
/// ナビゲートのマーカー 1 つ。CanvasGroup の alpha でフェードします。
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class MUUINavigateMarker : MonoBehaviour
{
	UUUpdate _fade;

	public void Fade(float alpha, float duration, Action<bool> completion)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		float from = group.alpha;
		UUUpdate.Stop(ref _fade);
		_fade = UUAnimation.NewLinear(duration, d => {
			group.alpha = MathExt.Lerp(from, alpha, d);
		}, finished => {
			_fade = null;
			if (completion != null)
			{
				completion(finished);
			}
		});
		this.Loop(_fade);
	}
}
