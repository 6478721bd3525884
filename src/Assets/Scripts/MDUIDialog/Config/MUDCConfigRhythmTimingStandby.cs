/*
 * Plays a sample clip and taps the rhythm button on a fixed beat tied to playback. After the
 * dialog shows, it waits 0.5 s, starts the audio, polls until the clip time moves past zero, then
 * taps once every half clip length.
 */
using UnityEngine;
using Weltavan;
using static UUResources;

public class MUDCConfigRhythmTimingStandby : MUDialogContent
{
	[SerializeField]
	private MUACUIActionButton _rhythmButton;

	[SerializeField]
	private AudioSource _audioSource;

	private float _startTime;
	private float _rhythmTime;
	private int _count = -1;

	public static MUDCConfigRhythmTimingStandby GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCConfigRhythmTimingStandby>("Dialog/MUDCConfigRhythmTimingStandby");
	}
	
	public override void OnDidShow()
	{
		UUExtEventDelegator.DelayActionWithSeconds(this, () => { this.StartRhythm(); }, 0.5f);
	}

	private void StartRhythm()
	{
		this._audioSource.volume = MUCRIAudioBGM.BaseVolumeCoef;
		this._audioSource.Play();
		this._rhythmTime = this._audioSource.clip.length * 0.5f;
		UUExtEventDelegator.Loop(this, () => { return this.UpdateStandby(); });
	}

	private bool UpdateStandby()
	{
		if (this._audioSource.time > 0.0f)
		{
			// Subtracting the audio time makes beat zero line up with the clip start. Because
			// _count starts at -1, index 0 taps at once; a 2 s clip taps at 0, 1 and 2 s.
			this._startTime = Time.time - this._audioSource.time;
			UUExtEventDelegator.Loop(this, () => { return this.UpdateRhythm(); });
			return false;
		}
		return true;
	}
	private bool UpdateRhythm()
	{
		var timeSec = Time.time - this._startTime;

		var index = (int)(timeSec / this._rhythmTime);
		if(this._count< index)
		{
			this._count = index;
			this._rhythmButton.InvokeTap(0.1f);
		}

		return true;
	}
}
