
/*
 * Sends purchase requests: buying a product on Android or iOS with a caller-built JSON body,
 * waiting for a receipt by an integer purchase log id, and a store id request that carries a
 * product id and request date. The buy requests return their stored string unchanged as the body.
 */
namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class Product
		{
			public class BuyProductAndroid : SApi
			{
				string j;
				MUAndroidPurchaseJsonFile _file;
				public BuyProductAndroid(string j_, OnResponse onResponse_ ) : base(onResponse_)
				{
					j = j_;
				}

				public BuyProductAndroid(MUAndroidPurchaseJsonFile j_, OnResponse onResponse_) : base(onResponse_)
				{
					_file = j_;
				}

				public override string      name { get { return "shop/buyProduct/android"; } }
				public override string      json { get { return j; } }
			}

			public class BuyProductIOS : SApi
			{
				string j;
				public BuyProductIOS(string j_, OnResponse onResponse_ ) : base(onResponse_)
				{
					j = j_;
				}

				public override string      name { get { return "shop/buyProduct/ios"; } }
				public override string      json { get { return j; } }
			}

			public class WaitingReceipt : SApi
			{
				int _logP;

				public WaitingReceipt(int logPurchaseId, OnResponse onResponse_) : base(onResponse_)
				{
					_logP = logPurchaseId;
				}

				public override string      name { get { return "shop/waitingReceipt"; } }
				/// <summary>
				/// Id 42 gives {"logPurchaseId":"42"}; MUServerApisShop.WaitingReceipt takes the
				/// same id as a string.
				/// </summary>
				public override string      json { get { return "{\"logPurchaseId\":\"" + _logP + "\"}"; } }
			}

			public class GetStoreId : SApi
			{
				int _id;
				string _requestDate;

				public GetStoreId(int productId, string requestDate, OnResponse onResponse_) : base(onResponse_)
				{
					_id = productId;
					_requestDate = requestDate;
				}

				public override string      name { get { return "shop/waitingReceipt"; } }
				/// <summary>
				/// Unlike MUServerApisShop.StoreId, the request date is passed in by the caller
				/// instead of being read from game time, and no shop goods id is sent.
				/// </summary>
				public override string      json { get { return "{\"productId\":\"" + _id + "\",\"requestDate\":\"" + _requestDate + "\"}"; } }
			}
		}
	}
}
