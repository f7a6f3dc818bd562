/*
 * Runs one text-protocol connection through the states Initial, Connected, WaitingGame and
 * InTheGame. Connect opens a TCP socket within a timeout and starts an asynchronous receive loop.
 * Login sends the LOGIN line and blocks until the receive thread reports the reply through
 * loginEvent. Received bytes are buffered, split at '\n', decoded as UTF-8 and dispatched by the
 * current State. Game summary lines fill GameData, the end of the summary sends AGREE, and START:
 * switches to InTheGame and raises GameStarted. After that, every line is passed on through
 * GameCommandReceived. A zero-byte read resets the state to Initial and raises Disconnected.
 */
namespace WhaleWatcher.Csa
{
    using System;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Ragnarok.ObjectModel;
    using Ragnarok.Shogi;
    using Ragnarok.Shogi.File;
    using Ragnarok.Shogi.Csa;
    using Ragnarok.Utility;
    using Ragnarok;
    using WhaleLibrary;

    /// <summary>
    /// CSAサーバーとの対局コマンドのイベントデータ
    /// </summary>
    public sealed class CsaCommandEventArgs : EventArgs
    {
        public CsaCommandEventArgs(string command)
        {
            Command = command;
        }

        /// <summary>
        /// 受信したCSAサーバーからのコマンド
        /// </summary>
        public string Command { get; private set; }
    }

    /// <summary>
    /// CSAサーバーとの接続を表します
    /// </summary>
    public sealed class CsaClient : NotifyObject
    {
        // プロパティなど
        public readonly int DefaultPort = 4081; // 既定のポート番号
        /// <summary>
        /// Bounds how long Connect waits for the TCP connection; LoginTimeout bounds how long Login
        /// waits for the server's reply.
        /// </summary>
        public readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(5);
        public readonly TimeSpan LoginTimeout = TimeSpan.FromSeconds(5);

        // ソケットなど
        Socket socket = null;
        /// <summary>
        /// Set by Disconnect. While it is true, SendCommand throws and BeginRecv stops re-arming;
        /// Connect resets it to false.
        /// </summary>
        bool shutdown = false;

        // 受信用の変数など
        readonly BinarySplitReader reader = new BinarySplitReader(2048);
        /// <summary>
        /// One read fills at most this buffer; bytes of an unfinished line wait in reader until
        /// their newline arrives.
        /// </summary>
        readonly byte[] readBuffer = new byte[256];

        /// <summary>
        /// Signalled by the receive thread whether the login succeeded or failed, so Login tells
        /// the two apart by checking State after waking.
        /// </summary>
        readonly ManualResetEventSlim loginEvent = new ManualResetEventSlim();

        public CsaClient()
        {
            // Gives TryParseCommand a target even if summary lines arrive before any BEGIN
            // Game_Summary.
            GameData = new CsaGameData();
        }

        /// <summary>
        /// 切断したときに発生されるイベント
        /// </summary>
        public event EventHandler Disconnected;
        /// <summary>
        /// 対局が始まったときに発生されるイベント
        /// </summary>
        public event EventHandler GameStarted;

        /// <summary>
        /// コマンドを受信したときに発生するイベント。
        /// このイベントでは全てのコマンドが発生するわけではなく、
        /// CSAサーバーとの対局に関わるコマンドに限定される。
        /// </summary>
        public event EventHandler<CsaCommandEventArgs> GameCommandReceived;

        /// <summary>
        /// 対局の情報を取得します
        /// </summary>
        public CsaGameData GameData
        {
            get { return GetValue<CsaGameData>("GameData"); }
            private set { SetValue("GameData", value); }
        }

        /// <summary>
        /// CSAサーバーの接続状態を取得します
        /// </summary>
        public CsaState State
        {
            get { return GetValue<CsaState>("State"); }
            private set { SetValue("State", value); }
        }

        public string ServerAddress
        {
            get { return GetValue<string>("ServerAddress"); }
            private set { SetValue("ServerAddress", value); }
        }

        public int ServerPort
        {
            get { return GetValue<int>("ServerPort"); }
            private set { SetValue("ServerPort", value); }
        }

        public string LoginName
        {
            get { return GetValue<string>("LoginName"); }
            private set { SetValue("LoginName", value); }
        }

        public string Password
        {
            get { return GetValue<string>("Password"); }
            private set { SetValue("Password", value); }
        }

        /// <summary>
        /// CSAサーバーに接続を要求します
        /// </summary>
        /// <param name="address">サーバーのホスト名</param>
        /// <param name="port">サーバーのポート番号</param>
        /// <param name="loginName">ログイン名(CSAモードではここで名称を通知します)</param>
        /// <param name="password">ログインパスワード</param>
        public void Connect(string address, int port, string loginName, string password)
        {
            // Arguments are checked before the lock is taken, so bad input changes no state.
            if (string.IsNullOrEmpty(address))
                throw new ArgumentException("address");
            if (string.IsNullOrEmpty(loginName))
                throw new ArgumentException("loginName");
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("password");

            using (LazyLock())
            {
                // Only an Initial client may connect; OnDisconnected returns the state to Initial,
                // which makes the client reusable.
                if (State != CsaState.Initial)
                    throw new WhaleWatcherException("すでにCSAサーバーと接続中です。");

                var newSocket
                    = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Disables Nagle batching, so each short command line goes out at once.
                newSocket.NoDelay = true;

                // When WaitOne times out it returns false and the method closes the new socket
                // and throws; the fields and State stay as they were, still Initial.
                var connectOk = newSocket.BeginConnect(address, port, null, null)
                    .AsyncWaitHandle.WaitOne(ConnectTimeout);
                if (!(connectOk && newSocket.Connected))
                {
                    newSocket.Close();
                    throw new WhaleWatcherException("CSAサーバーが見つかりません。アドレスなどを確認してみてください ( ;∀;)");
                }

                // The fields are assigned only after a successful connection.
                this.socket = newSocket;
                this.shutdown = false;
                ServerAddress = address;
                ServerPort = port;
                LoginName = loginName;
                Password = password;
                State = CsaState.Connected;
            }

            // Called outside the lock; from here on, reads complete on a thread-pool callback.
            BeginRecv();
        }

        /// <summary>
        /// CSAサーバーにログインします。
        /// </summary>
        public void Login()
        {
            using (LazyLock())
            {
                if (State != CsaState.Connected)
                    throw new WhaleWatcherException("CSAサーバーとの接続状態が正しくありません。");

                // Reset before sending, so a signal left over from an earlier attempt is not taken
                // as this reply.
                loginEvent.Reset();
                var command = string.Format("LOGIN {0} {1}", LoginName, Password);
                SendCommand(command);
            }

            // 受信応答を待つ
            if (!loginEvent.Wait(LoginTimeout))
                throw new WhaleWatcherException("ログイン処理がタイムアウトしました ((+_+))");
            // The wait runs outside the lock, leaving locked calls free to run meanwhile. A reply
            // other than LOGIN:name OK sets State to Initial, and this check turns that into a
            // failure.
            if (State != CsaState.WaitingGame)
                throw new WhaleWatcherException("ログイン処理に失敗しました ((+_+))");
        }

        /// <summary>
        /// 接続を停止する
        /// </summary>
        public void Disconnect()
        {
            using (LazyLock())
            {
                if (socket == null)
                    return;
                
                // The socket is only shut down here. Closing it, the reset to Initial and the
                // Disconnected event are left to OnDisconnected, which the receive path calls when
                // a read returns zero bytes.
                socket.Shutdown(SocketShutdown.Both);
                socket.Disconnect(false);
                shutdown = true;
            }
        }

        /// <summary>
        /// ソケットが切断されたとき
        /// </summary>
        void OnDisconnected()
        {
            using (LazyLock())
            {
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                State = CsaState.Initial;
            }
            // Raised after the lock is released, so handlers do not run while holding it.
            Disconnected.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// <para>CSAサーバーから受信した文字列を処理する。</para>
        /// <para>処理できない場合は例外を発生させる。</para>
        /// </summary>
        void HandleCsaCommand(string command)
        {
            // The exception escapes to HandleRecvCommand's catch; any lines still buffered wait
            // for the next read.
            if (State == CsaState.Initial)
                throw new InvalidOperationException("CSAサーバーに接続していません。");
            
            // Only leading whitespace is trimmed; all handlers match by StartsWith, so trailing
            // characters do not matter.
            var c = command.TrimStart('\r', '\n', '\t', ' ');
            switch (State)
            {
            case CsaState.Connected: HandleCommand_Connected(c); break;
            case CsaState.WaitingGame: HandleCommand_WaitingGame(c); break;
            case CsaState.InTheGame: HandleCommand_InTheGame(c); break;
            }
        }

        void HandleCommand_Connected(string command)
        {
            // Prefix match: for the login name player1, a line beginning with LOGIN:player1 OK
            // succeeds, and anything else drops the state back to Initial. Either way, the waiting
            // Login is then woken.
            var loginOk = string.Format("LOGIN:{0} OK", LoginName);
            if (!command.StartsWith(loginOk))
            {
                Log.Error("CSAサーバーへのログインに失敗しました。");
                State = CsaState.Initial;
            }
            else
            {
                State = CsaState.WaitingGame;
            }
            // ログイン応答を待機しているスレッドに伝達する
            loginEvent.Set();
        }

        void HandleCommand_WaitingGame(string command)
        {
            // A new summary replaces GameData, so values from an earlier summary do not carry
            // over. Lines that match no marker go to TryParseCommand, and its result is ignored.
            if (command.StartsWith("BEGIN Game_Summary"))
            {
                GameData = new CsaGameData();
            }
            else if (command.StartsWith("END Game_Summary"))
            {
                // AGREE is sent from the receive thread; SendCommand takes the lock itself.
                SendCommand("AGREE");
            }
            else if (command.StartsWith("START:"))
            {
                // State changes before the event is raised, so GameStarted handlers already see
                // InTheGame and the next line is routed as a game command.
                State = CsaState.InTheGame;
                GameStarted.SafeRaiseEvent(this, EventArgs.Empty);
            }
            else
            {
                GameData.TryParseCommand(command);
            }
        }
        
        void HandleCommand_InTheGame(string command)
        {
            // Every line is passed on as-is, without parsing.
            GameCommandReceived.SafeRaiseEvent(this, new CsaCommandEventArgs(command));
        }

        /// <summary>
        /// 改行文字はこのメソッド側で自動付加する
        /// </summary>
        public void SendCommand(string command)
        {
            // A null command is ignored without error.
            if (command == null)
                return;

            using (LazyLock())
            {
                if (shutdown)
                    throw new InvalidOperationException("ソケットはシャットダウン中です。");
                if (socket == null)
                    throw new InvalidOperationException("ソケットが設定されていません。");

                var commandLine = command + '\n';
                var bytes = Encoding.UTF8.GetBytes(commandLine);
                // The password is masked in the debug log only; the real line, with the password,
                // is still what is sent.
                var logCommand = command.StartsWith("LOGIN ")
                    ? string.Format("LOGIN {0} ********", LoginName)
                    : command;
                LibGlobal.DebugFormViewModel.AddLine(logCommand, "CSA", false);
                // Sends happen under the lock, so concurrent callers are serialized.
                socket.Send(bytes, 0, bytes.Count(), SocketFlags.None);
            }
        }

        /// <summary>
        /// コマンドの受信を開始する
        /// </summary>
        public void BeginRecv()
        {
            try
            {
                // A missing or shut-down socket ends the receive loop quietly, without raising
                // Disconnected.
                if (socket == null)
                    return;
                if (shutdown)
                    return;
                socket.BeginReceive(readBuffer, 0, readBuffer.Count(),
                                    SocketFlags.Partial, HandleRecvCommand, null);
            }
            catch (Exception ex)
            {
                // A failure to start a read is treated as a disconnection.
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "コマンドの受信開始処理に失敗しました。");
                OnDisconnected();
            }
        }

        /// <summary>
        /// コマンドを処理し、BeginRecvを呼ぶ
        /// </summary>
        /// <param name="ar"></param>
        void HandleRecvCommand(IAsyncResult ar)
        {
            try
            {
                // Zero bytes means the peer closed the connection; the loop is not re-armed after
                // that.
                var recv_size = socket.EndReceive(ar);
                if (recv_size == 0)
                {
                    OnDisconnected();
                    return;
                }

                // Every complete line in the buffer is handled, and a line split across reads
                // stays buffered. For example, reads of "LOGIN:a O" and then "K\n" yield a single
                // command on the second read.
                reader.Write(readBuffer, 0, recv_size);
                while (true)
                {
                    var bytes = reader.ReadUntil((byte)'\n');
                    if (bytes == null)
                        break;

                    var command = Encoding.UTF8.GetString(bytes);
                    LibGlobal.DebugFormViewModel.AddLine(command, "CSA", true);
                    HandleCsaCommand(command);
                }
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                // An exception from one line is logged and the loop continues; lines after it in
                // the same read stay buffered until more data arrives.
                Log.ErrorException(ex, "コマンドの受信完了処理に失敗しました。");
            }
            // Re-arms the read for the next chunk.
            BeginRecv();
        }
    }
}
