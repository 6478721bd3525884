/*
 * Shows the profile comment editing dialog: the content is built and filled first, then OK passes
 * the comment field's text to okAction, while cancelAction and completion go straight to the
 * dialog.
 */
using System;
public class MUProfileDialogs : MUDialogs
{
	public static void ShowComment(Action<string> okAction = null, Action cancelAction = null, Action completion = null)
	{		
		var contentDialog = MUProfileEditCommentDialogContent.GetContent();	
		contentDialog.SetContent ();
		
		System.Action okTouchedAction = () =>{
			okAction(contentDialog.comment.text);
		};
		var dialog = MUContentDialog.GetContentDialog();	
		dialog.ShowWithButton(
			"自己紹介編集",
			contentDialog,
			okTouchedAction,		"変更する", 
			cancelAction,			"いいえ",
			completion
		);
	}
}
