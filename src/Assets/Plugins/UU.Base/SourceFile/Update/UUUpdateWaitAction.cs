/*
 * Counts the seconds down, then calls the action once and ends on the update where the remainder
 * reaches zero or below; it has no finished callback.
 */
using System;

// 指定秒数待ってから action を一度呼ぶ.
public class UUUpdateWaitAction : UUUpdate {
	private float	_remain;
	private Action	_action;

	private UUUpdateWaitAction(float seconds, Action action) : base(null) {
		_remain = seconds;
		_action = action;
	}

	public static UUUpdateWaitAction New(float seconds, Action action) {
		return new UUUpdateWaitAction(seconds, action);
	}

	protected override bool OnUpdate(float deltaTime) {
		_remain -= deltaTime;
		if (_remain > 0) {
			return true;
		}
		if (_action != null) {
			_action();
		}
		return false;
	}
}
