/*
 * Carries everything an engine needs to start thinking: the board, both sides' remaining time,
 * byoyomi, whether a timeout can happen and an optional ponder move. MyTotalTime picks the clock
 * of the side to move, and the DependOnProperty attributes make it raise change notifications
 * whenever the board or either clock changes. Validate is meant to run before the data is used; it
 * rejects a null or invalid board, an invalid ponder move and negative times. UsiThinkEventArgs
 * carries the answer back, and each constructor fills only one kind of result: a move with
 * optional ponder, a game result, a pass or an error.
 */
using System;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Utility;

namespace WhaleWatcher.Usi
{
    public sealed class UsiStartThinkData : NotifyObject
    {
        public UsiStartThinkData()
        { }

        public Board Board
        {
            get { return GetValue<Board>(); }
            set { SetValue(value); }
        }

        public TimeSpan BlackTotalTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        public TimeSpan WhiteTotalTime
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        [DependOnProperty("Board")]
        [DependOnProperty("BlackTotalTime")]
        [DependOnProperty("WhiteTotalTime")]
        public TimeSpan MyTotalTime
        {
            get
            {
                // Board must be set before this is read; with Black to move the black clock is
                // returned, otherwise the white one.
                if (Board.Turn == BWType.Black)
                    return BlackTotalTime;
                else
                    return WhiteTotalTime;
            }
        }

        /// <summary>
        /// 秒読み。
        /// 時間切れが発生しない際は、TimeSpan.Zeroが設定される。
        /// </summary>
        public TimeSpan Byoyomi
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 時間切れがありうるならtrue。
        /// </summary>
        public bool HasTimeout
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 先読みの手を取得、設定をします。
        /// </summary>
        public BoardMove Ponder
        {
            get { return GetValue<BoardMove>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 思考を開始するエンジンの時間が無制限に設定されているならばtrueを返します。
        /// </summary>
        public bool IsInfinate { get { return (MyTotalTime == TimeSpan.MaxValue); } }

        /// <summary>
        /// プロパティに設定した値が妥当なものであれば、trueを返します。
        /// </summary>
        public bool Validate()
        {
            if (Board == null)
                return false;
            if (!Board.Validate())
                return false;
            if (Ponder != null)
            {
                if (!Ponder.Validate())
                    return false;
            }
            if (Byoyomi < TimeSpan.Zero)
                return false;
            if (BlackTotalTime < TimeSpan.Zero)
                return false;
            if (WhiteTotalTime < TimeSpan.Zero)
                return false;
            // When a timeout is possible, the side to move needs either clock time or byoyomi
            // left: Black with zero total time and 10 seconds of byoyomi passes, but zero and zero
            // fails.
            if (HasTimeout)
            {
                if (Board.Turn == BWType.Black)
                {
                    if (BlackTotalTime <= TimeSpan.Zero && Byoyomi <= TimeSpan.Zero)
                        return false;
                }
                else
                {
                    if (WhiteTotalTime <= TimeSpan.Zero && Byoyomi <= TimeSpan.Zero)
                        return false;
                }
            }

            return true;
        }
    }

    public sealed class UsiThinkEventArgs : EventArgs
    {
        public UsiThinkEventArgs(BoardMove move, BoardMove ponder)
        {
            Move = move;
            Ponder = ponder;
        }

        public UsiThinkEventArgs(GameResult result, GameReason reason)
        {
            GameResult = result;
            GameReason = reason;
        }

        /// <summary>
        /// The other properties keep their defaults, so callers tell the kinds of result apart by
        /// which properties are set.
        /// </summary>
        public UsiThinkEventArgs(bool isPass)
        {
            IsPass = isPass;
        }

        public UsiThinkEventArgs(Exception error)
        {
            Exception = error;
        }

        public BoardMove Move { get; private set; }

        public BoardMove Ponder { get; private set; }

        public GameResult GameResult { get; private set; }

        public GameReason GameReason { get; private set; }

        public bool IsPass { get; private set; }

        public Exception Exception { get; private set; }
    }
}
