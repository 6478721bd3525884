using UnityEngine;

public class MUActorAccessoryJointNode : MonoBehaviour
{
	// Update is called once per frame
	void Update () {
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
}
