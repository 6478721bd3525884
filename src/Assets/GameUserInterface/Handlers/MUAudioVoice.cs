/*
 * Voice sound type: it gets its own mute and volume settings through MUAudio, and this method
 * loads clips from voice/ instead of sound/.
 */
using System.Collections.Generic;
using UnityEngine;

// ボイス
public class MUAudioVoice : MUAudio<MUAudioVoice> {
	// ボイス (voice/<name>) を読むリクエストを加える
	public new static void AddResourceRequests(List<UUResources.IRequest> requests, string name, UUResources.OnCompletion<AudioClip> completion) {
		requests.Add(new UUResources.Request<AudioClip>("voice/" + name, completion));
	}
}
