/*
 * Name entry content: editName reads and writes the input field text, and OnValueChanged forwards
 * a text change to onTextChanged subscribers, doing nothing when there are none.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCEditUserName : MUDialogContent
{
	[SerializeField]
	InputField _nameInput = null;

	public event System.Action onTextChanged;

	public static MUDCEditUserName GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCEditUserName>("Dialog/MUDCEditUserName");
	}

	public string editName {
		set {
			_nameInput.text = value;
		} get {
			return _nameInput.text;
		}
	}

	public void OnValueChanged()
	{
		if (onTextChanged != null)
		{
			onTextChanged();
		}
	}

}
