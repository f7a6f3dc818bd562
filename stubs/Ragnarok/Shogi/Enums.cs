// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using Ragnarok.Utility;

namespace Ragnarok.Shogi
{
    public enum BWType
    {
        None = 0,
        [LabelDescription(Label = "先手")] Black = 1,
        [LabelDescription(Label = "後手")] White = 2,
    }

    public static class ShogiExt
    {
        public static BWType Flip(this BWType turn)
        {
            return turn == BWType.Black ? BWType.White : turn == BWType.White ? BWType.Black : BWType.None;
        }
    }

    public enum PieceType { None = 0, Gyoku, Hisya, Kaku, Kin, Gin, Kei, Kyo, Hu }

    public enum ActionType { None, Promote, Unpromote, Drop }

    public enum SpecialMoveType { None, Interrupt, Resign, Sennichite, OuteSennichite, TimeUp, IllegalMove, CheckMate, Jishogi }

    /// <summary>
    /// How much Board.CanMove/DoMove checks. Every rule is checked unless ForceNotCheckLegal is given.
    /// </summary>
    [Flags]
    public enum MoveFlags
    {
        All = 1,
        MoveAll = All,
        AllAndEmphasis = All | 2,
        AllowNull = 4,
        ForceNotCheckLegal = 8,
        IgnoreRepetition = 16,
        RecordRepetition = 32,
        CanMoveDefault = All,
        DoMoveDefault = All,
    }

    public enum ScoreBound { Exact, Lower, Upper }

    public enum ScoreType { CentiPawn, Mate }

    public enum GameResult
    {
        None,
        [LabelDescription(Label = "勝ち")] Win,
        [LabelDescription(Label = "負け")] Lose,
        [LabelDescription(Label = "引き分け")] Draw,
    }

    public enum GameReason
    {
        None, Resign, Interrupt, IllegalMove, MaxMoves,
        CheckMate, Checkmate = CheckMate,
        Sennichite, Repetition = Sennichite,
        OuteSennichite, PerpetualCheck = OuteSennichite,
        TimeUp, Timeout = TimeUp,
        Jishogi, DeclarationOfWin = Jishogi, DisableResolution = Jishogi,
    }

    public enum BoardType
    {
        None = 0,
        [LabelDescription(Label = "平手")] HIRATE,
        [LabelDescription(Label = "香落ち")] KY,
        [LabelDescription(Label = "角落ち")] KA,
        [LabelDescription(Label = "飛車落ち")] HI,
        [LabelDescription(Label = "飛香落ち")] HIKY,
        [LabelDescription(Label = "二枚落ち")] TWO,
        [LabelDescription(Label = "四枚落ち")] FOUR,
        [LabelDescription(Label = "六枚落ち")] SIX,
        [LabelDescription(Label = "八枚落ち")] EIGHT,
        [LabelDescription(Label = "十枚落ち")] TEN,
    }

    public static class BoardTypeUtil
    {
        /// <summary>
        /// The start position of a game type; in handicap games White (上手) loses pieces and moves first.
        /// </summary>
        public static Board ToBoard(BoardType type)
        {
            var board = new Board();
            if (type == BoardType.None || type == BoardType.HIRATE) return board;
            // White's squares (file, rank) taken off, cumulative from TWO on.
            int[][] removed;
            switch (type)
            {
                case BoardType.KY: removed = new[] { new[] { 1, 1 } }; break;
                case BoardType.KA: removed = new[] { new[] { 2, 2 } }; break;
                case BoardType.HI: removed = new[] { new[] { 8, 2 } }; break;
                case BoardType.HIKY: removed = new[] { new[] { 8, 2 }, new[] { 1, 1 } }; break;
                default:
                    int n = type == BoardType.TWO ? 2 : type == BoardType.FOUR ? 4 : type == BoardType.SIX ? 6 : type == BoardType.EIGHT ? 8 : 10;
                    var all = new[] { new[] { 8, 2 }, new[] { 2, 2 }, new[] { 1, 1 }, new[] { 9, 1 }, new[] { 2, 1 }, new[] { 8, 1 }, new[] { 3, 1 }, new[] { 7, 1 }, new[] { 4, 1 }, new[] { 6, 1 } };
                    removed = new int[n][];
                    Array.Copy(all, removed, n);
                    break;
            }
            foreach (var sq in removed) board[sq[0], sq[1]] = null;
            board.Turn = BWType.White;
            return board;
        }
    }
}
