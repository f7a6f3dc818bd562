// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi.Csa
{
    /// <summary>
    /// Reads a CSA position (PI or P1..P9, P+/P- pieces, then the side to move) line by line.
    /// </summary>
    public sealed class CsaBoardParser
    {
        private Board board;

        /// <summary>
        /// True once the side-to-move line has completed the position.
        /// </summary>
        public bool HasBoard { get; private set; }

        public Board Board
        {
            get { return HasBoard ? board : null; }
        }

        public bool TryParse(string line)
        {
            line = (line ?? string.Empty).TrimEnd();
            if (line == "+" || line == "-")
            {
                Current.Turn = line == "+" ? BWType.Black : BWType.White;
                HasBoard = true;
                return true;
            }
            if (line.Length < 2 || line[0] != 'P') return false;
            if (line[1] == 'I') return ParseHirate(line);
            if (line[1] >= '1' && line[1] <= '9') return ParseRank(line[1] - '0', line);
            if (line[1] == '+' || line[1] == '-') return ParsePieces(line[1] == '+' ? BWType.Black : BWType.White, line);
            return false;
        }

        private Board Current
        {
            get { return board ?? (board = new Board(false)); }
        }

        // PI, optionally followed by the pieces taken off ("PI82HI22KA").
        private bool ParseHirate(string line)
        {
            var result = new Board();
            for (var i = 2; i < line.Length; i += 4)
            {
                Square square;
                Piece piece;
                if (!ParseItem(line, i, out square, out piece) || square == null || result[square]?.Piece != piece) return false;
                result[square] = null;
            }
            board = result;
            return true;
        }

        private bool ParseRank(int rank, string line)
        {
            if (line.Length > 29) return false;
            line = line.PadRight(29);
            var result = Current;
            for (var file = 9; file >= 1; file--)
            {
                var cell = line.Substring(2 + (9 - file) * 3, 3);
                if (cell.Trim() == "*")
                {
                    result[file, rank] = null;
                    continue;
                }
                var piece = CsaUtil.CodeToPiece(cell.Substring(1));
                if (piece == null || (cell[0] != '+' && cell[0] != '-')) return false;
                result[file, rank] = new BoardPiece(piece, cell[0] == '+' ? BWType.Black : BWType.White);
            }
            return true;
        }

        // "P+00KI55FU": 00 puts the piece in hand, "00AL" puts every piece left in the box in hand.
        private bool ParsePieces(BWType side, string line)
        {
            if ((line.Length - 2) % 4 != 0) return false;
            var result = Current;
            for (var i = 2; i < line.Length; i += 4)
            {
                if (line.Substring(i) == "00AL")
                {
                    foreach (PieceType type in Enum.GetValues(typeof(PieceType)))
                    {
                        if (type == PieceType.None || type == PieceType.Gyoku) continue;
                        result.SetHand(type, side, result.GetHand(type, side) + result.GetPieceBoxCount(type));
                    }
                    continue;
                }
                Square square;
                Piece piece;
                if (!ParseItem(line, i, out square, out piece)) return false;
                if (square != null)
                {
                    result[square] = new BoardPiece(piece, side);
                }
                else
                {
                    if (piece.IsPromoted || piece.PieceType == PieceType.Gyoku) return false;
                    result.SetHand(piece.PieceType, side, result.GetHand(piece.PieceType, side) + 1);
                }
            }
            return true;
        }

        // A 4-character item "SSPP": square (00 = in hand, square null) and piece code.
        private static bool ParseItem(string line, int index, out Square square, out Piece piece)
        {
            square = null;
            piece = null;
            if (index + 4 > line.Length || !IsDigit(line[index]) || !IsDigit(line[index + 1])) return false;
            int file = line[index] - '0', rank = line[index + 1] - '0';
            piece = CsaUtil.CodeToPiece(line.Substring(index + 2, 2));
            if (piece == null) return false;
            if (file == 0 && rank == 0) return true;
            square = new Square(file, rank);
            return square.Validate();
        }

        private static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }
    }
}
