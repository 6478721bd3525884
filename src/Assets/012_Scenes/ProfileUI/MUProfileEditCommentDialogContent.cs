/*
 * Dialog body for editing the profile comment. A static factory creates it from a dialog resource,
 * and callers read the typed text through the exposed input field.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUProfileEditCommentDialogContent : MUDialogContent
{
	//---------------------------------------------------------------------------------------------
	//アタッチ物
	//---------------------------------------------------------------------------------------------
	[SerializeField] InputField _comment;
	public InputField comment{
		get{
			return _comment;
		}
	}
	//---------------------------------------------------------------------------------------------
	//生成と破棄
	//---------------------------------------------------------------------------------------------
	public static MUProfileEditCommentDialogContent GetContent()
	{
		// The type argument picks which component is fetched from the object created from this
		// resource path.
		return InstantiateAndGetComponent<MUProfileEditCommentDialogContent>("Dialog/MUProfileEditCommentDialogContent");
	}

	public void SetContent()
	{

	}
}
