/*
 * Game-wide server API component, created on first access as a GameObject kept across scene loads.
 * On a transport failure it logs through the base class, then shows the network error dialog. That
 * dialog's retry resends starting from the API that failed.
 */
using System;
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

	/// <summary>通信失敗はゲームの通信エラーダイアログで知らせ、リトライで続きから再送する。</summary>
	protected override void OnTransportError(IApi api, string error, Action retry)
	{
		base.OnTransportError(api, error, retry);
		MUDialogs.ShowNetworkError(0, "通信エラーになりました。", retry);
	}
}
