/*
 * Lets an actor controller supply serialized override motions in place of the base motion setup,
 * chosen by an inspector flag.
 */
using UnityEngine;
using System;

public class MUActorControllerWithCustomMotions : MUActorController
{
	[SerializeField]
	private bool _hasCustomMotions;
	[SerializeField]
	private MUActor.OverrideMotions _motions;

	protected override void InitMotions(Action<MUActor.OverrideMotionDictionary> completion)
	{
		if (_hasCustomMotions)
		{
			completion(_motions.GetOverrideDictionary());
		}
		else
		{
			base.InitMotions(completion);
		}
	}
}
