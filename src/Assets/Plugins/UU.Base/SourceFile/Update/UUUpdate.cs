using System;

// フレーム毎に Update(deltaTime) を呼ばれる処理. Update が true を返す間は続く.
// 終わったとき (true) または Stop されたとき (false) に一度だけ finished を呼ぶ.
public abstract class UUUpdate {
	private Action<bool>	_finished;
	private bool			_isEnd;

	protected UUUpdate(Action<bool> finished) {
		_finished = finished;
	}

	protected void SetFinished(Action<bool> finished) {
		_finished = finished;
		_isEnd = false;
	}

	// 続けるなら true.
	public bool Update(float deltaTime) {
		if (_isEnd) {
			return false;
		}
		bool running = OnUpdate(deltaTime);
		if (_isEnd) {
			return false;	// 処理中に Stop された.
		}
		if (!running) {
			_isEnd = true;
			Invoke(true);
		}
		return running;
	}

	protected abstract bool OnUpdate(float deltaTime);

	// Stop されたときに呼ばれる.
	protected virtual void OnStop() { }

	private void Invoke(bool finished) {
		Action<bool> callback = _finished;
		_finished = null;
		if (callback != null) {
			callback(finished);
		}
	}

	public static void Stop(UUUpdate update) {
		if (update == null || update._isEnd) {
			return;
		}
		update._isEnd = true;
		update.OnStop();
		update.Invoke(false);
	}

	public static void Stop<T>(ref T update) where T : UUUpdate {
		T u = update;
		update = null;
		Stop(u);
	}
}
