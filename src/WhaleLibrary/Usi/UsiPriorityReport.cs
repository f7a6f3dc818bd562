/*
 * Pairs an engine index with one of that engine's think reports and a sortable priority, which
 * starts as the report's MultiPV rank and can be overwritten. Nodes reads through to the report.
 */
using WhaleWatcher.Usi;

namespace WhaleLibrary.Usi
{
    /// <summary>
    /// 検討で表示する思考情報と、そのエンジンと優先度です。
    /// </summary>
    public sealed class UsiPriorityReport
    {
        public UsiPriorityReport(int engineIndex, UsiThinkReport report)
        {
            EngineIndex = engineIndex;
            Report = report;
            // report must not be null, because its MultiPV is read here.
            Priority = report.MultiPV;
        }

        public int EngineIndex { get; private set; }
        public UsiThinkReport Report { get; private set; }

        /// <summary>
        /// 優先度です。単一エンジンでは候補手の順位、複数エンジンではエンジンの番号です。
        /// </summary>
        public int Priority { get; set; }

        public long Nodes { get { return Report.Nodes; } }
    }
}
