/*
 * Serves a growing KIF kifu over local HTTP and checks watch mode against it. The mode loads the
 * first two moves and analyzes the position. As the served text grows, it plays the new moves onto
 * the board and analyzes again. When the resignation arrives, the mode ends itself. Starting watch
 * on a kifu that already ends shows a message and leaves the mode. Between steps the test swaps
 * the server's Text, then polls with WaitFor, since the mode fetches on its own interval.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleWatcher.AppModes;
using WhaleWatcher.Usi;
using WhaleWatcher.ViewModel;
using Xunit;

namespace WhaleWatcher.Tests
{
    public class WatchTests
    {
        /// <summary>
        /// The player names here are read back as the board's player names, for example Sente as
        /// BlackPlayerName.
        /// </summary>
        private const string Header = "先手：Sente\r\n後手：Gote\r\n手数----指手---------消費時間--\r\n";
        /// <summary>
        /// Four moves followed by the resignation, so Kif(5) is a finished game and Kif(4) or less
        /// is still running.
        /// </summary>
        private static readonly string[] Moves = { "７六歩(77)", "３四歩(33)", "２六歩(27)", "８四歩(83)", "投了" };

        private static string Kif(int count)
        {
            // Each row is the move number right-aligned to width 4, the move, then the move's time
            // and the running total. For example i = 0 gives "   1 ７六歩(77)   ( 0:01/00:00:01)".
            return Header + string.Concat(Moves.Take(count).Select((m, i) => $"{i + 1,4} {m}   ( 0:01/00:00:0{i + 1})\r\n"));
        }

        /// <summary>Serves the kifu text of the moment on a free loopback port, in Shift_JIS.</summary>
        private sealed class KifuServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public volatile string Text;

            public KifuServer()
            {
                // Port 0 lets the system choose a free loopback port. The probe is stopped so
                // HttpListener can take that port. The prefix must end in "/", and the file name
                // is appended only to the Url handed out.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                Url += "kifu.kif";
                listener.Start();
                // A background thread answers every request with the Text of that moment in code
                // page 932. Text is volatile so swaps made by the test thread are seen. Closing
                // the listener makes GetContext throw, which ends the loop.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var context = listener.GetContext();
                            var bytes = Encoding.GetEncoding(932).GetBytes(Text);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { } // stopped
                }) { IsBackground = true }.Start();
            }

            public string Url { get; private set; }

            public void Dispose()
            {
                listener.Close();
            }
        }

        private static void StartWatch(KifuServer server)
        {
            // WatchInterval 1 keeps fetches frequent. IsModeAutoEnd lets the mode leave itself
            // when the kifu ends, which the test waits for.
            var engine = UsiEngineHolder.Create(ProgramFixture.EngineData, "watch");
            ProgramFixture.OnUi(() => AppWatchMode.GotoWatchMode(new[] { engine },
                new WatchDialogViewModel(Global.Settings) { KifuUrl = server.Url, WatchInterval = 1, IsModeAutoEnd = true }));
        }

        [Fact]
        public void WatchReadsTheKifuAnalyzesItAndTakesNewMoves()
        {
            ProgramFixture.Reset();
            using (var server = new KifuServer { Text = Kif(2) })
            {
                StartWatch(server);
                Assert.Equal(AppModeType.Watch, ProgramFixture.OnUi(() => AppMode.CurrentType));
                // After two moves Black is to move, so every analysis item must be about a Black
                // move.
                Assert.True(ProgramFixture.WaitFor(() => ProgramFixture.MainForm.ShogiElement.Board.MoveCount == 2 &&
                    AnalyzeTests.Items().Any() && AnalyzeTests.Items().All(i => i.CurrMove.BWType == BWType.Black)), "first kifu");
                Assert.Equal("Sente", ProgramFixture.OnUi(() => LibGlobal.MainBoardModel.BlackPlayerName));

                // New moves are played onto the board, the current move follows and they are analyzed.
                server.Text = Kif(3);
                // NodeListCount 4 is the start node plus three moves. AutoPlayManager no longer
                // playing means the new move has finished being played onto the board.
                Assert.True(ProgramFixture.WaitFor(() => LibGlobal.NodeTree.NodeListCount == 4 &&
                    ProgramFixture.MainForm.ShogiElement.Board.MoveCount == 3 && LibGlobal.NodeTree.MoveCount == 3 &&
                    !LibGlobal.AutoPlayManager.IsPlaying, 20), "new moves");
                // With three moves played White is to move, so the new analysis items are all
                // White moves.
                Assert.True(ProgramFixture.WaitFor(() => AnalyzeTests.Items().Any() &&
                    AnalyzeTests.Items().All(i => i.CurrMove.BWType == BWType.White)), "analyzed");
                // The game ends while watched: the last moves are played and the mode ends.
                server.Text = Kif(5);
                Assert.True(ProgramFixture.WaitFor(() => AppMode.CurrentType == AppModeType.None, 20), "end of game");
                // The current node is the resignation, which is a special move.
                Assert.True(ProgramFixture.OnUi(() => LibGlobal.NodeTree.CurrNode.Move.IsSpecialMove));

                // A game that has already ended: the message, and the mode ends.
                ProgramFixture.TakeMessages();
                server.Text = Kif(5);
                StartWatch(server);
                Assert.Contains("この対局はすでに終了しています。", ProgramFixture.WaitForMessage("この対局はすでに終了しています。"));
                Assert.True(ProgramFixture.WaitFor(() => AppMode.CurrentType == AppModeType.None), "the ended game");
            }
        }
    }
}
