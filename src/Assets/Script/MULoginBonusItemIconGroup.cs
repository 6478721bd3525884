using UnityEngine;
using uTools;
using UnityEngine.UI;

public class MULoginBonusItemIconGroup : MonoBehaviour
{		
	public MUItemIcon itemIcon;		// アイテムアイコン
	public Text nameText;			// アイテム名テキスト
	public Image spotlight;			// スポットライトイメージ

	/// <summary>
	/// Init the specified item.
	/// </summary>
	/// <param name="item">Item.</param>
	public void Init (MUItemData item)
	{
		nameText.text = item.name;
		itemIcon.mainImage = item.iconSprite;
		itemIcon.value = "×" + item.have;
	}

	/// <summary>
	/// Spotlight this instance.
	/// </summary>
	public void Spotlight()
	{
		float target = 1f;
		uTools.uTweenAlpha.Begin (spotlight.gameObject, target, 0f, 0f, 0.5f);
	}
}
