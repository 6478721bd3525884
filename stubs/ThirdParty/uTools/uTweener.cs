// uTools: a small working replacement of the uTools tween library for uGUI (third-party; no registry serves it),
// written from the game's calls: Begin(go, ...) of the six tweens, easeType with the curves the game names, the
// current value (alpha, colorValue). A tween is a component on the GameObject; Begin starts it again from `from`;
// it runs on frames (Update, Time.deltaTime): it waits `delay`, then goes over `duration` to exactly `to` and stops.
using UnityEngine;

namespace uTools
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeOutQuart,
		easeOutExpo,
		easeInOutBack,
		easeInBounce,
	}

	public abstract class uTweener : MonoBehaviour
	{
		public EaseType easeType = EaseType.linear;

		float _duration;
		float _delay;
		float _elapsed;

		protected static T Prepare<T>(GameObject go, float duration, float delay) where T : uTweener
		{
			var tween = go.GetComponent<T>();
			if (tween == null)
				tween = go.AddComponent<T>();
			tween._duration = duration;
			tween._delay = delay;
			tween.easeType = EaseType.linear;
			tween._elapsed = 0f;
			tween.enabled = true;
			return tween;
		}

		// Begin の最後: from を当てる. 時間も待ちもなければその場で to
		protected void Play()
		{
			if (_duration <= 0f && _delay <= 0f)
			{
				Sample(1f, true);
				enabled = false;
			}
			else
			{
				Sample(0f, false);
			}
		}

		void Update()
		{
			_elapsed += Time.deltaTime;
			float t = _elapsed - _delay;
			if (t < 0f)
				return;
			bool finished = _duration <= 0f || t >= _duration;
			Sample(finished ? 1f : Ease(easeType, t / _duration), finished);
			if (finished)
				enabled = false;
		}

		/// factor 0 = from, 1 = to; finished: the value is set to exactly `to`
		protected abstract void Sample(float factor, bool finished);

		static float Ease(EaseType type, float t)
		{
			switch (type)
			{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
			case EaseType.easeOutQuart:
				return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutBack:
			{
				const float c = 1.70158f * 1.525f;
				return t < 0.5f
					? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
					: ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
			}
			case EaseType.easeInBounce:
				return 1f - BounceOut(1f - t);
			default:
				return t;
			}
		}

		static float BounceOut(float t)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (t < 1f / d)
				return n * t * t;
			if (t < 2f / d)
				return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d)
				return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
