// SApis の各APIは OnResponse / IApi / Response を修飾なしで使う
global using static UUServerApi;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// サーバーAPI呼び出し。
/// 各APIの json を apiDirection.path + basePath + name へ basic 認証付きで POST し、
/// 返ってきた { "code", "data", ... } をレスポンスとして各APIへ渡す。
/// </summary>
public class UUServerApi : MonoBehaviour
{
	/// <summary>API一つ分。</summary>
	public interface IApi
	{
		string name { get; }
		string json { get; }
		string basePath { get; }
		InvokeSequenceMode sequenceMode { get; }
		void Completion(Response response, Action completion);
		void InvokeResponse(Response response);
	}

	/// <summary>レスポンス。</summary>
	public class Response
	{
		public int code;
		public object data;		// "data" の内容 (辞書・リストなど)
		public object rootData;	// レスポンス全体

		public void ReplaceData(object data_)
		{
			data = data_;
		}
	}

	public delegate void OnResponse(IApi api, Response response);

	/// <summary>エラー(code != 0)時に後続のAPIをどうするか。</summary>
	public enum InvokeSequenceMode
	{
		Default,		// 中断する。完了処理は呼ばない
		PassThrough,	// 続ける
		Uncontinued,	// 中断して完了処理を呼ぶ
	}

	public enum ErrorCode
	{
		AUTH_USER_NOT_EXIST = 204,
		USER_POLICY_AGREE_NEEDED = 205,
		AUTH_USER_NAME_INVALID = 402,
	}

	/// <summary>
	/// Seconds, measured in real time, before a request is given up as failed.
	/// </summary>
	const float Timeout = 30.0f;

	public void InvokeWWW(IApi api, Action completion = null, int retry = 0)
	{
		// A single API runs as a one-element sequence.
		InvokeWWW(new IApi[] { api }, completion);
	}

	public void InvokeWWW(IApi api0, IApi api1, Action completion)
	{
		InvokeWWW(new IApi[] { api0, api1 }, completion);
	}

	/// <summary>順番に呼び出す。全て終わったら completion。</summary>
	public void InvokeWWW(IApi[] apis, Action completion = null)
	{
		// Each call starts its own coroutine, so two calls run side by side instead of queueing.
		StartCoroutine(InvokeSequence(apis, 0, completion));
	}

	/// <summary>同時に呼び出す。全て終わったら completion。</summary>
	public void InvokeWWWMultiple(IApi[] apis, Action completion = null)
	{
		int count = apis.Length;
		// With no APIs, completion runs at once.
		if(count == 0) {
			if(completion != null) completion();
			return;
		}
		foreach(var api in apis) {
			StartCoroutine(InvokeSequence(new IApi[] { api }, 0, () => {
				// count is shared by every per-API callback, and the callback that brings it to
				// zero fires completion.
				if(--count == 0 && completion != null) completion();
			}));
		}
	}

	IEnumerator InvokeSequence(IApi[] apis, int index, Action completion)
	{
		for(; index < apis.Length; ++index) {
			var api = apis[index];
			Response response = null;
			string error = null;
			// Post reports through exactly one of its two callbacks; a null response here means a
			// transport failure.
			yield return StartCoroutine(Post(api, r => response = r, e => error = e));
			if(response == null) {
				// 通信失敗: 再送できるようにして通知
				int resume = index;
				// Retry restarts the sequence at the failed API; earlier APIs are not sent again.
				OnTransportError(api, error, () => StartCoroutine(InvokeSequence(apis, resume, completion)));
				yield break;
			}

			bool answered = false;
			// The API may hold the reply (e.g. to replace its data) before passing it on. The loop
			// waits a frame at a time until that callback has run and the handler has been given
			// the response.
			api.Completion(response, () => {
				api.InvokeResponse(response);
				answered = true;
			});
			while(!answered) yield return null;

			// A nonzero code is a server error, and the failing API's sequenceMode decides what
			// follows; e.g. Uncontinued stops here but still calls completion.
			if(response.code != 0) {
				switch(api.sequenceMode) {
				case InvokeSequenceMode.PassThrough:
					continue;
				case InvokeSequenceMode.Uncontinued:
					if(completion != null) completion();
					yield break;
				default:
					yield break;
				}
			}
		}
		// Reached only when every API got through or was passed over.
		if(completion != null) completion();
	}

	IEnumerator Post(IApi api, Action<Response> done, Action<string> failed)
	{
		var direction = MUGameSetting.instance.apiDirection;
		var url = direction.path + api.basePath + api.name;
		// Basic auth from the configured id and pass, joined with a colon, encoded as UTF-8 and
		// then Base64.
		var headers = new Dictionary<string, string> {
			{ "Content-Type", "application/json" },
			{ "Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(direction.id + ":" + direction.pass)) },
		};
		// A null json is sent as an empty body.
		var www = new WWW(url, Encoding.UTF8.GetBytes(api.json ?? string.Empty), headers);
		float start = Time.realtimeSinceStartup;
		while(!www.isDone) {
			// Time is checked once per frame. Past Timeout, the request is disposed and reported
			// as a failure.
			if(Time.realtimeSinceStartup - start > Timeout) {
				www.Dispose();
				failed("timeout");
				yield break;
			}
			yield return null;
		}
		// A network or HTTP error from WWW is a transport failure, not a response.
		if(!string.IsNullOrEmpty(www.error)) {
			failed(www.error);
			yield break;
		}
		object root;
		try {
			root = UU.JsonText.Parse(www.text);
		}
		catch(Exception e) {
			failed(e.Message);
			yield break;
		}
		var dict = root as IDictionary;
		// A reply that is not a JSON object, or has no code, is also treated as a transport
		// failure, so it goes through the retry path.
		if(dict == null || !dict.Contains("code")) {
			failed("invalid response");
			yield break;
		}
		// -1 is passed as the fallback for code, and any nonzero code is an error. data is null
		// when the reply has none.
		done(new Response {
			code = UU.SafeValue.GetInt(dict, "code", -1),
			data = dict.Contains("data") ? dict["data"] : null,
			rootData = dict,
		});
	}

	/// <summary>通信失敗時。retry で失敗したAPIから再開する。</summary>
	protected virtual void OnTransportError(IApi api, string error, Action retry)
	{
		// Logs only; retry is not called here, so the sequence stays stopped unless a subclass
		// calls it.
		UUDebug.LogError(api.name + ": " + error);
	}
}

namespace UU
{
	/// <summary>UUServerApi の型を UU.ServerApi.X としても使えるように。</summary>
	public class ServerApi : UUServerApi
	{
	}
}
