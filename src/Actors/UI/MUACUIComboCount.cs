/*
 * Displays a combo counter as three stacked copies of the same number: a base layer, an additive
 * overlay that jitters, and an additive flash. SetCount is the only entry point. It animates when
 * the count rises above 1, and it shrinks the counter away when the count returns to zero after a
 * combo of at least 2. Each new animation first stops the one held in the single _update handle,
 * then runs through FixedLoop on MUACScene.timeObject. When the object is inactive in the
 * hierarchy, the end state is set directly instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UU;

public class MUACUIComboCount : MonoBehaviour {
	#region Static Properties

	public static MUACUIComboCount Create(Transform parent)
	{
		return parent.AddChild<MUACUIComboCount>("ActionPart/Stage/MUACUIComboCount");
	}

	#endregion

	#region Static Methods

	#endregion

	#region Events

	/// <summary>
	/// Groups one layer's transform, number text and combo image, so the layer can be scaled, faded
	/// and renumbered as a unit.
	/// </summary>
	[System.Serializable]
	class TextSet
	{
		[SerializeField] Transform transform;
		[SerializeField] Text textCount;
		[SerializeField] Image textCombo;
		public void SetAdditiveShader()
		{
			textCount.material.shader = MUShader.MobileParticlesAdditive;
			textCombo.material.shader = MUShader.MobileParticlesAdditive;
		}
		/// <summary>
		/// Reading the alpha uses only textCount's color, but writing it sets both the text and the
		/// image.
		/// </summary>
		public float Alpha
		{
			get {
				return textCount.color.a;
			}
			set {
				textCount.SetAlpha(value);
				textCombo.SetAlpha(value);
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
	[SerializeField] TextSet textSetOv;
	[SerializeField] TextSet textSetFx;
	/// <summary>
	/// Holds the one running animation, so a new count-up or cancel can stop it before replacing
	/// it.
	/// </summary>
	UUUpdates _update;
	/// <summary>
	/// Holds the last count passed to SetCount, so the code can tell whether the count rose and
	/// whether a combo is showing.
	/// </summary>
	int comboCount;

	#endregion
	#region MonoBehaviour Methods

	// Use this for initialization
	void Start()
	{
		comboCount = 0;
		textSetOv.SetAdditiveShader();
		textSetFx.SetAdditiveShader();
		textSet.SetCount(0);
		textSetOv.SetCount(0);
		textSetFx.SetCount(0);
		// All three layers start at zero scale, so nothing is visible until the first combo.
		textSet.Transform.SetLocalScaleXY(0);
		textSetOv.Transform.SetLocalScaleXY(0);
		textSetFx.Transform.SetLocalScaleXY(0);
	}
	#endregion
	#region Public Methods
	public void SetCount(int count)
	{
		// Example: 1 shows nothing, 1→2 animates, 2→2 does not replay, and 5→3 neither animates
		// nor updates the text, yet comboCount still becomes 3.
		if(count == 0) {
			CancelCombo();
		}
		else if(count > 1 && comboCount < count) {
			textSet.SetCount(count);
			textSetOv.SetCount(count);
			textSetFx.SetCount(count);
			CountUp();
		}
		comboCount = count;
	}
	#endregion
	#region Internal Methods
	void CountUp()
	{
		if(gameObject.activeInHierarchy) {
			UUUpdate.Stop(_update);
			// The bounce callback writes this value and the overlay action reads it, so the
			// jittering overlay follows the base layer's size.
			float scale = 0;
			textSetFx.Alpha = 1;
			// Runs in parallel: the base layer bounces from zero to full size, the flash grows
			// toward 1.5× and fades, and an endless action keeps the overlay at alpha 0.6–0.8,
			// scale 0.98–1.02 of the base, and offset ±3.
			_update = UUUpdates.New(new List<UUUpdate>{
				UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.5f, Vector3.zero, Vector3.one, value => {
					scale = value.x;
					textSet.Transform.localScale = value;
				}, 0.2f, 0)),
				UUAnimation.NewEaseOut(0.5f, 0.1f, value => textSetFx.Transform.SetLocalScaleXY(1 + value * 0.5f)),
				UUAnimation.NewLinear(0.2f, 0.4f, value => textSetFx.Alpha = 1 - value, null),
				UUUpdateAction.New(dt => {
					textSetOv.Alpha = 0.8f - UnityEngine.Random.value * 0.2f;
					textSetOv.Transform.SetLocalScaleXY((0.98f + UnityEngine.Random.value * 0.04f) * scale);
					textSetOv.Transform.SetLocalPositionXY(UnityEngine.Random.value * 6 - 3, UnityEngine.Random.value * 6 - 3);
					return true;
				},null)
			});
			this.FixedLoop(_update, MUACScene.timeObject);
		}
		else {
			// When inactive, the counter jumps to its settled state: full-size base, with the
			// flash and overlay hidden.
			textSet.Transform.localScale = Vector3.one;
			textSetFx.Alpha = 0;
			textSetOv.Alpha = 0;
		}
	}
	void CancelCombo()
	{
		// A combo below 2 was never shown, so there is nothing to hide.
		if(comboCount < 2) {
			return;
		}
		textSetFx.Alpha = 0;
		if(gameObject.activeInHierarchy) {
			UUUpdate.Stop(_update);
			_update = UUUpdates.New(new List<UUUpdate>{
				UUUpdateQueues.New(UUStandardAnimation.GetLinearList(0.3f, 0, 1, 0, value => {
					textSet.Transform.SetLocalScaleXY(value);
					textSetOv.Transform.SetLocalScaleXY(value);
				})),
			}, finished => {
			});
			this.FixedLoop(_update, MUACScene.timeObject);
		}
		else {
			textSet.Transform.localScale = Vector3.zero;
			textSetOv.Transform.localScale = Vector3.zero;
		}
	}
	#endregion
}
