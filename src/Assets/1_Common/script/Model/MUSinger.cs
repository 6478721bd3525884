/// <summary>
/// Lists the kinds of singer and a lookup table that gives each kind a lowercase string key and a
/// display label.
/// </summary>
public static class MUSinger
{
	public enum Type
	{
		MySelf,
		Friend,
		Other,
		Npc,
	}
	
	public static readonly UU.EnumInfosWithKey<Type> Infos = new UU.EnumInfosWithKey<Type>(new []
	{
		new UU.EnumInfoWithKey<Type>(Type.MySelf, "myself", "自分"),
		new UU.EnumInfoWithKey<Type>(Type.Friend, "friend", "友達"),
		new UU.EnumInfoWithKey<Type>(Type.Other, "other", "その他"),
		new UU.EnumInfoWithKey<Type>(Type.Npc, "npc", "NPC"),
	});
}
