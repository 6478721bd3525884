using System.Collections;
using UU.UI;
using UU.Backdrop;
using UnityEngine;
using UnityEngine.UI;
using UU.Extensions.Cutscene;
using UU.Extensions;
using UU.UnityExtension;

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
		yield return new WaitForSeconds(0.2f);
		_image.enabled = true;
	}


	[SerializeField]
	private MUActorController _actor;

	[SerializeField]
	private RawImage _image;
}
