using System.IO;
using UnityEngine;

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
				default: return Platform.Editor;
				}
			}
		}

		/// <summary>保存領域の空き容量(byte)。</summary>
		public static ulong availableStorage {
			get {
				var path = Application.persistentDataPath;
				Directory.CreateDirectory(path);
				return (ulong)new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
			}
		}

		/// <summary>アセットバンドルの保存先(persistentDataPath からの相対)。</summary>
		public static string assetBundleDirectory {
			get { return "AssetBundle"; }
		}
	}
}
