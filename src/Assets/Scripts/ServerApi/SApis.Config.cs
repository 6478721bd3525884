/*
 * Wraps the configuration fetch request, which only names its endpoint and leaves the body to the
 * SApi base. The outer Config class holds no state of its own and only contains the request class.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>設定関連のAPI。</summary>
		public class Config
		{
			const string Prefix = "config/";	// 参考用のprefix。

			public Config()
			{
			}

			/// <summary>設定取得用のAPI。</summary>
			public class Get : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Get(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "config/get"; } }
			}
		}
	}
}
