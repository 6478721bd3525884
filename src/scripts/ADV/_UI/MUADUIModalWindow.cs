/*
 * Shows a set of choices and waits for one. coWorkModalWindow runs in order: create a button per
 * choice text, scale them open, poll until one becomes non-interactable (MUADUIButton.OnPush does
 * this on click), scale them closed, then destroy them. The picked button's index selects the
 * matching root entry, exposed through selectResult, and isSelecting is true while waiting. Init
 * runs from Start, so the lists exist only after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class MUADUIModalWindow : MonoBehaviour
{

    #region フィールド変数

    [SerializeField]
    Image _modalWindowRange;

    [SerializeField]
    GameObject _basePrefab;

    /// <summary>
    /// 生成したモーダルウインドウのボタンたちが格納されているリスト
    /// モーダルウインドウの数はプレファブを見て
    /// </summary>
    List<Button> _selectButtonList;

    /// <summary>
    /// 選択の結果（テキストファイルの項目にあるもの）
    /// 選択肢が選ばれた瞬間に更新
    /// </summary>
    List<string> _resultList;

    /// <summary>
    /// 現在選択中かどうか
    /// </summary>
    bool _isSelecting;
    /// <summary>
    /// 選択肢で選ばれた選択肢
    /// </summary>
    string _selectResult;

    #endregion


    /// <summary>
    /// Buttons start at half scale and tween to full size over SPEED seconds; closing reverses
    /// this.
    /// </summary>
    Vector3 CLOSE_SCALE = new Vector3(0.5f, 0.5f, 0.5f);
    readonly float SPEED = 0.4f;

    #region プロパティ
    public bool isSelecting { get { return _isSelecting; } }

    public string selectResult { get { return _selectResult; } }

    #endregion

    void Start()
    {
        Init();
    }

    void Init()
    {
        _selectButtonList = new List<Button>();

        _resultList = new List<string>();

        _isSelecting = false;

        _selectResult = string.Empty;
    }

    public IEnumerator coWorkModalWindow(List<string> select, List<string> root)
    {
        Debug.Log(select.Count);
        Debug.Log(root.Count);

        // select and root pair up by index: select gives the button texts, root gives the result
        // for each.
        CreateModalWindows(select, root);

        yield return StartCoroutine(coShowModalWindows());

        yield return StartCoroutine(coSelectModalWindow());

        yield return StartCoroutine(coCloseModalWindows());

        DeleteModalWindows();
    }


    /// <summary>
    /// 選択肢を生成してあげる関数
    /// </summary>
    /// <param name="select"></param>
    void CreateModalWindows(List<string> select, List<string> result)
    {
        // Stores the caller's list itself, so the Clear in DeleteModalWindows also empties root.
        _resultList = result;

        Vector2 rangeSize = _modalWindowRange.rectTransform.sizeDelta;

        // Splits the range height into Count + 1 steps from its top: a height of 600 with 3
        // choices gives steps of 150 and y positions 150, 0 and -150.
        float definition = rangeSize.y / (select.Count + 1);

        int count = 1;

        foreach (var tmpSelect in select)
        {
            GameObject obj = Instantiate(_basePrefab, new Vector3(0f, ((rangeSize.y / 2f) - (definition * count)), 0f), Quaternion.identity) as GameObject;

            obj.transform.SetParent(_modalWindowRange.transform, false);

            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(rangeSize.x, 80f);
            // Each button is named by its text; GetResult finds the pick by this name, and
            // MUADUIButton keys its stored state with it.
            obj.GetComponent<MUADUIButton>().SetNameAndText(tmpSelect);
            obj.transform.localScale = CLOSE_SCALE;
            obj.SetActive(false);

            var btn = obj.GetComponent<Button>();
            _selectButtonList.Add(btn);

            ++count;
        }
    }

    IEnumerator coShowModalWindows()
    {
        // Buttons stay non-interactable during the opening tween so that no click lands before it
        // ends.
        SetAllButtonInteractable(false);

        foreach (var button in _selectButtonList)
        {
            button.gameObject.SetActive(true);
            uTools.uTweenScale.Begin(button.gameObject, CLOSE_SCALE, Vector3.one, SPEED, 0).easeType = uTools.EaseType.easeInOutBack;
        }

        yield return new WaitForSeconds(SPEED);

        SetAllButtonInteractable(true);
    }


    /// <summary>
    /// Returns the root entry at the index of the button named targetName. With duplicate names the
    /// last match wins, and an index past the end of root gives an empty string.
    /// </summary>
    string GetResult(string targetName)
    {
        string result = string.Empty;

        for (int i = 0; i < _selectButtonList.Count; ++i)
        {
            if (_selectButtonList[i].name == targetName)
            {
                if (_resultList.Count > i)
                {
                    result = _resultList[i];
                }
            }
        }

        return result;
    }


    void SetAllButtonInteractable(bool isInteractable)
    {
        foreach (var button in _selectButtonList)
        {
            button.interactable = isInteractable;
        }
    }

    /// <summary>
    /// モーダルウインドウを処理する
    /// ボタンのinteractableが降りてたら、それを選ばれた選択肢とする
    /// </summary>
    IEnumerator coSelectModalWindow()
    {
        _isSelecting = true;

        while (_isSelecting)
        {
            // Polled once a frame; the first non-interactable button in list order wins, and all
            // buttons are then disabled so no second pick is taken.
            foreach (var button in _selectButtonList)
            {
                if (!(button.interactable))
                {
                    _selectResult = GetResult(button.gameObject.name);
                    SetAllButtonInteractable(false);
                    _isSelecting = false;
                    break;
                }
            }
            yield return null;
        }
        _isSelecting = false;
    }


    IEnumerator coCloseModalWindows()
    {
        foreach (var button in _selectButtonList)
        {
            uTools.uTweenScale.Begin(button.gameObject, Vector3.one, CLOSE_SCALE, SPEED, 0);
        }

        yield return new WaitForSeconds(SPEED);

        foreach (var button in _selectButtonList)
        {
            button.gameObject.SetActive(false);
        }
    }

    void DeleteModalWindows()
    {
        _selectButtonList.Clear();

        _resultList.Clear();

        // Destroys every child of the range, not only the buttons created here.
        foreach (Transform t in _modalWindowRange.transform)
        {
            Destroy(t.gameObject);
        }
    }
}
