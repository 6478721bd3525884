/*
 * Camera that follows a transform. Track eases the camera's local position toward an offset plus a
 * sine wobble. It then aims at the target's world position raised 2.75 and shifted 1 in x, with a
 * smaller wobble. SetTransform snaps the position and aim without easing or wobble.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class MUACSODisplayCamera : UUMonoBehaviour
{
	public static MUACSODisplayCamera Create(Transform parent)
	{
		return UUExt.AddChild<MUACSODisplayCamera>(parent, "ActionPart/Stage/MUACSODisplayCamera");
	}

	public Camera camera
	{
		get
		{
			// Looks up the Camera component on every read.
			return GetComponent<Camera>();
		}
	}

	Vector3 offsetPosition = new Vector3(12f, 2f, -4f);
	Vector3 offsetTargetPosition = new Vector3(1f, 2.75f, 0f);

	Vector3 shakingValue = Vector3.zero;
	Vector3 shakingDeltaValue = new Vector3(1.31f, 1.73f, 0.92f);
	
	public void Track(Transform trackTransform)
	{
		var deltaTime = MUACScene.deltaTime;

		var P = this.transform.localPosition;
		var D = trackTransform.localPosition + offsetPosition;
		
		shakingValue += shakingDeltaValue * deltaTime;
		var S = new Vector3(Mathf.Sin(shakingValue.x), Mathf.Sin(shakingValue.y), Mathf.Sin(shakingValue.z));
		D += new Vector3(S.x * 0.5f, S.y * 0.5f, S.z * 0.2f);
		
		var dP = D - P;
		P += dP * deltaTime * 5f;
		this.transform.localPosition = P;

		// The aim point uses the target's world position, while the position step above uses local
		// positions.
		D = trackTransform.position + offsetTargetPosition;
		D += new Vector3(S.x * 0.1f, S.y * 0.1f, S.z * 0.1f);
		transform.LookAt(D);

	}
	
	public void SetTransform(Transform trackTransform)
	{
		transform.localPosition = trackTransform.localPosition + offsetPosition;
		transform.LookAt(trackTransform.position + offsetTargetPosition);
	}
}
