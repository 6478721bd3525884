/*
 * Turns the UIBehaviour Start and rect-size-change callbacks into UnityEvents that can be wired in
 * the Inspector. Each event fires after the base method has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UUUIBehaviourEvent : UIBehaviour {
	public UnityEngine.Events.UnityEvent	onStart;
	public UnityEngine.Events.UnityEvent	onRectTransformDimensionsChange;

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
		onStart.Invoke();
	}

	protected override void OnRectTransformDimensionsChange () {
		base.OnRectTransformDimensionsChange();
		onRectTransformDimensionsChange.Invoke();
	}
}
