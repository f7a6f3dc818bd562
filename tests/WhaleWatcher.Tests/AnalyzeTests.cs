/*
 * Runs the program's analyze mode end to end through its windows, with real USI engines. Each test
 * resets or starts the shared ProgramFixture, does UI work inside ProgramFixture.OnUi, and polls
 * with ProgramFixture.WaitFor because engine reports arrive asynchronously. The listed lines are
 * read from the analyze window's private grid through Items(). Together the tests cover listing
 * lines as the board changes, the think limit, a none engine slot, the setup dialog refusing an
 * empty first slot, the auto-play line picker, and move arrows with auto-play replay.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
using WhaleWatcher.Command;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.View;
using Xunit;

namespace WhaleWatcher.Tests
{
    public class AnalyzeTests
    {
        /// <summary>The lines the analyze window lists.</summary>
        public static AnalyzeItem[] Items()
        {
            var form = Application.OpenForms.OfType<AnalyzeForm>().SingleOrDefault();
            // Gives an empty array, not null, when the window is not open or its grid holds no
            // AnalyzeItem array, so a WaitFor predicate can call Items().Length before the window
            // opens or after it closes.
            return (form == null ? null : ProgramFixture.Field<DataGridView>(form, "thinkReportGrid").DataSource as AnalyzeItem[]) ?? new AnalyzeItem[0];
        }

        /// <summary>Analyzes the initial position with one engine, waits for its lines, then sets the think limit.</summary>
        private static void StartAnalyze(int multiPV)
        {
            ProgramFixture.Reset();
            var engine = UsiEngineHolder.Create(ProgramFixture.EngineData, "analyze");
            ProgramFixture.OnUi(() =>
            {
                // The MultiPV count is written in the same UI call, ahead of GotoAnalyzeMode.
                Global.Settings.AS_AnalyzeMultiPVCount = multiPV;
                AppAnalyzeMode.GotoAnalyzeMode(new[] { engine });
            });
            // Black moves first from the initial position, so once there are exactly multiPV lines
            // and each starts with a Black move, the engine is reporting on the start position.
            Assert.True(ProgramFixture.WaitFor(() => Items().Length == multiPV && Items().All(i => i.CurrMove.BWType == BWType.Black)));

            // Depth 6, through the window's combo box and number box.
            ProgramFixture.OnUi(() =>
            {
                var form = Application.OpenForms.OfType<AnalyzeForm>().Single();
                ProgramFixture.Field<ComboBox>(form, "limitsComboBox").SelectedValue = ThinkLimitType.Depth;
                // The limit is set only after the first lines appear; the first test relies on it
                // to stop the search after the board changes.
                ProgramFixture.Field<NumericUpDown>(form, "limitsNumericUpDown").Value = 6;
            });
        }

        [Fact]
        public void AnalyzeWindowListsLinesForTheBoardAsItChangesAndClosingEndsTheMode()
        {
            StartAnalyze(2);
            var first = ProgramFixture.OnUi(() => Items()[0]);
            Assert.NotEmpty(first.DepthText);
            Assert.NotEmpty(first.NodesText);
            Assert.NotEmpty(first.NpsText);
            Assert.NotEmpty(first.ScoreText);
            // The candidate column (double-click plays it) shows each line's first move.
            Assert.All(ProgramFixture.OnUi(() => Items()), i => Assert.Equal(i.PVSeq[0], i.CurrMove));

            // A move played on the board with two clicks reaches the engine.
            ProgramFixture.OnUi(() =>
            {
                var element = ProgramFixture.MainForm.ShogiElement;
                element.OnMouseDown(element.SquareToPoint(new Square(7, 7)), MouseButtons.Left);
                // The first click picks up the piece on file 7, rank 7 and the second puts it on
                // rank 6, so Black plays one move.
                element.OnMouseDown(element.SquareToPoint(new Square(7, 6)), MouseButtons.Left);
            });
            // Lines that start with a White move show the engine has taken up the new position; on
            // failure, the message lists each line's depth and move.
            Assert.True(ProgramFixture.WaitFor(() => Items().Length == 2 && Items().All(i => i.CurrMove.BWType == BWType.White), 10),
                ProgramFixture.OnUi(() => string.Join(";", Items().Select(i => i.Report.Depth + " " + i.CurrMove))));

            // The think limit has stopped the engine: the lines stay as they are.
            Thread.Sleep(1000);
            var stopped = ProgramFixture.OnUi(() => Items());
            Thread.Sleep(1000);
            // Assert.Same compares references: if the grid still holds the same array two seconds
            // later, no newer report has replaced it.
            Assert.Same(stopped, ProgramFixture.OnUi(() => Items()));

            ProgramFixture.OnUi(() => Application.OpenForms.OfType<AnalyzeForm>().Single().Close());
            Assert.True(ProgramFixture.WaitFor(() => AppMode.CurrentType == AppModeType.None));
            // Closing the window brings the mode type back to None, and the mode that is current
            // afterwards is started and not disposed.
            Assert.True(ProgramFixture.OnUi(() => AppMode.Current.IsModeStarted && !AppMode.Current.IsDisposed));
        }

        [Fact]
        public void EnginesAroundANoneSlotEachListTheirLine()
        {
            ProgramFixture.Reset();
            var engines = new[]
            {
                UsiEngineHolder.Create(ProgramFixture.EngineData, "analyze1"),
                UsiEngineHolder.Create(UsiEngineData.CreateNull(), "none"),
                UsiEngineHolder.Create(ProgramFixture.EngineData, "analyze2"),
            };
            ProgramFixture.OnUi(() => AppAnalyzeMode.GotoAnalyzeMode(engines));
            // Two distinct engines among the reports means the slots on both sides of the none
            // slot reported.
            Assert.True(ProgramFixture.WaitFor(() => Items().Select(i => i.Report.Engine).Distinct().Count() == 2, 10));
            // Leaves analyze mode before the test ends.
            ProgramFixture.OnUi(() => AppMode.NextMode(null));
        }

        [Fact]
        public void TheDialogWithNoEngineInTheFirstSlotIsRefused()
        {
            ProgramFixture.Reset();
            GameTests.Engine();
            // No saved engine: the first slot is empty, the others show なし.
            ProgramFixture.OnUi(() => Global.Settings.MD_SelectedEngineId1 = Global.Settings.MD_SelectedEngineId2 =
                Global.Settings.MD_SelectedEngineId3 = Global.Settings.MD_SelectedEngineId4 = System.Guid.Empty);
            var dialog = ProgramFixture.ShowModal<View.Dialog.AnalyzeDialog>(() => Commands.OpenAnalyzeDialog.Execute());
            ProgramFixture.OnUi(() => ((Button)dialog.AcceptButton).PerformClick());
            // The wait returns the shown message text, which must contain the refusal.
            Assert.Contains("検討用のエンジンが正しくありません。", ProgramFixture.WaitForMessage("検討用のエンジンが正しくありません。", 10));
            // After the refusal, no mode has been entered.
            Assert.Equal(AppModeType.None, ProgramFixture.OnUi(() => AppMode.CurrentType));
        }

        [Fact]
        public void PickedLineShorterThanTheMaximumKeepsItsLength()
        {
            ProgramFixture.Start();
            var line = ProgramFixture.OnUi(() =>
            {
                var board = new Board();
                var moves = new[] { "7g7f", "3c3d", "2g2f" }.Select(sfen =>
                {
                    var move = board.SfenToMove(sfen);
                    board.DoMove(move);
                    return move;
                }).ToList();
                // The line starts again from a fresh initial board, not from the board the moves
                // were played on.
                return AutoPlayEx.CreateForFantasy(new Board(), moves);
            });
            Assert.Same(line, new AutoPlayPicker().Pick(new[] { line }));
            // The only line offered is returned as the same instance, and its maximum stays at its
            // own three moves.
            Assert.Equal(3, line.MaxMoveCount);
        }

        [Fact]
        public void ArrowsShowTheCandidatesAndAutoPlayReplaysEachLine()
        {
            StartAnalyze(2);
            var element = ProgramFixture.MainForm.ShogiElement;
            ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.IsUseArrowVisible = false);
            // Arrows are switched off first, which shows as a null arrow list, so that the toggle
            // that follows turns them on.
            Assert.Null(ProgramFixture.OnUi(() => element.MoveArrowList));
            ProgramFixture.Execute(LibCommands.ToggleMoveArrow);
            // The arrows must match the first move of each line, in the grid's order.
            Assert.True(ProgramFixture.WaitFor(() => element.MoveArrowList != null &&
                element.MoveArrowList.Select(a => a?.Move).SequenceEqual(Items().Select(i => i.PVSeq[0]))), "no arrows");

            // Every line long enough to replay (mostly MultiPV 1 and 2) is replayed in turn on the main board.
            var replayed = new HashSet<string>();
            ProgramFixture.Execute(LibCommands.ToggleAutoPlay);
            Assert.True(ProgramFixture.WaitFor(() =>
            {
                // Each poll records the first move on the board while replay is running.
                if (LibGlobal.AutoPlayManager.IsPlaying && element.Board.MoveCount > 0)
                    replayed.Add(element.Board.MoveList[0].ToSfen());
                // Only lines with at least SD_AutoPlayMinimumMoveCount moves are expected to be
                // replayed.
                var lines = Items().Where(i => i.PVSeq.Count >= Global.Settings.SD_AutoPlayMinimumMoveCount).ToList();
                // Any() requires at least one line long enough, so an empty grid cannot pass.
                return lines.Any() && lines.All(i => replayed.Contains(i.PVSeq[0].ToSfen()));
            }, 10), "replayed: " + string.Join(" ", replayed));

            // Toggled off, the replay stops and the board is the tree's again; toggled on, a line already
            // played is played again and stops the same way; then interrupt ends the mode.
            ProgramFixture.Execute(LibCommands.ToggleAutoPlay);
            // A move count of zero means the board shows the tree again, which holds no moves in
            // this test.
            Assert.True(ProgramFixture.WaitFor(() => !LibGlobal.AutoPlayManager.IsPlaying && element.Board.MoveCount == 0, 5));
            ProgramFixture.Execute(LibCommands.ToggleAutoPlay);
            Assert.True(ProgramFixture.WaitFor(() => LibGlobal.AutoPlayManager.IsPlaying, 5));
            ProgramFixture.Execute(LibCommands.ToggleAutoPlay);
            Assert.True(ProgramFixture.WaitFor(() => !LibGlobal.AutoPlayManager.IsPlaying && element.Board.MoveCount == 0, 5));
            ProgramFixture.Execute(LibCommands.ToggleMoveArrow);
            ProgramFixture.Execute(Commands.Interrupt);
            // Read without waiting: the mode has already ended once Interrupt returns.
            Assert.Equal(AppModeType.None, ProgramFixture.OnUi(() => AppMode.CurrentType));
        }
    }
}
