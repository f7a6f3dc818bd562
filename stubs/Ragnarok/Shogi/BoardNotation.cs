// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Move text: USI/SFEN, CSA, KIF and KI2.
    /// </summary>
    public sealed partial class Board
    {
        /// <summary>USI move text for the side to move ("7g7f", "8h2b+", "P*5e"); null if it does not fit.</summary>
        public Move SfenToMove(string sfen)
        {
            if (sfen == null) return null;
            sfen = sfen.Trim();
            if (sfen == "resign") return Move.CreateSpecialMove(Turn, SpecialMoveType.Resign);
            if (sfen == "win") return Move.CreateSpecialMove(Turn, SpecialMoveType.Jishogi);
            if (sfen.Length == 4 && sfen[1] == '*')
            {
                var dst = Notation.ParseSfenSquare(sfen, 2);
                var type = Notation.SfenType(char.ToUpperInvariant(sfen[0]));
                return dst == null || type == PieceType.None ? null : Fit(Move.CreateDrop(Turn, dst, type));
            }
            if (sfen.Length != 4 && (sfen.Length != 5 || sfen[4] != '+')) return null;
            Square src = Notation.ParseSfenSquare(sfen, 0), to = Notation.ParseSfenSquare(sfen, 2);
            var piece = this[src];
            return to == null || piece == null ? null : Fit(Move.CreateMove(Turn, src, to, piece.Piece, sfen.Length == 5, this[to]));
        }

        /// <summary>CSA move text ("+7776FU", "-0055KA", "%TORYO"); null if it does not fit.</summary>
        public Move CsaToMove(string csa)
        {
            if (csa == null) return null;
            csa = csa.Split(',')[0].Trim();
            if (csa.StartsWith("%"))
            {
                var special = csa == "%JISHOGI" ? SpecialMoveType.Jishogi : Notation.FindSpecial(Notation.CsaSpecials, csa);
                return special == SpecialMoveType.None ? null : Move.CreateSpecialMove(Turn, special);
            }
            if (csa.Length != 7 || csa[0] != (Turn == BWType.White ? '-' : '+')) return null;
            int code = Array.IndexOf(Notation.CsaCodes, csa.Substring(5));
            if (code < 0 || !csa.Substring(1, 4).All(char.IsDigit)) return null;
            var after = new Piece((PieceType)(code % 9), code >= 9);
            var dst = new Square(csa[3] - '0', csa[4] - '0');
            if (csa[1] == '0' && csa[2] == '0')
                return after.IsPromoted ? null : Fit(Move.CreateDrop(Turn, dst, after.PieceType));
            var src = new Square(csa[1] - '0', csa[2] - '0');
            var piece = this[src];
            if (piece == null || piece.PieceType != after.PieceType || (piece.IsPromoted && !after.IsPromoted)) return null;
            return Fit(Move.CreateMove(Turn, src, dst, piece.Piece, after.IsPromoted && !piece.IsPromoted, this[dst]));
        }

        /// <summary>KIF move body for a move about to be made here: "７六歩(77)", "同　歩(77)", "５五角打", "２二角不成(88)".</summary>
        public string MoveToKif(Move move)
        {
            return move == null ? null : Notation.KifBody(move, this);
        }

        /// <summary>Reads a KIF move body (see MoveToKif); null if it does not fit.</summary>
        public Move KifToMove(string text)
        {
            int pos;
            Square dst;
            Piece piece;
            var s = ParseHead(text, out pos, out dst, out piece);
            if (s == null || piece == null) return SpecialOf(s);
            bool drop = Notation.At(s, pos, "打"), promote = !drop && Notation.At(s, pos, "成");
            pos += drop || promote ? 1 : Notation.At(s, pos, "不成") ? 2 : 0;
            if (pos + 3 < s.Length && s[pos] == '(' && s[pos + 3] == ')' && !drop)
            {
                var src = new Square(s[pos + 1] - '0', s[pos + 2] - '0');
                return Fit(Move.CreateMove(Turn, src, dst, piece, promote, this[dst]));
            }
            return piece.IsPromoted || promote ? null : Fit(Move.CreateDrop(Turn, dst, piece.PieceType));
        }

        /// <summary>KI2 move body: "７六歩", "同歩", "５二金右", "２二角不成", "５五角打" (打 only when needed).</summary>
        public string MoveToKi2(Move move)
        {
            if (move == null) return null;
            if (move.IsSpecialMove) return Notation.KifBody(move, this);
            var sb = new StringBuilder(Notation.SameAsLast(this, move) ? "同" : Notation.KifSquare(move.DstSquare));
            sb.Append(Notation.PieceName(move.MovePiece));
            var srcs = LegalMoves(move.BWType, true)
                .Where(m => !m.IsDrop && m.DstSquare == move.DstSquare && m.MovePiece == move.MovePiece)
                .Select(m => m.SrcSquare).Distinct().ToList();
            if (move.IsDrop) return sb.Append(srcs.Any() ? "打" : "").ToString();
            if (!srcs.Contains(move.SrcSquare)) srcs.Add(move.SrcSquare);
            sb.Append(Qualifier(move, srcs));
            return sb.Append(move.IsPromote ? "成" : CanPromoteMove(move) ? "不成" : "").ToString();
        }

        /// <summary>Reads a KI2 move body (see MoveToKi2); null if it does not fit or stays ambiguous.</summary>
        public Move Ki2ToMove(string text)
        {
            int pos;
            Square dst;
            Piece piece;
            var s = ParseHead(text, out pos, out dst, out piece);
            if (s == null || piece == null) return SpecialOf(s);
            var words = new List<char>();
            bool drop = false, promote = false;
            for (; pos < s.Length; pos++)
            {
                char c = s[pos];
                if ("右左直上引寄行".IndexOf(c) >= 0) words.Add(c == '行' ? '上' : c);
                else if (c == '打') drop = true;
                else if (c == '成') promote = true;
                else if (c != '不') break;
                if (c == '不') pos++;
            }
            var legal = LegalMoves(Turn, true).ToList();
            var cands = legal.Where(m => !drop && !m.IsDrop && m.DstSquare == dst && m.MovePiece == piece && m.IsPromote == promote).ToList();
            foreach (var w in words.Where(w => "上引寄".IndexOf(w) >= 0))
                cands = cands.Where(m => Motion(m.SrcSquare, dst, Turn) == w).ToList();
            if (words.Contains('直')) cands = cands.Where(m => m.SrcSquare.File == dst.File && Motion(m.SrcSquare, dst, Turn) == '上').ToList();
            foreach (var w in words.Where(w => w == '右' || w == '左'))
            {
                int best = cands.Select(m => Rightness(m.SrcSquare, Turn) * (w == '右' ? 1 : -1)).DefaultIfEmpty().Max();
                cands = cands.Where(m => Rightness(m.SrcSquare, Turn) * (w == '右' ? 1 : -1) == best).ToList();
            }
            if (cands.Count > 0) return cands.Count == 1 ? cands[0] : null;
            return promote || piece.IsPromoted ? null : legal.FirstOrDefault(m => m.IsDrop && m.DstSquare == dst && m.DropPieceType == piece.PieceType);
        }

        /// <summary>Returns the move if the side to move can physically make it, else null.</summary>
        private Move Fit(Move move)
        {
            return move.BWType == Turn && move.Validate() && IsPossible(move) ? move : null;
        }

        private Move SpecialOf(string s)
        {
            var special = s == null ? SpecialMoveType.None : Notation.FindSpecial(Notation.KifSpecials, s);
            return special == SpecialMoveType.None ? null : Move.CreateSpecialMove(Turn, special);
        }

        /// <summary>
        /// Reads the destination (or 同) and the piece name of KIF/KI2 text; returns the cleaned text
        /// (piece null when they could not be read).
        /// </summary>
        private string ParseHead(string text, out int pos, out Square dst, out Piece piece)
        {
            pos = 0;
            dst = null;
            piece = null;
            if (text == null) return null;
            var s = text.Trim().TrimStart('▲', '△', '☗', '☖', '▽').Trim();
            if (s.StartsWith("同"))
            {
                var last = LastMove;
                if (last == null || last.IsSpecialMove) return s;
                dst = last.DstSquare;
                for (pos = 1; pos < s.Length && (s[pos] == '　' || s[pos] == ' '); pos++) { }
            }
            else
            {
                dst = Notation.ParseKifSquare(s);
                pos = 2;
                if (dst == null) return s;
            }
            piece = Notation.ParsePiece(s, ref pos);
            return s;
        }

        /// <summary>上 (forward), 引 (backward) or 寄 (sideways) from the mover's view.</summary>
        private static char Motion(Square src, Square dst, BWType bw)
        {
            int forward = (src.Rank - dst.Rank) * (bw == BWType.White ? -1 : 1);
            return forward > 0 ? '上' : forward < 0 ? '引' : '寄';
        }

        /// <summary>Larger is further right from the mover's view.</summary>
        private static int Rightness(Square sq, BWType bw)
        {
            return bw == BWType.White ? sq.File : -sq.File;
        }

        /// <summary>KI2 words telling the mover from the other pieces of its kind that reach the square.</summary>
        private static string Qualifier(Move move, List<Square> srcs)
        {
            if (srcs.Count <= 1) return "";
            Square src = move.SrcSquare, dst = move.DstSquare;
            char motion = Motion(src, dst, move.BWType);
            var same = srcs.Where(s => Motion(s, dst, move.BWType) == motion).ToList();
            if (same.Count == 1) return motion.ToString();
            bool ryuUma = move.MovePiece.IsPromoted && (move.MovePiece.PieceType == PieceType.Hisya || move.MovePiece.PieceType == PieceType.Kaku);
            if (!ryuUma && motion == '上' && src.File == dst.File) return "直";
            var side = Side(src, srcs, move.BWType);
            return side ?? (Side(src, same, move.BWType) ?? "") + motion;
        }

        private static string Side(Square src, List<Square> srcs, BWType bw)
        {
            int r = Rightness(src, bw);
            var others = srcs.Where(s => s != src).Select(s => Rightness(s, bw)).ToList();
            return others.All(o => o < r) ? "右" : others.All(o => o > r) ? "左" : null;
        }
    }

    internal static class Notation
    {
        private const string Kanji = "一二三四五六七八九";
        private const string Wide = "１２３４５６７８９";
        private const string SfenLetters = " KRBGSNLP";
        private static readonly string[] Names = { "", "玉", "飛", "角", "金", "銀", "桂", "香", "歩", "", "", "龍", "馬", "", "成銀", "成桂", "成香", "と" };
        private static readonly string[] Aliases = { "王玉", "竜龍", "全成銀", "圭成桂", "杏成香" };
        /// <summary>CSA codes: unpromoted by PieceType, then promoted at PieceType + 9.</summary>
        public static readonly string[] CsaCodes = { "", "OU", "HI", "KA", "KI", "GI", "KE", "KY", "FU", "", "", "RY", "UM", "", "NG", "NK", "NY", "TO" };
        private static readonly SpecialMoveType[] Specials =
        {
            SpecialMoveType.Resign, SpecialMoveType.Interrupt, SpecialMoveType.Sennichite, SpecialMoveType.OuteSennichite,
            SpecialMoveType.TimeUp, SpecialMoveType.IllegalMove, SpecialMoveType.CheckMate, SpecialMoveType.Jishogi,
        };
        public static readonly string[] KifSpecials = { "投了", "中断", "千日手", "千日手", "切れ負け", "反則負け", "詰み", "持将棋" };
        public static readonly string[] CsaSpecials = { "%TORYO", "%CHUDAN", "%SENNICHITE", "%SENNICHITE", "%TIME_UP", "%ILLEGAL_MOVE", "%TSUMI", "%KACHI" };

        public static string PieceName(Piece piece)
        {
            return Names[(int)piece.PieceType + (piece.IsPromoted ? 9 : 0)];
        }

        public static string CsaCode(Piece piece)
        {
            return CsaCodes[(int)piece.PieceType + (piece.IsPromoted ? 9 : 0)];
        }

        public static string SfenLetter(PieceType type)
        {
            return SfenLetters[(int)type].ToString();
        }

        public static PieceType SfenType(char c)
        {
            int i = SfenLetters.IndexOf(char.ToUpperInvariant(c));
            return i > 0 ? (PieceType)i : PieceType.None;
        }

        public static string SfenSquare(Square sq)
        {
            return sq.File.ToString() + (char)('a' + sq.Rank - 1);
        }

        public static Square ParseSfenSquare(string s, int pos)
        {
            var sq = new Square(s[pos] - '0', s[pos + 1] - 'a' + 1);
            return sq.Validate() ? sq : null;
        }

        public static string KifSquare(Square sq)
        {
            return Wide[sq.File - 1].ToString() + Kanji[sq.Rank - 1];
        }

        /// <summary>File (full-width or ASCII digit) and rank (kanji, full-width or ASCII digit) at the start.</summary>
        public static Square ParseKifSquare(string s)
        {
            if (s.Length < 2) return null;
            int file = Digit(s[0]), rank = Digit(s[1]);
            if (rank == 0) rank = Kanji.IndexOf(s[1]) + 1;
            return file > 0 && rank > 0 ? new Square(file, rank) : null;
        }

        private static int Digit(char c)
        {
            return c >= '1' && c <= '9' ? c - '0' : Wide.IndexOf(c) + 1;
        }

        /// <summary>A piece name (aliases 王 竜 全 圭 杏 accepted) at pos; pos moves past it.</summary>
        public static Piece ParsePiece(string s, ref int pos)
        {
            var rest = s.Substring(Math.Min(pos, s.Length));
            foreach (var alias in Aliases)
                if (rest.StartsWith(alias.Substring(0, 1))) rest = alias.Substring(1) + rest.Substring(1);
            for (int i = Names.Length - 1; i > 0; i--)
            {
                if (Names[i] == "" || !rest.StartsWith(Names[i])) continue;
                pos += Names[i].Length == 2 && !s.Substring(pos).StartsWith(Names[i]) ? 1 : Names[i].Length;
                return new Piece((PieceType)(i % 9), i >= 9);
            }
            return null;
        }

        public static bool At(string s, int pos, string word)
        {
            return pos <= s.Length && s.Substring(pos).StartsWith(word);
        }

        public static SpecialMoveType FindSpecial(string[] words, string s)
        {
            int i = Array.FindIndex(words, w => s.StartsWith(w));
            return i < 0 ? SpecialMoveType.None : Specials[i];
        }

        public static string CsaSpecial(SpecialMoveType type)
        {
            int i = Array.IndexOf(Specials, type);
            return i < 0 ? null : CsaSpecials[i];
        }

        public static bool SameAsLast(Board board, Move move)
        {
            var last = board == null ? null : board.LastMove;
            return last != null && !last.IsSpecialMove && last.DstSquare == move.DstSquare;
        }

        /// <summary>KIF body; with a board, 同 when the last move went to the same square.</summary>
        public static string KifBody(Move move, Board board)
        {
            if (move.IsSpecialMove)
            {
                int i = Array.IndexOf(Specials, move.SpecialMoveType);
                return i < 0 ? "" : KifSpecials[i];
            }
            var sb = new StringBuilder(SameAsLast(board, move) ? "同　" : KifSquare(move.DstSquare));
            sb.Append(PieceName(move.MovePiece));
            if (move.IsDrop) return sb.Append("打").ToString();
            sb.Append(move.IsPromote ? "成" : Board.CanPromoteMove(move) ? "不成" : "");
            return sb.Append("(").Append(move.SrcSquare.File).Append(move.SrcSquare.Rank).Append(")").ToString();
        }
    }
}
