/*
 * Editor for the controller buttons: button shape, flat layout, left-right flip and color. Each
 * toggle change writes straight to MUACConfig and reloads a preview controller. SettingData is the
 * snapshot MUDCConfig uses to restore, reset or apply those three values.
 */
using UnityEngine;
using UU;
using static UU.JWData;
using UnityEngine.UI;

public class MUDCEditACController : MUDialogContent
{
	/*
	 * プレビュー
	 */
	[SerializeField]
	RectTransform _preview = null;

	/*
	 * 種類
	 */
	[SerializeField]
	Toggle _buttonCircleToggle = null;

	/*
	 * 配置
	 */
	[SerializeField]
	Toggle _positionFlatToggle = null;

	/*
	 * 左右逆
	 */
	[SerializeField]
	Toggle _flipToggle = null;

	/*
	 * カラー
	 */
	[SerializeField]
	Toggle[] _colorToggles = null;

	static MUDCEditACController GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCEditACController>("Dialog/MUDCEditACController");
	}

	/// <summary>
	/// Opens the editor inside a content dialog with a single close button whose handler does
	/// nothing, because changes are already written live.
	/// </summary>
	static public void Show()
	{
		var dlg = GetContent();
		
		MUContentDialog dc = MUContentDialog.GetContentDialog();
		dc.ShowWithButton(
			"公演ボタン設定", dlg,
			()=> {},
			"閉じる", null);
	}

	/// <summary>
	/// The controls are filled before the listeners are attached, so setting their initial state
	/// neither writes back to the config nor reloads the preview.
	/// </summary>
	void Start()
	{
		UpdateUI();

		_buttonCircleToggle.onValueChanged.AddListener(SetButtonType);
		_positionFlatToggle.onValueChanged.AddListener(SetPositionType);
		_flipToggle.onValueChanged.AddListener(SetPositionType);

		foreach(var toggle in _colorToggles)
		{
			toggle.onValueChanged.AddListener(OnChangeColorType);
		}
	}

	void UpdateUI()
	{

		_buttonCircleToggle.isOn = MUACConfig.ControllerButtonType.value == 1;
		_positionFlatToggle.isOn = MUACUIActionController.GetPositionFlat(MUACConfig.ControllerPositionLayout.value);
		_flipToggle.isOn = MUACUIActionController.GetPositionLeft(MUACConfig.ControllerPositionLayout.value);
		// The stored color layout is used directly as an array index, so it must be within the
		// range of the toggle array.
		_colorToggles[MUACConfig.ControllerColorLayout.value].isOn = true;

		UpdateController();
	}

	/// <summary>
	/// Shows a progress indicator while the controller loads asynchronously. The callback clears
	/// the preview, parents the new controller without keeping its world position, and ends the
	/// progress even when the load yields null.
	/// </summary>
	void UpdateController()
	{
		MUGameManager.instance.BeginWWWProgress();
		
		MUACUIActionController.Load((controller)=>{
			_preview.DestroyChildren();

			if(controller != null)
			{
				controller.transform.SetParent(_preview.transform, false);
			}

			MUGameManager.instance.EndWWWProgress();
		});
	}

	public void SetButtonType(bool value)
	{
		MUACConfig.ControllerButtonType.value = value ? 1 : 0;
		UpdateController();
	}
	
	/// <summary>
	/// The bool argument is ignored and the layout is rebuilt from both toggles, so either position
	/// toggle can call this.
	/// </summary>
	public void SetPositionType(bool value)
	{
		MUACConfig.ControllerPositionLayout.value = (int)MUACUIActionController.GetPositionLayout(_flipToggle.isOn, _positionFlatToggle.isOn);
		UpdateController();
	}

	/// <summary>
	/// Returns the index of the first toggle that is on, or 0 when none is on.
	/// </summary>
	int GetActiveColor()
	{
		for(int i=0; i<_colorToggles.Length; ++i)
		{
			if(_colorToggles[i].isOn)
			{
				return i;
			}
		}

		return 0;
	}

	void OnChangeColorType(bool value)
	{
		MUACConfig.ControllerColorLayout.value = GetActiveColor();
		UpdateController();
	}

	/// <summary>
	/// Snapshot of the button type, position layout and color layout taken at construction.
	/// Recovery writes the snapshot back, SetDefault sets all three to 0, and Apply commits the
	/// current values.
	/// </summary>
	public class SettingData
	{
		public readonly int buttonType;
		public readonly int positionLayout;
		public readonly int colorLayout;

		public SettingData()
		{
			buttonType = MUACConfig.ControllerButtonType.value;
			positionLayout = MUACConfig.ControllerPositionLayout.value;
			colorLayout = MUACConfig.ControllerColorLayout.value;
		}
		
		public void Recovery()
		{
			MUACConfig.ControllerButtonType.value = buttonType;
			MUACConfig.ControllerPositionLayout.value = positionLayout;
			MUACConfig.ControllerColorLayout.value = colorLayout;
		}

		public void SetDefault()
		{
			MUACConfig.ControllerButtonType.value = 0;
			MUACConfig.ControllerPositionLayout.value = 0;
			MUACConfig.ControllerColorLayout.value = 0;
		}
		
		public void Apply()
		{
			MUACConfig.ControllerButtonType.Apply();
			MUACConfig.ControllerPositionLayout.Apply();
			MUACConfig.ControllerColorLayout.Apply();
		}
	}

	/// <summary>
	/// There is nothing to commit here; SettingData.Apply, called from MUDCConfig.OnOk, applies
	/// these values.
	/// </summary>
	public override void OnOk()
	{

	}
}
