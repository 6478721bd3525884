// A plain stand-in of Unity (headless): UnityEvent and UnityAction. Runtime listeners (AddListener) and persistent calls
// (a scene or prefab list line's `member=Method`, the stand-in's form of an Inspector-wired call) are both invoked.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<KeyValuePair<Object, string>> _persistent = new List<KeyValuePair<Object, string>>();
		internal readonly List<Delegate> _calls = new List<Delegate>();

		public int GetPersistentEventCount() { return _persistent.Count; }
		public string GetPersistentMethodName(int index) { return _persistent[index].Value; }
		public Object GetPersistentTarget(int index) { return _persistent[index].Key; }
		public void RemoveAllListeners() { _calls.Clear(); }

		internal void AddPersistentCall(Object target, string method) { _persistent.Add(new KeyValuePair<Object, string>(target, method)); }
		internal void CopyPersistentCalls(UnityEventBase source, Dictionary<Object, Object> map)
		{
			foreach (var p in source._persistent)
			{
				Object t;
				_persistent.Add(new KeyValuePair<Object, string>(map.TryGetValue(p.Key, out t) ? t : p.Key, p.Value));
			}
		}

		protected void AddCall(Delegate call) { if (call != null) _calls.Add(call); }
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
				if (p.Key == null) continue;
				var m = FindMethod(p.Key.GetType(), p.Value, args.Length) ?? FindMethod(p.Key.GetType(), p.Value, 0);
				if (m == null) continue;
				try { m.Invoke(p.Key, m.GetParameters().Length == 0 ? null : args); }
				catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			}
			foreach (var d in _calls.ToArray()) call(d);
		}
		static MethodInfo FindMethod(Type t, string name, int argc)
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
