/*
 * Instantiates the MUDCImageLabel dialog prefab and returns its component, adding no behaviour of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUDebug;

/// <summary>
/// 画像+ラベルの汎用コンテンツクラス
/// </summary>
public class MUDCImageLabel : MUDialogContent
{
		public static MUDCImageLabel GetContent ()
		{
				return UUMonoBehaviour.InstantiateAndGetComponent<MUDCImageLabel> ("Dialog/MUDCImageLabel");
		}
}
