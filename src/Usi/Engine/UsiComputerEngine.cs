/*
 * Runs a USI shogi engine either as a local process or as a remote command over SSH, and talks to
 * it through a LineCommandIO that writes command lines and raises an event for each line it
 * receives. OnConnect builds the transport. The base class's state steps then call OnGoState,
 * which sends usi, isready and usinewgame, and the usiok and readyok replies come back through
 * OnHandleUsiCommand and finish those steps with EndGoState. During a game, OnStartThink sends the
 * position and a go command, and info and bestmove lines are parsed against CurrBoard into think
 * reports, engine properties and the final EndThink result. The option list, the translation
 * dictionary and the connection fields are shared state that OnDisconnect tears down in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Renci.SshNet;
using Ragnarok;
using Ragnarok.Shogi;
using Ragnarok.Shogi.Sfen;
using Ragnarok.Utility;
using WhaleWatcher.Model;

namespace WhaleWatcher.Usi.Engine
{
    /// <summary>
    /// USIプロトコルでコンピュータエンジンを実現します。
    /// </summary>
    public class UsiComputerEngine : UsiEngine
    {
        /// <summary>
        /// 原表記をキーにした翻訳辞書を取得または設定します。
        /// </summary>
        private Dictionary<string, string> translationDic = new Dictionary<string, string>();

        /// <summary>
        /// コマンド送受信オブジェクトを取得または設定します。
        /// </summary>
        private LineCommandIO commandIO = null;

        /// <summary>
        /// 実行ファイルのプロセスを取得または設定します。
        /// </summary>
        private Process exeProcess = null;

        /// <summary>
        /// SSH接続を取得または設定します。
        /// </summary>
        private SshClient sshClient = null;

        /// <summary>
        /// SSHコマンドを取得または設定します。
        /// </summary>
        private SshCommand sshCommand = null;
        
        /// <summary>
        /// USIエンジンに接続情報を指定してUSIエンジンオブジェクトのインスタンスを初期化します。
        /// </summary>
        /// <param name="data">USIエンジンの情報。</param>
        public UsiComputerEngine(UsiEngineData data)
            : base(data.Id, UsiEngineType.Computer)
        {
            // The connection data must be present and must name a connection type, because
            // OnConnect can start nothing for None.
            if (data.ConnectData == null)
                throw new ArgumentNullException("data.ConnectData");

            if (data.ConnectData.ConnectType == UsiConnectType.None)
                throw new ArgumentException("data.ConnectData");

            Name = data.Name;
            Author = data.Author;
            // ConnectData is cloned, so later edits to the caller's data do not change how this
            // engine connects. The saved options are copied into a new list of the same elements.
            ConnectData = data.ConnectData.Clone();
            DefaultOptionList = data.OptionList.ToList();
            StateChangeTimeout = data.StateChangeTimeout;
            IsLowPriority = data.IsLowPriority;

            // 優先順位が変更されたら、プロセスの優先順位を切り替え。
            AddPropertyChangedHandler("IsLowPriority", (_, __) =>
            {
                // Reapplies the priority to exeProcess whenever the IsLowPriority property reports
                // a change.
                SetProcessPriority(exeProcess, IsLowPriority);
            });
        }

        #region 接続と切断

        /// <summary>
        /// USIエンジンとの接続処理を行います。
        /// </summary>
        protected override void OnConnect()
        {
            // The base step runs first, and the new transport is then built for the configured
            // connection type.
            base.OnConnect();

            LineCommandIO newCommandIO;

            switch (ConnectData.ConnectType)
            {
                    // 実行ファイル？
                case UsiConnectType.Exe:
                    {
                        newCommandIO = OnConnectExe();
                        break;
                    }

                    // SSH？
                case UsiConnectType.Ssh:
                    newCommandIO = OnConnectSsh();
                    break;

                default:
                    throw new InvalidOperationException("不明なUsiConnectTypeの値です。");
            }

            // The old transport is disposed only after the new one has been built, so an exception
            // while starting the process or connecting over SSH leaves the fields as they were.
            if (commandIO != null)
            {
                commandIO.Dispose();
                commandIO = null;
            }

            commandIO = newCommandIO;
            // Receiving starts only after the field is assigned, so a line that arrives at once
            // goes to the handlers wired in CreateLineCommandIO while SendCommand already uses the
            // new transport.
            commandIO.BeginRecv();
        }

        /// <summary>
        /// ローカルマシン上の実行ファイルへの接続処理を行います。
        /// </summary>
        /// <returns>USIコマンドIO。</returns>
        private LineCommandIO OnConnectExe()
        {
            // An empty working directory falls back to the executable's directory. For example, an
            // engine at bin/foo.exe with no working directory set runs in bin.
            string workingDir = string.IsNullOrEmpty(ConnectData.ExeWorkingDir) ?
                Path.GetDirectoryName(ConnectData.ExeFilePath) : ConnectData.ExeWorkingDir;

            // プロセスを開始。
            var startInfo = new ProcessStartInfo()
            {
                FileName = ConnectData.ExeFilePath,
                WorkingDirectory = workingDir,
                Arguments = ConnectData.ExeArguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = false,
                RedirectStandardInput = true,
            };

            // Standard input and output are redirected because they carry the USI protocol.
            // Standard error is not redirected, and no window is created.
            var process = new Process() { StartInfo = startInfo };
            // If Start throws, no field has been assigned yet, so the engine keeps no process and
            // no transport.
            process.Start();

            // GUI操作などが重かったらいやじゃ。
            SetProcessPriority(process, IsLowPriority);

            // 翻訳ファイルを開く。
            translationDic = OpenTranslationFile(ConnectData.ExeFilePath, workingDir);

            // コマンド送受信クラスを作成。
            var commandIO = CreateLineCommandIO(process.StandardOutput.BaseStream,
                process.StandardInput.BaseStream, true);

            // プロセスを保持する。
            exeProcess = process;

            // The engine's stdout is the stream read for commands and its stdin the stream written
            // to. Local processes pass true for isReadSizeZeroDisconnect, while SSH passes false.
            return commandIO;
        }

        /// <summary>
        /// SSH経由の実行ファイルへの接続処理を行います。
        /// </summary>
        /// <returns>USIコマンドIO。</returns>
        private LineCommandIO OnConnectSsh()
        {
            // SSH接続を開く。
            SshClient sshClient;

            // 秘密鍵が指定されている？
            if (!string.IsNullOrEmpty(ConnectData.SshKeyFile))
            {
                // With a key file, the passphrase field unlocks the private key. In the next
                // branch the same field is used as the password.
                var keyFile = new PrivateKeyFile(ConnectData.SshKeyFile, ConnectData.SshPassPhrase);
                sshClient = new SshClient(ConnectData.SshHost, ConnectData.SshPort, ConnectData.SshUserName, new[] { keyFile });
            }
            // パスフレーズがあるからパスワード認証？
            else if (!string.IsNullOrEmpty(ConnectData.SshPassPhrase))
            {
                // With no key file but a passphrase, password authentication is used, and the
                // passphrase field serves as the password.
                sshClient = new SshClient(ConnectData.SshHost, ConnectData.SshPort, ConnectData.SshUserName, ConnectData.SshPassPhrase);
            }
            // 秘密鍵もパスフレーズも省略されたら、大域認証。
            else
            {
                // With neither set, an empty array of key files is passed, so this code supplies
                // no key and no password.
                sshClient = new SshClient(ConnectData.SshHost, ConnectData.SshPort, ConnectData.SshUserName, new PrivateKeyFile[] { });
            }

            try
            {
                sshClient.Connect();
            }
            catch
            {
                // A failed connection is released before the error leaves.
                sshClient.Dispose();
                throw;
            }

            // SSHコマンドを作成して、Usiコマンド送受信クラスを作成。
            var sshCommand = sshClient.CreateCommand(ConnectData.SshCommand);
            // The remote command's output stream is read for engine lines, and an SshCommandStream
            // around the command is written to. Because a zero-size read is not treated as a
            // disconnect here, the end of the remote command is reported by the BeginExecute
            // callback below.
            var commandIO = CreateLineCommandIO(sshCommand.OutputStream, new SshCommandStream(sshCommand), false);

            // リモートプロセスが勝手に終了してしまったときに、切断する。
            sshCommand.BeginExecute(delegate(IAsyncResult _)
            {
                // コマンドの実行を終了。
                var cmd = this.sshCommand;
                // The callback reads the field when it runs, not the local variable. After
                // OnDisconnect has cleared the field, only Disconnect(false) runs.
                if (cmd != null)
                {
                    cmd.EndExecute(_);
                }

                // Usiエンジンを切断。
                Disconnect(false);
            });

            // 接続とコマンドを保持する。
            this.sshClient = sshClient;
            // The fields are set only after BeginExecute. If the remote command ends before this
            // line, the callback sees a null field and skips EndExecute.
            this.sshCommand = sshCommand;

            return commandIO;
        }

        /// <summary>
        /// プロセスの優先度を設定します。
        /// </summary>
        /// <param name="isLow">優先度を低くする場合は true。比較的高くする場合は false。</param>
        private void SetProcessPriority(Process process, bool isLow)
        {
            // A null process is rejected with ArgumentNullException. Exceptions from setting
            // PriorityClass, for example on a process that has already exited, are logged rather
            // than thrown.
            if (process == null)
                throw new ArgumentNullException("process");

            // GUI操作などが重かったらいやじゃ。
            try
            {
                // BelowNormal is used when isLow is true and Normal otherwise; no other class is
                // ever set.
                process.PriorityClass = isLow ?
                    ProcessPriorityClass.BelowNormal :
                    ProcessPriorityClass.Normal;
            }
            catch (Exception e)
            {
                Log.ErrorException(e, "エンジンの実行優先順位を下げることができませんでした；；");
            }
        }

        /// <summary>
        /// コマンドIOを作成します。
        /// </summary>
        /// <param name="output"></param>
        /// <param name="input"></param>
        /// <param name="isReadSizeZeroDisconnect"></param>
        /// <returns></returns>
        private LineCommandIO CreateLineCommandIO(Stream output, Stream input, bool isReadSizeZeroDisconnect)
        {
            // output is the stream read from the engine and input the stream written to it.
            // LogName tags this engine's lines in the log.
            var commandIO = new LineCommandIO(output, input)
            {
                LogName = LogName,
                IsReadSizeZeroDisconnect = isReadSizeZeroDisconnect,
            };

            // イベント類を接続。
            commandIO.Disconnected += delegate(object _, EventArgs __)
            {
                // When the transport reports it is gone, the whole engine is disconnected through
                // Disconnect(false).
                Disconnect(false);
            };

            commandIO.CommandReceived += delegate(object _, CommandEventArgs e)
            {
                // Every received line goes to OnHandleUsiCommand, on whatever thread the command
                // IO raises the event.
                OnHandleUsiCommand(e.Command);
            };

            return commandIO;
        }

        /// <summary>
        /// 指定された実行ファイルに対する翻訳ファイルのパスを取得します。
        /// </summary>
        /// <param name="enginePath">実行ファイルのパス。</param>
        /// <param name="workingDir">インプレースな検索をする作業ディレクトリ。</param>
        /// <returns>指定された実行ファイルに対する翻訳ファイルのパス。</returns>
        private string GetTranslationFilePath(string enginePath, string workingDir)
        {
            // Only the file name without extension is kept from the engine path. For example,
            // bin/foo.exe with workingDir work gives work/foo_ja.txt.
            var nameWO = Path.GetFileNameWithoutExtension(enginePath);
            return Path.Combine(workingDir, nameWO + "_ja.txt");
        }

        /// <summary>
        /// 実行ファイルから翻訳ファイルを探し出して開きます。
        /// </summary>
        /// <param name="enginePath">実行ファイルのパス。</param>
        /// <param name="workingDir">インプレースな検索をする作業ディレクトリ。</param>
        private Dictionary<string, string> OpenTranslationFile(string enginePath, string workingDir)
        {
            // The working directory is searched first and the executable's directory second. If
            // neither holds the file, an empty dictionary is returned.
            try
            {
                // 翻訳ファイルのパス
                var transcPath = GetTranslationFilePath(enginePath, workingDir);

                // ファイルが存在しないんじゃったら、実行ファイルがあるディレクトリにあるか調べるんじゃ。
                if (!File.Exists(transcPath))
                {
                    var exeDir = Path.GetDirectoryName(enginePath);
                    transcPath = GetTranslationFilePath(enginePath, exeDir);

                    if (!File.Exists(transcPath))
                        return new Dictionary<string, string>();
                }

                // Lines are trimmed and blank ones dropped, then each is parsed into a key and
                // value, and comment or unsplittable lines are discarded. A key that appears twice
                // makes ToDictionary throw, and the catch below turns that into a logged error and
                // an empty dictionary, so no translation is used at all.
                return File.ReadAllLines(transcPath, Encoding.UTF8)
                            .Where(c => !string.IsNullOrEmpty(c))
                            .Select(c => c.Trim())
                            .Where(c => !string.IsNullOrEmpty(c))
                            .Where(c => !string.IsNullOrWhiteSpace(c))
                            .Select(c => ParseTranslationLine(c))
                            .Where(c => c != null)
                            .Select(c => c.Value)
                            .ToDictionary(c => c.Key, c => c.Value);
            }
            catch (Exception e)
            {
                // Any exception that Util.ThrowIfFatal does not rethrow is logged, and the method
                // falls through to the empty dictionary.
                Util.ThrowIfFatal(e);
                Log.ErrorException(e, "翻訳ファイルのオープンに失敗しました。");
            }

            return new Dictionary<string, string>();
        }

        /// <summary>
        /// エンジンの翻訳ファイルの行を解析して、KeyValuePairを作ります。
        /// </summary>
        /// <param name="line">解析する行。</param>
        /// <returns>KeyValuePair。解析不能だったら null。</returns>
        private KeyValuePair<string, string>? ParseTranslationLine(string line)
        {
            // コメント？
            if (line[0] == '#')
                return null;

            // Callers pass trimmed, non-empty lines, so line[0] above exists. The key ends at the
            // first space, tab or ideographic space. For example, "USI_Hash  Hash size" splits at
            // index 8, giving key "USI_Hash" and value "Hash size" once the second space is
            // trimmed.
            int i = line.IndexOfAny(new char[] { ' ', '\t', '\u3000' });
            // A line with no separator gives -1 and is dropped. Index 0 cannot occur on a trimmed
            // line, but it is dropped as well.
            if (i <= 0)
                return null;

            return new KeyValuePair<string,string>(line.Substring(0, i).Trim(),
                line.Substring(i + 1).Trim());
        }

        /// <summary>
        /// USIエンジンとの切断処理を行います。
        /// </summary>
        protected override void OnDisconnect(bool clearCallback)
        {
            // USIエンジンに終了を通知して、切断する。
            if (State != UsiEngineState.Initial && State != UsiEngineState.Connected)
            {
                // quit is sent only once the usi handshake has moved past Connected. SendCommand
                // skips it without error if the transport can no longer send.
                SendCommand("quit");
            }

            // Sending quit before stopping the process lets the wait in KillProcess give the
            // engine a chance to exit by itself.
            if (exeProcess != null)
            {
                KillProcess();
            }

            if (sshCommand != null)
            {
                // The field is cleared first, so the BeginExecute callback that the disposal
                // runs does not end the disposed command.
                var command = sshCommand;
                sshCommand = null;
                command.Dispose();
            }

            if (sshClient != null)
            {
                sshClient.Dispose();
                sshClient = null;
            }

            // The command IO is disposed after the process and SSH objects, and just before the
            // base disconnect step.
            if (commandIO != null)
            {
                commandIO.Dispose();
                commandIO = null;
            }

            base.OnDisconnect(clearCallback);
        }

        /// <summary>
        /// USIエンジン実行プロセスを終了します。
        /// </summary>
        private void KillProcess()
        {
            // The method waits up to 500 milliseconds for the process to exit and kills it if it
            // has not. If any step throws, the error is logged and the field is left set.
            try
            {
                // 終了を500ミリ秒待って、駄目だったらKill。
                if (!exeProcess.WaitForExit(500))
                    exeProcess.Kill();

                exeProcess.Close();
                exeProcess.Dispose();
                exeProcess = null;
            }
            catch (Exception e)
            {
                Util.ThrowIfFatal(e);
                Log.ErrorException(e, "思考エンジンの終了に失敗しました。");
            }
        }
        #endregion

        #region 接続先情報プロパティ
        /// <summary>
        /// 接続情報を取得します。
        /// </summary>
        public UsiConnectData ConnectData
        {
            // Stored through the base class's GetValue/SetValue under the property name, and set
            // only by the constructor.
            get { return GetValue<UsiConnectData>("ConnectData"); }
            private set { SetValue("ConnectData", value); }
        }

        /// <summary>
        /// 接続開始時点の既定値を取得します。
        /// </summary>
        public List<UsiOptionMin> DefaultOptionList
        {
            // Saved option values taken from UsiEngineData. LoadDefaultOption matches them against
            // the options the engine reports.
            get { return GetValue<List<UsiOptionMin>>("DefaultOptionList"); }
            private set { SetValue("DefaultOptionList", value); }
        }
        #endregion

        #region 公開 : SendSetOption, SendMultiPV
        /// <summary>
        /// 選択候補手数のオプションを取得します。
        /// </summary>
        public UsiOption MultiPVOption
        {
            get
            {
                // Returns the first spin-box option named MultiPV or mpv, compared without regard
                // to case. It is null when the engine reports neither name, or reports them only
                // with another option type.
                return OptionList
                        .Where(c => c.OptionType == UsiOptionType.SpinBox)
                        .Where(c => string.Compare(c.Name, "MultiPV", true) == 0 ||
                            string.Compare(c.Name, "mpv", true) == 0)
                        .FirstOrDefault();
            }
        }

        /// <summary>
        /// MultiPVオプションを取得できるかを取得します。
        /// </summary>
        public bool HasMultiPV
        {
            get { return MultiPVOption != null; }
        }

        /// <summary>
        /// プロセスの優先度をデフォルトより低くするかを取得します。
        /// </summary>
        public bool IsLowPriority
        {
            get { return GetValue<bool>("IsLowPriority"); }
            private set { SetValue("IsLowPriority", value); }
        }
        #endregion

        #region 内部に向けた手順処理
        // えすえふえん。
        protected override void OnGoState(UsiEngineState state)
        {
            // Each state step sends one command. UsiOk and ReadyOk finish later, when their reply
            // arrives. InTheGame is finished at once because USI defines no reply to usinewgame.
            switch (state)
            {
                // USIエンジンに一致終了を要求する！
                case UsiEngineState.UsiOk:
                    SendCommand("usi");
                    break;

                // USIエンジンに対局準備を要求する！
                case UsiEngineState.ReadyOk:
                    SendCommand("isready");
                    break;

                // USIエンジンに対局の開始を要求する！
                case UsiEngineState.InTheGame:
                    SendCommand("usinewgame");
                    EndGoState(UsiEngineState.InTheGame);
                    break;

                default:
                    // Any other target state is not a step this engine can start.
                    throw new UsiEngineException(state + ": invalid state.");
            }
        }

        // 思考開始。
        protected override void OnStartThink(UsiStartThinkData data)
        {
            // The position is always sent before go, so the engine searches the board from
            // data.Board.
            SendPosition(data.Board);

            // 先読みが指定されていたら、そいつを連呼させます。
            if (data.Ponder != null)
            {
                // When a ponder move is set, only go ponder is sent, and the position sent above
                // comes from data.Board alone.
                SendCommand("go ponder");
            }
            // 制限時間がなければ、ほんまにtimeoutするまで考えさせます。
            else if (data.IsInfinate)
            {
                SendCommand("go infinite");
            }
            else
            {
                // Times are sent as whole milliseconds, and the casts drop any fraction. For
                // example, 10 minutes for black, 9 minutes 30 seconds for white and a 30 second
                // byoyomi give "go btime 600000 wtime 570000 byoyomi 30000".
                var command = string.Format("go btime {0} wtime {1} byoyomi {2}",
                    ((int)data.BlackTotalTime.TotalMilliseconds),
                    ((int)data.WhiteTotalTime.TotalMilliseconds),
                    ((int)data.Byoyomi.TotalMilliseconds));

                SendCommand(command);
            }
        }

        /// <summary>
        /// 手順処理のポンダー命中を実行します。
        /// </summary>
        protected override void OnPonderHit()
        {
            SendCommand("ponderhit");
        }

        /// <summary>
        /// 手順処理の打て！を実行します。
        /// </summary>
        protected override void OnMoveImmediate()
        {
            // stop asks the engine to end its search now. Its bestmove answer then arrives through
            // HandleBestMove.
            SendCommand("stop");
        }

        // 片付け中。
        protected override void OnGameOver(GameResult result)
        {
            // Any result other than Win or Lose is reported as draw.
            var keyword = "draw";

            switch (result)
            {
                case GameResult.Win:
                    keyword = "win";
                    break;

                case GameResult.Lose:
                    keyword = "lose";
                    break;
            }

            SendCommand("gameover " + keyword);
        }
        #endregion

        #region 送信系処理
        /// <summary>
        /// setoptionコマンドの一覧を作成して、エンジンに送信します。
        /// </summary>
        public void SendSetOptionList()
        {
            // Button options are skipped because USI buttons carry no value, and options whose
            // command text is empty are dropped. Each remaining command gets its own newline.
            string[] commandLines = OptionList
                .Where(c => c.OptionType != UsiOptionType.Button)
                .Select(c => c.MakeSetOptionCommand())
                .Where(c => !string.IsNullOrEmpty(c))
                .Select(c => c + '\n')
                .ToArray();

            string command = string.Join("", commandLines);
            // The joined text already ends every line with a newline, so no extra delimiter is
            // added. An empty list joins to an empty string, which SendCommand ignores.
            SendCommand(command, false);
        }

        /// <summary>
        /// setoptionコマンドを作成して、エンジンに送信します。
        /// </summary>
        /// <param name="option">値を設定するオプション。</param>
        public void SendSetOption(UsiOption option)
        {
            if (option == null)
                throw new ArgumentNullException("option");

            // If MakeSetOptionCommand returns empty text, nothing is sent, because SendCommand
            // returns on empty text.
            string command = option.MakeSetOptionCommand();
            SendCommand(command);
        }

        /// <summary>
        /// 思考の候補手数を送信します。
        /// </summary>
        /// <param name="count">候補手数。</param>
        public void SendMultiPV(int count)
        {
            // For an engine without a MultiPV option, this call does nothing.
            var option = MultiPVOption;
            if (option == null)
                return;

            // The bounds are inclusive. With MinValue 1 and MaxValue 500, both 1 and 500 pass,
            // while 0 or 501 throws.
            if (count < option.MinValue || option.MaxValue < count)
                throw new ArgumentException("countが許容する値を越えています。");

            // The count is stored as the option's value before it is sent, so later
            // SendSetOptionList calls carry it too.
            option.SetDefault(count.ToString());
            SendSetOption(option);
        }

        /// <summary>
        /// 現在の局面状態を送信する。
        /// </summary>
        private void SendPosition(Board board)
        {
            if (board == null)
                throw new ArgumentNullException("board");

            // Works on a clone so the caller's board is not rewound. The move list is captured
            // first, then UndoAll returns the clone to the position the game started from.
            var clonedBoard = board.Clone();
            var moves = clonedBoard.MoveList.ToArray();
            clonedBoard.UndoAll();

            // 局面は、現在の局面のスナップショットを送信。
            var commandElements = new List<string>();

            commandElements.Add("position");

            // 初期局面から開始したかを取得する。
            if (Board.BoardEquals(clonedBoard, new Board()))
            {
                // A starting position equal to a new Board is sent as startpos, and any other as
                // its SFEN. For example, two moves from the standard start give "position startpos
                // moves 7g7f 3c3d".
                commandElements.Add("startpos");
            }
            else
            {
                commandElements.Add("sfen");
                commandElements.Add(clonedBoard.ToSfen());
            }

            // 手数が指されているなら、着手も送信。
            if (moves.Any())
            {
                commandElements.Add("moves");
                // Special moves are filtered out, and only the remaining moves are converted with
                // ToSfen.
                commandElements.AddRange(moves.Where(c => !c.IsSpecialMove).Select(c => c.ToSfen()));
            }

            SendCommand(string.Join(" ", commandElements));
        }

        // 送信コマンドのメソッド。
        private void SendCommand(string command, bool addDelim = true)
        {
            // Empty text, and a missing or closed transport, both return without error, so every
            // sender in this class may call this at any time.
            if (string.IsNullOrEmpty(command))
                return;

            // コマンドIOは開いているか？
            if (commandIO == null || !commandIO.CanSend)
                return;
            
            commandIO.SendCommand(command, addDelim);
        }
        #endregion

        #region 受信系処理
        /// <summary>
        /// USIエンジンから受け取ったコマンドを処理する。
        /// </summary>
        /// <param name="command">コールバックされた、受信コマンドの実体。</param>
        /// <remarks>
        /// engineからshogiguiへのコマンドは以下の通り。
        /// names  description
        ///  id          エンジンの名前と作者の名前を返す。
        ///  usiok       USIプロトコルでの情報をやり取り可能と報せる。
        ///  readyok     対局のためのコマンドを受け付ける準備が出来たと報せる。
        ///  info        解析中の情報を返す
        ///  string      解析中の情報を文字列で送信する
        ///  option      ユーザが変更可能なオプションの一覧を返す。
        ///  bestmove    思考の結果のベストな手を返す。
        /// </remarks>
        private void OnHandleUsiCommand(string command)
        {
            // Blank lines are ignored. Other lines are trimmed and logged under this engine's name
            // before parsing.
            if (string.IsNullOrWhiteSpace(command))
                return;

            // エンジンのコマンドはエンジン自体のログに出力しておく。
            var fixedCommand = command.Trim();
            Log.Info("{0}> {1}", LogName, fixedCommand);

            var scanner = new Scanner(fixedCommand);
            // Tokens are split on spaces. The first token selects the handler, and the scanner,
            // now past that token, is passed on to it.
            scanner.SetDelimiters(" ");

            string type;

            // 空文字列は無視します。
            if ((type = scanner.ParseText()) != null)
            {
                // Unknown command words fall through with no effect. B< is listed only so that it
                // is ignored explicitly.
                switch (type)
                {
                    // 一致終了行を受け取った。
                    case "usiok":
                        HandleUsiOk();
                        break;

                    // 準備OK行を受け取った。
                    case "readyok":
                        HandleReadyOk();
                        break;

                    // 名称を受け取った。
                    case "id":
                        HandleId(scanner);
                        break;

                    // オプションの一覧を受け取った。
                    case "option":
                        HandleOption(scanner);
                        break;

                    // 思考終了行を受け取った。
                    case "bestmove":
                        HandleBestMove(scanner);
                        break;

                    // USIエンジンから情報を受け取ったわよ！
                    case "info":
                        HandleInfo(scanner);
                        break;

                    // エンジンのログじゃ！
                    case "B<":
                        break;
                }
            }
        }

        #region コマンドハンドラ
        /// <summary>
        /// usiokコマンドを処理します。
        /// </summary>
        private void HandleUsiOk()
        {
            // usiok is accepted only right after connecting. In any other state a UsiException is
            // thrown from the receive handler.
            if (State != UsiEngineState.Connected)
                throw new UsiException("usiコマンドが不正なタイミングで送られました。");

            // Missing standard options are added before the saved values are applied, so a saved
            // Hash or Ponder value also reaches an engine that never announced those options.
            ComplementOptions();
            LoadDefaultOption();

            // 一致成功。
            EndGoState(UsiEngineState.UsiOk);
        }

        /// <summary>
        /// ハッシュファイル容量とPonderフラグのオプションを、エンジンが
        /// 知らなかった時のために補完しておく。
        /// </summary>
        private void ComplementOptions()
        {
            // ハッシュファイル容量が無い場合は、先頭に加えておく。
            if (!OptionList.Any(c => c.Name == UsiOption.USI_Hash.Name))
            {
                // Ponder is inserted at index 0 after Hash, so when both are missing the list
                // starts with Ponder, then Hash.
                OptionList.Insert(0, UsiOption.USI_Hash.Clone());
            }

            // Ponderフラグが無い場合は、先頭に加えておく。
            if (!OptionList.Any(c => c.Name == UsiOption.USI_Ponder.Name))
            {
                OptionList.Insert(0, UsiOption.USI_Ponder.Clone());
            }
        }

        /// <summary>
        /// 初期設定オプションを設定します。
        /// </summary>
        private void LoadDefaultOption()
        {
            // Options of type None and Button are left as the engine reported them.
            foreach (var option in OptionList)
            {
                // ボタンタイプ以外のタイプのオプションだけ処理。
                if (option.OptionType != UsiOptionType.None && option.OptionType != UsiOptionType.Button)
                {
                    // 保存された値を探す。
                    var saved = DefaultOptionList.FirstOrDefault(c => c.Name == option.DisplayName && c.OptionType == option.OptionType);

                    // 保存された値がないんだったらスキップするんじゃ。
                    if (saved == null)
                        continue;

                    // 保存された値を書き込むんじゃ。
                    Util.SafeCall(() =>
                    {
                        // A saved value is matched by the option's DisplayName and type, not by
                        // its Name, and the match is applied inside Util.SafeCall.
                        option.SetDefault(saved.Value);
                    }, true);
                }
            }

            // 全オプションをエンジンに送信。
            SendSetOptionList();
        }

        /// <summary>
        /// readyokコマンドを処理します。
        /// </summary>
        private void HandleReadyOk()
        {
            // readyok is accepted only after usiok has finished the UsiOk step.
            if (State != UsiEngineState.UsiOk)
                throw new UsiException("readyokコマンドが不正なタイミングで送られました。");

            EndGoState(UsiEngineState.ReadyOk);
        }

        /// <summary>
        /// idコマンドを処理します。
        /// </summary>
        private void HandleId(Scanner scanner)
        {
            string element;

            // Both the author spelling and auther are accepted. Any other word, or none at all,
            // throws a UsiException quoting the whole line.
            if ((element = scanner.ParseWord()) != null)
            {
                switch (element)
                {
                    case "name":
                        OriginalName = scanner.LastText;
                        return;

                    case "author":
                    case "auther":
                        Author = scanner.LastText;
                        return;
                }
            }

            throw new UsiException("invalid command: " + scanner.Text);
        }

        /// <summary>
        /// optionコマンドを処理します。
        /// </summary>
        private void HandleOption(Scanner scanner)
        {
            // コマンドを翻訳する。
            var option = UsiOption.Parse(scanner.Text, translationDic);
            // Options are appended in the order the engine sends them, each parsed with the
            // translation dictionary loaded at connect time.
            OptionList.Add(option);
        }

        /// <summary>
        /// bestmoveコマンドを処理します。
        /// </summary>
        private void HandleBestMove(Scanner scanner)
        {
            try
            {
                // 手を取得。
                BoardMove bestMove;

                // 先読み手。
                BoardMove ponder = null;

                // 手を読み込み。
                string text = scanner.ParseText();
                // resign, win and lose end the search with a game result instead of a move. resign
                // and lose report a loss, and win reports a win by jishogi.
                switch (text)
                {
                    // 得られた手が「投了」だったら、通知。
                    case "resign":
                        EndThink(new UsiThinkEventArgs(GameResult.Lose, GameReason.Resign));
                        return;

                    // Win
                    case "win":
                        EndThink(new UsiThinkEventArgs(GameResult.Win, GameReason.Jishogi));
                        return;

                    // Lose
                    case "lose":
                        EndThink(new UsiThinkEventArgs(GameResult.Lose, GameReason.Jishogi));
                        return;
                }

                // 指し手を表すSFEN文字列を、Board.MoveToSfenメソッドと同じ酷さで手に変換する。
                bestMove = CurrBoard.SfenToMove(text);

                // 指し手を検証する。
                if (bestMove == null || !bestMove.Validate())
                {
                    // Text that does not convert, or converts to a move that fails Validate, is
                    // rejected as malformed.
                    throw new UsiException(text + ": SFEN形式の指し手が正しくありません。");
                }

                // 着手できるかどうかをチェックする。
                var board = CurrBoard.Clone();
                // Legality is checked with DoMove on a clone, so CurrBoard is untouched. The
                // clone, now standing after the best move, is the board the ponder move is read
                // on.
                if (!board.DoMove(bestMove, MoveFlags.DoMoveDefault))
                {
                    throw new UsiException(text + ": 指し手が正しくありません。");
                }

                // 先読みの解析通知。
                if (!scanner.IsEof)
                {
                    // Anything after the move must begin with ponder; other trailing text fails
                    // the whole bestmove.
                    if (scanner.ParseText() != "ponder")
                        throw new UsiException("invalid command: " + scanner.Text);

                    // 先読み手を読み込み。
                    var ponderText = scanner.ParseText();

                    // 手を表すSFEN文字列を、Board.MoveToSfenメソッドと同じ酷さで手に変換する。
                    var ponderMove = board.SfenToMove(ponderText);

                    // null && validateじゃないと設定不可。
                    if (ponderMove != null && ponderMove.Validate())
                    {
                        // 着手できるかどうかをチェックする。
                        if (!board.DoMove(ponderMove, MoveFlags.DoMoveDefault))
                        {
                            throw new UsiException(ponderText + ": 先読み手が正しくありません。");
                        }

                        // A ponder text that does not convert or validate is dropped, and the best
                        // move is still reported. One that converts but cannot be played after the
                        // best move fails the whole command.
                        ponder = ponderMove;
                    }
                }

                // 通知処理。
                EndThink(new UsiThinkEventArgs(bestMove, ponder));
            }
            catch (UsiException e)
            {
                // Every UsiException raised above ends the search with that error. Other exception
                // types are not caught here.
                EndThink(new UsiThinkEventArgs(e));
            }
        }

        /// <summary>
        /// infoコマンドを処理します。
        /// </summary>
        private void HandleInfo(Scanner scanner)
        {
            // レポートを作る。
            var report = new UsiThinkReport(this);

            // 文字列が来たら終了する。
            bool isString = false;

            // infoコマンドを読んで行く。
            while (!isString && !scanner.IsEof)
            {
                // Fields may come in any order. An unknown word is consumed as a single token, and
                // the loop ends at the end of the line or at string.
                string element = scanner.ParseText();
                switch (element)
                {
                    // 固有のコマンドじゃ。
                    case "hashfull":
                        // hashfull is given in per mille, so a value of 500 becomes a
                        // HashPercentage of 50.0.
                        HashPercentage = scanner.ParseDouble() / 10.0;
                        break;

                    // 固有のコマンドじゃ。
                    case "nps":
                        // nps updates only the engine's Nps property, not the report.
                        Nps = ParseNodes(scanner);
                        break;

                    case "currmove":
                        {
                            var move = ParseCurrMove(scanner);
                            // The move is checked against CurrBoard, and an unplayable move is
                            // stored as null in both places.
                            CurrMove = report.CurrMove = move;
                            break;
                        }

                    // 探索ノード数。
                    case "nodes":
                        // Suffixed values such as 12k are expanded by ParseNodes.
                        Nodes = report.Nodes = ParseNodes(scanner);
                        break;

                    // 探索深さ。
                    case "depth":
                        // Depth and seldepth are kept as text. A missing value at the end of the
                        // line gives null.
                        Depth = report.Depth = ParseText(scanner);
                        break;

                    // 選択深さ。
                    case "seldepth":
                        SelDepth = report.SelDepth = ParseText(scanner);
                        break;

                    // 評価値。
                    case "score":
                        HandleInfoScore(scanner, report);
                        break;

                    // 思考時間。
                    case "time":
                        // time is in milliseconds, so 1500 becomes 1.5 seconds.
                        report.Time = TimeSpan.FromMilliseconds(scanner.ParseInt());
                        break;

                    // 候補手の番号。
                    case "multipv":
                        report.MultiPV = scanner.ParseInt();
                        break;

                    // 読み筋。
                    case "pv":
                        // Moves are consumed until the first token that is not a playable move.
                        // This loop then reads that token as the next field name.
                        report.PVSeq = HandlePVSeq(scanner);
                        break;

                    // 調査中の着手、親ノードからの手数、負荷、思考停止時の局面、をスルー。
                    case "currmovenumber":
                    case "cpuload":
                    case "refutation":
                    case "currline":
                        // Each of these fields is skipped by discarding exactly one token.
                        scanner.ParseText();
                        break;

                    // 文字列。
                    case "string":
                        // string ends the loop, so no token after it is read as a field.
                        report.InfoString = scanner.LastText;
                        isString = true;
                        break;
                }
            }

            // 読み筋か文字列が取得できていたら、送る。
            if ((report.PVSeq != null && report.PVSeq.Any()) || report.InfoString != null)
            {
                // A report is added only when it has at least one PV move or an info string. Lines
                // with only depth, nodes or score still update the engine properties set above.
                AddThinkReport(report);
            }
        }

        /// <summary>
        /// Scannerからトークンを取り出します。
        /// トークンを取り出せなかったらnullを返します。
        /// </summary>
        /// <param name="scanner">Scanner。</param>
        private string ParseText(Scanner scanner)
        {
            // At the end of the line, null is returned instead of reading further.
            if (scanner.IsEof)
                return null;

            return scanner.ParseText();
        }

        /// <summary>
        /// 現在検討中の着手を解析する。
        /// </summary>
        /// <param name="scanner">Scanner。</param>
        private BoardMove ParseCurrMove(Scanner scanner)
        {
            if (scanner.IsEof)
                return null;

            var stext = scanner.ParseText();
            var text = stext.Trim();

            if (string.IsNullOrEmpty(text))
                return null;

            var move = CurrBoard.SfenToMove(text);
            // Text that does not convert gives null, and a converted move that CanMove rejects on
            // CurrBoard is also turned into null.
            if (move != null && !CurrBoard.CanMove(move, MoveFlags.CanMoveDefault))
            {
                move = null;
            }

            return move;
        }

        /// <summary>
        /// 探索ノード数を表す文字列を解析します。
        /// </summary>
        /// <param name="scanner">Scanner。</param>
        /// <returns>探索ノード数。</returns>
        private long ParseNodes(Scanner scanner)
        {
            // Every failure returns 0 rather than throwing: end of line, empty text, an unknown
            // suffix, or a number that long.TryParse rejects. The last two are logged.
            if (scanner.IsEof)
                return 0;

            var stext = scanner.ParseText();
            var text = stext.Trim();

            if (string.IsNullOrEmpty(text))
                return 0;

            var value = string.Empty;
            long multiply = 1;

            // The last character picks the scale. A digit means no suffix, and k, m and g in
            // either case multiply by a thousand, a million and a billion. For example, 12k gives
            // 12 × 1000 = 12000 and 3M gives 3000000, while 1.5m fails TryParse and gives 0.
            var lastCharacter = char.ToLower(text.LastOrDefault());
            if ('0' <= lastCharacter && lastCharacter <= '9')
            {
                value = text;
            }
            else if (lastCharacter == 'k' || lastCharacter == 'm' || lastCharacter == 'g')
            {
                value = text.Substring(0, text.Length - 1);

                switch (char.ToLower(lastCharacter))
                {
                    case 'k': multiply = 1000; break;
                    case 'm': multiply = 1000 * 1000; break;
                    case 'g': multiply = 1000 * 1000 * 1000; break;
                }
            }
            else
            {
                Log.Error("'{0}': パース出来ない値です。", text);
                return 0;
            }

            long parsedValue;
            if (!long.TryParse(value, out parsedValue))
            {
                Log.Error("'{0}': パース出来ない値です。", text);
                return 0;
            }

            return parsedValue * multiply;
        }

        /// <summary>
        /// 評価値を解析します。
        /// </summary>
        /// <param name="scanner">Scanner。</param>
        /// <param name="report">解析結果を追記する報告情報。</param>
        private void HandleInfoScore(Scanner scanner, UsiThinkReport report)
        {
            // Any other score kind leaves Score unchanged, and its following tokens are read by
            // HandleInfo as field names.
            switch (scanner.ParseText())
            {
                case "cp":
                    {
                        // The bound word after the number is only peeked, and an arrow is appended
                        // to the value text. The word stays in the scanner, and HandleInfo later
                        // skips it as an unknown field.
                        string valueString = scanner.ParseText();
                        string suffix = scanner.PeekText();
                        if (suffix == "upperbound")
                            valueString += '↓';
                        else if (suffix == "lowerbound")
                            valueString += '↑';

                        // Score.ParseValue receives the side to move on CurrBoard along with the
                        // value text.
                        var score = Score.ParseValue(valueString, this.CurrBoard.Turn);
                        Score = report.Score = score;
                        break;
                    }

                case "mate":
                    {
                        string valueString = scanner.ParseText();
                        // The mate value text is passed as is, with no bound handling.
                        var score = Score.ParseMate(valueString, this.CurrBoard.Turn);
                        Score = report.Score = score;
                    }
                    break;
            }
        }

        /// <summary>
        /// 読み筋を解析します。
        /// </summary>
        /// <param name="scanner">Scanner。</param>
        /// <returns>読み筋。</returns>
        private List<BoardMove> HandlePVSeq(Scanner scanner)
        {
            var moveSeq = new List<BoardMove>();
            // Moves are played on a clone, so each one is read in the position left by the ones
            // before it, without changing CurrBoard.
            var board = CurrBoard.Clone();

            while (!scanner.IsEof)
            {
                // The token is only peeked, and it is consumed only after it proves to be a
                // playable move, so a following field name such as multipv is not lost.
                string text = scanner.PeekText();
                if (string.IsNullOrEmpty(text))
                    break;

                var move = board.SfenToMove(text);
                if (move == null || !move.Validate() || !board.DoMove(move, MoveFlags.DoMoveDefault))
                    break;

                moveSeq.Add(move);
                scanner.ParseText();
            }

            // 現在着手中の着手は読み筋の頭とする。
            if (moveSeq.Any())
                CurrMove = moveSeq[0];

            // When the sequence has moves, CurrMove has just been set to the first one, replacing
            // any value set earlier on the same line. An empty list is still returned, and
            // HandleInfo then treats the report as having no PV.
            return moveSeq;
        }
        #endregion

        #endregion
    }
}
