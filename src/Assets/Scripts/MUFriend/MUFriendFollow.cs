/*
 * Holds a follow list and turns it into list items. CreateView wraps each entry together with
 * followMax and hands the result to the list view controller. SetDrawMode shows or hides the list
 * and switches raycast blocking along with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUFriendFollow : MUBaseCanvas
{
    [SerializeField]
    private MUUIListViewController _listViewController;

    private MUFriendJWData.FollowDataList _followList;

    public MUFriendJWData.FollowDataList followList
    {
        get
        {
            return this._followList;
        }
        set
        {
            this._followList = value;
        }
    }

    public void SetDrawMode( bool isActive )
    {
        this._listViewController.gameObject.SetActive(isActive);
        this.group.blocksRaycasts = isActive;
    }

    public void CreateView( int followMax )
    {
        var infos = new List<MUUIListItemView.Info>();
        // followList must be set before CreateView, since it is read here without a null check.
        foreach( var data in this._followList.followDataList ) {
            infos.Add(new MUFriendFollowListItemView.FriendInfo(data, followMax));
        }
        this._listViewController.SetItemInfos(infos);
    }
}
