/*
 * Base class for a USI engine that walks a state machine (Initial, Connected, UsiOk, ReadyOk,
 * InTheGame, and back to UsiOk when a game ends) and runs at most one think at a time. GoState and
 * StartThink check the state under a lock, store a callback, arm a one-shot timeout timer (a think
 * only when it has a time limit) and then call an abstract hook outside the lock. The derived
 * class reports completion through EndGoState or EndThink. A stored callback is taken with
 * Interlocked.Exchange, so completion, timeout and disconnect race for it and only the first
 * delivers a result. Disconnect clears every pending wait and returns the engine to Initial.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Utility;

namespace WhaleWatcher.Usi
{
    public abstract class UsiEngine : NotifyObject, IDisposable
    {
        /// <summary>
        /// Timeout for the pending GoState; it is replaced on each GoState and disposed when the
        /// change ends, times out or the engine disconnects.
        /// </summary>
        private Timer stateChangeTimer = null;
        private EventHandler<UsiEngineStateEventArgs> stateChangeCallback = null;
        /// <summary>
        /// True between GoState and EndGoState or the timeout; GoState refuses a second change
        /// while it is set.
        /// </summary>
        private volatile bool isStateChanging = false;
        private Timer thinkTimer = null;
        private EventHandler<UsiThinkEventArgs> thinkCallback = null;
        /// <summary>
        /// True from StartThink until EndThink, the think timer or disconnect; StopThink, PonderHit
        /// and MoveImmediate act on a think only while it is set.
        /// </summary>
        private volatile bool isThinking = false;
        /// <summary>
        /// Set while OnDisconnect runs, so a Disconnect call made from a callback fired there
        /// returns at once instead of re-entering.
        /// </summary>
        private volatile bool disconnecting = false;
        private bool disposed = false;

        protected abstract void OnGoState(UsiEngineState state);
        protected abstract void OnStartThink(UsiStartThinkData data);
        protected abstract void OnPonderHit();
        protected abstract void OnMoveImmediate();
        protected abstract void OnGameOver(GameResult result);

        /// <summary>
        /// Starts in Initial with an empty option list and a 10-second state change timeout;
        /// Connect must be called before GoState can reach any state.
        /// </summary>
        public UsiEngine(Guid id, UsiEngineType type)
        {
            this.OptionList = new List<UsiOption>();

            this.Id = id;
            this.EngineType = type;
            this.State = UsiEngineState.Initial;
            this.StateChangeTimeout = TimeSpan.FromSeconds(10);
            this.Score = new Score();
            this.CurrBoard = new Board();
        }

        /// <summary>
        /// Margin added to a think's time limit: with 60 s total time and 10 s byoyomi, the think
        /// timer fires 70.1 s after StartThink.
        /// </summary>
        public static readonly TimeSpan ThinkTimeoutDelay = TimeSpan.FromSeconds(0.1);

        ~UsiEngine()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose on a connected engine disconnects; from the finalizer,
        /// disposing is false and just the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed) {
                this.disposed = true;
                if (disposing && this.State != UsiEngineState.Initial) {
                    this.Disconnect();
                }
            }
        }

        /// <summary>
        /// Stopping the timer before disposing it prevents further ticks, but a tick already
        /// running can still arrive, so each timer callback checks its flag first. The ref is set
        /// to null, so passing the same field again does nothing.
        /// </summary>
        private void DisposeTimer(ref Timer timer)
        {
            using (this.LazyLock()) {
                if (timer != null) {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// Allowed only from Initial, so a second call throws; OnConnect runs while the lock is
        /// held and before the log line.
        /// </summary>
        public void Connect()
        {
            using (this.LazyLock()) {
                if (this.State != UsiEngineState.Initial)
                    throw new InvalidOperationException("接続中のエンジンにConnectが呼び出されました。");

                this.State = UsiEngineState.Connected;
                this.OnConnect();
            }
            Log.Info("思考エンジン'{0}'の作成を開始します。", this.Name);
        }

        protected virtual void OnConnect()
        {
        }

        public event EventHandler Disconnected;

        private void NotifyDisconnected()
        {
            this.Disconnected.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns at once when the engine is already disconnected (Initial) or when called from
        /// inside an ongoing disconnect.
        /// </summary>
        public void Disconnect(bool clearCallback = false)
        {
            if (this.disconnecting)
                return;

            using (this.LazyLock()) {
                if (this.State == UsiEngineState.Initial)
                    return;

                using (new ActionOnDispose(() => this.disconnecting = false)) {
                    this.disconnecting = true;
                    this.OnDisconnect(clearCallback);
                }
            }
            Log.Info("思考エンジン'{0}'を切断しました。", this.Name);
        }

        /// <summary>
        /// With clearCallback false, a pending GoState or think callback first receives an
        /// ObjectDisposedException; with true, the callbacks are dropped unheard. Overrides should
        /// call this base method, since it disposes both timers, resets State to Initial and raises
        /// Disconnected after the lock is left.
        /// </summary>
        protected virtual void OnDisconnect(bool clearCallback)
        {
            if (!clearCallback) {
                this.FireStateChangeCallback(new UsiEngineStateEventArgs(new ObjectDisposedException("Engine")));
                this.FireThinkCallback(new UsiThinkEventArgs(new ObjectDisposedException("Engine")));
            }

            using (this.LazyLock()) {
                Interlocked.Exchange(ref this.stateChangeCallback, null);
                Interlocked.Exchange(ref this.thinkCallback, null);

                this.DisposeTimer(ref this.stateChangeTimer);
                this.DisposeTimer(ref this.thinkTimer);

                // A wait left pending is over, so a reconnected engine can change state and think again.
                this.isStateChanging = false;
                this.isThinking = false;
                this.State = UsiEngineState.Initial;
            }
            this.NotifyDisconnected();
        }

        public event EventHandler<UsiThinkReportChangedEventArgs> ThinkReportChanged;

        private void NotifyThinkReportChanged(UsiThinkReportChangedEventArgs e)
        {
            this.ThinkReportChanged.SafeRaiseEvent(this, e);
        }

        public Guid Id { get; private set; }
        public UsiEngineType EngineType { get; private set; }
        public bool IsNull { get { return this.EngineType == UsiEngineType.Null; } }
        public bool IsPlayer { get { return this.EngineType == UsiEngineType.Player; } }
        public bool IsComputer { get { return this.EngineType == UsiEngineType.Computer; } }
        public bool IsDisposed { get { return this.disposed; } }
        public UsiEngineState State { get { return this.GetValue<UsiEngineState>("State"); } private set { this.SetValue("State", value); } }
        public Board CurrBoard { get { return this.GetValue<Board>("Board"); } private set { this.SetValue("Board", value); } }
        public BWType MyTurn { get { return this.GetValue<BWType>("MyTurn"); } set { this.SetValue("MyTurn", value); } }
        public string LogName { get { return this.GetValue<string>("LogName"); } set { this.SetValue("LogName", value); } }
        /// <summary>
        /// Falls back to OriginalName when no name is set or the name is empty, and is marked as
        /// depending on OriginalName for that reason.
        /// </summary>
        [DependOnProperty("OriginalName")] public string Name { get { var s = this.GetValue<string>("Name"); return !String.IsNullOrEmpty(s) ? s : this.OriginalName; } set { this.SetValue("Name", value); } }
        public string OriginalName { get { return this.GetValue<string>("OriginalName"); } set { this.SetValue("OriginalName", value); } }
        public string Author { get { return this.GetValue<string>("Author"); } set { this.SetValue("Author", value); } }
        public TimeSpan StateChangeTimeout { get { return this.GetValue<TimeSpan>("StateChangeTimeout"); } set { this.SetValue("StateChangeTimeout", value); } }
        /// <summary>
        /// Whole seconds, rounded down: a timeout of 10.7 s reads as 10, and setting 5 gives
        /// exactly 5 s.
        /// </summary>
        [DependOnProperty("StateChangeTimeout")] public int StateChangeTimeoutSeconds { get { return (int)Math.Floor(this.StateChangeTimeout.TotalSeconds); } set { this.StateChangeTimeout = TimeSpan.FromSeconds(value); } }
        public BoardMove CurrMove { get { return this.GetValue<BoardMove>("CurrMove"); } protected set { this.SetValue("CurrMove", value); } }
        public BoardMove PonderingMove { get { return this.GetValue<BoardMove>("PonderingMove"); } private set { this.SetValue("PonderingMove", value); } }
        public double HashPercentage { get { return this.GetValue<double>("HashPercentage"); } protected set { this.SetValue("HashPercentage", value); } }
        public long Nps { get { return this.GetValue<long>("Nps"); } protected set { this.SetValue("Nps", value); } }
        public long Nodes { get { return this.GetValue<long>("Nodes"); } protected set { this.SetValue("Nodes", value); } }
        public Score Score { get { return this.GetValue<Score>("Score"); } protected set { this.SetValue("Score", value); } }
        public string Depth { get { return this.GetValue<string>("Depth"); } protected set { this.SetValue("Depth", value); } }
        public string SelDepth { get { return this.GetValue<string>("SelDepth"); } protected set { this.SetValue("SelDepth", value); } }
        public List<UsiOption> OptionList { get { return this.GetValue<List<UsiOption>>("OptionList"); } private set { this.SetValue("OptionList", value); } }

        /// <summary>
        /// Null unless EngineType is Computer; otherwise the first option whose name and type both
        /// match USI_Ponder.
        /// </summary>
        public UsiOption PonderOption
        {
            get {
                if (!this.IsComputer)
                    return null;
                return this.OptionList.FirstOrDefault(c => c.Name == UsiOption.USI_Ponder.Name && c.OptionType == UsiOption.USI_Ponder.OptionType);
            }
        }

        /// <summary>
        /// Reads the option's DefaultBool, and is false when the engine has no such option.
        /// </summary>
        public bool UsePonder
        {
            get {
                var option = this.PonderOption;
                if (option == null)
                    return false;
                return option.DefaultBool;
            }
        }

        /// <summary>
        /// Resets the per-think statistics for a new think and records the predicted move, which
        /// PonderHit later requires to be non-null.
        /// </summary>
        private void InitProperties(Board board, BoardMove ponder = null)
        {
            this.PonderingMove = ponder;
            this.CurrBoard = board;
            this.CurrMove = null;
            this.Depth = "0";
            this.SelDepth = "0";
            this.Nodes = 0;
            this.Score = new Score();
            this.ClearThinkReportList();
        }

        /// <summary>
        /// Raises ThinkReportChanged with a null report, where AddThinkReport passes a real one.
        /// </summary>
        protected void ClearThinkReportList()
        {
            this.NotifyThinkReportChanged(new UsiThinkReportChangedEventArgs(null));
        }

        protected void AddThinkReport(UsiThinkReport report)
        {
            this.NotifyThinkReportChanged(new UsiThinkReportChangedEventArgs(report));
        }

        /// <summary>
        /// The timer captures the state before the change and the target. Its period of -1 ms makes
        /// it fire once, after StateChangeTimeout. OnGoState is called after the lock is released,
        /// and the derived class may complete the change synchronously from inside it.
        /// </summary>
        public void GoState(UsiEngineState state, EventHandler<UsiEngineStateEventArgs> callback)
        {
            lock (this.SyncRoot) {
                if (this.isStateChanging)
                    throw new UsiEngineException("状態変更中にGoStateを呼ぶことはできません。");

                this.CheckGoState(state);

                this.DisposeTimer(ref this.stateChangeTimer);
                this.isStateChanging = true;
                this.stateChangeCallback = callback;
                var oldState = this.State;
                this.stateChangeTimer = new Timer(_ => this.StateChangeTimerCallback(oldState, state), null, this.StateChangeTimeout, TimeSpan.FromMilliseconds(-1));
            }
            this.OnGoState(state);
        }

        /// <summary>
        /// Allowed moves: UsiOk only from Connected; ReadyOk from UsiOk, ReadyOk or InTheGame;
        /// InTheGame only from ReadyOk. Initial, Connected and any other value always throw.
        /// </summary>
        private void CheckGoState(UsiEngineState state)
        {
            switch (state) {
            case UsiEngineState.Initial:
            case UsiEngineState.Connected:
                throw new UsiException("InitialやConnected状態には遷移できません。");
            case UsiEngineState.UsiOk:
                if (this.State != UsiEngineState.Connected)
                    throw new UsiException("Connectedからしかusiは送れません。");
                break;
            case UsiEngineState.ReadyOk:
                if (this.State != UsiEngineState.UsiOk && this.State != UsiEngineState.ReadyOk && this.State != UsiEngineState.InTheGame)
                    throw new UsiException("isreadyを送れません。");
                break;
            case UsiEngineState.InTheGame:
                if (this.State != UsiEngineState.ReadyOk)
                    throw new UsiException("readyok状態でないとusinewgameは送れません。");
                break;
            default:
                throw new UsiException(state + ": この状態には遷移できません。");
            }
        }

        /// <summary>
        /// Exchanging with null hands the callback to at most one of EndGoState, the timeout and
        /// disconnect.
        /// </summary>
        private void FireStateChangeCallback(UsiEngineStateEventArgs e)
        {
            var callback = Interlocked.Exchange(ref this.stateChangeCallback, null);
            if (callback != null) {
                callback.SafeRaiseEvent(this, e);
            }
        }

        /// <summary>
        /// The derived class passes the state actually reached, which becomes State even if it
        /// differs from the target given to GoState. The flag is cleared before the callback fires,
        /// so the callback may call GoState again, as PrepareGame does.
        /// </summary>
        protected void EndGoState(UsiEngineState newState)
        {
            var oldState = this.State;
            using (this.LazyLock()) {
                if (!this.isStateChanging)
                    throw new UsiEngineException("EndGoStateが呼ばれましたが、状態変更中ではありません。");

                this.DisposeTimer(ref this.stateChangeTimer);
                this.State = newState;
                this.isStateChanging = false;

                Log.Info("思考エンジン'{0}'の状態が'{1}'に移行しました。", this.Name, newState);
            }
            this.FireStateChangeCallback(new UsiEngineStateEventArgs(oldState, newState));
        }

        /// <summary>
        /// Receives the old and target states captured in GoState; on a real timeout, State is left
        /// as it was and the callback gets a TimeoutException.
        /// </summary>
        private void StateChangeTimerCallback(UsiEngineState oldState, UsiEngineState state)
        {
            using (this.LazyLock()) {
                if (!this.isStateChanging)
                    return;
                // If the change reached its target state (a late tick of its timer), the timeout
                // is ignored; a change to the state the engine was already in still times out.
                if (this.State == state && oldState != state)
                    return;

                this.DisposeTimer(ref this.stateChangeTimer);
                this.isStateChanging = false;

                Log.Error("エンジン'{0}'の状態遷移がタイムアウトしました。", this.Name);
            }
            this.FireStateChangeCallback(new UsiEngineStateEventArgs(new TimeoutException()));
        }

        /// <summary>
        /// Sends the engine through ReadyOk and then InTheGame. A failure in the first step goes
        /// straight to callback and skips the second; otherwise callback gets the second step's
        /// result.
        /// </summary>
        public void PrepareGame(EventHandler<UsiEngineStateEventArgs> callback)
        {
            this.GoState(UsiEngineState.ReadyOk, (_, e1) => {
                if (e1.Exception != null) {
                    callback.SafeRaiseEvent(this, e1);
                    return;
                }
                this.GoState(UsiEngineState.InTheGame, (__, e2) => {
                    callback.SafeRaiseEvent(this, e2);
                });
            });
        }

        /// <summary>
        /// Requires InTheGame and no think running. A limit is set only when HasTimeout is true;
        /// the timer then ends the think with a TimeoutException after MyTotalTime plus Byoyomi
        /// plus ThinkTimeoutDelay.
        /// </summary>
        public void StartThink(UsiStartThinkData data, EventHandler<UsiThinkEventArgs> callback)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (!data.Validate())
                throw new ArgumentException("data");

            using (this.LazyLock()) {
                if (this.isThinking)
                    throw new UsiEngineException("思考中にStartThinkが呼ばれました。");
                if (this.State != UsiEngineState.InTheGame)
                    throw new UsiEngineException("思考が開始できる状態ではありません。");

                this.DisposeTimer(ref this.thinkTimer);
                this.InitProperties(data.Board, data.Ponder);
                this.isThinking = true;
                this.thinkCallback = callback;

                if (data.HasTimeout)
                    this.thinkTimer = new Timer(_ => this.ThinkTimerCallback(), null, data.MyTotalTime + data.Byoyomi + ThinkTimeoutDelay, TimeSpan.FromMilliseconds(-1));
            }
            Log.Info("{0}> think started", this.LogName);
            this.OnStartThink(data);
        }

        /// <summary>
        /// Infinite times and HasTimeout false mean no think timer is armed, so the think runs
        /// until it is stopped.
        /// </summary>
        public void StartThinkInfinite(Board board, EventHandler<UsiThinkEventArgs> callback = null)
        {
            if (board == null)
                throw new ArgumentNullException("board");
            if (!board.Validate())
                throw new ArgumentException("board");

            var usiData = new UsiStartThinkData {
                Board = board,
                BlackTotalTime = TimeSpan.MaxValue,
                WhiteTotalTime = TimeSpan.MaxValue,
                Byoyomi = TimeSpan.Zero,
                HasTimeout = false,
            };

            this.StartThink(usiData, callback);
        }

        /// <summary>
        /// Works on a clone, so the caller's board is untouched. The engine thinks on the position
        /// after the predicted move, and that move is kept as PonderingMove so PonderHit can later
        /// accept it. A move the board rejects throws before any state changes.
        /// </summary>
        public void StartPonder(Board board, BoardMove ponder, EventHandler<UsiThinkEventArgs> callback)
        {
            if (board == null)
                throw new ArgumentNullException("board");
            if (!board.Validate())
                throw new ArgumentException("board");
            if (ponder == null)
                throw new ArgumentNullException("ponder");
            if (!ponder.Validate())
                throw new ArgumentException("ponder");

            var pre = board.Clone();
            if (!pre.DoMove(ponder, MoveFlags.All))
                throw new UsiEngineException(string.Format("'{0}': 先読み手を着手することができません。", ponder));

            var usiData = new UsiStartThinkData {
                Board = pre,
                BlackTotalTime = TimeSpan.MaxValue,
                WhiteTotalTime = TimeSpan.MaxValue,
                Byoyomi = TimeSpan.Zero,
                HasTimeout = false,
                Ponder = ponder,
            };

            this.StartThink(usiData, callback);
        }

        /// <summary>
        /// Ponders on the think data's board; the result reaches the callback given to PonderHit
        /// or StopThink.
        /// </summary>
        public void StartPonder(UsiStartThinkData data, BoardMove ponder)
        {
            // Only data.Board is read; the times in data play no part.
            this.StartPonder(data.Board, ponder, null);
        }

        /// <summary>
        /// Used by disconnect; it does not clear isThinking, which OnDisconnect resets itself.
        /// </summary>
        private void FireThinkCallback(UsiThinkEventArgs e)
        {
            EventHandler<UsiThinkEventArgs> callback;
            using (this.LazyLock()) {
                callback = Interlocked.Exchange(ref this.thinkCallback, null);
            }
            callback.SafeRaiseEvent(this, e);
        }

        /// <summary>
        /// Called by the derived class with the final result. It throws if no think is running, so
        /// a result cannot be reported twice. The callback, possibly combined with ones from
        /// StopThink or PonderHit, runs after the lock is left.
        /// </summary>
        protected void EndThink(UsiThinkEventArgs e)
        {
            EventHandler<UsiThinkEventArgs> callback;
            using (this.LazyLock()) {
                if (!this.isThinking)
                    throw new UsiEngineException("EndThinkが呼ばれましたが、指し手の思考中ではありません。");

                this.DisposeTimer(ref this.thinkTimer);
                this.PonderingMove = null;
                this.isThinking = false;
                callback = Interlocked.Exchange(ref this.thinkCallback, null);
            }

            Log.Info("{0}> think ended", this.LogName);
            callback.SafeRaiseEvent(this, e);
        }

        /// <summary>
        /// Ends the think only on this side, since no derived hook is called. If EndThink or
        /// disconnect came first, the flag is already false and the tick is ignored.
        /// </summary>
        private void ThinkTimerCallback()
        {
            EventHandler<UsiThinkEventArgs> callback;
            using (this.LazyLock()) {
                if (!this.isThinking)
                    return;

                this.PonderingMove = null;
                this.isThinking = false;
                callback = Interlocked.Exchange(ref this.thinkCallback, null);
            }
            callback.SafeRaiseEvent(this, new UsiThinkEventArgs(new TimeoutException()));
        }

        /// <summary>
        /// While a think runs, callback is added to the stored one, so it fires together with
        /// StartThink's callback once the derived class answers OnMoveImmediate. Otherwise it is
        /// raised at once with the same arguments UsiNullEngine uses for a stop.
        /// </summary>
        public void StopThink(EventHandler<UsiThinkEventArgs> callback)
        {
            if (this.IsDisposed)
                throw new ObjectDisposedException("UsiEngine");

            bool thinking = false;
            using (this.LazyLock()) {
                if (this.isThinking) {
                    this.thinkCallback += callback;
                    thinking = true;
                }
            }

            if (thinking)
                this.OnMoveImmediate();
            else
                callback.SafeRaiseEvent(this, new UsiThinkEventArgs(true));
        }

        /// <summary>
        /// Requires a think started with a predicted move (StartPonder); callback joins the stored
        /// one, and the derived class is told through OnPonderHit.
        /// </summary>
        public void PonderHit(EventHandler<UsiThinkEventArgs> callback)
        {
            if (this.IsDisposed)
                throw new ObjectDisposedException("UsiEngine");

            using (this.LazyLock()) {
                if (!this.isThinking)
                    throw new UsiEngineException("PonderHitが呼ばれましたが、指し手の思考中ではありません。");
                if (this.PonderingMove == null)
                    throw new UsiEngineException("PonderHitが呼ばれましたが、手の先読み中ではありません。");
                this.thinkCallback += callback;
            }

            this.OnPonderHit();
        }

        /// <summary>
        /// With throwIfError false, a call made when no think runs simply returns.
        /// </summary>
        public void MoveImmediate(bool throwIfError = true)
        {
            using (this.LazyLock()) {
                if (!this.isThinking) {
                    if (throwIfError)
                        throw new UsiEngineException("指し手の思考中ではありません。");
                    else
                        return;
                }
            }
            this.OnMoveImmediate();
        }

        /// <summary>
        /// GameResult.None is rejected. OnGameOver runs under the lock, and State then drops to
        /// UsiOk, so the next game needs PrepareGame, which may start from UsiOk.
        /// </summary>
        public void GameOver(GameResult result)
        {
            if (result == GameResult.None)
                throw new ArgumentException("result");

            using (this.LazyLock()) {
                if (this.State != UsiEngineState.InTheGame)
                    throw new UsiEngineException("対局中ではありません。");

                this.OnGameOver(result);

                this.State = UsiEngineState.UsiOk;
            }
        }
    }
}
