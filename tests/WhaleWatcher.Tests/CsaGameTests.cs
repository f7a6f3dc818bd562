/*
 * Runs an external CSA server process on a loopback port and plays games over the CSA protocol
 * against the program. The program logs in through AppCsaGameMode or the Floodgate dialog, while
 * CsaServer.Client, a raw TCP client, plays the other side one line at a time. CsaServer collects
 * the server's stderr lines in a locked list, and tests poll Logged to see the login and other
 * traffic. The order is fixed: the program logs in first; then the client connects, reads the game
 * summary, sends AGREE and exchanges moves until one side resigns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.AppModes;
using WhaleWatcher.Command;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.View;
using WhaleWatcher.View.Dialog;
using Xunit;

namespace WhaleWatcher.Tests
{
    /// <summary>
    /// The stand-in CSA server (stubs/CsaServer) on a free loopback port, and a raw client that
    /// plays the other side.
    /// </summary>
    public sealed class CsaServer : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Filled from the stderr event thread and read by Logged, so both lock it.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public CsaServer(int totalSeconds, int byoyomiSeconds)
        {
            // The server executable is found relative to the folder of the test assembly.
            var exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(CsaServer).Assembly.Location),
                "../../../../../stubs/CsaServer/bin/Debug/net48/CsaServer.exe"));
            // The server runs under mono with port 0 and the two time settings; stderr is read
            // asynchronously for the log, and stdout is read once for the port.
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" 0 {totalSeconds} {byoyomiSeconds}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            process.ErrorDataReceived += (_, e) => { lock (log) log.Add(e.Data); };
            process.BeginErrorReadLine();
            // Blocks until the server writes its first stdout line, then takes that line's second
            // space-separated word as the port.
            Port = int.Parse(process.StandardOutput.ReadLine().Split(' ')[1]);
        }

        public int Port { get; private set; }

        /// <summary>The server's traffic lines ("name &lt; line" received, "name &gt; line" sent).</summary>
        public bool Logged(string text)
        {
            // The last ErrorDataReceived event carries null data when the stream closes, so null
            // entries are skipped.
            lock (log) return log.Any(l => l != null && l.Contains(text));
        }

        public CsaConnectData ConnectData(string login)
        {
            return new CsaConnectData { Host = "127.0.0.1", Port = Port.ToString(), LoginName = login, Password = "pw" };
        }

        public Client Connect(string login)
        {
            // The login line is sent as soon as the TCP connection is made, with the same password
            // that ConnectData uses.
            var client = new Client(new TcpClient("127.0.0.1", Port));
            client.Send("LOGIN " + login + " pw");
            return client;
        }

        public void Dispose()
        {
            // The server is killed only if still running; it is disposed either way.
            if (!process.HasExited) process.Kill();
            process.Dispose();
        }

        public sealed class Client : IDisposable
        {
            private readonly TcpClient tcp;
            private readonly StreamReader reader;

            public Client(TcpClient tcp)
            {
                this.tcp = tcp;
                reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
            }

            public void Send(string line)
            {
                // Each CSA line is sent as UTF-8 ending in "\n".
                var bytes = Encoding.UTF8.GetBytes(line + "\n");
                tcp.GetStream().Write(bytes, 0, bytes.Length);
            }

            /// <summary>Reads lines until one starts with the prefix and returns it; fails at the game's end or after 30 s.</summary>
            public string ReadUntil(string prefix)
            {
                while (true)
                {
                    // ReadLineAsync with Wait gives each line a 30 s limit; a null result means
                    // the connection closed, and a line starting with "#" is taken as the game's
                    // end.
                    var read = reader.ReadLineAsync();
                    if (!read.Wait(TimeSpan.FromSeconds(30)) || read.Result == null || read.Result.StartsWith("#"))
                        throw new InvalidOperationException("waiting for " + prefix + ": " + (read.IsCompleted ? read.Result : "nothing"));
                    // Lines that do not start with the prefix are skipped.
                    if (read.Result.StartsWith(prefix)) return read.Result;
                }
            }

            public void Dispose()
            {
                tcp.Close();
            }
        }
    }

    public class CsaGameTests
    {
        [Fact]
        public void EnginePlaysServerGameAndOpponentResigns()
        {
            ProgramFixture.Reset();
            // 10 s total time and 1 s byoyomi per move.
            using (var server = new CsaServer(10, 1))
            {
                var engine = UsiEngineHolder.Create(ProgramFixture.EngineData, "csa");
                ProgramFixture.OnUi(() => AppMode.NextMode(new AppCsaGameMode(server.ConnectData("whale"), engine, false, true)));
                // The program's login must appear in the server log before the opponent connects.
                Assert.True(ProgramFixture.WaitFor(() => server.Logged("LOGIN:whale OK")), "the program did not log in");

                using (var opponent = server.Connect("tester"))
                {
                    opponent.ReadUntil("END Game_Summary");
                    opponent.Send("AGREE");
                    opponent.ReadUntil("START:");
                    // After START, the first line starting with "+" is the program's first move as
                    // Black.
                    var first = opponent.ReadUntil("+");
                    opponent.Send("-3334FU");
                    // The server echoes the opponent's own move, and it is read here so the next
                    // "+" read is the program's reply.
                    opponent.ReadUntil("-3334FU");
                    var third = opponent.ReadUntil("+");
                    // %TORYO resigns for White, which ends the game.
                    opponent.Send("%TORYO");
                    Assert.True(ProgramFixture.WaitFor(() => AppMode.CurrentType == AppModeType.None), "the game did not end");

                    // Skip(1) drops the root node, which has no move.
                    var moves = ProgramFixture.OnUi(() => LibGlobal.NodeTree.NodeList.Skip(1).Select(n => n.Move).ToList());
                    // The first 7 characters of a CSA move line are the move itself, such as
                    // "+7776FU"; anything after them, such as a time, is cut off.
                    Assert.Equal(new[] { first.Substring(0, 7), "-3334FU", third.Substring(0, 7) },
                                 moves.Take(3).Select(m => m.ToCsa()));
                    // The fourth move is White's resignation.
                    Assert.Equal(SpecialMoveType.Resign, moves[3].SpecialMoveType);
                    Assert.Equal(BWType.White, moves[3].BWType);
                    Assert.Contains("後手が投了したため先手の勝ち", ProgramFixture.WaitForMessage("投了"));
                }
            }
        }

        [Fact]
        public void FloodgateDialogLogsInWithFloodgateDataAndDebugWindowShowsTraffic()
        {
            ProgramFixture.Reset();
            using (var server = new CsaServer(10, 1))
            {
                ProgramFixture.OnUi(() =>
                {
                    // Makes sure at least one engine is registered before the dialog opens.
                    if (Global.EngineDataList.Count == 0) Global.EngineDataList.Add(ProgramFixture.EngineData);
                    // Points the Floodgate settings at the local server.
                    Global.Settings.CD_FloodgateServerAddress = "127.0.0.1";
                    Global.Settings.CD_FloodgateServerPortString = server.Port.ToString();
                    Global.Settings.CD_FloodgateLoginName = "flood";
                    Global.Settings.CD_FloodgatePassword = "secret";
                });
                // The debug window is opened before the login so it records the traffic.
                ProgramFixture.Execute(LibCommands.OpenDebugWindow);
                var dialog = ProgramFixture.ShowModal<CsaGameDialog>(() => Commands.OpenFloodgateGameDialog.Execute());
                ProgramFixture.OnUi(() =>
                {
                    // The dialog's view model holds the very connect data object of the settings.
                    Assert.Same(Global.Settings.CD_FloodgateConnectData, dialog.ViewModel.ConnectData);
                    dialog.AcceptButton.PerformClick();
                });

                Assert.True(ProgramFixture.WaitFor(() => server.Logged("LOGIN:flood OK")), "the program did not log in");
                // OK saved the floodgate connect data.
                Assert.Equal("flood", ProgramFixture.OnUi(() => Settings.Load().CD_FloodgateLoginName));
                Assert.Equal(AppModeType.CsaGame, ProgramFixture.OnUi(() => AppMode.CurrentType));
                // No opponent connects, so the program stays in the waiting dialog showing
                // "対局待ち中".
                Assert.True(ProgramFixture.WaitFor(() => Application.OpenForms.OfType<CsaWaitDialog>().Any(d => d.DialogText == "対局待ち中")));
                var debugForm = ProgramFixture.WaitForForm<DebugForm>();
                var debugText = ProgramFixture.OnUi(() => ProgramFixture.Field<TextBox>(debugForm, "textBox").Text);
                // The login line is shown with the password masked, and the real password must
                // appear nowhere in the window.
                Assert.Contains("CSA< LOGIN flood ********", debugText);
                Assert.Contains("CSA> LOGIN:flood OK", debugText);
                Assert.DoesNotContain("secret", debugText);

                ProgramFixture.Execute(Commands.Interrupt);
                // Interrupt ends the wait: the mode goes back to None and the wait dialog closes.
                Assert.True(ProgramFixture.WaitFor(() => AppMode.CurrentType == AppModeType.None && !Application.OpenForms.OfType<CsaWaitDialog>().Any()));
                ProgramFixture.OnUi(() => debugForm.Close());
            }
        }
    }
}
