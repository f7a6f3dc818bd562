// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Globalization;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// An evaluation (centipawns or mate) given from the view of Turn.
    /// </summary>
    public sealed class Score
    {
        private const int MateValue = 99999;

        public Score()
            : this(BWType.Black, 0)
        {
        }

        public Score(BWType turn, int value, ScoreBound bound = ScoreBound.Exact)
        {
            Turn = turn;
            Value = value;
            ScoreBound = bound;
        }

        public string Name { get; set; }
        public BWType Turn { get; private set; }
        public ScoreType ScoreType { get; private set; }
        public int Value { get; private set; }
        /// <summary>Moves to mate (0 when unknown).</summary>
        public int Mate { get; private set; }
        /// <summary>Turn gives the mate (else Turn is mated).</summary>
        public bool IsMateWin { get; private set; }
        public ScoreBound ScoreBound { get; private set; }

        public Score Absolute
        {
            get
            {
                var score = Clone();
                if (Turn == BWType.White) score.Neg();
                score.Turn = BWType.Black;
                return score;
            }
        }

        public void Neg()
        {
            Value = -Value;
            IsMateWin = !IsMateWin;
            ScoreBound = ScoreBound == ScoreBound.Lower ? ScoreBound.Upper : ScoreBound == ScoreBound.Upper ? ScoreBound.Lower : ScoreBound.Exact;
        }

        public Score Clone() { return (Score)MemberwiseClone(); }

        /// <summary>
        /// USI "cp" text; a trailing '↑' marks a lower bound, '↓' an upper bound.
        /// </summary>
        public static Score ParseValue(string text, BWType turn)
        {
            if (text == null) throw new FormatException("score is null");
            text = text.Trim();
            var bound = ScoreBound.Exact;
            if (text.EndsWith("↑")) bound = ScoreBound.Lower;
            else if (text.EndsWith("↓")) bound = ScoreBound.Upper;
            if (bound != ScoreBound.Exact) text = text.Substring(0, text.Length - 1);
            return new Score(turn, int.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture), bound);
        }

        /// <summary>
        /// USI "mate" text: "5" (Turn mates in 5), "-3" (Turn is mated in 3), "+" or "-" (count unknown).
        /// </summary>
        public static Score ParseMate(string text, BWType turn)
        {
            if (text == null) throw new FormatException("mate is null");
            text = text.Trim();
            int mate = 0;
            if (text != "+" && text != "-")
                mate = Math.Abs(int.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
            bool win = !text.StartsWith("-");
            return new Score(turn, win ? MateValue - mate : mate - MateValue)
            {
                ScoreType = ScoreType.Mate,
                Mate = mate,
                IsMateWin = win,
            };
        }

        public override string ToString()
        {
            return ScoreType == ScoreType.Mate ? (IsMateWin ? "mate " : "mate -") + Mate : Value.ToString();
        }
    }
}
