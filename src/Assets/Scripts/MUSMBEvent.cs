/*
 * Re-raises the animator's state enter, update and exit callbacks as events, so scene code can
 * subscribe to a state's transitions; a callback with no subscribers does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// アニメーターのステートに付けて, ステートの出入りを eventName 付きで知らせる.
/// </summary>
public class MUSMBEvent : StateMachineBehaviour {
	/// <summary>
	/// Not read here; subscribers can compare it to tell states apart.
	/// </summary>
	public string eventName;

	public event Action<Animator, AnimatorStateInfo, int> onStateEnter;
	public event Action<Animator, AnimatorStateInfo, int> onStateUpdate;
	public event Action<Animator, AnimatorStateInfo, int> onStateExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (onStateEnter != null) {
			onStateEnter(animator, stateInfo, layerIndex);
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (onStateUpdate != null) {
			onStateUpdate(animator, stateInfo, layerIndex);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (onStateExit != null) {
			onStateExit(animator, stateInfo, layerIndex);
		}
	}
}
