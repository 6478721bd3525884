using UnityEngine;
using UnityEngine.UI;
using UU;

public class MURankingTabButton : MUUITabButtonBase {
    /// <summary>
    /// ランキングタブボタンに設定できる、ランキングの種類
    /// </summary>
    public enum RankingType{
        /// <summary>
        /// 今月の合成ランキング
        /// </summary>
        MonthSynthesis,
        /// <summary>
        /// 先月の合成ランキング
        /// </summary>
        LastMonthSynthesis,
        /// <summary>
        /// 今月のキャストランキング
        /// </summary>
        Cast,
        /// <summary>
        /// 先月のキャストランキング
        /// </summary>
        LastMonthCast,
    }
    public RankingType rankingtype;
}
