/*
 * Builds a support email from a fixed Japanese template, the device model, the OS string and, if a
 * user ID is set, the player's ID and name. It then percent-encodes the subject and body and opens
 * them as a mailto URL.
 */
using System;
using MUCampaignJWData;

public static class MUContactUs
{
    /// <summary>
    /// お問い合わせメール送信
    /// </summary>
    public static void Show()
    {
        var ownData = MUGameManager.instance.ownUserData;
        string divceModel = UnityEngine.SystemInfo.deviceModel;

        string subject = "レジェンヌお問い合わせ";
        string body =
            "こちらにお問い合わせ内容をご記入下さい。\n" +
            "※メールの着信設定を受信可能な状態にして頂きますよう、お願い致します。\n" +
            "また、ドメイン指定などのメール設定を行なっている場合は、\n" +
            "「@contact.example」が受信できるように指定を解除していただいた上で、\n" +
            "お問い合わせ頂きますよう、お願いいたします。\n" +
            "--------お問い合わせ内容----------\n\n\n" +
            "---------※以下は消さないで下さい---------\n";
        body += "端末名                 : " + divceModel + "\n";
        body += "OS情報                : " + UnityEngine.SystemInfo.operatingSystem + "\n";
        // A user ID of 0 counts as no player data, so a placeholder line replaces the ID and name.
        if (ownData.userId == 0)
        {
            body += "プレイヤー情報なし";
        }
        else
        {
            body += "プレイヤーID       : " + ownData.userId + "\n";
            body += "プレイヤーネーム: " + ownData.name;
        }

        // Escaping is needed because the body has newlines, Japanese text and colons that would
        // break the mailto query string.
        body = Uri.EscapeDataString(body);
        subject = Uri.EscapeDataString(subject);

        UnityEngine.Application.OpenURL("mailto:support@contact.example?subject=" + subject + "&body=" + body);
    }

}
