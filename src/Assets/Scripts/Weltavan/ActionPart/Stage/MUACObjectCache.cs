/*
 * Two pool subclasses, one for components and one for GameObjects, that keep their pooled objects
 * under MUACScene.instance.catchRoot. Each one reparents an object there right after the base
 * class creates it, and again after the base class releases it. MUACScene.instance must therefore
 * exist whenever objects are created or released.
 */
using UnityEngine;

public class MUACStageObjectCache<T>: MUComponentCache<T>
where T: Component {
  public MUACStageObjectCache(MUInstanceCache<T>.Instantiate instantiate_, MUInstanceCache<T>.OnInstantiated onInstantiated_ = null, int size_ = 0): base(instantiate_, onInstantiated_, size_) {}

  //--------------------------------------------
  // プロトコル
  //--------------------------------------------

  protected override void OnInstantiate(MUCList<T>.Item item) {
    base.OnInstantiate(item);
    // Passing false keeps the object's local position, rotation and scale rather than its world
    // placement.
    item.value.transform.SetParent(MUACScene.instance.catchRoot, false);
  }

  // 生成したオブジェクトを開放時
  public override void Release(MUCList<T>.Item item) {
	base.Release(item);
    // The base release runs first, and only then does the object go back under catchRoot.
    item.value.transform.SetParent(MUACScene.instance.catchRoot, false);
  }
}

public class MUACStageGameObjectCache: MUGameObjectCache {
  public MUACStageGameObjectCache(MUInstanceCache<GameObject>.Instantiate instantiate_, MUInstanceCache<GameObject>.OnInstantiated onInstantiated_ = null, int size_ = 0): base(instantiate_, onInstantiated_, size_) {}

  //--------------------------------------------
  // プロトコル
  //--------------------------------------------

  protected override void OnInstantiate(MUCList<GameObject>.Item item) {
    base.OnInstantiate (item);
    // This call uses the one-argument SetParent, which keeps the object's world placement; the
    // release path reparents with false instead.
    item.value.transform.SetParent(MUACScene.instance.catchRoot);
  }

  // 生成したオブジェクトを開放時
  public override void Release(MUCList<GameObject>.Item item) {
    base.Release(item);
    item.value.transform.SetParent(MUACScene.instance.catchRoot, false);
  }
}
