// Update(dt) で自分で進める時間. 止めている間 (enabled == false) は進まない.
public class UUPrivateTime : UUTime {
	private float _time;
	private float _deltaTime;

	public float time {
		get { return _time; }
	}

	public override float deltaTime {
		get { return _deltaTime; }
	}

	public void Update(float dt) {
		// While disabled the step is zero, so time holds still and deltaTime reads 0.
		_deltaTime = enabled ? dt : 0;
		_time += _deltaTime;
	}
}
