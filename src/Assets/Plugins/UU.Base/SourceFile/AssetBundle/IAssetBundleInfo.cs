namespace UU.AssetBundle
{
	/// <summary>アセットバンドル (またはパック) 一つの情報。</summary>
	public interface IAssetBundleInfo
	{
		/// <summary>取得先 (パックなら URL、パックの中のアセットバンドルならパックの名前)。</summary>
		string path { get; }

		string name { get; }

		string groupName { get; }

		/// <summary>ManifestData の base64 文字列。</summary>
		string manifest { get; }

		int version { get; }

		long size { get; }
	}

	/// <summary>グループ (カテゴリ) と名前で引くアセットバンドル情報。</summary>
	public class AssetBundleInfos : GroupDictionary<IAssetBundleInfo>
	{
	}
}
