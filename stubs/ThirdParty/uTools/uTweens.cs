// uTools: a small working replacement of the uTools tween library (see uTweener.cs): the six tweens the game begins.
// Alpha and color go to the GameObject's Graphic (alpha also to its CanvasGroup), position to localPosition, rotation
// to localEulerAngles, scale to localScale, anchored position to the RectTransform's anchoredPosition.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenAlpha : uTweener
	{
		float _from;
		float _to;
		float _alpha;

		/// the current alpha
		public float alpha
		{
			get { return _alpha; }
		}

		public static uTweenAlpha Begin(GameObject go, float duration, float delay, float from, float to)
		{
			var tween = Prepare<uTweenAlpha>(go, duration, delay);
			tween._from = from;
			tween._to = to;
			tween.Play();
			return tween;
		}

		protected override void Sample(float factor, bool finished)
		{
			_alpha = finished ? _to : Mathf.LerpUnclamped(_from, _to, factor);
			var graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				var c = graphic.color;
				c.a = _alpha;
				graphic.color = c;
			}
			var group = GetComponent<CanvasGroup>();
			if (group != null)
				group.alpha = _alpha;
		}
	}

	public class uTweenColor : uTweener
	{
		Color _from;
		Color _to;
		Color _color;

		/// the current color
		public Color colorValue
		{
			get { return _color; }
		}

		public static uTweenColor Begin(GameObject go, float duration, float delay, Color from, Color to)
		{
			var tween = Prepare<uTweenColor>(go, duration, delay);
			tween._from = from;
			tween._to = to;
			tween.Play();
			return tween;
		}

		protected override void Sample(float factor, bool finished)
		{
			_color = finished ? _to : new Color(
				Mathf.LerpUnclamped(_from.r, _to.r, factor),
				Mathf.LerpUnclamped(_from.g, _to.g, factor),
				Mathf.LerpUnclamped(_from.b, _to.b, factor),
				Mathf.LerpUnclamped(_from.a, _to.a, factor));
			var graphic = GetComponent<Graphic>();
			if (graphic != null)
				graphic.color = _color;
		}
	}

	public abstract class uTweenVector3 : uTweener
	{
		Vector3 _from;
		Vector3 _to;

		protected static T Begin<T>(GameObject go, Vector3 from, Vector3 to, float duration, float delay) where T : uTweenVector3
		{
			var tween = Prepare<T>(go, duration, delay);
			tween._from = from;
			tween._to = to;
			tween.Play();
			return tween;
		}

		protected override void Sample(float factor, bool finished)
		{
			Apply(finished ? _to : Vector3.LerpUnclamped(_from, _to, factor));
		}

		protected abstract void Apply(Vector3 value);
	}

	public class uTweenPosition : uTweenVector3
	{
		public static uTweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenPosition>(go, from, to, duration, delay);
		}

		protected override void Apply(Vector3 value)
		{
			transform.localPosition = value;
		}
	}

	public class uTweenRotation : uTweenVector3
	{
		public static uTweenRotation Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenRotation>(go, from, to, duration, delay);
		}

		protected override void Apply(Vector3 value)
		{
			transform.localEulerAngles = value;
		}
	}

	public class uTweenScale : uTweenVector3
	{
		public static uTweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenScale>(go, from, to, duration, delay);
		}

		protected override void Apply(Vector3 value)
		{
			transform.localScale = value;
		}
	}

	public class uTweenAnchoredPosition : uTweenVector3
	{
		public static uTweenAnchoredPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenAnchoredPosition>(go, from, to, duration, delay);
		}

		protected override void Apply(Vector3 value)
		{
			var rt = transform as RectTransform;
			if (rt != null)
				rt.anchoredPosition = new Vector2(value.x, value.y);
			else
				transform.localPosition = value;
		}
	}
}
