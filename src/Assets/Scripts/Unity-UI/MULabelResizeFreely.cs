using UnityEngine;
using UnityEngine.UI;

//	@details <a href="https://www.google.com/search?q=unity+vertaxhelper">unity vertaxhelper</a>
[ExecuteInEditMode]
/// \ingroup UIDebug
public class MULabelResizeFreely : Text
{

	///	@brief ラベルの変更に応じて、リサイズ可能なコンポーネント
	[System.Serializable]
	public class AdjustLayout
	{
		///	@brief	対象の RectTransform
		public RectTransform target;

		///	@brief	横幅を変更するか否か
		public bool adjustSizeX;
		///	@brief	縦幅を変更するか否か
		public bool adjustSizeY;

		///	@brief Min の値
		public Vector2 sizeMin;

		///	@brief Offset の値
		public Vector2 sizeOffset;

		///	@brief	サイズの変更
		///	@param[in]	size	変更するサイズ
		public void SetSize (Vector2 size)
		{	
			size += sizeOffset;

			if (size.x < sizeMin.x) {
				size.x = sizeMin.x;
			}
			if (size.y < sizeMin.y) {
				size.y = sizeMin.y;
			}

			if (adjustSizeX && adjustSizeY) {
				target.sizeDelta = size;
			} else if (adjustSizeX) {
				target.SetWidth (size.x);
			} else if (adjustSizeY) {
				target.SetHeight (size.y);
			}
		}
	}

	///	@brief	コンテンツに応じて、サイズの変更を行うかどうか
	[SerializeField]
	private AdjustLayout _adjustLayout;

	///	@brief	ラベルが入力されたら呼ばれる
	///	@param[in]	value	文言
	public override string text {
		get{ return base.text; }

		//edit text
		set { 
			base.text = value;

			UpdateLayout (); 
		}
	}

	///	@brief	コンテンツに応じて、サイズの変更を行うかどうか
	public AdjustLayout adjustLayout {
		get{ return _adjustLayout; }
	}

	///	@brief	text-to-content alignment
	protected override void Awake ()
	{
		base.Awake ();

		UpdateLayout ();
	}

	//execute complete set "text"
	public override void LayoutComplete ()
	{
		UpdateLayout ();

		base.LayoutComplete ();
	}


	///	@brief	レイアウトが完了したときに呼ばれる
	public override void GraphicUpdateComplete ()
	{
		UpdateLayout ();

		base.GraphicUpdateComplete ();
	}

	///	@brief	アップデート
	public void UpdateLayout ()
	{
		Vector2 size = new Vector2 (this.preferredWidth, this.preferredHeight);

		if (!rectTransform.sizeDelta.Equals (size)) {
			rectTransform.sizeDelta = size;
			if (_adjustLayout != null) {
				_adjustLayout.SetSize (size);
			}
		}
	}
}
