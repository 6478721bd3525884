/*
 * Lines up active children right to left. It starts at the rect's right edge minus _padding,
 * subtracts each child's sizeDelta.x before setting its local x, then subtracts _spacing. Example:
 * xMax 100, padding 10, widths 20 and 20, spacing 5 gives x = 70, then 45. Inactive children and
 * those without a RectTransform take no space.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UUHorizontalLineupGroup : MonoBehaviour {
	[SerializeField]	private	float _padding;
	[SerializeField]	private	float _spacing;
	[SerializeField]	private	TextAnchor	childAlignment;

	public void UpdateLayout() {
		RectTransform rt			= this.GetComponent< RectTransform >();
		float x		= rt.rect.xMax - _padding;
		for (int i = 0; i < this.transform.childCount; i ++) {
			Transform child1		= this.transform.GetChild(i);
			if (child1.gameObject.activeSelf) {
				RectTransform child	= child1.GetComponent< RectTransform >();
				if (child != null) {
					x					-= child.sizeDelta.x;
					child.SetLocalPositionX(x);
					x					-= _spacing;
				}
			}
		}
	}
}
