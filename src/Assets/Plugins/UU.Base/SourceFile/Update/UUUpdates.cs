/*
 * Runs a copy of the given list side by side, updating each live entry every frame with the same
 * deltaTime. A finished entry's slot is set to null. The whole ends once no entry is still
 * running. Stopping swaps in an empty list and stops each old entry.
 */
using System;
using System.Collections.Generic;

// 並列に動かす. すべて終わったら終わる.
public class UUUpdates : UUUpdate {
	private List<UUUpdate> _updates = new List<UUUpdate>();

	public UUUpdates() : base(null) {
	}

	public static UUUpdates New(List<UUUpdate> updates, Action<bool> finished = null) {
		UUUpdates u = new UUUpdates();
		u.Play(updates, finished);
		return u;
	}

	public void Play(List<UUUpdate> updates, Action<bool> finished) {
		_updates = updates != null ? new List<UUUpdate>(updates) : new List<UUUpdate>();
		// SetFinished also clears the ended flag, so Play can restart a finished instance with a
		// new list.
		SetFinished(finished);
	}

	protected override bool OnUpdate(float deltaTime) {
		bool running = false;
		for (int i = 0; i < _updates.Count; i ++) {
			UUUpdate u = _updates[i];
			if (u == null) {
				continue;
			}
			if (u.Update(deltaTime)) {
				running = true;
			} else {
				// Nulling instead of removing keeps the indices stable during the loop, and later
				// frames skip the entry.
				_updates[i] = null;
			}
		}
		return running;
	}

	protected override void OnStop() {
		List<UUUpdate> updates = _updates;
		_updates = new List<UUUpdate>();
		foreach (UUUpdate u in updates) {
			Stop(u);
		}
	}
}
