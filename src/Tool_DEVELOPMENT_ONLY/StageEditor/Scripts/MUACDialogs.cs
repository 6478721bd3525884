/*
 * Static helper that shows the pause menu as a detailed confirmation dialog, with a sized pause
 * title and the stage and music names on two lines as its body.
 */
using UnityEngine;

public class MUACDialogs
{
    public MUACDialogs()
    {
    }

    public static void ShowPauseMenu(string stageName, string musicName, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
    {
        // The retire label is passed only when a cancelAction is given; otherwise null goes in as
        // that button's label.
        MUDialogs.ShowDetailedConfirmation("<size=60>ポーズ</size>", "<size=48>" + stageName + "\n" + musicName + "</size>",
            okAction, "ゲームを続ける", cancelAction, cancelAction != null ? "リタイア" : null, completion);
    }
}
