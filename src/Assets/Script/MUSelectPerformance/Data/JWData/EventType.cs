namespace MUSelectPerformanceJWData
{
    /// <summary>
    /// 絞込み時のイベント種別
    /// </summary>
    public enum EventType
    {
        MARATHON,   //! 新人発掘系
        DONATION,	//! チャリティ系
        /// <summary>
        /// Kept last, so MARATHON and DONATION keep their implicit values 0 and 1.
        /// </summary>
        UNDEFINED_EVENT //! 未定義
    }
}
