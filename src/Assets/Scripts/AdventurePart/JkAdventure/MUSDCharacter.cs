/*
 * Gives a menu character a sprite loaded by its ID and makes it wander. Update starts coWork
 * whenever no work is running, and each coWork run picks stop, left or right, tweens a short step,
 * then waits 1 to 3 seconds before clearing _isWork. coMovePoint takes over by setting _isWork and
 * stopping the current coWork, then tweens to a target over MOVE_TIME.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (UnityEngine.UI.Image))]
public class MUSDCharacter : MonoBehaviour {

    [SerializeField]
    private string _charID;
    [SerializeField]
    private string _charName;
    [SerializeField]
    private List<string> _talkList;

    /// <summary>
    /// Set true as soon as coWork or coMovePoint begins. Update starts a new coWork only while it
    /// is false, so at most one wander run is active.
    /// </summary>
    bool _isWork;
    readonly float UPDATE_INTERVAL_MIN = 1.0f;
    readonly float UPDATE_INTERVAL_MAX = 3.0f;
    readonly float MOVE_TIME = 5.0f;

    enum MOVE_TYPE {
        STOP = 1,
        LEFT,
        RIGHT,
        Length,
    }

    IEnumerator co;

    #region Property

    public string charID {
        get { return _charID; }
    }
    public string charName {
        get { return _charName; }
    }
    public List<string> talkList {
        get { return _talkList; }
    }

    #endregion

    // Use this for initialization
    void Start () {

        //オブジェクトの名前をIDにして画像表示
        this.gameObject.name = _charID;
        this.GetComponent<UnityEngine.UI.Image>().sprite
            = Resources.Load<Sprite>("AdventurePart/DebugUI/" + _charID);
        _isWork = false;
    }

    void Update() {
        if (!_isWork) {
            co = coWork();
            StartCoroutine(co);
        }
    }

    /// <summary>
    /// 指定地点まで移動
    /// </summary>
    public IEnumerator coMovePoint(Vector3 targetPos) {

        // Nothing here sets _isWork back to false, so after this move the character stops
        // wandering.
        _isWork = true;
        StopCoroutine(co);
        // A positive x scale faces right and a negative one faces left; e.g. moving from x 0 to a
        // target at x 50 sets the scale to (0.2, 0.2, 0.2).
        if (this.transform.localPosition.x < targetPos.x) {
            this.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        else {
            this.transform.localScale = new Vector3(-0.2f, 0.2f, 0.2f);
        }

        uTools.uTweenPosition.Begin(this.gameObject, this.transform.localPosition, targetPos, MOVE_TIME, 0.0f);

        yield return new WaitForSeconds(MOVE_TIME);
    }

    IEnumerator coWork() {

        _isWork = true;

        // The integer Range excludes its max, so val is 1, 2 or 3, matching STOP, LEFT and RIGHT;
        // the default case is not reached.
        int val = UnityEngine.Random.Range(1, 4);
        MOVE_TYPE type = (MOVE_TYPE)val;

        Vector3 vec3 = Vector3.zero;

        switch (type) {
            case MOVE_TYPE.STOP:
                break;

            case MOVE_TYPE.LEFT:
                vec3 = this.transform.localPosition + new Vector3(-10.0f, 0.0f, 0.0f);
                this.transform.localScale = new Vector3(-0.2f, 0.2f, 0.2f);
                break;

            case MOVE_TYPE.RIGHT:
                vec3 = this.transform.localPosition + new Vector3(10.0f, 0.0f, 0.0f);
                this.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                break;

            default:
                break;
        }

        //移動
        if (vec3 != Vector3.zero) {
            // STOP leaves vec3 at zero, so no tween starts; a step that lands exactly on the
            // origin is skipped the same way.
            uTools.uTweenPosition.Begin(this.gameObject, this.transform.localPosition, vec3, 1.0f, 0.0f);
        }

        float wait = UnityEngine.Random.Range(UPDATE_INTERVAL_MIN, UPDATE_INTERVAL_MAX);
        yield return new WaitForSeconds(wait);
        _isWork = false;
    }
}
