/*
 * Fetches the tips list. The request only names its endpoint and leaves the body to the SApi base
 * json.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>Tips関連のAPI。</summary>
		public static partial class Tips
		{
			const string Prefix = "tips/";	// 参考用のprefix。

			/// <summary>Tips一覧取得用API。</summary>
			public class List : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public List(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "tips/list"; } }
			}
		}
	}
}
