/*
 * Drives a UI bar and optional text: the fill image's width tracks a fraction from 0 to 1, and the
 * text shows either "current/max" or a remaining count ("あと N"). Callers set the limits with
 * BarSettingUpdate or its mission variant. They then pass values through the SetBarValue
 * overloads, which either resize the fill at once through SetBarDirectValue or tween it through
 * BarAnimationFix. _currentbarvalue holds the last animated fraction, so each tween starts where
 * the previous one ended. The training-scene path locks the UI, plays one full fill per level in
 * MaxAnimation, then fills to the final fraction and unlocks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

//--------------------------------------------------------
// 上下左右のゲージアクションを提供するスクリプトです 
//--------------------------------------------------------
public class MUUIGauge: MonoBehaviour {
    /// <summary>
    /// Width bounds of the fill image: fraction 0 maps to widthminvalue (30), and fraction 1 maps
    /// to widthmaxvalue, which follows the serialized rect's current width less 14.
    /// </summary>
    private const float widthminvalue = 30f;
    private float widthmaxvalue { get { return rect.sizeDelta.x - 14; } }
    private float heightvalue { get { return rect.sizeDelta.y - 12; } }

    public enum GaugeType {
		LeftToRight,	//左から右
		RightToLeft,	//右から左
		TopToDown,		//上から下
		BottomToUp		//下から上
	}

    [SerializeField]
    private GaugeType _type;
    [SerializeField]
    private int _minValue;        //ゲージのスタートの値
    [SerializeField]
    private int _maxValue;        //ゲージの最大値
    
    /// <summary>
    /// _currentvalue is the last integer value given and feeds the remaining and rate texts;
    /// _currentbarvalue is the fraction the next tween starts from.
    /// </summary>
    private int _currentvalue;
    private float _currentbarvalue;

    [SerializeField]
    private RectTransform rect;

    public Image frontImage; //ゲージの値を示す画像

    [SerializeField]
    [Range(0.0f, 1.0f)]
    private float _value;
    [SerializeField]
    private Text _valuetext;   //ゲージの値を示すテキスト
    [SerializeField]
    private bool _isratetext;

    [HideInInspector]
    public float animationspeed = 0.3f;
    [HideInInspector]
    public float animationdelay = 0.05f;

    [SerializeField]
    private bool isAnimation = true;
    [SerializeField]
    private bool isAutoText = true;


    /// <summary>
    /// Stores the new limits and flags; with auto text on, the text shows "min/max" in rate mode,
    /// else the remaining count, e.g. max 10 and _currentvalue 3 give "あと 7".
    /// </summary>
    public void BarSettingUpdate(int min, int max, bool isanimation = true, bool isautotext = true)
    {
        _minValue = min;
        _maxValue = max;

        isAnimation = isanimation;
        isAutoText = isautotext;

        if (isautotext)
        {
            if (_isratetext)
            {
                SetText(_minValue.ToString() + "/" + _maxValue.ToString());
            }
            else
            {
                SetText("あと " + (_maxValue - _currentvalue).ToString());
            }
        }
    }

    /// <summary>
    /// Same limits update, but writes "min/max" whatever the auto-text and rate flags are.
    /// </summary>
    public void BarSettingUpdateForMission(int min, int max, bool isanimation, bool isautotext)
    {
        _minValue = min;
        _maxValue = max;

        isAnimation = isanimation;
        isAutoText = isautotext;

        SetText(_minValue.ToString() + "/" + _maxValue.ToString());
    }



    /// <summary>
    /// Maps current to a fraction as SetBarValue does, writes "current/max" and resizes at once
    /// without tweening, e.g. min 0, max 4, current 1 gives 0.25.
    /// </summary>
    public void SetBarValueForMission(int current, bool forceanimation = false)
    {
        if (current == 0)
        {
            _currentvalue = current;
            frontImage.gameObject.SetActive(false);
        }
        float value = (_minValue + current) / (float)_maxValue;

        SetText(current.ToString() + "/" + _maxValue.ToString());

        SetBarDirectValue(value);
    }

    /// <summary>
    /// Integer entry point: converts the count to a fraction of _maxValue and then either tweens or
    /// resizes the fill.
    /// </summary>
    public void SetBarValue(int current, bool forceanimation = false)
    {
        if (current == 0)
        {
            _currentvalue = 0;
            frontImage.gameObject.SetActive(false);
        }
        // _currentvalue was just zeroed, so this branch runs for every zero input: only the text
        // changes and the hidden bar keeps its width.
        if (_currentvalue == 0 && current == 0)
        {
            if (isAutoText)
            {
                SetText("あと 0");
            }
            
            if (_isratetext)
            {
                if (isAutoText)
                {
                    SetText(_currentvalue.ToString() + "/" + _maxValue.ToString());
                }
            }
            else
            {
                if (isAutoText)
                {
                    SetText("あと " + _maxValue.ToString());
                }
            }
            return;
        }

        // Example: min 0, max 20, current 5 gives (0 + 5) / 20 = 0.25.
        float value = (_minValue + current) / (float)_maxValue;

        // Set before tweening because the completion callback of BarAnimationFix builds its text
        // from this value.
        _currentvalue = current;

        // forceanimation tweens even when isAnimation is off.
        if (forceanimation)
        {
            BarAnimationFix(value);
        }
        else if (isAnimation)
        {
            BarAnimationFix(value);
        }
        else
        {
            SetBarDirectValue(value);
        }

    }

    /// <summary>
    /// Takes the fraction itself instead of a count; zero hides the fill and zeroes _currentvalue.
    /// </summary>
    public void SetBarValue(float current, bool forceanimation = false)
    {
        _currentbarvalue = current;

        if (current == 0)
        {
            _currentvalue = 0;
            frontImage.gameObject.SetActive(false);
        }

        if (forceanimation)
        {
            BarAnimationFix(current);
        }
        else if (isAnimation)
        {
            BarAnimationFix(current);
        }
        else
        {
            SetBarDirectValue(current);
        }
    }

    /// <summary>
    /// Example: rect width 214 gives a max of 200, so val 0.5 sets width 30 + 170 × 0.5 = 115; the
    /// fill stays visible for any nonzero val.
    /// </summary>
    private void SetBarDirectValue(float val)
    {
        if (val == 0)
        {
            frontImage.gameObject.SetActive(false);
        }
        else
        {
            frontImage.gameObject.SetActive(true);
        }

        frontImage.rectTransform.sizeDelta = new Vector2( widthminvalue + (widthmaxvalue - widthminvalue) * val,frontImage.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// The Text field may be unset, and then every text update here does nothing.
    /// </summary>
    public void SetText(string text)
    {
        if (_valuetext != null)
        {
            _valuetext.text = text;
        }
    }

    /// <summary>
    /// current is the count the final fill represents and maxcount is the number of full fills
    /// played first; Comp is called only if maxcount is nonzero or the final fraction is zero,
    /// while UpdateUI is called at the end either way.
    /// </summary>
    public void SetBarValueTrainingScene(int current, int maxcount, Action Comp, Action UpdateUI)
    {
        if (current == 0)
        {
            _currentvalue = 0;
            frontImage.gameObject.SetActive(false);
        }

        //currentはジャンクリア数
        float value = (_minValue + current) / (float)_maxValue;

        _currentvalue = current;

        // Stays locked until MaxAnimation reaches count 0, where every branch calls UnlockUI.
        MUGameManager.instance.LockUI();

        MaxAnimation(maxcount, value, Comp, (maxcount == 0) ? false : true, UpdateUI);
    }

    /// <summary>
    /// Recursive: while count is above 0 it fills from _currentbarvalue to full, resets to empty
    /// and calls itself with count − 1. At count 0 it either hides the bar at once or tweens to
    /// finval, then runs the callbacks and unlocks. For example, count 2 and finval 0.4 play two
    /// full fills, then 0 → 0.4.
    /// </summary>
    private void MaxAnimation(int count,float finval,Action Comp,bool islevelup, Action UpdateUI)
    {
        frontImage.gameObject.SetActive(true);

        float tarval = 1f;

        RectTransform rect = frontImage.rectTransform;
        UUUpdates updates = new UUUpdates();
        // A zero final fraction skips the tween, so the callbacks and the unlock run at once.
        if (count == 0)
        {
            if (finval == 0)
            {
                frontImage.gameObject.SetActive(false);
                SetText("あと " + (_maxValue - _currentvalue).ToString());
                if(Comp != null)
                Comp();
                UpdateUI();
                MUGameManager.instance.UnlockUI();
            }
            else
            {
                updates.Play(new List<UUUpdate>()
                {
                    UUStandardAnimation.GetLinear(0.5f,0.1f,_currentbarvalue,finval,(float value) =>
                    {
                        rect.SetWidth(widthminvalue + (widthmaxvalue - widthminvalue) * value);
                        // Rounds up, e.g. max 10 at 0.35 gives ceil(6.5) = "あと 7".
                        SetText("あと "+Mathf.CeilToInt(_maxValue - _maxValue * value).ToString());
                    },(bool c) =>
                    {
                        _currentbarvalue = finval;
                    })
                }, (bool d) =>
                {
                    UpdateUI();
                    if (islevelup)
                    {
                        if(Comp != null)
                        Comp();
                    }
                    MUGameManager.instance.UnlockUI();
                });
            }
        }
        else
        {
            updates.Play(new List<UUUpdate>()
            {
                UUStandardAnimation.GetLinear(1f,animationdelay,_currentbarvalue, tarval,(float value) =>
                {
                rect.SetWidth(widthminvalue + (widthmaxvalue - widthminvalue) * value);

                // These level fills round down instead, so the same 6.5 shows "あと 6".
                SetText("あと " + Mathf.Floor(_maxValue - _maxValue * value).ToString());
                }
                , (bool finished) =>
                {
                    // Resets to empty before recursing so the next fill starts from zero.
                    _currentbarvalue = 0;
                    rect.SetWidth(widthminvalue);
                    MaxAnimation(count-1, finval,Comp, true, UpdateUI);
                })
            }, (bool finished) =>
            {
            });
        }

        // Each call starts its own loop that advances this call's updates by the frame time.
        this.Loop(() =>
        {
            return updates.Update(Time.deltaTime);
        });


    }

    private void BarAnimationTraining(float toval,int maxcount)
    {
    }

    /// <summary>
    /// Tweens the fill width from _currentbarvalue to toval, then records toval, hides the fill if
    /// toval is zero and refreshes the auto text from _currentvalue.
    /// </summary>
    private void BarAnimationFix(float toval)
    {
        frontImage.gameObject.SetActive(true);

        RectTransform rect = frontImage.rectTransform;
        UUUpdates updates = new UUUpdates();
        updates.Play(new List<UUUpdate>()
        {
            UUStandardAnimation.GetLinear(animationspeed,animationdelay,_currentbarvalue,toval,(float value) =>
            {
                rect.SetWidth(widthminvalue + (widthmaxvalue-widthminvalue) * value);
            }
            , (bool finished) =>
            {
                // Recording the target here lets the next tween start from this point; the direct
                // path does not update it.
                _currentbarvalue = toval;

                if (toval == 0)
                {
                    frontImage.gameObject.SetActive(false);
                }

                if(_valuetext != null && isAutoText)
                {
                    if (_isratetext == true)
                    {
                        SetText(_currentvalue.ToString() + "/" + _maxValue.ToString());
                    }
                    else
                    {
                        SetText("あと " + (_maxValue - _currentvalue).ToString());
                    }
                }
            })
        }, (bool finished) =>
        {
        });

        this.Loop(() =>
        {
            return updates.Update(Time.deltaTime);
        });
    }
}
