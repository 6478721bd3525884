// A plain stand-in of Unity (headless): coroutines, yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;
		internal bool _done;
		internal Coroutine _nestedIn;               // the coroutine that yielded this routine as a nested IEnumerator
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal Engine.Phase _phase;               // the phase that resumes it
		internal int _frame;                        // not before this frame
		internal float _time;                       // not before this time (WaitForSeconds)
		internal Func<bool> _until;                 // resumes once it answers true
		internal bool _waitingOnCoroutine;
	}

	public static partial class Engine
	{
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner == null || owner._gameObject == null || owner._gameObject._asset || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _routine = routine };
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in s_coroutines.ToArray())
				if (co._owner == (object)owner && !co._done && co._nestedIn == null && which(co)) Stop(co);
		}
		static void Stop(Coroutine co)
		{
			co._done = true;
			s_coroutines.Remove(co);
			foreach (var nested in s_coroutines.Where(c => c._nestedIn == co).ToArray()) Stop(nested);
		}

		static void Advance(Coroutine co)
		{
			if (co._done) return;
			bool moved;
			try
			{
				moved = co._routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				moved = false;
			}
			if (co._done) return;   // stopped from inside its own step
			if (!moved)
			{
				Finish(co);
				return;
			}
			Wait(co, co._routine.Current);
		}

		static void Finish(Coroutine co)
		{
			co._done = true;
			s_coroutines.Remove(co);
			foreach (var w in co._waiters.ToArray())
			{
				w._waitingOnCoroutine = false;
				Advance(w);
			}
			co._waiters.Clear();
		}

		static void Wait(Coroutine co, object y)
		{
			co._until = null;
			co._time = 0;
			int next = Time.frameCount + 1;
			if (y is WaitForSeconds)
			{
				co._phase = Phase.Update;
				co._frame = next;
				co._time = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForFixedUpdate)
			{
				co._phase = Phase.Fixed;
				co._frame = s_inFrame && s_phase < Phase.Fixed ? Time.frameCount : next;
			}
			else if (y is WaitForEndOfFrame)
			{
				co._phase = Phase.EndOfFrame;
				co._frame = s_inFrame && s_phase < Phase.EndOfFrame ? Time.frameCount : next;
			}
			else if (y is Coroutine)
			{
				var other = (Coroutine)y;
				co._phase = Phase.Update;
				co._frame = next;
				if (!other._done)
				{
					co._waitingOnCoroutine = true;
					other._waiters.Add(co);
				}
			}
			else if (y is CustomYieldInstruction)
			{
				var custom = (CustomYieldInstruction)y;
				if (!custom.keepWaiting)
				{
					Advance(co);
					return;
				}
				co._phase = Phase.Update;
				co._frame = next;
				co._until = () => !custom.keepWaiting;
			}
			else if (y is AsyncOperation)
			{
				var op = (AsyncOperation)y;
				co._phase = Phase.Update;
				co._frame = next;
				co._until = () => op.isDone;
			}
			else if (y is IEnumerator)
			{
				var nested = new Coroutine { _owner = co._owner, _routine = (IEnumerator)y, _nestedIn = co };
				co._phase = Phase.Update;
				co._frame = next;
				co._waitingOnCoroutine = true;
				nested._waiters.Add(co);
				s_coroutines.Add(nested);
				Advance(nested);
			}
			else
			{
				// null, a number or anything else: the next frame
				co._phase = Phase.Update;
				co._frame = next;
			}
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (var co in s_coroutines.ToArray())
			{
				if (co._done || co._waitingOnCoroutine || co._phase != phase || co._frame > Time.frameCount) continue;
				if (co._time > 0 && Time.time < co._time) continue;
				if (co._until != null && !co._until()) continue;
				Advance(co);
			}
		}
	}

	public static class Time
	{
		static float s_time, s_unscaledTime, s_realtime, s_deltaTime, s_unscaledDeltaTime, s_fixedTime, s_savedDelta;
		static int s_frameCount;
		static bool s_inFixed;

		public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		/// The sum of the frames' dt: the stepped clock, so that tests stay deterministic.
		public static float realtimeSinceStartup { get { return s_realtime; } }
		/// <summary>
		/// Not restarted by a scene load here, so it keeps counting the scaled clock since
		/// Time.Reset; Unity restarts it whenever a level loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return s_time; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_frameCount; } }
		/// <summary>
		/// Gives the last deltaTime unsmoothed, where Unity averages it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_deltaTime; } }

		internal static void Reset()
		{
			s_time = s_unscaledTime = s_realtime = s_deltaTime = s_unscaledDeltaTime = s_fixedTime = 0;
			s_frameCount = 0;
			s_inFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = dt;
			s_unscaledTime += dt;
			s_realtime += dt;
			s_deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
			s_time += s_deltaTime;
		}

		/// Advances the fixed clock by one step if it is behind the frame clock; deltaTime reads fixedDeltaTime meanwhile.
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0 || timeScale <= 0 || s_fixedTime + fixedDeltaTime > s_time + 1e-6f) return false;
			if (!s_inFixed) s_savedDelta = s_deltaTime;
			s_inFixed = true;
			s_fixedTime += fixedDeltaTime;
			s_deltaTime = fixedDeltaTime;
			return true;
		}
		internal static void EndFixedSteps()
		{
			if (s_inFixed) s_deltaTime = s_savedDelta;
			s_inFixed = false;
		}
	}
}
