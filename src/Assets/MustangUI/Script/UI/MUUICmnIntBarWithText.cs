/*
 * Shows an integer against a maximum as a bar fill and "value/max" text, either at once or eased
 * over half a second. Each new value stops any running animation.
 */
using UnityEngine;
using UnityEngine.UI;

// 整数のゲージ. 値/最大値をバーと "値/最大値" の文字で表す.
public class MUUICmnIntBarWithText : MonoBehaviour {
	const float ANIMATION_TIME = 0.5f;

	[SerializeField]
	Image _bar;
	[SerializeField]
	Text _text;

	int _maxValue;
	int _value;
	UUUpdate _animation;

	public int maxValue {
		set {
			_maxValue = value;
			Apply(_value);
		}
	}

	public void SetValue(int value) {
		UUUpdate.Stop(ref _animation);
		_value = value;
		Apply(value);
	}

	public void SetValueWithAnimation(int value) {
		UUUpdate.Stop(ref _animation);
		int from = _value;
		_value = value;
		_animation = UUAnimation.NewEaseOut(ANIMATION_TIME, d => {
			Apply(Mathf.RoundToInt(Mathf.Lerp(from, value, d)));
		}, finished => {
			_animation = null;
			Apply(value);
		});
		this.Loop(_animation);
	}

	void Apply(int value) {
		// A max of 0 gives an empty bar instead of dividing by zero; 150 of 100 clamps to a full
		// bar while the text still reads "150/100".
		_bar.fillAmount = _maxValue > 0 ? Mathf.Clamp01((float)value / _maxValue) : 0f;
		_text.text = value.ToString() + "/" + _maxValue.ToString();
	}
}
