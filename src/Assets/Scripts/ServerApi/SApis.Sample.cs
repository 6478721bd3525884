/*
 * Sends an echo test request whose body is the caller's data string, returned from json unchanged,
 * so the caller must pass JSON text for the body to be well formed.
 */
using SafeValue  = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Sample
		{
			/// <summary>エコーテスト用のAPI。</summary>
			public class Echo : SApi
			{
				string _data;
				/// <summary>初期化。</summary>
				/// <param name="data_">データ。</param>
				/// <param name="onResponse_">レスポンスがきたときに呼ばれる処理。</param>
				public Echo(string data_, OnResponse onResponse_) : base(onResponse_)
				{
					_data = data_;
				}

				public override string      name { get { return "sample/echo"; } }
				public override string      json { get { return _data; } }
			}
		}
	}
}
