/*
 * Counts the seconds down and ends on the update that takes the remainder to zero or below; with
 * zero seconds, that is the first update.
 */
using System;

// 指定秒数待つ.
public class UUUpdateWait : UUUpdate {
	private float _remain;

	private UUUpdateWait(float seconds, Action<bool> finished) : base(finished) {
		_remain = seconds;
	}

	public static UUUpdateWait New(float seconds, Action<bool> finished = null) {
		return new UUUpdateWait(seconds, finished);
	}

	protected override bool OnUpdate(float deltaTime) {
		_remain -= deltaTime;
		return _remain > 0;
	}
}
