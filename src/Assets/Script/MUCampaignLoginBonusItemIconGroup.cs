/*
 * Shows one item's sprite and its count as ×count, and plays the animator's "stamp" or "dane"
 * state when Stamp or Dane is called.
 */
using UnityEngine;


public class MUCampaignLoginBonusItemIconGroup : MonoBehaviour
{
	public Animator animator;
	public MUItemIcon itemIcon;

	/// <summary>
	/// Init the specified item.
	/// </summary>
	/// <param name="item">Item.</param>
	public void Init (MUItemData item)
	{
		itemIcon.mainImage = item.iconSprite;
		itemIcon.value = "×" + item.have;
	}

	public void Stamp()
	{
		animator.Play ("stamp");
	}

	public void Dane()
	{
		animator.Play ("dane");
	}
}
