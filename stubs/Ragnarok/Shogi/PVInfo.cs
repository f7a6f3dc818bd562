// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System.Collections.Generic;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// One principal variation of an analysis, stored on a move node.
    /// </summary>
    public sealed class PVInfo
    {
        public List<Move> MoveList { get; set; }
        public int Value { get; set; }
    }
}
