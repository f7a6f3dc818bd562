/*
 * Tracks one player's clock for a game: a main time from UsiTimeData, an optional byoyomi period,
 * and a delay that is subtracted from both when judging remaining time. InitTime resets the state.
 * StartMove records a tick count, and EndMove folds the measured move into ThinkTime and clears
 * that tick. ToByoyomi switches to the per-move byoyomi period once main time is used up. A
 * startTick of zero marks that no move is being timed, and the getters branch on it.
 */
using System;
using WhaleWatcher.Usi;

namespace WhaleWatcher.Model
{
    public sealed class ThinkTimeData
    {
        /// <summary>
        /// Rejects a null or invalid time setting and a negative delay, sets the one-second floor
        /// used when think times are raised, and resets the clock through InitTime.
        /// </summary>
        public ThinkTimeData(UsiTimeData initialTimeData, UsiEngineType engineType, double delaySeconds)
        {
            if(initialTimeData == null)
            {
                throw new ArgumentNullException("initialTimeData");
            }
            if(!initialTimeData.Validate())
            {
                throw new ArgumentException("initialTimeData");
            }
            if(delaySeconds < 0)
            {
                throw new ArgumentException("delaySeconds");
            }

            InitialTimeData = initialTimeData;
            EngineType = engineType;

            MinimumMoveTime = TimeSpan.FromSeconds(1);

            DelayTime = TimeSpan.FromSeconds(delaySeconds);

            InitTime();
        }

        public UsiTimeData InitialTimeData
        {
            get;
            private set;
        }

        public UsiEngineType EngineType
        {
            get;
            private set;
        }

        public TimeSpan DelayTime
        {
            get;
            private set;
        }

        public TimeSpan MinimumMoveTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Main time, optionally shortened by the delay and passed through MoreThanZero; for
        /// example 600 s with a 2 s delay gives 598 s when isDelay is true.
        /// </summary>
        public TimeSpan GetTotalTime(bool isDelay)
        {
            if(InitialTimeData.TotalTime == TimeSpan.Zero)
            {
                // 秒読みのみの時間設定か、時間無制限
                return TimeSpan.Zero;
            }

            TimeSpan delay = (isDelay ? DelayTime : TimeSpan.Zero);

            return (InitialTimeData.TotalTime - delay).MoreThanZero();
        }

        /// <summary>
        /// Main time left after the accumulated ThinkTime, measured against the delay-shortened
        /// total. It is zero once in byoyomi, because ThinkTime then no longer holds main-time
        /// usage.
        /// </summary>
        public TimeSpan LeaveTotalTime
        {
            get
            {
                if(IsByoyomi)
                {
                    return TimeSpan.Zero;
                }
                return (GetTotalTime(true) - ThinkTime).MoreThanZero();
            }
        }

        /// <summary>
        /// Same shape as GetTotalTime for the byoyomi period: 30 s with a 2 s delay gives 28 s when
        /// isDelay is true.
        /// </summary>
        public TimeSpan GetByoyomi(bool isDelay)
        {
            if(InitialTimeData.Byoyomi == TimeSpan.Zero)
            {
                // 制限時間のみの時間設定
                return TimeSpan.Zero;
            }

            TimeSpan delay = (isDelay ? DelayTime : TimeSpan.Zero);

            return (InitialTimeData.Byoyomi - delay).MoreThanZero();
        }

        /// <summary>
        /// True from the start when there is no main time, or later after ToByoyomi.
        /// </summary>
        public bool IsByoyomi
        {
            get;
            private set;
        }

        /// <summary>
        /// The budget the displayed clock counts down from: main time, or the byoyomi period once
        /// IsByoyomi holds, both without the delay.
        /// </summary>
        public TimeSpan DisplayTotalTime
        {
            get
            {
                if(!IsByoyomi)
                {
                    return GetTotalTime(false);
                }
                return GetByoyomi(false);
            }
        }

        public TimeSpan ThinkTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Elapsed time of the current move from Environment.TickCount; the unchecked subtraction
        /// keeps the difference correct across the tick counter wrapping.
        /// </summary>
        public TimeSpan GetThisMoveThinkTime(bool moreThanMinimum)
        {
            if(startTick == 0)
            {
                return TimeSpan.Zero;
            }
            TimeSpan measuredThinkTime = TimeSpan.FromMilliseconds(unchecked(Environment.TickCount - startTick));
            if(!moreThanMinimum)
            {
                return measuredThinkTime;
            }
            // 計測した思考時間と「最低思考時間」を比べて、時間が大きい方を返す
            return measuredThinkTime.Max(MinimumMoveTime);
        }

        public TimeSpan GetThisOrPrevMoveThinkTime(bool moreThanMinimum)
        {
            if(startTick == 0)
            {
                // 1手も指していない状態
                return prevMoveThinkTime;
            }
            return GetThisMoveThinkTime(moreThanMinimum);
        }

        /// <summary>
        /// Total shown for the player: accumulated ThinkTime plus the running move, which is
        /// ignored when no move is being timed.
        /// </summary>
        public TimeSpan GetDisplayThinkTime(TimeSpan thisMoveThinkTime)
        {
            if(startTick == 0)
            {
                return ThinkTime;
            }
            return ThinkTime + thisMoveThinkTime;
        }

        public TimeSpan GetDisplayThinkTime()
        {
            return GetDisplayThinkTime(TimeSpan.Zero);
        }

        /// <summary>
        /// Remaining displayed time; in byoyomi ThinkTime is zero, so a 30 s period with 12 s
        /// elapsed leaves 18 s.
        /// </summary>
        public TimeSpan GetLeaveTime(TimeSpan thisMoveThinkTime)
        {
            TimeSpan displayThinkTime = GetDisplayThinkTime(thisMoveThinkTime);
            return (DisplayTotalTime - displayThinkTime).MoreThanZero();
        }

        public void InitTime()
        {
            IsByoyomi = InitialTimeData.TotalTime == TimeSpan.Zero;
            ThinkTime = TimeSpan.Zero;
            prevMoveThinkTime = TimeSpan.Zero;
            startTick = 0;
        }

        public void StartMove()
        {
            startTick = Environment.TickCount;
        }

        /// <summary>
        /// In byoyomi the move is not added, so ThinkTime stays zero and each byoyomi move is
        /// measured from scratch; the move is still kept as prevMoveThinkTime.
        /// </summary>
        public void EndMove(TimeSpan thisMoveThinkTime)
        {
            if(!IsByoyomi)
            {
                ThinkTime += thisMoveThinkTime;
            }
            prevMoveThinkTime = thisMoveThinkTime;
            startTick = 0;
        }

        /// <summary>
        /// True only while still in main time and a byoyomi period is configured.
        /// </summary>
        public bool CanToByoyomi
        {
            get
            {
                return !IsByoyomi && GetByoyomi(false) > TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Resets ThinkTime and restarts the tick count, so the ongoing move is timed from the
        /// start of byoyomi rather than from when the move began.
        /// </summary>
        public void ToByoyomi()
        {
            if(!CanToByoyomi)
            {
                throw new WhaleWatcherException("秒読み時間がないため秒読みに移行することができません。");
            }

            IsByoyomi = true;
            ThinkTime = TimeSpan.Zero;
            startTick = Environment.TickCount;
        }

        /// <summary>
        /// Last finished move, returned by GetThisOrPrevMoveThinkTime between moves.
        /// </summary>
        TimeSpan prevMoveThinkTime;
        /// <summary>
        /// Tick count at move start, or zero when no move is being timed.
        /// </summary>
        int startTick;
    }
}
