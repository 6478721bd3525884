/*
 * Two actors, each shown through its own render image, are cross-faded to change costume. Start
 * makes image 0 visible, loads an appearance into actor 0, then starts a coroutine that switches
 * between two appearances every five seconds. ChangeCostume flips _renderIndex and loads the new
 * resources, then hands three linear animations to UUUpdateQueues.New.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UU;

public class MUGachaSceneActor : MUBaseCanvas
{
	[SerializeField]
	private MUUIRenderImage[] _actorImages;

	[SerializeField]
	private MUActor[] _actors;

	private int _renderIndex;

	private void Start()
	{
		_actorImages[0].image.SetAlpha(1f);
		_actorImages[1].image.SetAlpha(0f);
		// Actor 1 starts with a white additive color, while its image starts hidden.
		_actors[1].additiveColor = Color.white;
		LoadActorResources(new MUActorAppearances(1, 1, 1, 1, 1), delegate(UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
		{
			_actors[0].SetAppearance(ars);
			_actors[0].SetOverrideMotions(motions);
			StartCoroutine(DebugCoroutine());
		});
	}

	private IEnumerator DebugCoroutine()
	{
		yield return new WaitForSeconds(5f);
		bool finish = false;
		ChangeCostume(new MUActorAppearances(2, 1, 2, 1, 1), delegate(bool finished)
		{
			finish = true;
		});
		// Waits until the completion callback sets finish; the finished argument is not checked.
		while (!finish)
		{
			yield return null;
		}
		yield return new WaitForSeconds(5f);
		finish = false;
		ChangeCostume(new MUActorAppearances(1, 1, 1, 1, 1), delegate(bool finished)
		{
			finish = true;
		});
		while (!finish)
		{
			yield return null;
		}
		// Restarts itself, so the switching never stops.
		StartCoroutine(DebugCoroutine());
	}

	private void LoadActorResources(MUActorAppearances aap, Action<UUResources.ResultCode, MUActor.ResourceSet, MUActor.OverrideMotionDictionary> completion)
	{
		List<UUResources.IRequest> list = new List<UUResources.IRequest>();
		// The caller's completion goes to MUActor.GetLoadRequests; the group callback below does
		// nothing.
		list.Add(MUActor.GetLoadRequests(aap, null, completion));
		UUResources.RequestGroup.LoadGroup(list.ToArray(), delegate(UUResources.Result<UnityEngine.Object> result)
		{
		});
	}

	public void ChangeCostume(MUActorAppearances aap, Action<bool> completion)
	{
		// Example: _renderIndex 0 becomes 1, so nextIndex is 1 and prevIndex is 0.
		_renderIndex = ((_renderIndex == 0) ? 1 : 0);
		int nextIndex = _renderIndex;
		int prevIndex = ((_renderIndex == 0) ? 1 : 0);
		_actors[nextIndex].additiveColor = Color.white;
		LoadActorResources(aap, delegate(UUResources.ResultCode code, MUActor.ResourceSet ars, MUActor.OverrideMotionDictionary motions)
		{
			UUExtEventDelegator.Loop(this, UUUpdateQueues.New(new List<UUUpdate>
			{
				UUAnimation.NewLinear(0.5f, delegate(float d)
				{
					_actors[prevIndex].additiveColor = new Color(d, d, d);
				}, delegate(bool finished)
				{
					// The new appearance is applied only after the previous actor's additive color
					// has been driven.
					_actors[nextIndex].SetAppearance(ars);
					_actors[nextIndex].SetOverrideMotions(motions);
				}),
				UUAnimation.NewLinear(0.2f, delegate(float d)
				{
					_actorImages[nextIndex].image.SetAlpha(d);
					_actorImages[prevIndex].image.SetAlpha(1f - d);
				}, null),
				UUAnimation.NewLinear(0.5f, delegate(float d)
				{
					// Inverting d makes the next actor's additive color run opposite to the
					// previous actor's.
					d = 1f - d;
					_actors[nextIndex].additiveColor = new Color(d, d, d);
				}, completion)
			}, null), true);
		});
	}
}
