/*
 * Drives the action-part HUD. It writes the score, combo, magical box and coin counts into their
 * labels and forwards the pause button to the onPause event. It also animates a score gauge toward
 * a target width. SetScoreGauge turns a rank and a fraction into that target after a 0.5 second
 * delay. FixedUpdate then eases the gauge's width and the suction point's x position toward the
 * target on each physics step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUUIActionPart : UUUIAlphaAnimationCanvasGroup {

    private const float VoltageMaxWidth = 306;          // 電圧の幅Max
    private const float SkillMaxHeight = 189;           // 必殺技ゲージのMax

    [SerializeField] private RectTransform _footer;

    [SerializeField] private Transform _gaugeSuction;
    [SerializeField] private Transform[] _magicalBoxSuction;

    [SerializeField] private Text _textScore;
    [SerializeField] private RectTransform _scoreGauge;
    [SerializeField] private Text[] _textMagicalBoxCount;
    [SerializeField] private Text _textCoinCount;
    [SerializeField] private MUUIButton _pauseButton;

    [SerializeField] private MUACUIComboCount _uiComboCount;
    [SerializeField] private MUACUISkillInfo _uiSkillInfo;

    /// <summary>
    /// These are the gauge widths at each rank boundary; rank r spans entries r and r+1, so the
    /// valid ranks are 0 to 3.
    /// </summary>
    private static readonly float[] ScoreRankWidth = { 0,      438,    1004,   1414,   1476 };
    private float _targetScorePosition;

    public RectTransform footer { get { return _footer; } }


    public MUACUIComboCount uiComboCount { get { return _uiComboCount; } }
    public MUACUISkillInfo uiSkillInfo { get { return _uiSkillInfo;} }

    public Transform gaugeSuction { get { return _gaugeSuction; } }
    /// <summary>
    /// The rare level's enum value is used directly as the array index, so the array must have one
    /// entry per level, in enum order.
    /// </summary>
    public Transform GetMagicalBoxSuction(Weltavan.ActionPart.Stage.MagicalBoxRareLevel level) { return _magicalBoxSuction[(int)level]; }
    public bool isActivePauseButton { get { return _pauseButton.interactable; } set { _pauseButton.interactable = value; } }

    /* ------------------------------------------
	 * public event
	 * ------------------------------------------ */
	#region public event

	/// <summary>
	/// ポーズボタン発動イベント
	/// </summary>
	public event Action onPause;

	#endregion

    public void ResetInfo() {
        _uiComboCount.SetCount(0);
        SetScore(0);
        SetMagicalBoxCount(0);
        SetCoinCount(0);
    }

    public void SetScoreGauge(int rank, float value) {
        value = Mathf.Clamp01(value);
        // The value is clamped first, so zero or any negative value leaves the current target
        // unchanged.
        if (value == 0f) { return; }
        
        float left = ScoreRankWidth[rank];
        float right = ScoreRankWidth[rank + 1];
        // Linear interpolation inside the rank's span; for example, rank 1 with value 0.5 gives
        // 0.5 * (1004 - 438) + 438 = 721.
        float next = value * (right - left) + left;

        // The new target is applied after 0.5 seconds, so the gauge only starts moving once that
        // delay has passed.
        UUExtEventDelegator.DelayActionWithSeconds(this,() => {
            _targetScorePosition = next;
        }, 0.5f);
    }

    private void FixedUpdate() {
        float v = _scoreGauge.rect.width;

        if (v != _targetScorePosition) {
            // The gauge is hidden while it is resized and shown again only once its width is at
            // least 1.
            UUExt.SetActive(_scoreGauge, false);
            // Each step closes a fixed share of the remaining gap; for example, at a 0.02 s step
            // it closes 10%, so going from 0 toward 721 first reaches 72.1.
            v += (_targetScorePosition - v) * Time.deltaTime * 5f;
            // Snapping once the width is within 0.5 of the target ends the easing; without it the
            // width would only keep getting closer and never match.
            if (Mathf.Abs(_targetScorePosition - v) < 0.5f) {
                v = _targetScorePosition;
            }
            UUExt.SetActive(_scoreGauge, v >= 1f);      // だって黒になるからさ......
            UUExt.SetLocalPositionX(_gaugeSuction, v);
            UUExt.SetWidth(_scoreGauge, v);
        }
    }

    public void SetScore(int score) {
        // Zero-padded to seven digits; for example, 1234 shows as "0001234".
        _textScore.text = string.Format("{0:D7}", score);
    }
    public void SetMagicalBoxCount(Weltavan.ActionPart.Stage.MagicalBoxRareLevel level, int count) {
        _textMagicalBoxCount[(int)level].text = count.ToString();
    }
    /// <summary>
    /// Writes the same count into every rare level's label; ResetInfo uses this to clear them all.
    /// </summary>
    public void SetMagicalBoxCount(int count) {
        string t = count.ToString();
        for (int i = 0; i < _textMagicalBoxCount.Length; i++) {
            _textMagicalBoxCount[i].text = t;
        }
    }
    public void SetCoinCount(int count) {
        _textCoinCount.text = count.ToString();
    }

    public void OnPause () {
        if (onPause != null) {
            onPause();
        }
    }
}
