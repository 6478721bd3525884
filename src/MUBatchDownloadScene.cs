/*
 * Runs a bulk asset-bundle download screen. SetupScene fetches a list of loading images from the
 * server and preloads them into the pager before reporting the scene ready. StartScene then wires
 * the buttons and starts one request per pack. Each request's progress callback turns its fraction
 * into bytes and adds the change to a shared running total. A repeating refresh turns that total
 * into a percentage, a bar width, a size label and a remaining-time estimate. Success waits for
 * the finish button, cancellation shows a dialog, and either leads to the SetupData callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUBatchDownloadScene : MUScene
{
    /// <summary>
    /// Carries the packs to download and the callback that leaves the scene. SetupScene casts its
    /// untyped argument with as, so any other type leaves _setupData null and StartScene then does
    /// nothing.
    /// </summary>
    public class SetupData
    {
        private List<MUAssetBundleInfos.PackInfo> _loadPacks;
        private Action _completion;
        public SetupData(List<MUAssetBundleInfos.PackInfo> loadPacks_, Action completion_)
        {
            _loadPacks = loadPacks_;
            _completion = completion_;
        }
        public List<MUAssetBundleInfos.PackInfo> loadPacks { get { return _loadPacks; } }
        public void Completion() { _completion(); }
    }

    /// <summary>
    /// Bar widths at 0% and 100%. UpdateProgress interpolates between them, so 50% gives a width of
    /// 502.
    /// </summary>
    private const float ProgressMinWidth = 22.0f;
    private const float ProgressMaxWidth = 982.0f;
    [SerializeField] private RectTransform _progressBar;
    [SerializeField] private Text _progressText;
    [SerializeField] private Text _sizeText;
    [SerializeField] private MUUIButton _cancelButton;
    [SerializeField] private MUUIButton _finishButton;
    [SerializeField] private MUUIPager _pager;
    [SerializeField] private Text _attentionText;
    private List<MUUIPager.PageInfo> _pageInfos = null;
    private int _loadCount = 0;
    private int _totalCount = 0;
    /// <summary>
    /// Sum of all pack sizes and the bytes reported so far; their ratio is the progress fraction.
    /// </summary>
    private long _totalSize = 0;
    private long _downloadSize = 0;
    private float _startTime = 0.0f;
    private float _remainingTime = 0.0f;
    private int _elapsedCount = 0;
    private UUResources.RequestGroup _requestGroup = null;
    private SetupData _setupData = null;

    public override string bgmName { get { return null; } }
    public override bool needInit { get { return false; } }
    public override bool pushTransitionHistory { get { return false; } }

    /// <summary>
    /// Shows the idle state (cancel visible, 0%) at once. The scene reports ready only after the
    /// server list answers with code 0 and every pager image has loaded, with the image-load
    /// fraction forwarded as scene progress.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        _setupData = data as SetupData;
        this.SetActive(_cancelButton, true);
        this.SetActive(_attentionText, false);
        UpdateProgress();

        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.LoadingScreen.List("fulldownload", (UUServerApi.IApi api_, UUServerApi.Response response) => {
            if (response.code == 0)
            {
                var list = UU.JWData.Create<UU.JWDataList<MULoadingImageData>>(response.data as IDictionary, "result", null);

                _pageInfos = new List<MUUIPager.PageInfo>();
                foreach(var l in list){
                    _pageInfos.Add(new MUUIPager.PageInfo(l.imagePath,null));
                }

                var requests = new List<UUResources.IRequest>();
                _pager.AddResourcesRequests(_pageInfos, requests);
                UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) => {
                    completion();
                }, (float pv) => {
                    progress(pv);
                });
            }
        }), null);
    }

    public override void StartScene()
    {
        if (_setupData != null && _setupData.loadPacks != null)
        {
            _cancelButton.AddOneTimeClickEvent(OnCancel);
            _finishButton.AddOneTimeClickEvent(OnFinish);
            GetAssetBundleInfo(_setupData.loadPacks);
        }
    }

    private void GetAssetBundleInfo(List<MUAssetBundleInfos.PackInfo> loadPacks)
    {
        // Keeps the screen awake for the whole download; the completion callback restores the
        // system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        var requests = new List<UUResources.IRequest>();
        _totalSize = 0;
        _downloadSize = 0;
        _elapsedCount = 0;

        foreach (var pack in loadPacks)
        {
            // Per-pack copies captured by the progress lambda: the pack size and the byte count it
            // last reported. Progress arrives as a fraction, so only the change is added to the
            // shared total; for a 1000-byte pack, reports of 0.25 and then 0.6 add 250 and then
            // 350.
            var lamdaSize = pack.pack.size;
            var lamdaPSize = (long)0;
            _totalSize += lamdaSize;
            requests.Add(new UUResources.Request<UnityEngine.Object>(System.IO.Path.Combine(pack.info.groupName, pack.info.name), (UUResources.Result<UnityEngine.Object> result) => { }, (float pv) =>
            {
                var downloadSize = (long)(lamdaSize * pv);
                var downloadCount = downloadSize - lamdaPSize;
                _downloadSize += downloadCount;
                lamdaPSize = downloadSize;
            }));
        }
        UpdateProgressSize();

        // Asset caching is off while the packs load and is turned back on in the completion
        // callback, whatever the result.
        UUResources.isAssetCacheEnabled = false;
        _startTime = Time.realtimeSinceStartup;
        _requestGroup = UUResources.RequestGroup.LoadGroup(requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) => {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            UUResources.isAssetCacheEnabled = true;
            // Only Success and Cancel change the buttons; any other code just restores the
            // settings above and refreshes the bar.
            switch (result.code)
            {
                case UUResources.ResultCode.Success:
                    this.SetActive(_finishButton, true);
                    this.SetActive(_cancelButton, false);
                    this.SetActive(_attentionText, false);
                    break;
                case UUResources.ResultCode.Cancel:
                    MUDialogs.Show("一括ダウンロード", "キャンセルされました", () => {
                        _setupData.Completion();
                    }, "OK");
                    break;
            }
            UpdateProgress();
        });

        // Refreshes progress on every fixed step and returns true each time, so the refresh is
        // never told to stop.
        this.FixedLoop(() => {
            UpdateProgress();
            return true;
        });
    }

    /// <summary>
    /// Shows downloaded and total sizes in display units. The remaining time, truncated to whole
    /// seconds, is appended only while an estimate exists and bytes are still missing.
    /// </summary>
    private void UpdateProgressSize()
    {
        if (_requestGroup != null && _totalSize > 0)
        {
            var buf = string.Format("{0} / {1}", UU.ByteSize.GetDisplayString((ulong)_downloadSize), UU.ByteSize.GetDisplayString((ulong)_totalSize));
            if (_remainingTime > 0 && _downloadSize < _totalSize)
                buf += "    <size=28>推定残り " + UUTimeSpan.ToStringUUFormatJP(new TimeSpan(0, 0, (int)_remainingTime)) + "</size>";
            _sizeText.text = buf;
        }
        else
        {
            _sizeText.text = null;
        }
    }

    /// <summary>
    /// The fraction is 0 until the request group exists. The remaining time is recomputed only when
    /// the whole-second count modulo 3 turns back to 0, first at about 3 seconds. With 6.2 seconds
    /// elapsed at 25%, it is 6.2 / 0.25 − 6.2 = 18.6 seconds. At 100% it is reset, so no estimate
    /// shows.
    /// </summary>
    private void UpdateProgress()
    {
        var progress = (_requestGroup != null && _totalSize > 0) ? (float)_downloadSize / (float)_totalSize : 0.0f;
        if (progress < 1.0f)
        {
            float currentTime = Time.realtimeSinceStartup - _startTime;
            var elapsedCount = (int)currentTime % 3;
            if (_elapsedCount != elapsedCount)
            {
                _elapsedCount = elapsedCount;
                if (_elapsedCount == 0 && progress > 0.0f)
                {
                    _remainingTime = (currentTime / progress) - currentTime;
                }
            }
        }
        else
        {
            _remainingTime = 0.0f;
        }

        // One decimal place, so a fraction of 0.4567 reads 45.7.
        _progressText.text = string.Format("{0:F1}", progress * 100.0f) + "<size=36>%</size>";
        this._progressBar.SetWidth(Mathf.Lerp(ProgressMinWidth, ProgressMaxWidth, progress));

        UpdateProgressSize();
    }

    /// <summary>
    /// If the group then reports Cancel, the completion callback in GetAssetBundleInfo shows the
    /// dialog.
    /// </summary>
    private void OnCancel()
    {
        if (_requestGroup != null)
            _requestGroup.Cancel();
    }

    private void OnFinish()
    {
        _setupData.Completion();
    }
}
