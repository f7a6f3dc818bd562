using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
using WhaleWatcher.Command;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.Usi.Engine;
using WhaleWatcher.View;
using WhaleWatcher.View.Controls;
using WhaleWatcher.View.Dialog;
using Xunit;
using static WhaleWatcher.Tests.ProgramFixture;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// Games started from NormalGameDialog as the menu does: a human (moves made on the node tree
    /// as the board element's handler does) or fairy-stockfish on each side.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// The registered fairy-stockfish (registered here when no test has done it yet).
        /// </summary>
        internal static UsiEngineData Engine()
        {
            return OnUi(() =>
            {
                var data = Global.EngineDataList.FirstOrDefault(d => d.EngineType == UsiEngineType.Computer);
                if (data == null)
                {
                    data = EngineData;
                    data.Name = "fairy-stockfish";
                    Global.EngineDataList.Add(data);
                }
                return data;
            });
        }

        /// <summary>
        /// Opens the game dialog by the command with the players (true: the engine, false: the
        /// human) and byoyomi seconds of each side chosen, and presses OK.
        /// </summary>
        private static NormalGameDialog StartGame(ICommand command, bool blackEngine, int blackByoyomi, bool whiteEngine, int whiteByoyomi)
        {
            var engine = Engine();
            OnUi(() =>
            {
                var st = Global.Settings;
                st.GM_SelectedBlackEngineId = blackEngine ? engine.Id : UsiPlayerEngine.PlayerGuid;
                st.GM_SelectedWhiteEngineId = whiteEngine ? engine.Id : UsiPlayerEngine.PlayerGuid;
                st.GM_TimeData = new UsiTimeData { Byoyomi = TimeSpan.FromSeconds(blackByoyomi) };
                st.GM_TimeData2 = new UsiTimeData { Byoyomi = TimeSpan.FromSeconds(whiteByoyomi) };
                st.GM_UseTimeData2 = true;
            });
            var dlg = ShowModal<NormalGameDialog>(() => CommandUtil.ExecuteCommand(command));
            OnUi(() => Field<Button>(dlg, "okButton").PerformClick());
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.Game), "the game did not start");
            return dlg;
        }

        /// <summary>
        /// Waits for the human's turn (the clock running) and makes the move.
        /// </summary>
        private static void HumanMove(string sfen)
        {
            Assert.True(WaitFor(() => Commands.Mulligan.CanExecute(null) && LibGlobal.ThinkTimeManager.ActiveTurn == LibGlobal.NodeTree.Board.Turn));
            OnUi(() => Assert.NotNull(LibGlobal.NodeTree.DoMove(LibGlobal.NodeTree.Board.SfenToMove(sfen))));
        }

        [Fact]
        public void GameFromSetPositionStartsThereAndEngineAnswersUntilHumanResigns()
        {
            Reset();
            OnUi(() => LibCommands.LoadKifu(new StringReader("+7776FU\n-3334FU\n+8822UM\n")));
            OnUi(() => LibCommands.GotoLastState.Execute());

            var dlg = StartGame(Commands.OpenNormalGameDialog, false, 60, true, 1);
            // Both players can be seen and chosen in the dialog.
            Assert.All(new[] { "blackEngineControl", "whiteEngineControl" },
                name => Assert.True(Field<EngineSelectControl>(dlg, name).Height >= 40, name));
            Assert.Equal(0, OnUi(() => LibGlobal.NodeTree.NodeListCount - 1));

            HumanMove("2g2f");
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 2), "the engine did not answer");
            var move = OnUi(() => LibGlobal.NodeTree.CurrNode.Move);
            Assert.Equal(BWType.White, move.BWType);
            Assert.True(OnUi(() => Commands.Resign.CanExecute(null)));

            OnUi(() => CommandUtil.ExecuteCommand(Commands.Resign));
            Assert.Contains("先手が投了したため後手の勝ちとなりました", WaitForMessage("投了"));
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
            Assert.Equal(SpecialMoveType.Resign, OnUi(() => LibGlobal.NodeTree.CurrNode.Move.SpecialMoveType));
        }

        [Fact]
        public void GameFromCurrentMateInOnePositionEndsInCheckmate()
        {
            Reset();
            OnUi(() => LibGlobal.NodeTree.ResetBoard(Board.ParseSfen("8k/9/8P/9/9/9/9/9/4K4 b G 1")));

            StartGame(Commands.OpenNormalGameDialog_Current, true, 1, true, 1);
            var text = WaitForMessage("詰み");

            Assert.Contains("詰みのため先手の勝ちとなりました", text);
            Assert.DoesNotContain("エラー", text);
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
            var nodes = OnUi(() => LibGlobal.NodeTree.NodeList);
            Assert.Equal(3, nodes.Count);
            Assert.True(nodes[2].Board.IsCheckMated());
            Assert.Equal(SpecialMoveType.CheckMate, nodes.Last().Move.SpecialMoveType);
        }

        [Fact]
        public void ImmediateMulliganAndInterruptControlTheGame()
        {
            Reset();
            StartGame(Commands.OpenNormalGameDialog, false, 60, true, 60);
            Assert.False(OnUi(() => Commands.Immediate.CanExecute(null)));

            HumanMove("7g7f");
            Assert.True(WaitFor(() => Commands.Immediate.CanExecute(null) && LibGlobal.NodeTree.MoveCount == 1));
            OnUi(() => CommandUtil.ExecuteCommand(Commands.Immediate));
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 2, 10), "the engine did not move at once");

            Assert.True(WaitFor(() => Commands.Mulligan.CanExecute(null) && LibGlobal.ThinkTimeManager.ActiveTurn == BWType.Black));
            OnUi(() => CommandUtil.ExecuteCommand(Commands.Mulligan));
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 0));
            HumanMove("2g2f");
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 1));

            OnUi(() => CommandUtil.ExecuteCommand(Commands.Interrupt));
            Assert.Contains("中断しました", WaitForMessage("中断"));
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
        }

        [Fact]
        public void InfoWindowOpensInGameWithEngineAndShowsThePlayers()
        {
            Reset();
            OnUi(() => Global.Settings.SD_IsAutoShowGameInfo = true);
            try
            {
                StartGame(Commands.OpenNormalGameDialog, false, 60, true, 60);
                Assert.True(WaitFor(() => LibGlobal.InfoForm is InfoForm && LibGlobal.InfoForm.Visible));
                var info = (InfoForm)OnUi(() => LibGlobal.InfoForm);
                Assert.True(WaitFor(() => Field<Label>(info, "whiteInfoLabel").Text.Contains("名前: " + Engine().Name)));
                Assert.Contains("名前: あなた", OnUi(() => Field<Label>(info, "blackInfoLabel").Text));
            }
            finally
            {
                OnUi(() =>
                {
                    Global.Settings.SD_IsAutoShowGameInfo = false;
                    CommandUtil.ExecuteCommand(Commands.Interrupt);
                    LibGlobal.InfoForm?.Close();
                });
                WaitForMessage("中断");
            }
        }

        [Fact]
        public void ThinkTimeCountsWholeSecondsThenByoyomiThenTimesOut()
        {
            Start();
            var manager = new ThinkTimeManager();
            manager.InitThinkTime(
                UsiEngineType.Player, new UsiTimeData { TotalTime = TimeSpan.FromSeconds(2), Byoyomi = TimeSpan.FromSeconds(1) },
                UsiEngineType.Computer, new UsiTimeData { TotalTime = TimeSpan.FromSeconds(1) }, 0.1);
            var black = manager.BlackThinkTimeData;

            // A quick move counts as the minimum second.
            manager.StartLeaveTime(BWType.Black);
            Thread.Sleep(200);
            Assert.True(manager.StopLeaveTime());
            Assert.Equal(TimeSpan.FromSeconds(1), manager.PrevMoveThinkTime(BWType.Black));
            Assert.Equal(TimeSpan.FromSeconds(0.9), black.LeaveTotalTime);

            // The last second of total time, then the byoyomi, then the time-out call.
            var timedOut = new ManualResetEventSlim();
            var watch = Stopwatch.StartNew();
            manager.StartLeaveTime(BWType.Black, timedOut.Set);
            Assert.True(timedOut.Wait(TimeSpan.FromSeconds(5)));
            Assert.InRange(watch.Elapsed.TotalSeconds, 1.8, 4);
            Assert.True(black.IsByoyomi);
            manager.StopLeaveTime();

            // Total time without byoyomi used up: the move comes too late.
            manager.StartLeaveTime(BWType.White);
            Thread.Sleep(1200);
            Assert.False(manager.StopLeaveTime());
        }
    }
}
