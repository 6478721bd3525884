/*
 * Prepares the intensive-mission scene in SetupScene. Loading the contents prefab runs alongside a
 * server request, which is made only when no SetupData is passed in. A polling loop waits until
 * both the contents and the setup data exist. It then lets the contents add their own resource
 * requests, loads them as a group and calls completion. StartScene then starts the contents.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UU;

public class MUIntensiveMissionScene : MUScene {
	public class SetupData {
		public readonly MUIntensiveMissionData data;
		public readonly Action onExit;

		public SetupData(MUIntensiveMissionData data, Action onExit) {
			this.data = data;
			this.onExit = onExit;
		}
	}

	[SerializeField]
	private Transform _contentsRoot = null;

	[SerializeField]
	private MUIntensiveMissionContents _contents = null;

	SetupData _setupData = null;

	public override void SetupScene(object data, Action<float> progress, Action completion) {
		// The prefab load reports up to 0.5 and the API response adds 0.1, so the combined
		// progress before content resources is at most 0.6.
		float resProgress = 0f;
		float apiProgress = 0f;

		// リソースの読み込み
		new UUResources.Request<GameObject>("ui/ui_intensive_mission_contents",
			result => {
				_contents = _contentsRoot.AddChild<MUIntensiveMissionContents>(result.asset);
			}, pv => {
				resProgress = pv * 0.5f;
			}).Load(UUResources.LoadMode.Both);

		// データの作成
		if (data == null) {
            // Without setup data, the data comes from the server, and the exit callback re-enters
            // this same scene.
            MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Mission.Intensive((api, responseData) => {
                _setupData = new MUIntensiveMissionScene.SetupData(
                    JWData.Create<MUIntensiveMissionData>(responseData.data, null),
                    () => {
                        MUGameManager.instance.ChangeScene(MUSceneID.IntensiveMission, null);
                    });
                apiProgress += 0.1f;
			}));
		}
		else {
			_setupData = data as SetupData;
		}

		// Returning false ends the loop right after handing off, so LoadContentsResources runs
		// only once; true keeps polling each frame.
		this.Loop(() => {
            progress(apiProgress + resProgress);
            
            if (_contents != null && _setupData != null) {
				LoadContentsResources(apiProgress + resProgress, progress, completion);

				return false;
			}

			return true;
		}, true);
	}

	private void EndScene() {
		_setupData.onExit();
	}

	void LoadContentsResources(float progressValue, Action<float> progress, Action completion)
	{
		var requests = new List<UUResources.IRequest>();
		_contents.gameObject.SetActive(true);
		// The contents push their resource requests into the list and receive EndScene as their
		// exit hook, which runs the setup's onExit.
		_contents.InitContents(_setupData.data, requests, EndScene);
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => {
			completion();
		}, pv => {
			// Maps the remaining range onto 1. For example, a start of 0.6 with group progress 0.5
			// reports 0.8.
			progress(Mathf.Lerp(progressValue, 1f, pv));
		});
	}

	public override void StartScene() {
		base.StartScene();

		_contents.StartContents();
	}
}
