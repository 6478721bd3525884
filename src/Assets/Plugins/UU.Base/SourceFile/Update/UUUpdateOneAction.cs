/*
 * Calls its action on the first update and then ends at once; it has no finished callback, so
 * nothing is notified.
 */
using System;

// 最初の Update で action を一度呼んで終わる.
public class UUUpdateOneAction : UUUpdate {
	private Action _action;

	private UUUpdateOneAction(Action action) : base(null) {
		_action = action;
	}

	public static UUUpdateOneAction New(Action action) {
		return new UUUpdateOneAction(action);
	}

	protected override bool OnUpdate(float deltaTime) {
		if (_action != null) {
			_action();
		}
		return false;
	}
}
