/*
 * Holds the actor it was built for and has no further behaviour.
 */
using UnityEngine;

public class MUActorMotionController
{

	private MUActor _actor;

	public MUActorMotionController(MUActor actor_)
	{
		_actor = actor_;
	}
}
