/*
 * Wraps a step delegate as an update that runs while the delegate returns true; a null delegate
 * ends it on the first update.
 */
using System;

// step(deltaTime) が true を返す間続く.
public class UUUpdateAction : UUUpdate {
	private Func<float, bool> _step;

	private UUUpdateAction(Func<float, bool> step, Action<bool> finished) : base(finished) {
		_step = step;
	}

	public static UUUpdateAction New(Func<float, bool> step, Action<bool> finished = null) {
		return new UUUpdateAction(step, finished);
	}

	protected override bool OnUpdate(float deltaTime) {
		return _step != null && _step(deltaTime);
	}
}
