/*
 * Keeps at most one installed engine and one engine that is still being created, and guards both
 * fields with LazyLock. StartCreate and StartInit connect an engine and wait asynchronously for
 * UsiOk. The callback hands the result to SetEngine, which disposes the previous engine, clears
 * the creating slot, signals waitEvent and raises EngineChanged. StartInit resets waitEvent, and
 * GetEngine and WaitEngine block on it until SetEngine sets it again. Create is a separate static
 * path that blocks the caller until the handshake finishes.
 */
using System;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.ObjectModel;

namespace WhaleWatcher.Usi
{
    #region EventArgsクラス

    /// <summary>
    /// 状態の変更に関わるイベントを表します。
    /// </summary>
    public sealed class UsiEngineStateEventArgs : System.EventArgs
    {
        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="oldState">変更前の状態</param>
        /// <param name="newState">変更後の状態</param>
        public UsiEngineStateEventArgs(UsiEngineState oldState, UsiEngineState newState)
        {
            this.OldState = oldState;
            this.NewState = newState;
        }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="error">発生した例外</param>
        public UsiEngineStateEventArgs(System.Exception error)
        {
            // A null error throws ArgumentException. On this path OldState and NewState keep their
            // default values.
            if (error == null) throw new System.ArgumentException("error");
            this.Exception = error;
        }

        /// <summary>
        /// 変更する前の状態を取得します。
        /// </summary>
        public UsiEngineState OldState { get; private set; }

        /// <summary>
        /// 変更した後の状態を取得します。
        /// </summary>
        public UsiEngineState NewState { get; private set; }

        /// <summary>
        /// エンジン作成時に発生した例外を取得します。
        /// </summary>
        public System.Exception Exception { get; private set; }
    }

    /// <summary>
    /// 思考エンジンの切り替えに関わるイベントを表します。
    /// </summary>
    public sealed class UsiEngineChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// インスタンスを生成します
        /// </summary>
        /// <param name="engine">変更した思考エンジン</param>
        /// <param name="ex">発生した例外</param>
        public UsiEngineChangedEventArgs(UsiEngine engine, System.Exception ex)
        {
            this.Engine = engine;
            this.Exception = ex;
        }

        /// <summary>
        /// 新しい思考エンジンを取得します。
        /// </summary>
        public UsiEngine Engine { get; private set; }

        /// <summary>
        /// 発生した例外を取得します。
        /// </summary>
        public System.Exception Exception { get; private set; }
    }

    #endregion

    /// <summary>
    /// 思考エンジンを保持するクラスです。
    /// </summary>
    public sealed class UsiEngineHolder : NotifyObject
    {
        #region フィールド

        /// <summary>
        /// engine is the installed, usable engine. creatingEngine is the one still connecting, and
        /// it is cleared once it is installed or discarded.
        /// </summary>
        private UsiEngine engine;
        private UsiEngine creatingEngine;

        #endregion

        #region イベントとハンドラ

        /// <summary>
        /// SetEngine raises this outside the lock, and only when callEvent is true. On failure
        /// Engine is null and Exception is set.
        /// </summary>
        public event System.EventHandler<UsiEngineChangedEventArgs> EngineChanged;

        #endregion

        /// <summary>
        /// 思考エンジンを返します。
        /// </summary>
        /// <param name="isWait">エンジンが作成中の場合、待機するかどうか</param>
        /// <returns>作成された思考エンジン</returns>
        public UsiEngine GetEngine(bool isWait)
        {
            // The wait happens before the lock is taken, so the lock is held only while the field
            // is read.
            if (isWait) WaitEngine();
            using (LazyLock())
                return this.engine;
        }

        /// <summary>
        /// 思考エンジンを設定します。
        /// </summary>
        private void SetEngine(UsiEngine engine, System.Exception ex, bool callEvent)
        {
            using (LazyLock())
            {
                if (this.engine != null)
                {
                    this.engine.Dispose();
                    this.engine = null;
                }

                this.engine = engine;
                this.creatingEngine = null;

                // The event is set even when the new engine is null. This keeps a failed creation
                // from blocking WaitEngine callers until the timeout.
                this.waitEvent.Set();
            }

            if (callEvent)
                this.EngineChanged.SafeRaiseEvent(this, new UsiEngineChangedEventArgs(engine, ex));
        }

        /// <summary>
        /// エンジンとの接続を切ります。
        /// </summary>
        public void Disconnect()
        {
            // The creating engine is cleared first, so its pending callback sees a different
            // creatingEngine and installs nothing. SetEngine then disposes the current engine and
            // raises no event.
            DisconnectCreatingEngine();
            SetEngine(null, null, false);
        }

        /// <summary>
        /// 作成中のエンジンとの接続を切ります。
        /// </summary>
        private void DisconnectCreatingEngine()
        {
            if (this.creatingEngine != null)
            {
                this.creatingEngine.Disconnect(true);
                this.creatingEngine = null;
            }
        }

        /// <summary>
        /// エンジンを作成します。
        /// </summary>
        /// <param name="engineData">エンジンデータ</param>
        /// <param name="logName">ログ名</param>
        public static UsiEngine Create(UsiEngineData engineData, string logName)
        {
            if (engineData == null)
                throw new ArgumentNullException("engineData");

            var engine = UsiEngineCreator.Create(engineData);
            engine.LogName = logName;
            engine.Connect();

            System.Exception error = null;
            // The event turns the asynchronous GoState callback into this method's blocking wait.
            var ev = new System.Threading.ManualResetEventSlim();
            engine.GoState(UsiEngineState.UsiOk, (_, e) =>
            {
                // On failure the callback disposes the engine itself. The caller then receives
                // only the AggregateException built from error.
                if (e.Exception != null)
                {
                    engine.Dispose();
                    engine = null;
                }

                error = e.Exception;
                ev.Set();
            });

            // Waits 20 s for the engine to reach UsiOk; on timeout the engine started here is
            // disposed before the exception leaves.
            if (!ev.Wait(System.TimeSpan.FromSeconds(20)))
            {
                engine.Dispose();
                throw new System.TimeoutException("思考エンジンの初期化がタイムアウトしました。");
            }

            if (error != null)
                throw new System.AggregateException(error);
            return engine;
        }

        /// <summary>
        /// エンジンを作成開始です。
        /// </summary>
        /// <param name="engineData">エンジンデータ</param>
        /// <param name="logName">ログ名</param>
        public void StartCreate(UsiEngineData engineData, string logName)
        {
            if (engineData == null)
                throw new ArgumentNullException("engineData");

            UsiEngine engine = null;
            try
            {
                engine = UsiEngineCreator.Create(engineData);
                engine.LogName = logName;
            }
            catch (System.Exception ex)
            {
                Util.ThrowIfFatal(ex);

                // A creation failure never reaches StartInit. It is reported through SetEngine
                // with callEvent true, so EngineChanged fires with a null engine and this
                // exception.
                Log.ErrorException(ex, engineData.Name + ": エンジンの作成に失敗しました。");
                SetEngine(null, ex, true);

                return;
            }

            StartInit(engine);
        }

        /// <summary>
        /// エンジンの初期化を開始します。
        /// </summary>
        public void StartInit(UsiEngine engine)
        {
            if (engine == null)
                throw new ArgumentNullException("engine");

            try
            {
                // Inside one lock the current engine is disposed, any earlier creating engine is
                // cut off, and the new one takes the creating slot.
                using (LazyLock())
                {
                    if (this.engine != null)
                    {
                        this.engine.Dispose();
                        this.engine = null;
                    }

                    DisconnectCreatingEngine();

                    this.creatingEngine = engine;
                    this.creatingEngine.Connect();
                    // The reset comes after Connect. If Connect throws, the catch path's SetEngine
                    // sets the event again, so waiters are not left blocked.
                    this.waitEvent.Reset();
                    this.creatingEngine.GoState(UsiEngineState.UsiOk, (_, e) =>
                    {
                        // An engine that a later StartInit or Disconnect replaced installs nothing.
                        if (this.creatingEngine != engine)
                            return;

                        bool callEvent = true;

                        // For any error other than ObjectDisposedException,
                        // DisconnectCreatingEngine nulls creatingEngine. SetEngine then installs
                        // null and reports the error with the event raised.
                        if (e.Exception != null)
                        {
                            if (e.Exception is System.ObjectDisposedException)
                                callEvent = false;
                            else
                                DisconnectCreatingEngine();
                        }

                        SetEngine(this.creatingEngine, e.Exception, callEvent);
                    });
                }
            }
            catch (System.Exception ex)
            {
                Util.ThrowIfFatal(ex);

                // This covers failures in Connect or GoState. The creating engine is cut off, and
                // null is installed with EngineChanged raised.
                Log.ErrorException(ex, engine.Name + ": エンジンの作成に失敗しました。");
                DisconnectCreatingEngine();
                SetEngine(null, ex, true);
            }
        }

        #region エンジン待機(WaitEngine)

        /// <summary>
        /// The event starts set, so WaitEngine returns at once when nothing is being created.
        /// </summary>
        private readonly System.Threading.ManualResetEventSlim waitEvent =
            new System.Threading.ManualResetEventSlim(true);

        /// <summary>
        /// 作成中のエンジンの完成を待機します。
        /// </summary>
        /// <returns>作成したエンジンがある場合はtrue、なければfalse</returns>
        public bool WaitEngine()
        {
            // If the event is still unset after 30 seconds, an error dialog is shown on the UI
            // thread and the method returns anyway. The result is this.engine, read outside
            // LazyLock.
            const int millisecondsTimeout = 30 * 1000;

            if (!this.waitEvent.Wait(millisecondsTimeout))
            {
                FormsUtil.UIProcess(() =>
                {
                    DialogUtil.ShowError("思考エンジンが初期化されずにデッドロックしています。");
                }, false);
            }

            return this.engine != null;
        }

        #endregion
    }
}
