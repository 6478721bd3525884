/*
 * Dialog content shown after a completed exchange, filled with the item's icon, title and
 * description and the traded count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCEventTradeFinsh : MUDialogContent
{
    private const string infotext = "※交換完了しました";
    [SerializeField]
    private Image _itemicon;
    [SerializeField]
    private Text _itemname;
    [SerializeField]
    private Text _itemdetail;
    [SerializeField]
    private Text _info;
    [SerializeField]
    private Text _value;

    public static MUDCEventTradeFinsh GetContent()
    {
        return InstantiateAndGetComponent<MUDCEventTradeFinsh>( "Dialog/MUDCEventTradeFinsh" );
    }

    public void SetContent(MUStoryEventTradeListItemView.EventTradeItemInfo data, int tradeValue)
    {
        _itemicon.sprite = data.mainIcon;
        _itemname.text = data.itemData.title;
        _itemdetail.text = data.itemData.description;
        _info.text = string.Empty;
        // Shown as a multiplier, so 3 becomes "x3"; the info line above is left blank.
        _value.text = "x" + tradeValue.ToString();
    }

    /// <summary>
    /// There is no work to do on OK, since this dialog only displays the result.
    /// </summary>
    public override void OnOk()
    {
    }

}
