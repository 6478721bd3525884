using UnityEngine;

public enum TouchInfo {
	None = -1,
	Began = 0, // 指が画面に触れた。
	Moved, // 指が画面に触れたまま移動。
	Stationary, // 指は画面に触れているが、ここ数フレーム移動無し。
	Ended, // 指が画面から離れた。
	Canceled, // システムが touch を取り消した。例：画面から移動して iOS の UI と切り替えた時など。
}
