/*
 * Instance cache for components. A component counts as alive until Unity destroys it, and hiding,
 * showing and destroying act on its whole GameObject.
 */
using UnityEngine;

/// <summary>
/// コンポーネントのインスタンスキャッシュ. 使っていない間は GameObject を非アクティブにする.
/// </summary>
public class MUComponentCache<T> : MUInstanceCache<T> where T : Component {
	public MUComponentCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) : base(instantiate_, onInstantiated_, size_) {}

	protected override bool IsAlive(T value) { return value != null; }
	protected override void SetActive(T value, bool active) { value.gameObject.SetActive(active); }
	protected override void DestroyInstance(T value) { Object.Destroy(value.gameObject); }
}
