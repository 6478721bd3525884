/*
 * Shows a four-button action controller (one rhythm button and left, centre and right action
 * buttons) and turns presses on them into slot-and-colour events. Load or NewResourcesRequest
 * loads and instantiates a prefab chosen by config, then applies the configured colour and
 * position layouts through the property setters. The colour layout also fills a colour-to-button
 * lookup that the colour-keyed Highlight and Invoke methods use. The Invoke methods simulate
 * presses through the buttons themselves, so they raise the same events as real touches.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

public class MUACUIActionController : MonoBehaviour {
	#region Static Properties
	public enum PositionLayout
	{
		RightSlant,
		RightFlat,
		LeftSlant,
		LeftFlat,
	}
	/// <summary>
	/// Folds the two flags into one of the four layouts, e.g. left=true, flat=false gives
	/// LeftSlant.
	/// </summary>
	public static PositionLayout GetPositionLayout(bool left, bool flat)
	{
		if(left) {
			if(flat) {
				return PositionLayout.LeftFlat;
			}
			return PositionLayout.LeftSlant;
		}
		if(flat) {
			return PositionLayout.RightFlat;
		}
		return PositionLayout.RightSlant;
	}
	public static bool GetPositionLeft(int position)
	{
		// Casts the raw config integer to the enum, so a value outside 0–3 falls through to the
		// default false.
		return GetPositionLeft((PositionLayout)position);
	}
	public static bool GetPositionFlat(int position)
	{
		return GetPositionFlat((PositionLayout)position);
	}
	public static bool GetPositionLeft(PositionLayout position)
	{
		switch(position) {
		case PositionLayout.RightSlant:
			return false;
		case PositionLayout.RightFlat:
			return false;
		case PositionLayout.LeftSlant:
			return true;
		case PositionLayout.LeftFlat:
			return true;
		}
		return false;
	}
	public static bool GetPositionFlat(PositionLayout position)
	{
		switch(position) {
		case PositionLayout.RightSlant:
			return false;
		case PositionLayout.RightFlat:
			return true;
		case PositionLayout.LeftSlant:
			return false;
		case PositionLayout.LeftFlat:
			return true;
		}
		return false;
	}
	public enum ColorLayout
	{
		Y_R_G,
		G_Y_R,
		R_G_Y,
		Y_G_R,
		R_Y_G,
		G_R_Y,
	}
	
	public static void Load(System.Action<MUACUIActionController> completion)
	{
		NewResourcesRequest(completion).Load();
	}
	public static UUResources.Request<GameObject> NewResourcesRequest(System.Action<MUACUIActionController> completion)
	{
		// The prefab path is built from the configured button type plus one, zero-padded to two
		// digits, so a config value of 0 loads "ui/ui_ac_controller_01".
		return new UUResources.Request<GameObject>("ui"+string.Format("/ui_ac_controller_{0:00}", MUACConfig.ControllerButtonType.value + 1), result => {
			MUACUIActionController controller = UUMonoBehaviour.InstantiateAndGetComponent<MUACUIActionController>(result.asset);
			if(controller != null) {
				// Layouts are assigned through the properties, so their setters rearrange and
				// recolour the buttons right after instantiation. The completion still runs with a
				// null controller if the component is missing.
				controller.colorLayout = (ColorLayout)MUACConfig.ControllerColorLayout.value;
				controller.positionLayout = (PositionLayout)MUACConfig.ControllerPositionLayout.value;
			}
			if(completion != null) {
				completion(controller);
			}
		});
	}

	public static void AddResourcesRequests(List<UUResources.IRequest> requests, System.Action<MUACUIActionController> completion)
	{
		// Queues the request without starting it, so the caller can batch it with other loads.
		requests.Add(NewResourcesRequest(completion));
	}
	#endregion

	#region Events
	public event System.Action<MUActSlot, MUActAttr> onAction;
	public event System.Action<MUActSlot, MUActAttr> onActionRelease;
	public event System.Action<MUActSlot, MUActAttr> onRhythm;
	public event System.Action<MUActSlot, MUActAttr> onRhythmRelease;
	#endregion

	#region Fields
	[SerializeField] MUACUIActionButton _rhythmButton;
	[SerializeField] MUACUIActionButton _actButtonL;
	[SerializeField] MUACUIActionButton _actButtonC;
	[SerializeField] MUACUIActionButton _actButtonR;
	[SerializeField] Transform _layouts;
	[SerializeField] PositionLayout _positionLayout;
	[SerializeField] ColorLayout _colorLayout;
	/// <summary>
	/// Lookup from a colour's integer value to the button showing that colour. SetColors alone
	/// fills it, so every entry stays null until colorLayout has been assigned.
	/// </summary>
	MUACUIActionButton[] _actButtons = new MUACUIActionButton[4];
	#endregion
	#region Properties
	public PositionLayout positionLayout {
		get {
			return _positionLayout;
		}
		// Moves the buttons at once, so the serialized value alone doesn't take effect until this
		// setter runs.
		set {
			_positionLayout = value;
			UpdatePositionLayout();
		}
	}
	public void SetPositionLayout(bool left, bool flat)
	{
		positionLayout = GetPositionLayout(left, flat);
	}
	public ColorLayout colorLayout {
		get {
			return _colorLayout;
		}
		set {
			_colorLayout = value;
			UpdateColorLayout();
		}
	}
	public bool buttonEnabled {
		get {
			// Reports only the rhythm button's state. The setter keeps all four in step, and every
			// Invoke method checks this value first.
			return _rhythmButton.buttonEnabled;
		}
		set {
			_rhythmButton.buttonEnabled = value;
			_actButtonL.buttonEnabled = value;
			_actButtonC.buttonEnabled = value;
			_actButtonR.buttonEnabled = value;
		}
	}

	#endregion
	
	#region MonoBehaviour Methods
	// Use this for initialization
	void Awake()
	{
		// Button L reports slot Left, C reports Up and R reports Right. The rhythm button reports
		// slot Left for both press and release.
		_rhythmButton.onDown += OnRhythm;
		_rhythmButton.onUp += OnRhythmRelease;
		_actButtonL.onDown += OnActionL;
		_actButtonC.onDown += OnActionC;
		_actButtonR.onDown += OnActionR;
		_actButtonL.onUp += OnActionReleaseL;
		_actButtonC.onUp += OnActionReleaseC;
		_actButtonR.onUp += OnActionReleaseR;
	}
	
	#endregion
	#region Public Methods

	/// <summary>
	/// Clears the whole lookup before refilling it, so a colour left over from an earlier layout
	/// can't point at a button that now shows another colour. With Y_R_G, for example, Yellow maps
	/// to the left button, Red to the centre and Green to the right.
	/// </summary>
	void SetColors(MUActAttr left, MUActAttr center, MUActAttr right)
	{
		_actButtonL.colorType = left;
		_actButtonC.colorType = center;
		_actButtonR.colorType = right;
		for(int i = 0; i < _actButtons.Length; i++) {
			_actButtons[i] = null;
		}
		_actButtons[(int)left] = _actButtonL;
		_actButtons[(int)center] = _actButtonC;
		_actButtons[(int)right] = _actButtonR;
	}

	#endregion

	#region Internal Methods
	void UpdateColorLayout()
	{
		// Each case is a permutation of the three colours over left, centre and right, named in
		// that order.
		switch(_colorLayout) {
		case ColorLayout.Y_R_G:
			SetColors(MUActAttr.Yellow, MUActAttr.Red, MUActAttr.Green);
			break;
		case ColorLayout.G_Y_R:
			SetColors(MUActAttr.Green, MUActAttr.Yellow, MUActAttr.Red);
			break;
		case ColorLayout.R_G_Y:
			SetColors(MUActAttr.Red, MUActAttr.Green, MUActAttr.Yellow);
			break;
		case ColorLayout.Y_G_R:
			SetColors(MUActAttr.Yellow, MUActAttr.Green, MUActAttr.Red);
			break;
		case ColorLayout.R_Y_G:
			SetColors(MUActAttr.Red, MUActAttr.Yellow, MUActAttr.Green);
			break;
		case ColorLayout.G_R_Y:
			SetColors(MUActAttr.Green, MUActAttr.Red, MUActAttr.Yellow);
			break;
		}
	}
	/// <summary>
	/// Reparents the button under the layout's child with the same name as the button and zeroes
	/// its local pose, so that anchor sets its placement. If no such child exists, the button stays
	/// where it is.
	/// </summary>
	void SetLayoutPosition(Transform layout, Transform target)
	{
		Transform tr = layout.FindChild(target.name);
		if(tr != null) {
			target.SetParent(tr);
			target.localPosition = Vector3.zero;
			target.localRotation = Quaternion.identity;
		}
	}
	void UpdatePositionLayout()
	{
		if(_layouts == null) {
			return;
		}
		// Layout anchors are looked up by the enum's name, such as "LeftFlat", under _layouts. If
		// _layouts or that child is missing, nothing moves.
		Transform layout = _layouts.FindChild(_positionLayout.ToString());
		if(layout != null) {
			SetLayoutPosition(layout, _rhythmButton.transform);
			SetLayoutPosition(layout, _actButtonL.transform);
			SetLayoutPosition(layout, _actButtonC.transform);
			SetLayoutPosition(layout, _actButtonR.transform);
		}
	}

	void OnRhythm()
	{
		if(onRhythm != null) {
			// Passes the rhythm button's own colorType, which SetColors never assigns.
			onRhythm(MUActSlot.Left, _rhythmButton.colorType);
		}
	}
	void OnRhythmRelease()
	{
		if(onRhythmRelease != null) {
			onRhythmRelease(MUActSlot.Left, _rhythmButton.colorType);
		}
	}
	void OnActionL()
	{
		if(onAction != null) {
			// The colour sent is the one the current colour layout gave this button, so listeners
			// get both where the press was and what colour it showed.
			onAction(MUActSlot.Left, _actButtonL.colorType);
		}
	}
	void OnActionC()
	{
		if(onAction != null) {
			onAction(MUActSlot.Up, _actButtonC.colorType);
		}
	}
	void OnActionR()
	{
		if(onAction != null) {
			onAction(MUActSlot.Right, _actButtonR.colorType);
		}
	}

	void OnActionReleaseL()
	{
		if(onActionRelease != null) {
			onActionRelease(MUActSlot.Left, _actButtonL.colorType);
		}
	}
	void OnActionReleaseC()
	{
		if(onActionRelease != null) {
			onActionRelease(MUActSlot.Up, _actButtonC.colorType);
		}
	}
	void OnActionReleaseR()
	{
		if(onActionRelease != null) {
			onActionRelease(MUActSlot.Right, _actButtonR.colorType);
		}
	}
	#endregion
	#region Testing

	/// <summary>
	/// Indexes the lookup by colour, so it depends on a colour layout having been applied first.
	/// </summary>
	public void HighlightAction(MUActAttr aa)
	{
		_actButtons[(int)aa].Highlight();
	}
	public void HighlightRhythm()
	{
		_rhythmButton.Highlight();
	}
	/// <summary>
	/// Picks the button by screen slot, regardless of its colour.
	/// </summary>
	public void InvokeAction(MUActSlot asl)
	{
		if(!buttonEnabled) {
			return;
		}
		switch(asl) {
		case MUActSlot.Left:
			_actButtonL.InvokeOnDown();
			break;
		case MUActSlot.Up:
			_actButtonC.InvokeOnDown();
			break;
		case MUActSlot.Right:
			_actButtonR.InvokeOnDown();
			break;
		}
	}
	/// <summary>
	/// Picks the button by colour through the lookup, so it follows whatever layout is current.
	/// </summary>
	public void InvokeAction(MUActAttr aa)
	{
		if(!buttonEnabled) {
			return;
		}
		_actButtons[(int)aa].InvokeOnDown();
	}
	public void InvokeActionRelease(MUActSlot asl)
	{
		if(!buttonEnabled) {
			return;
		}
		switch(asl) {
		case MUActSlot.Left:
			_actButtonL.InvokeOnUp();
			break;
		case MUActSlot.Up:
			_actButtonC.InvokeOnUp();
			break;
		case MUActSlot.Right:
			_actButtonR.InvokeOnUp();
			break;
		}
	}
	public void InvokeActionRelease(MUActAttr aa)
	{
		if(!buttonEnabled) {
			return;
		}
		_actButtons[(int)aa].InvokeOnUp();
	}
	/// <summary>
	/// Passes the duration straight to the button's tap simulation.
	/// </summary>
	public void InvokeActionTap(MUActSlot asl, float duration)
	{
		if(!buttonEnabled) {
			return;
		}
		switch(asl) {
		case MUActSlot.Left:
			_actButtonL.InvokeTap(duration);
			break;
		case MUActSlot.Up:
			_actButtonC.InvokeTap(duration);
			break;
		case MUActSlot.Right:
			_actButtonR.InvokeTap(duration);
			break;
		}
	}
	public void InvokeActionTap(MUActAttr aa, float duration)
	{
		if(!buttonEnabled) {
			return;
		}
		_actButtons[(int)aa].InvokeTap(duration);
	}
	/// <summary>
	/// The slot or colour argument is not used. Every rhythm overload drives the single rhythm
	/// button.
	/// </summary>
	public void InvokeRhythm(MUActSlot asl)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeOnDown();
	}
	public void InvokeRhythm(MUActAttr aa)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeOnDown();
	}
	public void InvokeRhythmRelease(MUActSlot asl)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeOnUp();
	}
	public void InvokeRhythmRelease(MUActAttr aa)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeOnUp();
	}
	public void InvokeRhythmTap(MUActSlot asl, float duration)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeTap(duration);
	}
	public void InvokeRhythmTap(MUActAttr aa, float duration)
	{
		if(!buttonEnabled) {
			return;
		}
		_rhythmButton.InvokeTap(duration);
	}
	#endregion
}
