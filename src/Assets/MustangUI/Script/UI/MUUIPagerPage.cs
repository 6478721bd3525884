/*
 * A single carousel page made of a RawImage whose texture and size are exposed through the pager
 * page interface. Its button's clicks are forwarded as an onClick event that passes the page
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUUIPagerPage : MonoBehaviour, UUUIIPagerPage {
	
	public delegate void OnClick(MUUIPagerPage page);
	public event OnClick onClick;

	[SerializeField]
	protected RawImage _image = null;

	[SerializeField]
	protected RectTransform _rectTransform = null;

	[SerializeField]
	protected MUUIButton _button = null;
	
	protected string _info = null;
	public string info {
		get { return _info; }
		set { _info = value; }
	}

	public Texture texture {
		get { return _image.texture; }
		set { _image.texture = value; }
	}
	
	public Vector2 size {
		get { return _rectTransform.sizeDelta; }
		set { _rectTransform.sizeDelta = value; }
	}

	private void Awake()
	{
		// The button forwards to OnClickAction, which subclasses may override. The event is raised
		// only if someone has subscribed.
		_button.onClick.AddListener(OnClickAction);
	}
	
	protected virtual void OnClickAction()
	{
		if (onClick != null) { onClick(this); }
	}

	/// <summary>
	/// Explicit interface member that returns this component's own Transform.
	/// </summary>
	Transform UUUIIPagerPage.transform {
		get { return transform; }
	}
	
}
