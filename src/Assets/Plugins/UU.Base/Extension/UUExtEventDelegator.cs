/*
 * Extension methods that run a repeated callback on a MonoBehaviour's coroutine through a
 * UULoopHandle. The callback keeps running while it returns true. The UUUpdate overloads wrap
 * uu.Update(dt) into that form, taking dt from Time.deltaTime, a supplied function or a UUTime.
 * Generic T chooses the handle type. FixedLoop uses UUFixedLoopHandle, which steps after each
 * physics step. The delay helpers count down and run their action once before returning false. The
 * returned handle's Remove stops the loop early.
 */
using UnityEngine;

public static class UUExtEventDelegator {
	public static	UULoopHandle	Loop<T>(this MonoBehaviour	this_,	UUUpdate uu,							bool immediate = true) where T : UULoopHandle, new () { return this_.Loop<T>( delegate() { return uu.Update(Time.deltaTime);				}, immediate ); }
	public static	UULoopHandle	Loop<T>(this MonoBehaviour	this_,	UUUpdate uu,		System.Func<float> deltaTimeFunc,	bool immediate = true) where T : UULoopHandle, new () { return this_.Loop<T>( delegate() { return uu.Update(deltaTimeFunc());				}, immediate ); }
	public static	UULoopHandle	Loop<T>(this MonoBehaviour	this_,	UUUpdate uu, UUTime			timeObject,				bool immediate = true) where T : UULoopHandle, new () { return this_.Loop<T>( delegate() { return uu.Update(timeObject.deltaTime);			}, immediate ); }
	public static	UULoopHandle	Loop(this MonoBehaviour		this_,	UUUpdate uu,							bool immediate = true) {								return this_.Loop  ( delegate() { return uu.Update(Time.deltaTime);				}, immediate ); }
	public static	UULoopHandle	Loop(this MonoBehaviour		this_,	UUUpdate uu,		System.Func<float> deltaTimeFunc,	bool immediate = true) {								return this_.Loop  ( delegate() { return uu.Update(deltaTimeFunc());				}, immediate ); }
	public static	UULoopHandle	Loop(this MonoBehaviour		this_,	UUUpdate uu, UUTime			timeObject,				bool immediate = true) {								return this_.Loop  ( delegate() { return uu.Update(timeObject.deltaTime);			}, immediate ); }
	/// <summary>
	/// These fixed variants still read Time.deltaTime, which Unity reports as the fixed step length
	/// during the physics loop.
	/// </summary>
	public static	UULoopHandle	FixedLoop(this MonoBehaviour this_, UUUpdate uu,							bool immediate = true) {								return this_.FixedLoop( delegate() { return uu.Update(Time.deltaTime);				}, immediate ); }
	public static	UULoopHandle	FixedLoop(this MonoBehaviour this_, UUUpdate uu,	System.Func<float> deltaTimeFunc,	bool immediate = true) {								return this_.FixedLoop( delegate() { return uu.Update(deltaTimeFunc());				}, immediate ); }
	public static	UULoopHandle	FixedLoop(this MonoBehaviour this_, UUUpdate uu, UUTime timeObject,					bool immediate = true) {								return this_.FixedLoop( delegate() { return uu.Update(timeObject.deltaTime);			}, immediate ); }

	public static UULoopHandle	Loop<T>(this MonoBehaviour this_, System.Func<bool> func, bool immediate = true) where T : UULoopHandle, new () {
		T param = new T();
		param.Start(this_, func, immediate);
		return param;
	}

	public static UULoopHandle Loop(this MonoBehaviour this_, System.Func<bool> func, bool immediate = true) {
		return Loop<UULoopHandle>(this_, func, immediate);
	}

	public static UULoopHandle FixedLoop(this MonoBehaviour this_, System.Func<bool> func, bool immediate = true) {
		return Loop<UUFixedLoopHandle>(this_, func, immediate);
	}

	/// <summary>
	/// Runs with immediate false, so the first callback comes one yield after the call. Example:
	/// frame 1 becomes 2, the first callback lowers it to 1 and continues, and the second lowers it
	/// to 0 and runs the action. That is two frames after the call.
	/// </summary>
	public static UULoopHandle DelayActionWithFrameCount(this MonoBehaviour this_, System.Action action, int frame = 1) {
		frame ++;
		return Loop<UULoopHandle>(this_, delegate() {
			frame --;
			if (frame > 0) {
				return true;
			}
			action();
			return false;
		}, false);
	}

	/// <summary>
	/// The first callback also comes after one yield. Example: 0.12 seconds at 0.05 per frame
	/// leaves 0.07, then 0.02, then -0.03. The action runs on the third callback.
	/// </summary>
	public static UULoopHandle DelayActionWithSeconds(this MonoBehaviour this_, System.Action action, float seconds) {
		return Loop<UULoopHandle>(this_, delegate() {
			seconds -= Time.deltaTime;
			if (seconds > 0) {
				return true;
			}
			action();
			return false;
		}, false);
	}

	/// <summary>
	/// Same countdown as the frame version, but each callback is one physics step.
	/// </summary>
	public static UULoopHandle DelayFixedActionWithFrameCount(this MonoBehaviour this_, System.Action action, int frame = 1) {
		frame ++;
		return Loop<UUFixedLoopHandle>(this_, delegate() {
			frame --;
			if (frame > 0) {
				return true;
			}
			action();
			return false;
		}, false);
	}

	/// <summary>
	/// Subtracts Time.deltaTime at each fixed-step callback until the remaining time is no longer
	/// positive, then runs the action.
	/// </summary>
	public static UULoopHandle DelayFixedActionWithSeconds(this MonoBehaviour this_, System.Action action, float seconds) {
		return Loop<UUFixedLoopHandle>(this_, delegate() {
			seconds -= Time.deltaTime;
			if (seconds > 0) {
				return true;
			}
			action();
			return false;
		}, false);
	}
}
