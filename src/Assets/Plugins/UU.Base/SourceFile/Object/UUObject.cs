/*
 * Static teardown helpers that take the caller's variable by ref and null it before acting. Values
 * implementing UUIObject get Cleanup. Only the MonoBehaviour overload destroys anything, and it
 * destroys the whole GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UUObject {
	// UUIObject なら Cleanup してから参照を外す.
	public static void CleanupObject<T>(ref T obj) where T : class {
		T o = obj;
		obj = null;
		UUIObject uo = o as UUIObject;
		if (uo != null) {
			uo.Cleanup();
		}
	}

	// 値をすべて Cleanup してから参照を外す.
	public static void CleanupObject<K, V>(ref Dictionary<K, V> dict) where V : class {
		Dictionary<K, V> d = dict;
		dict = null;
		if (d == null) {
			return;
		}
		foreach (V value in d.Values) {
			UUIObject uo = value as UUIObject;
			if (uo != null) {
				uo.Cleanup();
			}
		}
		// Cleared after the loop, not during it, so enumerating Values is not disturbed; anyone
		// else holding this dictionary sees it empty.
		d.Clear();
	}

	// Cleanup してから GameObject ごと破棄する.
	public static void CleanupMonoBehaviour<T>(ref T mb) where T : MonoBehaviour {
		T m = mb;
		mb = null;
		if (m == null) {
			return;
		}
		UUIObject uo = m as UUIObject;
		if (uo != null) {
			uo.Cleanup();
		}
		Object.Destroy(m.gameObject);
	}
}
