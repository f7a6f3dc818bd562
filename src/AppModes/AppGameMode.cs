/*
 * Runs a shogi game between a black and a white USI engine, each of which is either a human player
 * or a computer. The constructor captures the settings, and OnModeStarted prepares both engines.
 * Once both report ready, OnGameStarted opens the info windows and StartGame resets the node tree
 * and clocks before the first NextMove. NextMove checks the position for mate and repetition and
 * then sets the side to move thinking. ThinkCallback applies each returned move, which loops back
 * into NextMove either directly or through a one-second timer. Game over and errors notify both
 * engines and hand the rest to ModeUtil.
 */
using Ragnarok.Forms.Input;
using WhaleLibrary.Command;
using WhaleWatcher.Command;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using Ragnarok.Shogi;
using WhaleLibrary.Model;
using WhaleLibrary;
using WhaleWatcher.Setting;
using Ragnarok;
using Ragnarok.ObjectModel;
using System;
using System.Threading;
using Ragnarok.Forms;
using Ragnarok.Forms.Drawing;
using OpenTK;

namespace WhaleWatcher.AppModes
{
	public sealed class AppGameMode : AppMode
	{
		/// <summary>
		/// Exceptions from building the mode or switching to it, such as the dummy-engine rejection
		/// in the constructor, are shown as an error dialog instead of propagating.
		/// </summary>
		public static void GotoGameMode(UsiEngine bengine, UsiEngine wengine, Settings settings)
		{
			try
			{
				AppMode.NextMode( new AppGameMode(bengine, wengine, settings) );
			}
			catch(Exception ex)
			{
				DialogUtil.ShowError(ex, "対局開始に失敗しました。" );
			}
		}

		private UsiEngine bengine;
		private UsiEngine wengine;

		private UsiStartBoardData startBoardData;
		private readonly bool isPlayerTimeoutAsLose;
		private readonly bool isComputerTimeoutAsLose;
		private readonly bool isShowGameOverMesssage;

		/// <summary>
		/// Per-side time settings, passed to ThinkTimeManager.InitThinkTime in StartGame.
		/// </summary>
		private UsiTimeData btimeData;
		private UsiTimeData wtimeData;

		/// <summary>
		/// A System.Threading.Timer created with only a callback stays inactive until Change is
		/// called; MakeMove arms it once with a 1000 ms due time and no period, so NextMove runs on
		/// a pool thread.
		/// </summary>
		private Timer moveTimer;

		private AppGameMode(UsiEngine bengine, UsiEngine wengine, Settings settings) : base(AppModeType.Game)
		{
			if (bengine.IsNull || wengine.IsNull)
				throw new NotSupportedException("ダミーエンジンは対局に使用できません。");

			var timeData = settings.GM_TimeData;
			// White gets the second time setting only when GM_UseTimeData2 is on; otherwise the ??
			// below gives both sides the same time data.
			var whiteTimeData = settings.GM_UseTimeData2 ? settings.GM_TimeData2 : null;

			this.bengine = bengine;
			this.wengine = wengine;
			this.startBoardData = settings.GM_StartBoard;
			this.btimeData = timeData.Clone();
			this.wtimeData = (whiteTimeData ?? timeData).Clone();
			isPlayerTimeoutAsLose = settings.GM_IsPlayerTimeoutAsLose;
			isComputerTimeoutAsLose = settings.GM_IsComputerTimeoutAsLose;
			isShowGameOverMesssage = settings.GM_IsShowGameOverMessage;

			// && binds tighter than ||, so a side is timeoutable when its own kind is not
			// configured to lose on timeout. For example, a computer with
			// GM_IsComputerTimeoutAsLose false gets true.
			btimeData.IsTimeoutable = !isPlayerTimeoutAsLose && this.bengine.IsPlayer || !isComputerTimeoutAsLose && this.bengine.IsComputer;
			wtimeData.IsTimeoutable = !isPlayerTimeoutAsLose && this.wengine.IsPlayer || !isComputerTimeoutAsLose && this.wengine.IsComputer;

			moveTimer = new Timer(_ => NextMove() );

			// StartThink reads MyTurn to pick which side's byoyomi to send.
			bengine.MyTurn = BWType.Black;
			wengine.MyTurn = BWType.White;
			// Placeholder only; StartGame replaces it with the node tree's board before the first
			// move.
			CurrBoard = new Board();
		}

		/// <summary>
		/// The engine fields are nulled, so after disposal CurrEngine returns null, which NextMove
		/// checks for.
		/// </summary>
		protected override void OnDisposed(bool disposing)
		{
			if (disposing)
			{
				moveTimer.Dispose();

				if (bengine != null)
				{
					bengine.Dispose();
					bengine = null;
				}

				if (wengine != null)
				{
					wengine.Dispose();
					wengine = null;
				}
			}
		}

		private Board CurrBoard
		{
			get { return GetValue<Board>(); }
			set { SetValue(value); }
		}

		private UsiEngine CurrEngine
		{
			// Chooses the engine by whose turn it is on CurrBoard, not on the node tree.
			get { return CurrBoard.Turn == BWType.Black ? bengine : wengine;}
		}

		private bool EngineIsTimeoutAsLose(UsiEngine engine)
		{
			return engine.IsPlayer ? isPlayerTimeoutAsLose : isComputerTimeoutAsLose;
		}

		/// <summary>
		/// When the start setting names a preset board type, the node tree is reset to it;
		/// otherwise the node tree's current position is kept and StartGame continues from it.
		/// </summary>
		protected override void OnModeSetup()
		{
			base.OnModeSetup();
			LibGlobal.EffectManager.InTheBackgroundEffectEnabledMode = true;
			LibGlobal.EffectManager.InTheCastleEffectEnabledMode = true;

			if ( startBoardData.UseBoardType)
			{
				var board = BoardTypeUtil.ToBoard(startBoardData.BoardType);
				LibGlobal.NodeTree.ResetBoard(board);
			}
		}

		protected override void OnModeStopped()
		{
			base.OnModeStopped();
		}

		/// <summary>
		/// Both engines prepare concurrently, so the callback can run on different threads. errored
		/// lets only the first failure report, and prepare starts the game only on the second
		/// success. If one engine fails, the count never reaches 2 and OnGameStarted is not called.
		/// </summary>
		protected override void OnModeStarted()
		{
			base.OnModeStarted();

			ModeUtil.InitGameMode();
			int errored = 0;
			int prepare = 0;

			Action<UsiEngineStateEventArgs> callback = e =>
			{
				if (e.Exception != null)
				{
					if (Interlocked.Exchange(ref errored, 1) == 0)
						ModeUtil.OnError("対局開始に失敗しました ( ;∀;)");
				}
				else if (Interlocked.Increment(ref prepare) == 2)
					OnGameStarted();
			};

			bengine.PrepareGame(( _, e) => callback(e) );
			wengine.PrepareGame(( _, e) => callback(e) );
		}

		/// <summary>
		/// The window commands run on the UI thread; the info window and score graph open only when
		/// at least one side is a computer.
		/// </summary>
		private void OnGameStarted()
		{
			LibGlobal.GameModel.BlackEngine = bengine;
			LibGlobal.GameModel.WhiteEngine = wengine;

			LibGlobal.MainBoardModel.BlackPlayerName = bengine.Name;
			LibGlobal.MainBoardModel.WhitePlayerName = wengine.Name;

			FormsUtil.UIProcess( () =>
			{
				if ( bengine.IsComputer || wengine.IsComputer)
				{
					if (Global.Settings.SD_IsAutoShowGameInfo)
						CommandUtil.ExecuteCommand(LibCommands.OpenInfoWindow);
					if (Global.Settings.SD_IsAutoShowScoreGraph)
						CommandUtil.ExecuteCommand(LibCommands.OpenScoreGraph);
				}
				if (Global.Settings.SD_IsAutoShowKifuInfo)
					CommandUtil.ExecuteCommand(LibCommands.OpenKifuWindow);
			});

			StartGame();
		}

		/// <summary>
		/// Also used after a mulligan. Everything after the selected node is removed and it becomes
		/// the main line, so play continues from there. CurrBoard is then taken from the node tree
		/// board so the equality check in NextMove holds for the first move.
		/// </summary>
		private void StartGame()
		{
			LibGlobal.ThinkTimeManager.InitThinkTime(
				bengine.EngineType, btimeData,
				wengine.EngineType, wtimeData,
				0.1
			);

			LibGlobal.NodeTree.RemoveCurrentSpecialMove();
			LibGlobal.NodeTree.ClearNextNodes();
			LibGlobal.NodeTree.ClearVariations();
			LibGlobal.NodeTree.SetSelectedAsMain();

			LibGlobal.MainBoardModel.EvaluationScore = new Score(BWType.Black, 0);
			LibGlobal.MainBoardModel.EvaluationScore2 = new Score(BWType.White, 0);
			LibGlobal.MainBoardModel.IsUseEvaluationElement2 = true;
			CurrBoard = LibGlobal.NodeTree.Board.Clone(true);
			NextMove();
		}

		/// <summary>
		/// Entered from StartGame, ThinkCallback, MakeMove and the timer; it returns silently once
		/// the mode has stopped. Checks run in a fixed order: board consistency, checkmate (side to
		/// move loses), perpetual check (side to move wins, since its opponent gave the checks),
		/// repetition (draw), and only then thinking.
		/// </summary>
		private void NextMove()
		{
			if (!IsModeStarted)
				return;

			try
			{
				var engine = CurrEngine;

				if (engine == null)
					return;

				if (!Board.BoardEquals(CurrBoard, LibGlobal.NodeTree.Board) )
				{
					OnGameError("局面が正しく設定されませんでした (*_*)");
					return;
				}

				if (CurrBoard.IsCheckMated() )
				{
					OnGameOver(CurrBoard.Turn, GameResult.Lose, GameReason.Checkmate);
					return;
				}

				if ( IsPerpetualCheck() )
				{
					OnGameOver(CurrBoard.Turn, GameResult.Win, GameReason.PerpetualCheck);
					return;
				}

				if ( IsRepetitionCheck() )
				{
					OnGameOver(CurrBoard.Turn, GameResult.Draw, GameReason.Repetition);
					return;
				}

				// If the engine was pondering on exactly the move just played, PonderHit continues
				// that search with ThinkCallback. Otherwise any current thinking is stopped first,
				// and the new search and the clock start inside the stop callback.
				if ( engine.PonderingMove != null && engine.PonderingMove == CurrBoard.LastMove)
				{
					engine.PonderHit(ThinkCallback);
					SetMoveSetting(engine);
				}
				else
				{
					engine.StopThink( ( _, __) =>
					{
						StartThink(engine, null);
						SetMoveSetting(engine);
					});
				}
			}
			catch(Exception ex)
			{
				Util.ThrowIfFatal(ex);
				OnGameError(ex, "局面の思考開始に失敗しました (ー_ー)");
			}
		}

		/// <summary>
		/// Walks NodeList backwards from index NodeListCount-3 in steps of two, comparing every
		/// other entry with the current board. For example, with a count of 13 it checks 10, 8, 6,
		/// 4, 2 and 0. Three matches are reported as repetition.
		/// </summary>
		private bool IsRepetitionCheck()
		{
			var nodeTree = LibGlobal.NodeTree;
			var board = nodeTree.Board;
			int count = 0;

			for (int i = nodeTree.NodeListCount - 3; i >= 0; i -= 2)
			{
				if ( board.BoardEquals( nodeTree.NodeList[i].Board) )
					count++;
			}

			return count >= 3;
		}

		/// <summary>
		/// Same walk as IsRepetitionCheck, but it stops at the first compared position that is not
		/// in check, so only matches inside an unbroken run of checked positions count.
		/// </summary>
		private bool IsPerpetualCheck()
		{
			var nodeTree = LibGlobal.NodeTree;
			var board = nodeTree.Board;
			int count = 0;

			for (int i = nodeTree.NodeListCount - 3; i >= 0; i -= 2)
			{
				if ( !nodeTree.NodeList[i].Board.IsChecked() )
					break;

				if ( board.BoardEquals( nodeTree.NodeList[i].Board) )
					count++;
			}

			return count >= 3;
		}

		/// <summary>
		/// Lets a human edit the board on its turn and locks it for a computer, then starts the
		/// clock of the side to move.
		/// </summary>
		private void SetMoveSetting(UsiEngine engine)
		{
			ModeUtil.SetEditMode(engine);
			LibGlobal.ThinkTimeManager.StartLeaveTime(CurrBoard.Turn);

			LibGlobal.EffectManager.ChangeMoveCount(CurrBoard.MoveCount);
		}

		/// <summary>
		/// The remaining times come from ThinkTimeManager, and HasTimeout matches
		/// EngineIsTimeoutAsLose. With a ponder move the engine only starts pondering and gets no
		/// callback here; PonderHit in NextMove supplies ThinkCallback later.
		/// </summary>
		private void StartThink(UsiEngine engine, Move ponder)
		{
			var btData = LibGlobal.ThinkTimeManager.BlackThinkTimeData;
			var wtData = LibGlobal.ThinkTimeManager.WhiteThinkTimeData;

			var startData = new UsiStartThinkData()
			{
				Board = CurrBoard.Clone(true),
				BlackTotalTime = btData.LeaveTotalTime,
				WhiteTotalTime = wtData.LeaveTotalTime,
				Byoyomi = engine.MyTurn == BWType.Black ? btData.GetByoyomi(true) : wtData.GetByoyomi(true),
				HasTimeout = engine.IsPlayer ? isPlayerTimeoutAsLose : isComputerTimeoutAsLose
			};

			if (ponder != null)
			{
				engine.StartPonder(startData, ponder);
			}
			else
			{
				engine.StartThink(startData, ThinkCallback);
			}
		}

		/// <summary>
		/// The sender is the engine that finished. The clock is stopped first so the think time is
		/// recorded before any outcome is checked. A TimeoutException from the engine counts as a
		/// loss for the side to move, while an ObjectDisposedException is ignored without ending
		/// the game.
		/// </summary>
		private void ThinkCallback(object sender, UsiThinkEventArgs result)
		{
			if (!IsModeStarted)
				return;

			try
			{
				var engine = (UsiEngine)sender;

				var hasTimeLeft = LibGlobal.ThinkTimeManager.StopLeaveTime();

				if ( !hasTimeLeft && EngineIsTimeoutAsLose(engine) )
				{
					OnGameOver(CurrBoard.Turn, GameResult.Lose, GameReason.Timeout);
					return;
				}

				if (result.IsPass)
				{
					return;
				}

				if (result.GameResult != GameResult.None)
				{
					OnGameOver(CurrBoard.Turn, result.GameResult, result.GameReason);
					return;
				}

				if (result.Exception != null)
				{
					if (result.Exception is TimeoutException)
					{
						OnGameOver(CurrBoard.Turn, GameResult.Lose, GameReason.Timeout);
					}
					else if (!(result.Exception is ObjectDisposedException) )
					{
						OnGameError(result.Exception, "対局中にエラーが発生しました。");
					}

					return;
				}

				// The move is applied to CurrBoard first; a move it rejects ends the game as an
				// error.
				if (!CurrBoard.DoMove(result.Move, MoveFlags.AllAndEmphasis) )
				{
					OnGameError(null, string.Format("{0}: 指し手を指すことができません。", result.Move) );
					return;
				}

				// Pondering starts from CurrBoard, which already contains the engine's own move.
				if (engine.UsePonder && result.Ponder != null)
				{
					StartThink(engine, result.Ponder);
				}


				// After DoMove the turn has flipped, so CurrEngine is now the opponent. A
				// computer's move is added to the node tree through MakeMove. For a human, only
				// the node tree's current node is set up before moving on.
				if (engine.IsComputer)
				{
					MakeMove(result.Move, CurrEngine);
				}
				else
				{
					SetupNode( LibGlobal.NodeTree.CurrNode );
					NextMove();
				}
			}
			catch(Exception ex)
			{
				Util.ThrowIfFatal(ex);
				OnGameError(ex, "思考結果が正しくありません ((+_+))");
			}
		}

		/// <summary>
		/// A human on turn is handed the move at once, while a computer is started one second later
		/// through moveTimer.
		/// </summary>
		private void MakeMove(Move move, UsiEngine nextEngine)
		{
			LibGlobal.NodeTree.DoMove(move, true, MoveExFlags.None);

			SetupNode( LibGlobal.NodeTree.CurrNode );

			if (nextEngine.IsPlayer)
			{
				NextMove();
			}
			else
			{
				moveTimer.Change(1000, Timeout.Infinite);
			}
		}

		/// <summary>
		/// The node's board has the next side to move, so Flip gives the side that just moved. Its
		/// think time is rounded up to whole seconds, so 2.1 s becomes 3 s.
		/// </summary>
		private void SetupNode(MoveNode node)
		{
			node.SetMain(true);
			var prevTurn = node.Board.Turn.Flip();
			var thinkTime = LibGlobal.ThinkTimeManager.PrevMoveThinkTime(prevTurn);
			node.Duration = TimeSpan.FromSeconds( (int)Math.Ceiling(thinkTime.TotalSeconds) );
		}

		/// <summary>
		/// result is from the viewpoint of the side to move on CurrBoard, and the other engine
		/// receives the flipped result.
		/// </summary>
		private void GameOverEngines(GameResult result)
		{
			if (CurrBoard.Turn == BWType.Black)
			{
				bengine.GameOver(result);
				wengine.GameOver(TypesUtil.Flip(result));
			}
			else
			{
				bengine.GameOver(TypesUtil.Flip(result));
				wengine.GameOver(result);
			}

			bengine.MoveImmediate(false);
			wengine.MoveImmediate(false);
		}

		/// <summary>
		/// turn is the side the result refers to. The dialog text is built only when the setting is
		/// on; otherwise an empty string leads EffectShowed to skip the message box.
		/// </summary>
		private void OnGameOver(BWType turn, GameResult result, GameReason reason)
		{
			if ( IsDisposed )
				return;

			if (result == GameResult.Win || result == GameResult.Lose)
				Log.Info(string.Format("game is over: win={0}, result={1}, reason={2}", turn, result, reason));
			else
				Log.Info(string.Format("game is over: result={0}, reason={1}", result, reason));

			GameOverEngines(result);

			string dialogMessage = string.Empty;

			if (isShowGameOverMesssage)
				dialogMessage = ModeUtil.CreateDialogMessage(bengine.Name, wengine.Name, turn, result, reason);

			ModeUtil.OnGameOver(turn, result, reason, dialogMessage);
		}

		/// <summary>
		/// Both overloads report a loss for the side to move to the engines, then let ModeUtil show
		/// the error and change mode.
		/// </summary>
		private void OnGameError(Exception ex, string message)
		{
			if (IsDisposed)
				return;

			GameOverEngines(GameResult.Lose);
			ModeUtil.OnError(ex, message);
		}

		private void OnGameError(string message)
		{
			GameOverEngines(GameResult.Lose);
			ModeUtil.OnError(message);
		}

		public override void OnResign()
		{
			OnGameOver(CurrBoard.Turn, GameResult.Lose, GameReason.Resign);
		}

		/// <summary>
		/// Allowed only on a human's turn. After the engine stops, the node tree steps back two
		/// nodes and StartGame clears the later nodes and restarts play from there.
		/// </summary>
		public override void OnMulligan()
		{
			if (!CurrEngine.IsPlayer)
				throw new InvalidOperationException("人間の手番でないとその操作はできません。");

			CurrEngine.StopThink( (__, ___) => OnEngineStopped() );
		}

		private void OnEngineStopped()
		{
			if ( IsModeStarted )
			{
				LibGlobal.NodeTree.AddNodeListIndex(-2, true);
				StartGame();
			}
		}

		public override void OnImmediateMove()
		{
			if (!CurrEngine.IsComputer)
				throw new InvalidOperationException("コンピューターでないとその操作はできません。");

			CurrEngine.MoveImmediate(true);
		}

		public override void OnInterrupt()
		{
			OnGameOver(CurrBoard.Turn, GameResult.Draw, GameReason.Interrupt);
		}

		/// <summary>
		/// Mulligan and Resign are enabled only for a human side to move, and Immediate only for a
		/// computer.
		/// </summary>
		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			base.OnQueryCommand(e);

			if ( e.Command == Commands.Interrupt
					|| e.Command == LibCommands.ToggleAutoPlay
					|| e.Command == LibCommands.ToggleMoveArrow
				)
				e.CanExecute = true;
			else if ( e.Command == Commands.Mulligan
					|| e.Command == Commands.Resign)
				e.CanExecute = CurrEngine.IsPlayer;
			else if ( e.Command == Commands.Immediate)
				e.CanExecute = CurrEngine.IsComputer;
		}
	}
}
