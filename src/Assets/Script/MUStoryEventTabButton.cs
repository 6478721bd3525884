using UnityEngine;

public class MUStoryEventTabButton : MUUITabButtonBase {
	public	enum	ViewType	{
		DEVOTE,
		POINT,
	}
	public	ViewType	viewtype;
}
