using UnityEngine;
using UnityEngine.UI;

// マップのボタンが押されたことを記録する. 押されると押せなくなり, GetInteractable が false になる
// (MUUIEventMapContainer がそのシーンへ移る).
public class ButtonLog : MonoBehaviour
{
    [SerializeField] private Button _button;

    private void Awake()
    {
        // The button disables itself on its first click, so GetInteractable stays false until
        // something turns it back on.
        _button.onClick.AddListener(() => _button.interactable = false);
    }

    public bool GetInteractable()
    {
        return _button.interactable;
    }
}
