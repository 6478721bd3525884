// A plain stand-in of Unity (headless): UnityEvent and UnityAction. Runtime listeners (AddListener) and persistent calls
// (a scene or prefab list line's `member=Method`, the stand-in's form of an Inspector-wired call) are both invoked.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>
	/// Delegate types and event classes that keep runtime listeners and name-based persistent
	/// calls; Invoke runs the persistent calls first, each method found by reflection on its
	/// target, and then the listeners, each from a snapshot so a handler may add or remove calls
	/// mid-invoke.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		// a persistent call: its target, method and, where the line gives one (`Method(arg)`), its fixed argument
		sealed class Persistent
		{
			public Object target;
			public string method;
			public bool hasArg;
			public object arg;
		}
		readonly List<Persistent> _persistent = new List<Persistent>();
		internal readonly List<Delegate> _calls = new List<Delegate>();

		public int GetPersistentEventCount() { return _persistent.Count; }
		public string GetPersistentMethodName(int index) { return _persistent[index].method; }
		public Object GetPersistentTarget(int index) { return _persistent[index].target; }
		public void RemoveAllListeners() { _calls.Clear(); }

		internal void AddPersistentCall(Object target, string method) { _persistent.Add(new Persistent { target = target, method = method }); }
		internal void AddPersistentCall(Object target, string method, object arg) { _persistent.Add(new Persistent { target = target, method = method, hasArg = true, arg = arg }); }
		internal void CopyPersistentCalls(UnityEventBase source, Dictionary<Object, Object> map)
		{
			foreach (var p in source._persistent)
			{
				Object t, a;
				var arg = p.arg is Object && map.TryGetValue((Object)p.arg, out a) ? a : p.arg;
				_persistent.Add(new Persistent { target = map.TryGetValue(p.target, out t) ? t : p.target, method = p.method, hasArg = p.hasArg, arg = arg });
			}
		}

		protected void AddCall(Delegate call) { if (call != null) _calls.Add(call); }
		/// <summary>
		/// Only the last matching copy is removed, so a listener added twice still fires once;
		/// Unity removes every match.
		/// </summary>
		protected void RemoveCall(Delegate call)
		{
			int i = _calls.LastIndexOf(call);
			if (i >= 0) _calls.RemoveAt(i);
		}

		/// Persistent calls first (each to its method, with the argument where the method takes one), then the listeners.
		protected void InvokeAll(object[] args, Action<Delegate> call)
		{
			foreach (var p in _persistent.ToArray())
			{
				if (p.target == null) continue;
				var m = p.hasArg ? FindMethod(p.target.GetType(), p.method, p.arg)
					: FindMethod(p.target.GetType(), p.method, args.Length) ?? FindMethod(p.target.GetType(), p.method, 0);
				if (m == null) continue;
				try { m.Invoke(p.target, p.hasArg ? new[] { p.arg } : m.GetParameters().Length == 0 ? null : args); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
			}
			foreach (var d in _calls.ToArray()) call(d);
		}
		/// The one-parameter overload that takes the argument.
		internal static MethodInfo FindMethod(Type t, string name, object arg)
		{
			for (; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) return m;
			return null;
		}
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			for (; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc) return m;
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}
