/*
 * Drives whole games against the running program. Most tests reset it, set up a position or kifu
 * on the UI thread, and write the players and byoyomi into Global.Settings. They then open the
 * game dialog through a command, press OK, and poll the node tree, the toolbar buttons and the
 * answered message boxes until the expected state appears. HumanMove takes the place of a click on
 * the board: once the clock shows it is that side's turn, it does the move on LibGlobal.NodeTree.
 * Engine games share one fairy-stockfish entry, found by its executable path. The last test drives
 * a standalone ThinkTimeManager directly, with no dialog or board.
 */
using System;
using System.Diagnostics;
using System.IO;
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
            // Global.EngineDataList is read and changed only inside OnUi, like every other program
            // global in these tests.
            return OnUi(() =>
            {
                // The match is on ExeFilePath, not on Name, so an entry registered by any earlier
                // test is reused and no duplicate is added.
                var data = Global.EngineDataList.FirstOrDefault(d => d.ConnectData.ExeFilePath == EnginePath);
                if (data == null)
                {
                    // The EngineData getter builds a new UsiEngineData on each read, so this one
                    // instance is named, added and returned, and later calls find it by its path.
                    data = EngineData;
                    data.Name = "fairy-stockfish";
                    Global.EngineDataList.Add(data);
                }
                return data;
            });
        }

        /// <summary>
        /// Opens the game dialog by the command with the players (true: the engine, false: the
        /// human) and byoyomi seconds of each side chosen, lets the test choose more, and presses OK.
        /// </summary>
        private static NormalGameDialog StartGame(ICommand command, bool blackEngine, int blackByoyomi, bool whiteEngine, int whiteByoyomi,
            Action<NormalGameDialog> choose = null)
        {
            // This runs first because a side is chosen by the Id of the registered engine, which
            // must exist before the settings refer to it.
            var engine = Engine();
            OnUi(() =>
            {
                var st = Global.Settings;
                // A human side is selected by UsiPlayerEngine.PlayerGuid in place of an engine Id.
                st.GM_SelectedBlackEngineId = blackEngine ? engine.Id : UsiPlayerEngine.PlayerGuid;
                st.GM_SelectedWhiteEngineId = whiteEngine ? engine.Id : UsiPlayerEngine.PlayerGuid;
                // Each side gets its own UsiTimeData with only Byoyomi set. For example,
                // StartGame(cmd, false, 60, true, 1) gives Black 60 s and White 1 s.
                st.GM_TimeData = new UsiTimeData { Byoyomi = TimeSpan.FromSeconds(blackByoyomi) };
                st.GM_TimeData2 = new UsiTimeData { Byoyomi = TimeSpan.FromSeconds(whiteByoyomi) };
                st.GM_UseTimeData2 = true;
                // Hirate is only the default here: choose can still change the start position in
                // the dialog, as the handicap test does with KY.
                st.GM_StartBoard.BoardType = BoardType.HIRATE;
                // The engines answer close to their byoyomi; a busy machine must not lose them the game.
                st.GM_IsComputerTimeoutAsLose = false;
            });
            // ShowModal posts the command with BeginInvoke and returns once the dialog is visible.
            // A synchronous Invoke would not return while the modal dialog stays open.
            var dlg = ShowModal<NormalGameDialog>(() => CommandUtil.ExecuteCommand(command));
            OnUi(() =>
            {
                // choose runs on the UI thread just before OK, so whatever it sets on the dialog's
                // controls is what OK reads.
                choose?.Invoke(dlg);
                Field<Button>(dlg, "okButton").PerformClick();
            });
            // The game counts as started only when AppMode reaches Game. A dialog that refuses OK,
            // as in the no-time test, leaves it at None, and the test fails here.
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.Game), "the game did not start");
            return dlg;
        }

        /// <summary>
        /// Waits for the human's turn (the clock running) and makes the move.
        /// </summary>
        private static void HumanMove(string sfen)
        {
            // Both must hold: Mulligan is executable, and the side whose clock ThinkTimeManager is
            // running is the board's side to move.
            Assert.True(WaitFor(() => Commands.Mulligan.CanExecute(null) && LibGlobal.ThinkTimeManager.ActiveTurn == LibGlobal.NodeTree.Board.Turn));
            // SfenToMove reads the move against the current board. A null from DoMove means the
            // move was rejected, and that assertion failure is rethrown by OnUi on the test thread
            // as an AggregateException.
            OnUi(() => Assert.NotNull(LibGlobal.NodeTree.DoMove(LibGlobal.NodeTree.Board.SfenToMove(sfen))));
        }

        [Fact]
        public void GameFromSetHandicapPositionAlternatesMovesUntilHumanResigns()
        {
            Reset();
            // A kifu is loaded and stepped to its end so that the game starts from some other
            // position. The assertion on nodes[0] shows that the KY choice in the dialog replaces
            // it.
            OnUi(() => LibCommands.LoadKifu(new StringReader("+7776FU\n-3334FU\n+8822UM\n")));
            OnUi(() => LibCommands.GotoLastState.Execute());

            // The human plays Black with 60 s of byoyomi. The engine plays White with 1 s, and the
            // dialog's position box is set to the KY handicap.
            var dlg = StartGame(Commands.OpenNormalGameDialog, false, 60, true, 1, d => Field<ComboBox>(d, "posiComboBox").SelectedValue = BoardType.KY);
            // Both players can be seen and chosen in the dialog.
            Assert.All(new[] { "blackEngineControl", "whiteEngineControl" },
                name => Assert.True(Field<EngineSelectControl>(dlg, name).Height >= 40, name));

            // In a handicap game the engine (上手, White) moves first from the set position.
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 1), "the engine did not move first");
            // nodes[0] is the root and nodes[1] the first move, so its BWType shows that White
            // moved first.
            var nodes = OnUi(() => LibGlobal.NodeTree.NodeList);
            Assert.True(nodes[0].Board.BoardEquals(BoardTypeUtil.ToBoard(BoardType.KY)));
            Assert.Equal(BWType.White, nodes[1].Move.BWType);
            HumanMove("7g7f");
            // A MoveCount of 3 means engine, human, engine: one reply to the human's 7g7f.
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 3), "the engine did not answer");

            // The toolbar's 投了 follows the turn.
            var resign = Field<ToolStripButton>(ProgramFixture.MainForm, "resignToolStripButton");
            Assert.True(WaitFor(() => resign.Enabled), "投了 stayed disabled");
            OnUi(() => resign.PerformClick());
            // WaitForMessage joins every box text seen until one contains the part, so Contains
            // searches the whole run of messages, not only the last one.
            Assert.Contains("先手が投了したため後手の勝ちとなりました", WaitForMessage("投了"));
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
            // After the game ends, the resignation stays in the kifu as a special move on the
            // current node.
            Assert.Equal(SpecialMoveType.Resign, OnUi(() => LibGlobal.NodeTree.CurrNode.Move.SpecialMoveType));
        }

        [Fact]
        public void GameDialogRefusesNoTimeAndAnEngineThatCannotStartAndStaysOpen()
        {
            Reset();
            // This engine's executable does not exist, so starting it for White fails once the
            // time check has passed.
            var missing = UsiEngineData.CreateEngine(UsiConnectData.CreateExe("/nonexistent/engine"));
            missing.Name = "missing";
            OnUi(() => Global.EngineDataList.Add(missing));
            // Black's time is an all-default UsiTimeData, which the first OK refuses with the
            // no-time message.
            OnUi(() => Global.Settings.GM_TimeData = new UsiTimeData());
            // The finally removes the failing engine so that later tests never see it in the
            // shared list.
            try
            {
                var dlg = ShowModal<NormalGameDialog>(() => CommandUtil.ExecuteCommand(Commands.OpenNormalGameDialog));
                OnUi(() =>
                {
                    // The set-position option is chosen so that the check after the refusal can
                    // show it was kept.
                    Field<RadioButton>(dlg, "posiRadioButton").Checked = true;
                    Field<Button>(dlg, "okButton").PerformClick();
                });
                Assert.Contains("持ち時間は0に設定できません。", WaitForMessage("持ち時間"));
                // The start position chosen stays; 1 typed into 分 is taken when the focus goes to OK,
                // and 秒読み follows the spin button.
                Assert.True(OnUi(() => Global.Settings.GM_StartBoard.UseBoardType && Field<ComboBox>(dlg, "posiComboBox").Enabled));
                OnUi(() =>
                {
                    // The time control and its spin boxes are reached through the designer fields,
                    // first of the dialog and then of the control.
                    var time = Field<WhaleLibrary.View.Controls.GameTimeControl>(dlg, "blackGameTimeControl");
                    // One step up on the seconds box is what yields the 1 s byoyomi checked below.
                    Field<NumericUpDown>(time, "secondsUpDown").UpButton();
                    var minutes = Field<NumericUpDown>(time, "minutesUpDown");
                    dlg.ActiveControl = minutes;
                    minutes.Text = "1";
                    dlg.ActiveControl = Field<Button>(dlg, "okButton");
                    // White is switched to the missing engine, so this second OK passes the time
                    // check and fails at engine creation instead.
                    Field<EngineSelectControl>(dlg, "whiteEngineControl").SelectedEngineData = missing;
                    Field<Button>(dlg, "okButton").PerformClick();
                });
                Assert.Contains("後手番の思考エンジンの作成に失敗しました", WaitForMessage("失敗"));
                // Although no game started, the settings now hold 1 min total and 1 s byoyomi, the
                // values entered in the controls above.
                Assert.Equal(TimeSpan.FromMinutes(1), OnUi(() => Global.Settings.GM_TimeData.TotalTime));
                Assert.Equal(TimeSpan.FromSeconds(1), OnUi(() => Global.Settings.GM_TimeData.Byoyomi));
                // A failed start keeps the dialog open, unlike a successful OK, so the user can
                // try again.
                Assert.True(OnUi(() => dlg.Visible), "the dialog closed");

                OnUi(() => Field<Button>(dlg, "cancelButton").PerformClick());
                Assert.True(WaitFor(() => !dlg.Visible));
                // Cancel closes the dialog without starting a game, so the mode stays None.
                Assert.Equal(AppModeType.None, OnUi(() => AppMode.CurrentType));
            }
            finally
            {
                OnUi(() => Global.EngineDataList.Remove(missing));
            }
        }

        [Fact]
        public void GameFromCurrentMateInOnePositionEndsInCheckmate()
        {
            Reset();
            OnUi(() =>
            {
                // Two moves lead to a mate in one for Black; the two after them are left behind.
                LibGlobal.NodeTree.ResetBoard(Board.ParseSfen("8k/9/p7P/9/9/9/9/9/3K5 b G 1"));
                // Four moves are played and the last two undone. The current node is then the one
                // after 9c9d, with 5i4i and 1a2a still in the tree ahead of it.
                foreach (var sfen in new[] { "6i5i", "9c9d", "5i4i", "1a2a" })
                    LibGlobal.NodeTree.DoMove(LibGlobal.NodeTree.Board.SfenToMove(sfen));
                LibCommands.MoveUndo.Execute();
                LibCommands.MoveUndo.Execute();
            });

            // The game starts from the current node, with both sides played by the engine at 1 s
            // byoyomi.
            StartGame(Commands.OpenNormalGameDialog_Current, true, 1, true, 1);
            var text = WaitForMessage("詰み");

            Assert.Contains("詰みのため先手の勝ちとなりました", text);
            Assert.DoesNotContain("エラー", text);
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
            var nodes = OnUi(() => LibGlobal.NodeTree.NodeList);
            // The five nodes are the root, the two kept moves, Black's mating move and the
            // checkmate end mark.
            Assert.Equal(5, nodes.Count);
            // Assert.Single shows that the game's moves replace the two moves that lay ahead of
            // the start node, rather than sitting beside them as a variation.
            Assert.Single(nodes[2].NextNodes);
            Assert.True(nodes[3].Board.IsCheckMated());
            Assert.Equal(SpecialMoveType.CheckMate, nodes[4].Move.SpecialMoveType);
        }

        /// <summary>
        /// Each row gives a start SFEN, an optional lead-in move, a four-move cycle, the expected
        /// special move and part of the end message. Three cycles bring the position at the start
        /// of the cycle back a fourth time. In row two, Black's rook gives check in every cycle, so
        /// White wins.
        /// </summary>
        [Theory]
        [InlineData("startpos", "", "5i5h 5a5b 5h5i 5b5a", SpecialMoveType.Sennichite, "千日手のため引き分けとなりました")]
        [InlineData("8k/9/R8/9/9/9/9/9/4K4 b - 1", "9c9a", "1a1b 9a9b 1b1a 9b9a", SpecialMoveType.OuteSennichite, "王手の千日手のため後手の勝ちとなりました")]
        public void FourfoldRepetitionEndsTheGame(string sfen, string first, string cycle, SpecialMoveType end, string message)
        {
            Reset();
            OnUi(() => LibGlobal.NodeTree.ResetBoard(Board.ParseSfen(sfen)));
            // Both sides are human with 60 s byoyomi, so HumanMove plays every move.
            StartGame(Commands.OpenNormalGameDialog_Current, false, 60, false, 60);

            // Row two gives 1 + 4 × 3 = 13 moves. RemoveEmptyEntries drops the extra space that
            // row one's empty lead-in leaves.
            var moves = (first + " " + cycle + " " + cycle + " " + cycle).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var move in moves)
                HumanMove(move);
            Assert.Contains(message, WaitForMessage("千日手"));
            Assert.Equal(end, OnUi(() => LibGlobal.NodeTree.CurrNode.Move.SpecialMoveType));
        }

        [Fact]
        public void ImmediateMulliganAndInterruptControlTheGame()
        {
            Reset();
            // The human plays Black and the engine White, each with 60 s byoyomi.
            StartGame(Commands.OpenNormalGameDialog, false, 60, true, 60);
            // The toolbar's すぐ指す and 待った follow the turn.
            var immediate = Field<ToolStripButton>(ProgramFixture.MainForm, "hurryupToolStripButton");
            var mulligan = Field<ToolStripButton>(ProgramFixture.MainForm, "mulliganToolStripButton");
            // Before the human's first move the engine is not thinking, so the hurry-up button is
            // off.
            Assert.False(OnUi(() => immediate.Enabled));

            HumanMove("7g7f");
            Assert.True(WaitFor(() => immediate.Enabled && LibGlobal.NodeTree.MoveCount == 1));
            OnUi(() => immediate.PerformClick());
            // With 60 s of byoyomi for White, a reply within the 10 s wait shows that the press,
            // not the clock, made the engine move.
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 2, 10), "the engine did not move at once");

            Assert.True(WaitFor(() => mulligan.Enabled && LibGlobal.ThinkTimeManager.ActiveTurn == BWType.Black));
            // The take-back from Black's turn after two moves removes both of them, so MoveCount
            // returns to 0.
            OnUi(() => mulligan.PerformClick());
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 0));
            HumanMove("2g2f");
            Assert.True(WaitFor(() => LibGlobal.NodeTree.MoveCount == 1));

            // The interrupt ends the game with a message box and returns the mode to None.
            OnUi(() => CommandUtil.ExecuteCommand(Commands.Interrupt));
            Assert.Contains("中断しました", WaitForMessage("中断"));
            Assert.True(WaitFor(() => AppMode.CurrentType == AppModeType.None));
        }

        [Fact]
        public void InfoWindowOpensInGameWithEngineAndShowsThePlayers()
        {
            Reset();
            // The finally turns this back off and saves, so later tests start with the window
            // closed.
            OnUi(() => Global.Settings.SD_IsAutoShowGameInfo = true);
            try
            {
                StartGame(Commands.OpenNormalGameDialog, false, 60, true, 60);
                Assert.True(WaitFor(() => LibGlobal.InfoForm is InfoForm && LibGlobal.InfoForm.Visible));
                var info = (InfoForm)OnUi(() => LibGlobal.InfoForm);
                // This is polled because White's label must come to carry the Name given in
                // Engine(). The human side shows a fixed name.
                Assert.True(WaitFor(() => Field<Label>(info, "whiteInfoLabel").Text.Contains("名前: " + Engine().Name)));
                Assert.Contains("名前: あなた", OnUi(() => Field<Label>(info, "blackInfoLabel").Text));
            }
            finally
            {
                OnUi(() =>
                {
                    Global.Settings.SD_IsAutoShowGameInfo = false;
                    Global.Settings.Save();
                    CommandUtil.ExecuteCommand(Commands.Interrupt);
                    LibGlobal.InfoForm?.Close();
                });
                // The interrupt's box is waited for here so that it cannot turn up among a later
                // test's messages.
                WaitForMessage("中断");
            }
        }

        [Fact]
        public void ThinkTimeCountsWholeSecondsThenByoyomiThenTimesOut()
        {
            // Only the running program is needed; no game or board is set up.
            Start();
            var manager = new ThinkTimeManager();
            // Black has 2 s total and 1 s byoyomi; White has 1 s total and no byoyomi.
            manager.InitThinkTime(
                UsiEngineType.Player, new UsiTimeData { TotalTime = TimeSpan.FromSeconds(2), Byoyomi = TimeSpan.FromSeconds(1) },
                UsiEngineType.Computer, new UsiTimeData { TotalTime = TimeSpan.FromSeconds(1) }, 0.1);
            var black = manager.BlackThinkTimeData;

            // A quick move counts as the minimum second.
            manager.StartLeaveTime(BWType.Black);
            Thread.Sleep(200);
            Assert.True(manager.StopLeaveTime());
            Assert.Equal(TimeSpan.FromSeconds(1), manager.PrevMoveThinkTime(BWType.Black));
            // The numbers asserted: after 0.2 s of sleep, the move's time is reported as 1 s, and
            // 0.9 s of Black's 2 s remain.
            Assert.Equal(TimeSpan.FromSeconds(0.9), black.LeaveTotalTime);

            // The last second of total time, then the byoyomi, then the time-out call.
            var timedOut = new ManualResetEventSlim();
            var watch = Stopwatch.StartNew();
            // The callback passed here is the time-out hook. Set lets the test thread wait on it.
            manager.StartLeaveTime(BWType.Black, timedOut.Set);
            Assert.True(timedOut.Wait(TimeSpan.FromSeconds(5)));
            // With 0.9 s left plus 1 s of byoyomi, the call comes at about 1.9 s. The range 1.8 to
            // 4 allows for timer lag.
            Assert.InRange(watch.Elapsed.TotalSeconds, 1.8, 4);
            Assert.True(black.IsByoyomi);
            manager.StopLeaveTime();

            // Total time without byoyomi used up: the move comes too late.
            manager.StartLeaveTime(BWType.White);
            Thread.Sleep(1200);
            // With 1 s total and no byoyomi, 1.2 s is too long, so StopLeaveTime returns false
            // where the quick move returned true.
            Assert.False(manager.StopLeaveTime());
        }
    }
}
