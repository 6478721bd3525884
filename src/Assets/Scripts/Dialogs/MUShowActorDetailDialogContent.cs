/*
 * Dialog content that shows an actor with a given appearance; the RawImage is switched on only 0.2
 * seconds after the appearance is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MUShowActorDetailDialogContent : MUDialogContent
{
	public static MUShowActorDetailDialogContent GetContent()
	{
		return MUShowActorDetailDialogContent.InstantiateAndGetComponent<MUShowActorDetailDialogContent>("Dialog/MUShowActorDetailDialogContent");
	}

	public void SetAppearance(MUActorAppearance appearance)
	{
		_actor.appearance = appearance;
		StartCoroutine(coDelayShow());
	}

	private IEnumerator coDelayShow()
	{
		// WaitForSeconds counts scaled time, so the image stays hidden longer while the game runs
		// slowed down, and indefinitely at time scale zero.
		yield return new WaitForSeconds(0.2f);
		_image.enabled = true;
	}


	[SerializeField]
	private MUActorController _actor;

	[SerializeField]
	private RawImage _image;
}
