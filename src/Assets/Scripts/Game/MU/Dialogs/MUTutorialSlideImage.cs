/*
 * Shows a tutorial slide's texture and forwards next/previous flick subscriptions to the attached
 * slide component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MUTutorialSlideImage : MonoBehaviour 
{

	public event UnityAction onNext
	{
		// Listeners go straight onto _flickAction, so it must be assigned first.
		add{_flickAction.onNext.AddListener(value);}
		remove{_flickAction.onNext.RemoveListener(value);}
	}

	public event UnityAction onPrev
	{
		add{_flickAction.onPrev.AddListener(value);}
		remove{_flickAction.onPrev.RemoveListener(value);}
	}

	[SerializeField]
	private RawImage _image;

	[SerializeField]
	MUUIFlickSlide _flickAction;

	//UIImageに画像を代入する
	public Texture texture
		{ 
		get { return _image.texture;  }
		set { _image.texture = value; }
		}




}
