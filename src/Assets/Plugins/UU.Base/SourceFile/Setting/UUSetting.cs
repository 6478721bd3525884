/*
 * Project-wide settings asset loaded from Resources. Initialize must run before instance is read.
 * Once the asset has loaded, further calls keep the existing instance instead of loading it again.
 */
using System.Collections.Generic;
using UnityEngine;

// フレームワークの設定 (Resources/UUSetting). 無ければ instance は null のまま.
public class UUSetting : ScriptableObject {
	[System.Serializable]
	public class AssetBundleSetting {
		[SerializeField] private bool			_enabledForcedUseCategories;
		[SerializeField] private List<string>	_forcedUseCategories = new List<string>();

		// forcedUseCategories のカテゴリは常にアセットバンドルから読む.
		public bool enabledForcedUseCategories { get { return _enabledForcedUseCategories; } }
		/// <summary>
		/// Returns the serialized list itself typed as ICollection, so Add or Remove on it changes
		/// the loaded asset's list.
		/// </summary>
		public ICollection<string> forcedUseCategories { get { return _forcedUseCategories; } }
	}

	private static UUSetting s_instance;

	[SerializeField] private string				_androidId;
	[SerializeField] private AssetBundleSetting	_assetBundleSetting = new AssetBundleSetting();

	public static UUSetting instance {
		get { return s_instance; }
	}

	public static void Initialize() {
		if (s_instance == null) {
			// Stays null when no asset named UUSetting is under Resources, so a later Initialize
			// call tries again.
			s_instance = Resources.Load<UUSetting>("UUSetting");
		}
	}

	public string androidId { get { return _androidId; } }
	public AssetBundleSetting assetBundleSetting { get { return _assetBundleSetting; } }
}
