/*
 * Holds a serialized glow color that code can overwrite through the setter.
 */
using UnityEngine;

// 文字のまわりを光らせる効果. color が光の色.
public class MUUICircleGlow : MonoBehaviour {
	[SerializeField]
	Color32 _color;

	public Color32 color {
		set {
			_color = value;
		}
	}
}
