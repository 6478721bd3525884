/*
 * Floats near a tracked transform at a fixed offset. Track moves it each frame part of the way
 * toward that offset plus a slow sine wobble, and tilts its angles by the same wobble.
 * SetTransform snaps to the offset, the default angles and 1.6 scale without easing.
 */
using UnityEngine;

public class MUACSODisplay : UUMonoBehaviour
{
	public static MUACSODisplay Create(Transform parent)
	{
		return UUExt.AddChild<MUACSODisplay>(parent, "ActionPart/Stage/MUACSODisplay");
	}
	
	Vector3 defaultAngles = new Vector3(340f, 40f, 0f);
	Vector3 offsetPosition = new Vector3(48f, 12f, 40f);

	Vector3 shakingValue = Vector3.zero;
	Vector3 shakingDeltaValue = new Vector3(1.31f, 1.73f, 0.92f);
	
	public void Track(Transform trackTransform)
	{
		var deltaTime = MUACScene.deltaTime;

		var P = this.transform.localPosition;
		var D = trackTransform.localPosition + offsetPosition;
		
		// The three axes advance at different rates, so the wobble does not repeat in step.
		shakingValue += shakingDeltaValue * deltaTime;
		var S = new Vector3(Mathf.Sin(shakingValue.x), Mathf.Sin(shakingValue.y), Mathf.Sin(shakingValue.z));
		D += new Vector3(S.x * 0.5f, S.y * 0.5f, S.z * 0.2f);
		
		var dP = D - P;
		// Moves deltaTime × 5 of the remaining gap; at deltaTime 0.02, that is 10% per frame.
		P += dP * deltaTime * 5f;
		this.transform.localPosition = P;

		this.transform.localEulerAngles = defaultAngles + (S * 2f);

	}
	
	public void SetTransform(Transform trackTransform)
	{
		transform.localPosition = trackTransform.localPosition + offsetPosition;
		transform.localEulerAngles = defaultAngles;
		transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
	}
}
