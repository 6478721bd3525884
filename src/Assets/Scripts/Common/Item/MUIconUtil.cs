/*
 * Formats costume icon names and resource paths from an appearance ID; 42 yields "chi000000042"
 * and "icon/chi000000042".
 */
using UnityEngine;
public static class MUIconUtil
{
    /// <summary>外見のアイコンのパスを取得</summary>
    /// <param name="appearanceId">外見ID</param>
    /// <returns>外見アイコンのパス</returns>
    private static string GetCostumeIconPath(ulong appearanceId)
        {
            // D9 sets only a minimum width, so IDs longer than nine digits print in full.
            return string.Format("icon/chi{0:D9}", appearanceId);
        }

    /// <summary>外見アイコンの名前を取得</summary>
    /// <param name="appearanceId">外見ID</param>
    /// <returns>外見アイコンの名前</returns>
    private static string GetCostumeIconName(ulong appearanceId)
    {
        return string.Format("chi{0:D9}", appearanceId);
    }
}
