/*
 * Draws one row of an event story list: a banner image and one status icon per story.
 * EventStoryInfo holds the story data and queues a banner texture load whose callback stores the
 * sprite. UpdateStatus reads that info and redraws the icons and banner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UU.ServerApi;
using static UUResources;

using static Weltavan.ServerApi.SApis;
using System.IO;

public class MUEventStoryListItem : MUUIListItemView
{
    [SerializeField] Image _banar;

    [System.Serializable]
    public class EventStoryInfo : Info
    {
        MUCastListJWData.StoryInfo _storyInfo;
        Sprite _banar;
        public MUCastListJWData.StoryInfo storyInfo
        {
            get { return _storyInfo; }
            set { _storyInfo = value; }
        }
        /// <summary>
        /// The path joins "event" with the event id plus "_bnr", so id 12 gives event/12_bnr. The
        /// banner stays unset until the load callback runs.
        /// </summary>
        public void AddResourcesRequests(List<UUResources.IRequest> requests, int eventid)
        {
            requests.Add(new UUResources.Request<Texture2D>(
                System.IO.Path.Combine("event", eventid + "_bnr"),
                (UUResources.Result<Texture2D> result) =>
                {
                    _banar = result.asset.ToSprite();
                }));
        }
        public Sprite banar
        {
            get { return _banar; }
            set { _banar = value; }
        }
    }
    [SerializeField] Sprite _yetsp;
    [SerializeField] Sprite _lockedsp;
    [SerializeField] Sprite _finished;

    [SerializeField] List<Image> _statusIconList;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        var data = info as EventStoryInfo;

        SetReadStatus(data);

    }

    void SetReadStatus(EventStoryInfo data)
    {
        // Hiding every icon first keeps stale icons from an earlier, longer story list from
        // showing.
        foreach (var status in _statusIconList)
        {
            status.gameObject.SetActive(false);
        }
        // _statusIconList needs at least as many entries as storydata, or indexing fails.
        for (int i = 0; i < data.storyInfo.storydata.Count; i++)
        {
            _statusIconList[i].SetActive(true);
            switch (data.storyInfo.storydata[i].status)
            {
                case MUCastListJWData.StoryData.BUTTON_STATE.YET:
                    _statusIconList[i].sprite = _yetsp;
                    break;
                case MUCastListJWData.StoryData.BUTTON_STATE.UNLOCK:
                    _statusIconList[i].sprite = _lockedsp;
                    break;
                case MUCastListJWData.StoryData.BUTTON_STATE.FINISHED:
                    _statusIconList[i].sprite = _finished;
                    break;
                // A story in progress uses the same sprite as one not yet read. A status no case
                // matches keeps the icon's previous sprite.
                case MUCastListJWData.StoryData.BUTTON_STATE.PLAYING:
                    _statusIconList[i].sprite = _yetsp;
                    break;
            }
        }
        // The banner comes only from the load callback or the setter, so it is null if neither has
        // run.
        _banar.sprite = data.banar;
    }
}
