/*
 * Show and Hide each return a bool and report completion through a bool callback.
 */
using System;
using UnityEngine;

public interface UUIShowHide {
	bool Show(Action<bool> completion);
	bool Hide(Action<bool> completion);
}
