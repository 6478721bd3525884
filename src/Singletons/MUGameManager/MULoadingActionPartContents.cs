/*
 * Receives Animator animation events on this object and forwards each to the owning
 * MULoadingActionPart; CountupInteger does nothing.
 */
using UnityEngine;

public class MULoadingActionPartContents : MonoBehaviour {
	[SerializeField]
	MULoadingActionPart _owner = null;

	void Pause() {
		_owner.Pause();
	}

	void HideProgress() {
		_owner.HideProgress();
	}

	void PlayOpeningSound() {
		_owner.PlayOpeningSound();
	}

	void SetTrigger(string value) {
		_owner.SetTrigger(value);
	}

	void Completion() {
		_owner.Completion();
	}

	void CountupInteger(string value) {
	}
}
