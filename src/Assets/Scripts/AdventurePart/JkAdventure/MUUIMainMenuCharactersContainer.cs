/*
 * Runs the main menu's character display. On start it picks one SD character at random and shows a
 * random line from it. Each click that hits a collider then starts coAction for the MUSDCharacter
 * on that object. If that character differs from the one shown, coAction first waits for coWork,
 * which fades the featured character out, loads the new sprite, resets its info and slides it back
 * in. _isWork drops clicks while a swap runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uTools;

public class MUUIMainMenuCharactersContainer : MonoBehaviour {

    [SerializeField]
    private MUADUICharInfo _character;
    [SerializeField]
    private GameObject _sdCharacterContainer;
    [SerializeField]
    private List<MUSDCharacter> _sdCharacterList;
    [SerializeField]
    private MUADUITalkWindow _talkwindow;

    MUADUITalk _talk;
    /// <summary>
    /// Set only for the length of coWork; Update drops clicks while it is true.
    /// </summary>
    bool _isWork;

    /// <summary>
    /// A swap slides the character right by 100 units, from x -450 to -350 at y -150, over
    /// MOVE_TIME.
    /// </summary>
    readonly Vector3 MOVE_START_POS = new Vector3(-450.0f, -150.0f, 0.0f);
    readonly Vector3 MOVE_END_POS = new Vector3(-350.0f, -150.0f, 0.0f);
    readonly float MOVE_TIME = 0.25f;

    #region Init().Start().Update()

    /// <summary>
    /// 初期設定
    /// </summary>
    void Init() {

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1.
        int rand = UnityEngine.Random.Range(0, _sdCharacterList.Count);
        MUSDCharacter sdc = _sdCharacterList[rand];

        // This gives coAction a non-null _talk to test before any click.
        _talk = new MUADUITalk(
            sdc.charName,
            sdc.talkList[UnityEngine.Random.Range(0, sdc.talkList.Count)]
        );

        StartCoroutine(coAction(sdc, 0.1f));

        _talkwindow.SetActiveName(false);
    }

    // Use this for initialization
    void Start () {
        Init();
    }
    
    // Update is called once per frame
    void Update () {

        if (Input.GetMouseButtonDown(0)) {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {

                // The check comes after the raycast, so a click during a swap is discarded, not
                // queued.
                if (_isWork) {
                    return;
                }

                MUSDCharacter sdc = hit.collider.gameObject.GetComponent<MUSDCharacter>();
                StartCoroutine(coAction(sdc, 0.0f));
            }
        }
    }

    #endregion

    /// <summary>
    /// 主人公の名前で
    /// sdキャラの移動アニメーションしながらターゲットの位置まで移動する
    /// </summary>
    public void MovePoint(Vector3 targetPos) {
        string playerID = _character.charInfo.name;

        // Only the first SD character whose charName matches the shown character's name is moved.
        foreach (var data in _sdCharacterList) {
            if (playerID != data.charName) {
                continue;
            }

            StartCoroutine(data.coMovePoint(targetPos));
            break;
        }
    }

    /// <summary>
    /// 獲得したSDキャラに基づいて
    /// 入れ替わりと会話をする
    /// </summary>
    IEnumerator coAction(MUSDCharacter sdc, float delay) {

        if (delay > 0.0f) {
            yield return new WaitForSeconds(delay);
        }

        // A swap happens only when the SD object's name differs from the shown imgID; otherwise
        // the character just talks.
        if (sdc.name != _character.charInfo.imgID) {
            yield return StartCoroutine(coWork(sdc));
        }

        // A line still playing is not interrupted.
        if (!_talk.isPlaying) {
            int rand = UnityEngine.Random.Range(0, sdc.talkList.Count);
            _talk = new MUADUITalk(sdc.charName, sdc.talkList[rand]);
            float defaultTalkSpeed = 0.02f;
            StartCoroutine(_talk.coTalkStart(defaultTalkSpeed, _talkwindow));
        }
    }

    /// <summary>
    /// 主人公キャラを次の人へ変更する
    /// </summary>
    IEnumerator coWork(MUSDCharacter sdc) {

        _isWork = true;

        uTweenAlpha.Begin(_character.gameObject, MOVE_TIME, 0.0f, 1.0f, 0.0f);
        yield return new WaitForSeconds(MOVE_TIME);
        
        Sprite sp = null;
        bool loaded = false;
        // The callback sets loaded on both success and failure, so the wait ends either way. On
        // failure the old sprite stays.
        MUADResources.LoadChara(sdc.charID + "/" + sdc.charID + "_normal", (result) => {
            if(result.code == UUResources.Code.Success) {
                sp = result.asset;
            }
            loaded = true;
        });
        while (!loaded) {
            yield return null;
        }

        if (sp != null) {
            _character.GetComponent<UnityEngine.UI.Image>().sprite = sp;
        }

        MUCharInfo ci = new MUCharInfo(
            sdc.charID, 
            sdc.charName, 
            string.Empty, 
            string.Empty, 
            0,
            string.Empty,
            string.Empty
        );
        _character.Init(ci);

        _character.transform.localPosition = MOVE_START_POS;
        uTweenPosition.Begin(_character.gameObject, _character.transform.localPosition, MOVE_END_POS, MOVE_TIME, 0.0f);
        uTweenAlpha.Begin(_character.gameObject, MOVE_TIME, 0.0f, 0.0f, 1.0f);

        yield return new WaitForSeconds(MOVE_TIME);

        // Frees the replaced sprite once nothing references it.
        Resources.UnloadUnusedAssets();

        _isWork = false;
    }
}
