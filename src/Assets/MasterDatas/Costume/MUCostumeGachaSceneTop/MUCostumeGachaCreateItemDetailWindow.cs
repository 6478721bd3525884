/*
 * Writes one costume master record to three texts: its name, one star per rarity point, and its
 * four stats formatted on one line.
 */
using UnityEngine;
using UnityEngine.UI;

// 見せている目玉衣装の名前・レア度・能力
public class MUCostumeGachaCreateItemDetailWindow : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _rarity;
    [SerializeField]
    private Text _status;

    public void SetInfo(MUCostumeMasterData costume)
    {
        _name.text = costume.name;
        _rarity.text = new string('★', costume.rarity);
        _status.text = string.Format("リズム {0} / テクニック {1} / フィジカル {2} / カリスマ {3}", costume.rhythm, costume.technique, costume.physical, costume.charisma);
    }
}
