/*
 * Turns taps, flicks and releases from MUUIFlickButton into slot-based onAction and onRelease
 * events, and gives feedback with a bounce, particles and image effects. _slot remembers the slot
 * of the last action, so a release reports the same slot. Each ImageFx runs as a sequence: pop in,
 * settle to 0.6 scale, hold with a pulse until stopped or timed out, then fade out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UU;

public class MUACUIFlickButton : UUMonoBehaviour {
	#region Static Properties

	#endregion

	#region Static Methods

	#endregion

	#region Events
	/// <summary>
	/// An image pulse effect; its stop flag ends the hold phase instead of cutting the animation
	/// off.
	/// </summary>
	[System.Serializable]
	protected class ImageFx
	{
		[SerializeField] Image _image;
		UUUpdate _mainOp;
		bool _stop;
		public void Stop()
		{
			_stop = true;
		}
		/// <summary>
		/// A negative oneTime holds until Stop is called. A value of 0 ends the hold on its first
		/// frame, so the effect pops, settles and fades at once.
		/// </summary>
		public void Play(MonoBehaviour mb, float oneTime = -1)
		{
			if(_image == null) {
				return;
			}
			_stop = false;
			// Stops any earlier run so that two sequences never drive the same image.
			UUUpdate.Stop(ref _mainOp);
			// scale is rewritten every frame by the pulse action below and read by the first three
			// steps.
			float scale = 0, time = 0;
			float st = 0, fs = 0.6f;
			UUUpdate op = UUUpdates.New(new List<UUUpdate> {
				UUUpdateQueues.New(new List<UUUpdate> {
					UUAnimation.NewEaseOut(0.1f, 0, d => {
						_image.transform.localScale = new Vector3(d * scale, d * scale, 1);
						_image.SetAlpha(d);
					}, null),
					UUAnimation.NewEaseIn(0.2f, 0, d => {
						// Maps d from 0→1 to a value from 1 down to fs; for example, d=0.5 gives
						// 0.8, so both scale and alpha settle at 0.6.
						d = (1 - d) * (1 - fs) + fs;
						_image.transform.localScale = new Vector3(d * scale, d * scale, 1);
						_image.SetAlpha(d);
					}, null),
					UUUpdateAction.New(dt => {
						_image.transform.localScale = new Vector3(fs * scale, fs * scale, 1);
						if(oneTime >= 0) {
							time += dt;
							if(oneTime <= time) {
								return false;
							}
						}
						// Returning false when Stop has been called lets the queue go on to the
						// fade-out.
						return !_stop;
					},null),
					UUAnimation.NewEaseOut(0.1f, 0, d => {
						d = 1 - d;
						// The fade uses fs without the pulse, shrinking from 0.6 to 0.
						_image.transform.localScale = new Vector3(fs * d, fs * d, 1);
						_image.SetAlpha(d);
					}, finished => {
						// The pulse action never returns false, so the whole op is stopped here
						// once the fade ends.
						UUUpdate.Stop(ref _mainOp);
					})
				}),
				UUUpdateAction.New(dt => {
					st += dt;
					// Keeps the pulse between 0.8 and 1.0.
					scale = Mathf.Sin(st * 240) * 0.1f + 0.9f;
					return true;
				}, null)
			});
			mb.FixedLoop(() => op.Update(Time.deltaTime));
			_mainOp = op;
		}
	}
	public event System.Action<MUActSlot> onAction;
	public event System.Action<MUActSlot> onRelease;

	#endregion

	#region Fields
	[SerializeField] MUUIFlickButton _flickButton;
	[SerializeField] ParticleSystem[] _particleSystems;
	[SerializeField] ImageFx _centerFx;
	MUActSlot _slot;
	UUUpdate _mainUC;
	#endregion

	#region Properties

	#endregion

	#region Methods
	void Start()
	{
		_flickButton.events.onTap += FlickButton_onTap;
		_flickButton.events.onFlick += FlickButton_onFlick;
		_flickButton.events.onRelease += FlickButton_onRelease;
	}

	void FlickButton_onTap ()
	{
		InvokeAction(MUActSlot.Center);
	}
	void FlickButton_onRelease ()
	{
		InvokeRelease(_slot);
	}
	/// <summary>
	/// Up wins over sideways: (0.7, 0.7) gives Up. Downward or weak flicks trigger nothing.
	/// </summary>
	void FlickButton_onFlick (Vector2 obj)
	{
		if(obj.y > +0.5f) {
			InvokeAction(MUActSlot.Up);
		}
		else if(obj.x > +0.5f) {
			InvokeAction(MUActSlot.Right);
		}
		else if(obj.x < -0.5f) {
			InvokeAction(MUActSlot.Left);
		}
	}

	/// <summary>
	/// Records the slot before raising onAction, so a release during a handler still reports this
	/// slot.
	/// </summary>
	public void InvokeAction(MUActSlot position)
	{
		_slot = position;
		Highlight(position, true);
		if(onAction != null) {
			onAction(position);
		}
		UUUpdate uc = null;
		UUUpdate.Stop(ref _mainUC);
		switch(position) {
		case MUActSlot.Center:
			// Center gives a scale bounce; Left, Right and Up nudge the button by 50 units in that
			// direction.
			uc = UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.2f, -0.3f, d => _flickButton.transform.SetLocalScaleXY(1 + d)), null);
			break;
		case MUActSlot.Left:
			uc = UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.2f, -50, d => _flickButton.transform.SetLocalPositionX(d)), null);
			break;
		case MUActSlot.Right:
			uc = UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.2f, +50, d => _flickButton.transform.SetLocalPositionX(d)), null);
			break;
		case MUActSlot.Up:
			uc = UUUpdateQueues.New(UUStandardAnimation.GetBounce(0.2f, +50, d => _flickButton.transform.SetLocalPositionY(d)), null);
			break;
		}
		if(uc != null) {
			this.FixedLoop(() => uc.Update(Time.deltaTime));
			_mainUC = uc;
		}
	}
	public void InvokeRelease(MUActSlot position)
	{
		if(onRelease != null) {
			onRelease(position);
		}
		Highlight(position, false);
		// Clears the slot, so a later release without an action reports Unknown.
		_slot = MUActSlot.Unknown;
	}

	protected void SetFx(ImageFx fx, bool enable, float oneTime = -1)
	{
		if(enable) {
			fx.Play(this, oneTime);
		}
		else {
			fx.Stop();
		}
	}
	protected void PlayParticles()
	{
		foreach(var s in _particleSystems) {
			s.Play();
		}
	}
	protected virtual void Highlight(MUActSlot slot, bool enable)
	{
		if(enable) {
			PlayParticles();
		}
		if(slot == MUActSlot.Center) {
			// A oneTime of 0 makes the center effect a single flash rather than a held loop.
			SetFx(_centerFx, enable, 0);
		}
	}
	#endregion

	#region Internal Methods

	#endregion
}
