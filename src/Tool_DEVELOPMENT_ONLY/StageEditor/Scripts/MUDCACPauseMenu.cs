/*
 * Dialog content for the pause menu, with mute toggles and volume sliders for BGM, sound effects
 * and voice. Awake copies the current mute flags and configured volumes from the matching MUAudio
 * channel into the controls. Each OnChanged handler writes one control's new value straight back
 * to that channel's setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCACPauseMenu : MUDialogContent
{
    [SerializeField]
    private MUUIToggleButton _muteBGMButton;
    [SerializeField]
    private MUUIToggleButton _muteSEButton;
    [SerializeField]
    private MUUIToggleButton _muteVoiceButton;

    [SerializeField]
    private Slider _volumeBGMSlider;
    [SerializeField]
    private Slider _volumeSESlider;
    [SerializeField]
    private Slider _volumeVoiceSlider;

    /// <summary>
    /// Instantiates the prefab at the ActionPart/Dialog path and returns its MUDCACPauseMenu
    /// component.
    /// </summary>
    public static MUDCACPauseMenu GetContent()
    {
        var content = UUMonoBehaviour.InstantiateAndGetComponent<MUDCACPauseMenu>("ActionPart/Dialog/MUDCACPauseMenu");
        return content;
    }

    /// <summary>
    /// If the controls raise change events when set, the handlers only write the values just read
    /// back to the same settings.
    /// </summary>
    void Awake () 
    {
        _muteBGMButton.isChecked = MUAudio<MUAudioBGM>.Mute;
        _muteSEButton.isChecked = MUAudio<MUAudioSE>.Mute;
        _muteVoiceButton.isChecked = MUAudio<MUAudioVoice>.Mute;

        _volumeBGMSlider.value = MUAudio<MUAudioBGM>.ConfigVolume;
        _volumeSESlider.value = MUAudio<MUAudioSE>.ConfigVolume;
        _volumeVoiceSlider.value = MUAudio<MUAudioVoice>.ConfigVolume;
	}

    public void OnChangedBGMMute(bool check)
    {
        MUAudio<MUAudioBGM>.Mute = check;
    }

    public void OnChangedSEMute(bool check)
    {
        MUAudio<MUAudioSE>.Mute = check;
    }

    public void OnChangedVoiceMute(bool check)
    {
        MUAudio<MUAudioVoice>.Mute = check;
    }

    public void OnChangedBGMVolume(float value)
    {
        MUAudio<MUAudioBGM>.ConfigVolume = value;
    }

    public void OnChangedSEVolume(float value)
    {
        MUAudio<MUAudioSE>.ConfigVolume = value;
    }

    public void OnChangedVoiceVolume(float value)
    {
        MUAudio<MUAudioVoice>.ConfigVolume = value;
    }
}
