/*
 * Queues replays (AutoPlayEx) and plays them one at a time on Global.ShogiElement. A thread-pool
 * timer fires after 1 s and then every 200 ms, and each add or finished replay also calls
 * BeginAutoPlay. BeginAutoPlay posts BeginAutoPlayUI to the UI thread, which pops a candidate and
 * starts it. Important replays are taken first in arrival order. Normal replays are only taken
 * when IsHandleAutoPlay is set, the board is not being manipulated, and AutoPlayInterval has
 * passed since autoPlayBaseTime; AutoPlayPicker then rotates among their MultiPV numbers. When a
 * replay raises Stopped, the manager restores the view, resets the base time, clears IsPlaying and
 * tries the next one. The lists, current replay and base time are accessed inside LazyLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ragnarok;
using Ragnarok.Extra;
using Ragnarok.Forms;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.ObjectModel;
using Ragnarok.Utility;

namespace WhaleWatcher.Model
{
    /// <summary>
    /// 自動再生 ピッカー。
    /// </summary>
    public sealed class AutoPlayPicker
    {
        /// <summary>前回選択した自動再生の MultiPV の番号。</summary>
        private int prevIndex = -1;

        /// <summary>
        /// Values below the range jump to minIndex, values inside it stay, and values above it wrap
        /// to minIndex. With the range 1 to 3: 0 gives 1, 2 gives 2, 4 gives 1.
        /// </summary>
        private static int CircularIndex(int index, int minIndex, int maxIndex)
        {
            if (index < minIndex)
                return minIndex;
            return (index <= maxIndex) ? index : minIndex;
        }

        /// <summary>
        /// MultiPV の番号を順番に巡回し、最小手数を満たす自動再生を一つ選ぶ。
        /// </summary>
        public AutoPlayEx Pick(IEnumerable<AutoPlayEx> autoPlayList)
        {
            // A null list throws, and an empty list returns null without changing prevIndex.
            if (autoPlayList == null) { throw new ArgumentNullException(); }
            if (!autoPlayList.Any()) { return null; }

            int minIndex = autoPlayList.Min(c => c.MultiPV);
            int maxIndex = autoPlayList.Max(c => c.MultiPV);
            // count spans every number from min to max, so one pass tries each once, including
            // numbers no candidate has. With MultiPV {1, 3} and prevIndex 1, the loop tries 2 (no
            // match) and then 3.
            int count = maxIndex - minIndex + 1;

            // Starts from the last chosen number, so the search begins just after it. On the first
            // call prevIndex is -1, so the first candidate tried is index 0, which CircularIndex
            // raises to minIndex if 0 is below it.
            int index = prevIndex;
            for (int i = 0; i < count; i++)
            {
                index = CircularIndex(index + 1, minIndex, maxIndex);
                // If several candidates share a MultiPV number, the first one in list order is
                // taken.
                AutoPlayEx autoPlay = autoPlayList.FirstOrDefault(c => (index == c.MultiPV));
                // Candidates shorter than the minimum move count are skipped.
                if (autoPlay != null && autoPlay.MaxMoveCount >= Global.Settings.SD_AutoPlayMinimumMoveCount)
                {
                    // Caps MaxMoveCount on the candidate object itself, so the cap stays after
                    // this call. With a minimum of 5 and a maximum of 10, a count of 15 becomes
                    // 10, and a count of 3 is skipped by the check above.
                    autoPlay.MaxMoveCount = Math.Min(autoPlay.MaxMoveCount, Global.Settings.SD_AutoPlayMaximumMoveCount);
                    // prevIndex moves only when a candidate is chosen. If none qualifies, the
                    // method returns null and the next call starts from the same place.
                    prevIndex = autoPlay.MultiPV;
                    return autoPlay;
                }
            }

            return null;
        }
    }
}

namespace WhaleWatcher.Model
{
    /// <summary>
    /// 自動再生マネージャ。
    /// </summary>
    public sealed class AutoPlayManager : NotifyObject, IDisposable
    {
        /// <summary>自動再生マネージャのインスタンスを初期化する。</summary>
        public AutoPlayManager()
        {
            this.autoPlayLock = new ReentrancyLock();
            // The callback runs on a thread-pool thread and only posts work to the UI thread.
            this.autoPlayTimer = new Timer((_) => BeginAutoPlay(), null, 1000, 200);
            // Starting the base time at now means the first normal replay waits a full
            // AutoPlayInterval.
            this.autoPlayBaseTime = DateTime.Now;
            this.importantAutoPlayList = new List<AutoPlayEx>();
            this.autoPlayList = new List<AutoPlayEx>();

            this.AutoPlayPicker = new AutoPlayPicker(); // 自動再生 ピッカー。

            // 自動再生の実行権が無くなった際に、自動再生を止める。
            this.AddPropertyChangedHandler("IsHandleAutoPlay", (_, __) => OnIsHandleAutoPlayChanged());
        }

        /// <summary>自動再生マネージャのインスタンスを破棄する。</summary>
        ~AutoPlayManager()
        {
            // The finalizer passes false, so it never touches the timer.
            Dispose(disposing: false);
        }


        /// <summary>オブジェクトを破棄する。</summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(disposing: true);
        }

        /// <summary>オブジェクトを破棄する。</summary>
        /// <param name="disposing">マネージリソースも破棄するかどうか。</param>
        private void Dispose(bool disposing)
        {
            // After the first call, later calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // The timer is stopped and released, so no callbacks are scheduled after
                    // Dispose.
                    if (autoPlayTimer != null) { autoPlayTimer.Change(Timeout.Infinite, Timeout.Infinite); autoPlayTimer.Dispose(); }
                }

                disposed = true;
            }
        }

        /// <summary>[自動再生処理] 自動再生を行う間隔。</summary>
        public TimeSpan AutoPlayInterval
        {
            get { return Global.Settings.SD_AutoPlayInterval; }
        }

        public TimeSpan AutoPlayBeginningInterval
        {
            get { return Global.Settings.SD_AutoPlayBeginningInterval; }
        }

        public TimeSpan AutoPlayEndingInterval
        {
            get { return Global.Settings.SD_AutoPlayEndingInterval; }
        }

        /// <summary>[自動再生処理] 自動再生 ピッカー。</summary>
        public AutoPlayPicker AutoPlayPicker
        {
            // Stored through GetValue/SetValue, like the other properties here, so changes go
            // through the property-change mechanism.
            get { return this.GetValue<AutoPlayPicker>("AutoPlayPicker"); }
            set { this.SetValue("AutoPlayPicker", value); }
        }

        /// <summary>自動再生の実行権があるかどうか。</summary>
        public bool IsHandleAutoPlay
        {
            get { return this.GetValue<bool>("IsHandleAutoPlay"); }
            set { this.SetValue("IsHandleAutoPlay", value); }
        }

        /// <summary>自動再生の実行権があるかどうかが変更された時に呼ばれる。</summary>
        private void OnIsHandleAutoPlayChanged()
        {
            if (!IsHandleAutoPlay)
            {
                StopAutoPlay();
            }
        }

        /// <summary>[自動再生処理] 自動再生中かどうか。</summary>
        public bool IsPlaying
        {
            get { return this.GetValue<bool>("IsPlaying"); }
            private set { this.SetValue("IsPlaying", value); }
        }

        /// <summary>[自動再生処理] 自動再生を一つ追加する際に呼ばれる。</summary>
        private void PushAutoPlay(AutoPlayEx autoPlay)
        {
            using (LazyLock())
            {
                // Important replays are appended and duplicates are kept, so they play in arrival
                // order. The normal list keeps at most one replay per MultiPV: a new one replaces
                // the old.
                if (autoPlay.IsImportant)
                {
                    importantAutoPlayList.Add(autoPlay);
                }
                else
                {
                    autoPlayList.RemoveIf(c => (c.MultiPV == autoPlay.MultiPV));
                    autoPlayList.Add(autoPlay);
                }
            }
        }

        /// <summary>[自動再生処理] 自動再生に使用する候補を一つ取り出す。</summary>
        private AutoPlayEx PopAutoPlay(GLShogiElement control)
        {
            using (LazyLock())
            {
                // While a replay is playing nothing is popped, not even an important one.
                if (IsPlaying) { return null; }
                // Important replays skip the manipulation, IsHandleAutoPlay and interval checks.
                if (importantAutoPlayList.Any())
                {
                    AutoPlayEx autoPlay = importantAutoPlayList[0];
                    importantAutoPlayList.RemoveAt(0);
                    return autoPlay;
                }
                // While the user is manipulating the board, no normal replay is taken.
                if (control.InManipulating) { return null; }
                if (IsHandleAutoPlay && autoPlayList.Any())
                {
                    // 自動再生の間隔が足りているか。
                    DateTime stime = this.autoPlayBaseTime + AutoPlayInterval;
                    // With a base time of t and an interval of 5 s, nothing is picked before t + 5
                    // s.
                    if (DateTime.Now < stime) { return null; }

                    // 自動再生の移行候補から取り出して返す。
                    return this.AutoPlayPicker.Pick(autoPlayList);
                }
                return null;
            }
        }

        /// <summary>[自動再生処理] 自動再生候補の情報を破棄する。</summary>
        private void ClearAutoPlayList(bool isClearImportant)
        {
            using (LazyLock())
            {
                // Passing false keeps the important queue and clears only the normal list.
                if (isClearImportant) importantAutoPlayList.Clear();
                autoPlayList.Clear();
            }
        }

        /// <summary>自動再生を一つ追加する。</summary>
        public void AddAutoPlay(AutoPlayEx autoPlay)
        {
            // A null replay or one that fails Validate is dropped silently.
            if (autoPlay == null || !autoPlay.Validate()) { return; }

            // The Stopped handler is attached once, as the replay is queued (a picked replay may
            // play again), so the manager learns when each play ends and can start the next one.
            autoPlay.Stopped += (_, __) => OnAutoPlayStopped();
            PushAutoPlay(autoPlay);
            // Tries to start at once instead of waiting for the next timer tick.
            BeginAutoPlay();
        }

        /// <summary>自動再生を開始する。(バックグラウンドスレッドから実行可)</summary>
        private void BeginAutoPlay()
        {
            // Asynchronous: the 200 ms timer must not hold a pool thread while the UI thread is
            // busy (watch mode reads its first kifu on it), or the pool runs dry.
            FormsUtil.UIProcess(() => BeginAutoPlayUI(), true);
        }

        /// <summary>自動再生を開始する。(UIスレッドから実行)</summary>
        private void BeginAutoPlayUI()
        {
            if (FormsUtil.InvokeRequired())
            {
                throw new InvalidOperationException("BeginAutoPlayUIはUIスレッド上で呼んでください。");
            }
            // Without an element nothing can be played, and the queues stay as they are.
            if (Global.ShogiElement == null) { return; }
            using (ReentrancyResult locked = autoPlayLock.Lock())
            {
                // When Lock returns null, the call returns without popping anything.
                if (locked == null) { return; }

                using (LazyLock())
                {
                    // 再生する自動再生を取り出す。
                    AutoPlayEx autoPlay = PopAutoPlay(Global.ShogiElement);
                    if (autoPlay == null) { return; }
                    // The count is raised as the replay starts, before it has played.
                    autoPlay.PlayedCount++;

                    // Clone して表示しているなら、ビューを変更する。
                    if (autoPlay.IsCloneBoard)
                    {
                        // Shows the replay's own board. OnAutoPlayStopped puts the tree's board
                        // back.
                        Global.NodeTree.SetViewBoard(autoPlay.Board);
                    }

                    // インターバルをリセットする。
                    if (autoPlay.IsResetInterval)
                    {
                        // Copies the current interval settings onto the replay, replacing any
                        // values it already had.
                        Settings settings = Global.Settings;
                        autoPlay.Interval = settings.SD_AutoPlayMoveInterval;
                        autoPlay.BeginningInterval = settings.SD_AutoPlayBeginningInterval;
                        autoPlay.EndingInterval = settings.SD_AutoPlayEndingInterval;
                    }

                    // Remembered so that OnAutoPlayStopped knows which replay ended and whether
                    // the view must be restored.
                    this.currentAutoPlay = autoPlay;

                    // Set before the replay starts, so PopAutoPlay returns null until
                    // OnAutoPlayStopped clears the flag.
                    IsPlaying = true;
                    FormsUtil.InvalidateCommand();
                    Global.ShogiElement.StartAutoPlay(autoPlay);
                }
            }
        }

        /// <summary>[自動再生処理] 自動再生が停止した時に呼ばれる。</summary>
        private void OnAutoPlayStopped()
        {
            using (LazyLock())
            {
                // A Stopped event with no current replay is ignored, for example a second event
                // after the first one has already cleared it.
                if (currentAutoPlay == null) { return; }

                // Clone して表示していたなら、ビューを元に戻す。
                if (currentAutoPlay.IsCloneBoard)
                {
                    var tree = Global.NodeTree;
                    tree.SetViewBoard(tree.Board);
                }

                // The next normal replay waits a full interval counted from the end of this one.
                ResetAutoPlayBaseTime();
                this.currentAutoPlay = null;

                IsPlaying = false;
            }

            FormsUtil.InvalidateCommand();
            // Runs after the lock is released and tries to start the next queued replay.
            BeginAutoPlay();
        }

        /// <summary>自動再生を停止する。</summary>
        public void StopAutoPlay()
        {
            if (Global.ShogiElement == null) { return; }
            FormsUtil.UIProcess(
                () => {
                    // Runs synchronously on the UI thread. The manager's state only changes here
                    // if the element's stop makes the replay raise Stopped.
                    Global.ShogiElement.StopAutoPlay();
                },
                false);
        }

        /// <summary>リストをクリアし、自動再生を終了する。</summary>
        /// <remarks>自動再生情報の更新時に呼ばれる。falseなら重要な自動再生は残す。</remarks>
        public void StopAndClearAutoPlay(bool isClearImportant = true)
        {
            // The lists are cleared before stopping, so a next replay started by OnAutoPlayStopped
            // finds only the important replays that were kept.
            ClearAutoPlayList(isClearImportant);
            StopAutoPlay();
            // Resets the base time, so normal replays queued after this call wait a full interval.
            ResetAutoPlayBaseTime();
        }

        /// <summary>自動再生の間隔判定に使用する時間を現時刻に設定する。</summary>
        public void ResetAutoPlayBaseTime()
        {
            using (LazyLock())
            {
                this.autoPlayBaseTime = DateTime.Now;
            }
        }

        /// <summary>[自動再生処理] 自動再生の再入可能ロック使用データ。</summary>
        private readonly ReentrancyLock autoPlayLock;

        /// <summary>[自動再生処理] 自動再生の間隔判定に使用するタイマ。</summary>
        private readonly Timer autoPlayTimer;

        /// <summary>[自動再生処理] 自動再生の間隔判定に使用する時間。</summary>
        private DateTime autoPlayBaseTime;

        /// <summary>[自動再生処理] 優先して再生する自動再生リスト。</summary>
        private readonly List<AutoPlayEx> importantAutoPlayList;

        /// <summary>[自動再生処理] MultiPV ごとの自動再生リスト。</summary>
        private readonly List<AutoPlayEx> autoPlayList;

        /// <summary>現在の自動再生用の情報。</summary>
        private AutoPlayEx currentAutoPlay;


        /// <summary>オブジェクトが破棄されたかどうか。</summary>
        private bool disposed;
    }
}
