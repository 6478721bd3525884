/*
 * Builds requests for listing asset bundles and for fetching what is needed to download one
 * bundle. Each class stores its constructor arguments in fields. The json property formats them
 * into a flat JSON object each time it is read, and every value is written as a quoted string.
 */
using SafeValue      = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>アセットバンドル関連のAPI。</summary>
		public static partial class AssetBundle
		{
			/// <summary>アセットバンドル一覧を取得するAPI。</summary>
			public class List : SApi
			{
				int _includeNumber;
				string _os;
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(int includeNumber_, string os_, OnResponse onResponse_) : base(onResponse_)
				{
					_includeNumber = includeNumber_;
					_os = os_;
				}

				public override string      name { get { return "assetbundle/list"; } }
				/// <summary>
				/// The integer is sent quoted as text, so includeNumber 3 with os "abc" gives
				/// {"includeNumber":"3","os":"abc"}; os is inserted as given.
				/// </summary>
				public override string      json { get { return "{\"includeNumber\":\"" + _includeNumber + "\",\"os\":\"" + _os + "\"}"; } }
			}

			/// <summary>アセットバンドルをダウンロードするために必要なurlを取得するAPI。</summary>
			public class Get : SApi
			{
				string _category;
				string _filename;

				/// <summary>初期化。</summary>
				/// <param name="category_">アセットバンドルのカテゴリ。</param>
				/// <param name="filename_">アセットバンドルのファイル名。</param>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Get(string category_, string filename_, OnResponse onResponse_) : base(onResponse_)
				{
					_category = category_;
					_filename = filename_;
				}

				public override string      name { get { return "assetbundle/get"; } }
				/// <summary>
				/// Category and filename are placed between quotes as given, so both must already
				/// be text that keeps the JSON object well formed.
				/// </summary>
				public override string      json { get { return "{\"category\":\"" + _category + "\",\"filename\":\"" + _filename + "\"}"; } }
			}
		}
	}
}
