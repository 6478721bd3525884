/*
 * Shows monthly ranking lists in four tabs (this month's and last month's synthesis ranking, and
 * the same two filtered by one cast member), fetching rows from the server ten at a time.
 * SetupScene loads this month's synthesis ranking while it loads the scene's assets, and the tab,
 * cast select and back buttons then change the view. The Init methods replace the list and reset
 * paging. The Add methods append a page, and they run when the last row of a page calls its
 * addItem callback, which invokes AddItem. The shared fields current, showactorid and
 * currentlastindex decide which endpoint, actor filter and range each later request uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UU;
using System;
using System.IO;

public class MURankingScene : MUScene {
    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private Image _animbg;
    /// <summary>
    /// 合成お弁当ボタンテキスト
    /// </summary>
    [SerializeField]
    private Image _synthesis;
    /// <summary>
    /// 先月合成お弁当ボタンテキスト
    /// </summary>
    [SerializeField]
    private Image _lmsynthesis;
    /// <summary>
    /// 一押しお披露目ボタンテキスト
    /// </summary>
    [SerializeField]
    private Image _cast;
    /// <summary>
    /// 先月一押しお披露目ボタンテキスト
    /// </summary>
    [SerializeField]
    private Image _lmcast;

    /// <summary>
    /// 合成お弁当ボタンテキスト
    /// </summary>
    [SerializeField]
    private Sprite synthesis;
    /// <summary>
    /// 先月合成お弁当ボタンテキスト
    /// </summary>
    [SerializeField]
    private Sprite lmsynthesis;
    /// <summary>
    /// 自分のランキング情報パネル
    /// </summary>
    [SerializeField]
    private MURankingSelfRankingWindow _self;
    /// <summary>
    /// アイコンのリスト
    /// </summary>
    [SerializeField]
    private Sprite[] _icons;   
    /// <summary>
    /// 背景画像のリスト
    /// </summary>
    [SerializeField]
    private Sprite[] _selfbgs;   
    /// <summary>
    /// 期間テキスト
    /// </summary>
    [SerializeField]
    private Text _periodtext;
    /// <summary>
    /// 推しキャストボタン
    /// </summary>
    [SerializeField]
    private GameObject _castselectbutton;
    /// <summary>
    /// footer
    /// </summary>
    [SerializeField]
    private MUUIMenuRef _uiMenuRef;
    /// <summary>
    /// キャストのID
    /// </summary>
    private int showactorid;
    /// <summary>
    /// ランキングデータ
    /// </summary>
    private MURankingJWData.RankingData rankingdata;

    /// <summary>
    /// ダイアログのルート
    /// </summary>
    [SerializeField]
    private GameObject _dialogroot;
    /// <summary>
    /// Hands the base scene the object under which its dialogs are placed.
    /// </summary>
    protected override GameObject GetDialogRoot() {
        return _dialogroot;
    }

    /// <summary>
    /// リストビューコントローラー
    /// </summary>
    [SerializeField]
    private MUUIListViewController _listViewController;
    /// <summary>
    /// 選択しているランキングタブ
    /// </summary>
    MURankingTabButton.RankingType current;
    /// <summary>
    /// 最後にインデックス味
    /// </summary>
    int currentlastindex;

    /// <summary>
    /// プレイヤー詳細
    /// </summary>
    [SerializeField]
    private MURankingPlayerDetail _playerDetail;
    /// <summary>
    /// バックグラウンド
    /// </summary>
    [SerializeField]
    private MUUILoadBackground _background;
    /// <summary>
    /// プレイヤー情報が表示されているかどうか
    /// </summary>
    private bool isdetailshow;
    /// <summary>
    /// 自分のユーザーID
    /// </summary>
    private int myuserid;

    /// <summary>
    /// ランキング内にランクインしているユーザーがいない場合に表示するテキスト。
    /// </summary>
    [SerializeField]
    private Text _norankingtext;

    /// <summary>
    /// Starts the first ranking request without waiting for it; completion depends only on the
    /// asset group loading, so the list may fill in after the scene is shown.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion) {
        //初期化
        myuserid = MUGameManager.instance.ownUserData.userId;
        current = MURankingTabButton.RankingType.MonthSynthesis;
        showactorid = (int)MUGameManager.instance.ownUserData.favoriteActorId;
        //送信するデータ
        MURankingJWData.ApiSendData sendata = new MURankingJWData.ApiSendData();

        //100位まで取得する
        sendata.SetRange(1, 10);
        // Must match the end of the range just set, because row marking compares against this
        // value; RankingListInitThisMonth also resets it to 10.
        currentlastindex = 10;
        RankingListInitThisMonth(sendata);

        //Scene初期化時に読むべき資産
        List<UUResources.IRequest> requests = new List<UUResources.IRequest> ();

        // The tutorial slide, background and footer menu requests go into one list so a single
        // group load covers them all and reports one progress value.
        var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed (MUTutorialSlide.SlideType.Ranking, requests);
        _background.AddResourcesRequests (requests);
        _uiMenuRef.AddResourcesRequests (requests);

        // The first callback runs when the whole group has loaded and shows the tutorial slide
        // before signalling completion; the second forwards load progress.
        UUResources.RequestGroup.LoadGroup (requests.ToArray (), (result) => {

            MUTutorialSlide.Show (tutorialSlide);

            completion.Invoke ();
        }, (pv) => {

            progress.Invoke (pv);
        });
    }
    /// <summary>
    /// スクロールビューに、ランキングアイテムを追加し生成する
    /// </summary>
    public void AddItem() {
        //送信するデータ
        MURankingJWData.ApiSendData sendata = new MURankingJWData.ApiSendData();
        // Each call asks for the next ten rows: with currentlastindex at 10 it requests 11 to 20
        // and raises the counter to 20.
        sendata.actorid = 0;
        sendata.SetRange(currentlastindex + 1, currentlastindex + 10);
        // The counter is raised before the response arrives, so the response handler already
        // compares rows against the new page end.
        currentlastindex += 10;
        // The cast tabs filter by the currently shown actor, and the synthesis tabs send 0. The
        // endpoint, this month or last month, follows the selected tab.
        switch (current) {
            case MURankingTabButton.RankingType.LastMonthCast:
                sendata.actorid = showactorid;
                RankingListAddLastMonth(sendata);
                break;
            case MURankingTabButton.RankingType.LastMonthSynthesis:
                sendata.actorid = 0;
                RankingListAddLastMonth(sendata);
                break;
            case MURankingTabButton.RankingType.Cast:
                sendata.actorid = showactorid;
                RankingListAddThisMonth(sendata);
                break;
            case MURankingTabButton.RankingType.MonthSynthesis:
                sendata.actorid = 0;
                RankingListAddThisMonth(sendata);
                break;
        }
    }

    /// <summary>
    /// リストビューにランキング情報を追加する
    /// </summary>
    /// <param name="data"></param>
    private void RankingListAddThisMonth(MURankingJWData.ApiSendData data) {
        // The per-API callback stores the parsed response in the shared rankingdata field, and the
        // completion callback then reads that field to build the rows.
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.MUServerApisRanking.RankingMonthlyThisMonth(data, (api, responce) => {
                rankingdata = UU.JWData.Create<MURankingJWData.RankingData>(responce.data);
            })
        }, () => {

            //送信するデータ
            List<MUUIListItemView.Info> rankingListItemInfos = new List<MUUIListItemView.Info>(); ;
            foreach (var rank in rankingdata.list) {
                //情報入力
                MURankingJWData.RankingListItemInfo listitemdata = new MURankingJWData.RankingListItemInfo();
                listitemdata.info = rank;
                // An actor id of 0 gives no icon. Any other id is used one-based, so actor 1 takes
                // _icons[0].
                listitemdata.actoricon = rank.favactordata.actorid == 0 ? null : _icons[rank.favactordata.actorid - 1];
                if (myuserid == rank.userid) {
                    listitemdata.ismyrank = true;
                }
                //一番したに到達した時
                if (currentlastindex != 100 && (rank.index + 1) == currentlastindex) {
                    listitemdata.islast = true;
                    listitemdata.addItem = () => {
                        AddItem();
                    };
                }

                //送信するデータに追加
                rankingListItemInfos.Add(listitemdata);
            }
            // Appends to the rows already shown instead of replacing them.
            _listViewController.AddItemInfos(rankingListItemInfos);
        });
    }
    /// <summary>
    /// リストビューにランキング情報を追加する
    /// </summary>
    /// <param name="data"></param>
    private void RankingListAddLastMonth(MURankingJWData.ApiSendData data) {
        // Same flow as RankingListAddThisMonth, but it uses the last-month endpoint.
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.MUServerApisRanking.RankingMonthlyLastMonth(data, (api, responce) => {
                rankingdata = UU.JWData.Create<MURankingJWData.RankingData>(responce.data);
            })
        }, () => {

            //送信するデータ
            List<MUUIListItemView.Info> rankingListItemInfos = new List<MUUIListItemView.Info>(); ;
            foreach (var rank in rankingdata.list) {
                //情報入力
                MURankingJWData.RankingListItemInfo listitemdata = new MURankingJWData.RankingListItemInfo();
                listitemdata.info = rank;
                listitemdata.actoricon = rank.favactordata.actorid == 0 ? null : _icons[rank.favactordata.actorid - 1];
                if (myuserid == rank.userid) {
                    listitemdata.ismyrank = true;
                }
                //一番したに到達した時
                if (currentlastindex != 100 && (rank.index + 1) == currentlastindex) {
                    listitemdata.islast = true;
                    listitemdata.addItem = () => {
                        AddItem();
                    };
                }

                //送信するデータに追加
                rankingListItemInfos.Add(listitemdata);
            }
            _listViewController.AddItemInfos(rankingListItemInfos);
        });
    }
    /// <summary>
    /// リストビューにランキング情報を初期化
    /// </summary>
    /// <param name="data"></param>
    private void RankingListInitThisMonth(MURankingJWData.ApiSendData data) {
        // Every caller of this method requests rows 1 to 10, so paging restarts from ten here.
        currentlastindex = 10;
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.MUServerApisRanking.RankingMonthlyThisMonth (data, (api, responce) => {
                rankingdata = UU.JWData.Create<MURankingJWData.RankingData>(responce.data);
            })
        }, () => {

            //送信するデータ
            List<MUUIListItemView.Info> rankingListItemInfos = new List<MUUIListItemView.Info>();
            // An empty result shows the no-ranking message, and any rows clear it.
            if(rankingdata.list.Count == 0) {
                _norankingtext.text = "ランクインしているユーザーがいません";
            } else {
                _norankingtext.text = string.Empty;
            }
            foreach (var rank in rankingdata.list) {
                //情報入力
                MURankingJWData.RankingListItemInfo listitemdata = new MURankingJWData.RankingListItemInfo();
                listitemdata.info = rank;
                listitemdata.actoricon = rank.favactordata.actorid == 0 ? null : _icons[rank.favactordata.actorid - 1];
                if (myuserid == rank.userid) {
                    listitemdata.ismyrank = true;
                }
                //一番したに到達した時
                if (currentlastindex != 100 && (rank.index + 1) == currentlastindex) {
                    listitemdata.islast = true;
                    listitemdata.addItem = () => {
                        AddItem();
                    };
                }

                //送信するデータに追加
                rankingListItemInfos.Add(listitemdata);
            }
            // The self panel and the period text are updated only on a full reload, not when a
            // page is appended.
            _self.SetInfo(rankingdata.myrank);
            _periodtext.text = GetPeriodText(rankingdata.rankinginfo.startdate, rankingdata.rankinginfo.enddate);

            // The list is set to null before the new rows are set, so the previous tab's or
            // actor's rows are not kept.
            _listViewController.SetItemInfos(null);
            _listViewController.SetItemInfos(rankingListItemInfos);
        });

    }
    /// <summary>
    /// リストビューにランキング情報を初期化
    /// </summary>
    /// <param name="data"></param>
    private void RankingListInitLastMonth(MURankingJWData.ApiSendData data) {
        // Last-month counterpart of RankingListInitThisMonth; paging restarts at ten in the same
        // way.
        currentlastindex = 10;
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.MUServerApisRanking.RankingMonthlyLastMonth(data, (api, responce) => {
                rankingdata = UU.JWData.Create<MURankingJWData.RankingData>(responce.data);
            })
        }, () => {

            //送信するデータ
            List<MUUIListItemView.Info> rankingListItemInfos = new List<MUUIListItemView.Info>();
            if(rankingdata.list.Count == 0) {
                _norankingtext.text = "ランクインしているユーザーがいません";
            } else {
                _norankingtext.text = string.Empty;
            }
            foreach (var rank in rankingdata.list) {
                //情報入力
                MURankingJWData.RankingListItemInfo listitemdata = new MURankingJWData.RankingListItemInfo();
                listitemdata.info = rank;
                listitemdata.actoricon = rank.favactordata.actorid == 0 ? null : _icons[rank.favactordata.actorid - 1];
                if (myuserid == rank.userid) {
                    listitemdata.ismyrank = true;
                }
                //一番したに到達した時
                if (currentlastindex != 100 && (rank.index + 1) == currentlastindex) {
                    listitemdata.islast = true;
                    listitemdata.addItem = () => {
                        AddItem();
                    };
                }

                //送信するデータに追加
                rankingListItemInfos.Add(listitemdata);
            }
            _self.SetInfo(rankingdata.myrank);
            _periodtext.text = GetPeriodText(rankingdata.rankinginfo.startdate, rankingdata.rankinginfo.enddate);

            _listViewController.SetItemInfos(null);
            _listViewController.SetItemInfos(rankingListItemInfos);
        });

    }
    /// <summary>
    /// Formats the start and end as year/month/day and 24-hour time, with the end on a second line
    /// after a tilde.
    /// </summary>
    private string GetPeriodText(DateTime from, DateTime to) {
        return from.ToString("yyyy/MM/dd HH:mm") + "\n〜 " + to.ToString("yyyy/MM/dd HH:mm");
    }

    /// <summary>
    /// キャスト選択画面を表示
    /// </summary>
    public void OnPressCastSelect() {
        // Passes a fixed order of eight actor ids and the current actor to the selection dialog.
        // The callback receives the chosen id, which is used one-based to pick the background.
        MUSelectPerformanceDialogs.ShowSelectSingerRankingScene(new List<int> { 2, 1, 3, 6, 8, 5, 4, 7 }, showactorid, (cid) => {
            //背景を変えてデータを送る
            BGAnimation(_animbg, _selfbgs[cid - 1]);
            // A new actor always restarts from the first ten rows.
            MURankingJWData.ApiSendData sendata = new MURankingJWData.ApiSendData();
            sendata.SetRange(1, 10);
            sendata.actorid = cid;
            // Stored so that later AddItem pages and the cast tabs use the chosen actor.
            showactorid = cid;
            //リスト並び替え
            if (current == MURankingTabButton.RankingType.LastMonthCast) {
                RankingListInitLastMonth(sendata);
            } else {
                RankingListInitThisMonth(sendata);
            }
        });
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    public void OnPressDialogShowButton(MUUIListItemView.Info info) {
    }
    /// <summary>
    /// 背景のアニメーション
    /// </summary>
    /// <param name="before">変更前の画像</param>
    /// <param name="after">変更後の画像</param>
    public void BGAnimation(Image before, Sprite after) {
        // Fade-out step: alpha is set to 1 - 2d, so d of 0.25 gives alpha 0.5 and d of 0.5 gives
        // 0. It always acts on _animbg.
        var animations = new List<UUUpdate> () {
            UUAnimation.NewLinear (0.5f, 0.0f, (d) => {
                _animbg.SetAlpha(1f - d * 2);
            })
        };

        // Once the fade-out finishes, FadeIn swaps the sprite and fades back in, so the change is
        // never seen at full opacity.
        UUUpdateQueues anim = UUUpdateQueues.New(animations, (finished) => {
            FadeIn(before, after);
        });

        // this.Loop calls anim.Update with each frame's Time.deltaTime to advance the animation.
        this.Loop (() => {
            return anim.Update (Time.deltaTime);
        }, true);
    }

    /// <summary>
    /// BackGroundのフェードアニメーション
    /// </summary>
    private void FadeIn(Image before, Sprite after) {
        // The sprite is swapped here, after the fade-out, and alpha then rises as 2d, the reverse
        // of the fade-out.
        _animbg.sprite = after;
        var animations = new List<UUUpdate> () {
            UUAnimation.NewLinear (0.5f, 0.0f, (d) => {
                _animbg.SetAlpha(d * 2);
            })
        };

        // Nothing needs to happen after the fade-in.
        UUUpdateQueues anim = UUUpdateQueues.New(animations, (finished) => {
        });

        this.Loop (() => {
            return anim.Update (Time.deltaTime);
        }, true);
    }

    /// <summary>
    /// スクロールビューのアイテムがクリックされたら
    /// </summary>
    public void OnSelectedContent(MUUIListViewController lvc) {
        // selectedInfo is cast to the ranking row type because only RankingListItemInfo carries
        // the user id used below.
        MURankingJWData.RankingListItemInfo rankingData;
        rankingData = lvc.selectedInfo as MURankingJWData.RankingListItemInfo;
        // Restores the selected row's scale to one before the profile request.
        rankingData.root.localScale = Vector3.one;
        //相手のプロフィールを取得
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.Profile.ProfileGet(rankingData.info.userid, (api, responce) => {
                // The follower data is read from the "profile" key of the response.
                MUFriendJWData.FollowerData follower = UU.JWData.Create<MUFriendJWData.FollowerData>(responce.data.AsDictionary(), "profile");

                // Set so that the back button closes this detail view before it leaves the scene.
                isdetailshow = true;
                _playerDetail.ShowDetail(follower);

            })
        }, () => {
        });
    }
    /// <summary>
    /// Turns off all four tab label images; OnPressTabButton then turns on only the label for the
    /// chosen tab.
    /// </summary>
    private void TextOff() {
        _synthesis.enabled = false;
        _lmsynthesis.enabled = false;
        _cast.enabled = false;
        _lmcast.enabled = false;
    }
    /// <summary>
    /// タブボタンが押されたら
    /// </summary>
    /// <param name="btn"></param>
    public void OnPressTabButton(MUUITabButtonBase btn) {
        // Each tab press reloads rows 1 to 10 from scratch through an Init method.
        TextOff();
        //送信するデータ
        MURankingJWData.ApiSendData sendata = new MURankingJWData.ApiSendData();
        sendata.SetRange(1, 10);
        var tabbtn = btn as MURankingTabButton;
        // The previous tab is kept so that switching between the two cast tabs can skip the
        // background change.
        var previous = current;
        current = tabbtn.rankingtype;
        switch (tabbtn.rankingtype) {
            case MURankingTabButton.RankingType.MonthSynthesis:
                BGAnimation(_animbg, synthesis);
                sendata.actorid = 0;
                // The cast selection button appears only on cast tabs, since the synthesis
                // rankings send actor id 0.
                _castselectbutton.SetActive(false);
                _synthesis.enabled = true;
                RankingListInitThisMonth(sendata);
                break;
            case MURankingTabButton.RankingType.LastMonthSynthesis:
                BGAnimation(_animbg, lmsynthesis);
                sendata.actorid = 0;
                _castselectbutton.SetActive(false);
                _lmsynthesis.enabled = true;
                RankingListInitLastMonth(sendata);
                break;
            case MURankingTabButton.RankingType.Cast:
                // Both cast tabs use the same actor background, _selfbgs[showactorid - 1], so
                // moving from last month's cast tab does not fade it again.
                if (previous != MURankingTabButton.RankingType.LastMonthCast) {
                    BGAnimation(_animbg, _selfbgs[showactorid - 1]);
                }
                sendata.actorid = showactorid;
                _castselectbutton.SetActive(true);
                _cast.enabled = true;
                RankingListInitThisMonth(sendata);
                break;
            case MURankingTabButton.RankingType.LastMonthCast:
                // Same check as the Cast case, mirrored for moving from this month's cast tab.
                if (previous != MURankingTabButton.RankingType.Cast) {
                    BGAnimation(_animbg, _selfbgs[showactorid - 1]);
                }
                sendata.actorid = showactorid;
                _castselectbutton.SetActive(true);
                _lmcast.enabled = true;
                RankingListInitLastMonth (sendata);
                break;
        }

    }

    /// <summary>
    /// 戻るボタンが押されたら
    /// </summary>
    public void OnPressBackButton() {
        // The back button first closes an open player detail; only when none is open does it
        // return to the previous scene.
        if (isdetailshow) {
            _playerDetail.HideenWindow();
            isdetailshow = false;
        } else {
            MUGameManager.instance.GoBackToPrevScene();
        }
    }
}
