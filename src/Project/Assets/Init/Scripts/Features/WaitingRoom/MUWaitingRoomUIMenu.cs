/*
 * Holds the waiting room's UI: the dialog root, the menu resources and two list windows, one for
 * voice and one for music, that MUWaitingRoomManager fills, shows and hides by view status. Each
 * window is an LVCStateController that pairs a list view with the CanvasGroup and label image used
 * to fade it in and out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using uTools;

public class MUWaitingRoomUIMenu : MUBaseCanvas {
    [SerializeField] private GameObject _dialogRoot;
    [SerializeField] private MUUIMenuRef _uiMenuRef;
	[SerializeField] private LVCStateController _lvcVoice;
    [SerializeField] private LVCStateController _lvcMusic;

    [System.Serializable]
    private class LVCStateController
    {
        [SerializeField] private MUUIListViewController _lvc;
        [SerializeField] private CanvasGroup _cg;
        [SerializeField] private Image _lvcLabel;

        public MUUIListViewController lvc
        {
            get
            {
                return _lvc;
            }
        }

        /// <summary>
        /// Makes the window take input at once and starts an alpha tween on the label. Each frame
        /// the tween's alpha is copied into the CanvasGroup until it reaches 1, and the group is
        /// then set to exactly 1 so it ends fully visible.
        /// </summary>
        public IEnumerator coShowWindow(float wait)
        {
            _cg.blocksRaycasts = true;
            _lvcLabel.SetNativeSize();
            uTweenAlpha tmp = uTweenAlpha.Begin(_lvcLabel.gameObject, wait, 0f, 0f, 1.0f);
            while (tmp.alpha < 1.0f)
            {
                _cg.alpha = tmp.alpha;
                yield return null;
            }
            _cg.alpha = 1.0f;
        }

        /// <summary>
        /// Hides at once: input is blocked, the group becomes transparent and a tween toward 0 is
        /// started on the label.
        /// </summary>
        public void HideWindow()
        {
            _cg.blocksRaycasts = false;
            _cg.alpha = 0.0f;
            uTweenAlpha.Begin(_lvcLabel.gameObject, 0f, 0f, 1.0f, 0.0f);
        }
    }

    public GameObject dialogRoot
    {
        get
        {
            return _dialogRoot;
        }
    }

    /// <summary>
    /// Any status other than Voice, Top included, maps to the music window.
    /// </summary>
    private LVCStateController GetLvc(MUWaitingRoomManager.ViewStatus status)
    {
        if (status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            return _lvcVoice;
        }
        else
        {
            return _lvcMusic;
        }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _uiMenuRef.AddResourcesRequests(requests);
    }

    /// <summary>
    /// Builds one PlaySoundInfo per voice or music entry, replaces the list's items and fades the
    /// window in with a 1.5 wait.
    /// </summary>
    public void CreateListView(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.SoundData soundData, System.Action completion = null)
    {
        List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
        if(status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            foreach (MUWaitingRoomJWData.VoiceData info in soundData.voiceList)
            {
                infos.Add(new MUWaitingRoomListItemView.PlaySoundInfo(status, info));
            }
        }
        else
        {
            foreach (MUWaitingRoomJWData.MusicData info in soundData.musicList)
            {
                infos.Add(new MUWaitingRoomListItemView.PlaySoundInfo(status, info));
            }
        }

        GetLvc(status).lvc.SetItemInfos(infos);
        StartCoroutine(GetLvc(status).coShowWindow(1.5f));
    }

    /// <summary>
    /// Shows a window again without rebuilding its items.
    /// </summary>
    public void ShowWindow(MUWaitingRoomManager.ViewStatus status)
    {
        StartCoroutine(GetLvc(status).coShowWindow(1.5f));
    }

    public void OnPushChangeCast(int charaId, UU.JWDataList<MUWaitingRoomJWData.ActorList> actorInfoList, System.Action<int> completion)
    {
        MUWaitingRoomDialogs.ChangeCast(charaId, actorInfoList, completion);
    }

    public void HideWindow(MUWaitingRoomManager.ViewStatus status)
    {
        GetLvc(status).HideWindow();
    }
}
