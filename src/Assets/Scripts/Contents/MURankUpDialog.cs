/*
 * Shows a rank-up dialog that derives from MUContentDialog. It replaces the show and OK-hide
 * animations with a sound, a scale bounce and a fade. Whenever dialogAlpha is set, the confetti
 * particle material's tint follows the dialog's fade. Each animation is a UUUpdates set driven
 * every frame through UUExtEventDelegator.Loop. When it finishes, it calls the base OnDidShow or
 * OnDidHide hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MURankUpDialog : MUContentDialog {

	public static MURankUpDialog GetRankUpDialog(bool systemDialog = false) {
		return LoadAndInstantiate<MURankUpDialog>("MURankUpDialog", systemDialog);
	}

	[SerializeField]
	private MUAudioSE _audioSE;
	[SerializeField]
	private AudioClip _seClip;
	[SerializeField]
	private ParticleSystemRenderer _confetti;

	protected override float dialogAlpha {
		get { return base.dialogAlpha; }
		set {
			base.dialogAlpha = value;

			// The confetti fades with the dialog at half strength: alpha 1 gives tint alpha 0.5.
			// sharedMaterial is the material asset itself, so every renderer that uses it changes
			// too.
			_confetti.sharedMaterial.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, value * 0.5f));
		}
	}

	protected override void PlayShow(Action completion = null) {

		var target = _dialog.gameObject.transform;


		// The sound is started before the animations are built, so it plays at the moment the
		// dialog starts to appear.
		_audioSE.PlayOneShot(_seClip);

		var uuUpdates = UUUpdates.New(
			                new List<UUUpdate> { 
					UUUpdateQueues.New(
						UUStandardAnimation.GetBounce(1, new Vector3(2.0f, 2.0f, 2.0f), Vector3.one, value => {
							// The dialog starts at twice its size and bounces down to normal
							// scale.
							target.localScale = value;
						}, 0.05f), null),

					UUStandardAnimation.GetLinear(0.5f, 0.05f, _dialog.alpha, 1.0f, value => {
						dialogAlpha = value;
					}),

					UUStandardAnimation.GetLinear(0.5f, 0, 0, 1.0f, value => {
						// The background filter reaches at most 0.25 alpha as value goes to 1.
						_disableFilter.alpha = value * 0.25f;
						UpdateShowAnimation (value);
					}),

			}, finished => {
				// OnDidShow runs before the caller's completion, and completion is optional.
				OnDidShow();

				if(completion != null) {
					completion();
				}

			});



		UUExtEventDelegator.Loop(this, () => uuUpdates.Update(Time.deltaTime), true);
	}

	public override void PlayOkHide() {
		// The _hide flag makes repeated OK presses start the hide animation only once.
		if(_hide) return;

		_hide = true;

		OnWillHide(true);

		var target = _dialog.gameObject.transform;

		var uuUpdates = new UUUpdates();

		uuUpdates.Play(
			new List<UUUpdate> {
				UUUpdateQueues.New(
					UUStandardAnimation.GetReverseBounce(0.5f, target.localScale, Vector3.zero, value => {
						target.localScale = value;
					}, 0.05f), null),

				UUStandardAnimation.GetLinear(0.5f, 0.25f, dialogAlpha, 0.0f, value => {
					dialogAlpha = value;
					// The filter alpha is derived from the same value as the dialog alpha, so both
					// reach zero together.
					_disableFilter.alpha = value * 0.25f;
					UpdateHideAnimation(value);
				})

			}
		,	(finished) => {
				OnDidHide();
			});

		UUExtEventDelegator.Loop(this, () => uuUpdates.Update(Time.deltaTime), true);
	}
}
