/*
 * Sends a follow request for a user through the shared server API and reacts to the response code
 * in the request's callback. Four known codes each show a one-button dialog whose close action
 * forwards the code to the optional completion callback, while finishApi gets the code directly
 * after the switch.
 */
using System;

public static class MUFriendMg {
    // フォローリクエスト
    // 処理完了後に、引数のデリゲートを呼ぶ
    public static void Follow(int userId, Action<int> finishApi, Action<int> completion = null) {
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Friend.FriendFollow(userId, (api, responce) => {
            // Unlisted codes match no case and show no dialog, so completion is never invoked for
            // them.
            switch (responce.code) {
                case 0:
                {// フォローに成功しました。
                    MUDialogs.Show(
                            "フォローしました",
                            () => { if (completion != null) { completion.Invoke(responce.code); } },
                            "閉じる");
                    break;
                }
                case 11003:
                {// 既にフォロー済です。
                    MUDialogs.Show(
                            "既にフォローしています",
                            () => { if (completion != null) { completion.Invoke(responce.code); } },
                            "閉じる");
                    break;
                }
                case 11001:
                {// フォロー可能数を越えています。
                    MUDialogs.Show(
                            "フォロー数が最大です\n\nこれ以上フォローできません\n",
                            () => { if (completion != null) { completion.Invoke(responce.code); } },
                            "閉じる");
                    break;
                }
                case 11002:
                {// フォロワー可能数を越えています。
                    MUDialogs.Show(
                            "相手のフォロワー数が\n上限に達しているため\n\nフォロー出来ませんでした\n",
                            () => { if (completion != null) { completion.Invoke(responce.code); } },
                            "閉じる");
                    break;
                }
            }
            // Called for every response code, handled or not, and not tied to the dialog being
            // closed.
            if (finishApi != null)
            {
                finishApi(responce.code);
            }
        }));
    }
}
