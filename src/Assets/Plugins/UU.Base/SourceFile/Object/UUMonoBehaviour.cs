/*
 * Base behaviour with helpers for spawning prefabs and tearing objects down. The Cleanup helpers
 * first copy and then null the caller's variable through ref, and only after that call Cleanup or
 * Destroy. The field is therefore cleared even if teardown does nothing. A path-based spawn loads
 * from Resources, logs when nothing is found, and then defers to the prefab overload.
 */
using UnityEngine;

public class UUMonoBehaviour : MonoBehaviour, UUIObject {
	// 持っているものの後片付け. 派生クラスで上書きする.
	public virtual void Cleanup() { }

	public void SetActive(Component target, bool value) {
		target.gameObject.SetActive(value);
	}

	// Resources の path にあるプレハブを生成して T を返す.
	public static T InstantiateAndGetComponent<T>(string path) where T : Component {
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null) {
			UUDebug.LogErrorFormat("[UUMonoBehaviour] InstantiateAndGetComponent : not found \"{0}\"", path);
			return null;
		}
		return InstantiateAndGetComponent<T>(prefab);
	}

	public static T InstantiateAndGetComponent<T>(GameObject prefab) where T : Component {
		if (prefab == null) {
			return null;
		}
		GameObject obj = (GameObject)Instantiate(prefab);
		return obj.GetComponent<T>();
	}

	// Cleanup してから破棄する. destroyGameObject なら GameObject ごと.
	public static void CleanupComponent<T>(ref T component, bool destroyGameObject) where T : Component {
		T c = component;
		component = null;
		if (c == null) {
			return;
		}
		UUIObject uo = c as UUIObject;
		if (uo != null) {
			uo.Cleanup();
		}
		// True destroys the whole GameObject with every component on it; false removes only this
		// component.
		if (destroyGameObject) {
			Destroy(c.gameObject);
		} else {
			Destroy(c);
		}
	}

	public static void CleanupGameObject(ref GameObject obj) {
		GameObject o = obj;
		obj = null;
		if (o != null) {
			Destroy(o);
		}
	}

	public static void CleanupObject<T>(ref T obj) where T : class {
		UUObject.CleanupObject(ref obj);
	}
}
