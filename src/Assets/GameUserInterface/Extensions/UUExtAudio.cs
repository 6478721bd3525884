/*
 * Extension methods that add a new UUAudioHandler-derived component of type T to a GameObject,
 * start playback through it and return it. PlayAudioOneCycle and PlayAudio with a clip wrap the
 * caller's completion so the component destroys itself when playback reports completion. The
 * caller's completion runs afterwards. FadeInAudio adds no such wrapper, so its component stays
 * until removed. Overloads without LPT use UULoopHandle, stepping once per frame. Overloads
 * without startTime start at 0.
 */
using System;
using UnityEngine;

public static class UUExtAudio {
	/// <summary>
	/// startFadeOut is overwritten by the handler with a delegate that ends the hold stage; calling
	/// it starts the fade-out.
	/// </summary>
	public static T PlayAudioOneCycle<T, LPT>(this GameObject self, AudioClip clip, float startTime, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime timeObject = null) where T : UUAudioHandler where LPT : UULoopHandle, new () {
		T handle = self.AddComponent<T>();
		handle.PlayOneCycle<LPT>(clip, startTime, fadeInTime, fadeOutTime, ref startFadeOut, loop, delegate(bool finished) {
			// Removes only the handler; the handler's OnDestroy runs Cleanup, which hands its
			// AudioSource to UUExt.SafeDestroy.
			UnityEngine.Object.Destroy(handle);
			if (completion != null) {
				completion(finished);
			}
		}, timeObject);
		return handle;
	}

	public static T PlayAudioOneCycle<T>(this MonoBehaviour self, AudioClip clip, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime timeObject = null) where T : UUAudioHandler {
		return self.gameObject.PlayAudioOneCycle<T, UULoopHandle>(clip, 0, fadeInTime, fadeOutTime, ref startFadeOut, loop, completion, timeObject);
	}

	public static T PlayAudioOneCycle<T>(this GameObject self, AudioClip clip, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime timeObject = null) where T : UUAudioHandler {
		return self.PlayAudioOneCycle<T, UULoopHandle>(clip, 0, fadeInTime, fadeOutTime, ref startFadeOut, loop, completion, timeObject);
	}

	public static T PlayAudioOneCycle<T>(this GameObject self, AudioClip clip, float startTime, float fadeInTime, float fadeOutTime, ref Action startFadeOut, bool loop = true, Action< bool > completion = null, UUTime timeObject = null) where T : UUAudioHandler {
		return self.PlayAudioOneCycle<T, UULoopHandle>(clip, startTime, fadeInTime, fadeOutTime, ref startFadeOut, loop, completion, timeObject);
	}

	public static T PlayAudio<T>(this GameObject self, AudioClip clip, float volume = 1, bool loop = false, float startTime = 0, Action< bool > completion = null) where T : UUAudioHandler {
		T handle = self.AddComponent<T>();
		// The handler's Play only watches non-looping clips for completion, so with loop true this
		// delegate never runs and the component is never destroyed here.
		handle.Play(clip, volume, loop, startTime, delegate(bool finished) {
			Component.Destroy(handle);
			if (completion != null) {
				completion(finished);
			}
		});
		return handle;
	}

	/// <summary>
	/// Loads the clip from Resources by path; when nothing is found no component is added and null
	/// is returned.
	/// </summary>
	public static T PlayAudio<T>(this GameObject self, string path, float volume = 1, bool loop = false, float startTime = 0) where T : UUAudioHandler {
		AudioClip audioClip = Resources.Load< AudioClip >(path);
		if (audioClip != null) {
			return self.PlayAudio<T>(audioClip, volume, loop, startTime);
		}
		return null;
	}

	public static T FadeInAudio<T>(this MonoBehaviour self, AudioClip clip, float fadeTime = 1, bool loop = false, float startTime = 0) where T : UUAudioHandler {
		return self.gameObject.FadeInAudio<T>(clip, fadeTime, loop, startTime);
	}

	public static T FadeInAudio<T>(this GameObject self, AudioClip clip, float fadeTime = 1, bool loop = false, float startTime = 0) where T : UUAudioHandler {
		T handle = self.AddComponent<T>();
		// The clip starts at volume 0 and Fade then raises it to 1 over fadeTime. Because the
		// start and target differ, Fade never returns at once here.
		handle.Play(clip, 0, loop, startTime);
		handle.Fade(1, fadeTime, null);
		return handle;
	}
}
