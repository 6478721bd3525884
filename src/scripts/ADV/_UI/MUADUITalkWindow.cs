/*
 * Backs the name and line properties directly with two UI Text components, so reading returns
 * whatever was last displayed. SetActiveName toggles the name label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会話ウインドウ(名前ラベルとせりふ)
/// </summary>
public class MUADUITalkWindow : MonoBehaviour
{
    [SerializeField]
    Text _nameLabel;
    [SerializeField]
    Text _text;

    public string talkName { get { return _nameLabel.text; } set { _nameLabel.text = value; } }

    public string talkText { get { return _text.text; } set { _text.text = value; } }

    public void SetActiveName(bool isActive)
    {
        _nameLabel.SetActive(isActive);
    }
}
