/*
 * Describes a general item entry with kind, content id, resource id, name and count read by the
 * JWData property processor. It also holds a sprite that is loaded separately through a resource
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

using UU;
using static UUResources;

[System.Serializable]
public class MUGeneralItemData : JWData 
{
    [SerializeField]
    MUItemData.ItemType _contentKind;
    [SerializeField]
    int _contentId;
    [SerializeField]
    string _resourceId;
    [SerializeField]
    string _name;
    [SerializeField]
    int _num;

    private Sprite _sprite;

    public MUItemData.ItemType contentKind { get { return _contentKind; } }
    public int contentId { get { return _contentId; } }
    public string resourceId { get { return _resourceId; } }
    public string name { get { return _name; } }
    public int num { get { return _num; } }
    public Sprite sprite { get { return _sprite; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		// Kind strings map through this table. Here the key "takaratto" gives Takaratto, while
		// MUItemData maps "gem" to the same value.
		proc.ValueFromStringProperty("contentKind", ref _contentKind, new Dictionary<string, MUItemData.ItemType>{
            {"material", MUItemData.ItemType.Material},
            {"rmaterial", MUItemData.ItemType.rMaterial},
            {"ticket", MUItemData.ItemType.Ticket},
            {"money", MUItemData.ItemType.Money},
            {"takaratto", MUItemData.ItemType.Takaratto},
        });
		proc.Property("contentId", ref _contentId, 0);
		proc.Property("resourceId", ref _resourceId, string.Empty);
		proc.Property("name", ref _name, string.Empty);
        proc.Property("num", ref _num, 0);
	}

    /// <summary>
    /// Queues an icon request for _resourceId. The sprite stays null until the request's callback
    /// runs and stores the loaded asset as a sprite.
    /// </summary>
    public void AddResourcesRequests(List<IRequest> requests)
    {
        MUResources.AddIconRequests(requests, _resourceId, result => { 
            _sprite = result.asset.ToSprite(); 
        });
    }
}
