/*
 * Drives the engine list and engine edit dialogs, then finds the registered engine in
 * Global.EngineDataList, in the saved settings, in the options the engine starts with and in two
 * dialog view models. A second test runs a private sshd on a free loopback port with fresh keys
 * and starts the engine over SSH ten times in a row. The third loads a short kifu with made-up
 * scores, opens the score graph and counts red pixels in a rendering of the window.
 * ProgramFixture's members are imported statically, so Reset, OnUi, ShowModal and the others
 * appear without a prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.Usi;
using WhaleWatcher.View;
using WhaleWatcher.View.Dialog;
using WhaleWatcher.ViewModel;
using Xunit;
using static WhaleWatcher.Tests.ProgramFixture;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// The engine list, an engine over SSH and the score graph window.
    /// </summary>
    public class EngineWindowTests
    {
        [Fact]
        public void EngineListRegistersEngineWithNameAndEditedOptionsAndPersistsIt()
        {
            Reset();
            // ShowModal returns the dialog opened by the action, so the add button's edit dialog
            // can be driven in turn.
            var list = ShowModal<EngineListDialog>(() => CommandUtil.ExecuteCommand(LibCommands.OpenEngineListDialog));
            var edit = ShowModal<EngineEditDialog>(() => Field<Button>(list, "addButton").PerformClick());
            var name = OnUi(() =>
            {
                Field<TextBox>(edit, "exePathTextBox").Text = EnginePath;
                // Connecting to the engine fills the option grid and the name box.
                Field<Button>(edit, "connectButton").PerformClick();
                var options = Field<DataGridView>(edit, "optionGrid").Rows.Cast<DataGridViewRow>();
                Assert.Contains(options, row => (string)row.Cells[0].Value == "USI_Hash");
                // Sets the third cell of the MultiPV row to "3".
                options.Single(row => (string)row.Cells[0].Value == "MultiPV").Cells[2].Value = "3";
                Field<Button>(edit, "okButton").PerformClick();
                return Field<TextBox>(edit, "nameTextBox").Text;
            });
            Assert.StartsWith("Fairy-Stockfish", name);
            Assert.True(WaitFor(() => !edit.Visible));
            OnUi(() => Field<Button>(list, "okButton").PerformClick());
            Assert.True(WaitFor(() => !list.Visible));

            var data = OnUi(() => Global.EngineDataList.Last());
            Assert.Equal(name, data.Name);
            Assert.Equal(EnginePath, data.ConnectData.ExeFilePath);
            // Settings.Load reads the saved settings, and the saved engine is matched by Id.
            var saved = Settings.Load().AS_EngineDataList.Single(d => d.Id == data.Id);
            Assert.Equal(name, saved.Name);
            Assert.Equal(EnginePath, saved.ConnectData.ExeFilePath);
            Assert.Equal(data.OptionList.Count, saved.OptionList.Count);
            // The edited option is set when the engine starts.
            using (var engine = UsiEngineHolder.Create(saved, "list"))
                Assert.Equal("3", engine.OptionList.Single(o => o.Name == "MultiPV").DefaultValue);
            OnUi(() =>
            {
                // The new engine must be offered both in the game dialog and, with its no-engine
                // entry, in the analysis dialog.
                Assert.Contains(data, new NormalGameDialogViewModel(Global.Settings, true).EngineDataList);
                Assert.Contains(data, new AnalyzeDialogViewModel(Global.Settings).EngineDataListWithNone);
            });
        }

        /// <summary>
        /// Runs a tool to completion and fails the test on any non-zero exit code.
        /// </summary>
        private static void Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void EngineOverSshAnswersUsiOk()
        {
            // CI installs openssh-server; elsewhere there may be none.
            if (!File.Exists("/usr/sbin/sshd"))
                return;

            var dir = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Errors while creating /run/sshd are ignored.
            try { Directory.CreateDirectory("/run/sshd"); } catch (Exception) { }
            // -N "" makes both ed25519 keys, host and client, without a passphrase.
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + dir + "/host");
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + dir + "/client");
            // The client's public key is the only authorized key.
            File.Copy(dir + "/client.pub", dir + "/authorized_keys");

            // Port 0 lets the system pick a free port; the listener is stopped again so sshd can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The config keeps sshd on loopback, uses the generated keys and pid file, and turns
            // off PAM and StrictModes.
            File.WriteAllText(dir + "/sshd_config", string.Join("\n",
                "Port " + port, "ListenAddress 127.0.0.1", "HostKey " + dir + "/host",
                "AuthorizedKeysFile " + dir + "/authorized_keys", "PidFile " + dir + "/sshd.pid",
                "UsePAM no", "StrictModes no", ""));

            // -D keeps sshd in the foreground as a child process, and -E writes its log to the
            // temp folder.
            var sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -E " + dir + "/log -f " + dir + "/sshd_config") { UseShellExecute = false });
            try
            {
                // The pid file appearing is taken as the sign that sshd is ready.
                Assert.True(WaitFor(() => File.Exists(dir + "/sshd.pid"), 10), "sshd did not start");
                // Connects as the current user with the generated client key and runs the engine's
                // path on the remote side.
                var data = UsiEngineData.CreateEngine(UsiConnectData.CreateSsh(
                    "127.0.0.1", port, Environment.UserName, EnginePath, dir + "/client"));
                // Ten in a row, ended as the engine dialog does.
                for (var i = 0; i < 10; i++)
                    using (var engine = UsiEngineHolder.Create(data, "ssh"))
                    {
                        Assert.Equal(UsiEngineState.UsiOk, engine.State);
                        Assert.Contains("Stockfish", engine.Name);
                        engine.Disconnect();
                    }
            }
            finally
            {
                // sshd is stopped and waited for before its folder is deleted.
                sshd.Kill();
                sshd.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ScoreGraphPlotsTheScoresOfTheTree()
        {
            Reset();
            OnUi(() =>
            {
                // Three moves in CSA form, giving four nodes with the root.
                LibCommands.LoadKifu(new StringReader("+7776FU\n-3334FU\n+2726FU\n"));
                foreach (var node in LibGlobal.NodeTree.NodeList)
                    node.PVInfoList = new List<PVInfo> { new PVInfo { Value = 300 * node.MoveCount } };
                CommandUtil.ExecuteCommand(LibCommands.OpenScoreGraph);
            });
            Assert.True(WaitFor(() => Application.OpenForms.OfType<ScoreGraphForm>().Any(f => f.Visible)));

            var red = OnUi(() =>
            {
                var form = Application.OpenForms.OfType<ScoreGraphForm>().First();
                using (var bitmap = new Bitmap(form.Width, form.Height))
                {
                    // The window is drawn into the bitmap before it is closed, and the pixels are
                    // read afterwards.
                    form.DrawToBitmap(bitmap, new Rectangle(Point.Empty, form.Size));
                    form.Close();
                    var count = 0;
                    for (var x = 0; x < bitmap.Width; x++)
                        for (var y = 0; y < bitmap.Height; y++)
                        {
                            var c = bitmap.GetPixel(x, y);
                            // Counts strongly red pixels: R above 200, with G and B below 80.
                            if (c.R > 200 && c.G < 80 && c.B < 80) count++;
                        }
                    return count;
                }
            });
            // More than 300 such pixels are taken as a drawn score line.
            Assert.True(red > 300, "the score line is not drawn: " + red);
        }
    }
}
