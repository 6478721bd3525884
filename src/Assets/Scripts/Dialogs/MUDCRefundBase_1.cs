/*
 * Generic layer that instantiates the prefab named after T, e.g. MUDCRefund2 loads
 * Dialog/MUDCRefund2, and then assigns data so the page displays it.
 */
using UnityEngine;

/// <summary>
/// 遷移する返金ダイアログ
/// </summary>
public class MUDCRefundBase<T> : MUDCRefundBase where T : MUDCRefundBase<T>
{
#region public
	protected static T GetContent(RefundData data)
	{
		T content = UUMonoBehaviour.InstantiateAndGetComponent<T>("Dialog/" + typeof(T).Name);
		content.data = data;
		return content;
	}
#endregion
}
