/*
 * Receives presents through the present/recieve endpoint without overriding json, so the body is
 * whatever the SApi base provides; MUServerApisPresent posts to the same endpoint with explicit
 * send data.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>プレゼント関連のAPI。</summary>
		public static partial class Present
		{
			const string Prefix = "present/";	// 参考用のprefix。

			/// <summary>プレゼント受け取り用API。</summary>
			public class Recieve : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Recieve(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "present/recieve"; } }
			}
		}
	}
}
