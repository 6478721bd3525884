/*
 * Runs a Func<bool> repeatedly on the owner's coroutine until it returns false. With immediate
 * set, Start calls the function once right away and starts the coroutine only when that call
 * returns true. Otherwise the first call comes after one wait. Subclasses change the wait by
 * overriding LoopCoroutine. Remove stops the coroutine and clears _owner, so a second Remove does
 * nothing.
 */
using System.Collections;
using UnityEngine;

public class UULoopHandle {
	protected	MonoBehaviour	_owner;
	protected	Coroutine		_coroutine;

	public UULoopHandle() {}

	public static UULoopHandle New(MonoBehaviour mb, System.Func<bool> func, bool immediate = true) {
		UULoopHandle handle = new UULoopHandle();
		handle.Start(mb, func, immediate);
		return handle;
	}

	public void Start(MonoBehaviour mb, System.Func<bool> func, bool immediate = true) {
		_owner = mb;
		if (immediate) {
			if (func()) {
				// When the first call returns false the loop ends here and _coroutine stays null.
				_coroutine = mb.StartCoroutine(LoopCoroutine(func));
			}
		} else {
			_coroutine = mb.StartCoroutine(LoopCoroutine(func));
		}
	}

	public void Remove() {
		if (_owner != null) {
			_owner.StopCoroutine(_coroutine);
			_coroutine	= null;
			_owner		= null;
		}
	}

	/// <summary>
	/// Also sets the caller's variable to null, so a later call with it does nothing.
	/// </summary>
	public static void Remove(ref UULoopHandle handle) {
		if (handle != null) {
			handle.Remove();
			handle = null;
		}
	}

	/// <summary>
	/// Waits first and calls after, so each call follows a frame.
	/// </summary>
	protected virtual IEnumerator LoopCoroutine(System.Func<bool> func) {
		do {
			yield return null;
		} while(func());
	}
}
