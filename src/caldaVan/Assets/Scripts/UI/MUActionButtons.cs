/*
 * Gathers four action buttons into one onPress event that carries which button fired: the main
 * button reports None, and the coloured ones report their colour. InvokeClick lets code simulate a
 * tap without touch input. It sends the chosen button its press and then, 0.2 seconds later, its
 * release.
 */
using UnityEngine;
using System;

public class MUActionButtons : MonoBehaviour {

    [SerializeField] private MUActionButton _main;
    [SerializeField] private MUActionButton _red;
    [SerializeField] private MUActionButton _yellow;
    [SerializeField] private MUActionButton _green;

    /* ------------------------------------------
	 * public event
	 * ------------------------------------------ */
	#region public event

	/// <summary>
	/// タッチイベント
	/// </summary>
	public event Action<MUActAttr> onPress;

	#endregion

    /// <summary>
    /// The subscriptions are made in Awake, so onPress only receives button presses that happen
    /// after this object has awoken; the null check skips raising the event when nobody is
    /// listening.
    /// </summary>
    void Awake() {
        _main.onPress += () => { if (onPress != null) { onPress(MUActAttr.None);} };
        _red.onPress += () => { if (onPress != null) { onPress(MUActAttr.Red);} };
        _yellow.onPress += () => { if (onPress != null) { onPress(MUActAttr.Yellow);} };
        _green.onPress += () => { if (onPress != null) { onPress(MUActAttr.Green);} };
    }

    /// <summary>
    /// Any attribute outside the four handled cases falls through the switch and simulates no
    /// click.
    /// </summary>
    public void InvokeClick(MUActAttr sa) {
        switch (sa) {
        case MUActAttr.None: {
            InvokeClickEmulation( _main);
            break;
        }
        case MUActAttr.Red: {
            InvokeClickEmulation(_red);
            break;
        }
                
        case MUActAttr.Yellow: {
            InvokeClickEmulation(_yellow);
            break;
        }
        case MUActAttr.Green: {
            InvokeClickEmulation(_green);
            break;
        }
        }       
    }

    private void InvokeClickEmulation(MUActionButton button) {
        button.InvokePress();
        // The release is delayed through this component, so a tap is seen as held for 0.2 seconds
        // before it is let go.
        UUExtEventDelegator.DelayActionWithSeconds(this, () => {
            button.InvokeUp();
        }, 0.2f);
    }
}
