using UnityEngine;

/// <summary>
/// ゲームで使うサーバーAPI呼び出し口。
/// </summary>
public class MUServerApi : UUServerApi
{
	static MUServerApi s_instance;

	public static MUServerApi instance {
		get { Initialize(); return s_instance; }
	}

	public static void Initialize()
	{
		if(s_instance == null) {
			var go = new GameObject("MUServerApi");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<MUServerApi>();
		}
	}
}
