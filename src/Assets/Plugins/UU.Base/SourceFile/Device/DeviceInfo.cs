/*
 * Reports the running platform, the free space on the drive that holds the app's persistent data,
 * and the asset-bundle folder name. The free-space query sits in a replaceable internal delegate,
 * and the InternalsVisibleTo attribute lets the Tests assembly swap it out.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace UU
{
	/// <summary>
	/// 端末の情報。
	/// </summary>
	public static class DeviceInfo
	{
		public enum Platform
		{
			Editor,
			Android,
			iOS,
		}

		public static Platform platform {
			get {
				switch(Application.platform) {
				case RuntimePlatform.Android: return Platform.Android;
				case RuntimePlatform.IPhonePlayer: return Platform.iOS;
				// Any platform other than Android and iPhone, desktop players included, is
				// reported as Editor.
				default: return Platform.Editor;
				}
			}
		}

		/// <summary>保存領域の空き容量(byte)。</summary>
		public static ulong availableStorage {
			get { return queryAvailableStorage(); }
		}

		// 端末への問い合わせ: データ領域のあるドライブの空き(テストは空きの少ない端末に差し替える)
		internal static Func<ulong> queryAvailableStorage = delegate {
			var path = Application.persistentDataPath;
			// The data folder is created first, so the path exists before DriveInfo is asked about
			// it.
			Directory.CreateDirectory(path);
			return (ulong)new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
		};

		/// <summary>アセットバンドルの保存先(persistentDataPath からの相対)。</summary>
		public static string assetBundleDirectory {
			get { return "AssetBundle"; }
		}
	}
}
