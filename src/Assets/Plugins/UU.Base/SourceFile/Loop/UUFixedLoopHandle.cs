/*
 * Changes the loop's wait so the callback runs once per physics step after WaitForFixedUpdate, not
 * once per frame.
 */
using System.Collections;
using UnityEngine;

internal class UUFixedLoopHandle : UULoopHandle {
	public UUFixedLoopHandle() {}

	protected override IEnumerator LoopCoroutine(System.Func<bool> func) {
		do {
			yield return new WaitForFixedUpdate();
		} while(func());
	}
}
