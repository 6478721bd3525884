/*
 * Requests the campaign list for one target scene. The constructor's category argument becomes the
 * targetScene value and status is always sent empty, so category "home" yields
 * {"targetScene":"home","status":""}.
 */
using SafeValue      = UU.SafeValue;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public partial class Campaign: SApi
		{
			string _targetScene;

			public Campaign(string category , OnResponse onResponce_) : base(onResponce_)
			{
				_targetScene = category;
			}

			/// <summary>API名取得</summary>
			public override string   name { get { return "campaign/list"; } }
			/// <summary>送るJson取得</summary>
			public override string   json { get { return "{\"targetScene\":\"" + _targetScene + "\",\"status\":\"\"}"; } }
		}
	}
}
