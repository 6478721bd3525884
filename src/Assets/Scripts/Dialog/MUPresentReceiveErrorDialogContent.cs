/*
 * Sets the receive-error dialog's text: a fixed general message when no item is passed, otherwise
 * a message built from the item's name.
 */
using UnityEngine.UI;
using UnityEngine;

public class MUPresentReceiveErrorDialogContent : MUDialogContent {

    [SerializeField]
    private Text _text;

    public static MUPresentReceiveErrorDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentReceiveErrorDialogContent>("Dialog/MUPresentReceiveErrorDialogContent");
    }

    public void SetContent(MUPresentBoxListView.ItemInfo info=null)
    {
        if (info == null)
        {
            _text.text = "一括受け取りの対象外\nもしくは、所持上限のため\n受け取れるプレゼントが\nありませんでした\n";
        }
        else
        {
            _text.text = info.data.name + "は\n所持上限に達しているため\nこれ以上受け取ることが出来ません。";
        }
    }

}
