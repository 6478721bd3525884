/*
 * Mark that reports the jump element type and is scaled up 1.5 times on awake.
 */
using UnityEngine;

using Weltavan.ActionPart.Stage;

public class MUACSOJump : MUACSOMarkWithSA {

	public override ElementType elementType {
		get {
			return ElementType.Jump;
		}
	}

	protected override void Awake() {
		base.Awake();
		this.SetLocalScaleXY(1.5f);
	}
}
