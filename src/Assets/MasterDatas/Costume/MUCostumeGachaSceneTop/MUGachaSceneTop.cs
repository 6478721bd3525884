/*
 * Builds a horizontal carousel of gacha series windows and slides between them. GachaWindowInit
 * destroys the old windows and creates one per series, 1200 units apart. It records the container
 * position that brings each window into view and can jump to a requested series. Paging tweens the
 * container, then refreshes arrows, raycast targets and the previewed actor for the window at
 * _index. The current window also supplies the order number, series ID, costume list and the
 * costume detail dialog.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUGachaSceneTop : MonoBehaviour
{
    private const float _duration = 0.2f;
    private const float DELAY = 0.19f;

    [SerializeField]
    private GameObject _gachaWindowCantainer;
    [SerializeField]
    private GameObject _gachaWindowPrefab;
    [SerializeField]
    private GameObject _nextArrow;
    [SerializeField]
    private GameObject _prevArrow;
    [SerializeField]
    MUCostumeGachaCreateItemDetailWindow _itemDetailWindow;

    /// <summary>
    /// _gachaWindowList and _posList are filled in the same order, so one index selects both a
    /// window and the container position that shows it.
    /// </summary>
    List<MUCostumeGachaWindow> _gachaWindowList;
    List<Vector3> _posList;
    bool _isWork = false;
    int _index = 0;
    Toggle _currentToggle;
    public Toggle currentToggle
    {
        get { return _currentToggle; }
        set { _currentToggle = value; }
    }

    /// <summary>
    /// Receives a one-element list holding the current series' first costume ID. It is invoked
    /// without a null check, so it must be set before a series with costumes becomes current.
    /// </summary>
    public Action<List<int>> _changeActor;

    /// <summary>
    /// First resets every window with UnUpdate. Only when the current series has main costumes does
    /// it show the detail window, preview the first ID of the first costume entry and let that
    /// window update. Otherwise the detail window is hidden.
    /// </summary>
    void ActorChange()
    {
        // 全部を非アクティブに
        foreach (MUCostumeGachaWindow gw in _gachaWindowList)
            gw.UnUpdate();
        if (_gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds.Count != 0)
        {
            _itemDetailWindow.SetActive(true);
            _changeActor(new List<int> { _gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds[0].costumeIdList[0] });
            _gachaWindowList[_index].UpdateShowCos();
        }
        else
            _itemDetailWindow.SetActive(false);
    }

    [SerializeField]
    MUGachaPager _gachapager;
    void CreatePager(int count, int order = 0)
    {
        _gachapager.Init(count, order);
    }

    /// <summary>
    /// ガチャのすべての情報を初期化
    /// </summary>
    public void GachaWindowInit(Action<string, MUCostumeGachaJWData.GachaButtonData> gachaAction, List<MUCostumeGachaJWData.GachaSeriesData> gachaList, Action<int> updateMainCostume, int seriesId = 0)
    {
        DestoryGachaWindow();
        _isWork = false;
        _index = 0;

        float intervalX = 1200f;

        _gachaWindowList = new List<MUCostumeGachaWindow>();
        _posList = new List<Vector3>();

        int count = 0;
        foreach (MUCostumeGachaJWData.GachaSeriesData gachaseries in gachaList)
        {
            // Window i sits at x = 1200·i and is shown by moving the container to x = -1200·i. For
            // example, the third window sits at 2400 and is shown with the container at -2400.
            Vector3 pos = Vector3.left * (count * intervalX);
            _posList.Add(pos);
            GameObject gachaWindow = Instantiate(_gachaWindowPrefab, pos * -1f, Quaternion.identity) as GameObject;

            MUCostumeGachaWindow cgw = gachaWindow.GetComponent<MUCostumeGachaWindow>();
            cgw.Init(OnPushPrevGachaWindow, OnPushNextGachaWindow, gachaAction, _itemDetailWindow.SetInfo, updateMainCostume, gachaseries);
            _gachaWindowList.Add(cgw);
            // Passing false keeps the local values, so the instantiated position becomes the
            // window's offset inside the container.
            gachaWindow.transform.SetParent(_gachaWindowCantainer.transform, false);
            count++;
        }

        // seriesIDからIndexを引く
        if (seriesId > 0)
        {
            // A series ID that matches no window leaves the carousel at index 0. IDs of 0 or below
            // skip the lookup.
            int catalogIndex = _gachaWindowList.FindIndex((cgw) => cgw.gachaseriesData.seriesId == seriesId);
            if (catalogIndex >= 0)
            {
                _gachaWindowCantainer.transform.localPosition = _posList[catalogIndex];
                _index = catalogIndex;
            }
        }

        CreatePager(gachaList.Count, _index);
        UpdateArrowState();
        UpdateCollision();
        ActorChange();
        // UpdateArrowState treats a single window as the last one and leaves the previous arrow
        // shown, so both arrows are hidden here.
        if (_gachaWindowList.Count == 1)
            SetArrowActive(false);
    }

    public void OnValueChangePager(int index)
    {
        _index = index;
        StartCoroutine(coMoveGachaWindow(index));
    }

    public void OnPushNextGachaWindow()
    {
        if (_index >= _posList.Count - 1)
            return;
        if (_index < 0)
            _index = 1;
        _gachapager.Move(1);
        StartCoroutine(coMoveGachaWindow(++_index));

    }

    public void OnPushPrevGachaWindow()
    {
        if (_index <= 0)
            return;
        _gachapager.Move(-1);
        StartCoroutine(coMoveGachaWindow(--_index));
    }

    private IEnumerator coMoveGachaWindow(int index)
    {
        if (_isWork)
            yield break;
        _isWork = false;
        SetArrowActive(false);

        Vector3 pos = _gachaWindowCantainer.transform.localPosition;
        // The tween starts from the container's current position and lasts _duration, the same
        // time as the wait below, so the refreshes run after it lands.
        uTools.uTweenPosition.Begin(_gachaWindowCantainer, pos, _posList[index], _duration).easeType = uTools.EaseType.easeInOutQuad;

        yield return new WaitForSeconds(_duration);

        UpdateArrowState();
        UpdateCollision();
        ActorChange();
        _isWork = false;
    }

    private void UpdateCollision()
    {
        foreach (MUCostumeGachaWindow gw in _gachaWindowList)
        {
            // Only the current window's Image components stay raycast targets, so only it receives
            // clicks on its images.
            bool isOnRayCast = gw == _gachaWindowList[_index] ? true : false;
            SetRayActive(isOnRayCast, gw.transform);
        }
    }

    /// <summary>
    /// Recurses through all descendants of t, not just its direct children. The Image on t itself
    /// is not changed.
    /// </summary>
    private void SetRayActive(bool isOnRayCast, Transform t)
    {
        foreach (Transform c in t)
        {
            SetRayActive(isOnRayCast, c);
            if (c.GetComponent<Image>() != null)
                c.GetComponent<Image>().raycastTarget = isOnRayCast;
        }
    }


    private void SetArrowActive(bool isActive)
    {
        _nextArrow.SetActive(isActive);
        _prevArrow.SetActive(isActive);
    }

    private void UpdateArrowState()
    {
        if (_index == _gachaWindowList.Count - 1)
        {
            _nextArrow.SetActive(false);
            _prevArrow.SetActive(true);
        }
        else if (_index == 0)
        {
            _nextArrow.SetActive(true);
            _prevArrow.SetActive(false);
        }
        else
        {
            _nextArrow.SetActive(true);
            _prevArrow.SetActive(true);
        }
    }

    private void DestoryGachaWindow()
    {
        _gachaWindowCantainer.transform.localPosition = Vector3.zero;

        foreach (Transform t in _gachaWindowCantainer.transform)
        {
            Destroy(t.gameObject);
        }
        // Destroy takes effect at the end of the frame, so the old windows are still children
        // while the new ones are added.
        _gachaWindowList = null;
    }


    #region Button Call

    public void OnPushChangeCreateActButton(MUCreateCostumeUIMenu uiCanvas, MUCreateCostumeCharacterManager characterCanvas)
    {
        MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.CREATE_ACT);
        uiCanvas.UpdateSceneLabel("CreateAccessory");
        StartCoroutine(coCharacterEnable(characterCanvas));
    }
    IEnumerator coCharacterEnable(MUCreateCostumeCharacterManager characterCanvas)
    {
        yield return new WaitForSeconds(DELAY);
        characterCanvas.EnableSetting(false, false, new Vector2(-3.4f, 0.7f));
    }

    public void OnPushCostumeDetailButton()
    {
        // Gachaデータ
        MUCostumeGachaJWData.GachaMainCostumeData.CostumeData cd = _gachaWindowList[_index].GetCurrentMainCostumeData();
        // 衣装マスターデータ
        MUCostumeMasterData mCos = new MUCostumeMasterData();
        // サーバAPI
        MUServerApi serverApi = MUServerApi.instance;
        // Requests this costume's master data from the server. The per-response callback does
        // nothing. The completion callback reads the entry from MUCostumeMasterData.cache and
        // shows it in a dialog.
        serverApi.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.Costume.MasterList(new List<int>{cd.costumeId},
                                                                                                    (api, response) =>
         {
             return;
         })},
            () =>
            {
                mCos = MUCostumeMasterData.cache.AtId(cd.costumeId);

                var r = MUCommonCostumeInfoDialogContent.GetContent();
                r.SetContentInMasterData(mCos, false);

                MUContentDialog.GetContentDialog(false, true, null)
                .ShowWithButton("衣装詳細", r,
                        () => { return; }, "閉じる", null, null, null);
                return;
            });

    }
    #endregion
    public int GetCurrentGachaOrderNo()
    {
        return _gachaWindowList[_index].gachaseriesData.orderNo;
    }

    public int currentSeriesId
    {
        get { return _gachaWindowList[_index].gachaseriesData.seriesId; }
    }

    public List<int> GetCurrentCostumeList()
    {
        // Returns only the first main-costume entry's ID list. A series with no entries makes this
        // indexing throw.
        return _gachaWindowList[_index].gachaseriesData.mainCostumeData.costumeIds[0].costumeIdList;
    }
}
