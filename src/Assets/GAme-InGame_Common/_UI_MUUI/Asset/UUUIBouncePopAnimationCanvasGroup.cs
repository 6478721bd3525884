/*
 * Routes the alpha used by UUBouncePopAnimation to the CanvasGroup on this GameObject. The
 * CanvasGroup is fetched on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.CanvasGroup))]
public class UUUIBouncePopAnimationCanvasGroup : UUBouncePopAnimation {
	private CanvasGroup _canvasGroup;

	public override float	alpha {
		get { return canvasGroup.alpha; }
		set { canvasGroup.alpha = value; }
	}

	public CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = this.GetComponent<UnityEngine.CanvasGroup>();
			}
			return _canvasGroup;
		}
	}
}
