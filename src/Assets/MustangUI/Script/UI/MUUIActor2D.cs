/*
 * Loads a Spine prefab from actor2d/<resourceId> into a container through resource requests the
 * caller collects, and shows lines in a balloon while playing the voice. Set resourceId and
 * voicePlayData before AddResourcesRequests, because the requests are built from them. OnDisable
 * hands the balloon timer to UUUpdate.Stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

// 2D の立ち絵 (actor2d/ の Spine) と, 吹き出しに台詞を出すボイス.
public class MUUIActor2D : MonoBehaviour {
	const float BALLOON_TIME = 3.0f;

	[SerializeField]
	string _resourceId;
	[SerializeField]
	Transform _spineContainer;
	[SerializeField]
	GameObject _balloon;
	[SerializeField]
	Text _message;

	SkeletonGraphic _spine;
	MUVoiceJWData.VoicePlayData.STDataList _voicePlayData;
	UUUpdate _voiceUpdate;

	public string resourceId {
		set {
			_resourceId = value;
		}
	}

	public MUVoiceJWData.VoicePlayData.STDataList voicePlayData {
		set {
			_voicePlayData = value;
		}
	}

	void Awake() {
		_balloon.SetActive(false);
	}

	void OnDisable() {
		UUUpdate.Stop(ref _voiceUpdate);
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests) {
		if (!string.IsNullOrEmpty(_resourceId)) {
			requests.Add(new UUResources.Request<GameObject>("actor2d/" + _resourceId, (UUResources.Result<GameObject> result) => {
				CreateSpine(result.asset);
			}));
		}
		if (_voicePlayData != null) {
			_voicePlayData.AddResourcesRequests(requests);
		}
	}

	void CreateSpine(GameObject prefab) {
		if (prefab == null) {
			return;
		}
		// A new load replaces the previous Spine instance rather than adding a second one.
		if (_spine != null) {
			Destroy(_spine.gameObject);
		}
		_spine = _spineContainer.AddChild<SkeletonGraphic>(prefab);
	}

	// シチュエーションのボイスを 1 つ選んで再生する
	public void PlayVoice(MUVoiceJWData.SituationType type) {
		if (_voicePlayData == null) {
			return;
		}
		var vs = _voicePlayData.GetPlayVSDataForSituationType(type);
		if (vs != null) {
			PlayVoice(vs.message, vs.clip);
		}
	}

	// 台詞を吹き出しに出してボイスを再生する. ボイスが終わったら (短くても BALLOON_TIME 後に) 吹き出しを消す
	public void PlayVoice(string message, AudioClip clip) {
		// Stopping the previous timer first keeps an older line's timer from hiding this new
		// balloon early.
		UUUpdate.Stop(ref _voiceUpdate);
		_message.text = message;
		_balloon.SetActive(true);
		// Example: a 5 s clip keeps the balloon 5 s, while a 1 s clip or no clip keeps it 3 s.
		float time = BALLOON_TIME;
		if (clip != null) {
			MUGameManager.instance.PlayVoiceOneShot(clip);
			time = Mathf.Max(time, clip.length);
		}
		_voiceUpdate = UUUpdateWait.New(time, finished => {
			_voiceUpdate = null;
			_balloon.SetActive(false);
		});
		this.Loop(_voiceUpdate);
	}
}
