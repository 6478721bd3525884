/*
 * Describes a pack file that joins several asset bundles back to back, and splits a downloaded
 * pack into one file per bundle. The pack's own manifest, parsed from the info's base64 manifest
 * string, gives the total size and, in order, each bundle's name and size. GetExpansionProc
 * returns a step function that keeps the parsed pack, the bundle index and the byte offset in its
 * closure and writes one bundle per call. Every cancel, failure or success path calls done and
 * then returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UU.AssetBundle
{
	/// <summary>
	/// パック: いくつかのアセットバンドルを assetBundleManifests の順に並べて一つにしたファイル。
	/// crc と size はパックのファイル全体のもの。
	/// </summary>
	public class AssetBundlePack : ManifestData
	{
		public enum ResultCode
		{
			Success,
			Error,
			Cancel,
		}

		uint _crc;
		long _size;
		List<AssetBundleManifestData> _assetBundleManifests = new List<AssetBundleManifestData>();

		public uint crc { get { return _crc; } }

		public long size { get { return _size; } }

		public List<AssetBundleManifestData> assetBundleManifests { get { return _assetBundleManifests; } }

		public static AssetBundlePack NewWithBase64String(string base64)
		{
			return NewWithBase64String<AssetBundlePack>(base64);
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			proc.Property("crc", ref _crc, 0u);
			proc.Property("size", ref _size, 0L);
			proc.DataProperty("assetBundleManifests", ref _assetBundleManifests, this);
		}

		/// <summary>
		/// 落としたパック (info のマニフェストのパック) のバイト列を、中のアセットバンドルごとに
		/// UUResources.GetAssetBundleStoragePath(グループ, バンドル名) のファイルへ展開する手順を返す。
		/// 返す関数は呼ばれるごとにバンドルを一つ書き、続きがあれば true を返す。終わると done を呼んで false を返す。
		/// encrypt は保存領域の暗号化 (Config.EncryptStorage) で、保存先の名前に GetAssetBundleStoragePath が掛ける。
		/// バンドルの中身は、エンジンがそのまま読むので平文で書く。
		/// </summary>
		public static Func<bool> GetExpansionProc(UUIAsyncHandle handle, IAssetBundleInfo info, byte[] bytes, Action<ResultCode, string> done, Action<float> progress, bool encrypt)
		{
			AssetBundlePack pack = null;
			int index = 0;
			long offset = 0;

			return () =>
			{
				// Cancel is checked at the start of every step, so a cancelled run stops before
				// the next bundle is written.
				if (handle.isCancel)
				{
					done(ResultCode.Cancel, "cancel");
					return false;
				}

				if (pack == null)
				{
					pack = NewWithBase64String(info.manifest);
					// The manifest is parsed on the first call only, and its total size must equal
					// the downloaded length.
					if (pack == null || pack._size != bytes.LongLength)
					{
						done(ResultCode.Error, string.Format("size mismatch \"{0}\"", info.name));
						return false;
					}
				}

				if (index >= pack._assetBundleManifests.Count)
				{
					// After the last bundle, the bundle sizes must add up to the whole pack, so
					// leftover trailing bytes are an error.
					if (offset != bytes.LongLength)
					{
						done(ResultCode.Error, string.Format("size mismatch \"{0}\"", info.name));
						return false;
					}

					progress(1.0f);
					done(ResultCode.Success, null);
					return false;
				}

				AssetBundleManifestData manifest = pack._assetBundleManifests[index];
				// Each bundle must fit within the remaining bytes; a negative size is rejected as
				// well.
				if (manifest.size < 0 || offset + manifest.size > bytes.LongLength)
				{
					done(ResultCode.Error, string.Format("size mismatch \"{0}\" in \"{1}\"", manifest.assetBundleName, info.name));
					return false;
				}

				try
				{
					string path = UUResources.GetAssetBundleStoragePath(info.groupName, manifest.assetBundleName);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
					{
						stream.Write(bytes, (int)offset, (int)manifest.size);
					}
				}
				catch (IOException e)
				{
					done(ResultCode.Error, e.Message);
					return false;
				}

				offset += manifest.size;
				++index;
				// Dividing by Count + 1 keeps progress below 1 until the final call reports 1.0.
				// With bundles of 10, 20 and 30 bytes in a 60-byte pack, the first three calls
				// report 1/4, 2/4 and 3/4. The fourth call finds offset 60 equal to the length and
				// reports success.
				progress((float)index / (pack._assetBundleManifests.Count + 1));
				return true;
			};
		}
	}
}
