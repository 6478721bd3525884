/*
 * Pages a list of followers across a fixed set of actor slots. SetUp splits the follower total
 * into pages of at most eight. The next and previous methods step a page index and ask
 * MUFriendFollowerController to animate its actors for that page's size. After each move, the page
 * label and the follower-count label are refreshed from the same page list. SetUp must run before
 * paging or Reset, because it creates the page list and wires up the controller's actors;
 * assigning followerList passes the data on to the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUFriendFollower : MUBaseCanvas
{
    /// <summary>
    /// Largest number of followers shown on one page.
    /// </summary>
    private const int _showValue = 8;

    [SerializeField]
    private Camera _followerCamera;
    [SerializeField]
    private Text _pageIndex;
    [SerializeField]
    private Text _showFollowerValue;
    [SerializeField]
    private MUFriendFollowerController _follower;
    [SerializeField]
    private Camera _actorCamera;

    private int _followerValue;
    /// <summary>
    /// Size of each page in order, built by SetUp.
    /// </summary>
    private List<int> _showValueContainer;
    private int _index;
    private MUFriendJWData.FollowerDataList _followerList;

    public int GetIndex()
    {
        return this._index;
    }

    public void SetIndex( int index )
    {
        this._index = index;
    }

    public MUFriendJWData.FollowerDataList followerList
    {
        get
        {
            return this._followerList;
        }
        set
        {
            this._followerList = value;
            this._follower.followerDataList = this._followerList;
        }
    }

    public MUFriendTouchActor GetSelectActor()
    {
        return this._follower.currrentActor;
    }

    public void SetUp( int followerValue,System.Action<MUFriendJWData.FollowerData> action , System.Action<string> updateSceneLabel)
    {
        this._follower.SetUp(action , updateSceneLabel);
        this._index               = 0;
        this._showValueContainer  = new List<int>();
        this._followerValue       = followerValue;

        // Eight are taken off at a time until the rest fits. For example, 20 gives pages 8, 8, 4;
        // 16 gives 8, 8; and 0 gives one page of 0, so the list is never empty.
        var remainder = followerValue;

        while( true ) {
            if( remainder <= _showValue ) {
                this._showValueContainer.Add(remainder);
                break;
            }
            this._showValueContainer.Add(_showValue);
            remainder -=   _showValue;
        }
    }

    public void SetDrawMode( bool isActive )
    {
        this.StartCoroutine(coSetDrawMode(isActive));
        // The cameras are already toggled before this line runs, because StartCoroutine runs the
        // body up to its first yield at once.
        _group.blocksRaycasts = isActive;
    }

    private IEnumerator coSetDrawMode( bool isActive )
    {
        this._followerCamera.gameObject.SetActive(isActive);
        this._actorCamera.gameObject.SetActive(isActive);
        yield break;
    }

    public void ShowNextFollowerActor()
    {
        // Stops on the last page. A negative index set through SetIndex is pulled back to 0 before
        // stepping.
        if( this._index >= this._showValueContainer.Count - 1) {
            return;
        }
        if( this._index < 0 ) {
            this._index = 0;
        }
        // The index moves before the lookup, so the new page's size decides how many actors are
        // shown, with the burst animation.
        this._follower.MoveActors(this._showValueContainer[++this._index],true);
        this.UpdatePageIndex();
    }

    public void ShowPrevFollowerActor()
    {
        if( this._index <= 0 ) {
            return;
        }
        this._follower.MoveActors(this._showValueContainer[--this._index],true);
        this.UpdatePageIndex();
    }

    public void ResetAction()
    {
        this._follower.Reset();
        this.Reset();
    }

    private void Reset()
    {
        this._index = 0;
        int counter = 0;
        // Copies at most the first eight followers into the actor slots in order, then shows the
        // first page without the burst.
        foreach( var follower in this._followerList.followerDataList ) {
            if( counter == _showValue ) {
                break;
            }

            this._follower.followerContainer[counter++].followerData = follower;

        } 
        this._follower.MoveActors(this._showValueContainer[this._index]);
        this.UpdatePageIndex();
    }

    private void UpdatePageIndex()
    {
        this._pageIndex.text = (this._index + 1) + "/" + this._showValueContainer.Count;
        this._showFollowerValue.text = GetCurrentShowFollowerValue() + "/" + this._followerValue;
    }

    /// <summary>
    /// Sums page sizes from the current page back to the first, which gives how many followers have
    /// been reached. With pages 8, 8, 4 and index 1 this is 16, so the labels read "2/3" and
    /// "16/20".
    /// </summary>
    private int GetCurrentShowFollowerValue()
    {
        if( this._showValueContainer.Count == 0 ) {
            return 0;
        }
        int counter = 0;
        int index = this._index;
        while(index != -1) {
            counter += this._showValueContainer[index--];

        }


        return counter;
    }
}
