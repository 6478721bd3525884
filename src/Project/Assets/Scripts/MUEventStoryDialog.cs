/// <summary>
/// Builds the story-unlock dialog by instantiating its content, filling it from the setup data
/// before display, and then passing it to a content dialog with the title, button labels, callbacks
/// and completion action.
/// </summary>
public class MUEventStoryDialog : MUDialogs
{
    //ストーリー解放ダイアログ
    public static void ShowEventStoryUnlockDialog(
        MUEventStoryManager.DialogSetUpData setUpData,
        string title,
        string oktext = null,
        string canceltext = null,
        System.Action okAction = null,
        System.Action cancelAction = null,
        System.Action completion = null)
    {
        MUDCEventStoryUnlock content = MUDCEventStoryUnlock.GetContent();

        content.SetContent(setUpData);

        MUContentDialog.GetContentDialog(
           false, true, null).ShowWithButton(
           title, content, okAction, oktext, cancelAction, canceltext, completion);
    }
}
