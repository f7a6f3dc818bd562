// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Linq;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Names and tables shared by the kifu reader and writer.
    /// </summary>
    internal static class KifuUtil
    {
        // By KifuHeaderType: KIF keys and (for the first five) CSA keys.
        public static readonly string[] KifKeys = { "棋戦", "場所", "開始日時", "終了日時", "持ち時間", "手合割", "先手", "後手" };
        public static readonly string[] CsaKeys = { "EVENT", "SITE", "START_TIME", "END_TIME", "TIME_LIMIT" };

        // By SpecialMoveType (None, Interrupt, Resign, Sennichite, OuteSennichite, TimeUp, IllegalMove, CheckMate, Jishogi).
        public static readonly string[] SpecialNames = { "", "中断", "投了", "千日手", "連続王手の千日手", "切れ負け", "反則負け", "詰み", "持将棋" };
        public static readonly string[] CsaSpecials = { "", "%CHUDAN", "%TORYO", "%SENNICHITE", "%OUTE_SENNICHITE", "%TIME_UP", "%ILLEGAL_MOVE", "%TSUMI", "%KACHI" };
        // The reason in a "まで" line; empty for a plain win, null for no winner.
        private static readonly string[] ResultReasons = { null, null, "", null, "連続王手の千日手により", "時間切れにより", "反則により", "詰みにより", null };

        // Board diagram characters by PieceType.
        private const string PieceChars = "・玉飛角金銀桂香歩";
        private const string PromotedChars = "・・龍馬・全圭杏と";
        private const string Numbers = "一二三四五六七八九十";

        public static SpecialMoveType ParseSpecial(string text)
        {
            var index = Array.IndexOf(SpecialNames, text);
            if (index > 0) return (SpecialMoveType)index;
            switch (text)
            {
                case "時間切れ": return SpecialMoveType.TimeUp;
                case "反則勝ち": return SpecialMoveType.IllegalMove;
                case "入玉勝ち":
                case "宣言勝ち": return SpecialMoveType.Jishogi;
                default: return SpecialMoveType.None;
            }
        }

        public static SpecialMoveType ParseCsaSpecial(string text)
        {
            var index = Array.IndexOf(CsaSpecials, text);
            if (index > 0) return (SpecialMoveType)index;
            if (text == "%+ILLEGAL_ACTION" || text == "%-ILLEGAL_ACTION") return SpecialMoveType.IllegalMove;
            return text == "%JISHOGI" ? SpecialMoveType.Jishogi : SpecialMoveType.None;
        }

        public static string SideName(BWType side, bool handicap)
        {
            return side == BWType.White ? (handicap ? "上手" : "後手") : (handicap ? "下手" : "先手");
        }

        /// <summary>
        /// The closing line of KIF/KI2 for a game that ends with the special move after moveCount moves.
        /// </summary>
        public static string ResultText(Move special, int moveCount, bool handicap)
        {
            var type = special.SpecialMoveType;
            var reason = ResultReasons[(int)type];
            return "まで" + moveCount + "手で" + (reason == null ? SpecialNames[(int)type] : reason + SideName(special.BWType.Flip(), handicap) + "の勝ち");
        }

        public static SpecialMoveType ParseResult(string line)
        {
            if (line.Contains("連続王手")) return SpecialMoveType.OuteSennichite;
            if (line.Contains("千日手")) return SpecialMoveType.Sennichite;
            if (line.Contains("中断")) return SpecialMoveType.Interrupt;
            if (line.Contains("持将棋")) return SpecialMoveType.Jishogi;
            if (line.Contains("時間切れ") || line.Contains("切れ負け")) return SpecialMoveType.TimeUp;
            if (line.Contains("反則")) return SpecialMoveType.IllegalMove;
            if (line.Contains("詰み")) return SpecialMoveType.CheckMate;
            return line.Contains("勝ち") ? SpecialMoveType.Resign : SpecialMoveType.None;
        }

        public static BoardType DetectType(Board board)
        {
            return Enum.GetValues(typeof(BoardType)).Cast<BoardType>()
                .FirstOrDefault(t => t != BoardType.None && Board.BoardEquals(board, BoardTypeUtil.ToBoard(t)));
        }

        public static bool IsHandicap(Board board)
        {
            var type = DetectType(board);
            return type != BoardType.None && type != BoardType.HIRATE;
        }

        /// <summary>
        /// The start position named by a 手合割 label, or null.
        /// </summary>
        public static Board LabelToBoard(string label)
        {
            var type = Enum.GetValues(typeof(BoardType)).Cast<BoardType>()
                .FirstOrDefault(t => t != BoardType.None && t.GetLabel() == label);
            return type == BoardType.None ? null : BoardTypeUtil.ToBoard(type);
        }

        public static string PieceToChar(Piece piece)
        {
            return (piece.IsPromoted ? PromotedChars : PieceChars)[(int)piece.PieceType].ToString();
        }

        public static Piece CharToPiece(char c)
        {
            if (c == '王') c = '玉';
            if (c == '竜') c = '龍';
            var index = PieceChars.IndexOf(c);
            if (index > 0) return new Piece((PieceType)index);
            index = PromotedChars.IndexOf(c);
            return index > 0 ? new Piece((PieceType)index, true) : null;
        }

        public static string CountToText(int count)
        {
            if (count <= 1) return "";
            return count <= 10 ? Numbers[count - 1].ToString() : "十" + Numbers[count - 11];
        }

        public static int TextToCount(string text)
        {
            if (text.Length == 0) return 1;
            var ten = text.IndexOf('十');
            if (ten < 0) return Numbers.IndexOf(text[0]) + 1;
            var tens = ten == 0 ? 1 : Numbers.IndexOf(text[0]) + 1;
            return tens * 10 + (ten + 1 < text.Length ? Numbers.IndexOf(text[ten + 1]) + 1 : 0);
        }
    }
}
