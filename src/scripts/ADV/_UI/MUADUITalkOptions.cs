/// <summary>
/// 会話の再生設定(スキップ・オート)
/// </summary>
public class MUADUITalkOptions
{
    bool _isSkip;
    bool _isAuto;

    public bool isSkip { get { return _isSkip; } set { _isSkip = value; } }
    public bool isAuto { get { return _isAuto; } set { _isAuto = value; } }

    /// <summary>
    /// 演出を飛ばして早送りするか(スキップ中)
    /// </summary>
    public bool IsFast()
    {
        // Only skip speeds things up; isAuto changes neither talkSpeed nor fadeSpeed.
        return _isSkip;
    }

    /// <summary>
    /// Both speeds switch together between the skip and default values held in MUADUIOptionSpeed.
    /// </summary>
    public float talkSpeed { get { return IsFast() ? MUADUIOptionSpeed.skipTalkSpeed : MUADUIOptionSpeed.defaultTalkSpeed; } }

    public float fadeSpeed { get { return IsFast() ? MUADUIOptionSpeed.skipFadeSpeed : MUADUIOptionSpeed.defaultFadeSpeed; } }
}
