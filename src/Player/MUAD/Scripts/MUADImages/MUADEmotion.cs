/*
 * Plays a talk or anger clip on the attached Animator. The waiting overload can also hold its
 * caller until the clip's length has passed. For that, a helper coroutine clears a shared flag
 * after that time while the main loop polls the flag each frame. The loop breaks to Standby early
 * when the options report fast mode.
 */
using UnityEngine;
using System.Collections;
using MUADCommand;

public class MUADEmotion : MonoBehaviour
{
    private Animator _animator;
    private bool _isWaitEmotion;

    void Start ()
    {
        _animator = this.GetComponent<Animator>();
        _isWaitEmotion = false;
    }

    /// <summary>
    /// Values other than TALK and ANGER play nothing; Start must have run first so _animator is
    /// set.
    /// </summary>
    void PlayEmotion(EMOTION_TYPE type)
    {
        switch (type)
        {
            case EMOTION_TYPE.TALK:
                _animator.Play("talk");
                break;
            case EMOTION_TYPE.ANGER:
                _animator.Play("anger");
                break;
        }
    }

    public IEnumerator coPlayEmotion(EMOTION_TYPE type)
    {
        PlayEmotion(type);
        yield break;
    }

    public IEnumerator coPlayEmotion(EMOTION_TYPE type, MUADUITalkOptions options = null)
    {
        PlayEmotion(type);

        // Waiting one frame lets the Animator enter the new state before its length is read.
        yield return null;

        float wait = _animator.GetCurrentAnimatorStateInfo(0).length;

        _isWaitEmotion = true;
        StartCoroutine(coWaitEmotion(wait));
        while (_isWaitEmotion)
        {
            if (options != null && options.IsFast())
            {
                _animator.Play("Standby");
                break;
            }

            yield return null;
        }
        _isWaitEmotion = false;
    }

    IEnumerator coWaitEmotion(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        _isWaitEmotion = false;
    }
}
