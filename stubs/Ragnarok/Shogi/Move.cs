// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// One move (or a special move such as resignation) of one side.
    /// </summary>
    public sealed class Move : IEquatable<Move>
    {
        public BWType BWType { get; set; }
        public Square SrcSquare { get; set; }
        public Square DstSquare { get; set; }
        public Piece MovePiece { get; set; }
        public PieceType DropPieceType
        {
            get { return IsDrop && MovePiece != null ? MovePiece.PieceType : PieceType.None; }
        }
        public ActionType ActionType { get; set; }
        public BoardPiece TookPiece { get; set; }
        public SpecialMoveType SpecialMoveType { get; set; }
        public bool IsSpecialMove { get { return SpecialMoveType != SpecialMoveType.None; } }
        public bool IsDrop { get { return ActionType == ActionType.Drop; } }
        public bool IsPromote { get { return ActionType == ActionType.Promote; } }

        public static Move CreateMove(BWType bwType, Square src, Square dst, Piece movePiece, bool isPromote, BoardPiece tookPiece = null)
        {
            return new Move
            {
                BWType = bwType,
                SrcSquare = src,
                DstSquare = dst,
                MovePiece = movePiece,
                ActionType = isPromote ? ActionType.Promote : ActionType.None,
                TookPiece = tookPiece,
            };
        }

        public static Move CreateDrop(BWType bwType, Square dst, PieceType dropPieceType)
        {
            return new Move { BWType = bwType, DstSquare = dst, MovePiece = new Piece(dropPieceType), ActionType = ActionType.Drop };
        }

        public static Move CreateSpecialMove(BWType bwType, SpecialMoveType specialMoveType)
        {
            return new Move { BWType = bwType, SpecialMoveType = specialMoveType };
        }

        /// <summary>
        /// Structurally sound: side set, squares on the board, a piece that may do this action.
        /// </summary>
        public bool Validate()
        {
            if (BWType != BWType.Black && BWType != BWType.White) return false;
            if (IsSpecialMove) return true;
            if (DstSquare == null || !DstSquare.Validate() || MovePiece == null || MovePiece.PieceType == PieceType.None) return false;
            if (IsDrop) return SrcSquare == null && !MovePiece.IsPromoted && MovePiece.PieceType != PieceType.Gyoku;
            if (SrcSquare == null || !SrcSquare.Validate() || SrcSquare == DstSquare) return false;
            return !IsPromote || MovePiece.CanPromote;
        }

        public Move Clone() { return (Move)MemberwiseClone(); }

        /// <summary>
        /// USI text: "7g7f", "2b8h+", "G*5e"; "resign", "win" or null for special moves.
        /// </summary>
        public string ToSfen()
        {
            if (IsSpecialMove)
                return SpecialMoveType == SpecialMoveType.Resign ? "resign" : SpecialMoveType == SpecialMoveType.Jishogi ? "win" : null;
            if (IsDrop) return Notation.SfenLetter(DropPieceType) + "*" + Notation.SfenSquare(DstSquare);
            return Notation.SfenSquare(SrcSquare) + Notation.SfenSquare(DstSquare) + (IsPromote ? "+" : "");
        }

        /// <summary>
        /// CSA text: "+7776FU", "+2288UM" (the piece after the move), "+0055KA"; %TORYO etc. for special moves.
        /// </summary>
        public string ToCsa()
        {
            var sign = BWType == BWType.White ? "-" : "+";
            if (IsSpecialMove) return Notation.CsaSpecial(SpecialMoveType);
            var after = IsPromote ? new Piece(MovePiece.PieceType, true) : MovePiece;
            var src = IsDrop ? "00" : SrcSquare.File.ToString() + SrcSquare.Rank;
            return sign + src + DstSquare.File + DstSquare.Rank + Notation.CsaCode(after);
        }

        /// <summary>
        /// "▲７六歩(77)", "△５五角打", "▲２二角成(88)", "▲投了".
        /// </summary>
        public override string ToString()
        {
            return (BWType == BWType.White ? "△" : "▲") + Notation.KifBody(this, null);
        }

        public bool Equals(Move other)
        {
            return (object)other != null && BWType == other.BWType && SrcSquare == other.SrcSquare &&
                DstSquare == other.DstSquare && MovePiece == other.MovePiece && IsPromote == other.IsPromote &&
                IsDrop == other.IsDrop && SpecialMoveType == other.SpecialMoveType;
        }

        public override bool Equals(object obj) { return Equals(obj as Move); }

        public override int GetHashCode()
        {
            return ((int)BWType * 31 + (SrcSquare == null ? 0 : SrcSquare.GetHashCode())) * 131 +
                (DstSquare == null ? 0 : DstSquare.GetHashCode()) * 7 + (IsPromote ? 1 : 0) + (IsDrop ? 2 : 0) + (int)SpecialMoveType * 1000;
        }

        public static bool operator ==(Move x, Move y) { return (object)x == null ? (object)y == null : x.Equals(y); }
        public static bool operator !=(Move x, Move y) { return !(x == y); }
    }
}
