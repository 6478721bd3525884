/*
 * Holds the inspector-set reward slots. Each slot wraps an object to toggle, an item icon, a name
 * text and a value text, and callers fill the slots through these members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MURankingReward : MonoBehaviour
{
    [SerializeField] private List<Info> _rewardInfoList;

    public List<Info> rewardInfoList { get { return _rewardInfoList; } }

    [Serializable]
    public class Info
    {
        [SerializeField] private GameObject _obj;
        [SerializeField] private MUItemIcon _rewardIcon;
        [SerializeField] private Text _rewardNameText;
        [SerializeField] private Text _rewardValueText;
        public string rewardNameText
        {
            get { return _rewardNameText.text; }
            set { _rewardNameText.text = value; }
        }
        public string rewardValueText
        {
            get { return _rewardValueText.text; }
            // The setter wraps the value in orange markup, so the getter returns the markup.
            // Setting "5" and then reading gives "<color=orange>×5</color>".
            set { _rewardValueText.text = "<color=orange>×" + value + "</color>"; }
        }

        public void SetActive(bool isActive)
        {
            _obj.SetActive(isActive);
        }

        public void SetIcon(string resourceId)
        {
            _rewardIcon.SetItemIconForResourceID(resourceId);
        }
    }
}
