/*
 * Shows one pager dot: InitButton makes the object visible, clears its highlight image and stores
 * its index, after which ChangeImage switches the highlight on and ForceChangeActive sets it
 * either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUGachaPagerContent : MonoBehaviour {

	[SerializeField]
	Image _activeImage;

	int _index;
	public int index{ get{ return this._index; }}

	private bool IsActive()
	{
		return this._activeImage.enabled;
	}

	public void InitButton(int i)
	{
		this.gameObject.SetActive(true);
		this._activeImage.enabled = false;
		this._index = i;
	}

	public void ChangeImage()
	{
		if(!IsActive()) {
			this._activeImage.enabled = true;
		}
	}

	public void ForceChangeActive(bool b)
	{
		this._activeImage.enabled = b;
	}

}
