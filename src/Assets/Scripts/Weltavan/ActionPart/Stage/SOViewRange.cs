/*
 * A row's view range relative to the camera; it adds nothing to the base range type.
 */
namespace Weltavan.ActionPart.Stage
{
    /// <summary>
    /// ステージの行の表示範囲(カメラ位置からの相対).
    /// </summary>
    public class SOViewRange : MUCellScroller1.ViewRange
    {
        public SOViewRange(float start_, float end_) : base(start_, end_)
        {
        }
    }
}
