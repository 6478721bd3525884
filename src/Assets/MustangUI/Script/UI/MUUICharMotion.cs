/*
 * Makes a character wobble: each frame it offsets localPosition from the stored position and sets
 * matching Euler angles, both from sines of per-axis phases.
 */
using UnityEngine;

public class MUUICharMotion : MUUIChar {
	Vector3 _frequency = Vector3.zero;
	Vector3 _amplitude = Vector3.zero;
	bool _randomized = false;
	Vector3 _angle = Vector3.zero;
	Vector3 _position = Vector3.zero;

	public Vector3 position {
		get {
			return _position;
		}
		set {
			_position = value;
		}
	}

	void Update() {
		if (!_randomized) {
			// Drawn once on the first Update, each axis gets a frequency and amplitude from 1 to
			// 2, so the amplitudes become 5 to 10 after scaling.
			_frequency = new Vector3(Random.value + 1.0f, Random.value + 1.0f, Random.value + 1.0f);
			_amplitude = new Vector3(Random.value + 1.0f, Random.value + 1.0f, Random.value + 1.0f);
			_randomized = true;
		}
		var look = Time.deltaTime * 20.0f;
		var amp = _amplitude * 5.0f;
		_angle += _frequency * look;

		transform.localPosition = _position + new Vector3(amp.x * Mathf.Sin(_angle.x), amp.y * Mathf.Sin(_angle.y), amp.z * Mathf.Sin(_angle.z));
		transform.localEulerAngles = new Vector3(amp.x * Mathf.Sin(_angle.x), amp.y * Mathf.Sin(_angle.y), amp.z * Mathf.Sin(_angle.z));
	}
}
