/*
 * Describes an item with id, limit, owned and count values, texts and a type read from a string,
 * all filled by the JWData property processor. The item is keyed by itemId as id and by resourceId
 * as stringId. AddResourcesRequests queues a texture load from the icon folder, and its callback
 * sets or clears the icon sprite, so iconSprite stays null until that request completes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UU;

public class MUItemData : JWData
{
	/// <summary>
	/// Normal and normalItem are aliases of Material, so all three share value 0 and compare equal;
	/// the remaining types count up from 1 in declaration order.
	/// </summary>
	public enum ItemType
	{
		Material,
		Normal = Material,
		normalItem = Material,
		rMaterial,
		Ticket,
		Money,
		Takaratto,
		Medal,
		Voice ,
		Music ,
		Event,
		Use,
		Donation,
		NovelKey
	}

	[SerializeField]
	protected int _itemId;
	[SerializeField]
	protected int _limitNum;
	[SerializeField]
	protected int _have;
	[SerializeField]
	protected int _value1;
	[SerializeField]
	protected int _num;
	[SerializeField]
	protected string _resourceId;
	[SerializeField]
	protected string _name;
	[SerializeField]
	protected string _summary;
	[SerializeField]
	protected ItemType _itemType;

	private Sprite _iconSprite;

	public MUItemData() { }

	public int itemId { get { return _itemId; } }
	public int limitNum { get { return _limitNum; } }
	public int have { get { return _have; } set { _have = value; } }
	public int value1 { get { return _value1; } }
	public int num { get { return _num; } }
	public string resourceId { get { return _resourceId; } }
	public string name { get { return _name; } }
	public string summary { get { return _summary; } }
	public ItemType itemType { get { return _itemType; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		proc.Property("itemId", ref _itemId, 0);
		proc.Property("limitNum", ref _limitNum, 0);
		proc.Property("resourceId", ref _resourceId, string.Empty);
		proc.Property("have", ref _have, 0);
		proc.Property("num", ref _num, 0);
		proc.Property("value1", ref _value1, 0);
		proc.Property("name", ref _name, string.Empty);
		proc.Property("summary", ref _summary, string.Empty);
		// The string "gem" maps to Takaratto, and the input key for the type is itemType.
		proc.ValueFromStringProperty("itemType", ref _itemType, new Dictionary<string, ItemType>{
            { "material", ItemType.Material},
            { "rmaterial", ItemType.rMaterial},
            { "ticket", ItemType.Ticket},
            { "money", ItemType.Money},
            { "gem", ItemType.Takaratto},
			{ "medal", ItemType.Medal},
			{ "voice", ItemType.Voice},
			{ "music", ItemType.Music},
			{ "event", ItemType.Event},
			{ "use", ItemType.Use},
			{ "donation", ItemType.Donation},
			{ "novelkey", ItemType.NovelKey}
        });
	}

	public override int id { get { return _itemId; } }
	public override string stringId { get { return _resourceId; } }

	public Sprite iconSprite { get { return _iconSprite; } }

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		// Path.Combine joins "icon" and the resource id with the platform's directory separator. A
		// null asset clears any sprite from an earlier request, so iconSprite matches the last
		// load that completed.
		requests.Add(new UUResources.Request<Texture2D>(Path.Combine("icon", _resourceId), result =>
		{
			if(result.asset != null)
				_iconSprite = result.asset.ToSprite();
			else _iconSprite = null;
		}, null));
	}
}
