// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ragnarok.Shogi.Csa;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// Reads KIF, KI2 and CSA text (the format is detected) into a KifuObject.
    /// </summary>
    public static class KifuReader
    {
        private static readonly Regex CsaLineRegex = new Regex(@"^(V2|PI|P[1-9+-]|N[+-]|[+-][0-9]{4}[A-Z]{2}|%[A-Z+-])");
        private static readonly Regex KifMoveRegex = new Regex(@"^([0-9]+)\s+(.*)$");
        private static readonly Regex TimeRegex = new Regex(@"\(\s*([0-9]+):([0-9]+)(\s*/[\s0-9:]*)?\)$");
        private static readonly Regex VariationRegex = new Regex(@"^変化[：:]\s*([0-9]+)手");
        private const string Ki2Marks = "▲△☗☖▼▽";

        public static KifuObject LoadFrom(string text)
        {
            using (var reader = new StringReader(text ?? string.Empty))
            {
                return Load(reader);
            }
        }

        /// <summary>
        /// ShogiException with the line number on text that is no kifu or holds a move that can't be made.
        /// </summary>
        public static KifuObject Load(TextReader reader)
        {
            var lines = new List<string>();
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                lines.Add(line.Trim('\uFEFF').Trim());
            }
            var isCsa = lines.Any(l => CsaLineRegex.IsMatch(l));
            var builder = new Builder();
            for (var i = 0; i < lines.Count; i++)
            {
                builder.LineNumber = i + 1;
                try
                {
                    if (isCsa) ReadCsaLine(builder, lines[i]);
                    else ReadKifLine(builder, lines[i]);
                }
                catch (Exception ex) when (!(ex is ShogiException))
                {
                    throw builder.Error(ex.Message, ex);
                }
            }
            return builder.Finish();
        }

        // KIF and KI2 share headers, board diagram, comments and variations; only the move lines differ.
        private static void ReadKifLine(Builder builder, string line)
        {
            if (line.Length == 0 || line[0] == '#' || line[0] == '&') return;
            if (line[0] == '*')
            {
                builder.AddComment(line.Substring(1));
                return;
            }
            var match = VariationRegex.Match(line);
            if (match.Success)
            {
                builder.BeginVariation(int.Parse(match.Groups[1].Value));
                return;
            }
            if (line.StartsWith("まで"))
            {
                // KIF has the end as a move line; KI2 has it only here.
                var type = KifuUtil.ParseResult(line);
                if (builder.Ki2Moves && type != SpecialMoveType.None && (builder.Last?.Move == null || !builder.Last.Move.IsSpecialMove))
                {
                    builder.AddMove(Move.CreateSpecialMove(builder.Current.Turn, type), line);
                }
                return;
            }
            match = KifMoveRegex.Match(line);
            if (match.Success)
            {
                ReadKifMove(builder, match.Groups[2].Value);
                return;
            }
            if (line[0] == '|')
            {
                builder.AddBodRank(line);
                return;
            }
            if (Ki2Marks.IndexOf(line[0]) >= 0)
            {
                var start = 0;
                for (var i = 1; i <= line.Length; i++)
                {
                    if (i < line.Length && Ki2Marks.IndexOf(line[i]) < 0) continue;
                    var text = new string(line.Substring(start + 1, i - start - 1).Where(c => !char.IsWhiteSpace(c)).ToArray());
                    var special = KifuUtil.ParseSpecial(text);
                    var board = builder.Current;
                    builder.AddMove(special != SpecialMoveType.None ? Move.CreateSpecialMove(board.Turn, special) : board.Ki2ToMove(text), text);
                    builder.Ki2Moves = true;
                    start = i;
                }
                return;
            }
            if (line == "先手番" || line == "下手番" || line == "後手番" || line == "上手番")
            {
                builder.SetBodTurn(line == "先手番" || line == "下手番" ? BWType.Black : BWType.White);
                return;
            }
            var colon = line.IndexOfAny(new[] { '：', ':' });
            if (colon <= 0) return;
            var key = line.Substring(0, colon).Trim();
            var value = line.Substring(colon + 1).Trim();
            if (key.EndsWith("の持駒"))
            {
                builder.AddBodHand(key.StartsWith("先手") || key.StartsWith("下手") ? BWType.Black : BWType.White, value);
                return;
            }
            var index = Array.IndexOf(KifuUtil.KifKeys, key == "下手" ? "先手" : key == "上手" ? "後手" : key);
            if (index >= 0) builder.SetHeader((KifuHeaderType)index, value);
        }

        // "７六歩(77)   ( 0:01/00:00:01)", "同　歩(77)+", "投了"
        private static void ReadKifMove(Builder builder, string body)
        {
            var text = body.TrimEnd('+', ' ', '\u3000');
            var match = TimeRegex.Match(text);
            if (match.Success) text = text.Substring(0, match.Index);
            text = text.TrimEnd('+', ' ', '\u3000');
            var board = builder.Current;
            var special = KifuUtil.ParseSpecial(text);
            builder.AddMove(special != SpecialMoveType.None ? Move.CreateSpecialMove(board.Turn, special) : board.KifToMove(text), text);
            if (match.Success)
            {
                builder.Last.Duration = TimeSpan.FromSeconds(int.Parse(match.Groups[1].Value) * 60 + int.Parse(match.Groups[2].Value));
            }
        }

        private static void ReadCsaLine(Builder builder, string line)
        {
            if (line.Length == 0) return;
            if (line[0] == '\'')
            {
                if (line.StartsWith("'*")) builder.AddComment(line.Substring(2));
                return;
            }
            foreach (var part in line.Split(','))
            {
                var text = part.Trim();
                if (text.Length == 0 || text[0] == 'V') continue;
                if (text.StartsWith("N+") || text.StartsWith("N-"))
                {
                    builder.SetHeader(text[1] == '+' ? KifuHeaderType.BlackPlayerName : KifuHeaderType.WhitePlayerName, text.Substring(2));
                }
                else if (text[0] == '$')
                {
                    var item = CsaUtil.ParseHeaderItem(text, true);
                    var index = item == null ? -1 : Array.IndexOf(KifuUtil.CsaKeys, item.Key);
                    if (index >= 0) builder.SetHeader((KifuHeaderType)index, item.Value);
                }
                else if (text[0] == 'P' || ((text == "+" || text == "-") && builder.Root == null))
                {
                    builder.CsaParser = builder.CsaParser ?? new CsaBoardParser();
                    if (!builder.CsaParser.TryParse(text)) throw builder.Error("局面'" + text + "'が正しくありません。");
                    builder.Bod = builder.CsaParser.Board;
                }
                else if (text[0] == '+' || text[0] == '-')
                {
                    builder.AddMove(builder.Current.CsaToMove(text), text);
                }
                else if (text[0] == '%')
                {
                    var type = KifuUtil.ParseCsaSpecial(text);
                    if (type == SpecialMoveType.None) throw builder.Error("'" + text + "'を解釈できません。");
                    builder.AddMove(Move.CreateSpecialMove(builder.Current.Turn, type), text);
                }
                else if (text[0] == 'T' && builder.Last != null)
                {
                    builder.Last.Duration = TimeSpan.FromSeconds(double.Parse(text.Substring(1), CultureInfo.InvariantCulture));
                }
                else
                {
                    throw builder.Error("'" + text + "'を解釈できません。");
                }
            }
        }

        /// <summary>
        /// Builds the tree while the lines are read; Last is the node that comments and times belong to.
        /// </summary>
        private sealed class Builder
        {
            private readonly Dictionary<KifuHeaderType, string> header = new Dictionary<KifuHeaderType, string>();
            private readonly List<string> headComments = new List<string>();
            private Board start, board, bod;
            private int bodRank;
            private bool isMain = true, recognized;

            public int LineNumber;
            public bool Ki2Moves;
            public CsaBoardParser CsaParser;
            public MoveNode Root, Last;

            /// <summary>
            /// The start position given as a board diagram or CSA position.
            /// </summary>
            public Board Bod
            {
                get { return bod ?? (bod = new Board(false)); }
                set { bod = value; recognized = true; }
            }

            /// <summary>
            /// The position after Last.
            /// </summary>
            public Board Current
            {
                get
                {
                    if (Root == null) Start();
                    return board;
                }
            }

            private void Start()
            {
                start = bod;
                string label = null;
                if (start == null && header.TryGetValue(KifuHeaderType.Handicap, out label)) start = KifuUtil.LabelToBoard(label);
                if (start == null && label != null) throw Error("手合割'" + label + "'には対応していません。");
                start = start ?? new Board();
                Root = Last = new MoveNode { Board = start.Clone(), CommentList = headComments };
                board = start.Clone();
            }

            public void SetBodTurn(BWType turn)
            {
                if (bod != null) bod.Turn = turn;
            }

            public ShogiException Error(string message, Exception inner = null)
            {
                return new ShogiException(LineNumber + "行目: " + message, inner);
            }

            public void SetHeader(KifuHeaderType type, string value)
            {
                header[type] = value;
                recognized = true;
            }

            public void AddComment(string text)
            {
                (Last == null ? headComments : Last.CommentList).Add(text);
            }

            public void AddMove(Move move, string text)
            {
                var current = Current;
                if (move == null || !current.DoMove(move))
                {
                    throw Error("指し手'" + text + "'を指すことができません。");
                }
                Last = Last.AddNextNode(new MoveNode(current, move, isMain), isMain, Last.NextNodeIndex < 0);
                recognized = true;
            }

            /// <summary>
            /// "変化：N手": the next moves replace move N of the line read last.
            /// </summary>
            public void BeginVariation(int moveCount)
            {
                if (Root == null) Start();
                var node = Last;
                var depth = node.MoveCount;
                if (moveCount < 1 || depth < moveCount - 1) throw Error("変化の手数" + moveCount + "が正しくありません。");
                for (; depth >= moveCount; depth--) node = node.PrevNode;
                Last = node;
                board = node.Board.Clone();
                isMain = false;
            }

            // "|v香v桂 ・ ... |一": two characters a square from file 9 to 1, 'v' for White.
            public void AddBodRank(string line)
            {
                if (++bodRank > 9 || line.Length < 19) throw Error("局面図が正しくありません。");
                for (var i = 0; i < 9; i++)
                {
                    var c = line[2 + i * 2];
                    if (c == '・') continue;
                    var piece = KifuUtil.CharToPiece(c);
                    if (piece == null) throw Error("局面図の駒'" + c + "'が正しくありません。");
                    Bod[9 - i, bodRank] = new BoardPiece(piece, line[1 + i * 2] == 'v' ? BWType.White : BWType.Black);
                }
                recognized = true;
            }

            // "飛　角　金二　歩十八" or "なし"
            public void AddBodHand(BWType side, string value)
            {
                foreach (var item in value.Split(new[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (item == "なし") continue;
                    var piece = KifuUtil.CharToPiece(item[0]);
                    var count = KifuUtil.TextToCount(item.Substring(1));
                    if (piece == null || piece.IsPromoted || count <= 0) throw Error("持駒'" + item + "'が正しくありません。");
                    Bod.SetHand(piece.PieceType, side, count);
                }
                recognized = true;
            }

            public KifuObject Finish()
            {
                if (!recognized) throw new ShogiException("棋譜の形式が正しくありません。");
                if (Root == null) Start();
                var type = KifuUtil.DetectType(start);
                if (type != BoardType.None) header[KifuHeaderType.Handicap] = type.GetLabel();
                else header.Remove(KifuHeaderType.Handicap);
                foreach (var key in new[] { KifuHeaderType.BlackPlayerName, KifuHeaderType.WhitePlayerName })
                {
                    if (!header.ContainsKey(key)) header[key] = string.Empty;
                }
                return new KifuObject(header, start, Root);
            }
        }
    }
}
