/*
 * Adds a looping image effect for each of the Up, Left and Right slots, switched on and off
 * together with the base class highlight.
 */
using UnityEngine;
using UU;

public class MUACUIFlickActionButton : MUACUIFlickButton {
	#region Static Properties

	#endregion

	#region Static Methods

	#endregion

	#region Events

	#endregion

	#region Fields
	/// <summary>
	/// Each of these effects plays while its slot is highlighted and fades out when stopped.
	/// </summary>
	[SerializeField] ImageFx _flickUpFx;
	[SerializeField] ImageFx _flickLeftFx;
	[SerializeField] ImageFx _flickRightFx;

	#endregion

	#region Properties

	#endregion

	#region Methods
	protected override void Highlight(MUActSlot slot, bool enable)
	{
		base.Highlight(slot, enable);
		switch(slot) {
		case MUActSlot.Up:
			SetFx(_flickUpFx, enable);
			break;
		case MUActSlot.Left:
			SetFx(_flickLeftFx, enable);
			break;
		case MUActSlot.Right:
			SetFx(_flickRightFx, enable);
			break;
		}
	}

	/// <summary>
	/// Sets every directional effect's stop flag, so each one leaves its hold phase and fades out.
	/// </summary>
	void Lowlight()
	{
		_flickUpFx.Stop();
		_flickLeftFx.Stop();
		_flickRightFx.Stop();
	}
	#endregion

	#region Internal Methods

	#endregion
}
