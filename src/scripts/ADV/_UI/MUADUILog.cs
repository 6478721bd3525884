/*
 * Keeps the adventure log. AddLog and AddErrowLog each instantiate a text prefab under content,
 * and AddLog puts a divider prefab after each entry. ResetReadPlace moves the scrollbar to 0 on
 * the next frame, and closing hides the log and then runs the LogOptionReleace callback.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

/// <summary>
/// アドベンチャーパートのログを管理するスクリプト
/// </summary>
public class MUADUILog : MonoBehaviour
{
    [SerializeField]
    GameObject cutLinePrefab;

    /// <summary>
    /// ログのプレファブ
    /// </summary>
    [SerializeField]
    GameObject logPartText;
    /// <summary>
    /// ログを出力する枠
    /// </summary>
    [SerializeField]
    GameObject content;
    /// <summary>
    /// ログのテキスト
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Text _log;


    [SerializeField]
    Scrollbar _bar;

    public System.Action LogOptionReleace;

    /// <summary>
    /// 再生位置リセット
    /// </summary>
    public void ResetReadPlace()
    {
        StartCoroutine(coResetReadPlace());
    }

    IEnumerator coResetReadPlace()
    {

        // The scrollbar value is set on the frame after the call, not immediately.
        yield return null;

        _bar.value = 0f;
    }


    /// <summary>
    /// ログのゲットとセット
    /// </summary>
    public string log { get { return _log.text; } set { _log.text = value; } }

    /// <summary>
    /// 名前とログをアドバンス内から入力してあげる
    /// </summary>
    /// <param name="name"></param>
    /// <param name="text"></param>
    public void AddLog(string name, string text)
    {


        GameObject obj = Instantiate(logPartText, content.transform, false) as GameObject;

        var textObj = obj.GetComponent<UnityEngine.UI.Text>();

        textObj.transform.localScale = Vector3.one;
        //The Name
        if (name != string.Empty)
        {
            // Name "A" with text "t" gives "\nA\nt\n"; an empty name gives "\nt\n".
            textObj.text += "\n" + name + "\n" + text + "\n";
        }
        else
        {
            textObj.text += "\n" + text + "\n";
        }


        GameObject obj2 = Instantiate(cutLinePrefab, content.transform, false) as GameObject;

        obj2.transform.localScale = Vector3.one;
    }

    public void AddErrowLog(string place, string name)
    {
        GameObject obj = Instantiate(logPartText, content.transform, false) as GameObject;

        var textObj = obj.GetComponent<UnityEngine.UI.Text>();

        textObj.transform.localScale = Vector3.one;

        // Error entries put place and name on one line separated by two spaces, with no divider
        // after them.
        textObj.text += "\n" + place + "  " + name;
    }

    public void OnPushCloseButton()
    {
        this.SetActive(false);

        // Only invoked when something has subscribed, so closing also works without a listener.
        if(LogOptionReleace != null)
        {
            LogOptionReleace();
        }
    }



}
