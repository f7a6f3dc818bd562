// Stand-in CSA game server for local runs and tests; not a real server: it pairs two logins and relays moves, judging no rules.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CsaServer
{
    /// <summary>One connection; Name is set by LOGIN, Game while it is paired.</summary>
    sealed class Player
    {
        public TcpClient Tcp;
        public string Tag;
        public string Name;
        public Game Game;
        public int Side;
        public bool Agreed;
    }

    sealed class Game
    {
        public string Id;
        public readonly Player[] Players = new Player[2];
        public bool Started;
        public int Turn;
        public readonly int[] Left = new int[2];
        public readonly Stopwatch Clock = new Stopwatch();
    }

    /// <summary>
    /// usage: CsaServer.exe port [total-seconds] [byoyomi-seconds]. Every connection has its own reader
    /// thread; all state is changed under one lock.
    /// </summary>
    static class Program
    {
        const string Summary =
            "BEGIN Game_Summary\nProtocol_Version:1.2\nProtocol_Mode:Server\nFormat:Shogi 1.0\n" +
            "Declaration:Jishogi 1.1\nGame_ID:{0}\nName+:{1}\nName-:{2}\nYour_Turn:{3}\nRematch_On_Draw:NO\n" +
            "To_Move:+\nBEGIN Time\nTime_Unit:1sec\nTotal_Time:{4}\nByoyomi:{5}\nLeast_Time_Per_Move:1\n" +
            "END Time\nBEGIN Position\n" +
            "P1-KY-KE-GI-KI-OU-KI-GI-KE-KY\n" +
            "P2 * -HI *  *  *  *  * -KA * \n" +
            "P3-FU-FU-FU-FU-FU-FU-FU-FU-FU\n" +
            "P4 *  *  *  *  *  *  *  *  * \n" +
            "P5 *  *  *  *  *  *  *  *  * \n" +
            "P6 *  *  *  *  *  *  *  *  * \n" +
            "P7+FU+FU+FU+FU+FU+FU+FU+FU+FU\n" +
            "P8 * +KA *  *  *  *  * +HI * \n" +
            "P9+KY+KE+GI+KI+OU+KI+GI+KE+KY\n" +
            "P+\nP-\n+\nEND Position\nEND Game_Summary";

        static readonly object gate = new object();
        static readonly List<Player> waiting = new List<Player>();
        static readonly List<Game> games = new List<Game>();
        static readonly Regex moveRegex = new Regex(@"^[+-]\d{4}[A-Z]{2}$");
        static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
        static int totalTime = 600, byoyomi = 10, gameCount, connCount;
        static Timer clockTimer;

        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port)
                || (args.Length > 1 && !int.TryParse(args[1], out totalTime))
                || (args.Length > 2 && !int.TryParse(args[2], out byoyomi)))
            {
                Console.Error.WriteLine("usage: CsaServer.exe <port> [total-seconds] [byoyomi-seconds]");
                return 2;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // Port 0 picks a free port; the line tells which.
            Console.WriteLine("listening " + ((IPEndPoint)listener.LocalEndpoint).Port);
            clockTimer = new Timer(_ => CheckClocks(), null, 100, 100);
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                var p = new Player { Tcp = tcp, Tag = "#" + (++connCount) };
                new Thread(() => Serve(p)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Player p)
        {
            try
            {
                var reader = new StreamReader(p.Tcp.GetStream(), utf8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (gate)
                    {
                        Log(p, "<", line);
                        if (!Handle(p, line.Trim()))
                            break;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
            lock (gate)
            {
                Leave(p);
            }
        }

        /// <summary>Handles one line; false closes the connection.</summary>
        static bool Handle(Player p, string line)
        {
            if (line.Length == 0)
                return true;
            var words = line.Split(' ');
            if (p.Name == null)
            {
                if (words[0] != "LOGIN")
                    return true;
                if (words.Length < 3)
                {
                    Send(p, "LOGIN:incorrect");
                    return true;
                }
                // The third word, the password, must be present but is never checked here, whereas
                // a CSA server verifies it before accepting the login.
                p.Name = p.Tag = words[1];
                Send(p, "LOGIN:" + p.Name + " OK");
                waiting.Add(p);
                Pair();
                return true;
            }
            if (line == "LOGOUT")
            {
                Send(p, "LOGOUT:completed");
                return false;
            }

            var g = p.Game;
            if (g == null)
                return true;
            if (!g.Started)
            {
                if (words[0] == "AGREE")
                {
                    p.Agreed = true;
                    if (g.Players[p.Side ^ 1].Agreed)
                    {
                        SendBoth(g, "START:" + g.Id);
                        g.Started = true;
                        games.Add(g);
                        g.Clock.Restart();
                    }
                }
                else if (words[0] == "REJECT")
                {
                    SendBoth(g, "REJECT:" + g.Id + " by " + p.Name);
                    Drop(g);
                }
                return true;
            }

            if (line.StartsWith("%CHUDAN"))
            {
                End(g, -1, "#CHUDAN");
                return true;
            }
            int used;
            if (p.Side != g.Turn || TimedOut(g, out used))
                return true;
            if (line.StartsWith("%TORYO"))
            {
                SendBoth(g, "%TORYO,T" + used);
                End(g, p.Side ^ 1, "#RESIGN");
            }
            else if (line.StartsWith("%KACHI"))
            {
                SendBoth(g, "%KACHI,T" + used);
                End(g, p.Side, "#JISHOGI");
            }
            else
            {
                // A comment after the move (",'* ..." or " '* ...") is not relayed.
                var move = line.Split(',', ' ', '\t')[0];
                // A malformed move, or a move of the wrong colour, is dropped without any reply,
                // as is a line sent out of turn. A CSA server instead answers an illegal move with
                // #ILLEGAL_MOVE and ends the game.
                if (!moveRegex.IsMatch(move) || move[0] != "+-"[p.Side])
                    return true;
                SendBoth(g, move + ",T" + used);
                g.Left[g.Turn] = Math.Max(0, g.Left[g.Turn] - used);
                g.Turn ^= 1;
                g.Clock.Restart();
            }
            return true;
        }

        /// <summary>Pairs the first two waiting logins (first = Black) and sends both the summary.</summary>
        static void Pair()
        {
            while (waiting.Count >= 2)
            {
                var g = new Game { Id = "local-" + (++gameCount) + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") };
                for (int i = 0; i < 2; i++)
                {
                    var q = waiting[0];
                    waiting.RemoveAt(0);
                    g.Players[i] = q;
                    g.Left[i] = totalTime;
                    q.Game = g;
                    q.Side = i;
                    q.Agreed = false;
                }
                foreach (var q in g.Players)
                {
                    var text = string.Format(Summary, g.Id, g.Players[0].Name, g.Players[1].Name,
                                             "+-"[q.Side], totalTime, byoyomi);
                    foreach (var line in text.Split('\n'))
                        Send(q, line);
                }
            }
        }

        static void CheckClocks()
        {
            lock (gate)
            {
                int used;
                foreach (var g in games.ToArray())
                    TimedOut(g, out used);
            }
        }

        /// <summary>
        /// Time used by the side to move in whole seconds (at least 1); ends the game when its total
        /// plus byoyomi is spent.
        /// </summary>
        static bool TimedOut(Game g, out int used)
        {
            var elapsed = g.Clock.Elapsed.TotalSeconds;
            used = Math.Max(1, (int)elapsed);
            if (elapsed < g.Left[g.Turn] + byoyomi)
                return false;
            End(g, g.Turn ^ 1, "#TIME_UP");
            return true;
        }

        /// <summary>Sends the reason to both, then #WIN / #LOSE unless winner is -1.</summary>
        static void End(Game g, int winner, string reason)
        {
            SendBoth(g, reason);
            if (winner >= 0)
            {
                Send(g.Players[winner], "#WIN");
                Send(g.Players[winner ^ 1], "#LOSE");
            }
            Drop(g);
        }

        static void Drop(Game g)
        {
            games.Remove(g);
            foreach (var q in g.Players)
                q.Game = null;
        }

        /// <summary>A closed connection: an unfinished game is ended for the other player.</summary>
        static void Leave(Player p)
        {
            waiting.Remove(p);
            var g = p.Game;
            if (g != null)
            {
                var other = g.Players[p.Side ^ 1];
                Send(other, g.Started ? "#CHUDAN" : "REJECT:" + g.Id + " by " + p.Name);
                Drop(g);
            }
            p.Tcp.Close();
            Log(p, "-", "closed");
        }

        static void SendBoth(Game g, string line)
        {
            foreach (var q in g.Players)
                Send(q, line);
        }

        static void Send(Player p, string line)
        {
            Log(p, ">", line);
            try
            {
                var bytes = utf8.GetBytes(line + "\n");
                p.Tcp.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                // A lost connection is seen and handled by its reader thread.
            }
        }

        static void Log(Player p, string dir, string line)
        {
            Console.Error.WriteLine(p.Tag + " " + dir + " " + line);
        }
    }
}
