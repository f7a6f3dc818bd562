// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// A shogi position with its move history (undo and redo lists).
    /// </summary>
    public sealed partial class Board
    {
        /// <summary>Pieces of each type in the 40-piece set, indexed by PieceType.</summary>
        private static readonly int[] SetCounts = { 0, 2, 2, 2, 4, 4, 4, 4, 18 };
        private BoardPiece[] squares = new BoardPiece[81];
        private int[] hands = new int[27];
        private List<Move> undoList = new List<Move>();
        private List<Move> redoList = new List<Move>();

        public Board()
            : this(true)
        {
        }

        public Board(bool isInitPosition)
        {
            Turn = BWType.Black;
            if (!isInitPosition) return;
            var back = new[] { PieceType.Kyo, PieceType.Kei, PieceType.Gin, PieceType.Kin, PieceType.Gyoku, PieceType.Kin, PieceType.Gin, PieceType.Kei, PieceType.Kyo };
            for (int file = 1; file <= 9; file++)
            {
                this[file, 1] = new BoardPiece(back[file - 1], false, BWType.White);
                this[file, 3] = new BoardPiece(PieceType.Hu, false, BWType.White);
                this[file, 7] = new BoardPiece(PieceType.Hu, false, BWType.Black);
                this[file, 9] = new BoardPiece(back[file - 1], false, BWType.Black);
            }
            this[8, 2] = new BoardPiece(PieceType.Hisya, false, BWType.White);
            this[2, 2] = new BoardPiece(PieceType.Kaku, false, BWType.White);
            this[2, 8] = new BoardPiece(PieceType.Hisya, false, BWType.Black);
            this[8, 8] = new BoardPiece(PieceType.Kaku, false, BWType.Black);
        }

        /// <summary>The piece on a square, null when empty or off the board.</summary>
        public BoardPiece this[int file, int rank]
        {
            get { return file >= 1 && file <= 9 && rank >= 1 && rank <= 9 ? squares[(rank - 1) * 9 + file - 1] : null; }
            set
            {
                if (file < 1 || file > 9 || rank < 1 || rank > 9) throw new ArgumentOutOfRangeException("file/rank");
                squares[(rank - 1) * 9 + file - 1] = value;
            }
        }

        public BoardPiece this[Square square]
        {
            get { return square == null ? null : this[square.File, square.Rank]; }
            set { this[square.File, square.Rank] = value; }
        }

        public int GetHand(PieceType pieceType, BWType bwType)
        {
            return bwType == BWType.None ? 0 : hands[((int)bwType - 1) * 9 + (int)pieceType];
        }

        public void SetHand(PieceType pieceType, BWType bwType, int count)
        {
            if (bwType == BWType.None) throw new ArgumentException("bwType");
            hands[((int)bwType - 1) * 9 + (int)pieceType] = Math.Max(0, count);
        }

        private void AddHand(PieceType pieceType, BWType bwType, int n)
        {
            hands[((int)bwType - 1) * 9 + (int)pieceType] += n;
        }

        /// <summary>The 40-piece set minus the pieces on the board and in hands.</summary>
        public int GetPieceBoxCount(PieceType pieceType)
        {
            int used = squares.Count(p => p != null && p.PieceType == pieceType);
            used += GetHand(pieceType, BWType.Black) + GetHand(pieceType, BWType.White);
            return Math.Max(0, SetCounts[(int)pieceType] - used);
        }

        public BWType Turn { get; set; }
        public int MoveCount { get; set; }
        public Move LastMove { get { return undoList.Count > 0 ? undoList[undoList.Count - 1] : null; } }
        public List<Move> MoveList { get { return new List<Move>(undoList); } }
        public bool CanUndo { get { return undoList.Count > 0; } }
        public bool CanRedo { get { return redoList.Count > 0; } }

        /// <summary>
        /// Takes back the last move (special moves included); null when there is none.
        /// </summary>
        /// <summary>
        /// Raised after a move is done, undone or redone on this board.
        /// </summary>
        public event EventHandler BoardChanged;

        private void OnBoardChanged()
        {
            BoardChanged?.Invoke(this, EventArgs.Empty);
        }

        public Move Undo()
        {
            if (undoList.Count == 0) return null;
            var move = undoList[undoList.Count - 1];
            undoList.RemoveAt(undoList.Count - 1);
            if (!move.IsSpecialMove)
            {
                Revert(move, move.TookPiece);
                Turn = move.BWType;
                MoveCount--;
            }
            redoList.Add(move);
            OnBoardChanged();
            return move;
        }

        public Move Redo()
        {
            if (redoList.Count == 0) return null;
            var move = redoList[redoList.Count - 1];
            redoList.RemoveAt(redoList.Count - 1);
            if (!move.IsSpecialMove)
            {
                move.TookPiece = Apply(move);
                Turn = move.BWType.Flip();
                MoveCount++;
            }
            undoList.Add(move);
            OnBoardChanged();
            return move;
        }

        public void UndoAll()
        {
            while (Undo() != null) { }
        }

        public void RedoAll()
        {
            while (Redo() != null) { }
        }

        public void ClearUndoList() { undoList.Clear(); }
        public void ClearRedoList() { redoList.Clear(); }

        /// <summary>Unpromoted pawns of a side on a file.</summary>
        public int GetPawnCount(BWType bwType, int file)
        {
            int count = 0;
            for (int rank = 1; rank <= 9; rank++)
            {
                var p = this[file, rank];
                if (p != null && p.BWType == bwType && p.PieceType == PieceType.Hu && !p.IsPromoted) count++;
            }
            return count;
        }

        /// <summary>
        /// At most one king a side, no two pawns of a side on a file, no piece that could never move,
        /// and the side not to move not in check.
        /// </summary>
        public bool Validate()
        {
            foreach (var bw in new[] { BWType.Black, BWType.White })
            {
                if (squares.Count(p => p != null && p.BWType == bw && p.PieceType == PieceType.Gyoku) > 1) return false;
                for (int file = 1; file <= 9; file++)
                    if (GetPawnCount(bw, file) > 1) return false;
            }
            for (int i = 0; i < 81; i++)
            {
                var p = squares[i];
                if (p != null && !p.IsPromoted && !CanStay(p.PieceType, i / 9 + 1, p.BWType)) return false;
            }
            return !IsChecked(Turn.Flip());
        }

        public Board Clone()
        {
            return Clone(true);
        }

        public Board Clone(bool withHistory)
        {
            var board = new Board(false)
            {
                squares = (BoardPiece[])squares.Clone(),
                hands = (int[])hands.Clone(),
                Turn = Turn,
                MoveCount = MoveCount,
            };
            if (withHistory)
            {
                board.undoList = undoList.Select(m => m.Clone()).ToList();
                board.redoList = redoList.Select(m => m.Clone()).ToList();
            }
            return board;
        }

        /// <summary>Same pieces, hands and turn; the history is not compared.</summary>
        public static bool BoardEquals(Board x, Board y)
        {
            if ((object)x == null || (object)y == null) return (object)x == (object)y;
            return x.Turn == y.Turn && x.squares.SequenceEqual(y.squares) && x.hands.SequenceEqual(y.hands);
        }

        public bool BoardEquals(Board other)
        {
            return BoardEquals(this, other);
        }

        private static readonly PieceType[] HandOrder = { PieceType.Hisya, PieceType.Kaku, PieceType.Kin, PieceType.Gin, PieceType.Kei, PieceType.Kyo, PieceType.Hu };

        /// <summary>SFEN of the position, e.g. "lnsgkgsnl/1r5b1/ppppppppp/9/9/9/PPPPPPPPP/1B5R1/LNSGKGSNL b - 1".</summary>
        public string ToSfen()
        {
            var sb = new StringBuilder();
            for (int rank = 1; rank <= 9; rank++)
            {
                int empty = 0;
                for (int file = 9; file >= 1; file--)
                {
                    var p = this[file, rank];
                    if (p == null) { empty++; continue; }
                    if (empty > 0) sb.Append(empty);
                    empty = 0;
                    var letter = Notation.SfenLetter(p.PieceType);
                    sb.Append(p.IsPromoted ? "+" : "").Append(p.BWType == BWType.White ? letter.ToLowerInvariant() : letter);
                }
                if (empty > 0) sb.Append(empty);
                if (rank < 9) sb.Append('/');
            }
            sb.Append(Turn == BWType.White ? " w " : " b ");
            int len = sb.Length;
            foreach (var bw in new[] { BWType.Black, BWType.White })
            {
                foreach (var type in HandOrder)
                {
                    int n = GetHand(type, bw);
                    if (n == 0) continue;
                    if (n > 1) sb.Append(n);
                    var letter = Notation.SfenLetter(type);
                    sb.Append(bw == BWType.White ? letter.ToLowerInvariant() : letter);
                }
            }
            if (sb.Length == len) sb.Append('-');
            return sb.Append(' ').Append(MoveCount + 1).ToString();
        }

        /// <summary>Reads SFEN position text ("sfen " prefix and "startpos" accepted); FormatException when bad.</summary>
        public static Board ParseSfen(string sfen)
        {
            if (sfen == null) throw new FormatException("sfen is null");
            var parts = sfen.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (parts.Count > 0 && parts[0] == "sfen") parts.RemoveAt(0);
            if (parts.Count == 1 && parts[0] == "startpos") return new Board();
            if (parts.Count < 3) throw new FormatException("SFEN needs board, turn and hands: " + sfen);
            var board = new Board(false);
            var rows = parts[0].Split('/');
            if (rows.Length != 9) throw new FormatException("SFEN board needs 9 ranks: " + sfen);
            for (int rank = 1; rank <= 9; rank++)
            {
                int file = 9;
                bool promoted = false;
                foreach (var c in rows[rank - 1])
                {
                    if (c == '+') { promoted = true; continue; }
                    if (char.IsDigit(c)) { file -= c - '0'; continue; }
                    var type = Notation.SfenType(c);
                    if (file < 1 || type == PieceType.None) throw new FormatException("bad SFEN board: " + sfen);
                    board[file--, rank] = new BoardPiece(type, promoted, char.IsUpper(c) ? BWType.Black : BWType.White);
                    promoted = false;
                }
                if (file != 0 || promoted) throw new FormatException("bad SFEN rank: " + rows[rank - 1]);
            }
            if (parts[1] != "b" && parts[1] != "w") throw new FormatException("bad SFEN turn: " + parts[1]);
            board.Turn = parts[1] == "b" ? BWType.Black : BWType.White;
            if (parts[2] != "-")
            {
                int count = 0;
                foreach (var c in parts[2])
                {
                    if (char.IsDigit(c)) { count = count * 10 + (c - '0'); continue; }
                    var type = Notation.SfenType(c);
                    if (type == PieceType.None || type == PieceType.Gyoku) throw new FormatException("bad SFEN hand: " + parts[2]);
                    board.AddHand(type, char.IsUpper(c) ? BWType.Black : BWType.White, Math.Max(count, 1));
                    count = 0;
                }
            }
            int number;
            if (parts.Count > 3)
            {
                if (!int.TryParse(parts[3], out number)) throw new FormatException("bad SFEN move number: " + parts[3]);
                board.MoveCount = Math.Max(0, number - 1);
            }
            return board;
        }
    }
}
