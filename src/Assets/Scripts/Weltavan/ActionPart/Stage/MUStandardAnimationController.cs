/*
 * Plays one standard animation at a time, driven by whoever calls its update. Starting an
 * animation stops the running queue and replaces it. OnUpdate returns false when no queue is set,
 * and otherwise what the queue's Update returns. Stopping the controller stops the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// よく使うアニメーション (UUStandardAnimation) を一つ再生する. Update(deltaTime) を呼ぶ側が進める.
/// </summary>
public class MUStandardAnimationController : UUUpdate {
	UUUpdateQueues _queues;

	public MUStandardAnimationController() : base(null) {
	}

	// 0 から amplitude まで振れて 0 に戻る.
	public void PlayBounce(float duration, float amplitude, Action<float> update) {
		Play(UUStandardAnimation.GetBounce(duration, amplitude, update));
	}

	// from から to を行き過ぎてから to に戻る.
	public void PlayBounce(float duration, float from, float to, Action<float> update) {
		// The scalar travels in the x component of a Vector3, and only x is passed to update.
		Play(UUStandardAnimation.GetBounce(duration, new Vector3(from, 0, 0), new Vector3(to, 0, 0), (Vector3 v) => update(v.x)));
	}

	void Play(List<UUUpdate> updates) {
		UUUpdate.Stop(_queues);
		_queues = UUUpdateQueues.New(updates);
	}

	protected override bool OnUpdate(float deltaTime) {
		return _queues != null && _queues.Update(deltaTime);
	}

	protected override void OnStop() {
		UUUpdate.Stop(ref _queues);
	}
}
