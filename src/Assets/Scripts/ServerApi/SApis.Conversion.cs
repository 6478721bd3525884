/*
 * Checks conversion status and changes how the response sequence continues for one result code.
 */
using System;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		/// <summary>コンバージョン関連のAPI。</summary>
		public class Conversion
		{
			const string Prefix = "conversion/";	// 参考用のprefix。

			public Conversion()
			{
			}

			/// <summary>コンバージョン状態確認用のAPI。</summary>
			public class Check : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Check(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "conversion/check"; } }

				/// <summary>
				/// Response code 700 switches the sequence mode to PassThrough before the base
				/// Completion runs, so the base handles that response under the new mode; any other
				/// code leaves the mode unchanged.
				/// </summary>
				public override void Completion(UUServerApi.Response responseData, Action completion)
				{
					switch(responseData.code)
					{
						case 700:
						_sequenceMode = UUServerApi.InvokeSequenceMode.PassThrough;
						break;
					}
					base.Completion(responseData, completion);
				}
			}
		}
	}
}
