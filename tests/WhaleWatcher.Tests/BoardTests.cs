/*
 * Drives the main window's board through program commands, menu items, key presses and mouse
 * clicks, and checks the results against the node tree and the board element. Every read and every
 * UI action goes through ProgramFixture.OnUi, so state is only touched on the UI thread. Most
 * tests begin with ProgramFixture.Reset or KifuTests.LoadKif. They compare the tree's index, its
 * count or a cloned board with expected positions. The test that changes the autoplay interval and
 * the game-mode test restore what they change in a finally block, and the evaluation test sets the
 * element's value mode back at its end.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
using WhaleWatcher.Command;
using WhaleWatcher.Usi;
using Xunit;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// The main board: view side, evaluation elements, navigation, edit mode and the toolbar toggles.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// Reads a field of the main form by its name on the UI thread, so tests can reach menu
        /// items and toolbar buttons by their field names.
        /// </summary>
        private static T MainField<T>(string name)
        {
            return ProgramFixture.OnUi(() => ProgramFixture.Field<T>(ProgramFixture.MainForm, name));
        }

        /// <summary>
        /// Clones the board element's board on the UI thread, so the assertion compares a snapshot
        /// taken at that moment.
        /// </summary>
        private static Board ElementBoard()
        {
            return ProgramFixture.OnUi(() => ProgramFixture.MainForm.ShogiElement.Board.Clone());
        }

        /// <summary>
        /// The tree's current position in its node list: 0 is the start position and each move
        /// forward adds 1.
        /// </summary>
        private static int Index()
        {
            return ProgramFixture.OnUi(() => LibGlobal.NodeTree.NodeListIndex);
        }

        [Fact]
        public void FlipViewSideTurnsTheBoardElement()
        {
            ProgramFixture.Reset();
            // The command toggles the view side, so the first call gives White and the second
            // gives Black again, which is also the side after Reset.
            ProgramFixture.Execute(LibCommands.FlipViewSide);
            Assert.Equal(BWType.White, ProgramFixture.OnUi(() => ProgramFixture.MainForm.ShogiElement.ViewSide));
            ProgramFixture.Execute(LibCommands.FlipViewSide);
            Assert.Equal(BWType.Black, ProgramFixture.OnUi(() => ProgramFixture.MainForm.ShogiElement.ViewSide));
        }

        [Fact]
        public void EvaluationMenuHidesTheElementsAndItsSettingDialogChangesTheElement()
        {
            ProgramFixture.Reset();
            var visible = MainField<ToolStripMenuItem>("visibleEvaluationToolStripMenuItem");
            var element = ProgramFixture.MainForm.EvaluationElement1;
            // Each click on the visibility item toggles the element, so two clicks leave it as it
            // was found.
            ProgramFixture.OnUi(() => visible.PerformClick());
            Assert.False(ProgramFixture.OnUi(() => element.IsVisible));
            ProgramFixture.OnUi(() => visible.PerformClick());
            Assert.True(ProgramFixture.OnUi(() => element.IsVisible));

            var setting = MainField<ToolStripMenuItem>("settingEvaluationToolStripMenuItem");
            // The click is queued with BeginInvoke so the test thread is not held while the dialog
            // is open; the dialog is then found by its title.
            ProgramFixture.MainForm.BeginInvoke((Action)setting.PerformClick);
            var dialog = ProgramFixture.WaitForForm<Form>(f => f.Text == "評価値画像の設定");
            ProgramFixture.OnUi(() =>
            {
                // Single picks the one combo box that offers "ユーザー値" and fails the test if there
                // is none or more than one.
                dialog.Controls.OfType<ComboBox>().Single(c => c.Items.Contains("ユーザー値")).SelectedItem = "ユーザー値";
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            // Polls until the element takes the User mode chosen in the dialog.
            Assert.True(ProgramFixture.WaitFor(() => element.ValueMode == EvaluationValueMode.User));
            // Puts the element back into Score mode for later tests on the same form.
            ProgramFixture.OnUi(() => element.ValueMode = EvaluationValueMode.Score);
        }

        [Fact]
        public void NavigationStepsThroughTheTreeAndReturnsToTheMainLine()
        {
            KifuTests.LoadKif();
            ProgramFixture.Execute(LibCommands.GotoLastState);
            // The loaded kifu has four moves, so the last state is index 4.
            Assert.Equal(4, Index());
            ProgramFixture.Execute(LibCommands.MoveUndo);
            Assert.Equal(3, Index());
            ProgramFixture.Execute(LibCommands.GotoFirstState);
            Assert.Equal(0, Index());
            // Undo at the start position keeps the index at 0.
            ProgramFixture.Execute(LibCommands.MoveUndo);
            Assert.Equal(0, Index());
            ProgramFixture.Execute(LibCommands.MoveRedo);
            Assert.True(Board.BoardEquals(KifuTests.BoardAfter("7g7f"), ElementBoard()));
            // From index 1, Right, Right, Left gives 1 → 2 → 3 → 2.
            ProgramFixture.PressKey(ProgramFixture.MainForm, Keys.Right);
            ProgramFixture.PressKey(ProgramFixture.MainForm, Keys.Right);
            ProgramFixture.PressKey(ProgramFixture.MainForm, Keys.Left);
            Assert.Equal(2, Index());

            // Another move at move 2 opens a variation; 本譜に戻る goes back to the main line.
            ProgramFixture.OnUi(() => LibGlobal.NodeTree.DoMove(LibGlobal.NodeTree.Board.SfenToMove("1g1f")));
            // The start node, two moves and the new 1g1f make 4 nodes: the node list now follows
            // the variation instead of the five-node main line.
            Assert.Equal(4, ProgramFixture.OnUi(() => LibGlobal.NodeTree.NodeListCount));
            ProgramFixture.Execute(LibCommands.ReturnToMain);
            // Back on the main line, the list holds 5 nodes again, and the board shows the branch
            // point after 7g7f and 3c3d.
            Assert.Equal(5, ProgramFixture.OnUi(() => LibGlobal.NodeTree.NodeListCount));
            Assert.True(Board.BoardEquals(KifuTests.BoardAfter("7g7f", "3c3d"), ElementBoard()));
        }

        [Fact]
        public void ContinuousStepsAdvanceOnTheFrameTimerUntilStopped()
        {
            KifuTests.LoadKif();
            // The interval is a shared setting, so it is saved here and restored in finally.
            var interval = Global.Settings.SD_AutoPlayMoveInterval;
            try
            {
                // A short interval lets the forward run reach the last position, index 4, within
                // the wait.
                Global.Settings.SD_AutoPlayMoveInterval = TimeSpan.FromMilliseconds(100);
                ProgramFixture.Execute(LibCommands.MoveRedoContinue);
                Assert.True(ProgramFixture.WaitFor(() => LibGlobal.NodeTree.NodeListIndex == 4, 10));

                Global.Settings.SD_AutoPlayMoveInterval = TimeSpan.FromMilliseconds(400);
                ProgramFixture.Execute(LibCommands.MoveUndoContinue);
                Assert.True(ProgramFixture.WaitFor(() => LibGlobal.NodeTree.NodeListIndex < 4, 10));
                ProgramFixture.Execute(LibCommands.MoveStop);
                var stopped = Index();
                // One second spans more than two 400 ms steps, so an unchanged index shows that
                // stepping has stopped.
                Thread.Sleep(1000);
                Assert.Equal(stopped, Index());
                Assert.True(stopped > 0);
            }
            finally
            {
                Global.Settings.SD_AutoPlayMoveInterval = interval;
            }
        }

        [Fact]
        public void EditCommandsChangeThePositionAsNamed()
        {
            ProgramFixture.Reset();
            // Outside edit mode the turn cannot be flipped.
            Assert.False(ProgramFixture.OnUi(() => LibCommands.FlipTurn.CanExecute()));
            ProgramFixture.Execute(Commands.StartEditMode);
            Assert.Equal(AppModeType.Edit, ProgramFixture.OnUi(() => AppMode.CurrentType));
            Func<Board> board = () => ProgramFixture.OnUi(() => LibGlobal.NodeTree.Board.Clone());

            ProgramFixture.Execute(LibCommands.AllPieceToKomaBox);
            // With every piece in the box, it holds all 18 pawns and both kings, and 5九 is empty.
            Assert.Equal(18, board().GetPieceBoxCount(PieceType.Hu));
            Assert.Equal(2, board().GetPieceBoxCount(PieceType.Gyoku));
            Assert.Null(board()[5, 9]);

            ProgramFixture.Execute(LibCommands.SetProblemBoard);
            // The problem board places a white king on 5一.
            Assert.Equal(BWType.White, board()[5, 1].BWType);
            Assert.Equal(PieceType.Gyoku, board()[5, 1].PieceType);

            ProgramFixture.Execute(LibCommands.KomaBoxPieceToWhiteHandBox);
            // The box pieces go to White's hand: 18 pawns and 2 rooks.
            Assert.Equal(18, board().GetHand(PieceType.Hu, BWType.White));
            Assert.Equal(2, board().GetHand(PieceType.Hisya, BWType.White));

            ProgramFixture.Execute(LibCommands.FlipBoardPieces);
            // Flipping mirrors the colours: the white king on 5一 becomes a black one on 5九,
            // White's hand becomes Black's and the turn goes to White.
            Assert.Equal(BWType.Black, board()[5, 9].BWType);
            Assert.Equal(18, board().GetHand(PieceType.Hu, BWType.Black));
            Assert.Equal(BWType.White, board().Turn);

            ProgramFixture.Execute(LibCommands.FlipTurn);
            // In edit mode FlipTurn runs and switches the turn back to Black.
            Assert.Equal(BWType.Black, board().Turn);

            ProgramFixture.Execute(LibCommands.SetNoHandicapBoard);
            Assert.True(Board.BoardEquals(new Board(), board()));
            // The no-handicap board must match a new Board both in the tree and on the board
            // element.
            Assert.True(Board.BoardEquals(new Board(), ElementBoard()));
            // Leaves edit mode so that following tests start from the reset state.
            ProgramFixture.Reset();
        }

        [Fact]
        public void StoppingEditModeRejectsAnIllegalPositionAndKeepsALegalOne()
        {
            ProgramFixture.Reset();
            ProgramFixture.Execute(Commands.StartEditMode);

            // 二歩, the king of the side not to move in check, a pawn that can never move.
            var doublePawn = new Board();
            // A black pawn on 7f is added to the starting position, which already has one on 7g.
            doublePawn[7, 6] = new BoardPiece(PieceType.Hu, false, BWType.Black);
            var check = new Board();
            // A black gold on 5二 checks White's king on 5一 while Black is to move.
            check[5, 2] = new BoardPiece(PieceType.Kin, false, BWType.Black);
            var deadPawn = new Board();
            // The pawn on 1g moves to 1一, the last rank.
            deadPawn[1, 7] = null;
            deadPawn[1, 1] = new BoardPiece(PieceType.Hu, false, BWType.Black);
            // Each case pairs a board with text that must appear in a message; the third only
            // checks the general refusal text.
            var cases = new[] { Tuple.Create(doublePawn, "7筋に先手の歩が2枚以上あります。"), Tuple.Create(check, "王手"), Tuple.Create(deadPawn, "局面編集モードを終了できません") };
            foreach (var c in cases)
            {
                ProgramFixture.Execute(LibCommands.SetBoard, c.Item1);
                ProgramFixture.Execute(Commands.StopEditMode);
                Assert.Contains(ProgramFixture.TakeMessages(), m => m.Contains(c.Item2));
                // A refused stop keeps the program in edit mode for the next case.
                Assert.Equal(AppModeType.Edit, ProgramFixture.OnUi(() => AppMode.CurrentType));
            }

            // The legal position has only a white king on 5一 and a black gold on 5三.
            var legal = new Board(false);
            legal[5, 1] = new BoardPiece(PieceType.Gyoku, false, BWType.White);
            legal[5, 3] = new BoardPiece(PieceType.Kin, false, BWType.Black);
            ProgramFixture.Execute(LibCommands.SetBoard, legal);
            ProgramFixture.Execute(Commands.StopEditMode);
            // Stopping with this board gives no message, leaves edit mode and keeps the board in
            // both the tree and the element.
            Assert.Empty(ProgramFixture.TakeMessages());
            Assert.Equal(AppModeType.None, ProgramFixture.OnUi(() => AppMode.CurrentType));
            Assert.True(Board.BoardEquals(legal, ProgramFixture.OnUi(() => LibGlobal.NodeTree.Board)));
            Assert.True(Board.BoardEquals(legal, ElementBoard()));
        }

        [Fact]
        public void AnEditedPositionStartsTheKifuWithNoMovesBeforeIt()
        {
            ProgramFixture.Reset();
            // A move is played first so the kifu has a move before the edit.
            ProgramFixture.OnUi(() => LibGlobal.NodeTree.DoMove(LibGlobal.NodeTree.Board.SfenToMove("7g7f")));
            ProgramFixture.Execute(Commands.StartEditMode);
            // A right-click on the board promotes the pawn on 7f.
            ProgramFixture.OnUi(() =>
            {
                var element = ProgramFixture.MainForm.ShogiElement;
                // Right-clicks the point of square 7六, where 7g7f put the pawn.
                element.OnMouseDown(element.SquareToPoint(new Square(7, 6)), MouseButtons.Right);
            });
            ProgramFixture.Execute(Commands.StopEditMode);
            var board = ProgramFixture.OnUi(() => LibGlobal.NodeTree.Board.Clone());
            // The edited position becomes the new start: the promotion stays, the move list is
            // empty and the element shows no last move.
            Assert.True(board[7, 6].IsPromoted);
            Assert.Empty(board.MoveList);
            Assert.Null(ElementBoard().LastMove);
        }

        [Fact]
        public void ToolbarTogglesFlipOncePerClick()
        {
            ProgramFixture.Reset();
            // Both sides come from CreatePlayer, and GotoGameMode puts the program into Game mode
            // for the toolbar to act in.
            var black = UsiEngineHolder.Create(UsiEngineData.CreatePlayer(), "black");
            var white = UsiEngineHolder.Create(UsiEngineData.CreatePlayer(), "white");
            ProgramFixture.OnUi(() => AppGameMode.GotoGameMode(black, white, Global.Settings));
            try
            {
                Assert.Equal(AppModeType.Game, ProgramFixture.OnUi(() => AppMode.CurrentType));
                var autoPlay = MainField<ToolStripButton>("autoPlayToolStripButton");
                var arrow = MainField<ToolStripButton>("moveArrowToolStripButton");
                // The starting states are recorded so the test does not depend on their defaults;
                // each click must invert its state once, both in the model and in the button's
                // Checked.
                var before = ProgramFixture.OnUi(() => Tuple.Create(LibGlobal.AutoPlayManager.IsHandleAutoPlay, LibGlobal.MainBoardModel.IsUseArrowVisible));
                ProgramFixture.OnUi(() => autoPlay.PerformClick());
                ProgramFixture.OnUi(() => arrow.PerformClick());
                Assert.Equal(!before.Item1, ProgramFixture.OnUi(() => LibGlobal.AutoPlayManager.IsHandleAutoPlay));
                Assert.Equal(!before.Item1, ProgramFixture.OnUi(() => autoPlay.Checked));
                Assert.Equal(!before.Item2, ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.IsUseArrowVisible));
                Assert.Equal(!before.Item2, ProgramFixture.OnUi(() => arrow.Checked));
            }
            finally
            {
                // Reset runs even when an assertion fails, so game mode never carries into the
                // next test.
                ProgramFixture.Reset();
            }
        }
    }
}
