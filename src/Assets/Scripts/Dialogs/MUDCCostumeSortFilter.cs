/*
 * Dialog content that shows and edits a costume sort and filter setting through four toggle
 * groups. SetContent stores the SortData and presses the toggle that matches each field. Each
 * change handler writes the pressed toggle's type into one field and calls Apply.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUDebug;
using Weltavan;

public class MUDCCostumeSortFilter : MUDialogContent
{
		public static MUDCCostumeSortFilter GetContent ()
		{
				return UUMonoBehaviour.InstantiateAndGetComponent<MUDCCostumeSortFilter> ("Dialog/MUDCCostumeSortFilter");
		}

		/// <summary>
		/// Set by SetContent and updated by the four change handlers.
		/// </summary>
		private MUCostumeSortFilter.SortData _sortdata;
		
		[SerializeField]
		private MUUIToggleGroup _sorttg;
		[SerializeField]
		private MUUIToggleGroup _sorttypetg;
		[SerializeField]
		private MUUIToggleGroup _sortrarityfiltertg;
		[SerializeField]
		private MUUIToggleGroup _sortfilterattributetg;

		/// <summary>
		/// ソート設定のセット
		/// </summary>
		public void SetContent (ref MUCostumeSortFilter.SortData data)
		{
				_sortdata = data;
				
				/// 該当のボタンを押す
				_sorttg.SetUpToggleButon (_sortdata.sort - 1);
				_sorttypetg.SetUpToggleButon (_sortdata.sorttype - 3);
				_sortrarityfiltertg.SetUpToggleButon (_sortdata.rarityfilter - 10);
				_sortfilterattributetg.SetUpToggleButon (_sortdata.filterattribute - 15);
		}

		/// <summary>
		/// 並び替えタイプの変更
		/// </summary>
		public void SortTypeChange (MUUITabButtonBase tab)
		{
				// The tab is cast to MUCostumeSortToggle, and the int value of its type becomes
				// the sort field; the three handlers below follow the same pattern, each for one
				// field.
				MUCostumeSortToggle toggle = tab as MUCostumeSortToggle;
				_sortdata.sort = (int)toggle.type;
				_sortdata.Apply ();
		}
		
		/// <summary>
		/// 並び替え値の変更
		/// </summary>
		/// <param name="tab">Tab.</param>
		public void SortStatusChange (MUUITabButtonBase tab)
		{
				MUCostumeSortToggle toggle = tab as MUCostumeSortToggle;
				_sortdata.sorttype = (int)toggle.type;
				_sortdata.Apply ();
		}
		
		/// <summary>
		/// レアリティーフィルターの変更
		/// </summary>
		public void FilterRarityChange (MUUITabButtonBase tab)
		{
				MUCostumeSortToggle toggle = tab as MUCostumeSortToggle;
				_sortdata.rarityfilter = (int)toggle.type;
				_sortdata.Apply ();
		}

		/// <summary>
		/// 属性フィルターの変更
		/// </summary>
		public void FilterElementChange (MUUITabButtonBase tab)
		{
				MUCostumeSortToggle toggle = tab as MUCostumeSortToggle;
				_sortdata.filterattribute = (int)toggle.type;
				_sortdata.Apply ();
		}
}
