/*
 * Each column has its own bit, so any set of shown columns combines with |; All sets the seven
 * bits, giving the value 127.
 */
using System;

namespace WhaleLibrary.Model
{
    /// <summary>
    /// 検討ウィンドウに表示する列です。
    /// </summary>
    [Flags]
    public enum ThinkColumnType
    {
        None = 0,
        Score = 1,
        ScoreBound = 2,
        Depth = 4,
        Nodes = 8,
        Nps = 16,
        CurrMove = 32,
        PVSeq = 64,
        All = Score | ScoreBound | Depth | Nodes | Nps | CurrMove | PVSeq,
    }
}
