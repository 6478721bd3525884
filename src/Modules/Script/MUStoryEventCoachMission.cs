/*
 * The mission panel fills itself in Start from an Info set in the inspector. It writes the
 * achievement count, the description, a gauge with its value and label, and the reward icon with
 * its count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventCoachMission : MonoBehaviour
{
    [SerializeField] private MUItemIcon _rewarditemicon;
    [SerializeField] private MUUIGauge _progress;
    [SerializeField] private Text _missioninfo;
    [SerializeField] private Text _achievecount;
    [SerializeField] private Info _dummyinfo;

    [System.Serializable]
    public class Info
    {
        [SerializeField] private int _currentcount;
        [SerializeField] private int _maxcount;
        [SerializeField, Multiline(2)] private string _missioninfo;
        [SerializeField] private int _progressmax;
        [SerializeField] private int _progresscurrent;
        [SerializeField] private string _resid;
        [SerializeField] private int _itemcount;
        public int currentcount { get { return _currentcount; } }
        public int maxcount { get { return _maxcount; } }
        public string missioninfo { get { return _missioninfo; } }
        /// <summary>
        /// The count is formatted with spaces, so 3 of 10 gives "3 / 10", while the gauge label
        /// below has no spaces.
        /// </summary>
        public string _achievecount { get { return _currentcount + " / " + _maxcount; } }
        public string resid { get { return _resid; } }
        public int progressmax { get { return _progressmax; } }
        public int itemcount { get { return _itemcount; } }
        public int progresscurrent { get { return _progresscurrent; } }
    }

    void Start()
    {
        _achievecount.text = _dummyinfo._achievecount;
        _missioninfo.text = _dummyinfo.missioninfo;
        // The gauge range is set to 0..progressmax before the current value and label are written.
        _progress.BarSettingUpdate(0, _dummyinfo.progressmax);
        _progress.SetBarValue(_dummyinfo.progresscurrent);
        _progress.SetText(_dummyinfo.progresscurrent + "/" + _dummyinfo.progressmax);
        _rewarditemicon.SetItemIconForResourceID(_dummyinfo.resid);
        // The reward count is shown after "×", so an itemcount of 2 gives ×2.
        _rewarditemicon.SetValue("×" + _dummyinfo.itemcount);
        // This logs the player's item count, so MUGameManager.instance and its user data must
        // already exist when Start runs.
        Debug.Log(MUGameManager.instance.ownUserData.items.Count);
    }

    public void Init()
    {
    }
}
