// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System.Collections.Generic;
using System.Text;

namespace Ragnarok.Shogi
{
    public enum KifuFormat { Kif, Ki2, Csa }

    /// <summary>
    /// The header items that KIF, KI2 and CSA carry. Handicap holds the label of the start position
    /// (平手, 香落ち, ...) when it is one of the standard ones.
    /// </summary>
    public enum KifuHeaderType { Event, Site, StartTime, EndTime, TimeLimit, Handicap, BlackPlayerName, WhitePlayerName }

    /// <summary>
    /// A kifu read from or written to a file: header, start position and the move tree.
    /// </summary>
    public sealed class KifuObject
    {
        public KifuObject(Dictionary<KifuHeaderType, string> header, Board startBoard, MoveNode rootNode)
        {
            Header = header ?? new Dictionary<KifuHeaderType, string>();
            StartBoard = startBoard ?? rootNode?.Board ?? new Board();
            RootNode = rootNode ?? new MoveNode { Board = StartBoard.Clone() };
        }

        public Dictionary<KifuHeaderType, string> Header { get; private set; }
        public Board StartBoard { get; private set; }
        public MoveNode RootNode { get; private set; }

        /// <summary>
        /// Shift_JIS, the usual encoding of kifu files.
        /// </summary>
        public static Encoding DefaultEncoding
        {
            get { return Encoding.GetEncoding(932); }
        }
    }
}
