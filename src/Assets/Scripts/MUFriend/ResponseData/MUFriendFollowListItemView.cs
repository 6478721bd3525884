/*
 * Shows one entry of the follow list and sends a greeting to that user. A FriendInfo pairs a
 * FollowData with a follow count and is the info this view expects. UpdateStatus fills the texts,
 * the greeting button state and the shown actor from that data. SetFollowButtonEnable marks the
 * greeting as done, disables the button and sends a FriendHello request, then handles the reply by
 * its code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUFriendFollowListItemView : MUUIListItemView
{
    /// <summary>
    /// The info type this view casts its info to. The follow count is only passed on to the dialog
    /// after a successful greeting.
    /// </summary>
    public class FriendInfo : MUUIListItemView.Info
    {
        private MUFriendJWData.FollowData _friendData;
        private int _followCount;

        public FriendInfo(MUFriendJWData.FollowData data, int fc)
        {
            _friendData = data;
            _followCount = fc;
        }

        public int followCount
        {
            get
            {
                return _followCount;
            }
        }

        public MUFriendJWData.FollowData friendData
        {
            get
            {
                return _friendData;
            }
        }
    }

    [SerializeField]
    private Text _login;
    [SerializeField]
    private Text _comment;
    [SerializeField]
    private Text _popular;
    [SerializeField]
    private MUActorController _actor;
    [SerializeField]
    private MUUIButton _followButton;
    [SerializeField]
    private Text _rank;
    [SerializeField]
    private RawImage _raw;

    public MUUIListItemView.Info GetInfo()
    {
        return this.info;
    }

    /// <summary>
    /// Requires info to be a FriendInfo. The flag is set and the button disabled before the request
    /// is sent, so a repeat tap can't send a second greeting while the first is pending.
    /// </summary>
    public void SetFollowButtonEnable()
    {
        FriendInfo fInfo = this.info as FriendInfo;

        fInfo.friendData.helloDone = true;
        this._followButton.interactable = !fInfo.friendData.helloDone;
        
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.Friend.FriendHello(fInfo.friendData.userId, delegate(UUServerApi.IApi api, UUServerApi.Response responce) {
                // Code 0 is success: the reply is read as HelloData, the dialog shows the money
                // gained with the follow count, and the user's enne balance is replaced by the
                // server's moneyAfter value.
                if( responce.code == 0 ) {
                    var response = UU.JWData.Create<MUFriendJWData.HelloData>(responce.data);
                    MUFriendDialogs.ShowFollow(response.moneyAdd, fInfo.followCount);
                    MUGameManager.instance.ownUserData.enne = response.moneyAfter;
                }
                else if( responce.code == 11005 ) {
                    // Code 11005 shows a fixed dialog. Any other code does nothing more, and
                    // helloDone stays true.
                    MUDialogs.Show("応援完了", "応援しました。\n<color=red>本日の応援報酬獲得上限に達しています。</color>", delegate() {}, "閉じる");
                }
            })
        }, delegate() {});
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        // Starts the delayed enable in coInit while the raw image is still off, so the image
        // appears half a second after the first update.
        if( !this._raw.enabled ) {
            StartCoroutine(coInit());
        }

        
        FriendInfo fInfo = this.info as FriendInfo;

        this._label.text = fInfo.friendData.nickName;
        this._login.text = fInfo.friendData.lastLogin;
        this._comment.text = fInfo.friendData.comment;
        // Comments longer than 10 characters are cut to their first 10 and given "...": a
        // 12-character comment shows as 13 characters.
        if( this._comment.text.Length > 10 ) {
            this._comment.text = this._comment.text.Remove(10) + "...";
        }
        this._rank.text = fInfo.friendData.level.ToString();
        this._followButton.interactable = !fInfo.friendData.helloDone;

        // Entries for which MUCostumeData.New returns null are dropped, so the count below is the
        // number of usable costumes.
        List<MUCostumeData> costumeDatas = new List<MUCostumeData>();
        foreach( var costumeInfo in fInfo.friendData.costumeInfoList ) {
            MUCostumeData costumeData = MUCostumeData.New(costumeInfo);
            if( costumeData != null ) {
                costumeDatas.Add(costumeData);
            }

        }
        // One costume sets a single appearance. With two or more, only the first two are used and
        // the chara value is set only on the first. With none, the actor keeps whatever it showed
        // before.
        if( costumeDatas.Count == 1 ) {
            MUActorAppearance.Elements appearance = new MUActorAppearance.Elements(costumeDatas[0].appearanceId);
            appearance.chara = costumeDatas[0].actorid;
            this._actor.appearance = appearance;
        }
        else if( costumeDatas.Count > 1 ) {
            MUActorAppearances appearances = new MUActorAppearances();
            MUActorAppearance.Elements appearance = new MUActorAppearance.Elements(costumeDatas[0].appearanceId);
            MUActorAppearance.Elements appearance_2 = new MUActorAppearance.Elements(costumeDatas[1].appearanceId);
            appearance.chara = costumeDatas[0].actorid;
            appearances[0] = appearance;
            appearances[1] = appearance_2;
            this._actor.appearances = (MUActorAppearances)appearances;
        }
        
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private IEnumerator coInit()
    {
        // Waits 0.5 seconds of scaled game time, then turns the raw image on.
        yield return new WaitForSeconds(0.5f);
        this._raw.enabled = true;
    }
}
