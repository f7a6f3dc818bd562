// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi.Csa
{
    /// <summary>
    /// A "Key:Value" line of a CSA game summary or ("$KEY:VALUE") of a CSA kifu header.
    /// </summary>
    public sealed class CsaHeaderItem
    {
        internal CsaHeaderItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public string Value { get; private set; }
    }

    public static class CsaUtil
    {
        // CSA piece codes by PieceType, unpromoted and promoted.
        private static readonly string[] Codes = { "", "OU", "HI", "KA", "KI", "GI", "KE", "KY", "FU" };
        private static readonly string[] PromotedCodes = { "", "", "RY", "UM", "", "NG", "NK", "NY", "TO" };

        /// <summary>
        /// Splits a header line at its first ':'; isKifuHeader drops the leading '$' of a kifu header.
        /// null if the line has no ':'.
        /// </summary>
        public static CsaHeaderItem ParseHeaderItem(string line, bool isKifuHeader)
        {
            if (string.IsNullOrEmpty(line)) return null;
            if (isKifuHeader && line.StartsWith("$")) line = line.Substring(1);
            var index = line.IndexOf(':');
            if (index < 0) return null;
            return new CsaHeaderItem(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim());
        }

        internal static Piece CodeToPiece(string code)
        {
            var index = Array.IndexOf(Codes, code);
            if (index > 0) return new Piece((PieceType)index);
            index = Array.IndexOf(PromotedCodes, code);
            return index > 1 ? new Piece((PieceType)index, true) : null;
        }

        internal static string PieceToCode(Piece piece)
        {
            return (piece.IsPromoted ? PromotedCodes : Codes)[(int)piece.PieceType];
        }
    }
}
