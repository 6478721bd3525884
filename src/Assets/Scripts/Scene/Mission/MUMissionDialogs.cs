/*
 * Shows the collect-all reward dialog: rewardText fills a reward content view, which is placed in
 * a content dialog whose button runs okAction.
 */
using System;

public class MUMissionDialogs : MUDialogs
{

    public static void ShowMissionAllReward(string rewardText, Action okAction = null, Action cancelAction = null, Action completion = null)
    {

        var content = MUMissionRewardDialogContent.GetContent();
        content.SetContent(rewardText);
        
        MUContentDialog dialog = MUContentDialog.GetContentDialog(false, true, null);
        dialog.ShowWithButton("課題報酬受け取り", content,okAction, "閉じる");

    }
}
