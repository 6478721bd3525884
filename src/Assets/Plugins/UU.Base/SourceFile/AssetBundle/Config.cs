namespace UU.AssetBundle
{
	/// <summary>
	/// アセットバンドルの保存の設定。
	/// 保存先は UUResources.assetBundleRootDirectory の下、(カテゴリ)/(名前の1文字目)/(2文字目)/(名前)。
	/// </summary>
	public static class Config
	{
		/// <summary>保存領域の名前と、目録・版などの文字列ファイルを暗号化するか。</summary>
		public static bool EncryptStorage { get { return true; } }

		/// <summary>目録 (MUAssetBundleInfos.Info の JSON) のファイルの拡張子。</summary>
		public const string IndexExtension = ".uuabi";

		/// <summary>マニフェストの拡張子。一覧のファイル名に付いていれば外す。</summary>
		public const string ManifestExtension = ".uuma";

		/// <summary>パック (中のアセットバンドルをまとめたファイル) の拡張子。</summary>
		public const string ManifestOrganizeFileExtension = ".uupk";
	}
}
