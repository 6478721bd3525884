/*
 * Manifests describe an asset bundle or a pack as JSON carried in base64 text. ManifestData turns
 * base64 into UTF-8 JSON and hands it to CreateWithJsonString, and ToBase64String reverses this
 * through GetJson. FromCompressedString undoes the extra zlib step used in compressed strings.
 * AssetBundleManifestData maps a bundle's name, main asset name, crc and size through
 * PropertyProcess.
 */
using System;
using System.Text;
using Ionic.Zlib;

namespace UU.AssetBundle
{
	/// <summary>
	/// マニフェスト (アセットバンドルやパックの中身の記述)。JSON を base64 にした文字列で持ち運ぶ。
	/// サーバーの一覧では zlib で圧縮してから base64 にした文字列 (FromCompressedString で戻す)。
	/// </summary>
	public abstract class ManifestData : JWData
	{
		public static T NewWithBase64String<T>(string base64) where T : ManifestData, new()
		{
			// Invalid base64 makes Convert.FromBase64String throw FormatException before any JSON
			// is read.
			return CreateWithJsonString<T>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
		}

		/// <summary>圧縮した文字列 (zlib の base64) を元の文字列にする。</summary>
		public static string FromCompressedString(string compressed)
		{
			return ZlibStream.UncompressString(Convert.FromBase64String(compressed));
		}

		public string ToBase64String()
		{
			// The JSON is encoded as UTF-8 before base64, matching the decoding in
			// NewWithBase64String.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(GetJson()));
		}
	}

	/// <summary>アセットバンドル一つのマニフェスト。</summary>
	public class AssetBundleManifestData : ManifestData
	{
		string _assetBundleName;
		string _mainAssetName;
		uint _crc;
		long _size;

		public string assetBundleName { get { return _assetBundleName; } }

		/// <summary>バンドルから取り出すアセットの名前 (空ならバンドル名)。</summary>
		public string mainAssetName { get { return _mainAssetName; } }

		public uint crc { get { return _crc; } }

		public long size { get { return _size; } }

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("assetBundleName", ref _assetBundleName, string.Empty);
			proc.Property("mainAssetName", ref _mainAssetName, string.Empty);
			proc.Property("crc", ref _crc, 0u);
			proc.Property("size", ref _size, 0L);
		}
	}
}
