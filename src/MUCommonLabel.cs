/*
 * Sizes a frame-backed label: the mask is kept two units smaller than the frame on each axis and
 * the image matches the frame exactly.
 */
using UnityEngine;

public class MUCommonLabel : MonoBehaviour
{
	[SerializeField]
	private RectTransform _frm = null;
	[SerializeField]
	private RectTransform _mask = null;
	[SerializeField]
	private RectTransform _image = null;



	private void Start ()
	{
		Refresh (_frm.sizeDelta);
	}

	/// <summary>
	/// サイズを縁あり文字に合わせてリアルタイム調整
	/// </summary>
	private void Refresh (Vector2 size)
	{
		// Example: a 100 by 40 frame gives a 98 by 38 mask.
		_mask.sizeDelta = new Vector2 (_frm.sizeDelta.x - 2f, _frm.sizeDelta.y-2f);
		_image.sizeDelta = _frm.sizeDelta;
	}

	public void SetSize (Vector2 size)
	{
		Refresh (size);
	}
}
