/*
 * Drives the program's other windows on the UI thread through ProgramFixture: the kifu window, the
 * another-board window, settings, logs, the version dialog and quitting. Controls are reached by
 * their private field names with ProgramFixture.Field and used directly. Results are read back
 * from the global node tree, the main form's board or the saved settings. Tests that change shared
 * state restore it in finally blocks, so later tests start from the fixture's main form and its
 * window list.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.Command;
using WhaleWatcher.View;
using WhaleWatcher.View.Dialog;
using Xunit;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// The program's other windows: kifu window, another board, settings, logs, version and quitting.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Runs func on the UI thread and returns its value. Control reads go through it because
        /// WinForms controls belong to that thread.
        /// </summary>
        private static T Get<T>(Func<T> func)
        {
            return ProgramFixture.OnUi(func);
        }

        private static void Close(Form form)
        {
            ProgramFixture.OnUi(() => form.Close());
        }

        /// <summary>
        /// OnMouseDown is protected, so reflection calls it with a right-button event at (5, 5).
        /// That raises MouseDown as a real click would.
        /// </summary>
        private static void RightClick(Control control)
        {
            ProgramFixture.OnUi(() => typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) }));
        }

        [Fact]
        public void KifuWindowListsMovesWithTimesFollowsRowClicksAndEditsComments()
        {
            // The rows, times, comments and branches checked below come from the kifu that LoadKif
            // loads.
            KifuTests.LoadKif();
            ProgramFixture.Execute(LibCommands.OpenKifuWindow);
            var form = ProgramFixture.WaitForForm<KifuForm>();
            try
            {
                var list = ProgramFixture.Field<ListBox>(form, "kifuListBox");
                var comment = ProgramFixture.Field<TextBox>(form, "commentTextBox");
                var rows = Get(() => list.Items.Cast<string>().ToList());
                // Five rows: the start row plus four main-line moves. The " +" in row 3 marks the
                // row that has branches in the right-click test.
                Assert.Equal(5, rows.Count);
                Assert.Contains("00:05 / 00:00:05", rows[1]);
                Assert.Contains("00:03 / 00:00:08 +", rows[3]);
                Assert.Contains("00:20 / 00:00:30", rows[4]);

                // Selecting a row moves the node tree's current index and the main board to that
                // position; row 2 is after two moves.
                ProgramFixture.OnUi(() => list.SelectedIndex = 2);
                Assert.Equal(2, Get(() => LibGlobal.NodeTree.NodeListIndex));
                Assert.True(Get(() => Board.BoardEquals(KifuTests.BoardAfter("7g7f", "3c3d"), ProgramFixture.MainForm.ShogiElement.Board)));

                ProgramFixture.OnUi(() => list.SelectedIndex = 1);
                Assert.Equal("初手のコメント", Get(() => comment.Text));
                // Setting the text writes the comment back to the selected node, split at CRLF
                // into one CommentList entry per line.
                ProgramFixture.OnUi(() => comment.Text = "一行目\r\n二行目");
                Assert.Equal(new[] { "一行目", "二行目" }, Get(() => LibGlobal.NodeTree.NodeList[1].CommentList));
            }
            finally
            {
                Close(form);
            }
        }

        [Fact]
        public void KifuWindowRightClickListsTheBranches()
        {
            KifuTests.LoadKif();
            ProgramFixture.Execute(LibCommands.OpenKifuWindow);
            var form = ProgramFixture.WaitForForm<KifuForm>();
            try
            {
                var list = ProgramFixture.Field<ListBox>(form, "kifuListBox");
                var menu = ProgramFixture.Field<ContextMenuStrip>(form, "moveSelectMenu");

                // The start row has no branches to choose.
                ProgramFixture.OnUi(() => list.SelectedIndex = 0);
                RightClick(list);
                // Row 0 is the start position, so the menu is left with no items.
                Assert.Equal(0, Get(() => menu.Items.Count));

                ProgramFixture.OnUi(() => list.SelectedIndex = 3);
                RightClick(list);
                // Row 3 offers two choices for its move. Picking the second switches that node to
                // 6g6f, and the list shrinks to four rows.
                Assert.Equal(2, Get(() => menu.Items.Count));
                ProgramFixture.OnUi(() => menu.Items[1].PerformClick());
                Assert.Equal(4, Get(() => list.Items.Count));
                Assert.True(Get(() => Board.BoardEquals(KifuTests.BoardAfter("7g7f", "3c3d", "6g6f"), LibGlobal.NodeTree.NodeList[3].Board)));
            }
            finally
            {
                Close(form);
            }
        }

        [Fact]
        public void AnotherBoardOpensWithCtrlBAndItsToolbarStepsOnlyItsBoard()
        {
            KifuTests.LoadKif();
            ProgramFixture.Execute(LibCommands.GotoLastState);
            // Ctrl+B on the main window opens the another-board window, starting at the main
            // board's last position.
            ProgramFixture.PressKey(ProgramFixture.MainForm, Keys.Control | Keys.B);
            var form = ProgramFixture.WaitForForm<AnotherBoardForm>();
            try
            {
                Assert.True(Get(() => Board.BoardEquals(KifuTests.BoardAfter(KifuTests.MainLine), form.Board)));
                var strip = ProgramFixture.Field<ToolStrip>(form, "iconMenuToolStrip");
                // Clicks the toolbar button whose Tag matches and returns the another board's move
                // count. Single requires exactly one button per Tag.
                Func<string, int> click = tag => Get(() =>
                {
                    strip.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == tag).PerformClick();
                    return form.Board.MoveCount;
                });
                // The board starts at four moves: undo gives 3, first state 0, redo 1, last state
                // 4.
                Assert.Equal(3, click("MoveUndo"));
                Assert.Equal(0, click("GotoFirstState"));
                Assert.Equal(1, click("MoveRedo"));
                Assert.Equal(4, click("GotoLastState"));
                click("GotoFirstState");
                // Stepping the other board leaves the main node tree and the main board at move 4.
                Assert.Equal(4, Get(() => LibGlobal.NodeTree.NodeListIndex));
                Assert.Equal(4, Get(() => ProgramFixture.MainForm.ShogiElement.Board.MoveCount));
            }
            finally
            {
                Close(form);
            }
            // Closing the window clears LibGlobal.AnotherBoardForm.
            Assert.Null(Get(() => LibGlobal.AnotherBoardForm));
        }

        private static SettingDialog OpenSettingDialog()
        {
            Assert.True(Get(() => Commands.OpenSettingDialog.CanExecute()));
            // The command must be executable before the modal dialog is opened and returned.
            return ProgramFixture.ShowModal<SettingDialog>(() => Commands.OpenSettingDialog.Execute());
        }

        private static void SetOpacityAndClose(SettingDialog dialog, decimal opacity, string button)
        {
            ProgramFixture.OnUi(() =>
            {
                // Both the value change and the button click happen in one UI-thread call, before
                // the dialog closes.
                ProgramFixture.Field<NumericUpDown>(dialog, "boardOpacityUpDown").Value = opacity;
                ProgramFixture.Field<Button>(dialog, button).PerformClick();
            });
            Assert.True(ProgramFixture.WaitFor(() => dialog.IsDisposed));
        }

        [Fact]
        public void SettingDialogOkSavesTheSettingsAndCancelReloadsThem()
        {
            ProgramFixture.Reset();
            try
            {
                SetOpacityAndClose(OpenSettingDialog(), 0.8m, "okButton");
                Assert.Equal(0.8, Get(() => Global.Settings.SD_BoardOpacity));
                // Settings.Load reads the stored settings, showing that OK saved them and did not
                // only change memory.
                Assert.Equal(0.8, Settings.Load().SD_BoardOpacity);
                Assert.Equal(0.8, Get(() => ProgramFixture.MainForm.ShogiElement.BoardOpacity));

                // The main window moved since the save stays where it is.
                var moved = Get(() => ProgramFixture.MainForm.Location = ProgramFixture.MainForm.Location + new System.Drawing.Size(17, 9));
                SetOpacityAndClose(OpenSettingDialog(), 0.3m, "cancelButton");
                Assert.Equal(0.8, Get(() => Global.Settings.SD_BoardOpacity));
                Assert.Equal(moved, Get(() => ProgramFixture.MainForm.Location));
            }
            finally
            {
                // Opacity is put back to 0.6 and saved, so the stored settings do not keep this
                // test's value.
                ProgramFixture.OnUi(() =>
                {
                    Global.Settings.SD_BoardOpacity = 0.6;
                    Global.Settings.Save();
                });
            }
        }

        [Fact]
        public void LogWindowsShowTheLogs()
        {
            // A fresh id picks out this run's lines among older log entries.
            var id = Guid.NewGuid().ToString();
            Log.Info("log test {0}", id);
            Log.Error("error log test {0}", id);
            // Each command opens a window whose title starts with the given prefix. Its single
            // ListBox must list a line with the id.
            foreach (var open in new[] { Tuple.Create(LibCommands.OpenLog, "ログ - "), Tuple.Create(LibCommands.OpenErrorLog, "エラーログ - ") })
            {
                ProgramFixture.Execute(open.Item1);
                var form = ProgramFixture.WaitForForm<Form>(f => f.Text.StartsWith(open.Item2));
                Assert.Contains(Get(() => form.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToList()), l => l.Contains(id));
                Close(form);
            }
        }

        [Fact]
        public void VersionDialogShowsTheProgramsNameAndVersion()
        {
            var dialog = ProgramFixture.ShowModal<VersionDialog>(() => LibCommands.OpenVersionDialog.Execute());
            // When there is no entry assembly, the name and version are taken from the assembly
            // that defines MainForm.
            var name = (Assembly.GetEntryAssembly() ?? typeof(MainForm).Assembly).GetName();
            Assert.Equal(name.Name, Get(() => ProgramFixture.Field<Label>(dialog, "nameLabel").Text));
            Assert.Equal("バージョン " + name.Version, Get(() => ProgramFixture.Field<Label>(dialog, "versionLabel").Text));
            ProgramFixture.OnUi(() => ProgramFixture.Field<Button>(dialog, "okButton").PerformClick());
            Assert.True(ProgramFixture.WaitFor(() => dialog.IsDisposed));
        }

        [Fact]
        public void QuitAsksForConfirmationAndClosesTheMainWindow()
        {
            ProgramFixture.Reset();
            // A second MainForm is shown and becomes LibGlobal.MainWindow, so Close acts on it and
            // not on the fixture's main form.
            var second = Get(() =>
            {
                var form = new MainForm(Global.MainViewModel) { AutoSize = false };
                form.Show();
                return form;
            });
            try
            {
                Assert.Same(second, Get(() => LibGlobal.MainWindow));
                // BeginInvoke queues Close on the UI thread and returns at once, so the test
                // thread is free while the confirmation is asked. The test then waits for disposal
                // and finds the question among the collected messages.
                second.BeginInvoke((Action)(() => LibCommands.Close.Execute()));
                Assert.True(ProgramFixture.WaitFor(() => second.IsDisposed, 10));
                Assert.Contains(ProgramFixture.TakeMessages(), m => m.Contains("終了しますか"));
            }
            finally
            {
                ProgramFixture.OnUi(() =>
                {
                    // The second form is disposed if still open. The fixture's form is set back as
                    // the main form so later tests act on it.
                    if (!second.IsDisposed) second.Dispose();
                    Global.SetMainForm(ProgramFixture.MainForm);
                });
            }
            Assert.True(Get(() => ProgramFixture.MainForm.Visible));
        }
    }
}
