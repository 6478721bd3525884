
/*
 * Fetches login bonus information and updates the aggregated receipt result. Get leaves the body
 * to the SApi base json, while AggregateResult explicitly sends an empty string.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class LoginBonus
		{
			const string Prefix = "loginbonus/";

			/// <summary>ログインボーナス情報取得用API。</summary>
			public class Get : SApi
			{
				/// <summary>初期化。</summary>
				/// <param name="onResponse_">レスポンスが返ってきたときに呼ばれる関数。</param>
				public Get(OnResponse onResponse_) : base(onResponse_)
				{
				}

				public override string      name { get { return "loginbonus/get"; } }
			}

			/// <summary>ログインボーナス受け取りフラグ集約結果更新</summary>
			public class AggregateResult : SApi
			{
				public AggregateResult(OnResponse onResponce_) : base(onResponce_)
				{ 
				}

				public override string name { get { return "loginbonus/aggregateResult"; } }
				/// <summary>
				/// Empty body; the debug LoginBonusResetAggregateResult request targets the
				/// matching reset endpoint.
				/// </summary>
				public override string json { get { return string.Empty; } }
			}
		}
	}
}
