/*
 * Turns engine analysis data into Japanese display strings: ranks, a verbal judgement with the
 * score, bound arrows, depth, node counts in 万 and 億 units, and principal variations. Each method
 * works on its own arguments and keeps no state. A null score or report gives an empty string.
 */
using System;
using System.Linq;
using Ragnarok.Shogi;
using WhaleWatcher.Usi;

namespace WhaleLibrary.Model
{
    /// <summary>
    /// 思考情報を表示用の文字列にします。
    /// </summary>
    public static class ThinkTextUtil
    {
        /// <summary>
        /// 0から始まる順位を「1位」などにします。
        /// </summary>
        public static string IndexToRank(int index)
        {
            return (index + 1) + "位";
        }

        private static string ValueText(int value)
        {
            var absValue = Math.Abs(value);
            var side = value >= 0 ? "先手" : "後手";
            // Thresholds apply to the absolute value, and the sign picks the side. For example,
            // 250 gives 互角, -850 gives 後手優勢, 1999 gives 先手優勢, and 2000 or more gives 勝勢.
            if (absValue < 300) return "互角";
            if (absValue < 800) return side + "有利";
            if (absValue < 2000) return side + "優勢";
            return side + "勝勢";
        }

        public static string ScoreToText(Score score)
        {
            if (score == null) return string.Empty;
            if (score.ScoreType == ScoreType.CentiPawn)
                return string.Format("{0}（{1}）", ValueText(score.Value), score.Value);
            // Any score that is not CentiPawn is shown as a mate. IsMateWin picks the winning
            // side, and the move count is left out when Mate is zero or less.
            return string.Format("{0}勝ち（{1}メイト）", score.IsMateWin ? "先手" : "後手", score.Mate > 0 ? score.Mate + "手" : "");
        }

        public static string BoundToText(ScoreBound bound)
        {
            switch (bound)
            {
                case ScoreBound.Lower: return "↑";
                case ScoreBound.Upper: return "↓";
                default: return string.Empty;
            }
        }

        public static string DepthToText(string depth, string selDepth)
        {
            // A null or empty selDepth shows the depth alone: ("12", "") gives "12", and ("12",
            // "20") gives "12/20".
            return string.IsNullOrEmpty(selDepth) ? depth : string.Format("{0}/{1}", depth, selDepth);
        }

        public static string NodesToText(long nodes)
        {
            // Uses one decimal place: 123456 gives "12.3万" and 250000000 gives "2.5億"; values
            // below 10000 are shown as the plain number.
            if (nodes >= 100000000) return string.Format("{0:0.0}億", nodes / 100000000.0);
            if (nodes >= 10000) return string.Format("{0:0.0}万", nodes / 10000.0);
            return nodes.ToString();
        }

        /// <summary>
        /// ノード数から読みの深さの目安を表す文字列を作ります。
        /// </summary>
        public static string NodesToRank(long nodes, Score score)
        {
            // The text is a fixed label followed by the node count as NodesToText formats it.
            return string.Format("探索局面数 {0}", NodesToText(nodes));
        }

        /// <summary>
        /// 読み筋を、先頭のskip手を除いて文字列にします。
        /// </summary>
        public static string ReportToText(UsiThinkReport report, int skip)
        {
            if (report == null || report.PVSeq == null) return string.Empty;
            // A skip at or beyond the sequence length gives an empty string; the remaining moves
            // are joined with single spaces using each move's ToString.
            return string.Join(" ", report.PVSeq.Skip(skip).Select(c => c.ToString()));
        }
    }
}
