/*
 * Tab button carrying a TrainingType value, Self or Kouenn.
 */
using UnityEngine;

public class MUTrainingTabButton : MUUITabButtonBase 
{
	public enum TrainingType
	{
		Self,
		Kouenn,
	}

	public TrainingType trainingtype;
}
