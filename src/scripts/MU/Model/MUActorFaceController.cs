/*
 * Drives an actor's eye and mouth as a held expression plus a timed one-shot that overrides it.
 * Play and Stop record the held expression in _playInfo, while PlayOneShot shows its own
 * expression at once and restores the held one when its wait finishes. Stop writes to the actor
 * only while no one-shot is pending.
 */
using UnityEngine;

public class MUActorFaceController
{
	private MUActor _actor = null;

	private struct PlayInfo
	{
		public MUActor.EyeType eye;
		public MUActor.MouthType mouth;
	}
	private struct PlayOneShotInfo
	{
		public MUActor.EyeType eye;
		public MUActor.MouthType mouth;
		public UUUpdate update;
	}
	private PlayOneShotInfo _playOneShotInfo;
	private PlayInfo _playInfo;

	public MUActorFaceController(MUActor actor)
	{
		_actor = actor;
	}
	public void PlayOneShot(MonoBehaviour behaviour, MUActor.EyeType eye, MUActor.MouthType mouth, float duration = 1.0f)
	{
		// An earlier one-shot is stopped first, so only one wait drives the face at a time.
		UUUpdate.Stop(_playOneShotInfo.update);
		_playOneShotInfo.eye = eye;
		_playOneShotInfo.mouth = mouth;
		_actor.eye = eye;
		_actor.mouth = mouth;
		_playOneShotInfo.update = UUUpdateWait.New(duration,
			delegate(bool finished)
				{
					_playOneShotInfo.update = null;
					// When finished is false the face is left as the one-shot set it and the held
					// expression is not restored.
					if (finished)
					{
						_actor.eye = _playInfo.eye;
						_actor.mouth = _playInfo.mouth;
					}
				});

		UUExtEventDelegator.FixedLoop(behaviour, _playOneShotInfo.update, _actor.timeObject, true);
	}

	private bool isPlaying { get { return _playInfo.eye != MUActor.EyeType.Normal && _playInfo.mouth != MUActor.MouthType.Normal; } }

	public void CancelOneShot()
	{
		UUUpdate.Stop(ref _playOneShotInfo.update);
	}
	public void Play(MUActor.EyeType eye, MUActor.MouthType mouth)
	{
		_playInfo.eye = eye;
		_playInfo.mouth = mouth;
		_actor.eye = eye;
		_actor.mouth = mouth;
	}
	public void Stop()
	{
		_playInfo.eye = MUActor.EyeType.Normal;
		_playInfo.mouth = MUActor.MouthType.Normal;
		if (_playOneShotInfo.update == null)
		{
			_actor.eye = _playInfo.eye;
			_actor.mouth = _playInfo.mouth;
		}
	}

}
