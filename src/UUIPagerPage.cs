/*
 * A page exposes its Transform and a settable two-dimensional size.
 */
using UnityEngine;

public interface UUUIIPagerPage {

	Transform transform { get; }
	Vector2 size { get; set; }
}
