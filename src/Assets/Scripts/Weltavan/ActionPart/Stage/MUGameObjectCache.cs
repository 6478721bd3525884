/*
 * Instance cache for GameObjects. An object counts as alive until Unity destroys it, and it is
 * hidden or shown by setting it active.
 */
using UnityEngine;

/// <summary>
/// GameObject のインスタンスキャッシュ. 使っていない間は非アクティブにする.
/// </summary>
public class MUGameObjectCache : MUInstanceCache<GameObject> {
	public MUGameObjectCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) : base(instantiate_, onInstantiated_, size_) {}

	protected override bool IsAlive(GameObject value) { return value != null; }
	protected override void SetActive(GameObject value, bool active) { value.SetActive(active); }
	protected override void DestroyInstance(GameObject value) { Object.Destroy(value); }
}
