// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Shogi
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class SquareCollection : List<Square>
    {
        public SquareCollection(IEnumerable<Square> squares)
            : base(squares ?? Enumerable.Empty<Square>())
        {
        }

        /// <summary>The squares as "11,23".</summary>
        public override string ToString()
        {
            return string.Join(",", this.Where(s => s != null).Select(s => s.File.ToString() + s.Rank));
        }
    }

    /// <summary>A piece of a castle on its square (seen from Black).</summary>
    public class CastlePiece
    {
        public CastlePiece(Square square, Piece piece)
        {
            Square = square;
            Piece = piece;
        }

        public Square Square { get; private set; }
        public Piece Piece { get; private set; }
    }

    /// <summary>A castle (囲い) given by Black's piece squares.</summary>
    public class CastleInfo
    {
        public CastleInfo(string id, string name, string imageName, params CastlePiece[] pieces)
        {
            Id = id;
            Name = name;
            ImageName = imageName;
            PieceList = pieces.ToList().AsReadOnly();
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string ImageName { get; private set; }
        public ReadOnlyCollection<CastlePiece> PieceList { get; private set; }

        private static CastlePiece P(int sq, Piece piece)
        {
            return new CastlePiece(new Square(sq / 10, sq % 10), piece);
        }

        /// <summary>Well-known castles; a larger one comes before the one it contains.</summary>
        public static readonly ReadOnlyCollection<CastleInfo> CastleTable = new List<CastleInfo>
        {
            new CastleInfo("anaguma", "穴熊", null, P(99, Piece.Gyoku), P(98, Piece.Kyo), P(89, Piece.Kei), P(88, Piece.Gin), P(79, Piece.Kin)),
            new CastleInfo("ginkanmuri", "銀冠", null, P(28, Piece.Gyoku), P(27, Piece.Gin), P(38, Piece.Kin), P(47, Piece.Kin)),
            new CastleInfo("takamino", "高美濃囲い", null, P(28, Piece.Gyoku), P(38, Piece.Gin), P(49, Piece.Kin), P(47, Piece.Kin)),
            new CastleInfo("mino", "美濃囲い", null, P(28, Piece.Gyoku), P(38, Piece.Gin), P(49, Piece.Kin), P(58, Piece.Kin)),
            new CastleInfo("hidarimino", "左美濃", null, P(88, Piece.Gyoku), P(78, Piece.Gin), P(69, Piece.Kin), P(58, Piece.Kin)),
            new CastleInfo("yagura", "矢倉囲い", null, P(88, Piece.Gyoku), P(78, Piece.Kin), P(77, Piece.Gin), P(67, Piece.Kin)),
            new CastleInfo("hunagakoi", "舟囲い", null, P(78, Piece.Gyoku), P(69, Piece.Kin), P(58, Piece.Kin)),
        }.AsReadOnly();

        /// <summary>The first castle whose pieces all stand for turn (squares flipped for White), or null.</summary>
        public static CastleInfo Find(Board board, BWType turn)
        {
            if (board == null || (turn != BWType.Black && turn != BWType.White))
            {
                return null;
            }
            return CastleTable.FirstOrDefault(c => c.PieceList.All(p =>
            {
                var piece = board[turn == BWType.Black ? p.Square : p.Square.Flip()];
                return piece != null && piece.BWType == turn && piece.Piece == p.Piece;
            }));
        }
    }
}
