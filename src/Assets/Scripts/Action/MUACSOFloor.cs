/*
 * Lays out a floor of a given width as a row of pooled blocks taken from the element cache,
 * stretched to fill the width exactly, with an edge collider along its top. OnRelease hands each
 * block back to the same cache.
 */
using UnityEngine;

using Weltavan.ActionPart;
using Weltavan.ActionPart.Stage;

public class MUACSOFloor : MUACStageElement {

	private ElementManager.InstanceCache _instanceCache;
	private MUCList<MUACStageElement>.Item[] _blockItems;
	private float _length;

	public override ElementType elementType {
		get {
			return ElementType.Floor;
		}
	}

	public override float length {
		get {
			return _length;
		}
	}

	protected override void OnRelease() {
		foreach(var item in _blockItems) {
			_instanceCache.instances.Release(item);
		}
		_blockItems = null;
		base.OnRelease();
	}

	public override void Deactive() {
		base.Deactive();
	}

	/// <summary>
	/// Blocks sit one local unit apart, and this object's x scale turns that unit into the block
	/// width. For example, with w = 10 the floor is 3 blocks with 2.32 left over, which is more
	/// than half a block, so 4 blocks are used; remaining becomes -0.24 and each block is 2.5 wide.
	/// </summary>
	public void Init(ElementManager.InstanceCache instanceCache, MUBounds1 bounds, float y, int length) {
		this.SetLocalPositionXY(bounds.min, y);
		_instanceCache = instanceCache;
		float w = _length = bounds.size * length;
		float bw = 2.56f;
		float hbw = bw * 0.5f;
		int count = Mathf.FloorToInt(w / bw);
		float remaining = w - count * bw;
		if(remaining > hbw) {
			++count;
			remaining = w - count * bw;
		}
		float maxBW = bw + remaining / count;
		float sx = maxBW / bw;
		_blockItems = new MUCList<MUACStageElement>.Item[count];
		for(int i = 0; i < count; ++i) {
			var block = _instanceCache.instances.SafePop();
			_blockItems[i] = block;
			var element = block.value;
			element.transform.SetParent(transform, false);
			element.transform.localPosition = new Vector3(i, 0, 0);
		}
		transform.localScale = new Vector3(bw * sx, bw, bw * 2);
		var edge = GetComponent<EdgeCollider2D>();
		var vertices = new Vector2[] {
			Vector2.zero,
			new Vector2(count, 0),
		};
		edge.points = vertices;
	}
}
