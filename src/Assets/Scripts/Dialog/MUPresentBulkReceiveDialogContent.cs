/*
 * Content for the bulk-receive confirmation dialog; it only instantiates its prefab and adds no
 * behaviour of its own.
 */
using UnityEngine;
using UU;

/// <summary>
/// プレゼント一括受け取り確認表示用Content
/// </summary>
public class MUPresentBulkReceiveDialogContent : MUDialogContent
{
	public static MUPresentBulkReceiveDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUPresentBulkReceiveDialogContent>("Dialog/MUPresentBulkReceiveDialogContent");
	}
}
