/*
 * Base for each server API request. The sender builds the request from name, basePath and json,
 * and calls Completion with the reply. Completion's callback leads to InvokeResponse, which passes
 * the reply to the handler given at construction. Subclasses override json, and Completion if they
 * need to reshape the reply before it goes on.
 */
using System;

namespace Weltavan.ServerApi
{
	/// <summary>
	/// サーバーAPIの基底。name (と basePath) が送信先、json が送信内容。
	/// レスポンスは Completion を経て登録された OnResponse へ渡る。
	/// </summary>
	public abstract class SApi : UUServerApi.IApi
	{
		readonly UUServerApi.OnResponse _onResponse;
		protected UUServerApi.InvokeSequenceMode _sequenceMode = UUServerApi.InvokeSequenceMode.Default;

		protected SApi(UUServerApi.OnResponse onResponse)
		{
			_onResponse = onResponse;
		}

		public abstract string name { get; }
		public virtual string json { get { return "{}"; } }
		public virtual string basePath { get { return string.Empty; } }
		public UUServerApi.InvokeSequenceMode sequenceMode { get { return _sequenceMode; } }

		/// <summary>レスポンス受信時。派生側でデータを置き換えるなどしてから completion を呼ぶ。</summary>
		public virtual void Completion(UUServerApi.Response responseData, Action completion)
		{
			completion();
		}

		public void InvokeResponse(UUServerApi.Response response)
		{
			if(_onResponse != null) {
				_onResponse(this, response);
			}
		}
	}
}
