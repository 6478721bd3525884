/*
 * Tab button tagged with a view type; POINTREWARD shares DEVOTE's value.
 */
using UnityEngine;

public class MUStoryEventTabButton : MUUITabButtonBase {
	public	enum	ViewType	{
		DEVOTE,
		POINT,
		POINTREWARD = DEVOTE,
	}
	public	ViewType	viewtype;
}
