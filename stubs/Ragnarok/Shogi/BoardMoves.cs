// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Move rules: piece movement, promotion, drops, check and legality.
    /// </summary>
    public sealed partial class Board
    {
        // Steps {file delta, rank delta} from Black's view (rank delta -1 = forward).
        private static readonly int[][] GoldSteps = { new[] { 0, -1 }, new[] { -1, -1 }, new[] { 1, -1 }, new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, 1 } };
        private static readonly int[][] SilverSteps = { new[] { 0, -1 }, new[] { -1, -1 }, new[] { 1, -1 }, new[] { -1, 1 }, new[] { 1, 1 } };
        private static readonly int[][] Diagonals = { new[] { -1, -1 }, new[] { 1, -1 }, new[] { -1, 1 }, new[] { 1, 1 } };
        private static readonly int[][] Orthogonals = { new[] { 0, -1 }, new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, 1 } };
        private static readonly int[][] KingSteps = Diagonals.Concat(Orthogonals).ToArray();
        private static readonly int[][] KnightSteps = { new[] { -1, -2 }, new[] { 1, -2 } };
        private static readonly int[][] Forward = { new[] { 0, -1 } };
        private static readonly int[][] NoSteps = new int[0][];

        private static void GetSteps(Piece piece, out int[][] steps, out int[][] slides)
        {
            slides = NoSteps;
            if (piece.IsPromoted && piece.PieceType != PieceType.Hisya && piece.PieceType != PieceType.Kaku)
            {
                steps = GoldSteps;
                return;
            }
            switch (piece.PieceType)
            {
                case PieceType.Gyoku: steps = KingSteps; break;
                case PieceType.Hisya: steps = piece.IsPromoted ? Diagonals : NoSteps; slides = Orthogonals; break;
                case PieceType.Kaku: steps = piece.IsPromoted ? Orthogonals : NoSteps; slides = Diagonals; break;
                case PieceType.Kin: steps = GoldSteps; break;
                case PieceType.Gin: steps = SilverSteps; break;
                case PieceType.Kei: steps = KnightSteps; break;
                case PieceType.Kyo: steps = NoSteps; slides = Forward; break;
                case PieceType.Hu: steps = Forward; break;
                default: steps = NoSteps; break;
            }
        }

        /// <summary>The squares a piece on src reaches (the first occupied square of a line included).</summary>
        private IEnumerable<Square> Destinations(Square src, BoardPiece piece)
        {
            int[][] steps, slides;
            GetSteps(piece.Piece, out steps, out slides);
            int sign = piece.BWType == BWType.White ? -1 : 1;
            foreach (var d in steps)
            {
                var sq = new Square(src.File + d[0] * sign, src.Rank + d[1] * sign);
                if (sq.Validate()) yield return sq;
            }
            foreach (var d in slides)
            {
                for (int f = src.File + d[0] * sign, r = src.Rank + d[1] * sign; f >= 1 && f <= 9 && r >= 1 && r <= 9; f += d[0] * sign, r += d[1] * sign)
                {
                    yield return new Square(f, r);
                    if (this[f, r] != null) break;
                }
            }
        }

        /// <summary>Whether an unpromoted piece on that rank could still move (pawn/lance/knight rule).</summary>
        private static bool CanStay(PieceType type, int rank, BWType bw)
        {
            int fromEnd = bw == BWType.White ? 10 - rank : rank;
            return type == PieceType.Kei ? fromEnd > 2 : type == PieceType.Hu || type == PieceType.Kyo ? fromEnd > 1 : true;
        }

        private static bool InZone(Square sq, BWType bw)
        {
            return bw == BWType.White ? sq.Rank >= 7 : sq.Rank <= 3;
        }

        /// <summary>Whether this move could promote (the piece can and enters, leaves or moves inside the zone).</summary>
        internal static bool CanPromoteMove(Move move)
        {
            return !move.IsDrop && !move.IsSpecialMove && move.MovePiece != null && move.MovePiece.CanPromote &&
                (InZone(move.SrcSquare, move.BWType) || InZone(move.DstSquare, move.BWType));
        }

        /// <summary>Applies a move to the pieces and hands only; returns the captured piece.</summary>
        private BoardPiece Apply(Move move)
        {
            if (move.IsDrop)
            {
                this[move.DstSquare] = new BoardPiece(move.DropPieceType, false, move.BWType);
                AddHand(move.DropPieceType, move.BWType, -1);
                return null;
            }
            var piece = this[move.SrcSquare];
            var took = this[move.DstSquare];
            this[move.SrcSquare] = null;
            this[move.DstSquare] = move.IsPromote ? new BoardPiece(piece.PieceType, true, piece.BWType) : piece;
            if (took != null) AddHand(took.PieceType, move.BWType, 1);
            return took;
        }

        private void Revert(Move move, BoardPiece took)
        {
            if (move.IsDrop)
            {
                this[move.DstSquare] = null;
                AddHand(move.DropPieceType, move.BWType, 1);
                return;
            }
            this[move.SrcSquare] = new BoardPiece(move.MovePiece, move.BWType);
            this[move.DstSquare] = took;
            if (took != null) AddHand(took.PieceType, move.BWType, -1);
        }

        private IEnumerable<Square> SquaresOf(BWType bw)
        {
            for (int i = 0; i < 81; i++)
                if (squares[i] != null && squares[i].BWType == bw) yield return new Square(i % 9 + 1, i / 9 + 1);
        }

        public bool IsChecked()
        {
            return IsChecked(Turn);
        }

        /// <summary>Whether the king of bwType is attacked (false when it has no king).</summary>
        public bool IsChecked(BWType bwType)
        {
            int king = Array.FindIndex(squares, p => p != null && p.BWType == bwType && p.PieceType == PieceType.Gyoku);
            if (king < 0) return false;
            for (int i = 0; i < 81; i++)
                if (squares[i] != null && squares[i].BWType != bwType && Attacks(i % 9 + 1, i / 9 + 1, squares[i], king % 9 + 1, king / 9 + 1)) return true;
            return false;
        }

        /// <summary>Whether a piece on (file, rank) attacks (toFile, toRank).</summary>
        private bool Attacks(int file, int rank, BoardPiece piece, int toFile, int toRank)
        {
            int[][] steps, slides;
            GetSteps(piece.Piece, out steps, out slides);
            int sign = piece.BWType == BWType.White ? -1 : 1;
            int df = (toFile - file) * sign, dr = (toRank - rank) * sign;
            if (steps.Any(d => d[0] == df && d[1] == dr)) return true;
            foreach (var d in slides)
            {
                int n = d[0] != 0 ? df * d[0] : dr * d[1];
                if (n <= 0 || df != d[0] * n || dr != d[1] * n) continue;
                for (int k = 1; k < n; k++)
                    if (this[file + d[0] * sign * k, rank + d[1] * sign * k] != null) return false;
                return true;
            }
            return false;
        }

        public bool IsCheckMated()
        {
            return IsChecked() && !LegalMoves(Turn, true).Any();
        }

        public IEnumerable<Move> ListupMoves()
        {
            return LegalMoves(Turn, true).ToList();
        }

        /// <summary>Every move that obeys the piece rules, ignoring the own king's safety.</summary>
        private IEnumerable<Move> PseudoMoves(BWType bw)
        {
            foreach (var src in SquaresOf(bw).ToList())
            {
                var piece = this[src];
                foreach (var dst in Destinations(src, piece))
                {
                    var target = this[dst];
                    if (target != null && target.BWType == bw) continue;
                    var move = Move.CreateMove(bw, src, dst, piece.Piece, false, target);
                    if (CanPromoteMove(move)) yield return Move.CreateMove(bw, src, dst, piece.Piece, true, target);
                    if (piece.IsPromoted || CanStay(piece.PieceType, dst.Rank, bw)) yield return move;
                }
            }
            foreach (var type in HandOrder)
            {
                if (GetHand(type, bw) == 0) continue;
                for (int file = 1; file <= 9; file++)
                {
                    if (type == PieceType.Hu && GetPawnCount(bw, file) > 0) continue;
                    for (int rank = 1; rank <= 9; rank++)
                        if (this[file, rank] == null && CanStay(type, rank, bw)) yield return Move.CreateDrop(bw, new Square(file, rank), type);
                }
            }
        }

        /// <summary>Legal moves: the own king not left in check, and (with checkDropMate) no pawn-drop mate.</summary>
        private IEnumerable<Move> LegalMoves(BWType bw, bool checkDropMate)
        {
            foreach (var move in PseudoMoves(bw).ToList())
            {
                var took = Apply(move);
                bool ok = !IsChecked(bw);
                if (ok && checkDropMate && move.IsDrop && move.DropPieceType == PieceType.Hu && IsChecked(bw.Flip()))
                    ok = LegalMoves(bw.Flip(), false).Any();
                Revert(move, took);
                if (ok) yield return move;
            }
        }

        /// <summary>A move whose piece is really on its source (or in hand) and whose target is not an own piece.</summary>
        private bool IsPossible(Move move)
        {
            var target = this[move.DstSquare];
            if (target != null && (move.IsDrop || target.BWType == move.BWType)) return false;
            if (move.IsDrop) return GetHand(move.DropPieceType, move.BWType) > 0;
            return this[move.SrcSquare] == new BoardPiece(move.MovePiece, move.BWType);
        }

        public bool CanMove(Move move, MoveFlags flags = MoveFlags.CanMoveDefault)
        {
            if (move == null)
            {
                if ((flags & MoveFlags.AllowNull) != 0) return false;
                throw new ArgumentNullException("move");
            }
            if (!move.Validate()) return false;
            if (move.IsSpecialMove) return true;
            if ((flags & MoveFlags.ForceNotCheckLegal) != 0) return IsPossible(move);
            return move.BWType == Turn && IsPossible(move) && LegalMoves(Turn, true).Contains(move);
        }

        /// <summary>
        /// Makes the move when allowed (see MoveFlags); a special move is only recorded.
        /// </summary>
        public bool DoMove(Move move, MoveFlags flags = MoveFlags.DoMoveDefault)
        {
            if (!CanMove(move, flags)) return false;
            var done = move.Clone();
            if (!done.IsSpecialMove)
            {
                done.TookPiece = move.TookPiece = Apply(done);
                Turn = done.BWType.Flip();
                MoveCount++;
            }
            undoList.Add(done);
            redoList.Clear();
            OnBoardChanged();
            return true;
        }
    }
}
