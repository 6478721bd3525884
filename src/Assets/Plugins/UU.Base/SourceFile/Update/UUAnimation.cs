/*
 * Drives a callback with eased progress over time. Each OnUpdate adds deltaTime and first waits
 * out the delay. It then maps the elapsed time to t in [0,1], passes curve(t) to update, and
 * reports the end once t reaches 1. The factory methods only pick one of the four curves and
 * whether a delay is used. The base class calls finished after the last update.
 */
using System;

// delay 秒待ってから duration 秒かけて update に 0 → 1 の値を渡す. 最後は必ず 1 を渡して終わる.
public class UUAnimation : UUUpdate {
	private Func<float, float>	_curve;
	private float				_duration;
	private float				_delay;
	private float				_time;
	private Action<float>		_update;

	private UUAnimation(Func<float, float> curve, float duration, float delay, Action<float> update, Action<bool> finished) : base(finished) {
		_curve		= curve;
		_duration	= duration;
		_delay		= delay;
		_update		= update;
	}

	protected override bool OnUpdate(float deltaTime) {
		_time += deltaTime;
		// Returning true during the delay keeps the update alive without calling update, so
		// nothing is set before the delay ends.
		if (_time < _delay) {
			return true;
		}
		// With delay 0.5 and duration 2, elapsed 1.5 gives t = 0.5. A zero or negative duration
		// jumps to t = 1, so the animation ends on the first update after the delay.
		float t = _duration > 0 ? (_time - _delay) / _duration : 1;
		// The clamp makes the last call receive curve(1), which is exactly 1 for each curve here,
		// even when a large deltaTime overshoots.
		if (t >= 1) {
			t = 1;
		}
		if (_update != null) {
			_update(_curve(t));
		}
		return t < 1;
	}

	#region 補間曲線
	private static float Linear(float t) {
		return t;
	}

	private static float EaseIn(float t) {
		return t * t;
	}

	private static float EaseOut(float t) {
		// The slope is 2-2t: fastest at the start and flat at the end. t = 0.5 gives 0.75.
		return t * (2 - t);
	}

	private static float EaseInOut(float t) {
		// Two quadratic halves that meet at (0.5, 0.5); t = 0.25 gives 0.125 and t = 0.75 gives
		// 0.875.
		return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
	}
	#endregion

	public static UUAnimation NewLinear(float duration, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(Linear, duration, 0, update, finished);
	}

	public static UUAnimation NewLinear(float duration, float delay, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(Linear, duration, delay, update, finished);
	}

	public static UUAnimation NewEaseIn(float duration, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseIn, duration, 0, update, finished);
	}

	public static UUAnimation NewEaseIn(float duration, float delay, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseIn, duration, delay, update, finished);
	}

	public static UUAnimation NewEaseOut(float duration, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseOut, duration, 0, update, finished);
	}

	public static UUAnimation NewEaseOut(float duration, float delay, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseOut, duration, delay, update, finished);
	}

	public static UUAnimation NewEaseInOut(float duration, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseInOut, duration, 0, update, finished);
	}

	public static UUAnimation NewEaseInOut(float duration, float delay, Action<float> update, Action<bool> finished = null) {
		return new UUAnimation(EaseInOut, duration, delay, update, finished);
	}
}
