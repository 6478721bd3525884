/*
 * Base for the item views of a list. The list hands each view its position and an Info through
 * SetStatus, which stores them and then calls UpdateStatus to refresh what is shown. Subclasses
 * carry extra fields in Info subclasses and override UpdateStatus to show them. The list takes
 * clicks through itemButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MUUIListViewのアイテムViewの基底です。
/// 表示する情報はInfoを継承して作り、UpdateStatusで表示に反映します。
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MUUIListItemView : MonoBehaviour
{
	/// <summary>
	/// アイテムに表示する情報
	/// </summary>
	[Serializable]
	public class Info : UU.JWData
	{
		[SerializeField]
		protected string _text;

		public Info()
		{
		}

		public Info(string text)
		{
			_text = text;
		}

		public string text {
			get { return _text; }
			set { _text = value; }
		}
	}

	[SerializeField]
	protected MUUIButton _button = null;

	[SerializeField]
	protected Text _label = null;

	/// <summary>
	/// Stays -1 until SetStatus is first called.
	/// </summary>
	private int _index = -1;
	private Info _info;
	private bool _selected;

	public Info info {
		get { return _info; }
	}

	public int index {
		get { return _index; }
	}

	public bool selected {
		get { return _selected; }
	}

	// リストがクリックを受け取るボタン
	internal MUUIButton itemButton {
		get { return _button; }
	}

	public void SetStatus(int index, Info info)
	{
		SetStatus(index, info, false);
	}

	public void SetStatus(int index, Info info, bool selected)
	{
		_index = index;
		_info = info;
		_selected = selected;
		UpdateStatus();
	}

	/// <summary>
	/// infoを表示に反映します。
	/// </summary>
	public virtual void UpdateStatus()
	{
		if (_label != null) {
			// With no info the label is cleared, so a reused view shows no old text.
			_label.text = _info != null ? _info.text : string.Empty;
		}
	}
}
