/*
 * Holds sound settings per type T, shared by every handler of that type: a mute flag and a config
 * volume stored in MUConfigParam, plus a base coefficient that is not stored there. Each setter
 * raises a static event, and the handler's overridden events subscribe to it. The volume passed
 * along is ConfigVolume * BaseVolumeCoef, e.g. 0.8 * 0.5 = 0.4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 種類 (T) ごとに消音・設定音量・基本音量係数を持つ音. 変わると鳴っている AudioSource にも掛かる.
// 音量は volume * ConfigVolume * BaseVolumeCoef. 消音と設定音量は Apply で保存する.
public class MUAudio<T> : UUAudioHandler where T : MUAudio<T> {
	/// <summary>
	/// Keys are built from the type name, e.g. "MUAudioVoiceMute" for MUAudioVoice, so each sound
	/// type saves separately; mute defaults to 0 (off) and volume to 1.
	/// </summary>
	static readonly MUConfigParam.IntValue s_mute = new MUConfigParam.IntValue(typeof(T).Name + "Mute", 0);
	static readonly MUConfigParam.FloatValue s_configVolume = new MUConfigParam.FloatValue(typeof(T).Name + "Volume", 1);
	static float s_baseVolumeCoef = 1;
	static event Action<bool> s_onChangedMute;
	static event Action<float> s_onChangedBaseVolume;

	public static bool Mute {
		get { return s_mute.value != 0; }
		set {
			s_mute.value = value ? 1 : 0;
			if (s_onChangedMute != null) {
				s_onChangedMute(value);
			}
		}
	}

	public static float ConfigVolume {
		get { return s_configVolume.value; }
		set {
			s_configVolume.value = value;
			NotifyChangedBaseVolume();
		}
	}

	public static float BaseVolumeCoef {
		get { return s_baseVolumeCoef; }
		set {
			s_baseVolumeCoef = value;
			NotifyChangedBaseVolume();
		}
	}

	// 消音と設定音量を保存する
	public static void Apply() {
		s_mute.Apply();
		s_configVolume.Apply();
	}

	// 音 (sound/<name>) を読むリクエストを加える
	public static void AddResourceRequests(List<UUResources.IRequest> requests, string name, UUResources.OnCompletion<AudioClip> completion) {
		requests.Add(new UUResources.Request<AudioClip>("sound/" + name, completion));
	}

	static void NotifyChangedBaseVolume() {
		if (s_onChangedBaseVolume != null) {
			s_onChangedBaseVolume(ConfigVolume * BaseVolumeCoef);
		}
	}

	protected override event Action<bool> onChangedMute {
		add		{ s_onChangedMute += value; }
		remove	{ s_onChangedMute -= value; }
	}

	protected override event Action<float> onChangedBaseVolume {
		add		{ s_onChangedBaseVolume += value; }
		remove	{ s_onChangedBaseVolume -= value; }
	}

	protected override bool mute {
		get { return Mute; }
	}

	protected override float baseVolume {
		get { return ConfigVolume * BaseVolumeCoef; }
	}
}
