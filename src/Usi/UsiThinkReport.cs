/*
 * Holds one thinking report from an engine: search statistics, score, MultiPV rank and the move
 * sequence being read. The engine constructor takes the current move, depths, nodes and score from
 * the engine as they are at creation time. Text prefers the raw info string and otherwise joins
 * the moves with spaces. As an IUsiPriority a report can be ranked by MultiPV and nodes or ordered
 * by creation time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ragnarok;
using Ragnarok.Shogi;
using Ragnarok.Utility;
using WhaleWatcher.Model;

namespace WhaleWatcher.Usi
{
    /// <summary>
    /// 思考状況の解析に用いるレポートを表します。
    /// </summary>
    public sealed class UsiThinkReport : IUsiPriority
    {
        public UsiThinkReport()
        {
            Timestamp = DateTime.Now;
            Score = new Score();
            // -1 marks a report with no MultiPV rank; because UsiPriorityComparer sorts smaller
            // numbers first, -1 minus 1 is negative and such a report sorts ahead of rank 1.
            MultiPV = -1;
            // Starting with an empty list keeps PVMove and Text usable when no moves were parsed;
            // PVMove then returns null.
            PVSeq = new List<BoardMove>();
        }

        public UsiThinkReport(UsiEngine engine)
            : this()
        {
            Engine = engine;
            CurrMove = engine.CurrMove;
            Depth = engine.Depth;
            SelDepth = engine.SelDepth;
            Nodes = engine.Nodes;
            Nps = engine.Nps;
            Score = engine.Score;
        }

        /// <summary>
        /// 自身のインスタンスを複製して返します。
        /// </summary>
        public UsiThinkReport Clone()
        {
            // MemberwiseClone is shallow: the clone shares the same PVSeq list and Engine, so
            // adding to one report's list changes the other's.
            return (UsiThinkReport)MemberwiseClone();
        }

        /// <summary>
        /// この思考状況の解析に用いるレポートが発せられたエンジンを
        /// 取得、設定します。
        /// </summary>
        public UsiEngine Engine { get; set; }

        /// <summary>
        /// インスタンス化された時刻を取得します。
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// エンジンがいま調べている指し手のを取得、設定します。
        /// </summary>
        public BoardMove CurrMove { get; set; }

        /// <summary>
        /// いま調べている読みの深度を取得、設定します。
        /// </summary>
        public string Depth { get; set; }

        /// <summary>
        /// 読みの深さを取得、設定します。
        /// </summary>
        public string SelDepth { get; set; }

        /// <summary>
        /// この局面で探索した（展開した）ノード数を取得、設定します。
        /// </summary>
        public long Nodes { get; set; }

        public long Nps { get; set; }

        /// <summary>
        /// この候補手が良いとわかった手の評価値を取得、設定します。
        /// </summary>
        public Score Score { get; set; }

        #region IUsiPriorityメンバ

        /// <summary>
        /// 探索中の手の順序を示す、番号を取得、設定します。
        /// エンジンの思考が複数の手順を通るときの1つ目の手順が、
        /// MultiPV = 1, 2つ目の手順がMultiPV = 2、
        /// という形で出力されていくことを表しています。
        /// 
        /// USIでは、解析のために探索手順の番号を示している、
        /// というだけです。
        /// 1は最善手、2は2番目にいい手、
        /// つまり、数字が小さければ小さいほど指し手として
        /// 強い望みだと思ってください。
        /// </summary>
        public int MultiPV { get; set; }

        /// <summary>
        /// Depthまでの探索にかかった時間を取得、設定します。
        /// ミリ秒で扱うものだと思ってください。
        /// </summary>
        public TimeSpan Time { get; set; }

        #endregion

        /// <summary>
        /// 読んでいる手順を返す時のために使用する、候補手列を取得、設定します。
        /// 新しい順に並びます。
        /// </summary>
        public List<BoardMove> PVSeq { get; set; }

        /// <summary>
        /// Ragnarok.Shogi.Text.UsiInfoResultParserで生成した場合は、
        /// このプロパティに値が設定されます。
        /// </summary>
        public string InfoString { get; set; }

        /// <summary>
        /// この思考手順が予測した相手の次の指し手となる手を取得、設定します。
        /// </summary>
        public BoardMove PVMove { get { return PVSeq.FirstOrDefault(); } }

        /// <summary>
        /// 読んでいる手順を文字列で取得します。
        /// </summary>
        public string Text
        {
            get
            {
                // Example: with InfoString empty and two moves in PVSeq, the result is their two
                // ToString texts separated by one space.
                if (!string.IsNullOrEmpty(InfoString))
                    return InfoString;

                if (PVSeq != null)
                {
                    var moveTexts = PVSeq.Select(c => c.ToString()).AsEnumerable();
                    return string.Join(" ", moveTexts);
                }

                return string.Empty;
            }
        }
    }
}
