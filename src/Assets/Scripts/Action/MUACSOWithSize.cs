/*
 * Takes center and size from a serialized Bounds instead of the base's transform position and unit
 * size.
 */
using UnityEngine;

/// <summary>
/// サイズを持つオブジェクト.
/// </summary>
public class MUACSOWithSize : MUACStageElement
{
	[SerializeField]
	private Bounds _bounds = new Bounds();

	//

	public override Vector3 center
	{
		get { return _bounds.center; }
	}

	public override Vector3 size
	{
		get { return _bounds.size; }
	}
}
