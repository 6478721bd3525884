namespace Weltavan.ActionPart.Stage
{
    // ステップのアクション (StepData.action[1] の名前)
    public enum StepActionType
    {
        /// <summary>
        /// None is 0, so an unset StepActionType reads as None.
        /// </summary>
        None,
        Jump,
    }
}
