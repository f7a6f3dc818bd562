// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ragnarok.Shogi.Csa;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Writes a KifuObject as KIF (with times and variations), KI2 or CSA (main line).
    /// </summary>
    public static class KifuWriter
    {
        private const string Ranks = "一二三四五六七八九";

        public static string WriteTo(KifuObject kifu, KifuFormat format)
        {
            var writer = new StringWriter();
            Save(writer, kifu, format);
            return writer.ToString();
        }

        public static void Save(TextWriter writer, KifuObject kifu, KifuFormat format)
        {
            if (format == KifuFormat.Csa) SaveCsa(writer, kifu);
            else SaveKif(writer, kifu, format == KifuFormat.Ki2);
        }

        /// <summary>
        /// Kif/Ki2: the KIF board diagram; Csa: the CSA position lines.
        /// </summary>
        public static string WriteBoard(Board board, KifuFormat format)
        {
            var writer = new StringWriter();
            if (format == KifuFormat.Csa) WriteCsaBoard(writer, board);
            else WriteBod(writer, board);
            return writer.ToString();
        }

        // The line a tree is written along: the main child, else the first.
        private static MoveNode Continuation(MoveNode node)
        {
            return node.MainNextNode ?? node.NextNodes.FirstOrDefault();
        }

        private static string Header(KifuObject kifu, KifuHeaderType type)
        {
            string value;
            return kifu.Header.TryGetValue(type, out value) && !string.IsNullOrEmpty(value) ? value : null;
        }

        private static void SaveKif(TextWriter writer, KifuObject kifu, bool isKi2)
        {
            var root = kifu.RootNode;
            var start = root.Board ?? kifu.StartBoard;
            var type = KifuUtil.DetectType(start);
            var handicap = type != BoardType.None && type != BoardType.HIRATE;
            for (var t = KifuHeaderType.Event; t <= KifuHeaderType.TimeLimit; t++)
            {
                if (Header(kifu, t) != null) writer.WriteLine(KifuUtil.KifKeys[(int)t] + "：" + Header(kifu, t));
            }
            if (type != BoardType.None) writer.WriteLine("手合割：" + type.GetLabel());
            else WriteBod(writer, start);
            foreach (var side in new[] { BWType.Black, BWType.White })
            {
                var name = Header(kifu, side == BWType.Black ? KifuHeaderType.BlackPlayerName : KifuHeaderType.WhitePlayerName);
                if (name != null) writer.WriteLine(KifuUtil.SideName(side, handicap) + "：" + name);
            }
            WriteComments(writer, root, "*");
            if (isKi2)
            {
                WriteKi2Moves(writer, root, handicap);
                return;
            }
            writer.WriteLine("手数----指手---------消費時間--");
            var first = Continuation(root);
            if (first != null) WriteKifLine(writer, first, true, handicap);
        }

        private static void WriteComments(TextWriter writer, MoveNode node, string mark)
        {
            foreach (var comment in node.CommentList) writer.WriteLine(mark + comment);
        }

        // "   1 ７六歩(77)     ( 0:01/00:00:01)"; then the end line (main line) and the variations, the deepest first
        // so that each branch point lies on the line read just before it.
        private static void WriteKifLine(TextWriter writer, MoveNode first, bool isMainLine, bool handicap)
        {
            var line = new List<MoveNode>();
            for (var node = first; node != null; node = Continuation(node))
            {
                line.Add(node);
                var move = node.Move;
                var body = move.IsSpecialMove ? KifuUtil.SpecialNames[(int)move.SpecialMoveType] : node.PrevNode.Board.MoveToKif(move);
                TimeSpan d = node.Duration, t = node.TotalDuration;
                writer.WriteLine("{0,4} {1}{2}({3,2}:{4:00}/{5:00}:{6:00}:{7:00}){8}",
                    node.MoveCount, body, new string(' ', Math.Max(1, 14 - Width(body))),
                    (int)d.TotalMinutes, d.Seconds, (int)t.TotalHours, t.Minutes, t.Seconds,
                    node.PrevNode.NextNodes.Count > 1 ? "+" : "");
                WriteComments(writer, node, "*");
            }
            var last = line[line.Count - 1];
            if (isMainLine && last.Move.IsSpecialMove) writer.WriteLine(KifuUtil.ResultText(last.Move, last.MoveCount - 1, handicap));
            for (var i = line.Count - 1; i >= (isMainLine ? 0 : 1); i--)
            {
                foreach (var branch in line[i].PrevNode.NextNodes.Where(n => n != line[i]))
                {
                    writer.WriteLine();
                    writer.WriteLine("変化：{0}手", branch.MoveCount);
                    WriteKifLine(writer, branch, false, handicap);
                }
            }
        }

        // Half-width columns of a text (full-width characters count two).
        private static int Width(string text)
        {
            return text.Sum(c => c > 0xff ? 2 : 1);
        }

        // "▲７六歩    △３四歩    ..." six moves a line; a line ends early after a move with comments.
        private static void WriteKi2Moves(TextWriter writer, MoveNode root, bool handicap)
        {
            var line = new StringBuilder();
            var count = 0;
            for (var node = Continuation(root); node != null; node = Continuation(node))
            {
                var move = node.Move;
                if (move.IsSpecialMove)
                {
                    if (line.Length > 0) writer.WriteLine(line.ToString().TrimEnd());
                    line.Clear();
                    writer.WriteLine(KifuUtil.ResultText(move, node.MoveCount - 1, handicap));
                    WriteComments(writer, node, "*");
                    break;
                }
                var text = (move.BWType == BWType.White ? "△" : "▲") + node.PrevNode.Board.MoveToKi2(move);
                line.Append(text).Append(' ', Math.Max(1, 14 - Width(text)));
                if (++count % 6 == 0 || node.CommentList.Count > 0)
                {
                    writer.WriteLine(line.ToString().TrimEnd());
                    line.Clear();
                    WriteComments(writer, node, "*");
                }
            }
            if (line.Length > 0) writer.WriteLine(line.ToString().TrimEnd());
        }

        private static void SaveCsa(TextWriter writer, KifuObject kifu)
        {
            var root = kifu.RootNode;
            writer.WriteLine("V2.2");
            if (Header(kifu, KifuHeaderType.BlackPlayerName) != null) writer.WriteLine("N+" + Header(kifu, KifuHeaderType.BlackPlayerName));
            if (Header(kifu, KifuHeaderType.WhitePlayerName) != null) writer.WriteLine("N-" + Header(kifu, KifuHeaderType.WhitePlayerName));
            for (var t = KifuHeaderType.Event; t <= KifuHeaderType.TimeLimit; t++)
            {
                if (Header(kifu, t) != null) writer.WriteLine("$" + KifuUtil.CsaKeys[(int)t] + ":" + Header(kifu, t));
            }
            if (KifuUtil.DetectType(root.Board) == BoardType.HIRATE)
            {
                writer.WriteLine("PI");
                writer.WriteLine("+");
            }
            else
            {
                WriteCsaBoard(writer, root.Board);
            }
            WriteComments(writer, root, "'*");
            for (var node = Continuation(root); node != null; node = Continuation(node))
            {
                var move = node.Move;
                writer.WriteLine(move.IsSpecialMove ? KifuUtil.CsaSpecials[(int)move.SpecialMoveType] : move.ToCsa());
                writer.WriteLine("T" + node.DurationSeconds);
                WriteComments(writer, node, "'*");
                if (move.IsSpecialMove) break;
            }
        }

        private static void WriteCsaBoard(TextWriter writer, Board board)
        {
            for (var rank = 1; rank <= 9; rank++)
            {
                var line = new StringBuilder("P" + rank);
                for (var file = 9; file >= 1; file--)
                {
                    var piece = board[file, rank];
                    line.Append(piece == null ? " * " : (piece.BWType == BWType.White ? "-" : "+") + CsaUtil.PieceToCode(piece.Piece));
                }
                writer.WriteLine(line);
            }
            foreach (var side in new[] { BWType.Black, BWType.White })
            {
                var line = new StringBuilder();
                for (var type = PieceType.Hisya; type <= PieceType.Hu; type++)
                {
                    for (var i = board.GetHand(type, side); i > 0; i--) line.Append("00" + CsaUtil.PieceToCode(new Piece(type)));
                }
                if (line.Length > 0) writer.WriteLine((side == BWType.Black ? "P+" : "P-") + line);
            }
            writer.WriteLine(board.Turn == BWType.White ? "-" : "+");
        }

        private static void WriteBod(TextWriter writer, Board board)
        {
            var handicap = KifuUtil.IsHandicap(board);
            writer.WriteLine(KifuUtil.SideName(BWType.White, handicap) + "の持駒：" + HandText(board, BWType.White));
            writer.WriteLine("  ９ ８ ７ ６ ５ ４ ３ ２ １");
            writer.WriteLine("+---------------------------+");
            for (var rank = 1; rank <= 9; rank++)
            {
                var line = new StringBuilder("|");
                for (var file = 9; file >= 1; file--)
                {
                    var piece = board[file, rank];
                    line.Append(piece == null ? " ・" : (piece.BWType == BWType.White ? "v" : " ") + KifuUtil.PieceToChar(piece.Piece));
                }
                writer.WriteLine(line.Append('|').Append(Ranks[rank - 1]));
            }
            writer.WriteLine("+---------------------------+");
            writer.WriteLine(KifuUtil.SideName(BWType.Black, handicap) + "の持駒：" + HandText(board, BWType.Black));
            writer.WriteLine(KifuUtil.SideName(board.Turn == BWType.White ? BWType.White : BWType.Black, handicap) + "番");
        }

        // "飛　金二　歩十八", or "なし"
        private static string HandText(Board board, BWType side)
        {
            var items = new List<string>();
            for (var type = PieceType.Hisya; type <= PieceType.Hu; type++)
            {
                var count = board.GetHand(type, side);
                if (count > 0) items.Add(KifuUtil.PieceToChar(new Piece(type)) + KifuUtil.CountToText(count));
            }
            return items.Count == 0 ? "なし" : string.Join("\u3000", items);
        }
    }
}
