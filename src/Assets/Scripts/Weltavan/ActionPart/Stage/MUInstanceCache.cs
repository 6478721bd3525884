/// <summary>
/// 生成したインスタンスを使い回すキャッシュ. SafePop で取り出し (足りなければ生成), Release で戻す.
/// </summary>
public abstract class MUInstanceCache<T> : UUIObject {
	public delegate T Instantiate();
	/// <summary>
	/// Called once for each new item, after the item has been made inactive.
	/// </summary>
	public delegate void OnInstantiated(MUCList<T>.Item item);

	Instantiate _instantiate;
	OnInstantiated _onInstantiated;
	/// <summary>
	/// Each item the cache holds sits in either _free or _used, never both, because MUCList.Add
	/// first takes an item out of its current list.
	/// </summary>
	MUCList<T> _free = new MUCList<T>();
	MUCList<T> _used = new MUCList<T>();

	protected MUInstanceCache(Instantiate instantiate_, OnInstantiated onInstantiated_ = null, int size_ = 0) {
		_instantiate = instantiate_;
		_onInstantiated = onInstantiated_;
		// Creates size_ items up front as free. Creations that fail are skipped, so fewer may
		// exist.
		for (int i = 0; i < size_; i++) {
			var item = New();
			if (item != null) {
				_free.Add(item);
			}
		}
	}

	MUCList<T>.Item New() {
		if (_instantiate == null) {
			return null;
		}
		T value = _instantiate();
		// An instance that is not alive is dropped, and null is returned.
		if (!IsAlive(value)) {
			return null;
		}
		var item = new MUCList<T>.Item(value);
		OnInstantiate(item);
		if (_onInstantiated != null) {
			_onInstantiated(item);
		}
		return item;
	}

	// 生成直後 (使われていない状態にする)
	protected virtual void OnInstantiate(MUCList<T>.Item item) {
		SetActive(item.value, false);
	}

	// 使われていないものを取り出す. 無ければ生成する. 生成できなければ null.
	public MUCList<T>.Item SafePop() {
		var item = _free.PopFirst();
		// Free items destroyed from outside are thrown away here until a live one turns up.
		while (item != null && !IsAlive(item.value)) {
			item = _free.PopFirst();
		}
		if (item == null) {
			item = New();
			if (item == null) {
				return null;
			}
		}
		_used.Add(item);
		SetActive(item.value, true);
		return item;
	}

	public T SafePopValue() {
		var item = SafePop();
		return item != null ? item.value : default(T);
	}

	// 使い終わったものを戻す
	public virtual void Release(MUCList<T>.Item item) {
		// Only items currently in use by this cache are taken back, so releasing the same item
		// twice does nothing.
		if (item == null || item.list != _used) {
			return;
		}
		_free.Add(item);
		// A destroyed item still moves to the free list; SafePop drops it later.
		if (IsAlive(item.value)) {
			SetActive(item.value, false);
		}
	}

	public void Cleanup() {
		// Empties both lists and destroys every live instance. SafePop can still create new ones
		// afterwards.
		foreach (var list in new[] { _used, _free }) {
			for (var item = list.PopFirst(); item != null; item = list.PopFirst()) {
				if (IsAlive(item.value)) {
					DestroyInstance(item.value);
				}
			}
		}
	}

	protected abstract bool IsAlive(T value);
	protected abstract void SetActive(T value, bool active);
	protected abstract void DestroyInstance(T value);
}
