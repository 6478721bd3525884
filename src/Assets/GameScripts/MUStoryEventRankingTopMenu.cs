/*
 * Drives the ranking top menu. It shows the event actor image, the player's own ranking window and
 * a list of other players' ranks, and opens a profile panel when a row is chosen. Row icons come
 * from the inspector-set _iconList by actor id. isPlayerDetail tells the scene's Return handler
 * whether to close that panel first.
 */
using System;
using System.Collections.Generic;

using static Weltavan.ServerApi.SApis.Play.Event;
using static Weltavan.ServerApi.SApis.Profile;

using UnityEngine;
using UnityEngine.UI;

using uTools;

using UU;
using static UUResources;

public class MUStoryEventRankingTopMenu : MUBaseCanvas
{
    /// <summary>
    /// Inspector pair that maps an actor id to its list icon.
    /// </summary>
    [Serializable]
    public class ActorIconData
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private Sprite _sp;

        public int id { get { return _id; } }

        public Sprite sp { get { return _sp; } }
    }

    [SerializeField]
    private RawImage _actorImage;

    [SerializeField]
    private MUStoryEventSelfRankingWindow _selfRankingWindow;

    [SerializeField]
    private MUUIListViewController _lvc;

    [SerializeField]
    private List<ActorIconData> _iconList;

    [SerializeField]
	private MURankingPlayerDetail _playerDetail;

    [SerializeField]
    private MUUIButton _givedBtn;

    [SerializeField]
    private CanvasGroup _givedBtnCanvas;

    public Texture actorImage { set { _actorImage.texture = value; } }

    public Sprite GetIcon()
    {
       return _selfRankingWindow.GetIconSprite();
    }

	private MUStoryEventRankingListitem.RankingUIInfo _selectInfo;

	private bool _isPlayerDetail 
	{ 
		get; 
		set; 
	}

	public bool isPlayerDetail { get { return _isPlayerDetail; } }

    public void SetGivedBtnActive(bool isActive)
    {
        _givedBtn.interactable = isActive;
        // When disabled, the donate button stays visible at half alpha.
        _givedBtnCanvas.alpha = isActive ? 1f:  0.5f;
    }

    public void AddRequests(List<IRequest> requests, string resourceName)
    {
        _selfRankingWindow.AddRequests(requests, resourceName);
    }

    public void SetInfo(MUSelectPerformanceJWData.EventStoryRankingData data, int val)
    {
        _selfRankingWindow.SetInfo(data, val);
    }

    /// <summary>
    /// Creates one RankingUIInfo per entry in otherRank, each also carrying the player's own rank
    /// and icon. The list controller receives the whole set in one call.
    /// </summary>
    public void CreateView(MUSelectPerformanceJWData.EventStoryRankingData data)
    {
        List<MUUIListItemView.Info> itemInfos = new List<MUUIListItemView.Info>();

        foreach (var r in data.otherRank)
        {
            Sprite sp = GetIcon(r.actorId);

            itemInfos.Add(new MUStoryEventRankingListitem.RankingUIInfo(
                                     r, data.myRank.rank, sp, _selfRankingWindow.GetIconSprite()));
        }
        _lvc.SetItemInfos(itemInfos);

    }


    /// <summary>
    /// Linear search. An actor id that is missing from _iconList gives a null sprite.
    /// </summary>
    Sprite GetIcon(int id)
    {
        foreach(var ic in _iconList)
        {
            if(ic.id == id)
            {
                return ic.sp;
            }
        }
        return null;
    }

	public void OnPushRankingData(MUUIListViewController lvc)
	{
		// Keeps the selected row's info so the profile request can read its userId.
		_selectInfo = (lvc.selectedInfo as MUStoryEventRankingListitem.RankingUIInfo);

		CallPlayerDetailDataApi(() =>
		{
			_playerDetail.SetActive(true);
		});
		
	}

	private void CallPlayerDetailDataApi(Action completion)
	{
		MUServerApi.instance.InvokeWWW(
			new ProfileGet(_selectInfo.data.userId, (api, responce) =>
			{
				var info = JWData.Create<MUFriendJWData.FollowerData>(responce.data.AsDictionary(), "profile");
				// The detail flag is set in the response handler, while the panel itself is
				// activated in completion.
				_isPlayerDetail = true;
				_playerDetail.ShowDetail(info);

			}),
			() =>
			{
				completion();
			});
	}

	/// <summary>
	/// Hides the panel and clears the flag, so the next Return leaves the scene.
	/// </summary>
	public void UnShowPlayerDetail()
	{
		_playerDetail.HideenWindow();
		_isPlayerDetail = false;
	}


}
