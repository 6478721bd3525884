/*
 * Handles the shop requests: fetching the normal lineup with or without a selection body, buying,
 * obtaining a store id for a product, and reporting a waiting receipt or store error for a
 * purchase log id. NormalLineUp and NormalLineUpSelect share an endpoint and differ only in
 * whether a body from send data is sent. StoreId records the game time when it is built.
 */
using UU;

namespace Weltavan.ServerApi
{
	public static partial class SApis
	{
		public static partial class MUServerApisShop
		{
			public class NormalLineUp : SApi
			{
				public NormalLineUp(OnResponse onResponce_) : base(onResponce_)
				{
				}

				public override string name { get { return "shop/normal/lineup"; } }
				public override string json { get { return string.Empty; } }
			}

			public class NormalLineUpSelect : SApi
			{
				MUShopJWData.ShopLineupSendData data;

				public NormalLineUpSelect(MUShopJWData.ShopLineupSendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "shop/normal/lineup"; } }
				public override string json { get { return data.GetJson(true); } }
			}

			public class Buy : SApi
			{
				MUShopJWData.ShopBuySendData data;

				public Buy(MUShopJWData.ShopBuySendData data_, OnResponse onResponce_) : base(onResponce_)
				{
					data = data_;
				}

				public override string name { get { return "shop/buy"; } }
				public override string json { get { return data.GetJson(true); } }
			}

			public class StoreId : SApi
			{
				string _productId;
				string _requestDate;
				string _shopGoodsId;

				public StoreId(string productId, string shopGoodsId, OnResponse onResponce_) : base(onResponce_)
				{
					_productId = productId;
					_shopGoodsId = shopGoodsId;
					// Game time is read once here, so requestDate reflects when the request object
					// was created, not when json is read.
					_requestDate = MUGameTime.time.ToString();
				}

				public override string name { get { return "shop/getStoreId"; } }
				/// <summary>
				/// Product "p1", shop goods "g2" and time text "T" give
				/// {"productId":"p1","requestDate":"T","shopGoodsId":"g2"}; the field order differs
				/// from the constructor's parameter order.
				/// </summary>
				public override string json { get { return "{\"productId\":\"" + _productId + "\",\"requestDate\":\"" + _requestDate + "\",\"shopGoodsId\":\"" + _shopGoodsId + "\"}"; } }
			}

			public class WaitingReceipt : SApi
			{
				string _logPurchaseId;

				public WaitingReceipt(string logPurchaseId, OnResponse onResponce_) : base(onResponce_)
				{
					_logPurchaseId = logPurchaseId;
				}

				public override string name { get { return "shop/waitingReceipt"; } }
				/// <summary>
				/// The purchase log id is a string here and is inserted as given;
				/// Product.WaitingReceipt uses the same endpoint with an integer id.
				/// </summary>
				public override string json { get { return "{\"logPurchaseId\":\"" + _logPurchaseId + "\"}"; } }
			}

			public class StoreError : SApi
			{
				string _logPurchaseId;

				public StoreError(string logPurchaseId, OnResponse onResponce_) : base(onResponce_)
				{
					_logPurchaseId = logPurchaseId;
				}

				public override string name { get { return "shop/storeError"; } }
				public override string json { get { return "{\"logPurchaseId\":\"" + _logPurchaseId + "\"}"; } }
			}
		}
	}
}
