// A plain stand-in of Unity (headless): Animator, Animation, AudioSource, ParticleSystem: state only. An Animator goes
// to the state that Play names, or that a trigger or parameter leads to where its scene/prefab list line says so
// (`_animator:Trigger=State`, `_animator:Param(2)=State` for an int value, `_animator:Param(2)&Flag=State` while the bool
// parameter Flag is set); a StateMachineBehaviour of the game's type on one state (`_animator:State+Type.field=value`,
// its field set; it hears that state only, GetBehaviours hands out those); an animation event (a clip calling a method
// by name when it ends) fires in the next frame after its state is entered where the line names it
// (`_animator:@State=Method`; for a legacy Animation, `_animation:@Clip=Method`, when the clip's length has passed); its StateMachineBehaviours hear OnStateEnter/OnStateExit; every state reports itself
// finished (normalizedTime 1); a state's second (`State>=Next`) does not run on while the speed is 0. An AudioSource plays until its clip's length has passed (a one-shot too); nothing sounds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return _clips.ToArray(); } }
		internal readonly List<AnimationClip> _clips = new List<AnimationClip>();
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name]
		{
			get { AnimationClip c; return _overrides.TryGetValue(name, out c) ? c : null; }
			set { _overrides[name] = value; }
		}
		public AnimationClip this[AnimationClip clip]
		{
			get { return this[clip.name]; }
			set { this[clip.name] = value; }
		}
	}

	public class Motion : Object { }

	public sealed class AnimationClip : Motion
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct AnimatorStateInfo
	{
		internal int _fullPathHash, _shortNameHash;
		internal float _length, _normalizedTime;
		public int fullPathHash { get { return _fullPathHash; } }
		public int shortNameHash { get { return _shortNameHash; } }
		public float normalizedTime { get { return _normalizedTime; } }
		public float length { get { return _length; } }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == _fullPathHash || h == _shortNameHash; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}


	public sealed class Animator : Behaviour
	{
		// "Trigger=State" pairs from the list line: a trigger, bool, int or float parameter that leads to a state
		[SerializeField] internal List<string> _transitions = new List<string>();
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
		// `_animator:State+Type.field=value` from the list line: a behaviour of that type on that state only
		readonly List<KeyValuePair<string, StateMachineBehaviour>> _stateBehaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
		string _state;
		int _stateHash;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

		static readonly Dictionary<int, string> s_hashNames = new Dictionary<int, string>();
		static string ParameterName(int id) { string n; lock (s_hashNames) return s_hashNames.TryGetValue(id, out n) ? n : id.ToString(); }

		public static int StringToHash(string name)
		{
			// a stable 32-bit hash of the name (FNV-1a); remembered so that hashed parameters act as named ones
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				lock (s_hashNames) s_hashNames[(int)h] = name ?? "";
				return (int)h;
			}
		}

		/// One instance of T per animator: it hears every state change.
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var b in _behaviours) if (b is T) return (T)b;
			var made = ScriptableObject.CreateInstance<T>();
			_behaviours.Add(made);
			return made;
		}
		/// The behaviours of type T that the list line puts on states (`State+Type.field=value`: each hears its own state
		/// and has its field set), else the one instance that hears every state.
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			var found = new List<T>();
			foreach (var t in _transitions)
			{
				int plus = t.IndexOf('+'), dot = t.IndexOf('.', plus + 1), eq = t.IndexOf('=', dot + 1);
				if (plus <= 0 || dot < 0 || eq < 0 || t.Substring(plus + 1, dot - plus - 1) != typeof(T).Name) continue;
				var state = t.Substring(0, plus);
				var made = _stateBehaviours.Find(p => p.Key == t).Value as T;
				if (made == null)
				{
					made = ScriptableObject.CreateInstance<T>();
					var field = typeof(T).GetField(t.Substring(dot + 1, eq - dot - 1));
					if (field != null) field.SetValue(made, Convert.ChangeType(t.Substring(eq + 1), field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
					_stateBehaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(t, made));
				}
				found.Add(made);
			}
			return found.Count > 0 ? found.ToArray() : new[] { GetBehaviour<T>() };
		}
		IEnumerable<StateMachineBehaviour> Hearing(string state)
		{
			foreach (var b in _behaviours.ToArray()) yield return b;
			foreach (var p in _stateBehaviours.ToArray()) if (p.Key.Substring(0, p.Key.IndexOf('+')) == state) yield return p.Value;
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		/// <summary>
		/// layer and normalizedTime are ignored here; Unity starts the state at normalizedTime on
		/// that layer.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { EnterState(stateName, StringToHash(stateName)); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { EnterState(NameOf(stateNameHash), stateNameHash); }
		/// <summary>
		/// Switches at once; Unity blends over transitionDuration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		string NameOf(int hash)
		{
			foreach (var t in _transitions)
			{
				int i = t.IndexOf('=');
				var s = t.Substring(i + 1);
				if (StringToHash(s) == hash) return s;
			}
			return null;
		}

		void EnterState(string name, int hash)
		{
			if (_state != null || _stateHash != 0)
			{
				var old = Info(_state, _stateHash);
				foreach (var b in Hearing(_state)) b.OnStateExit(this, old, 0);
			}
			_state = name;
			_stateHash = hash;
			var info = Info(name, hash);
			foreach (var b in Hearing(name)) b.OnStateEnter(this, info, 0);
			foreach (var method in Events(_transitions, "@" + name))
				Engine.After(0f, () => { if (this != null && _stateHash == hash) SendEvent(method); });
			// `_animator:State>=Next`: the state's animation (1 s) ends and leads on to Next
			foreach (var next in Events(_transitions, name + ">"))
				Engine.After(1f, () => EndState(hash, next));
		}

		// the state's animation has played its second; stopped (speed 0) it waits, frame by frame, until it runs again
		void EndState(int hash, string next)
		{
			if (this == null || _stateHash != hash) return;
			if (speed == 0f) Engine.After(0f, () => EndState(hash, next));
			else EnterState(next, StringToHash(next));
		}

		/// `_animator:Entry=State`: the state its controller enters first, each time the animator's object becomes active.
		internal void Activated() { Lead("Entry"); }

		/// An animation event: the method of the animator's object, else of the nearest parent having it.
		void SendEvent(string method)
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
					if (c.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
					{
						t.gameObject.SendMessage(method);
						return;
					}
		}

		internal static IEnumerable<string> Events(List<string> facts, string key)
		{
			foreach (var t in facts)
				if (t.StartsWith(key + "=")) yield return t.Substring(key.Length + 1);
		}

		AnimatorStateInfo Info(string name, int hash)
		{
			// Full path and short name get the same hash, so IsName with a layer-qualified name
			// such as "Base Layer.Idle" fails here, unlike Unity. length and normalizedTime are
			// fixed at 1.
			return new AnimatorStateInfo { _fullPathHash = hash, _shortNameHash = hash, _length = 1f, _normalizedTime = 1f };
		}

		bool Lead(string parameter)
		{
			foreach (var t in _transitions)
			{
				int i = t.IndexOf('=');
				if (i > 0 && t.Substring(0, i) == parameter) { var s = t.Substring(i + 1); EnterState(s, StringToHash(s)); return true; }
			}
			return false;
		}

		public void SetTrigger(string name) { _parameters[name] = true; Lead(name); }
		public void SetTrigger(int id) { SetTrigger(ParameterName(id)); }
		public void SetBool(string name, bool value) { _parameters[name] = value; if (value) Lead(name); }
		public void SetBool(int id, bool value) { SetBool(ParameterName(id), value); }
		public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int value)
		{
			_parameters[name] = value;
			// `Param(2)&Flag=State`: the value leads there while the bool parameter Flag is set
			foreach (var p in new List<KeyValuePair<string, object>>(_parameters))
				if (p.Value is bool && (bool)p.Value && Lead(name + "(" + value + ")&" + p.Key)) return;
			if (!Lead(name + "(" + value + ")")) Lead(name);
		}
		public void SetInteger(int id, int value) { SetInteger(ParameterName(id), value); }
		public int GetInteger(int id) { return GetInteger(ParameterName(id)); }
		public int GetInteger(string name) { object v; return _parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once; Unity moves toward it
		/// over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { _parameters[name] = value; }
		public float GetFloat(string name) { object v; return _parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetFloat(int id, float value) { SetFloat(ParameterName(id), value); }
		public float GetFloat(int id) { return GetFloat(ParameterName(id)); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(_state, _stateHash); }
		/// <summary>
		/// Does nothing here; Unity advances the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float normalizedTime { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public WrapMode wrapMode { get; set; }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// The legacy animation component: playing lasts the clip's length.
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] internal List<string> _events = new List<string>();   // "@Clip=Method" from the list line
		readonly List<AnimationState> _states = new List<AnimationState>();
		string _playing;
		float _endTime;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return _playing != null && (_endTime > Time.time || wrapMode == WrapMode.Loop); } }
		public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }
		public void AddClip(AnimationClip clip, string newName) { _states.RemoveAll(s => s.name == newName); _states.Add(new AnimationState { name = newName, clip = clip }); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation)
		{
			var s = this[animation];
			var c = s != null ? s.clip : (clip != null && clip.name == animation ? clip : null);
			if (c == null) return false;
			_playing = animation;
			_endTime = Time.time + c.length;
			var end = _endTime;
			foreach (var method in Animator.Events(_events, "@" + animation))
				Engine.After(c.length, () => { if (this != null && _playing == animation && _endTime == end) gameObject.SendMessage(method); });
			return true;
		}
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// Switches at once; Unity fades over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool IsPlaying(string name) { return _playing == name && isPlaying; }
		public void Stop() { _playing = null; }
		public void Stop(string name) { if (_playing == name) _playing = null; }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Every clip is 1 s at 44100 Hz unless set; Unity takes both from the audio asset.
		/// </summary>
		public float length { get; internal set; } = 1f;
		public int samples { get { return (int)(length * frequency); } }
		public int frequency { get; internal set; } = 44100;
	}

	public sealed class AudioListener : Behaviour
	{
	}

	/// Plays silently: isPlaying holds until the clip's length has passed (or for ever when looping).
	public sealed class AudioSource : Behaviour
	{
		float _startTime, _pausedAt = -1f, _oneShotEnd = -1f;
		bool _playing;

		[SerializeField] AudioClip m_audioClip;
		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>
		/// Stored only: playback time ignores pitch, whereas in Unity pitch 2 ends a clip in half
		/// its length.
		/// </summary>
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying
		{
			get
			{
				if (_oneShotEnd > Time.time && _pausedAt < 0) return true;
				if (!_playing || _pausedAt >= 0) return false;
				if (loop || clip == null) return clip != null;
				return Time.time - _startTime < clip.length;
			}
		}
		public float time
		{
			get
			{
				if (clip == null || !_playing) return 0f;
				float t = (_pausedAt >= 0 ? _pausedAt : Time.time) - _startTime;
				return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
			}
			set { _startTime = (_pausedAt >= 0 ? _pausedAt : Time.time) - value; }
		}
		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}
		public void Play() { _playing = clip != null; _startTime = Time.time; _pausedAt = -1f; }
		/// A one-shot plays for its clip's length beside the clip (isPlaying meanwhile); Stop ends it.
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) _oneShotEnd = Math.Max(_oneShotEnd, Time.time + clip.length); }
		public void Stop() { _playing = false; _pausedAt = -1f; _oneShotEnd = -1f; }
		public void Pause() { if (_playing && _pausedAt < 0) _pausedAt = Time.time; }
		public void UnPause() { if (_pausedAt >= 0) { _startTime += Time.time - _pausedAt; _pausedAt = -1f; } }
	}

	/// State only: playing lasts the system's duration (or for ever when looping).
	public sealed class ParticleSystem : Component
	{
		float _startTime = -1f;
		bool _paused;

		public struct MinMaxGradient
		{
			Color _color;
			public MinMaxGradient(Color color) { _color = color; }
			public Color color { get { return _color; } set { _color = value; } }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
		public struct MainModule
		{
			internal ParticleSystem _system;
			public float duration { get { return _system.duration; } set { _system.duration = value; } }
			public bool loop { get { return _system.loop; } set { _system.loop = value; } }
			public MinMaxGradient startColor { get { return _system._startColor; } set { _system._startColor = value.color; } }
		}

		public MainModule main { get { return new MainModule { _system = this }; } }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		[Obsolete("startColor property is deprecated. Use main.startColor instead.")]
		public Color startColor { get { return _startColor; } set { _startColor = value; } }
		internal Color _startColor = Color.white;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return _startTime >= 0 && !_paused && (loop || Time.time - _startTime < duration); } }
		public bool isPaused { get { return _paused; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (_paused) _paused = false; else _startTime = Time.time;
			if (withChildren) foreach (var c in Children()) c.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			_startTime = -1f; _paused = false;
			if (withChildren) foreach (var c in Children()) c.Stop(false);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			if (_startTime >= 0) _paused = true;
			if (withChildren) foreach (var c in Children()) c.Pause(false);
		}
		IEnumerable<ParticleSystem> Children()
		{
			foreach (var c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) yield return c;
		}
	}
}
