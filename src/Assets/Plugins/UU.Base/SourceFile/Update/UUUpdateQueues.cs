/*
 * Runs a copy of the given list one update at a time. _index marks the current one, so adding to
 * or removing from the caller's list later has no effect. Stopping stops only the unfinished
 * updates.
 */
using System;
using System.Collections.Generic;

// 順番に動かす. 前のものが終わったフレームのうちに次を始める. 最後のものが終わったら終わる.
public class UUUpdateQueues : UUUpdate {
	private List<UUUpdate>	_updates;
	private int				_index;

	private UUUpdateQueues(List<UUUpdate> updates, Action<bool> finished) : base(finished) {
		_updates = updates != null ? new List<UUUpdate>(updates) : new List<UUUpdate>();
	}

	public static UUUpdateQueues New(List<UUUpdate> updates, Action<bool> finished = null) {
		return new UUUpdateQueues(updates, finished);
	}

	protected override bool OnUpdate(float deltaTime) {
		while (_index < _updates.Count) {
			UUUpdate u = _updates[_index];
			if (u != null && u.Update(deltaTime)) {
				return true;
			}
			_index ++;
			// Time is not carried over: later steps in the same frame get 0, so instant steps
			// chain within one frame, and null entries are skipped.
			deltaTime = 0;
		}
		return false;
	}

	protected override void OnStop() {
		for (int i = _index; i < _updates.Count; i ++) {
			Stop(_updates[i]);
		}
		_index = _updates.Count;
	}
}
