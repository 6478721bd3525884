/*
 * Connects the store purchase flow of the UnityPurchaseManager base class to the game server. A
 * purchase sends its receipt through MUServerApi. A server code of 0 marks the purchase and
 * finishes the store transaction, and OnFinishTransactionFinish then reports 0, runs
 * OnActionTransactionFinish and moves to the next purchase when isNext is set. Failure, deferral
 * and a nonzero server code report -1. OnActionInitializeFinish and OnActionPurchaseFinish are
 * cleared before they run, so each registration fires at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weltavan.ServerApi;

namespace UnityPurchaseLib
{
    /// <summary>
    /// ゲームの課金マネージャ (UnityPurchaseManager の実装).
    /// 購入されたらレシートをサーバーへ送り(shop/buyProduct/android)、受け付けられたら購入トランザクションを完了する.
    /// 購入の結果は OnActionPurchaseFinish へ一度だけ渡し、次の購入のために空にする(完了 0、失敗 -1).
    /// </summary>
    public class MUUnityPurchaseManager : UnityPurchaseManager
    {
        /// <summary>
        /// ビルド時に定義したプロダクトIDリスト(ストアのIDはサーバーから受け取る: shop/getStoreId).
        /// </summary>
        protected override List<string> GetProductIdList()
        {
            return new List<string>();
        }

        protected override void OnInitializeFinish(bool isSuccess, bool isIncompleteTransaction)
        {
            _canMakePurchase = isSuccess;

            // The callback is taken and the field cleared before invoking, so a callback that
            // registers a new one is not wiped by this call.
            Action action = OnActionInitializeFinish;
            OnActionInitializeFinish = null;
            if (action != null)
            {
                action();
            }
        }

        protected override void OnPurchased(UnityPurchaseAggregate aggregate)
        {
            // レシートをサーバーで検証してから完了する.
            MUServerApi.instance.InvokeWWW(new SApis.Product.BuyProductAndroid(aggregate.receipt, delegate (UUServerApi.IApi api, UUServerApi.Response response)
            {
                // Only code 0 finishes the transaction, and its 0 result is reported later from
                // OnFinishTransactionFinish, not here.
                if (response.code == 0)
                {
                    _isPurchased = true;
                    FinishTransaction(aggregate.venderProductId);
                }
                else
                {
                    PurchaseFinish(-1);
                }
            }));
        }

        protected override void OnPurchaseFailed(UnityPurchaseAggregate aggregate)
        {
            PurchaseFinish(-1);
        }

        protected override void OnPurchaseDeferred(UnityPurchaseAggregate aggregate)
        {
            // 保留中は購入されていない.
            PurchaseFinish(-1);
        }

        protected override void OnFinishTransactionFinish(UnityPurchaseAggregate aggregate, bool isNext)
        {
            PurchaseFinish(0);

            if (OnActionTransactionFinish != null)
            {
                OnActionTransactionFinish();
            }

            if (isNext)
            {
                NextPurchase();
            }
        }

        void PurchaseFinish(int result)
        {
            Action<int> action = OnActionPurchaseFinish;
            OnActionPurchaseFinish = null;
            if (action != null)
            {
                action(result);
            }
        }
    }
}
