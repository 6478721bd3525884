/*
 * Lets an animation event tell the training scene its dialog has finished.
 */
using UnityEngine;

public class MUTrainingAnimationEvent : MonoBehaviour
{
	public void OnfinishAnimation () {
		GameObject.FindObjectOfType <MUTrainingScene>().OnFinishDialog();
	}
}
