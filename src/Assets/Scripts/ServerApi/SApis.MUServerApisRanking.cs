/*
 * Requests this month's and last month's monthly rankings. Both take the same send-data type and
 * serialize it when json is read, so one data object can serve either month; the class chosen
 * picks the endpoint.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisRanking 
		{
			public class RankingMonthlyThisMonth : SApi
			{
				MURankingJWData.ApiSendData _data;

				public RankingMonthlyThisMonth(MURankingJWData.ApiSendData data_, OnResponse onResponce_) : base(onResponce_)
				{ 
					_data = data_;
				}

				public override string name { get { return "rankingMonthly/thisMonth"; } }
				public override string json { get { return _data.GetJson(); } }
			}

			public class RankingMonthlyLastMonth : SApi
			{
				MURankingJWData.ApiSendData _data;

				public RankingMonthlyLastMonth(MURankingJWData.ApiSendData data_, OnResponse onResponce_) : base(onResponce_)
				{ 
					_data = data_;
				}

				public override string name { get { return "rankingMonthly/lastMonth"; } }
				public override string json { get { return _data.GetJson(); } }
			}
		}
	}
}
