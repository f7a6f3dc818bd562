/*
 * Runs a real USI engine process through UsiComputerEngine. Each test connects, steps the engine
 * through its states with GoState and PrepareGame, then asks it to think, and Wait turns the
 * callback-style calls into blocking waits. One test checks that the best move after one Black
 * move is a legal White move. Another checks that an unanswered state change ends in a
 * TimeoutException, and that the engine thinks again after Disconnect and Connect. The last checks
 * that a program path with no file behind it fails at creation.
 */
using System;
using System.Threading;
using Ragnarok.Shogi;
using WhaleWatcher.Usi;
using WhaleWatcher.Usi.Engine;
using Xunit;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// A USI session with Debian's fairy-stockfish through the program's engine classes.
    /// </summary>
    public class UsiEngineTests
    {
        /// <summary>
        /// Hands start a callback that stores the event args and then signals done. It blocks for
        /// at most 30 seconds and fails the test if the callback never ran. result is read only
        /// after done has been set, so a callback on another thread is seen.
        /// </summary>
        private static T Wait<T>(Action<EventHandler<T>> start) where T : EventArgs
        {
            T result = null;
            var done = new ManualResetEventSlim();
            start((_, e) => { result = e; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the engine did not answer");
            return result;
        }

        [Fact]
        public void ComputerEngineGivesLegalBestMove()
        {
            using (var engine = new UsiComputerEngine(ProgramFixture.EngineData) { LogName = "test" })
            {
                engine.Connect();
                // The usi handshake has to end without an exception before the engine's name and
                // its MultiPV support are checked.
                Assert.Null(Wait<UsiEngineStateEventArgs>(cb => engine.GoState(UsiEngineState.UsiOk, cb)).Exception);
                Assert.Contains("Stockfish", engine.Name);
                Assert.True(engine.HasMultiPV);
                Assert.Null(Wait<UsiEngineStateEventArgs>(engine.PrepareGame).Exception);

                var board = new Board();
                // After Black's 7g7f it is White to move, so the answer must be a White move that
                // is legal on this same board.
                board.DoMove(board.SfenToMove("7g7f"));
                // With both total times zero, the engine has only the one-second byoyomi to think
                // in.
                var data = new UsiStartThinkData
                {
                    Board = board,
                    BlackTotalTime = TimeSpan.Zero,
                    WhiteTotalTime = TimeSpan.Zero,
                    Byoyomi = TimeSpan.FromSeconds(1),
                };
                var result = Wait<UsiThinkEventArgs>(cb => engine.StartThink(data, cb));

                Assert.Null(result.Exception);
                Assert.Equal(BWType.White, result.Move.BWType);
                Assert.True(board.CanMove(result.Move));
            }
        }

        [Fact]
        public void UnansweredStateChangeTimesOutAndReconnectedEngineThinksAgain()
        {
            // A one-second StateChangeTimeout ends the unanswered isready below well inside Wait's
            // 30-second limit.
            using (var engine = new UsiComputerEngine(ProgramFixture.EngineData) { LogName = "test", StateChangeTimeout = TimeSpan.FromSeconds(1) })
            {
                engine.Connect();
                Assert.Null(Wait<UsiEngineStateEventArgs>(cb => engine.GoState(UsiEngineState.UsiOk, cb)).Exception);
                Assert.Null(Wait<UsiEngineStateEventArgs>(cb => engine.GoState(UsiEngineState.ReadyOk, cb)).Exception);
                // isready again from ReadyOk: the engine's readyok is not taken there, so the timeout ends the wait.
                Assert.IsType<TimeoutException>(Wait<UsiEngineStateEventArgs>(cb => engine.GoState(UsiEngineState.ReadyOk, cb)).Exception);

                // Disconnected while such a wait is pending, then connected again: the engine starts and thinks anew.
                Assert.IsType<ObjectDisposedException>(Wait<UsiEngineStateEventArgs>(cb =>
                {
                    // GoState starts a wait and Disconnect follows at once, so the pending wait
                    // ends by disposal and reports ObjectDisposedException, not a timeout.
                    engine.GoState(UsiEngineState.ReadyOk, cb);
                    engine.Disconnect();
                }).Exception);
                engine.Connect();
                Assert.Null(Wait<UsiEngineStateEventArgs>(cb => engine.GoState(UsiEngineState.UsiOk, cb)).Exception);
                Assert.Null(Wait<UsiEngineStateEventArgs>(engine.PrepareGame).Exception);
                // StartThinkInfinite takes no callback, so the move arrives through StopThink's
                // callback. On the starting position that move is Black's.
                var result = Wait<UsiThinkEventArgs>(cb => { engine.StartThinkInfinite(new Board()); engine.StopThink(cb); });
                Assert.Equal(BWType.Black, result.Move.BWType);
            }
        }

        [Fact]
        public void MissingEngineProgramFailsToConnect()
        {
            ProgramFixture.Start();
            var data = UsiEngineData.CreateEngine(UsiConnectData.CreateExe("/nonexistent/engine"));
            // Any exception type passes here; the test only requires that creating a holder for
            // the missing program fails.
            Assert.ThrowsAny<Exception>(() => UsiEngineHolder.Create(data, "missing"));
        }
    }
}
