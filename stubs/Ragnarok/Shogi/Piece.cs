// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi
{
    public sealed class Piece : IEquatable<Piece>
    {
        public static readonly Piece Gyoku = new Piece(PieceType.Gyoku);
        public static readonly Piece Hisya = new Piece(PieceType.Hisya);
        public static readonly Piece Ryu = new Piece(PieceType.Hisya, true);
        public static readonly Piece Kaku = new Piece(PieceType.Kaku);
        public static readonly Piece Uma = new Piece(PieceType.Kaku, true);
        public static readonly Piece Kin = new Piece(PieceType.Kin);
        public static readonly Piece Gin = new Piece(PieceType.Gin);
        public static readonly Piece NariGin = new Piece(PieceType.Gin, true);
        public static readonly Piece Kei = new Piece(PieceType.Kei);
        public static readonly Piece NariKei = new Piece(PieceType.Kei, true);
        public static readonly Piece Kyo = new Piece(PieceType.Kyo);
        public static readonly Piece NariKyo = new Piece(PieceType.Kyo, true);
        public static readonly Piece Hu = new Piece(PieceType.Hu);
        public static readonly Piece To = new Piece(PieceType.Hu, true);

        public Piece(PieceType pieceType, bool isPromoted = false)
        {
            PieceType = pieceType;
            IsPromoted = isPromoted;
        }

        public PieceType PieceType { get; private set; }
        public bool IsPromoted { get; private set; }
        public bool CanPromote
        {
            get { return !IsPromoted && PieceType != PieceType.Gyoku && PieceType != PieceType.Kin && PieceType != PieceType.None; }
        }

        public override string ToString()
        {
            return Notation.PieceName(this);
        }

        public bool Equals(Piece other)
        {
            return (object)other != null && PieceType == other.PieceType && IsPromoted == other.IsPromoted;
        }

        public override bool Equals(object obj) { return Equals(obj as Piece); }
        public override int GetHashCode() { return (int)PieceType * 2 + (IsPromoted ? 1 : 0); }
        public static bool operator ==(Piece x, Piece y) { return (object)x == null ? (object)y == null : x.Equals(y); }
        public static bool operator !=(Piece x, Piece y) { return !(x == y); }
    }

    public sealed class BoardPiece : IEquatable<BoardPiece>
    {
        public BoardPiece(PieceType pieceType, bool isPromoted, BWType bwType)
        {
            Piece = new Piece(pieceType, isPromoted);
            BWType = bwType;
        }

        public BoardPiece(Piece piece, BWType bwType)
            : this(piece.PieceType, piece.IsPromoted, bwType)
        {
        }

        public Piece Piece { get; private set; }
        public PieceType PieceType { get { return Piece.PieceType; } }
        public bool IsPromoted { get { return Piece.IsPromoted; } }
        public BWType BWType { get; private set; }

        public BoardPiece Clone() { return new BoardPiece(Piece, BWType); }

        public override string ToString() { return (BWType == BWType.White ? "△" : "▲") + Piece; }

        public bool Equals(BoardPiece other)
        {
            return (object)other != null && Piece == other.Piece && BWType == other.BWType;
        }

        public override bool Equals(object obj) { return Equals(obj as BoardPiece); }
        public override int GetHashCode() { return Piece.GetHashCode() * 3 + (int)BWType; }
        public static bool operator ==(BoardPiece x, BoardPiece y) { return (object)x == null ? (object)y == null : x.Equals(y); }
        public static bool operator !=(BoardPiece x, BoardPiece y) { return !(x == y); }
    }

    public sealed class Square : IEquatable<Square>
    {
        public Square(int file, int rank)
        {
            File = file;
            Rank = rank;
        }

        public int File { get; private set; }
        public int Rank { get; private set; }

        public bool Validate() { return File >= 1 && File <= 9 && Rank >= 1 && Rank <= 9; }
        public Square Flip() { return new Square(10 - File, 10 - Rank); }

        public override string ToString() { return File.ToString() + Rank; }

        public bool Equals(Square other)
        {
            return (object)other != null && File == other.File && Rank == other.Rank;
        }

        public override bool Equals(object obj) { return Equals(obj as Square); }
        public override int GetHashCode() { return File * 16 + Rank; }
        public static bool operator ==(Square x, Square y) { return (object)x == null ? (object)y == null : x.Equals(y); }
        public static bool operator !=(Square x, Square y) { return !(x == y); }
    }
}
