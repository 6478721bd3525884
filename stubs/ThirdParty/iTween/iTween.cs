// iTween: a small working replacement of the iTween tween library (third-party; no registry serves it), written from
// the game's calls: Hash, ValueTo ("from", "to", "time", "easetype", "looptype", "onupdate") and RotateBy ("y",
// "time", "easetype", "islocal"); keys are read without regard to case, as the game writes them both ways. A tween
// is a component on the target GameObject that runs on frames (Update, Time.deltaTime); "onupdate" names a method of
// the target's behaviours that gets each value, as Unity's SendMessage would deliver it. Without a loop type the
// tween ends at exactly its end value and removes itself; pingPong goes back and forth until the object goes.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
	}

	public enum LoopType
	{
		none,
		pingPong,
	}

	float _from;
	float _to;
	float _time;
	EaseType _easeType;
	LoopType _loopType;
	string _onUpdate;
	bool _rotate;
	bool _isLocal;
	Vector3 _rotateStart;
	Vector3 _rotateBy;
	float _elapsed;
	bool _reverse;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args);
		tween._from = Float(args, "from", 0f);
		tween._to = Float(args, "to", 0f);
		tween._onUpdate = (string)Get(args, "onupdate");
		tween.Sample(0f);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		var tween = Launch(target, args);
		tween._rotate = true;
		var isLocal = Get(args, "islocal");
		tween._isLocal = isLocal != null && (bool)isLocal;
		// the amount is in turns: 1 = 360 degrees
		tween._rotateBy = new Vector3(0f, Float(args, "y", 0f) * 360f, 0f);
		tween._rotateStart = tween._isLocal ? target.transform.localEulerAngles : target.transform.eulerAngles;
		tween._from = 0f;
		tween._to = 1f;
	}

	static iTween Launch(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween._time = Float(args, "time", 1f);
		var ease = Get(args, "easetype");
		tween._easeType = ease != null ? (EaseType)ease : EaseType.linear;
		var loop = Get(args, "looptype");
		tween._loopType = loop != null ? (LoopType)loop : LoopType.none;
		return tween;
	}

	static object Get(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals((string)e.Key, key, StringComparison.OrdinalIgnoreCase))
				return e.Value;
		return null;
	}

	static float Float(Hashtable args, string key, float def)
	{
		var v = Get(args, key);
		return v != null ? Convert.ToSingle(v) : def;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		bool end = _time <= 0f || _elapsed >= _time;
		float t = end ? 1f : _elapsed / _time;
		if (_reverse)
			t = 1f - t;
		if (end && _loopType == LoopType.none)
		{
			Sample(1f);
			Destroy(this);
			return;
		}
		Sample(_easeType == EaseType.easeOutQuad ? 1f - (1f - t) * (1f - t) : t);
		if (end)
		{
			// pingPong
			_elapsed = 0f;
			_reverse = !_reverse;
		}
	}

	void Sample(float factor)
	{
		if (_rotate)
		{
			var angles = factor >= 1f ? _rotateStart + _rotateBy : _rotateStart + _rotateBy * factor;
			if (_isLocal)
				transform.localEulerAngles = angles;
			else
				transform.eulerAngles = angles;
			return;
		}
		float value = factor >= 1f ? _to : _from + (_to - _from) * factor;
		if (string.IsNullOrEmpty(_onUpdate))
			return;
		foreach (var mb in GetComponents<MonoBehaviour>())
		{
			// the overload that takes the value (as SendMessage picks it; a base class may have one of that name for another type)
			var method = mb.GetType().GetMethod(_onUpdate, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(float) }, null);
			if (method != null)
				method.Invoke(mb, new object[] { value });
		}
	}
}
