// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System.Globalization;
using System.Linq;

namespace Ragnarok.Utility
{
    /// <summary>
    /// Tokenizer over one line (for example a USI command). Tokens are separated by the delimiters
    /// (default: space and tab). ParseText, ParseWord and PeekText return null at the end of the text;
    /// ParseInt and ParseDouble throw a FormatException there or on a bad number.
    /// </summary>
    public class Scanner
    {
        private string[] delimiters = { " ", "\t" };
        private int position;

        public Scanner(string text)
        {
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// The whole text given to the constructor (parsing does not change it).
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The rest of the text after the tokens parsed so far (without leading delimiters; empty at
        /// the end). It is not consumed.
        /// </summary>
        public string LastText
        {
            get { return Text.Substring(SkipDelimiters(position)); }
        }

        public bool IsEof
        {
            get { return SkipDelimiters(position) >= Text.Length; }
        }

        public void SetDelimiters(params string[] delimiters)
        {
            this.delimiters = delimiters.Where(d => !string.IsNullOrEmpty(d)).ToArray();
        }

        /// <summary>
        /// The next token without consuming it, or null at the end.
        /// </summary>
        public string PeekText()
        {
            int end;
            return Next(out end);
        }

        /// <summary>
        /// The next token, or null at the end.
        /// </summary>
        public string ParseText()
        {
            int end;
            var token = Next(out end);
            position = end;
            return token;
        }

        /// <summary>
        /// The next word (same as ParseText), or null at the end.
        /// </summary>
        public string ParseWord()
        {
            return ParseText();
        }

        public int ParseInt()
        {
            return int.Parse(ParseNumber(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public double ParseDouble()
        {
            return double.Parse(ParseNumber(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private string ParseNumber()
        {
            return ParseText() ?? throw new System.FormatException("Scanner: no number at the end of the text.");
        }

        private string Next(out int end)
        {
            var start = SkipDelimiters(position);
            end = start;
            if (start >= Text.Length)
                return null;
            while (end < Text.Length && !IsDelimiterAt(end))
                ++end;
            return Text.Substring(start, end - start);
        }

        private int SkipDelimiters(int index)
        {
            while (index < Text.Length)
            {
                var d = delimiters.FirstOrDefault(c => string.CompareOrdinal(Text, index, c, 0, c.Length) == 0);
                if (d == null)
                    break;
                index += d.Length;
            }
            return index;
        }

        private bool IsDelimiterAt(int index)
        {
            return delimiters.Any(c => string.CompareOrdinal(Text, index, c, 0, c.Length) == 0);
        }
    }
}
