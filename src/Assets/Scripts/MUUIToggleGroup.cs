/*
 * Groups tab buttons so that one is active at a time and raises onClickTabButton when the active
 * tab changes. InitButtons clears every listener before wiring; SetUpTab and SetUpToggleButon only
 * add. Clicks go through OnClickTabButtons, which needs _currenActiveTab set by one of the
 * index-taking setups.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MUUIToggleGroup : UUMonoBehaviour 
{
    public MUUITabButtonBase[] _toggles;
    public MUUITabButtonBase _currenActiveTab;
    public Callback onClickTabButton = new Callback();

    [SerializeField] bool _autoSetUp = true;

    public void SetUpTab()
    {
        for (int i = 0; i < _toggles.Length; i++)
        {
            MUUITabButtonBase t = _toggles[i];
            // t is declared inside the loop, so each listener captures its own button.
            t.button.onClick.AddListener(() =>
           {
               OnClickTabButtons(t);
           }
                );
        }
    }

    public void InitButtons(int index)
    {
        for (int i = 0; i < _toggles.Length; i++)
        {
            MUUITabButtonBase t = _toggles[i];
            t.button.onClick.RemoveAllListeners();
            t.OffTabButton();
            // All tabs are switched off first, then only the tab at index is flipped on. An index
            // out of range leaves every tab off and _currenActiveTab unchanged.
            if (i == index)
            {
                t.ChangeToggle();
                _currenActiveTab = t;
            }
            t.button.onClick.AddListener(() =>
           {
               OnClickTabButtons(t);
           }
                );
        }
    }

    public void SetUpToggleButon(int index)
    {
        for (int i = 0; i < _toggles.Length; i++)
        {
            MUUITabButtonBase t = _toggles[i];
            t.OffTabButton();
            if (i == index)
            {
                t.ChangeToggle();
                _currenActiveTab = t;
            }
            t.button.onClick.AddListener(() =>
           {
               OnClickTabButtons(t);
           }
                );
        }
    }


    public virtual void OnClickTabButtons(MUUITabButtonBase buton)
    {
        // Clicks on the current tab, or on a tab already marked active, are ignored. Otherwise the
        // old tab is switched off, the clicked one on, and the listeners are told.
        if (buton != _currenActiveTab && buton.isActiveTab == false)
        {
            _currenActiveTab.OffTabButton();
            buton.ChangeToggle();
            _currenActiveTab = buton;
            onClickTabButton.Invoke(buton);
        }
       
    }


    /// <summary>
    /// Marked Serializable so the event with its button argument can be set in the inspector.
    /// </summary>
    [Serializable]
    public class Callback : UnityEvent<MUUITabButtonBase> {
        public Callback(){}
    }
    

}
