/*
 * Dialog content created from a prefab path, showing a fixed gift message, an icon and the number
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUEventStoryDevoteItemDialogContent : MUDialogContent
{
    [SerializeField] private Text _devoteText;
    [SerializeField] private Image _mainIcon;
    [SerializeField] private Text _devoteValue;

    public static MUEventStoryDevoteItemDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryDevoteItemDialogContent>("Dialog/MUEventStoryDevoteItemDialogContent");
    }

    public void SetContent(Sprite sp,int devoteVal,int currentPoint)
    {
        _devoteText.text = "贈り物を渡しました";
        _mainIcon.sprite = sp;
        // The count is shown after an "x", so a devoteVal of 3 shows x3.
        _devoteValue.text = "x"+devoteVal.ToString();
    }
}
