/*
 * Holds game-wide settings as a ScriptableObject that is loaded lazily from Resources, plus two
 * static options for screen lock and push notification that are cached from config storage. Each
 * static option starts as int.MaxValue, meaning not yet read, and the first get reads the stored
 * int. The setters change only the cache until Apply writes both values back. Screen lock also
 * drives Screen.orientation whenever it is read from storage or set. Instance properties expose
 * the bundle-music flag, the debug device id and the chosen server API direction from serialized
 * data.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲーム全体の設定
/// </summary>
public partial class MUGameSetting : ScriptableObject
{
	public const string AssetName = "GameSetting";
	public const string AssetPath = "Assets/Weltavan/Resources/"+AssetName+".asset";

	static MUGameSetting s_instance;

	[SerializeField]
	bool _useNonCRIStageMusic;		// CRI以外のBGMをバンドルで流す

	[System.Serializable]
	public struct DebugInfo {
		[SerializeField]
		bool _useDebugDeviceId;

		[SerializeField]
		int _selectedDeviceId;

		[SerializeField]
		string[] _deviceIds;

		public string debugDeviceId {
			// Returns the id at _selectedDeviceId only while the debug toggle is on, otherwise
			// null; the index lookup goes through UUExt.SafeGet.
			get { return _useDebugDeviceId ? UUExt.SafeGet(_deviceIds, _selectedDeviceId) : null; }
		}
	}
	[SerializeField]
	DebugInfo debugSetting;		// デバッグ用設定

	/// <summary>
	/// int.MaxValue is a sentinel for not yet loaded from storage; once loaded or set, 0 means off
	/// and any other value means on.
	/// </summary>
	static int s_screenFixed = int.MaxValue;
	static int s_pushNotification = int.MaxValue;

	// 画面固定
	public static bool ScreenFixed {
		get { UpdateScreenFixed(); return s_screenFixed != 0; }
		set { s_screenFixed = value ? 1 : 0; UpdateScreenOrientation(); }
	}
	public static void UpdateScreenFixed() {
		// The storage read and orientation update run only while the cache still holds the
		// sentinel, so repeated reads of ScreenFixed do not hit storage again.
		if(s_screenFixed == int.MaxValue) {
			s_screenFixed = MUStorageParam<MUConfigParam>.ReadInt("ScreenFixed");
			UpdateScreenOrientation();
		}
	}
	static void UpdateScreenOrientation() {
		// A nonzero value locks the screen to LandscapeLeft, and zero lets it rotate freely.
		Screen.orientation = s_screenFixed != 0 ? ScreenOrientation.LandscapeLeft : ScreenOrientation.AutoRotation;
	}

	// プッシュ通知
	public static bool PushNotification {
		get {
			if(s_pushNotification == int.MaxValue) {
				s_pushNotification = MUStorageParam<MUConfigParam>.ReadInt("PushNotification");
			}
			return s_pushNotification != 0;
		}
		set { s_pushNotification = value ? 1 : 0; }
	}
	// 保存
	public static void Apply() {
		// Persists both cached values; the setters never write to storage themselves, so a change
		// is lost unless this is called.
		MUStorageParam<MUConfigParam>.Write("ScreenFixed", s_screenFixed);
		MUStorageParam<MUConfigParam>.Write("PushNotification", s_pushNotification);
	}

	#region 静的アクセス

	/// <summary>
	/// シングルトンインスタンス取得
	/// </summary>
	public static MUGameSetting instance {
		get { Initialize(); return s_instance; }
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize() {
		if(s_instance == null) {
			// Loads by AssetName from a Resources folder; AssetPath is the editor path of that
			// same asset.
			s_instance = Resources.Load<MUGameSetting>(AssetName);
		}
	}
	#endregion


	#region プロパティ

	public bool useNonCRIStageMusic {
		get { return _useNonCRIStageMusic; }
	}
	public string debugDeviceId {
		get { return debugSetting.debugDeviceId; }
	}
	public MUGameSetting.ServerApiInfo.ApiDirection apiDirection {
		get { return _serverApiInfo.apiDirection; }
	}
	#endregion


	#region サーバー関係
	public MUGameSetting.ServerApiInfo serverApiInfo {
		get { return _serverApiInfo; }
	}
	[System.Serializable]
	public class ServerApiInfo {
		[System.Serializable]
		public struct ApiDirection {
			public string path;		// メインパス
			public string id;		// basic認証ユーザーID
			public string pass;		// basic認証パスワード
		}

		[SerializeField]
		int _selectedApiDirection;
		[SerializeField]
		ApiDirection[] _apiDirections;

		public ApiDirection apiDirection {
			get { return _apiDirections.SafeGet(_selectedApiDirection); }
		}
		public ApiDirection[] apiDirections {
			get { return _apiDirections; }
		}
		public int selectedApiDirection {
			get { return _selectedApiDirection; }
			// Keeps the index within the array bounds: with 3 directions, setting 5 stores 2 and
			// setting -1 stores 0.
			set { _selectedApiDirection = Mathf.Clamp(value, 0, _apiDirections.Length - 1); }
		}
	}
	/// <summary>
	/// FormerlySerializedAs makes data saved under the old field name serverApiInfo load into
	/// _serverApiInfo.
	/// </summary>
	[SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs("serverApiInfo")]
	ServerApiInfo _serverApiInfo;
	#endregion
}
