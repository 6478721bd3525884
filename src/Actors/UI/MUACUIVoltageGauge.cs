/*
 * Shows a voltage number that bounces in on every update while a copy of the number grows and
 * fades behind it. SetCount writes the value to both layers and then restarts the animation, which
 * is driven by MUACScene.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UU;

public class MUACUIVoltageGauge : MonoBehaviour {
	#region Static Properties

	public static MUACUIVoltageGauge Create(Transform parent)
	{
		return parent.AddChild<MUACUIVoltageGauge>("ActionPart/Stage/MUACUIVoltageGauge");
	}

	#endregion

	#region Static Methods

	#endregion

	#region Events

	[System.Serializable]
	class TextSet
	{
		[SerializeField] Transform transform;
		[SerializeField] Text textCount;
		[SerializeField] Text textSign;
		public float Alpha
		{
			get {
				return textCount.color.a;
			}
			set {
				textCount.SetAlpha(value);
				textSign.SetAlpha(value);
			}
		}
		public Transform Transform
		{
			get {
				return transform;
			}
		}
		public void SetCount(int count)
		{
			textCount.text = count.ToString();
		}
	}
	#endregion
	#region Fields

	[SerializeField] TextSet textSet;
	[SerializeField] TextSet textSetFx;
	UUUpdates _updates;

	#endregion
	
	#region MonoBehaviour Methods
	// Use this for initialization
	void Start()
	{
		textSet.SetCount(0);
		textSetFx.SetCount(0);
		textSet.Transform.SetLocalScaleXY(1);
		// The flash layer starts invisible and at zero scale; only CountUp reveals it.
		textSetFx.Alpha = 0;
		textSetFx.Transform.SetLocalScaleXY(0);
	}
	#endregion
	#region Public Methods
	public void SetCount(int count)
	{
		textSet.SetCount(count);
		textSetFx.SetCount(count);
		CountUp();
	}

	#endregion

	#region Internal Methods
	void CountUp()
	{
		// When the object itself is inactive, the text still updates but does not animate.
		if(!gameObject.activeSelf) {
			return;
		}

		// Stops the previous animation, so quick successive counts restart the bounce instead of
		// stacking.
		UUUpdate.Stop(_updates);
		// The base layer bounces from zero to full scale, while the flash grows to 1.3× and fades
		// from 1 to 0.
		var l = new List<UUUpdate>{
			UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.5f, Vector3.zero, Vector3.one, value => textSet.Transform.localScale = value, 0.2f, 0)),
			UUUpdateQueues.New(UUStandardAnimation.GetLinearList(0.5f, 0.1f, 0, 1, value => {
				textSetFx.Transform.SetLocalScaleXY(1 + value * 0.3f);
				textSetFx.Alpha = 1 - value;
			}))
		};
		UUUpdates uu = UUUpdates.New(l, finished => {
		});
		this.FixedLoop(() => uu.Update(MUACScene.deltaTime));
		_updates = uu;
	}
	#endregion
}
