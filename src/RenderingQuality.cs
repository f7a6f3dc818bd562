/*
 * Three quality levels with display labels; Global.Initialize turns the chosen level into a frame
 * rate through RenderingQualityUtil.
 */
using Ragnarok.Utility;

namespace WhaleWatcher
{
    /// <summary>
    /// 描画品質です。フレームレートを決めます。
    /// </summary>
    public enum RenderingQuality
    {
        [LabelDescription(Label = "低")]
        Poor,

        [LabelDescription(Label = "普通")]
        Normal,

        [LabelDescription(Label = "高")]
        Best,
    }
}
