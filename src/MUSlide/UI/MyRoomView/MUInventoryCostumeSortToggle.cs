using static MUCostumeData;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UU;

/// <summary>
/// 衣装ソートの切り替えを行うトグル.
/// </summary>
public class MUCostumeSortToggle : MUUITabButtonBase
{
    /// <summary>
    /// ソートタイプ.
    /// </summary>
    public enum CostumeSortFilterType
    {
        /// <summary> 降順.  </summary>
        SortHigh = 1,
        /// <summary> 昇順. </summary>
        SortLow = 2,
        /// <summary> レアリティ順.  </summary>
        SortRarity = 3,
        /// <summary> レベル順.  </summary>
        SortLevel = 4,
        /// <summary> 現在のステータス順.  </summary>
        SortAllStatus = 5,
        /// <summary> リズム順.  </summary>
        SortRhythm = 6,
        /// <summary> テクニック順.  </summary>
        SortTechnique = 7,
        /// <summary> フィジカル順.  </summary>
        SortPhysical = 8,
        /// <summary> チャーム順.  </summary>
        SortCharisma = 9,
        /// <summary> レアリティ全て.</summary>
        FilterAllRarity = 10,
        /// <summary> レアリティ４.</summary>
        FilterRarityFour = 11,
        /// <summary> レアリティ３.</summary>
        FilterRarityThree = 12,
        /// <summary> レアリティ２.</summary>
        FilterRarityTwo = 13,
        /// <summary> レアリティ１.</summary>
        FilterRarityOne = 14,
        /// <summary> 属性全て.</summary>
        FilterElementAll = 15,
        /// <summary> 属性そら.</summary>
        FilterElementSora = 16,
        /// <summary> 属性みず.</summary>
        FilterElementMizu = 17,
        /// <summary> 属性ひかり.</summary>
        FilterElementHibiki = 18,
    }

    /// <summary>　ソートタイプ.</summary>
    public CostumeSortFilterType type;

}
