/*
 * Loads the menu prefabs as one resource request group and, once they arrive, builds the menu UI
 * as a child of this object. AddResourcesRequests appends the group to the caller's list. Each
 * request's callback stores one prefab, and the group's callback calls Init only when loading
 * succeeded and the main menu prefab exists. Init instantiates the menu, copies the inspector
 * flags onto it, and forwards its button clicks and go-back events through this component. It also
 * hooks the menu's popup request so that it opens the dialog prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UU;

public class MUUIMenuRef : MonoBehaviour
{
    [SerializeField]
    bool _darkCover;

    [SerializeField]
    bool _footer;

    [SerializeField]
    bool _footerCast;

    [SerializeField]
    bool _hiddenFooter;

    [SerializeField]
    bool _gobackButton;

    [SerializeField]
    bool _enneInfo = true;

    [SerializeField]
    bool _ticketInfo = true;

    [SerializeField]
    bool _tacaratInfo = true;

    public event MUButtonAction onClickButton;

    [SerializeField]
    UnityEngine.Events.UnityEvent onGoBack;

    /// <summary>
    /// These are filled by the load callbacks in AddResourcesRequests and stay null until those
    /// callbacks run.
    /// </summary>
    GameObject _prefabMenu;
    GameObject _prefabMenuFooterCast;
    GameObject _prefabDCMenuPopup;

    MUUIMenu _uiMenu;

    public MUUIMenu uiMenu
    {
        get
        {
            return _uiMenu;
        }
    }

    public GameObject prefabMenu
    {
        get
        {
            return _prefabMenu;
        }
    }

    public GameObject prefabMenuFooterCast
    {
        get
        {
            return _prefabMenuFooterCast;
        }
    }

    void Init()
    {
        // Makes Init run at most once, and not at all before the menu prefab has loaded.
        if (_uiMenu != null || _prefabMenu == null)
        {
            return;
        }

        _uiMenu = transform.AddChild<MUUIMenu>(_prefabMenu);
        // Re-raises clicks through this component's event; when nothing has subscribed, the click
        // is dropped.
        _uiMenu.onClickButton += delegate(MUIButton button)
        {
            if (onClickButton != null)
            {
                onClickButton(button);
            }
        };
        _uiMenu.isActiveFooter = _footer;
        // This is null when _footerCast was off, because that prefab is then never requested.
        _uiMenu.SetActiveFooterCast(_prefabMenuFooterCast);
        _uiMenu.isHiddenFooter = _hiddenFooter;
        _uiMenu.isActiveGoBackButton = _gobackButton;
        _uiMenu.isActiveEnneInfo = _enneInfo;
        _uiMenu.isActiveTicketInfo = _ticketInfo;
        _uiMenu.isActiveTacaratInfo = _tacaratInfo;

        _uiMenu.onGoBack.AddListener(onGoBack.Invoke);
        // Runs after every flag is set, so the layout reflects all of them at once.
        _uiMenu.UpdateLayout();

        // Becoming the first sibling puts the menu behind its sibling UI elements, since Unity UI
        // draws later siblings on top.
        _uiMenu.transform.SetAsFirstSibling();

        _uiMenu.onPopupMenu += OnPopupMenu;
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        List<UUResources.IRequest> requests2 = new List<UUResources.IRequest>();

        requests2.Add(new UUResources.Request<GameObject>(
            "ui/ui_menu",
            result =>
            {
                _prefabMenu = result.asset;
            }));
    
        // The footer-cast prefab is requested only when the inspector flag asks for it.
        if (_footerCast)
        {
            requests2.Add(new UUResources.Request<GameObject>(
                "ui/ui_menu_footer_cast",
                result =>
                {
                    _prefabMenuFooterCast = result.asset;
                }));
        }

        requests2.Add(new UUResources.Request<GameObject>(
            "ui/ui_dc_menu",
            result =>
            {
                _prefabDCMenuPopup = result.asset;
            }));

        requests.Add(new UUResources.RequestGroup(
            requests2.ToArray(),
            result =>
            {
                // Any other result code, or a missing menu prefab, leaves the menu unbuilt and
                // Init uncalled.
                if (result.code == UUResultCode.None && _prefabMenu != null)
                {
                    Init();
                }
            }));
    }

    void OnPopupMenu()
    {
        MUMenuDialog.ShowMenu(_prefabDCMenuPopup, null, null);
    }
}
