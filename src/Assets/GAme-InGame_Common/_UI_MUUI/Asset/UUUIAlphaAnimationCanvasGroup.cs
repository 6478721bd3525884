/*
 * Connects the alpha and interactable of UUAlphaAnimation to the CanvasGroup on the same
 * GameObject, so animating those values fades the group and toggles its input.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.CanvasGroup))]
public class UUUIAlphaAnimationCanvasGroup : UUAlphaAnimation {
	private CanvasGroup _canvasGroup;

	public override float	alpha {
		get { return canvasGroup.alpha; }
		set { canvasGroup.alpha = value; }
	}

	public override bool	interactable {
		get { return canvasGroup.interactable; }
		set { canvasGroup.interactable = value; }
	}

	/// <summary>
	/// Looked up on first use and cached; RequireComponent ensures a CanvasGroup exists on the
	/// object.
	/// </summary>
	public CanvasGroup canvasGroup {
		get {
			if (_canvasGroup == null) {
				_canvasGroup = this.GetComponent< CanvasGroup >();
			}
			return _canvasGroup;
		}
	}
}
