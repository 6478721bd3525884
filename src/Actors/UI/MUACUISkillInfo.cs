/*
 * Shows a skill's name, description and icon in a panel that MUUIMoveHide shows and hides, either
 * until Stop is called or for a fixed duration.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

[RequireComponent(typeof(MUUIMoveHide))]
public class MUACUISkillInfo : UUMonoBehaviour {
	#region Static Properties

	#endregion

	#region Static Methods

	#endregion

	#region Events

	#endregion

	#region Fields
	[SerializeField] Text _textName;
	[SerializeField] Text _textDesc;
	[SerializeField] RawImage _imageIcon;
	/// <summary>
	/// Handle of the pending auto-hide timer started by PlayOneShot.
	/// </summary>
	UULoopHandle _update;

	#endregion

	#region Properties
	public Texture skillIcon
	{
		get {
			return _imageIcon.texture;
		}
		set {
			_imageIcon.texture = value;
		}
	}
	public string skillName
	{
		get {
			return _textName.text;
		}
		set {
			_textName.text = value;
		}
	}
	public string skillDesc
	{
		get {
			return _textDesc.text;
		}
		set {
			_textDesc.text = value;
		}
	}
	#endregion

	#region Methods
	public void Play()
	{
		GetComponent<MUUIMoveHide>().Show(true);
	}
	public void PlayOneShot(float duration)
	{
		GetComponent<MUUIMoveHide>().Show(true);
		// Removes any earlier timer, so repeated calls restart the duration instead of hiding
		// early.
		UULoopHandle.Remove(ref _update);
		float startTime = Time.time;
		_update = this.FixedLoop(() => {
			// Uses Time.time, so a duration of 0 or less hides the panel on the first loop tick.
			if(Time.time - startTime >= duration) {
				GetComponent<MUUIMoveHide>().Show(false);
				// Clears the handle before ending the loop, so a later Remove has nothing stale to
				// act on.
				_update = null;
				return false;
			}
			return true;
		});
	}
	public void Stop()
	{
		GetComponent<MUUIMoveHide>().Show(false);
	}
	#endregion

	#region Internal Methods

	#endregion
}
