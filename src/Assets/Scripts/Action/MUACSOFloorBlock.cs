/*
 * Stage element whose only behaviour is to report the floor-block element type.
 */
using UnityEngine;

using Weltavan.ActionPart.Stage;

public class MUACSOFloorBlock : MUACStageElement {

	public override ElementType elementType {
		get {
			return ElementType.FloorBlock;
		}
	}
}
