/*
 * Opens the completion message shown after cheering one followed friend or all of them, each as a
 * titled message with a close button.
 */
using System;

public class MUFriendDialogs : MUDialogs
{
    // 一人を応援したとき
    public static void ShowFollow( int moneyAdd, int followCount )
    {
        // An empty ok callback is passed so that the close label can follow it positionally.
        Show("応援完了", "応援しました。\n" + moneyAdd + "エンヌを獲得しました。\n（応援は1日1回、フォロー中の" + followCount + "人まで）", () => {}, "閉じる");
    }

    // まとめて応援したとき
    public static void ShowFollowAll( int moneyAdd, int followMax, int helloCount )
    {
        Show("応援完了", helloCount + "人を応援しました。\n" + moneyAdd + "エンヌを獲得しました。\n（応援は1日1回、フォロー中の" + followMax + "人まで）", () => {}, "閉じる");
    }
}
