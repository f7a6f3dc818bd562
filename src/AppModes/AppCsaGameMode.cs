/*
 * Plays games on a CSA server with one USI engine. When the mode starts, the engine is prepared,
 * and only then does the client connect and log in while a wait dialog shows progress. When the
 * server starts the game, the shared node tree, board model, engine slots and think-time manager
 * are set up for the engine's side. Each move line from the server is applied to the node tree
 * before NextTurn decides whether the engine must think. Engine results go back to the server as a
 * move, a resignation or a win declaration, and game-end lines finish the engine and hand control
 * to ModeUtil, optionally with a fresh mode for the next game.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi;
using Ragnarok.Forms.Shogi.Control;
using Ragnarok.Forms.Shogi.Dialog;
using Ragnarok.Shogi;
using Ragnarok.Shogi.Csa;
using Ragnarok.ThreeDim;
using Ragnarok.Utility;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleLibrary.Model;
using WhaleLibrary.Setting;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using WhaleWatcher.Csa;
using WhaleWatcher.Model;
using WhaleWatcher.View.Dialog;

namespace WhaleWatcher.AppModes
{
	/// <summary>
	/// サーバ対局モードです。
	/// </summary>
	public sealed class AppCsaGameMode : AppMode
	{
		/// <summary>
		/// ネットワーク遅延時間(秒)。CSA-LANでは遅延時間が1秒とされていますが、<br/>
		/// ほとんどの場合実ネットワーク遅延時間は思考時間に比べてかなり小さいと考えられますので、<br/>
		/// 時間切れの危険性を少なくするために遅延時間を小さめの値として設定しています。
		/// </summary>
		public static readonly double NetworkDelaySeconds = 0.2;

		/// <summary>
		/// Captures the move token (sign, four digits, two letters), any text up to the first
		/// comma, and the signed time after T; e.g. "+7776FU,T12" yields "+7776FU" and 12.
		/// </summary>
		private static readonly Regex CsaMoveRegex = new Regex(@"^([\+\-]\d\d\d\d\w\w)\s*([^,]*),\s*T(-?\d+)");

		// ==================================================
		// フィールド
		// ==================================================

		private readonly CsaConnectData connectData;

		/// <summary>
		/// This is the requested flag only; it takes effect through IsShowGameOverMessage, which
		/// also suppresses the message in successive play.
		/// </summary>
		private readonly bool isShowGameOverMessage;

		/// <summary>
		/// When true, OnGameOver builds a new mode with the same connection data and engine, so
		/// another game follows this one.
		/// </summary>
		private readonly bool isSuccessive;

		/// <summary>
		/// Set to null on stop or dispose; Connect re-reads it after the blocking connect, so a
		/// stop during connection ends the sequence.
		/// </summary>
		private CsaClient csaClient;

		private CsaWaitDialog waitDialog;

		/// <summary>
		/// A '#' reason line stores its reason here, and the later result line uses it when ending
		/// the game.
		/// </summary>
		private GameReason gameReason;

		/// <summary>
		/// Written from the engine's report event and read by SendMove to annotate the outgoing
		/// move.
		/// </summary>
		private UsiThinkReport report;

		// ==================================================
		// コンストラクタ
		// ==================================================

		/// <summary>
		/// サーバ対局モードクラスの新しいインスタンスを生成します。
		/// </summary>
		/// <param name="connectData">CSAサーバーの設定データ。</param>
		/// <param name="engine">UsiEngine。</param>
		/// <param name="isSuccessive">AutoMacher向けのタスクであるかどうか。</param>
		/// <param name="isShowGameOverMessage">対局終了時にメッセージを表示するかどうか。</param>
		/// <remarks>
		/// クラスの新しいインスタンスを生成します。
		/// </remarks>
		public AppCsaGameMode(CsaConnectData connectData, UsiEngine engine, bool isSuccessive, bool isShowGameOverMessage)
			: base(AppModeType.CsaGame)
		{
			if (engine == null) {
				throw new ArgumentNullException("engine");
			}
			this.connectData = connectData.Clone();
			this.isShowGameOverMessage = isShowGameOverMessage;
			this.isSuccessive = isSuccessive;
			this.csaClient = new CsaClient();
			// Client events drive the game: GameStarted sets up the board, and GameCommandReceived
			// handles every move line and end line.
			this.csaClient.GameStarted += new EventHandler(this.OnGameStarted);
			this.csaClient.GameCommandReceived += new EventHandler<CsaCommandEventArgs>(this.OnGameCommandReceived);
			this.Engine = engine;
			// ClearEngine removes this subscription, so an engine handed to a successive mode
			// stops writing into this instance's report.
			engine.ThinkReportChanged += Engine_ThinkReportChanged;
		}

		private void Engine_ThinkReportChanged(object sender, UsiThinkReportChangedEventArgs e)
		{
			this.report = e.AddedReport;
		}

		/// <summary>
		/// Pass dispose as false when the engine lives on, either already disconnected in
		/// OnModeStopped or passed on to the next successive mode.
		/// </summary>
		private void ClearEngine(bool dispose)
		{
			if (this.Engine != null) {
				this.Engine.ThinkReportChanged -= Engine_ThinkReportChanged;
				if (dispose) {
					this.Engine.Dispose();
				}
				this.Engine = null;
			}
		}

		/// <summary>
		/// オブジェクトが破棄される時に呼ばれるメソッドです。
		/// </summary>
		/// <param name="disposing">
		/// 関数がDisposeメソッドから呼ばれたのであればtrue。<br/>
		/// ファイナライザから呼ばれたのであればfalse。
		/// </param>
		protected override void OnDisposed(bool disposing)
		{
			// Unlike OnModeStopped, which disconnects the engine without disposing it, this
			// disposes the engine.
			if (disposing) {
				if (this.csaClient != null) {
					this.csaClient.Disconnect();
					this.csaClient = null;
				}
				this.ClearEngine(true);
			}
		}

		// ==================================================
		// プロパティ
		// ==================================================

		private Board CurrBoard
		{
			get
			{
				return LibGlobal.NodeTree.Board;
			}
			set
			{
				// Setting the board replaces the shared tree's board through ResetBoard rather
				// than playing moves.
				LibGlobal.NodeTree.ResetBoard(value);
			}
		}

		private BWType CurrTurn
		{
			get
			{
				return this.CurrBoard.Turn;
			}
		}

		private BWType EngineTurn
		{
			get
			{
				return this.GetValue<BWType>();
			}
			set
			{
				this.SetValue(value);
			}
		}

		private UsiEngine Engine
		{
			get
			{
				return this.GetValue<UsiEngine>();
			}
			set
			{
				this.SetValue(value);
			}
		}

		private CsaGameData GameData
		{
			get
			{
				return this.csaClient.GameData;
			}
		}

		private bool IsShowGameOverMessage
		{
			get
			{
				// Successive play never builds a game-over message, whatever the requested flag
				// says.
				return this.isShowGameOverMessage && !this.isSuccessive;
			}
		}

		// ==================================================
		// メソッド - モードコントロール
		// ==================================================

		private void OpenWaitDialog()
		{
			FormsUtil.UIProcess(() =>
				{
					this.waitDialog = new CsaWaitDialog();
					this.waitDialog.DialogText = "エンジン初期化中";
					// Cancelling the wait switches to no next mode, which stops this mode;
					// OnModeStopped then disconnects the client and the engine.
					this.waitDialog.FormCancelled += (s, e) => AppMode.NextMode(null);
					DialogUtil.SetCenterParent(this.waitDialog);
					this.waitDialog.Show(LibGlobal.MainWindow);
				}, false);
		}

		private void CloseWaitDialog()
		{
			FormsUtil.UIProcess(() =>
				{
					// The null check makes repeated calls harmless, e.g. from OnGameStarted and
					// again from OnModeStopped.
					if (this.waitDialog != null) {
						this.waitDialog.Close();
						this.waitDialog = null;
					}
				}, false);
		}

		private void SetWaitDialogText(string text)
		{
			FormsUtil.UIProcess(() =>
				{
					// Text updates are dropped once the dialog has been closed.
					if (this.waitDialog != null) {
						this.waitDialog.DialogText = text;
					}
				}, false);
		}

		/// <summary>
		/// モードが開始された時に呼ばれるメソッドです。
		/// </summary>
		protected override void OnModeStarted()
		{
			base.OnModeStarted();
			ModeUtil.InitGameMode();
			this.OpenWaitDialog();
			// Connecting waits until engine preparation reports back; on failure an error is shown
			// and no connection is made.
			EventHandler<UsiEngineStateEventArgs> callback = (_, e) =>
				{
					if (e.Exception != null) {
						ModeUtil.OnError(e.Exception, "エンジンの初期化に失敗しました(ﾟДﾟ)");
					} else {
						this.Connect();
					}
				};
			this.Engine.PrepareGame(callback);
		}

		/// <summary>
		/// モードが終了した時に呼ばれるメソッドです。
		/// </summary>
		protected override void OnModeStopped()
		{
			// Order of steps: close the dialog, cut the server link, then disconnect the engine
			// and drop the reference without disposing it.
			this.CloseWaitDialog();
			if (this.csaClient != null) {
				this.csaClient.Disconnect();
				this.csaClient = null;
			}
			if (this.Engine != null) {
				this.Engine.Disconnect(true);
				this.ClearEngine(false);
			}
			base.OnModeStopped();
		}

		private void Connect()
		{
			try {
				var client = this.csaClient;
				if (client == null) {
					return;
				}
				this.SetWaitDialogText("CSAサーバーに接続中");
				client.Connect(this.connectData.Host, this.connectData.PortNumber,
					this.connectData.LoginName, this.connectData.Password);
				// The client is re-read because a cancel from the wait dialog can null it during
				// Connect; in that case login is skipped.
				client = this.csaClient;
				if (client == null) {
					return;
				}
				this.SetWaitDialogText("CSAサーバーにログイン中");
				client.Login();
				this.SetWaitDialogText("対局待ち中");
			} catch (Exception ex) {
				// The wait dialog is closed here because no game start will follow to close it.
				this.CloseWaitDialog();
				ModeUtil.OnError(ex, "CSAサーバーへの接続に失敗しました (*_*)");
			}
		}

		// ==================================================
		// メソッド - ゲーム開始
		// ==================================================

		private void OnGameStarted(object sender, EventArgs e)
		{
			this.CloseWaitDialog();
			this.CurrBoard = this.GameData.StartBoard.Clone(true);
			this.EngineTurn = this.GameData.MyTurn;
			this.Engine.MyTurn = this.EngineTurn;
			// Only the engine's side gets an engine in the game model; the other side is left
			// null.
			if (this.EngineTurn == BWType.Black) {
				LibGlobal.GameModel.BlackEngine = this.Engine;
				LibGlobal.GameModel.WhiteEngine = null;
			} else {
				LibGlobal.GameModel.BlackEngine = null;
				LibGlobal.GameModel.WhiteEngine = this.Engine;
			}
			LibGlobal.MainBoardModel.ViewSide = this.EngineTurn;
			LibGlobal.MainBoardModel.BlackPlayerName = this.GameData.BlackName;
			LibGlobal.MainBoardModel.WhitePlayerName = this.GameData.WhiteName;
			LibGlobal.EffectManager.InTheBackgroundEffectEnabledMode = true;
			LibGlobal.EffectManager.InTheCastleEffectEnabledMode = false;
			var tdata = new UsiTimeData() { TotalTime = this.GameData.TotalTime, Byoyomi = this.GameData.Byoyomi };
			// The side without the engine gets UsiEngineType.Null, and both sides share the
			// server's TotalTime and Byoyomi, with NetworkDelaySeconds as the delay margin.
			var blackType = this.EngineTurn == BWType.Black ? this.Engine.EngineType : UsiEngineType.Null;
			var whiteType = this.EngineTurn == BWType.White ? this.Engine.EngineType : UsiEngineType.Null;
			LibGlobal.ThinkTimeManager.InitThinkTime(blackType, tdata, whiteType, tdata, NetworkDelaySeconds);
			FormsUtil.UIProcess(() =>
				{
					// The info and score graph windows open only for a computer engine; the kifu
					// window depends only on its own setting.
					if (this.Engine.IsComputer) {
						if (Global.Settings.SD_IsAutoShowGameInfo == true) {
							CommandUtil.ExecuteCommand(LibCommands.OpenInfoWindow, null);
						}
						if (Global.Settings.SD_IsAutoShowScoreGraph == true) {
							CommandUtil.ExecuteCommand(LibCommands.OpenScoreGraph, null);
						}
					}
					if (Global.Settings.SD_IsAutoShowKifuInfo == true) {
						CommandUtil.ExecuteCommand(LibCommands.OpenKifuWindow, null);
					}
				}, false);
			// The first call passes zero seconds, since no move has been played yet; NextTurn
			// starts the engine only if it is the side to move.
			this.NextTurn(0);
		}

		// ==================================================
		// メソッド - 指し手の進行
		// ==================================================

		private void NextTurn(int prevMoveThinkSeconds)
		{
			// Called after each move with the seconds the server reported for it; ignored once the
			// mode has stopped.
			if (!this.IsModeStarted) {
				return;
			}
			try {
				LibGlobal.ThinkTimeManager.StopLeaveTime(TimeSpan.FromSeconds(prevMoveThinkSeconds));
				if (this.CurrTurn == this.EngineTurn) {
					// A ponder hit requires the opponent's last move on the board to equal the
					// move the engine pondered on.
					if (this.Engine.PonderingMove != null && this.Engine.PonderingMove == this.CurrBoard.LastMove) {
						// 先読みが当たった時は先読み停止を待たずに先読みを継続する
						this.Engine.PonderHit(this.EngineThinkCallback);
						ModeUtil.SetMoveSetting(this.CurrBoard, this.Engine);
					} else {
						// 先読みを停止してから思考開始
						this.Engine.StopThink((_, __) =>
							{
								this.StartThink(this.CurrBoard, null);
								ModeUtil.SetMoveSetting(this.CurrBoard, this.Engine);
							});
					}
				} else {
					// When the opponent is to move, move settings get no engine, and the engine
					// waits for the server's next move line.
					ModeUtil.SetMoveSetting(this.CurrBoard, null);
				}
			} catch (Exception ex) {
				// Fatal exceptions are rethrown; any other exception ends the game through
				// OnGameError.
				Util.ThrowIfFatal(ex);
				this.OnGameError(ex, "局面の思考開始に失敗しました (ー_ー)");
			}
		}

		/// <summary>
		/// With a ponder move, the board is the position after the engine's own move, and the
		/// engine searches on the predicted reply; without one, it searches the board and reports
		/// to EngineThinkCallback.
		/// </summary>
		private void StartThink(Board board, Move ponder)
		{
			var blackTime = LibGlobal.ThinkTimeManager.BlackThinkTimeData;
			var whiteTime = LibGlobal.ThinkTimeManager.WhiteThinkTimeData;
			var data = new UsiStartThinkData()
			{
				Board = board.Clone(true),
				HasTimeout = false,
				BlackTotalTime = blackTime.LeaveTotalTime,
				WhiteTotalTime = whiteTime.LeaveTotalTime,
				Byoyomi = blackTime.GetByoyomi(true),
			};
			if (ponder != null) {
				this.Engine.StartPonder(data, ponder);
			} else {
				this.Engine.StartThink(data, this.EngineThinkCallback);
			}
		}

		private void EngineThinkCallback(object sender, UsiThinkEventArgs e)
		{
			if (!this.IsModeStarted) {
				return;
			}
			try {
				// Pass results carry nothing to send.
				if (e.IsPass) {
					return;
				}
				if (e.Exception != null) {
					ModeUtil.OnError(e.Exception, "対局中にエラーが発生しました ((+_+))");
					return;
				}
				var client = this.csaClient;
				if (client != null) {
					// A loss is sent as %TORYO, a declaration-of-win reason as %KACHI, and any
					// other result also as %TORYO.
					if (e.GameResult != GameResult.None) {
						if (e.GameResult == GameResult.Lose) {
							client.SendCommand("%TORYO");
						} else if (e.GameReason == GameReason.DeclarationOfWin) {
							client.SendCommand("%KACHI");
						} else {
							client.SendCommand("%TORYO");
						}
					} else {
						var move = e.Move;
						// The engine's move is played on a cloned board, not the shared tree; the
						// tree advances in OnGameCommandReceived when the server reports the move.
						var board = this.CurrBoard.Clone(true);
						if (this.Engine.IsComputer) {
							// For a computer engine the move is checked here, and the cloned board
							// then becomes the ponder start position.
							if (!board.DoMove(move)) {
								ModeUtil.OnError(e.Exception, move + ": CSAサーバーから不正な指し手が送られました ((+_+))");
								return;
							}
						}
						// Sent before pondering starts, so the move carries this search's report.
						this.SendMove(move);
						// Pondering starts only when the engine uses it and has proposed a reply.
						if (this.Engine.UsePonder) {
							if (e.Ponder != null) {
								this.StartThink(board, e.Ponder);
							}
						}
					}
				}
			} catch (Exception ex) {
				Util.ThrowIfFatal(ex);
				this.OnGameError(ex, "思考結果が正しくありません ((+_+))");
			}
		}

		/// <summary>
		/// Appends the report's absolute score and its PV in CSA notation, e.g. "+7776FU '** 120
		/// -3334FU +2726FU"; a report without a score gives 0.
		/// </summary>
		private void SendMove(Move move)
		{
			var moveCmd = move.ToCsa();
			if (this.report != null) {
				var score = this.report.Score ?? new Score(BWType.Black, 0, ScoreBound.Exact);
				var absoluteScore = score.Absolute;
				var pv = string.Join(" ", this.report.PVSeq.Select(e => e.ToCsa()));
				moveCmd += string.Format(" '** {0} {1}", absoluteScore.Value, pv);
			}
			this.csaClient.SendCommand(moveCmd);
		}

		private void OnGameCommandReceived(object sender, CsaCommandEventArgs e)
		{
			if (!this.IsModeStarted) {
				return;
			}
			if (String.IsNullOrEmpty(e.Command)) {
				return;
			}                        //通信断絶
			try {
				var mdata = ParseMove(e.Command);
				if (mdata != null) {
					// Moves go onto the shared tree unless the move is the engine's own and the
					// engine is a player.
					if (this.EngineTurn != mdata.Item3 || !this.Engine.IsPlayer) {
						var move = this.CurrBoard.CsaToMove(mdata.Item1);
						if (move == null || !move.Validate()) {
							ModeUtil.OnError(mdata.Item1 + ": CSAサーバーから不正な指し手が送られました ((+_+))");
							return;
						}
						//engineThinkingに入る前に、LibGlobal.NodeTreeのboardを変更しておかない
						//といけないため(async問題)、場合によっては対戦相手を待つ時間が発生する
						if (LibGlobal.NodeTree.DoMove(move, true, 0) == null) {
							ModeUtil.OnError(mdata.Item1 + ": CSAサーバーから不正な指し手が送られました ((+_+))");
							return;
						}
					}
					// The current node is marked as main line and given the server time; NextTurn
					// then charges that time and decides who thinks.
					var node = LibGlobal.NodeTree.CurrNode;
					node.SetMain(true);
					node.DurationSeconds = mdata.Item2;
					this.NextTurn(mdata.Item2);
				} else if (e.Command[0] == '#') {
					var literal = e.Command.Substring(1).Trim();
					var reason = ParseGameReason(literal);
					if (reason != GameReason.None) {
						if (reason == GameReason.Interrupt) {
							this.OnGameOver(this.CurrBoard.Turn, GameResult.Draw, GameReason.Interrupt);
						} else {
							this.gameReason = reason;
						}
					} else {
						// For example, #RESIGN followed by #LOSE with the opponent to move flips
						// the result to Win for the side to move, with reason Resign.
						var result = ParseGameResult(literal);
						if (result != GameResult.None) {
							// The server's result is the engine's; OnGameOver takes the side to move's.
							this.OnGameOver(this.CurrTurn, this.CurrTurn == this.EngineTurn ? result : result.Flip(), this.gameReason);
						}
					}
				}
			} catch (Exception ex) {
				Util.ThrowIfFatal(ex);
				this.OnGameError(ex, "CSAサーバーから誤ったコマンドが送られてきました ((+_+))");
			}
		}

		/// <summary>
		/// Returns the token, the seconds clamped to zero or more, and the side; e.g. "-3334FU,T-1"
		/// gives ("-3334FU", 0, White). Non-move lines return null.
		/// </summary>
		private static Tuple<string, int, BWType> ParseMove(string command)
		{
			var match = CsaMoveRegex.Match(command);
			if (match.Success) {
				var notation = match.Groups[1].Value;
				// A time too large for int throws, and the caller's catch turns that into a game
				// error.
				var time = int.Parse(match.Groups[3].Value);
				var turn = notation[0] == '+' ? BWType.Black : BWType.White;
				time = Math.Max(time, 0);
				return Tuple.Create(notation, time, turn);
			}
			return null;
		}

		private static GameReason ParseGameReason(string literal)
		{
			// Unknown literals map to None, so the caller tries the literal as a result instead.
			switch (literal) {
				case "CHUDAN": return GameReason.Interrupt;
				case "RESIGN": return GameReason.Resign;
				case "SENNICHITE": return GameReason.Sennichite;
				case "OUTE_SENNICHITE": return GameReason.OuteSennichite;
				case "ILLEGAL_MOVE": return GameReason.IllegalMove;
				case "TIME_UP": return GameReason.TimeUp;
				case "JISHOGI": return GameReason.DeclarationOfWin;
				case "MAX_MOVES": return GameReason.MaxMoves;
				default:
					return GameReason.None;
			}
		}

		/// <summary>
		/// CENSORED counts as a draw; unknown literals give None, and the caller then ignores the
		/// line.
		/// </summary>
		private static GameResult ParseGameResult(string literal)
		{
			switch (literal) {
				case "WIN": return GameResult.Win;
				case "LOSE": return GameResult.Lose;
				case "DRAW": return GameResult.Draw;
				case "CENSORED": return GameResult.Draw;
				default:
					return GameResult.None;
			}
		}

		/// <summary>
		/// The result is for the side to move, so it is flipped when the engine is not to move;
		/// e.g. Lose with the opponent to move tells the engine Win.
		/// </summary>
		private void GameOverEngines(GameResult result)
		{
			if (this.CurrTurn == this.EngineTurn) {
				this.Engine.GameOver(result);
			} else {
				this.Engine.GameOver(result.Flip());
			}
			this.Engine.MoveImmediate(false);
		}

		/// <summary>
		/// In successive play, the next mode takes over the same engine, and ClearEngine(false)
		/// detaches it here so that OnModeStopped does not disconnect it.
		/// </summary>
		private void OnGameOver(BWType turn, GameResult result, GameReason reason)
		{
			this.GameOverEngines(result);
			string gameOverMessage = String.Empty;
			if (this.IsShowGameOverMessage) {
				gameOverMessage = ModeUtil.CreateDialogMessage(this.GameData.BlackName, this.GameData.WhiteName,
					turn, result, reason);
			}
			UsiEngine engine = this.Engine;
			try {
				AppMode nextMode = null;
				if (this.isSuccessive) {
					nextMode = new AppCsaGameMode(this.connectData, this.Engine, this.isSuccessive, this.isShowGameOverMessage);
					this.ClearEngine(false);
				}
				ModeUtil.OnGameOver(turn, result, reason, gameOverMessage, nextMode);
			} catch {
				if (engine != null) {
					engine.Dispose();
				}
			}
		}

		private void OnGameError(Exception ex, string message)
		{
			// The engine is told the game ended before the error is reported and the mode is left.
			this.GameOverEngines(GameResult.Lose);
			ModeUtil.OnError(ex, message);
		}

		private void OnGameError(string message)
		{
			this.GameOverEngines(GameResult.Lose);
			ModeUtil.OnError(message);
		}

		// ==================================================
		// メソッド - イベント
		// ==================================================

		/// <summary>
		/// 処理がユーザによって中断された時に呼ばれるメソッドです。
		/// </summary>
		public override void OnInterrupt()
		{
			// Switching to no mode stops this one, which disconnects from the server.
			AppMode.NextMode(null);
		}

		/// <summary>
		/// 実行可能状態を照会するイベントの処理を行います。
		/// </summary>
		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			// Only these commands are enabled, and the base class is not consulted.
			if (e.Command == Command.Commands.Interrupt
				|| e.Command == LibCommands.ToggleAutoPlay
				|| e.Command == LibCommands.ToggleMoveArrow) {
				e.CanExecute = true;
			}
		}
	}
}
