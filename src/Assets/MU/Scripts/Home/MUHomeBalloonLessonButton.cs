using UnityEngine;
using UnityEngine.UI;
using UU;

/// <summary>
/// Swaps in a stop button while a lesson runs.
/// </summary>
public class MUHomeBalloonLessonButton : MUHomeBalloonButton {
    [SerializeField]
    private MUUIButton _stopButton;

    /// <summary>
    /// The getter reads the stop button's own active flag. The setter shows exactly one of the two
    /// buttons.
    /// </summary>
    public bool isDuringLesson {
        get{ return _stopButton.gameObject.activeSelf; }
        set {
            _stopButton.SetActive(value);
            _button.SetActive(!value);
        }
    }
}
