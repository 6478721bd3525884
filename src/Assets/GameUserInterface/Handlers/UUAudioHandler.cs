/*
 * Plays audio through an AudioSource that it adds to its own GameObject in Awake. The output
 * volume is _volume times baseVolume, and mute comes from a property; subclasses can override
 * both. A subclass can also override the two events to store handlers and push changes in. All
 * timed work goes through _mainUpdate, a UUUpdate stepped on a coroutine by the Loop extensions.
 * Play with completion, PlayOneCycle and Fade stop the previous update before starting a new one,
 * so only one runs at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UUAudioHandler : UUMonoBehaviour {
	private UUUpdate _mainUpdate;
	private AudioSource _audioSource;
	private float _volume = 1;

	/// <summary>
	/// The default add and remove do nothing, so the subscriptions made in Awake only take effect
	/// when a subclass overrides these events.
	/// </summary>
	protected virtual event Action< bool > onChangedMute {
		add		{}
		remove	{}
	}

	protected virtual event Action< float > onChangedBaseVolume {
		add		{}
		remove	{}
	}

	private void Awake() {
		_audioSource = gameObject.AddComponent<AudioSource>();
		_audioSource.playOnAwake	= false;
		// The initial mute comes from the virtual property; later changes arrive only through
		// onChangedMute.
		_audioSource.mute			= mute;
		onChangedMute 				+= OnChangedMute;
		onChangedBaseVolume			+= OnChangedBaseVolume;
	}

	protected virtual bool mute {
		get { return false; }
	}

	protected virtual float baseVolume {
		get { return 1; }
	}

	public bool isPlaying {
		get { return _audioSource.isPlaying; }
	}

	public int timeSamples {
		get { return _audioSource.timeSamples; }
	}

	public float time {
		get { return _audioSource.time; }
	}

	public float volume {
		get { return _volume; }
		set {
			_volume = value;
			UpdateVolume();
		}
	}

	public bool loop {
		get { return _audioSource.loop; }
		set { _audioSource.loop = value; }
	}

	public AudioClip clip {
		get { return _audioSource.clip; }
		set { _audioSource.clip = value; }
	}

	public float pitch {
		get { return _audioSource.pitch; }
		set { _audioSource.pitch = value; }
	}

	private void OnChangedMute(bool value) {
		_audioSource.mute = value;
	}

	private void OnChangedBaseVolume(float value) {
		UpdateVolume();
	}

	private void UpdateVolume() {
		// Example: volume 0.5 with baseVolume 0.8 gives a source volume of 0.4.
		_audioSource.volume = _volume * baseVolume;
	}

	public void PlayOneCycle<T>(AudioClip clip, float startTime, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime	timeObject = null) where T : UULoopHandle, new() {
		_audioSource.clip	= clip;
		PlayOneCycle<T>(startTime, fadeInTime, fadeOutTime, ref startFadeOut, loop, completion, timeObject);
	}

	/// <summary>
	/// Runs three stages in order, then calls completion: a linear fade that sets volume to d, a
	/// hold, and a linear fade that sets volume to 1 - d.
	/// </summary>
	public void PlayOneCycle<T>(float startTime, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime	timeObject = null) where T : UULoopHandle, new() {
		if (timeObject == null) {
			timeObject = UUTime.standard;
		}
		volume				= 0;
		_audioSource.loop	= loop;
		_audioSource.time	= startTime;
		// Captured by the hold stage and by the delegate given back through startFadeOut. The hold
		// ends when that delegate clears wait or when the source stops playing on its own.
		bool	wait		= true;
		UUUpdate.Stop(_mainUpdate);
		_mainUpdate = UUUpdateQueues.New(new List< UUUpdate >() {
			(UUUpdate) UUAnimation.NewLinear(fadeInTime,	0,	delegate(float d) { volume = d;		}, null),
			(UUUpdate) UUUpdateAction.New(delegate( float dt ) { return _audioSource.isPlaying && wait;	}, null ),
			(UUUpdate) UUAnimation.NewLinear(fadeOutTime,	0,	delegate(float d) { volume = 1 - d;	}, null)
		}, completion);
		startFadeOut = delegate () {
			wait = false;
		};
		_audioSource.Play();
		// T selects the loop handle type, and timeObject supplies the step time; it defaults to
		// UUTime.standard.
		this.Loop<T>(_mainUpdate, timeObject);
	}

	public void PlayOneShot(AudioClip clip, float volume = 1f) {
		// Uses the given volume times baseVolume rather than _volume, and plays silent when muted.
		_audioSource.PlayOneShot(clip, mute ? 0 : volume * baseVolume);
	}

	public void Play(AudioClip clip, float volume = 1, bool loop = false, float startTime = 0.0f, Action< bool > completion = null) {
		_audioSource.clip	= clip;
		this.volume			= volume;
		_audioSource.loop	= loop;
		_audioSource.time	= startTime;
		Play(completion);
	}

	public void Play(Action< bool > completion) {
		_audioSource.Play();
		// Looping clips get no watcher, so their completion is never called. For others, a watcher
		// keeps returning true while the source is playing and then runs completion.
		if (!_audioSource.loop && completion != null) {
			UUUpdate.Stop(_mainUpdate);
			_mainUpdate = UUUpdateAction.New(delegate( float dt ) {
				return _audioSource.isPlaying ? true : false;
			}, completion);
			this.Loop(_mainUpdate);
		}
	}

	public void Play() {
		_audioSource.Play();
	}

	public void PlayLoop() {
		_audioSource.loop = true;
		_audioSource.Play();
	}

	public void Play(float volume, bool loop = false, float startTime = 0.0f) {
		this.volume			= volume;
		_audioSource.loop	= loop;
		_audioSource.time	= startTime;
		_audioSource.Play();
	}

	public void PlayFadeIn(AudioClip clip, float volume, float duration, bool loop = false, Action< bool > completion = null) {
		this.volume			= 0;
		_audioSource.clip	= clip;
		_audioSource.loop	= loop;
		Fade(volume, duration, completion);
	}

	public void Fade(float volume, float duration, Action< bool > completion = null) {
		float v = this.volume;
		// A target equal to the current volume completes at once with true and starts nothing.
		if (v == volume) {
			if (completion != null) {
				completion(true);
			}
			return;
		}
		// A stopped source is started; a playing one that is at volume 0 gets UnPause before
		// fading up.
		if (!_audioSource.isPlaying) {
			_audioSource.Play();
		} else if (v == 0 && volume > 0) {
			_audioSource.UnPause();
		}
		UUUpdate.Stop(_mainUpdate);
		_mainUpdate = UUAnimation.NewLinear(duration, delegate(float d) {
			// Interpolates from the start volume captured in v, not from the volume at each step.
			this.volume = UU.MathExt.Lerp(v, volume, d);
		}, delegate(bool finished) {
			// Fading to 0 ends with a Pause, not a Stop, so a later Fade can resume from the same
			// point.
			if (volume == 0) {
				_audioSource.Pause();
			}
			if (completion != null) {
				completion(finished);
			}
		});
		this.Loop(_mainUpdate);
	}

	public void FadeOutAndStop(float duration, Action< bool > completion = null) {
		Fade(0, duration, delegate(bool finished) {
			// Stops only when the fade ran to the end; an interrupted fade leaves the source
			// paused or playing.
			if (finished) {
				Stop();
			}
			if (completion != null) {
				completion(finished);
			}
		});
	}

	public void Stop() {
		UUUpdate.Stop(ref _mainUpdate);
		_audioSource.Stop();
	}

	/// <summary>
	/// Also reached from OnDestroy. It removes the event handlers, destroys the AudioSource and
	/// stops any running update.
	/// </summary>
	public override void Cleanup() {
		base.Cleanup();
		onChangedBaseVolume -= OnChangedBaseVolume;
		onChangedMute		-= OnChangedMute;
		UUExt.SafeDestroy(ref _audioSource);
		UUUpdate.Stop(ref _mainUpdate);
	}

	private void OnDestroy() {
		Cleanup();
	}
}
