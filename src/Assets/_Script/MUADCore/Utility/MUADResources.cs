/*
 * Starts an asynchronous sprite load for a character by appending its name to CharaPath, tagged
 * with the AdventurePart cache category.
 */
using UnityEngine;

/// <summary>
/// アドベンチャーパートのリソース読み込み
/// </summary>
public class MUADResources
{
	public const string CharaPath = "AdventurePart/chara/";
	public const string CacheCategory = "AdventurePart";

	/// <summary>
	/// キャラクターの画像(AdventurePart/chara/<name>)を読む
	/// </summary>
	public static void LoadChara( string name, UUResources.OnCompletion<Sprite> completion )
	{
		UUResources.LoadAsync<Sprite>( CharaPath + name, UUResources.LoadMode.Both, completion, null, CacheCategory );
	}
}
