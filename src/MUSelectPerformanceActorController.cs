/*
 * Wraps one actor and its pedestal, so a stage can show or hide them, set motion and swap
 * appearances through a single component.
 */
using UnityEngine;

public class MUSelectPerformanceActorController : MonoBehaviour
{
	[SerializeField]
	MUActorController _actor = null;

	[SerializeField]
	GameObject _pedestal = null;

	public void SetPedestalActive (bool isActive)
	{
		_pedestal.SetActive (isActive);
	}

	/// <summary>
	/// Takes a layer number, not a flag. The caller chooses the visible or hidden layer, and the
	/// actor's object is moved to it through SetLayerToAll.
	/// </summary>
	public void SetActorActive (int layer)
	{
		_actor.gameObject.SetLayerToAll (layer);
	}

	public void SetActorMotion (MUActor.MotionID id)
	{
		_actor.motion = id;
	}

	public void SetUnitActive (int layer, bool isPedsestal)
	{
		_actor.gameObject.SetLayerToAll (layer);
		_pedestal.SetActive (isPedsestal);
	}

	/// <summary>
	/// Builds appearance elements that use the id as both character and costume, with costume
	/// colour, group and separate fixed at 1. It applies them to the actor and returns them so the
	/// caller can reuse the same values.
	/// </summary>
	public MUActorAppearance.Elements SetAppearance (int id)
	{
		var a = new MUActorAppearance.Elements ();
		a.chara = id;
		a.costume = id;

		a.costumeColor = 1;
		a.costumeGroup = 1;
		a.costumeSeparate = 1;
		_actor.appearance = a;
		return a;
	}

	public void SetAppearance (MUActorAppearance appearance)
	{
		_actor.appearance = appearance;
	}

	public void SetAppearances (MUActorAppearances appearances)
	{
		_actor.appearances = appearances;
	}

	public int GetId ()
	{
		return _actor.appearance.chara;
	}

	public MUActorAppearance GetAppearance ()
	{
		return _actor.appearance;
	}

	public MUActorController GetActor ()
	{
		return _actor;
	}
}
