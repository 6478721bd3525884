/*
 * Holds inspector-assigned references for a costume info window: its window data, a costume icon,
 * a group of image objects and a gauge.
 */
using UnityEngine;

public class MUInveotoryCostumeInfoWindow : MonoBehaviour
{
    [SerializeField] private MUCostumeWindowInfo.CostumeWindow _window;
    [SerializeField] private MUItemInventoryCostumeIcon _icon;
    [SerializeField] GameObject uiImageObjs;
    [SerializeField] MUUIGauge _gauge;




    public void SetInfo(MUItemInventoryCostumeIcon icon_)
    {

    }

    public void InitWindow()
    {

    }

}
