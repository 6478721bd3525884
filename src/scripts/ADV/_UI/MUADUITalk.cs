/*
 * Shows one line of dialogue in a talk window, one character at a time, inside a coroutine. Finish
 * lets the caller cut the reveal short, and isPlaying is true while the coroutine runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 一回分のせりふ. 一文字ずつ会話ウインドウに出す
/// </summary>
public class MUADUITalk
{
    string _name;
    string _text;
    bool _isPlaying;
    /// <summary>
    /// Never reset, so once Finish is called, any later run shows the whole text at once.
    /// </summary>
    bool _isFinish;

    public MUADUITalk(string name, string text)
    {
        _name = name;
        _text = text;
    }

    public bool isPlaying { get { return _isPlaying; } }

    /// <summary>
    /// 残りを一度に出す
    /// </summary>
    public void Finish()
    {
        _isFinish = true;
    }

    /// <param name="speed">一文字の秒数(0なら一度に出す)</param>
    public IEnumerator coTalkStart(float speed, MUADUITalkWindow window)
    {
        _isPlaying = true;
        window.talkName = _name;

        // Prefixes from one character up to length minus one are shown, stopping early when speed
        // is 0 or less or Finish is set. The full text is always set after the loop. For example,
        // "abc" shows "a", "ab", then "abc".
        for (int i = 1; i < _text.Length && 0f < speed && !_isFinish; ++i)
        {
            window.talkText = _text.Substring(0, i);
            yield return new WaitForSeconds(speed);
        }

        window.talkText = _text;
        _isPlaying = false;
    }
}
