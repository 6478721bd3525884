/*
 * Builds ready-made animations on the UUAnimation factories, mapping eased progress d to floats or
 * Vector3 values. The bounce builders return two steps. Each second step starts from the value
 * where the first ends. They form one continuous motion only when run one after another, as
 * UUUpdateQueues does. The other List builders wrap a single step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// よく使うアニメーションの組み立て.
public static class UUStandardAnimation {
	public static UUUpdate GetLinear(float duration, float delay, float from, float to, Action<float> update, Action<bool> finished = null) {
		return UUAnimation.NewLinear(duration, delay, delegate(float d) {
			// With from 2 and to 10, d = 0.25 gives 4.
			update(from + (to - from) * d);
		}, finished);
	}

	public static UUUpdate GetLinear(float duration, float from, float to, Action<float> update, Action<bool> finished = null) {
		return GetLinear(duration, 0, from, to, update, finished);
	}

	public static List<UUUpdate> GetLinearList(float duration, float delay, float from, float to, Action<float> update) {
		return new List<UUUpdate>() { GetLinear(duration, delay, from, to, update) };
	}

	public static UUUpdate GetEaseInOut(float duration, Vector3 from, Vector3 to, Action<Vector3> update) {
		return UUAnimation.NewEaseInOut(duration, delegate(float d) {
			update(Vector3.LerpUnclamped(from, to, d));
		});
	}

	public static List<UUUpdate> GetEaseInOutList(float duration, Vector3 from, Vector3 to, Action<Vector3> update) {
		return new List<UUUpdate>() { GetEaseInOut(duration, from, to, update) };
	}

	// 0 から amplitude まで振れて 0 に戻る.
	public static List<UUUpdate> GetBounce(float duration, float amplitude, Action<float> update) {
		// Each half takes half the time. It rises with ease-out, so it slows into the peak, then
		// falls with ease-in. With amplitude 2 it peaks at 2 midway and ends at 0.
		return new List<UUUpdate>() {
			UUAnimation.NewEaseOut(duration * 0.5f, delegate(float d) { update(amplitude * d); }),
			UUAnimation.NewEaseIn(duration * 0.5f, delegate(float d) { update(amplitude * (1 - d)); }),
		};
	}

	// from から to を overshoot の割合だけ行き過ぎてから to に戻る.
	public static List<UUUpdate> GetBounce(float duration, Vector3 from, Vector3 to, Action<Vector3> update, float overshoot = 0.1f, float delay = 0) {
		// The overshoot point lies past to along from→to: from 0, to 10 and overshoot 0.1 give 11.
		// Only the first step waits for delay, and the 60/40 split spends more time going out.
		Vector3 over = to + (to - from) * overshoot;
		return new List<UUUpdate>() {
			UUAnimation.NewEaseOut(duration * 0.6f, delay, delegate(float d) { update(Vector3.LerpUnclamped(from, over, d)); }),
			UUAnimation.NewEaseInOut(duration * 0.4f, delegate(float d) { update(Vector3.LerpUnclamped(over, to, d)); }),
		};
	}

	// from から逆向きに overshoot の割合だけ戻ってから to へ向かう.
	public static List<UUUpdate> GetReverseBounce(float duration, Vector3 from, Vector3 to, Action<Vector3> update, float overshoot = 0.1f) {
		// The wind-up point lies behind from: from 0, to 10 and overshoot 0.1 give -1. The 40/60
		// split spends more time on the leg toward to.
		Vector3 back = from - (to - from) * overshoot;
		return new List<UUUpdate>() {
			UUAnimation.NewEaseOut(duration * 0.4f, delegate(float d) { update(Vector3.LerpUnclamped(from, back, d)); }),
			UUAnimation.NewEaseIn(duration * 0.6f, delegate(float d) { update(Vector3.LerpUnclamped(back, to, d)); }),
		};
	}

	// from から to へ、重力 gravity (y 方向, 下向きが負) の放物線で飛ぶ.
	public static UUUpdate GetJump(float duration, float delay, Vector3 from, Vector3 to, float gravity, Action<Vector3> update, Action<bool> finished = null) {
		// For elapsed time T·d, the offset 0.5·g·(T·d)² − 0.5·g·T²·d simplifies to height·(d²−d).
		// It is zero at both ends, so the start and end stay on from and to.
		float height = 0.5f * gravity * duration * duration;
		return UUAnimation.NewLinear(duration, delay, delegate(float d) {
			Vector3 p = Vector3.LerpUnclamped(from, to, d);
			// At d = 0.5 the offset is -height/4; with gravity -10 and duration 1, height is -5
			// and the arc peaks 1.25 above the straight line.
			p.y += height * (d * d - d);
			update(p);
		}, finished);
	}
}
