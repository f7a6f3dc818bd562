/*
 * Checks kifu and position round trips through the main window. The shared Kif text is loaded in
 * one of three ways: a file drop, LibCommands.LoadKifu, or a copy followed by a paste. Each result
 * is compared with the board that MainLine reaches from the initial position. Drop builds a
 * file-drop data object and calls MainForm's non-public OnDragDrop by reflection, as a real drag
 * would deliver it. Results are read on the UI thread from the node tree, the move-count label,
 * the player names and the clipboard, and errors from the fixture's captured message boxes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.View;
using Xunit;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// Opening, copying and pasting kifu and positions through the main window's commands.
    /// </summary>
    public class KifuTests
    {
        /// <summary>
        /// Four moves with times and a comment, and a variation at move 3.
        /// </summary>
        public const string Kif =
            "手合割：平手\r\n先手：先手太郎\r\n後手：後手花子\r\n手数----指手---------消費時間--\r\n" +
            "   1 ７六歩(77)   ( 0:05/00:00:05)\r\n*初手のコメント\r\n" +
            "   2 ３四歩(33)   ( 0:10/00:00:10)\r\n" +
            "   3 ２六歩(27)   ( 0:03/00:00:08)+\r\n" +
            "   4 ８四歩(83)   ( 0:20/00:00:30)\r\n\r\n" +
            "変化：3手\r\n   3 ６六歩(67)   ( 0:07/00:00:12)\r\n";

        /// <summary>
        /// These are Kif's main-line moves in USI notation. Move 3 is 2g2f, not the 6g6f variation.
        /// </summary>
        public static readonly string[] MainLine = { "7g7f", "3c3d", "2g2f", "8c8d" };

        /// <summary>
        /// Plays the moves on a fresh initial board. A rejected move fails the test, so a wrong
        /// list can never quietly give some other position.
        /// </summary>
        public static Board BoardAfter(params string[] sfenMoves)
        {
            var board = new Board();
            foreach (var sfen in sfenMoves)
                Assert.True(board.DoMove(board.SfenToMove(sfen)));
            return board;
        }

        public static void LoadKif()
        {
            ProgramFixture.Reset();
            ProgramFixture.OnUi(() => LibCommands.LoadKifu(new StringReader(Kif)));
        }

        private static void Drop(string path)
        {
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // Reflection reaches the handler directly, so no real drag session is needed.
            ProgramFixture.OnUi(() => typeof(MainForm).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(ProgramFixture.MainForm, new object[] { e }));
        }

        private static string MoveCountLabel()
        {
            return ProgramFixture.OnUi(() => ProgramFixture.Field<ToolStripLabel>(ProgramFixture.MainForm, "moveCountToolStripLabel").Text);
        }

        [Fact]
        public void DroppedShiftJisKifFileLoadsAndABadFileGivesAnErrorBox()
        {
            ProgramFixture.Reset();
            // A Guid in the file name keeps each run's temp file separate.
            var path = Path.Combine(Path.GetTempPath(), "ww-test-" + Guid.NewGuid() + ".kif");
            try
            {
                File.WriteAllText(path, Kif, KifuObject.DefaultEncoding);
                Drop(path);

                var tree = LibGlobal.NodeTree;
                // The 5 nodes are the root plus the four main-line moves. The label reads 0
                // because loading leaves the current position at the start.
                Assert.Equal(5, ProgramFixture.OnUi(() => tree.NodeListCount));
                Assert.Equal("手数 0", MoveCountLabel());
                Assert.Equal("先手太郎", ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.BlackPlayerName));
                Assert.Equal("後手花子", ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.WhitePlayerName));
                Assert.Equal(new[] { "初手のコメント" }, ProgramFixture.OnUi(() => tree.NodeList[1].CommentList));
                Assert.Equal(2, ProgramFixture.OnUi(() => tree.NodeList[2].NextNodes.Count));

                ProgramFixture.Execute(LibCommands.GotoLastState);
                Assert.Equal("手数 4", MoveCountLabel());
                Assert.True(ProgramFixture.OnUi(() => Board.BoardEquals(BoardAfter(MainLine), ProgramFixture.MainForm.ShogiElement.Board)));
                // This clears the first load's messages so that the UTF-8 check sees only its own.
                ProgramFixture.TakeMessages();

                // A UTF-8 file (no BOM) opens the same way.
                ProgramFixture.Reset();
                File.WriteAllText(path, Kif, new System.Text.UTF8Encoding(false));
                Drop(path);
                Assert.Empty(ProgramFixture.TakeMessages());
                Assert.Equal(5, ProgramFixture.OnUi(() => tree.NodeListCount));
                Assert.Equal("先手太郎", ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.BlackPlayerName));

                File.WriteAllText(path, "これは棋譜ではありません。\r\n", KifuObject.DefaultEncoding);
                Drop(path);
                Assert.Contains(ProgramFixture.TakeMessages(), m => m.Contains("棋譜の読み込みに失敗しました。"));
                // Still 5 nodes: the failed load leaves the kifu loaded before it in place.
                Assert.Equal(5, ProgramFixture.OnUi(() => tree.NodeListCount));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CopiedKifuPastesBackTheSameInEachFormat()
        {
            var tree = LibGlobal.NodeTree;
            // For each format: load fresh, copy, clear the tree to an initial board, then paste
            // back. Only KIF is checked for the variation and the times.
            foreach (var copy in new[] { LibCommands.CopyKifuAsKif, LibCommands.CopyKifuAsKi2, LibCommands.CopyKifuAsCsa })
            {
                LoadKif();
                ProgramFixture.Execute(copy);
                ProgramFixture.OnUi(() => tree.ResetBoard(new Board()));
                ProgramFixture.Execute(LibCommands.PasteKifu);

                Assert.Empty(ProgramFixture.TakeMessages());
                Assert.Equal(5, ProgramFixture.OnUi(() => tree.NodeListCount));
                Assert.True(ProgramFixture.OnUi(() => Board.BoardEquals(BoardAfter(MainLine), tree.NodeList.Last().Board)));
                Assert.Equal("先手太郎", ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.BlackPlayerName));
                if (copy == LibCommands.CopyKifuAsKif)
                {
                    Assert.Equal(2, ProgramFixture.OnUi(() => tree.NodeList[2].NextNodes.Count));
                    // Node 4 is move 4, whose KIF time is 0:20, so its Duration is 20 s.
                    Assert.Equal(TimeSpan.FromSeconds(20), ProgramFixture.OnUi(() => tree.NodeList[4].Duration));
                }
            }
        }

        [Fact]
        public void CopiedBoardShowsTheCurrentPosition()
        {
            LoadKif();
            ProgramFixture.Execute(LibCommands.GotoLastState);
            ProgramFixture.Execute(LibCommands.CopyBoardAsKif);
            var kif = ProgramFixture.OnUi(() => Clipboard.GetText());
            // These are board rows after the four moves. Rank 3 lacks White's 3c and 8c pawns;
            // rank 6 holds Black's 7f and 2f pawns.
            Assert.Contains("|v歩 ・v歩v歩v歩v歩 ・v歩v歩|三", kif);
            Assert.Contains("| ・ ・ 歩 ・ ・ ・ ・ 歩 ・|六", kif);
            Assert.Contains("先手番", kif);

            ProgramFixture.Execute(LibCommands.CopyBoardAsCsa);
            var csa = ProgramFixture.OnUi(() => Clipboard.GetText()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // With empty lines removed, index 2 is the P3 row and index 5 the P6 row. The last
            // line, "+", means Black is to move.
            Assert.Equal("P3-FU * -FU-FU-FU-FU * -FU-FU", csa[2]);
            Assert.Equal("P6 *  * +FU *  *  *  * +FU * ", csa[5]);
            Assert.Equal("+", csa.Last());

            // The copied position pastes back as a kifu that starts there.
            var board = ProgramFixture.OnUi(() => LibGlobal.NodeTree.Board.Clone(false));
            ProgramFixture.Execute(LibCommands.PasteKifu);
            Assert.True(ProgramFixture.OnUi(() => Board.BoardEquals(board, LibGlobal.NodeTree.RootNode.Board)));
            Assert.Empty(ProgramFixture.TakeMessages());
        }
    }
}
