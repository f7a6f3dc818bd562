/*
 * Runs both players' clocks during a game and pushes their values to the main view model and the
 * sound manager. InitThinkTime creates a ThinkTimeData per side. StartLeaveTime then makes one
 * side active and starts its move and a 100 ms timer, and StopLeaveTime ends the move, stops the
 * timer and clears the active side, so the two calls must alternate. On each tick the active
 * side's elapsed and remaining time are shown, byoyomi is entered when main time runs out, the
 * timeout callback fires when no time is left, and countdown sounds play.
 */
using System;
using System.Threading;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Utility;
using WhaleWatcher.Usi;

namespace WhaleWatcher.Model
{
    public sealed class ThinkTimeManager : NotifyObject
    {
        /// <summary>
        /// The timer is created stopped; StartLeaveTime starts it and StopLeaveTime stops it.
        /// </summary>
        public ThinkTimeManager()
        {
            timeTimer = new Timer(OnIntervalTimeCallback);
        }

        /// <summary>
        /// BWType.None means no clock is running; StartLeaveTime and StopLeaveTime use it as the
        /// guard between moves.
        /// </summary>
        public BWType ActiveTurn
        {
            get
            {
                return GetValue<BWType>("ActiveTurn");
            }
            private set
            {
                SetValue("ActiveTurn", value);
            }
        }

        public ThinkTimeData BlackThinkTimeData
        {
            get
            {
                return GetValue<ThinkTimeData>("BlackThinkTimeData");
            }
            private set
            {
                SetValue("BlackThinkTimeData", value);
            }
        }

        public ThinkTimeData WhiteThinkTimeData
        {
            get
            {
                return GetValue<ThinkTimeData>("WhiteThinkTimeData");
            }
            private set
            {
                SetValue("WhiteThinkTimeData", value);
            }
        }

        /// <summary>
        /// Picks White for any turn other than Black, including None.
        /// </summary>
        public ThinkTimeData ActiveThinkTimeData
        {
            get
            {
                return ActiveTurn == BWType.Black ? BlackThinkTimeData : WhiteThinkTimeData;
            }
        }

        /// <summary>
        /// Between moves this gives the last finished move, otherwise the running move raised to at
        /// least the one-second minimum; both are floored to whole seconds.
        /// </summary>
        public TimeSpan PrevMoveThinkTime(BWType turn)
        {
            if(turn == BWType.Black)
            {
                TimeSpan thinkTime = BlackThinkTimeData.GetThisOrPrevMoveThinkTime(true);
                return NormalizeThinkTime(thinkTime);
            }
            else
            {
                TimeSpan thinkTime = WhiteThinkTimeData.GetThisOrPrevMoveThinkTime(true);
                return NormalizeThinkTime(thinkTime);
            }
        }

        /// <summary>
        /// Both sides share one delay; the view is given each side's starting think time and
        /// display total.
        /// </summary>
        public void InitThinkTime(UsiEngineType bengineType, UsiTimeData btimeData, UsiEngineType wengineType, UsiTimeData wtimeData, double delaySeconds)
        {
            using (LazyLock())
            {
                BlackThinkTimeData = new ThinkTimeData(btimeData, bengineType, delaySeconds);
                WhiteThinkTimeData = new ThinkTimeData(wtimeData, wengineType, delaySeconds);

                Global.MainViewModel.SetTime(BWType.Black, BlackThinkTimeData.GetDisplayThinkTime(), BlackThinkTimeData.DisplayTotalTime);
                Global.MainViewModel.SetTime(BWType.White, WhiteThinkTimeData.GetDisplayThinkTime(), WhiteThinkTimeData.DisplayTotalTime);
            }
        }

        /// <summary>
        /// Timer tick. A null result from timerLock skips the tick, and nothing happens when no
        /// side is active.
        /// </summary>
        private void OnIntervalTimeCallback(object state)
        {
            using(var result = timerLock.Lock())
            {
                if (result == null)
                {
                    return;
                }

                ThinkTimeData activeThinkTimeData;
                TimeSpan thinkTime;
                TimeSpan leaveTime;
                TimeSpan totalThinkTime;
                using(LazyLock())
                {
                    if(ActiveTurn == BWType.None)
                    {
                        return;
                    }

                    activeThinkTimeData = ActiveThinkTimeData;
                    thinkTime = activeThinkTimeData.GetThisMoveThinkTime(false);
                    leaveTime = activeThinkTimeData.GetLeaveTime(thinkTime);
                    // Once remaining time is used up, OnTimeout either switches to byoyomi and
                    // ends this tick, or fires the timeout callback and lets the tick go on to
                    // update the display with the recomputed remaining time.
                    if (leaveTime <= TimeSpan.Zero)
                    {
                        if(!OnTimeout(activeThinkTimeData))
                        {
                            return;
                        }
                        leaveTime = activeThinkTimeData.GetLeaveTime(thinkTime);
                    }
                    totalThinkTime = activeThinkTimeData.GetDisplayThinkTime(thinkTime);

                    if (ActiveTurn == BWType.Black)
                    {
                        Global.MainViewModel.BlackThinkTime = totalThinkTime;
                    }
                    else
                    {
                        Global.MainViewModel.WhiteThinkTime = totalThinkTime;
                    }

                    PlayCountdownSE(leaveTime);
                }
            }
        }

        /// <summary>
        /// Returns false after moving into byoyomi, since the next tick measures against the new
        /// period. Otherwise the callback is taken out with Interlocked.Exchange, so it runs at
        /// most once per move even though later ticks keep seeing no time left.
        /// </summary>
        private bool OnTimeout(ThinkTimeData activeTimeData)
        {
            if (activeTimeData.CanToByoyomi)
            {
                activeTimeData.ToByoyomi();
                Global.MainViewModel.SetTime(ActiveTurn, activeTimeData.GetDisplayThinkTime(), activeTimeData.DisplayTotalTime);
                return false;
            }
            var saveTimeoutCallback = Interlocked.Exchange(ref timeoutCallback, null);
            Ragnarok.Util.SafeCall(saveTimeoutCallback, true);
            return true;
        }

        /// <summary>
        /// Throws when a side is already active, so each call must follow a StopLeaveTime.
        /// Countdown sounds are cleared before the move starts so none from the previous turn carry
        /// over.
        /// </summary>
        public void StartLeaveTime(BWType turn, Action timeoutCallback = null)
        {
            if(turn == BWType.None)
            {
                throw new ArgumentException("turn");
            }
            using(LazyLock())
            {
                if(ActiveTurn != BWType.None)
                {
                    throw new InvalidOperationException("SetLeaveTimeOnEndが呼ばれていません。");
                }

                ActiveTurn = turn;
                this.timeoutCallback = timeoutCallback;

                var thinkTimeData = ActiveThinkTimeData;
                Global.MainViewModel.SetTime(turn, thinkTimeData.GetDisplayThinkTime(), thinkTimeData.DisplayTotalTime);

                Global.SoundManager.ClearCountdownSE();

                ActiveThinkTimeData.StartMove();
                // Starts ticking after 100 ms and then every 100 ms.
                timeTimer.Change(100, 100);
            }
        }

        /// <summary>
        /// Floors to whole seconds, e.g. 12.9 s becomes 12 s.
        /// </summary>
        private TimeSpan NormalizeThinkTime(TimeSpan thinkTime)
        {
            // msレベルで記録されているのは内部だけ。表示は秒レベルしかしない。
            int seconds = (int)Math.Floor(thinkTime.TotalSeconds);
            return TimeSpan.FromSeconds(seconds);
        }

        /// <summary>
        /// Returns false if no side was active. Otherwise it records the move and reports whether
        /// the side still had time: remaining main time plus the delay-shortened byoyomi must be
        /// above zero.
        /// </summary>
        public bool StopLeaveTime(TimeSpan? prevMoveThinkTime = null)
        {
            using(LazyLock())
            {
                if(ActiveTurn == BWType.None)
                {
                    return false;
                }

                // Stops further ticks before the move is closed.
                timeTimer.Change(Timeout.Infinite, Timeout.Infinite);

                // Must run while ActiveTurn is still set, because SetMoveEndTime reads the active
                // side and reports to the view for it, and before LeaveTotalTime is read so this
                // move is counted.
                SetMoveEndTime(prevMoveThinkTime);

                var activeThinkTimeData = ActiveThinkTimeData;
                TimeSpan t = activeThinkTimeData.LeaveTotalTime + activeThinkTimeData.GetByoyomi(true);

                ActiveTurn = BWType.None;
                timeoutCallback = null;
                return t > TimeSpan.Zero;
            }
        }

        /// <summary>
        /// A think time passed by the caller takes precedence over the measured one. Either is
        /// floored to whole seconds, shown as a total that includes this move, and then folded into
        /// the ThinkTimeData.
        /// </summary>
        private void SetMoveEndTime(TimeSpan? prevMoveThinkTime)
        {
            var activeThinkTimeData = ActiveThinkTimeData;
            TimeSpan thinkTime = prevMoveThinkTime ?? activeThinkTimeData.GetThisMoveThinkTime(true);
            TimeSpan normalized = NormalizeThinkTime(thinkTime);
            Global.MainViewModel.SetTime(ActiveTurn, activeThinkTimeData.GetDisplayThinkTime(normalized), null);
            activeThinkTimeData.EndMove(normalized);
        }

        /// <summary>
        /// Plays nothing when no time is left; isByoyomiCandidate tells the sound manager that no
        /// byoyomi switch remains after this time runs out.
        /// </summary>
        private void PlayCountdownSE(TimeSpan leaveTime)
        {
            ThinkTimeData activeThinkTimeData = ActiveThinkTimeData;
            // In byoyomi the first second is silent: with a 30 s period, 29.4 s left is skipped
            // while 28.9 s left plays with 28 as the seconds value.
            if(activeThinkTimeData.IsByoyomi)
            {
                // 秒読み寸前の秒読み音を鳴らさないようにする
                if(leaveTime.TotalSeconds >= activeThinkTimeData.GetByoyomi(false).TotalSeconds - 1)
                {
                    return;
                }
            }
            if(leaveTime <= TimeSpan.Zero)
            {
                return;
            }

            bool isByoyomiCandidate = !activeThinkTimeData.CanToByoyomi;
            int leaveSeconds = (int)leaveTime.TotalSeconds;
            Global.SoundManager.PlayCountdownSE(ActiveTurn, activeThinkTimeData.EngineType, leaveSeconds, isByoyomiCandidate);
        }

        readonly Timer timeTimer;
        /// <summary>
        /// Set per move by StartLeaveTime and cleared by StopLeaveTime or when it fires.
        /// </summary>
        Action timeoutCallback;
        /// <summary>
        /// Taken by each tick; when Lock returns null the tick does nothing.
        /// </summary>
        readonly ReentrancyLock timerLock = new ReentrancyLock();
    }
}
