// A plain stand-in of the in-app billing library UnityPurchaseLib (the maker's wrapper around the app stores' billing;
// no registry serves it), written from the game's calls (UnityPurchaseManager, MUShopPurchaseDialogWithButtonContent).
// No store is reached and nothing is paid: a purchase is answered refused (onPurchaseFailed), unless a test's own call
// sets answersPaid for a product id that was added (AddProductId).
// Answers are raised at once, inside the call, through UnityPurchaseEvents.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityPurchaseLib
{
	public class UnityPurchase
	{
		static UnityPurchase s_main;

		public static UnityPurchase main
		{
			get
			{
				if (s_main == null) s_main = new UnityPurchase();
				return s_main;
			}
		}

		/// The platform's purchase object: set by Initialize, cleared by Dispose.
		public object _unityPlatformPurchase;

		/// A test's own call: the next purchases are answered paid instead of refused.
		public bool answersPaid;

		string _publicKey;
		string _uniqueCode;
		readonly List<string> _productIds = new List<string>();
		readonly List<UnityPurchaseAggregate> _unfinished = new List<UnityPurchaseAggregate>();
		int _orderCount;

		public void SetKeyInfo(string publicKey, string uniqueCode)
		{
			_publicKey = publicKey;
			_uniqueCode = uniqueCode;
		}

		public void AddProductId(string productId)
		{
			if (!_productIds.Contains(productId)) _productIds.Add(productId);
		}

		public void Initialize(GameObject owner)
		{
			UnityPurchaseEvents.RaiseInitializeStart();
			_unityPlatformPurchase = owner;
			UnityPurchaseEvents.RaiseInitializeFinish(true, _unfinished.Count > 0);
		}

		public void StartPurchase(string venderProductId, int quantity)
		{
			var aggregate = new UnityPurchaseAggregate(venderProductId, quantity, "stand-in." + (++_orderCount), _uniqueCode);
			var list = new List<UnityPurchaseAggregate> { aggregate };
			UnityPurchaseEvents.RaisePurchasing(list);
			if (answersPaid && _unityPlatformPurchase != null && _productIds.Contains(venderProductId))
			{
				_unfinished.Add(aggregate);
				UnityPurchaseEvents.RaisePurchased(new List<UnityPurchaseAggregate>(list));
			}
			else
			{
				UnityPurchaseEvents.RaisePurchaseFailed(new List<UnityPurchaseAggregate>(list));
			}
		}

		public void FinishTransaction(string venderProductId)
		{
			var aggregate = _unfinished.Find(a => a.venderProductId == venderProductId);
			if (aggregate == null) return;
			UnityPurchaseEvents.RaiseFinishTransactionStart(new List<UnityPurchaseAggregate> { aggregate });
			_unfinished.Remove(aggregate);
			UnityPurchaseEvents.RaiseFinishTransactionFinish(new List<UnityPurchaseAggregate> { aggregate });
		}

		public void Dispose()
		{
			_unityPlatformPurchase = null;
			_productIds.Clear();
		}
	}

	/// One purchase as the store reports it.
	public class UnityPurchaseAggregate
	{
		public readonly string venderProductId;
		public readonly int quantity;
		public readonly string orderId;
		/// The store's receipt (JSON), as the game's server is sent it.
		public readonly string receipt;

		public UnityPurchaseAggregate(string venderProductId_, int quantity_, string orderId_, string uniqueCode)
		{
			venderProductId = venderProductId_;
			quantity = quantity_;
			orderId = orderId_;
			receipt = "{\"productId\":\"" + venderProductId + "\",\"orderId\":\"" + orderId + "\",\"quantity\":" + quantity + ",\"uniqueCode\":\"" + uniqueCode + "\"}";
		}
	}

	public static class UnityPurchaseEvents
	{
		public enum UPEventsError
		{
			ProductsRequest,
		}

		public enum UPError
		{
			InvalidProductId,
		}

		public static event Action onInitializeStart;
		public static event Action<bool, bool> onInitializeFinish;
		public static event Action<List<UnityPurchaseAggregate>> onPurchasing;
		public static event Action<List<UnityPurchaseAggregate>> onPurchased;
		public static event Action<List<UnityPurchaseAggregate>> onPurchaseFailed;
		public static event Action<List<UnityPurchaseAggregate>> onPurchaseDeferred;
		public static event Action<List<UnityPurchaseAggregate>> onFinishTransactionStart;
		public static event Action<List<UnityPurchaseAggregate>> onFinishTransactionFinish;
		public static event Action<UPEventsError, UPError> onUnityPurchaseError;

		internal static void RaiseInitializeStart() { onInitializeStart?.Invoke(); }
		internal static void RaiseInitializeFinish(bool isSuccess, bool isIncompleteTransaction) { onInitializeFinish?.Invoke(isSuccess, isIncompleteTransaction); }
		internal static void RaisePurchasing(List<UnityPurchaseAggregate> list) { onPurchasing?.Invoke(list); }
		internal static void RaisePurchased(List<UnityPurchaseAggregate> list) { onPurchased?.Invoke(list); }
		internal static void RaisePurchaseFailed(List<UnityPurchaseAggregate> list) { onPurchaseFailed?.Invoke(list); }
		internal static void RaiseFinishTransactionStart(List<UnityPurchaseAggregate> list) { onFinishTransactionStart?.Invoke(list); }
		internal static void RaiseFinishTransactionFinish(List<UnityPurchaseAggregate> list) { onFinishTransactionFinish?.Invoke(list); }
	}
}
