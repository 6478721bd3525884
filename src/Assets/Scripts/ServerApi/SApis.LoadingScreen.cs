/*
 * Requests the loading screen list for one purpose, with the body fixed at construction.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>ローディング画面関連のAPI。</summary>
		public static partial class LoadingScreen
		{
			const string Prefix = "loadingscreen/";	// 参考用のprefix。

			/// <summary>ローディング画面一覧取得用API。</summary>
			public class List : SApi
			{
				string _json;

				/// <summary>初期化。</summary>
				/// <param name="purpose">用途の識別子。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(string purpose, OnResponse onResponse_) : base(onResponse_)
				{
					// The purpose is placed between quotes as given, so "title" yields
					// {"purpose":"title"}, and the string is not rebuilt when json is read again.
					_json = "{\"purpose\":\"" + purpose + "\"}";
				}

				public override string      name { get { return "loadingscreen/list"; } }
				public override string      json { get { return _json; } }
			}
		}
	}
}
