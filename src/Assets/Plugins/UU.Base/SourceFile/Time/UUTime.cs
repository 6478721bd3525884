using System;
using UnityEngine;

// 時間の進み方. standard は Time.deltaTime (Time.timeScale を含む) で進む.
// enabled が false の間は deltaTime が 0 になる (一時停止).
public class UUTime {
	private static readonly UUTime s_standard = new UUTime();

	private bool _enabled = true;

	// enabled が変わったときに呼ばれる.
	public event Action<UUTime> onChangedEnabled;

	public static UUTime standard {
		get { return s_standard; }
	}

	public bool enabled {
		get { return _enabled; }
		set {
			if (_enabled != value) {
				_enabled = value;
				if (onChangedEnabled != null) {
					onChangedEnabled(this);
				}
			}
		}
	}

	public virtual float deltaTime {
		get { return _enabled ? Time.deltaTime : 0; }
	}
}
