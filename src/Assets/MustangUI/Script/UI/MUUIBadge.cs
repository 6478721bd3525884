/*
 * Shows a count and deactivates itself for counts of zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

// 件数バッジ. 0 件なら隠す.
public class MUUIBadge : MonoBehaviour {
	[SerializeField]
	Text _text;

	public int number {
		set {
			_text.text = value.ToString();
			gameObject.SetActive(value > 0);
		}
	}
}
