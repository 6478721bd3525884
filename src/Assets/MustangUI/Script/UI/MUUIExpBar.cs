/*
 * Fills to exp / nextExp clamped to 0..1, so 30 of 120 is 0.25; a nextExp of 0 or less gives 0.
 */
using UnityEngine;
using UnityEngine.UI;

// 経験値バー. 次のレベルまでの経験値に対する割合で伸びる.
public class MUUIExpBar : MonoBehaviour {
	[SerializeField]
	Image _bar;

	public void SetExp(int exp, int nextExp) {
		_bar.fillAmount = nextExp > 0 ? Mathf.Clamp01((float)exp / nextExp) : 0f;
	}
}
