/*
 * Settings dialog content for audio mute and volume (BGM, sound effects, voice), rhythm offset,
 * controller side, screen fixing and push notification. Awake snapshots every value the dialog can
 * change. The change handlers then write each edit straight into the static settings holders
 * (MUAudio and MUCRIAudio in pairs, MUACConfig, MUGameSetting), so edits take effect while the
 * dialog is open. OnOk commits them through each holder's Apply, and OnCancel writes the Awake
 * snapshot back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MUDCConfig : MUDialogContent
{
	[SerializeField]
	private RectTransform _content = null;
	
	/// <summary>
	/// Vertical scroll position of the content; the tutorial's ConfigScroll command animates the
	/// same value.
	/// </summary>
	public float contentPosition {
		get { return _content.localPosition.y; }
		set { _content.SetLocalPositionY(value); }
	}
	
	[SerializeField]
	MUUIToggleButton _bgmMuteButton = null;
	
	[SerializeField]
	Slider _bgmVolumeSlider = null;

	[SerializeField]
	Text _bgmVolumeText = null;


	[SerializeField]
	MUUIToggleButton _seMuteButton = null;
	
	[SerializeField]
	Slider _seVolumeSlider = null;
	
	[SerializeField]
	Text _seVolumeText = null;


	[SerializeField]
	MUUIToggleButton _voiceMuteButton = null;
	
	[SerializeField]
	Slider _voiceVolumeSlider = null;
	
	[SerializeField]
	Text _voiceVolumeText = null;



	[SerializeField]
	Slider _rhythmOffsetSlider = null;
	
	[SerializeField]
	Text _rhythmOffsetText = null;
	
	[SerializeField]
	Toggle[] _controllerRhythmToggle = null;
	
	[SerializeField]
	Toggle[] _screenFixedToggle = null;

	[SerializeField]
	Toggle[] _pushNotificationToggle = null;

	[SerializeField]
	GameObject _operationInversion = null;

	[SerializeField]
	GameObject _controllerSettings = null;

	/// <summary>
	/// Instantiates the dialog prefab from its resource path and returns its MUDCConfig component.
	/// </summary>
	static public MUDCConfig GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCConfig>("Dialog/MUDCConfig");
	}

	/// <summary>
	/// Values captured in Awake so OnCancel can restore them. Volumes are kept in the config scale
	/// (1 at default), not in the slider's tenfold scale.
	/// </summary>
	private bool _muteBGM;
	private bool _muteSE;
	private bool _muteVoice;
	private float _bgmVolume;
	private float _seVolume;
	private float _voiceVolume;
	
	private float _rhythmOffset;

	/// <summary>
	/// Snapshot of the three controller settings taken in Awake; SetDefault, OnCancel and OnOk go
	/// through it to reset, restore or commit them.
	/// </summary>
	MUDCEditACController.SettingData _controllerSetting;

	private bool _screenFixed;
	
	private bool _pushNotification;

	void Awake()
	{
		_muteBGM = MUAudio<MUAudioBGM>.Mute;
		_muteSE = MUAudio<MUAudioSE>.Mute;
		_muteVoice = MUAudio<MUAudioVoice>.Mute;
		_bgmVolume = MUAudio<MUAudioBGM>.ConfigVolume;
		_seVolume = MUAudio<MUAudioSE>.ConfigVolume;
		_voiceVolume = MUAudio<MUAudioVoice>.ConfigVolume;
		
		_rhythmOffset = MUACConfig.RhythmOffset.value;
		_controllerSetting = new MUDCEditACController.SettingData ();

		_screenFixed = MUGameSetting.ScreenFixed;

		_pushNotification = MUGameSetting.PushNotification;

		// Each time the dialog is created, the inversion block starts hidden and the controller
		// settings block starts shown.
		_operationInversion.SetActive (false);
		_controllerSettings.SetActive (true);

		// Lets the tutorial scroll this dialog by command name; OnDestroy removes the registration
		// so the command does not outlive the dialog.
		MUGameManager.Tutorial.RegistryExternalCommand("ConfigScroll", ECScroll);
	}

	void OnDestroy()
	{
		MUGameManager.Tutorial.UnregistryExternalCommand("ConfigScroll");
	}
	
	/// <summary>
	/// Tutorial command that eases the content's y from its current value to the number in prms
	/// over 0.5 seconds. It advances one frame per yield until the animation's Update returns
	/// false. SafeParseFloat is given 0 as its fallback argument.
	/// </summary>
	IEnumerator ECScroll(string prms)
	{
		float sp = _content.transform.localPosition.y;
		float ep = prms.SafeParseFloat(0);
		var uu = UUAnimation.NewEaseInOut(0.5f, (d)=> {
			_content.SetLocalPositionY(Mathf.Lerp(sp, ep, d));
		});
		while(uu.Update(Time.deltaTime))
		{
			yield return null;
		}
	}

	void Start()
	{
		UpdateUI();
	}
	
	/// <summary>
	/// Copies the live settings into the controls. Volumes are shown tenfold (ConfigVolume 0.7
	/// gives slider 7), and the rhythm offset is shown a hundredfold (0.05 gives 5). In the
	/// controller toggles, index 1 means left and index 0 otherwise; the screen-fixed and push
	/// toggles use index 0 for on and 1 for off.
	/// </summary>
	void UpdateUI()
	{
		_bgmMuteButton.isChecked = MUAudio<MUAudioBGM>.Mute;
		_seMuteButton.isChecked = MUAudio<MUAudioSE>.Mute;
		_voiceMuteButton.isChecked = MUAudio<MUAudioVoice>.Mute;

		_bgmVolumeSlider.value = MUAudio<MUAudioBGM>.ConfigVolume * 10f;
		_seVolumeSlider.value = MUAudio<MUAudioSE>.ConfigVolume * 10f;
		_voiceVolumeSlider.value = MUAudio<MUAudioVoice>.ConfigVolume * 10f;

		_rhythmOffsetSlider.value = MUACConfig.RhythmOffset.value * 100;
		_controllerRhythmToggle[MUACUIActionController.GetPositionLeft(MUACConfig.ControllerPositionLayout.value) ? 1 : 0].isOn = true;
		_screenFixedToggle[MUGameSetting.ScreenFixed ? 0 : 1].isOn = true;
		_pushNotificationToggle [MUGameSetting.PushNotification ? 0 : 1].isOn = true;
	}

	/// <summary>
	/// The plus and minus buttons only move the slider by one step. Unity's Slider clamps the value
	/// to its range and raises its own value-changed event, so the setting changes only through the
	/// handler bound to that event.
	/// </summary>
	public void OnPlusBGM()
	{
		_bgmVolumeSlider.value += 1;
	}
	
	public void OnMinusBGM()
	{
		_bgmVolumeSlider.value -= 1;
	}
	
	public void OnPlusSE()
	{
		_seVolumeSlider.value += 1;
	}
	
	public void OnMinusSE()
	{
		_seVolumeSlider.value -= 1;
	}
	
	public void OnPlusVoice()
	{
		_voiceVolumeSlider.value += 1;
	}
	
	public void OnMinusVoice()
	{
		_voiceVolumeSlider.value -= 1;
	}

	/// <summary>
	/// Each mute and volume handler writes MUAudio and MUCRIAudio with the same value, so the two
	/// holders stay in step.
	/// </summary>
	public void OnMuteBGM(bool value)
	{
		MUAudio<MUAudioBGM>.Mute = value;
		MUCRIAudio<MUCRIAudioBGM>.Mute = value;
	}
	public void OnMuteSE(bool value)
	{
		MUAudio<MUAudioSE>.Mute = value;
		MUCRIAudio<MUCRIAudioSE>.Mute = value;
	}
	public void OnMuteVoice(bool value)
	{
		MUAudio<MUAudioVoice>.Mute = value;
		MUCRIAudio<MUCRIAudioVoice>.Mute = value;
	}

	/// <summary>
	/// The slider value is divided by ten for the config volume: slider 7 stores 0.7 and shows the
	/// label 7.
	/// </summary>
	public void OnChangeBGMVolume(float value)
	{
		MUAudio<MUAudioBGM>.ConfigVolume = value / 10f;
		MUCRIAudio<MUCRIAudioBGM>.ConfigVolume = value / 10f ;
		_bgmVolumeText.text = Mathf.RoundToInt(value).ToString();
	}
	public void OnChangeSEVolume(float value)
	{
		MUAudio<MUAudioSE>.ConfigVolume = value / 10f;
		MUCRIAudio<MUCRIAudioSE>.ConfigVolume = value / 10f;
		_seVolumeText.text = Mathf.RoundToInt(value).ToString();
	}
	public void OnChangeVoiceVolume(float value)
	{
		MUAudio<MUAudioVoice>.ConfigVolume = value / 10f;
		MUCRIAudio<MUCRIAudioVoice>.ConfigVolume = value / 10f;
		_voiceVolumeText.text = Mathf.RoundToInt(value).ToString();
	}
	
	
	/// <summary>
	/// Rounds to a whole slider step before storing: 4.6 becomes 5, which is stored as 0.05 and
	/// shown as 5.
	/// </summary>
	public void OnChangeRhythmOffset(float value)
	{
		value = Mathf.RoundToInt (value);
		MUACConfig.RhythmOffset.value = value / 100;
		_rhythmOffsetText.text = value.ToString();
	}
	
	public void OnPlusRhythmOffset()
	{
		_rhythmOffsetSlider.value += 1;
	}
	
	public void OnMinusRhythmOffset()
	{
		_rhythmOffsetSlider.value -= 1;
	}
	
	/// <summary>
	/// Keeps the flat flag from the stored layout and rebuilds the layout code with the new side
	/// flag.
	/// </summary>
	public void OnChangeControllerRhythmRight(bool value)
	{
		var flat = MUACUIActionController.GetPositionFlat(MUACConfig.ControllerPositionLayout.value);
		MUACConfig.ControllerPositionLayout.value = (int)MUACUIActionController.GetPositionLayout(value, flat);
	}
	
	public void OnChangeScreenFixed(bool value)
	{
		MUGameSetting.ScreenFixed = value;
	}

	public void OnChangePushNotification(bool value)
	{
		MUGameSetting.PushNotification = value;
	}
	
	/// <summary>
	/// Resets every setting to its default (unmuted, volume 1, offset 0, controller values 0,
	/// screen fixed, notifications on) without applying anything, then refreshes the controls.
	/// OnCancel can still restore the snapshot afterwards.
	/// </summary>
	public void SetDefault()
	{
		MUAudio<MUAudioBGM>.Mute = false;
		MUAudio<MUAudioSE>.Mute = false;
		MUAudio<MUAudioVoice>.Mute = false;
		MUAudio<MUAudioBGM>.ConfigVolume = 1f;
		MUAudio<MUAudioSE>.ConfigVolume = 1f;
		MUAudio<MUAudioVoice>.ConfigVolume = 1f;
		
		MUCRIAudio<MUCRIAudioBGM>.Mute = false;
		MUCRIAudio<MUCRIAudioSE>.Mute = false;
		MUCRIAudio<MUCRIAudioVoice>.Mute = false;
		MUCRIAudio<MUCRIAudioBGM>.ConfigVolume = 1f;
		MUCRIAudio<MUCRIAudioSE>.ConfigVolume = 1f;
		MUCRIAudio<MUCRIAudioVoice>.ConfigVolume = 1f;

		MUACConfig.RhythmOffset.value = 0f;
		_controllerSetting.SetDefault ();

		MUGameSetting.ScreenFixed = true;
		
		MUGameSetting.PushNotification = true;

		UpdateUI();
	}
	
	/// <summary>
	/// Restores every value captured in Awake, with both audio holders receiving the same snapshot;
	/// no Apply is called here.
	/// </summary>
	public override void OnCancel()
	{
		MUAudio<MUAudioBGM>.Mute = _muteBGM;
		MUAudio<MUAudioSE>.Mute = _muteSE;
		MUAudio<MUAudioVoice>.Mute = _muteVoice;
		MUAudio<MUAudioBGM>.ConfigVolume = _bgmVolume;
		MUAudio<MUAudioSE>.ConfigVolume = _seVolume;
		MUAudio<MUAudioVoice>.ConfigVolume = _voiceVolume;
		
		MUCRIAudio<MUCRIAudioBGM>.Mute = _muteBGM;
		MUCRIAudio<MUCRIAudioSE>.Mute = _muteSE;
		MUCRIAudio<MUCRIAudioVoice>.Mute = _muteVoice;
		MUCRIAudio<MUCRIAudioBGM>.ConfigVolume = _bgmVolume;
		MUCRIAudio<MUCRIAudioSE>.ConfigVolume = _seVolume;
		MUCRIAudio<MUCRIAudioVoice>.ConfigVolume = _voiceVolume;
		
		MUACConfig.RhythmOffset.value = _rhythmOffset;
		_controllerSetting.Recovery ();

		MUGameSetting.ScreenFixed = _screenFixed;
		
		MUGameSetting.PushNotification = _pushNotification;
	}

	/// <summary>
	/// Commits the current values through each holder's Apply; the change handlers have already
	/// written the values themselves.
	/// </summary>
	public override void OnOk()
	{
		MUAudio<MUAudioBGM>.Apply();
		MUAudio<MUAudioSE>.Apply();
		MUAudio<MUAudioVoice>.Apply();

		MUCRIAudio<MUCRIAudioBGM>.Apply();
		MUCRIAudio<MUCRIAudioSE>.Apply();
		MUCRIAudio<MUCRIAudioVoice>.Apply();

		MUACConfig.RhythmOffset.Apply();
		_controllerSetting.Apply();

		MUGameSetting.Apply();
	}


}
