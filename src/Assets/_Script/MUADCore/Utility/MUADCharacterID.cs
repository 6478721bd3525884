/*
 * Holds two static lookup tables, filled once by the static constructor. In characterID, keys 1 to
 * 8 map to model names; in characterDefaultPrefabID, keys 1 to 13 map to default prefab names.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクターのID管理クラス
/// </summary>
public class MUADCharacterID
{
	/// <summary>
	/// Both tables are public, static and mutable, so any caller can add or replace entries.
	/// </summary>
	public static Dictionary<int, string> characterID;
	public static Dictionary<int, string> characterDefaultPrefabID;

	static MUADCharacterID()
	{
		characterID	= new Dictionary<int, string>{ // モデルの名前（更新等で名前が変更されるため、コードでの変更を簡潔するためのID）
			{ 1, "建神　百"},
			{ 2, "北咲　彪凛" },
			{ 3, "紗曲　なな瀬" },
			{ 4, "黒憧　ましろ" },
			{ 5, "幻芭　ゆら" },
			{ 6, "狛守　和音" },
			{ 7, "布袋　はつ飛" },
			{ 8, "蜜目　凪緒" },
		};
		

		// Keys 9 to 13 exist only in this table, so looking them up in characterID finds nothing.
		characterDefaultPrefabID = new Dictionary<int, string>{ // プレハブの名前
			{ 1, "momo_00100" },
			{ 2, "ayari_00100" },
			{ 3, "nanase_00100" },
			{ 4, "mashiro_00100" },
			{ 5, "yura_00100" },
			{ 6, "waon_00100" },
			{ 7, "hatsuhi_00100" },
			{ 8, "nao_00100" },
			// お客さん
			{ 9, "sora_00100" },
			{ 10, "mary_00100" },
			{ 11, "kate_00100" },
			{ 12, "hibiki_00100" },
			{ 13, "mizu_00100" },
		};
	}

}
