/*
 * Keeps the asset-bundle index. It reads bundle entries from serialized data and merges them by
 * category and name, keeping the highest include number, then writes each entry as an index file
 * under asset-bundle storage. A static include number is cached in memory and kept in its own
 * persistent file; reads of older data are ignored, and the number is written back after a
 * successful save. Slow file work (saving, scanning, deleting) runs on a thread-pool task while a
 * coroutine or frame loop polls it, reports progress and then calls completion. Pack entries are
 * expanded into one index per contained bundle before writing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UU;

public class MUAssetBundleInfos : JWData
{
	/// <summary>
	/// Name of the persistent file that holds the latest include number as decimal text in the
	/// asset-bundle directory.
	/// </summary>
	const string FID_latestIncludeNumber = "latestIncludeNumber";

	const string PID_latestIncludeNumber = "latestIncludeNumber";
	const string PID_list = "list"; 

	/// <summary>
	/// Entries keyed by category and name; null until a read merges data, and SaveStorage treats
	/// null as nothing to save.
	/// </summary>
	UU.AssetBundle.AssetBundleInfos _infos;

	/// <summary>
	/// -1 means not yet loaded; a read settles it at 0 or higher, and DeleteStorageImmediate and
	/// the cache clear reset it to -1 to force a reload.
	/// </summary>
	static int s_latestIncludeNumber = -1;
	public static int latestIncludeNumber
	{
		get
		{
			// Lazy load: a missing file and text that does not parse as an int both yield 0.
			if (s_latestIncludeNumber < 0)
			{
				string v;
				if (FileUtility.ReadPersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, out v, UU.AssetBundle.Config.EncryptStorage))
				{
					if (!int.TryParse(v, out s_latestIncludeNumber))
						s_latestIncludeNumber = 0;
				}
				else
				{
					s_latestIncludeNumber = 0;
				}
			}

			return s_latestIncludeNumber;
		}
	}

	/// <summary>
	/// Unlike the getter, this always rereads storage, and when the file is missing it also writes
	/// 0 so the file exists afterwards.
	/// </summary>
	public static void RefreshLatestIncludeNumberFromStorage()
	{
		string v;
		if (FileUtility.ReadPersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, out v, UU.AssetBundle.Config.EncryptStorage))
		{
			if (!int.TryParse(v, out s_latestIncludeNumber))
				s_latestIncludeNumber = 0;
		}
		else
		{
			s_latestIncludeNumber = 0;
			WriteLatestIncludeNumber();
		}
	}

	static void WriteLatestIncludeNumber()
	{
		FileUtility.WritePersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, s_latestIncludeNumber.ToString(), UU.AssetBundle.Config.EncryptStorage, false);
	}

	public UU.AssetBundle.AssetBundleInfos infos{ get{ return _infos; } }

	protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
	{
		if (proc.isReader)
		{
			int number = 0;
			proc.Property(PID_latestIncludeNumber, ref number, 0);

			// A payload whose include number is below the stored one is skipped entirely; for
			// example, stored 5 ignores a payload of 4 but accepts 5 or 6, and the accepted number
			// becomes the new cached value.
			if (number >= MUAssetBundleInfos.latestIncludeNumber)
			{
				s_latestIncludeNumber = number;

				JWDataList<Info> list = new JWDataList<Info>();
				proc.DataProperty(PID_list, ref list, parent);

				if (_infos == null)
				{
					_infos = new UU.AssetBundle.AssetBundleInfos();
				}

				// Only entries named with the .uupk extension are merged; others are dropped.
				foreach (var x in list)
				{
					string ext = System.IO.Path.GetExtension(x.name);
					if (ext != ".uupk")
						continue;

					UU.AssetBundle.IAssetBundleInfo current;
					if (_infos.TryGetValue(x.category, x.name, out current))
					{
						var currentMU = current as Info;
						// Ties go to the incoming entry: an existing 3 is replaced by an incoming
						// 3 or 5 but kept against an incoming 2.
						if (currentMU.includeNumber <= x.includeNumber)
						{
							_infos.Remove(currentMU.category, currentMU.name);
							_infos.Add(x.category, x.name, x);
						}
					}
					else
					{
						_infos.Add(x.category, x.name, x);
					}
				}
			}
		}
		else
		{
			// Writing emits the cached field directly, without the lazy getter, and emits the list
			// only once _infos has been created.
			proc.Property("latestIncludeNumber", ref s_latestIncludeNumber, 0);

			if (_infos != null)
			{
				JWDataList<Info> list = new JWDataList<Info>();

				foreach (var x in _infos.AllValues)
				{
					list.Add(x as Info);
				}

				proc.DataProperty(PID_list, ref list, this);
			}
		}
	}

	public static void DeleteStorageImmediate()
	{
		FileUtility.DeletePersistentDirectory("AssetBundle", UU.AssetBundle.Config.EncryptStorage);
		// The next getter access rereads storage.
		s_latestIncludeNumber = -1;
	}

	/// <summary>
	/// One bundle entry; groupName and version alias category and includeNumber, and size is set
	/// only through the full constructor.
	/// </summary>
	public class Info : JWData, UU.AssetBundle.IAssetBundleInfo
	{
		string _category;

		string _name;

		int _includeNumber;

		string _path;

		string _manifest;

		long _size;

		public Info()
		{
		}

		public Info(string category_, string name_, int includeNumber_, string path_, string manifest_, long size_)
		{
			_category = category_;
			_name = name_;
			_includeNumber = includeNumber_;
			_path = path_;
			_manifest = manifest_;
			_size = size_;
		}

		public string path{ get{ return _path; } }
		public string name{ get{ return _name; } }
		public string category{ get{ return _category; } }
		public string groupName{ get{ return _category; } }
		public int includeNumber{ get{ return _includeNumber; } }
		public int version{ get{ return _includeNumber; } }
		public string manifest{ get{ return _manifest; } }
		public long size{ get{ return _size; } }

		public UU.AssetBundle.AssetBundlePack GetPack()
		{
			// Expects _manifest to be base64 text, which UnpackManifest produces from the
			// compressed form.
			return UU.AssetBundle.ManifestData.NewWithBase64String<UU.AssetBundle.AssetBundlePack>(_manifest);
		}

		/// <summary>
		/// Decompresses the manifest, then base64-encodes its ASCII bytes in place so GetPack and
		/// NewWithBase64String can parse it.
		/// </summary>
		public void UnpackManifest()
		{
			_manifest = UU.AssetBundle.ManifestData.FromCompressedString(_manifest);

			_manifest = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(_manifest));
		}

		/// <summary>
		/// Reads and parses the index on a thread-pool task, then polls it every frame through
		/// MUGameManager.instance; completion gets null if the file could not be read.
		/// </summary>
		public static void LoadStorage(string path, System.Action<Info> completion)
		{
			string storagePath = UUResources.GetAssetBundleStoragePath(path);

			Info result = null;

			System.Action task = () => {
				string json;
				if (FileUtility.ReadString(storagePath, out json, UU.AssetBundle.Config.EncryptStorage))
				{
					result = CreateWithJsonString<Info>(json);
				}
			};
			var token = System.Threading.Tasks.Task.Run(task);

			UUExtEventDelegator.Loop(MUGameManager.instance, () => {
				// The poll returns true to keep waiting and false once completion has run; Wait
				// rethrows any exception from the read.
				if (token.IsCompleted)
				{
					token.Wait();
					token = null;
					task = null;
					completion(result);
					return false;
				}
				return true;
			}, true);
		}

		/// <summary>
		/// Synchronous form that reads the storage path plus IndexExtension and returns null when
		/// the file cannot be read.
		/// </summary>
		public static Info LoadStorage(string groupName, string name)
		{
			string json;
			if (FileUtility.ReadString(UUResources.GetAssetBundleStoragePath(groupName, name) + UU.AssetBundle.Config.IndexExtension, out json, UU.AssetBundle.Config.EncryptStorage))
			{
				return CreateWithJsonString<Info>(json);
			}

			return null;
		}

		public static Info LoadStorageWithPlainPath(string path)
		{
			// Path.Combine keeps the second argument alone when it is rooted.
			path = System.IO.Path.Combine(DeviceInfo.assetBundleDirectory, path);

			string json;
			if (FileUtility.ReadString(path, out json, UU.AssetBundle.Config.EncryptStorage))
			{
				return CreateWithJsonString<Info>(json);
			}

			return null;
		}

		protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
		{
			base.PropertyProcess (proc, parent);
			proc.Property("path", ref _path, string.Empty);
			proc.Property("includeNumber", ref _includeNumber, 0);
			// Stored under the key "filename"; on read, a trailing ManifestExtension is stripped
			// so names compare without it, while other extensions such as .uupk stay.
			proc.Property("filename", ref _name, string.Empty);
			proc.Property("manifest", ref _manifest, string.Empty);
			proc.Property("category", ref _category, string.Empty);

			if (proc.isReader)
			{
				string ext = System.IO.Path.GetExtension(_name);
				if (ext == UU.AssetBundle.Config.ManifestExtension)
				{
					_name = System.IO.Path.GetFileNameWithoutExtension(_name);
				}
			}
		}

		public override string ToString()
		{
			return string.Format("[Info: category={0}, name={1} includeNumber={2} path={3}]", category, name, includeNumber, path);
		}
	}

	/// <summary>
	/// Pairs an entry with whether its name carries the ManifestOrganizeFileExtension, which marks
	/// a pack rather than a single bundle.
	/// </summary>
	private struct SaveInfo
	{
		public readonly Info info;
		public readonly bool isPack;

		public SaveInfo(Info info)
		{
			this.info = info;
			this.isPack = System.IO.Path.GetExtension(info.name) == UU.AssetBundle.Config.ManifestOrganizeFileExtension;
		}

		/// <summary>
		/// Returns false and writes nothing when the stored index has an include number at least as
		/// high; for example, stored 4 blocks 3 and 4, while 5 replaces it.
		/// </summary>
		public bool Save()
		{
			string assetBundlePath = UUResources.GetAssetBundleStoragePath(info.groupName, info.name);
			string indexPath = assetBundlePath + UU.AssetBundle.Config.IndexExtension;

			if (System.IO.File.Exists(indexPath))
			{
				Info currentInfo = Info.LoadStorageWithPlainPath(indexPath);
				if (currentInfo != null)
				{
					if (currentInfo.includeNumber >= info.includeNumber)
					{
						// 処理せず破棄
						return false;
					}
				}

				// 古いので破棄
				FileUtility.DeleteFile(indexPath);
			}

			// Creates the index folder when it is missing so the write succeeds on a fresh
			// category.
			var dirName = System.IO.Path.GetDirectoryName(indexPath);
			if (!System.IO.Directory.Exists(dirName))
			{
				System.IO.Directory.CreateDirectory(dirName);
			}

			// For a single bundle, the stored bundle file at that path is removed before the new
			// index is written; for a pack it is left in place.
			if (!isPack)
			{
				FileUtility.DeleteFile(assetBundlePath);
			}

			FileUtility.WriteString(indexPath, info.GetJson(), UU.AssetBundle.Config.EncryptStorage, false);
			return true;
		}
	}

	/// <summary>
	/// Pairs a pack entry with its manifest, decoded once at construction.
	/// </summary>
	public struct PackInfo
	{
		private Info _info;

		private UU.AssetBundle.AssetBundlePack _pack;

		public PackInfo(Info info_)
		{
			_info = info_;
			_pack = info_.GetPack();
		}

		public Info info{ get{ return _info; } }
		public UU.AssetBundle.AssetBundlePack pack{ get{ return _pack; } }
	}

	private static System.Collections.IEnumerator DeleteStorage(UUIAsyncHandle handle, string[] directoryPaths, string[] filePaths, System.Action<bool> completion, System.Action<float> progress)
	{
		// The extra 1 keeps progress below 1 during deletion, and 1 is reported only after the
		// task ends; 3 files and 2 folders give steps of 1/6 up to 5/6.
		int totalCount = directoryPaths.Length + filePaths.Length + 1;
		float progressValue = 0f;
		
		System.Action task = () => {
			int i = 0;
			foreach(var x in filePaths)
			{
				// Cancellation ends the task early, and completion then receives false.
				if(handle.isCancel)return;
				System.IO.File.Delete(x);
				i++;
				progressValue = (float)i/(float)totalCount;
			}
			//ディレクトリを安全に削除するためにソート
			System.Array.Sort(directoryPaths,(a,b) => a.Length < b.Length ? 1 : a.Length > b.Length ? -1 : 0);
			// Folders are deleted longest path first, so subfolders go before their parents,
			// because the non-recursive Directory.Delete needs them empty.
			foreach(var x in directoryPaths)
			{
				if(handle.isCancel)return;
				if(System.IO.Directory.Exists(x))
				{
					System.IO.Directory.Delete(x);
				}
				i++;
				progressValue = (float)i/(float)totalCount;
			}
            
		};
		var token = System.Threading.Tasks.Task.Run(task);
		
		while (!token.IsCompleted)
		{
			// Each frame reports the last value written by the task.
			progress(progressValue);
			
			yield return null;
		}
		
		token.Wait();
		token = null;
		task = null;
		
		progress(1f);
		
		completion(handle.isCancel == false);
	}

	/// <summary>
	/// The CacheClear flag is written first and deleted only after a finished deletion, so an
	/// interrupted clear leaves it set. When the root does not exist, completion runs at once with
	/// no dialog.
	/// </summary>
	public static void StartDeleteStorageProcedure(System.Action completion = null)
	{
		System.Action<float> setProgress;

		// ゲームデータクリアアイテム使用した。倒れてキャッシュクリアが中断しても問題ないようにする
		MUStorageParam<MUGameParam>.Write("CacheClear",1);

		var handle = UUAsyncHandle.New();

		string rootDir = FileUtility.GetPersistentFilePath(DeviceInfo.assetBundleDirectory, UU.AssetBundle.Config.EncryptStorage);

		if (!System.IO.Directory.Exists(rootDir))
		{
			if (completion != null)
				completion();
			return;
		}

		const string title = "キャッシュ削除";
		
		MUDialogs.ShowProgress(title, "情報取得中...", out setProgress);
		// Two stages: list every file and folder under the root, then delete them behind a
		// progress dialog; the listing stage passes an empty idling callback.
		MUGameManager.instance.StartCoroutine(GetStorageInfo(rootDir, () => {
		}, (filePaths, directoryPaths) => {
			MUDialogs.ShowProgress(title, "キャッシュ削除中...", out setProgress);
			MUGameManager.instance.StartCoroutine(DeleteStorage(handle, directoryPaths, filePaths, (finished) => {
				if (finished)
				{
					// The recursive delete removes whatever the per-item pass left, then the cache
					// is reset to -1 so the include number is reread.
					if(System.IO.Directory.Exists(rootDir))
					{
						System.IO.Directory.Delete(rootDir,true);
					}
					setProgress(1f);
					s_latestIncludeNumber = -1;
					// 終了したらclearのフラグを削除
					MUStorageParam<MUGameParam>.Delete("CacheClear");
					MUDialogs.Show(title, "キャッシュが削除されました", completion, "OK");
				}
			}, pv => setProgress(pv)));
		}));
	}

	/// <summary>
	/// Lists all files and subfolders under rootDir recursively on a worker task and calls idling
	/// each frame until it finishes.
	/// </summary>
	private static System.Collections.IEnumerator GetStorageInfo(string rootDir, System.Action idling, System.Action<string[], string[]> completion)
	{
		string[] filePaths = null;
		string[] directoryPaths = null;
		
		System.Action task = () => {
			filePaths = System.IO.Directory.GetFiles(rootDir, "*", System.IO.SearchOption.AllDirectories);
			directoryPaths = System.IO.Directory.GetDirectories(rootDir, "*", System.IO.SearchOption.AllDirectories);
		};
		var token = System.Threading.Tasks.Task.Run(task);
		while (!token.IsCompleted)
		{
			idling();
			yield return null;
		}
		
		token.Wait();
		token = null;
		task = null;
		
		// 探索修了
		completion(filePaths, directoryPaths);
	}

	/// <summary>
	/// Runs SaveStorage on a thread-pool task and forwards its latest progress each frame, then
	/// marks the asset-bundle root as excluded from backup before reporting the result.
	/// </summary>
	public System.Collections.IEnumerator SaveStorageCoroutine(UUIAsyncHandle handle, System.Action<float> progress, System.Action<bool> completion)
	{
		float progressValue = 0f;
		bool result = false;

		System.Action task = () => {
			SaveStorage(handle, pv => progressValue = pv, r => result = r);
		};
		var token = System.Threading.Tasks.Task.Run(task);
		
		while (!token.IsCompleted)
		{
			progress(progressValue);
			yield return null;
		}
		
		token.Wait();
		token = null;
		task = null;

		UU.FileUtility.SetNoBackupFlag(UUResources.assetBundleRootDirectory);
		completion(result);
	}


	/// <summary>
	/// Called on SaveStorageCoroutine's worker task; entries are collected first and written
	/// second, and cancellation at either stage reports false and skips storing the include number.
	/// </summary>
	private void SaveStorage(UUIAsyncHandle handle, System.Action<float> progress, System.Action<bool> completion)
	{
		if (_infos == null)
		{
			progress(1f);
			completion(true);
			return;
		}

		var list = new List<SaveInfo>();
		foreach (var pair0 in _infos)
		{
			foreach (var pair1 in pair0.Value)
			{
				Info info = pair1.Value as Info;
				if (info == null)
					continue;

				var saveInfo = new SaveInfo(info);

				// Only packs are queued: each is unpacked, and its contained bundles become
				// entries sharing the pack's group and include number, with the pack's name as
				// their path, queued before the pack itself.
				if (saveInfo.isPack)
				{
					info.UnpackManifest();
					var pack = UU.AssetBundle.ManifestData.NewWithBase64String<UU.AssetBundle.AssetBundlePack>(info.manifest);
					foreach (var y in pack.assetBundleManifests)
					{
						var inner = new Info(info.groupName, y.assetBundleName, info.includeNumber, info.name, y.ToBase64String(), y.size);
						var innerSaveInfo = new SaveInfo(inner);
						list.Add(innerSaveInfo);
					}
					list.Add(saveInfo);
				}

				if (handle.isCancel)
					break;
			}

			if (handle.isCancel)
				break;
		}

		if (!handle.isCancel)
		{
			int i = 0;
			foreach (var saveInfo in list)
			{		
				saveInfo.Save();
			
				i++;
				// For example, 4 queued entries report 0.25, 0.5, 0.75 and 1.
				progress((float)i/(float)list.Count);
				if (handle.isCancel)
					break;
			}
		}

		if (handle.isCancel)
		{
			completion(false);
		}
		else
		{
			// 最新データの番号を書き込み
			WriteLatestIncludeNumber();

			progress(1f);
			completion(true);
		}
	}

	/// <summary>
	/// Scans for pack index files and adds a PackInfo for each whose include number exceeds the
	/// version in the matching .ver file; packInfos is filled from the worker task, so read it
	/// after completion.
	/// </summary>
	public static System.Collections.IEnumerator GetNotDownloadedStorageInfos(UUIAsyncHandle handle, List<PackInfo> packInfos, System.Action<bool> completion, System.Action<float> progress)
	{
		string rootDir = FileUtility.GetPersistentFilePath(DeviceInfo.assetBundleDirectory, UU.AssetBundle.Config.EncryptStorage);
		float progressValue = 0f;
		
		System.Action task = () => {
			string[] allFile = System.IO.Directory.GetFiles(rootDir, "*" + UU.AssetBundle.Config.ManifestOrganizeFileExtension + UU.AssetBundle.Config.IndexExtension, System.IO.SearchOption.AllDirectories);
			
			int count = 0;
			foreach (var path in allFile)
			{
				if (handle.isCancel)
					break;
				
				string json;
				if (FileUtility.ReadString(path, out json, UU.AssetBundle.Config.EncryptStorage))
				{
					var info = JWData.CreateWithJsonString<MUAssetBundleInfos.Info>(json);
					if (info != null)
					{
						// ChangeExtension replaces only the final index extension, so the .ver
						// file sits beside the index under the pack's name.
						var verpath = System.IO.Path.ChangeExtension(path, ".ver");
						
						int ver = UUResources.ReadAssetBundleVersion(verpath);

						if (info.version > ver)
						{
							packInfos.Add(new PackInfo(info));
						}
					}
				}

				++count;
				progressValue = (float)count / (float)allFile.Length;
			}
		};
		var token = System.Threading.Tasks.Task.Run(task);
		
		while (!token.IsCompleted)
		{
			if (progress != null)
			{
				progress(progressValue);
			}
			
			yield return null;
		}
		
		token.Wait();
		token = null;
		task = null;
		
		if (progress != null)
		{
			progress(progressValue);
		}
		
		if (completion != null)
		{
			// Reports true unless cancelled, after a last progress update.
			completion(handle.isCancel == false);
		}
	}
}
