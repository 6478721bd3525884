/*
 * Test driver for the talk window. Init builds one character and a list of three lines keyed by
 * its imgID. Start shows the first line and builds emotion data from a parsed string, and each key
 * press shows a random line and plays the anger emotion.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTest : MonoBehaviour {

    [SerializeField]
    private MUADUICharInfo _charaPrefab;
    [SerializeField]
    private MUADUITalkWindow _window;

    Dictionary<string, List<string>> _showTalkContainer;
    MUADUITalk _talk;

    // Use this for initialization
    void Start () {

        // Init must run first, since the lookup below reads _showTalkContainer and charInfo, which
        // Init sets.
        Init();

        List<string> list;
        _showTalkContainer.TryGetValue(_charaPrefab.charInfo.imgID, out list);

        Debug.Log(_charaPrefab.charInfo.name);
        _talk = new MUADUITalk(
            _charaPrefab.charInfo.name,
            list[0]
        );

        StartCoroutine(_talk.coTalkStart(0.02f, _window));

        string emotion = "type:anger";
        // Splitting on commas gives one element, type:anger, and the data returned below is not
        // kept.
        List<string> emotionSplit = new List<string>(emotion.Split(','));
        MUADCommand.EmotionData.CreateEmotionData(emotionSplit);
    }

    void Init() {
        MUCharInfo chara = new MUCharInfo("chara1", "臥流\u3000魅々", string.Empty, string.Empty, 0, "blue", string.Empty);
        _charaPrefab.Init(chara);

        List<string> talkA = new List<string>();
        talkA.Add("あああああああ");
        talkA.Add("いいいいいいいい");
        talkA.Add("ううううううう");

        _showTalkContainer = new Dictionary<string, List<string>>();
        _showTalkContainer.Add(chara.imgID, talkA);
    }

    // Update is called once per frame
    void Update () {

        if (Input.anyKeyDown) {

            List<string> list;
            _showTalkContainer.TryGetValue(_charaPrefab.charInfo.imgID, out list);

            // The max is exclusive, so with three lines rand is 0, 1 or 2.
            int rand = UnityEngine.Random.Range(0, list.Count);

            _talk = new MUADUITalk(
                _charaPrefab.charInfo.name,
                list[rand]
            );
            StartCoroutine(_talk.coTalkStart(0.02f, _window));

            StartCoroutine(_charaPrefab.coPlayEmotion("anger", 0.0f, null));
        }
    }
}
