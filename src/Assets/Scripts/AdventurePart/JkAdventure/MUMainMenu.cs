/*
 * Shows a randomly chosen character on the main menu, and lets a click on another character's 2D
 * collider bring that character up. Init picks the first character after a 0.1 second delay.
 * coAction swaps the portrait through coWork only when a different character is picked, then
 * starts a random talk line unless one is still playing. The _isWork flag, set during the swap
 * animation, blocks new clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MUMainMenu : MonoBehaviour
{
    [SerializeField] private MUADUICharInfo _Character;
    [SerializeField] private MUADUITalkWindow _talkWindow;
    [SerializeField] private List<MUSDCharacter> _sdCharList;
    [SerializeField] private float _talkSpeed;
    /// <summary>
    /// The portrait slides 100 units right, from S_POSITION to E_POSITION, as it fades in.
    /// </summary>
    private readonly Vector3 S_POSITION = new Vector3(-450f, -150f, 0f);
    private readonly Vector3 E_POSITION = new Vector3(-350f, -150f, 0f);
    private MUADUITalk _talk;
    private bool _isWork;

    private void Init()
    {
        int rand = Random.Range(0, _sdCharList.Count);
        MUSDCharacter sdChar = _sdCharList[rand];
        // Creating a talk here means coAction can read _talk.isPlaying on its first run without a
        // null reference.
        _talk = new MUADUITalk(sdChar.charName, sdChar.talkList[Random.Range(0, sdChar.talkList.Count)]);

        StartCoroutine(coAction(sdChar, 0.1f));
        _talkWindow.SetActiveName(false);
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 pos = Input.mousePosition;

            // Finds the collider under the click, and a click that lands on one starts that
            // character's action.
            Collider2D col = Physics2D.OverlapPoint(pos);

            if (col && !_isWork)
            {
                MUSDCharacter sdChar = col.GetComponent<MUSDCharacter>();
                StartCoroutine(coAction(sdChar));
            }
        }
    }

    private IEnumerator coAction(MUSDCharacter sdChar, float delay = 0f)
    {
        if (delay != 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Matches the clicked object's name against the shown portrait's image ID, so clicking the
        // current character only starts a new line.
        if (sdChar.name != _Character.charInfo.imgID)
        { 
            yield return StartCoroutine(coWork(sdChar));
        }

        // A line that is still playing is left to finish rather than being cut off.
        if (!_talk.isPlaying)
        {
            int rand = Random.Range(0, sdChar.talkList.Count);
            _talk = new MUADUITalk(sdChar.charName, sdChar.talkList[rand]);
            StartCoroutine(_talk.coTalkStart(_talkSpeed, _talkWindow));
        }
    }

    private IEnumerator coWork(MUSDCharacter sdChar)
    {
        Sprite sprite = null;

        // The callback stores the sprite only on result code 0, and the loop below waits until it
        // arrives.
        MUADResources.LoadChara(sdChar.charID + "/" + sdChar.charID + "_normal", (result) =>
        {
            if (result.code == 0)
            {
                sprite = result.asset;
            }
        });

        while (sprite == null)
        {
            yield return null;
        }

        _isWork = true;

        // The old portrait fades out over 0.25 seconds before the sprite is swapped, then the new
        // one slides and fades in.
        uTools.uTweenAlpha.Begin(_Character.gameObject, 0.25f, 0f, 1f, 0f);

        yield return new WaitForSeconds(0.25f);

        _Character.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        MUCharInfo ci = new MUCharInfo(sdChar.charID, sdChar.charName, string.Empty, string.Empty, 0, string.Empty, string.Empty);
        _Character.Init(ci);
        _Character.transform.localPosition = S_POSITION;
        uTools.uTweenPosition.Begin(_Character.gameObject, _Character.transform.localPosition, E_POSITION, 0.25f, 0f);
        uTools.uTweenAlpha.Begin(_Character.gameObject, 0.25f, 0f, 0f, 1f);

        yield return new WaitForSeconds(0.25f);

        Resources.UnloadUnusedAssets();
        _isWork = false;
    }
}
