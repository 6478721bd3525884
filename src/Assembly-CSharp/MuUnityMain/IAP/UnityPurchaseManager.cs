/*
 * Drives in-app purchases through UnityPurchase.main and the static UnityPurchaseEvents. Awake
 * registers the key and the subclass's product IDs and subscribes the handlers; Initialize then
 * starts the store, and StartPurchase begins one purchase at a time. Lists of aggregates delivered
 * by the events are stored, and PurchaseProcess hands them to the abstract callbacks one at a
 * time: completed before failed, failed before deferred. _currentPurchaseAggregate marks the item
 * being handled and is released when a new list arrives or when a subclass calls NextPurchase.
 * OnDestroy undoes the subscriptions and disposes UnityPurchase.main.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityPurchaseLib
{
    /// <summary>
    /// Subclasses supply the product IDs and the per-aggregate callbacks. Because T is
    /// UnityPurchaseManager itself, main resolves to whichever concrete subclass is in the scene.
    /// </summary>
    public abstract class UnityPurchaseManager : SingletonMonoBehaviour<UnityPurchaseManager>
    {

        /// <summary> 公開鍵.</summary>
        [SerializeField]
        protected string publicKey;

        /// <summary> 固有識別番号.</summary>
        [SerializeField]
        protected string uniqueCode;

        /// <summary> 初期化完了時コールバック処理.</summary>
        public Action OnActionInitializeFinish;

        /// <summary> 購入完了時コールバック処理.</summary>
        public Action<int> OnActionPurchaseFinish;

        /// <summary> 購入トランザクション完了時のコールバック.</summary>
        public Action OnActionTransactionFinish;


        // 不正なプロダクトID.
        bool _invalidProductId;
        /// <summary>
        /// Awake sets this to true, and it turns false only on a ProductsRequest error that reports
        /// InvalidProductId. StartPurchase refuses every purchase while it is false.
        /// </summary>
        public bool InvalidProductId { get { return _invalidProductId; } }

        // 購入済みフラグ.
        protected bool _isPurchased;
        // 購入済みフラグ外部参照.
        public bool isPurchased { get { return _isPurchased; } }

        // 購入可能フラグ.
        protected bool _canMakePurchase;
        // 購入可能かどうか外部参照.
        public bool canMakePurchase { get { return _canMakePurchase; } }

        // 現在の購入アグリゲート
        UnityPurchaseAggregate _currentPurchaseAggregate;
        // 購入済みリスト
        List<UnityPurchaseAggregate> _purchasedAggregateList;
        // 購入失敗リスト
        List<UnityPurchaseAggregate> _purchaseFailedAggregateList;
        // 購入保留リスト
        List<UnityPurchaseAggregate> _purchaseDeferredAggregateList;

        /// <summary>
        /// ビルド時に定義したプロダクトIDリストを取得する.
        /// Get the product ID list defined at build time
        /// </summary>
        /// <returns>The product identifier list.</returns>
        protected abstract List<string> GetProductIdList();
        /// <summary>
        /// 課金周りの初期化完了コールバック.
        /// </summary>
        protected abstract void OnInitializeFinish(bool isSuccess, bool isIncompleteTransaction);
        /// <summary>
        /// 購入完了時のコールバック.
        /// </summary>
        protected abstract void OnPurchased(UnityPurchaseAggregate aggregate);
        /// <summary>
        /// 購入失敗時のコールバック.
        /// </summary>
        protected abstract void OnPurchaseFailed(UnityPurchaseAggregate aggregate);
        /// <summary>
        /// 購入保留時のコールバック.
        /// </summary>
        protected abstract void OnPurchaseDeferred(UnityPurchaseAggregate aggregate);
        /// <summary>
        /// 購入完了トランザクション完了時のコールバック.
        /// </summary>
        protected abstract void OnFinishTransactionFinish(UnityPurchaseAggregate aggregate, bool isNext);

        /// <summary>
        /// 初期化処理.
        /// </summary>
        protected override void Awake()
        {
            // base.Awake runs first so main is resolved before setup. The lists are created before
            // the subscriptions below, so no handler can reach a null list.
            base.Awake();
            _invalidProductId = true;
            _canMakePurchase = true;
            _currentPurchaseAggregate = null;
            _purchasedAggregateList = new List<UnityPurchaseAggregate>();
            _purchaseFailedAggregateList = new List<UnityPurchaseAggregate>();
            _purchaseDeferredAggregateList = new List<UnityPurchaseAggregate>();

            // ユニティ課金初期化処理.
            InitializePurchaseKey();
            // プロダクトID初期化処理.
            InitializeProductId();

            // イベントハンドラ登録.
            UnityPurchaseEvents.onInitializeStart += OnInitializeStart;
            UnityPurchaseEvents.onInitializeFinish += OnInitializeFinish;
            UnityPurchaseEvents.onPurchasing += OnPurchasing;
            UnityPurchaseEvents.onPurchaseFailed += OnPurchaseFailed;
            UnityPurchaseEvents.onPurchased += OnPurchased;
            UnityPurchaseEvents.onPurchaseDeferred += OnPurchased;
            UnityPurchaseEvents.onFinishTransactionStart += OnFinishTransactionStart;
            UnityPurchaseEvents.onFinishTransactionFinish += OnFinishTransactionFinish;
            UnityPurchaseEvents.onUnityPurchaseError += OnUnityPurchaseError;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // イベントハンドラ登録解約.
            UnityPurchaseEvents.onInitializeStart -= OnInitializeStart;
            // The events are static, so each subscription made in Awake is removed here; otherwise
            // the events would keep calling handlers on this destroyed object.
            UnityPurchaseEvents.onInitializeFinish -= OnInitializeFinish;
            UnityPurchaseEvents.onPurchasing -= OnPurchasing;
            UnityPurchaseEvents.onPurchaseFailed -= OnPurchaseFailed;
            UnityPurchaseEvents.onPurchased -= OnPurchased;
            UnityPurchaseEvents.onPurchaseDeferred -= OnPurchased;
            UnityPurchaseEvents.onFinishTransactionStart -= OnFinishTransactionStart;
            UnityPurchaseEvents.onFinishTransactionFinish -= OnFinishTransactionFinish;
            UnityPurchaseEvents.onUnityPurchaseError -= OnUnityPurchaseError;

            // Purchaseクラスの破棄.
            UnityPurchase.main.Dispose();
        }

        /// <summary>
        /// 課金キー初期化処理.
        /// </summary>
        void InitializePurchaseKey()
        {
            UnityPurchase.main.SetKeyInfo(publicKey, uniqueCode);
        }

        /// <summary>
        /// プロダクトID初期化処理.
        /// </summary>
        void InitializeProductId()
        {
            // Each ID is registered in list order. A null list from GetProductIdList would throw
            // in the foreach.
            List<string> productIdList = GetProductIdList();
            foreach (string productId in productIdList)
            {
                UnityPurchase.main.AddProductId(productId);
            }
        }

        #region public関数.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public virtual void Initialize(Action onInitializeFinish)
        {
            // Replaces any earlier callback. Nothing in this class invokes
            // OnActionInitializeFinish.
            OnActionInitializeFinish = onInitializeFinish;
            UnityPurchase.main.Initialize(gameObject);

        }
        /// <summary>
        /// 購入開始.
        /// </summary>
        public virtual void StartPurchase(string venderProductId, string productId, string campaignId, string logPurchaseId, Action<int> onPurchaseComplete)
        {
            // 不正なプロダクトID.
            if (!_invalidProductId)
            {
                // After an InvalidProductId error, every purchase fails at once with -1 and the
                // store is never contacted.
                onPurchaseComplete(-1);
                return;
            }

            // 他に処理中の課金処理がある.
            if (OnActionPurchaseFinish != null)
            {
                // A non-null callback means a purchase is still running. The new caller gets -1,
                // and the running callback stays in place.
                onPurchaseComplete(-1);
                return;
            }

            // Storing the callback is what makes later calls return -1 until the field is set back
            // to null.
            OnActionPurchaseFinish = onPurchaseComplete;
            UnityPurchase.main.StartPurchase(venderProductId, 1);
        }

        /// <summary>
        /// 購入トランザクション完了処理.
        /// </summary>
        protected virtual void FinishTransaction(string venderProductId)
        {
            UnityPurchase.main.FinishTransaction(venderProductId);
        }

        #endregion

        #region Unity課金処理イベント用ハンドラ.

        /// <summary>
        /// 初期化開始時.
        /// </summary>
        protected virtual void OnInitializeStart()
        {

        }

        /// <summary>
        /// 購入処理開始時.
        /// </summary>
        protected virtual void OnPurchasing(List<UnityPurchaseAggregate> paymentInfoArray)
        {
        }

        /// <summary>
        /// 購入処理.
        /// </summary>
        void PurchaseProcess()
        {
            // Hands out at most one aggregate per call, and only when none is current. It takes
            // the last entry of the completed list first, then of the failed list, then of the
            // deferred list. For example, with completed [A, B] and failed [C], successive passes
            // deliver B, then A, then C, with the current marker cleared before each pass.
            Debug.Log("PurchaseProcess");
            Debug.Log("_currentPurchaseAggregate " + (_currentPurchaseAggregate != null));
            Debug.Log("_purchasedAggregateList.Count " + _purchasedAggregateList.Count);
            Debug.Log("_purchaseFailedAggregateList.Count " + _purchaseFailedAggregateList.Count);
            Debug.Log("_purchaseDeferredAggregateList.Count " + _purchaseDeferredAggregateList.Count);

            // 購入中だったら何もしない.
            if (_currentPurchaseAggregate != null)
            {
                // An aggregate still being handled blocks the pump. It resumes only after a list
                // handler or NextPurchase clears the marker.
                return;
            }

            // 購入済みアグリゲートがあるか.
            if (_purchasedAggregateList.Count > 0)
            {
                // Taking from the end drains each list last-in first. The aggregate becomes
                // current before its callback runs, so later passes wait until it is released.
                _currentPurchaseAggregate = _purchasedAggregateList[_purchasedAggregateList.Count - 1];
                _purchasedAggregateList.Remove(_currentPurchaseAggregate);

                OnPurchased(_currentPurchaseAggregate);

                return;
            }

            // 購入失敗アグリゲートがあるか.
            if (_purchaseFailedAggregateList.Count > 0)
            {
                // Failed items are reached only once the completed list is empty.
                _currentPurchaseAggregate = _purchaseFailedAggregateList[_purchaseFailedAggregateList.Count - 1];
                _purchaseFailedAggregateList.Remove(_currentPurchaseAggregate);

                OnPurchaseFailed(_currentPurchaseAggregate);

                return;
            }

            // When all three lists are empty, the pass does nothing and the marker stays null.
            if (_purchaseDeferredAggregateList.Count > 0)
            {
                _currentPurchaseAggregate = _purchaseDeferredAggregateList[_purchaseDeferredAggregateList.Count - 1];
                _purchaseDeferredAggregateList.Remove(_currentPurchaseAggregate);

                OnPurchaseDeferred(_currentPurchaseAggregate);

                return;
            }
        }

        /// <summary>
        /// 購入完了時.
        /// </summary>
        void OnPurchased(List<UnityPurchaseAggregate> paymentInfoArray)
        {
            // The incoming list is kept by reference and replaces any completed items still
            // waiting, so PurchaseProcess removes entries from the same list object the event
            // passed in.
            _purchasedAggregateList = paymentInfoArray;

            // 購入済み.
            _currentPurchaseAggregate = null;
            // With the marker cleared just above, a new batch starts at once, even if an earlier
            // aggregate was still being handled.
            PurchaseProcess();
        }

        /// <summary>
        /// 購入失敗時.
        /// </summary>
        void OnPurchaseFailed(List<UnityPurchaseAggregate> paymentInfoArray)
        {
            // Same as the completed case: the failed list replaces the pending one by reference,
            // and the pump restarts.
            _purchaseFailedAggregateList = paymentInfoArray;
            // 購入できなかった場合も、次の商品の処理に移行する.
            _currentPurchaseAggregate = null;
            PurchaseProcess();
        }

        /// <summary>
        /// 購入処理が中断しトランザクションが持ち越された場合時.
        /// </summary>
        void OnPurchaseDeferred(List<UnityPurchaseAggregate> paymentInfoArray)
        {
            // Same pattern for deferred lists: the pending list is replaced by reference, the
            // current item is cleared, and the pump restarts.
            _purchaseDeferredAggregateList = paymentInfoArray;
            _currentPurchaseAggregate = null;
            PurchaseProcess();
        }

        /// <summary>
        /// 購入完了トランザクションが開始した。
        /// </summary>
        protected virtual void OnFinishTransactionStart(List<UnityPurchaseAggregate> transactionInfoArray)
        {

        }

        /// <summary>
        /// 購入完了トランザクションが完了した。
        /// </summary>
        void OnFinishTransactionFinish(List<UnityPurchaseAggregate> transactionInfoArray)
        {
            UnityPurchaseAggregate aggregate = null;
            // Only the first aggregate is reported, and an empty list produces no callback. isNext
            // tells the subclass whether any list still holds items, which it can act on by
            // calling NextPurchase.
            if (transactionInfoArray.Count > 0)
            {
                aggregate = transactionInfoArray[0];
                OnFinishTransactionFinish(aggregate, isNextPurchase());
            }
        }

        /// <summary>
        /// 次の購入処理を開始.
        /// </summary>
        protected bool NextPurchase()
        {
            // With all three lists empty, this returns false and leaves the current aggregate
            // untouched; otherwise it releases the current aggregate and hands out the next one.
            if (!isNextPurchase())
            {
                return false;
            }
            _currentPurchaseAggregate = null;
            PurchaseProcess();
            return true;
        }

        /// <summary>
        /// エラーハンドラ処理.
        /// </summary>
        protected virtual void OnUnityPurchaseError(UnityPurchaseEvents.UPEventsError eventsError, UnityPurchaseEvents.UPError error)
        {
            // Only the ProductsRequest and InvalidProductId pair changes state. Apart from Awake,
            // nothing sets the flag back to true.
            if (eventsError == UnityPurchaseEvents.UPEventsError.ProductsRequest &&
                error == UnityPurchaseEvents.UPError.InvalidProductId)
            {
                _invalidProductId = false;
            }
        }

        #endregion

        /// <summary>
        /// 次の購入処理.
        /// </summary>
        bool isNextPurchase()
        {
            // 購入済みアグリゲートがあるか.
            if (_purchasedAggregateList.Count > 0)
            {
                // Counts only waiting entries, not the current aggregate: with one item in its
                // callback and all lists empty, this returns false.
                return true;
            }

            // 購入失敗アグリゲートがあるか.
            if (_purchaseFailedAggregateList.Count > 0)
            {
                return true;
            }

            // 購入保留アグリゲートがあるか.
            if (_purchaseDeferredAggregateList.Count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
