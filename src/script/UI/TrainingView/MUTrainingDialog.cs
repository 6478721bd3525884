/*
 * Static helpers that open the training screen's dialogs. Three of them fetch a content object
 * with GetContent, fill it through SetContent, then pass it to ShowWithButton on the dialog from
 * MUContentDialog.GetContentDialog(false, true, null), along with the title, button labels and
 * callbacks. The two notice helpers instead hand every argument to
 * MUTrainingNoticeDialogContent.Show. Button labels and actions default to null, so callers supply
 * only what they need.
 */
using System;

public class MUTrainingDialog : MUDialogs
{
	public static void ShowUnlockStoryDialog(string title, string centertext, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null, Action completion = null)
	{
		// SetContent runs before ShowWithButton, so the story text is already on the content when
		// the dialog receives it.
		MUTrainingUnlockStoryDC content = MUTrainingUnlockStoryDC.GetContent();
		content.SetContent(centertext);
		// ShowWithButton puts each action before its label (okAction, oktext, cancelAction,
		// canceltext), while this method's own signature lists the labels first, so keep the order
		// when editing.
		MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(title, content, okAction, oktext, cancelAction, canceltext, completion);
	}

	/// <summary>
	/// Has the same body as ShowTrainingNoticeDialog: both forward all arguments, in the same
	/// order, to MUTrainingNoticeDialogContent.Show.
	/// </summary>
	public static void ShowSpecialTrainingNoticeDialog(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string title, string actorname, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null, Action completion = null)
	{
		MUTrainingNoticeDialogContent.Show(info, title, actorname, oktext, canceltext, okAction, cancelAction, completion);
	}

	public static void ShowTrainingNoticeDialog(MUTrainingJWData.MUTrainingTrainingListItemViewInfo info, string title, string actorname, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null, Action completion = null)
	{
		MUTrainingNoticeDialogContent.Show(info, title, actorname, oktext, canceltext, okAction, cancelAction, completion);
	}

	public static void ShowTrainingFinishDialog(MUTrainingJWData.TrainingExeResponceData data, MUTrainingJWData.TrainingDetailData selecttraining, MUActorData exeactordata, string title, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null, Action completion = null)
	{
		MUTrainingFinishDialogContent content = MUTrainingFinishDialogContent.GetContent();
		// The finish content gets three things in one call: the execution response, the chosen
		// training and the actor data.
		content.SetContent(data, selecttraining, exeactordata);
		MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(title, content, okAction, oktext, cancelAction, canceltext, completion);
	}

	public static void ShowTrainingStatusUpDialog(MUTrainingJWData.TrainingExeResponceData data, string title, string actorname, string oktext = null, string canceltext = null, Action okAction = null, Action cancelAction = null, Action completion = null)
	{
		MUTrainingStatusUpDialogContent content = MUTrainingStatusUpDialogContent.GetContent();
		content.SetContent(data, actorname);
		MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(string.Empty, content, okAction, oktext, cancelAction, canceltext, completion);
	}
}
