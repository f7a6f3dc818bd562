/*
 * Defines the ranking data shared by think reports and animations, and two orderings over it: one
 * by candidate rank and search size, one by creation time.
 */
using System;
using System.Collections.Generic;
using Ragnarok.Shogi;

namespace WhaleWatcher.Usi
{
    /// <summary>
    /// 思考状況の解析に用いるレポートに実装しているべき
    /// パラメータを取得するためのインターフェイスを表します。
    /// </summary>
    public interface IUsiPriority
    {
        /// <summary>
        /// 作成日時を取得します。
        /// </summary>
        DateTime Timestamp { get; }

        /// <summary>
        /// 探索している評価値を取得します。
        /// </summary>
        Score Score { get; }

        /// <summary>
        /// 探索ノード数を取得します。
        /// </summary>
        long Nodes { get; }

        /// <summary>
        /// 候補手の番号を取得します。
        /// </summary>
        int MultiPV { get; }
    }

    /// <summary>
    /// 候補手の優先度を計算するための比較クラスを表します。
    /// </summary>
    public sealed class UsiPriorityComparer : IComparer<IUsiPriority>
    {
        #pragma warning disable 1591

        /// <summary>
        /// Orders by MultiPV ascending, then by more nodes first: ranks 1 and 2 give 1 - 2 = -1, so
        /// rank 1 comes first, and at equal rank 5000 nodes comes before 3000.
        /// </summary>
        public int Compare(IUsiPriority x, IUsiPriority y)
        {
            // MultiPVが小さい方が優先

            if (x.MultiPV != y.MultiPV)
                return x.MultiPV - y.MultiPV;

            // MultiPVが同じならノード数が大きい方が優先

            if (x.Nodes != y.Nodes)
                return y.Nodes.CompareTo(x.Nodes);

            // MultiPV,ノード数が一緒なら、
            // ただしくいないが、変化手順なので関係ない

            return 0;
        }
    }

    //--------------------

    /// <summary>
    /// 作成日時の新しい順に並べるための比較クラスを表します。
    /// </summary>
    public sealed class UsiTimestampComparer : IComparer<IUsiPriority>
    {
        #pragma warning disable 1591

        /// <summary>
        /// A strictly newer x comes first, a strictly older one last; equal timestamps give 0.
        /// </summary>
        public int Compare(IUsiPriority x, IUsiPriority y)
        {
            // 更新されていたら先に処理

            if (x.Timestamp - y.Timestamp > TimeSpan.Zero)
                return -1;

            return x.Timestamp == y.Timestamp ? 0 : 1;
        }
    }
}
