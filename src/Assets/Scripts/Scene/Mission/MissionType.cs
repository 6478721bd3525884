namespace MUMissionJWData
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so inserting a member renumbers later ones.
    /// </summary>
    public enum MissionType
    {
        normal,	//! 標準
        daily,  //! デイリー
        weekly, //! ウィークリー
        limited //! 期間限定
    }
}
