/*
 * Reuses the flick button behavior unchanged, adding no members of its own.
 */
using UnityEngine;
using UU;

public class MUACUIRhythmController : MUACUIFlickButton {
	#region Static Properties

	#endregion

	#region Static Methods

	#endregion

	#region Events

	#endregion

	#region Fields

	#endregion

	#region Properties

	#endregion

	#region Methods
	
	#endregion

	#region Internal Methods

	#endregion
}
