/*
 * Runs the menu overlay: mode buttons, currency info panels, a back button that takes turns with
 * the left group, footer navigation buttons with a staggered animation and dark cover, and a
 * footer cast made from a prefab. Public properties apply changes with no animation, while the Set
 * methods animate by default. The footer has two flags: it shows only when it is active and not
 * hidden, so hiding never changes the active request. Start wires the navigation buttons to scene
 * changes, the menu button to onPopupMenu, and the footer cast buttons to onClickButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;

public class MUUIMenu : MonoBehaviour
{
    /// <summary>
    /// None hides both mode buttons and the footer. Menu shows the menu button and leaves the
    /// footer as it is. Config shows the config button and the footer.
    /// </summary>
    public enum Mode
    {
        None = -1,
        Menu = 0,
        Config = 1
    }

    [SerializeField]
    UUAlphaAnimation _leftGroup;

    [SerializeField]
    UUHorizontalLineupGroup _status;

    [SerializeField]
    UUAlphaAnimation _enneInfo;

    [SerializeField]
    UUAlphaAnimation _ticketInfo;

    [SerializeField]
    UUAlphaAnimation _tacaratInfo;

    [SerializeField]
    UUAlphaAnimation _lessonInfo;

    [SerializeField]
    MUUIHiddenButton _goBackButton;

    [SerializeField]
    MUUIHiddenButton _menuButton;

    [SerializeField]
    MUUIHiddenButton _configButton;

    [SerializeField]
    MUUIHiddenButton _homeButton;

    [SerializeField]
    MUUIHiddenButton _charaButton;

    [SerializeField]
    MUUIHiddenButton _storyButton;

    [SerializeField]
    MUUIHiddenButton _costumeButton;

    [SerializeField]
    MUUIHiddenButton _shopButton;

    [SerializeField]
    MUUIButton _enneAddButton;

    [SerializeField]
    MUUIButton _ticketAddButton;

    [SerializeField]
    MUUIButton _tacaratAddButton;

    [SerializeField]
    MUUIButton _lessonAddButton;

    [SerializeField]
    UnityEngine.UI.Image _darkCover;

    [SerializeField]
    UUUIAlphaAnimationCanvasGroup _footerCastRoot;

    /// <summary>
    /// The requested footer state. It is kept even while the footer is hidden, so
    /// SetHiddenFooter(false) can restore it.
    /// </summary>
    bool _isActiveFooter;
    /// <summary>
    /// Read only when the footer animates in. Setting it does not change the cover on screen.
    /// </summary>
    bool _isActiveDarkCover;
    /// <summary>
    /// Copied from the button in Start, so the first SetActiveGoBackButton compares against what is
    /// actually shown.
    /// </summary>
    bool _isActiveGoBackButton;
    bool _isHiddenFooter;
    int _tabIndex;
    /// <summary>
    /// The instance SetActiveFooterCast created from its prefab; null when there is none.
    /// </summary>
    GameObject _footerCast;

    // フッターキャストのボタン
    public event MUButtonAction onClickButton;

    // メニューボタン
    public event System.Action onPopupMenu;

    /// <summary>
    /// Starts at default(Mode), which is 0, Menu, not None. Setting mode to Menu first does nothing
    /// because SetMode only acts on a change.
    /// </summary>
    Mode _mode;

    /// <summary>
    /// Handle of the running footer animation loop. It is removed before a new one starts, so only
    /// one footer animation drives the buttons at a time.
    /// </summary>
    UULoopHandle _footerAnimation;

    public bool isActiveGoBackButton
    {
        get
        {
            return _isActiveGoBackButton;
        }

        set
        {
            // Property setters pass animation false, so the change happens at once and no
            // completion is given.
            SetActiveGoBackButton(value, false);
        }
    }

    public bool isActiveEnneInfo
    {
        get
        {
            return _enneInfo.isShown;
        }

        set
        {
            SetActiveEnneInfo(value, false);
        }
    }

    public bool isActiveTicketInfo
    {
        get
        {
            return _ticketInfo.isShown;
        }

        set
        {
            SetActiveTicketInfo(value, false);
        }
    }

    public bool isActiveTacaratInfo
    {
        get
        {
            return _tacaratInfo.isShown;
        }

        set
        {
            SetActiveTacaratInfo(value, false);
        }
    }

    public bool isActiveLessonInfo
    {
        get
        {
            return _lessonInfo.isShown;
        }

        set
        {
            SetActiveLessonInfo(value, false);
        }
    }

    public Mode mode
    {
        get
        {
            return _mode;
        }

        set
        {
            SetMode(value, false);
        }
    }

    public UnityEngine.Events.UnityEvent onGoBack
    {
        get
        {
            // These expose the buttons' own events. Listeners added through them run alongside the
            // scene changes wired in Start.
            return _goBackButton.onClick;
        }
    }

    public UnityEngine.Events.UnityEvent onHome
    {
        get
        {
            return _homeButton.onClick;
        }
    }

    public UnityEngine.Events.UnityEvent onChara
    {
        get
        {
            return _charaButton.onClick;
        }
    }

    public UnityEngine.Events.UnityEvent onStory
    {
        get
        {
            return _storyButton.onClick;
        }
    }

    public UnityEngine.Events.UnityEvent onCostume
    {
        get
        {
            return _costumeButton.onClick;
        }
    }

    public UnityEngine.Events.UnityEvent onShop
    {
        get
        {
            return _shopButton.onClick;
        }
    }

    public bool isActiveFooter
    {
        get
        {
            return _isActiveFooter;
        }

        set
        {
            SetActiveFooter(value, false);
        }
    }

    public bool isHiddenFooter
    {
        get
        {
            return _isHiddenFooter;
        }

        set
        {
            SetHiddenFooter(value, false);
        }
    }

    public int tabIndex
    {
        get
        {
            return _tabIndex;
        }

        set
        {
            _tabIndex = value;
        }
    }

    public bool isActiveDarkCover
    {
        get
        {
            return _isActiveDarkCover;
        }

        set
        {
            _isActiveDarkCover = value;
        }
    }

    void Start()
    {
        // Read before any listener is added, so it matches the button's state in the scene.
        _isActiveGoBackButton = _goBackButton.isShown;

        _menuButton.onClick.AddListener(OnClickMenu);
        _configButton.onClick.AddListener(OnConfig);

        _homeButton.onClick.AddListener(OnHome);
        _charaButton.onClick.AddListener(OnChara);
        _storyButton.onClick.AddListener(OnStory);
        _costumeButton.onClick.AddListener(OnCostume);
        _shopButton.onClick.AddListener(OnShop);

        _enneAddButton.onClick.AddListener(OnEnneAdd);
        _ticketAddButton.onClick.AddListener(OnTicketAdd);
        _tacaratAddButton.onClick.AddListener(OnTacaratAdd);
        _lessonAddButton.onClick.AddListener(OnLessonAdd);
    }

    public void UpdateLayout()
    {
        _status.UpdateLayout();
    }

    void OnHome()
    {
        MUGame.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
    }

    void OnChara()
    {
        MUGame.ChangeScene(MUSceneID.CastSetting, MUSceneTransitionType.QuickStar);
    }

    void OnStory()
    {
        MUGame.ChangeScene(MUSceneID.Story, MUSceneTransitionType.QuickStar);
    }

    void OnCostume()
    {
        MUGame.ChangeScene(MUSceneID.CreateCostume, MUSceneTransitionType.QuickStar);
    }

    void OnShop()
    {
        MUGame.ChangeScene(MUSceneID.Shop,MUSceneTransitionType.QuickStar);
    }

    void OnEnneAdd()
    {
        // The four add buttons only write a debug log here.
        Debug.Log(UUDebug.ToLog());
    }

    void OnTicketAdd()
    {
        Debug.Log(UUDebug.ToLog());
    }

    void OnTacaratAdd()
    {
        Debug.Log(UUDebug.ToLog());
    }

    void OnLessonAdd()
    {
        Debug.Log(UUDebug.ToLog());
    }

    public void SetActiveLessonInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            // Fades to alpha 1 or 0 over 0.3 s. The info setters do not compare with the current
            // state, so repeated calls start the fade again.
            _lessonInfo.Fade(this, value ? 1.0f : 0.0f, 0.3f);
        }
        else
        {
            _lessonInfo.isShown = value;
        }
    }

    public void SetActiveEnneInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            _enneInfo.Fade(this, value ? 1.0f : 0.0f, 0.3f);
        }
        else
        {
            _enneInfo.isShown = value;
        }
    }

    public void SetActiveTicketInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            _ticketInfo.Fade(this, value ? 1.0f : 0.0f, 0.3f);
        }
        else
        {
            _ticketInfo.isShown = value;
        }
    }

    public void SetActiveTacaratInfo(bool value, bool animation = true)
    {
        if (animation)
        {
            _tacaratInfo.Fade(this, value ? 1.0f : 0.0f, 0.3f);
        }
        else
        {
            _tacaratInfo.isShown = value;
        }
    }

    public void SetActiveGoBackButton(bool value, bool animation = true, System.Action<bool> completion = null)
    {
        // When the state does not change, or when there is no animation, completion is called with
        // true right away.
        if (_isActiveGoBackButton != value)
        {
            _isActiveGoBackButton = value;
                
            if (animation)
            {
                UpdateActiveGoBackButton(completion);
                // Returning here hands completion to the animation, so it is not also called
                // below.
                return;
            }
            else
            {
                _goBackButton.isShown = _isActiveGoBackButton;
                // The back button and the left group are kept opposite: one shows while the other
                // hides.
                _leftGroup.isShown = !_isActiveGoBackButton;
            }
        }
        if (completion != null)
        {
            completion(true);
        }
    }

    void UpdateActiveGoBackButton(System.Action<bool> completion)
    {
        // Showing fades the left group out and then shows the back button. Hiding shows the left
        // group only after the back button has gone. If a step does not finish, completion gets
        // false and the next step is skipped.
        if (_isActiveGoBackButton)
        {
            _leftGroup.Fade(this, 0.0f, 0.3f, delegate(bool finished)
            {
                if (finished)
                {
                    _goBackButton.Show(true, true, completion);
                }
                else if (completion != null)
                {
                    completion(false);
                }
            });
        }
        else
        {
            _goBackButton.Show(false, true, delegate(bool finished)
            {
                if (finished)
                {
                    _leftGroup.Fade(this, 1.0f, 0.3f, completion);
                }
                else if (completion != null)
                {
                    completion(false);
                }
            });
        }
    }

    void SetMode(Mode value, bool animation = true)
    {
        // Nothing happens when the mode is unchanged, so buttons are not shown again for the same
        // mode.
        if (_mode != value)
        {
            _mode = value;
            switch (_mode)
            {
            case Mode.None:
                _menuButton.Show(false, animation);
                _configButton.Show(false, animation);
                // None also turns the footer off with the same animation flag, while Menu leaves
                // the footer as it is.
                SetActiveFooter(false, animation);
                break;
            case Mode.Menu:
                _menuButton.Show(true, animation);
                _configButton.Show(false, animation);
                break;
            case Mode.Config:
                _menuButton.Show(false, animation);
                _configButton.Show(true, animation);
                SetActiveFooter(true, animation);
                break;
            }
        }
    }

    public void SetActiveFooter(bool value, bool animation = true, System.Action<bool> completion = null)
    {
        if (_isActiveFooter != value)
        {
            _isActiveFooter = value;
            // While hidden, only the flag changes and nothing is shown or hidden; completion still
            // gets true.
            if (_isHiddenFooter)
            {
                // 隠している間は SetHiddenFooter(false) で出す
            }
            else if (animation)
            {
                // The animation path returns so completion runs once, when the footer update
                // finishes.
                UpdateActiveFooter(completion);
                return;
            }
            else
            {
                // Without animation all five footer buttons change together, with no cover change.
                _homeButton.isShown = value;
                _charaButton.isShown = value;
                _storyButton.isShown = value;
                _costumeButton.isShown = value;
                _shopButton.isShown = value;
            }
        }
        if (completion != null)
        {
            completion(true);
        }
    }

    void UpdateActiveFooter(System.Action<bool> completion)
    {
        UUUpdates update;

        // Removes any footer animation still running, so a quick show and hide do not fight over
        // the same buttons.
        UULoopHandle.Remove(ref _footerAnimation);

        if (_isActiveFooter)
        {
            // On show, the story button appears first. Chara and costume follow after 0.02 s, then
            // home and shop after 0.05 s.
            _storyButton.Show(true);
            // The cover is turned on only if isActiveDarkCover is set; its alpha still animates
            // toward 0.5 from its current value either way.
            if (_isActiveDarkCover)
            {
                _darkCover.gameObject.SetActive(true);
            }
            // completion is handed to UUUpdates.New, so the caller is told when this update
            // reports it is done.
            update = UUUpdates.New(new List<UUUpdate>
            {
                UUStandardAnimation.GetLinear(0.5f, _darkCover.color.a, 0.5f, delegate(float v)
                    {
                        _darkCover.SetAlpha(v);
                    }),
                UUUpdateQueues.New(new List<UUUpdate>
                {
                    UUUpdateWaitAction.New(0.02f, delegate()
                    {
                        _charaButton.Show(true);
                        _costumeButton.Show(true);
                    }),
                    UUUpdateWaitAction.New(0.05f, delegate()
                    {
                        _homeButton.Show(true);
                        _shopButton.Show(true);
                    })
                })
            }, completion);
        }
        else
        {
            // Hiding runs the reverse order: home and shop first, then chara and costume, then
            // story.
            _homeButton.Show(false);
            _shopButton.Show(false);
                
            update = UUUpdates.New(new List<UUUpdate>
            {
                UUStandardAnimation.GetLinear(0.5f, _darkCover.color.a, 0f, delegate(float v)
                    {
                        _darkCover.SetAlpha(v);
                    }, delegate(bool finished)
                    {
                        // The cover object is turned off when the fade callback runs, whatever
                        // value finished has.
                        _darkCover.gameObject.SetActive(false);
                    }),
                UUUpdateQueues.New(new List<UUUpdate>
                {
                    UUUpdateWaitAction.New(0.02f, delegate()
                    {
                        _charaButton.Show(false);
                        _costumeButton.Show(false);
                    }),
                    UUUpdateWaitAction.New(0.05f, delegate()
                    {
                        _storyButton.Show(false);
                    })
                })
            }, completion);
        }
        // The loop calls update.Update with each frame's delta time. The handle is kept so the
        // next call, or a newer animation, can remove it.
        _footerAnimation = UUExtEventDelegator.Loop(this, () => { return update.Update(Time.deltaTime); });
    }

    void OnConfig()
    {
    }

    void OnClickMenu()
    {
        if (onPopupMenu != null)
        {
            onPopupMenu();
        }
    }

    // 表示モードなどでフッターを隠す. isActiveFooter はそのまま
    public void SetHiddenFooter(bool value, bool animation = true)
    {
        if (_isHiddenFooter != value)
        {
            _isHiddenFooter = value;
            // Example: with the footer active, hiding gives shown = false; unhiding gives true. If
            // the footer is inactive, unhiding keeps the buttons hidden.
            bool shown = _isActiveFooter && !_isHiddenFooter;
            _homeButton.Show(shown, animation);
            _charaButton.Show(shown, animation);
            _storyButton.Show(shown, animation);
            _costumeButton.Show(shown, animation);
            _shopButton.Show(shown, animation);
            // The cast root follows only the hidden flag, not the active flag, and only when a
            // cast exists.
            if (_footerCast != null)
            {
                ShowFooterCastRoot(!_isHiddenFooter, animation);
            }
        }
    }

    // フッターキャストを prefab から作る. null なら消す
    public void SetActiveFooterCast(GameObject prefab, bool animation = true)
    {
        // The field is cleared first, so the old cast is never treated as current again, even
        // while it is still fading out.
        GameObject old = _footerCast;
        _footerCast = null;
        if (old != null)
        {
            // A fade runs only when the cast is removed with no replacement. When there is a new
            // prefab, the old one is destroyed at once, because the new cast shares the same root
            // that would be faded.
            if (animation && prefab == null)
            {
                _footerCastRoot.Fade(this, 0.0f, 0.3f, delegate(bool finished)
                {
                    Destroy(old);
                });
            }
            else
            {
                Destroy(old);
            }
        }
        if (prefab != null)
        {
            _footerCast = _footerCastRoot.AddChild(prefab);
            foreach (MUUIButton button in _footerCast.GetComponentsInChildren<MUUIButton>(true))
            {
                // Each lambda captures its own local copy, so every listener reports its own
                // button even in C# versions where the foreach variable is shared across
                // iterations.
                MUUIButton b = button;
                b.onClick.AddListener(() => OnClickButton(b));
            }
            // A new cast is shown only when the footer is not hidden.
            ShowFooterCastRoot(!_isHiddenFooter, animation);
        }
    }

    void ShowFooterCastRoot(bool value, bool animation)
    {
        if (animation)
        {
            _footerCastRoot.Fade(this, value ? 1.0f : 0.0f, 0.3f);
        }
        else
        {
            _footerCastRoot.isShown = value;
        }
    }

    void OnClickButton(MUIButton button)
    {
        if (onClickButton != null)
        {
            onClickButton(button);
        }
    }


}
