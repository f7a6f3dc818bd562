/*
 * Shared helpers for game modes that set up the node tree, switch edit mode, report errors and end
 * a game. The error and game-over paths run on the UI thread via FormsUtil.UIProcess and finish
 * with AppMode.NextMode. Game over flows from OnGameOver, which stops the clock, to
 * GameOverInternal, which records the special move and plays the effect. It ends in EffectShowed,
 * which shows the result dialog and switches mode only after any effect has terminated.
 */
using System;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi;
using WhaleLibrary.Command;
using WhaleWatcher.Command;
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Model;
using WhaleLibrary.Usi;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;

namespace WhaleWatcher.AppModes
{
	public static class ModeUtil
	{
		public static void InitGameMode()
		{
			ModeUtil.SetEditMode(false);
			LibGlobal.MainBoardModel.CanArrowVisibleMode = true;
			LibGlobal.NodeTree.CanMakeMoveByGui = false;
			LibGlobal.NodeTree.ScoreIsForGame = true;
		}

		/// <summary>
		/// An engine that is neither a player nor a computer leaves the edit mode unchanged.
		/// </summary>
		public static void SetEditMode(UsiEngine engine)
		{
			if ( engine.IsPlayer)
			{
				LibGlobal.NodeTree.EditMode = EditMode.Normal;
			}
			else if ( engine.IsComputer)
			{
				LibGlobal.NodeTree.EditMode = EditMode.NoEdit;
			}
		}

		public static void SetEditMode(bool canEdit)
		{
			LibGlobal.NodeTree.EditMode = canEdit ? EditMode.Normal : EditMode.NoEdit;
		}

		/// <summary>
		/// Without an engine the board is locked for editing.
		/// </summary>
		public static void SetMoveSetting(Board board, UsiEngine engine = null)
		{
			LibGlobal.ThinkTimeManager.StartLeaveTime(board.Turn);
			LibGlobal.EffectManager.ChangeMoveCount(board.MoveCount);

			if ( engine != null)
			{
				ModeUtil.SetEditMode(engine);
			}
			else
			{
				ModeUtil.SetEditMode(false);
			}
		}

		public static void OnError(string message)
		{
			FormsUtil.UIProcess( () =>
			{
				LibGlobal.ShowError(message);
				AppMode.NextMode(null);
			});
		}

		public static void OnError(Exception ex, string message)
		{
			FormsUtil.UIProcess( () =>
			{
				LibGlobal.ShowError(ex, message);
				AppMode.NextMode(null);
			});
		}

		/// <summary>
		/// The header lists only non-empty player names, followed by a blank line. Interrupt clears
		/// the header, so its message is the interrupt text alone. A reason not handled in the
		/// switch yields just the header. Winner and loser are derived by TypesUtil from turn and
		/// result.
		/// </summary>
		public static string CreateDialogMessage(string blackPlayerName, string whitePlayerName, BWType turn, GameResult result, GameReason reason)
		{
			var dialogMessage = new System.Text.StringBuilder();

			if (!string.IsNullOrEmpty(blackPlayerName) )
				dialogMessage.AppendLine("先手：" + blackPlayerName);
			if (!string.IsNullOrEmpty(whitePlayerName) )
				dialogMessage.AppendLine("後手：" + whitePlayerName);

			dialogMessage.AppendLine();

			switch(reason)
			{
			case GameReason.Interrupt:
				dialogMessage.Clear();
				dialogMessage.AppendFormat("中断しました");

				break;

			case GameReason.Checkmate:
				dialogMessage.AppendFormat(
					"詰みのため{0}の勝ちとなりました。",
					TypesUtil.GetWinTurn(turn, result).GetLabel()
				);

				break;

			case GameReason.Resign:
				dialogMessage.AppendFormat(
					"{0}が投了したため{1}の勝ちとなりました。",
					TypesUtil.GetLoseTurn(turn, result).GetLabel(),
					TypesUtil.GetWinTurn(turn, result).GetLabel()
				);

				break;

			case GameReason.DisableResolution:
				dialogMessage.AppendFormat("持将棋により{0}の{1}となりました。", turn.GetLabel(), result.GetLabel() );

				break;

			case GameReason.Repetition:
				dialogMessage.AppendFormat("千日手のため{0}となりました。", result.GetLabel() );

				break;

			case GameReason.PerpetualCheck:
				dialogMessage.AppendFormat("王手の千日手のため{0}の{1}となりました。", turn.GetLabel(), result.GetLabel() );

				break;

			case GameReason.Timeout:
				dialogMessage.AppendFormat("時間切れにより{0}の{1}となりました。", turn.GetLabel(), result.GetLabel() );

				break;

			case GameReason.IllegalMove:
				dialogMessage.AppendFormat("不正な指し手が指されたため{0}の負けとなりました。", TypesUtil.GetLoseTurn(turn, result).GetLabel() );

				break;

			case GameReason.MaxMoves:
				dialogMessage.AppendFormat("最大手数を越えたため{0}となりました。", result.GetLabel() );

				break;
			}

			return dialogMessage.ToString();
		}

		public static void OnGameOver(BWType turn, GameResult result, GameReason reason, string dialogMessage, AppMode nextMode = null)
		{
			LibGlobal.ThinkTimeManager.StopLeaveTime();
			GameOverInternal(turn, result, reason, dialogMessage, nextMode);
		}

		/// <summary>
		/// Does nothing when the current mode type is already None. The ending is recorded in the
		/// node tree as a special move built from reason and turn. Any failure shows an error and
		/// still calls NextMode.
		/// </summary>
		private static void GameOverInternal(BWType turn, GameResult result, GameReason reason, string dialogMessage, AppMode nextMode)
		{
			FormsUtil.UIProcess( () =>
			{
				try
				{
					if (AppMode.CurrentType == AppModeType.None)
						return;

					LibGlobal.ShogiElement.EndMove();

					var move = TypesUtil.ToSpecialMove(reason, turn);
					LibGlobal.NodeTree.DoMove(move, true, MoveExFlags.None);

					var winTurn = TypesUtil.GetWinTurn(turn, result);
					var eff = WhaleLibrary.LibGlobal.EffectManager.CreateGameOverEffect(reason, winTurn);

					if (eff != null )
					{
						// The dialog and mode switch are deferred until the effect terminates.
						eff.Terminated += (_,__) => EffectShowed(dialogMessage, nextMode);
						LibGlobal.EffectManager.AddEffect(eff);
					}
					else
					{
						EffectShowed(dialogMessage, nextMode);
					}
				}
				catch(Exception ex)
				{
					Util.ThrowIfFatal(ex);

					LibGlobal.ShowError(ex, "対局終了時にエラーが発生しました。" );
					AppMode.NextMode(null);
				}
			});
		}

		private static void EffectShowed(string dialogMessage, AppMode nextMode)
		{
			FormsUtil.UIProcess( () =>
			{
				// An empty message, such as one built with the result dialog turned off, skips the
				// message box but still switches mode.
				if (!string.IsNullOrEmpty(dialogMessage) )
				{
					System.Windows.Forms.MessageBox.Show(LibGlobal.MainWindow, dialogMessage, "対局結果", System.Windows.Forms.MessageBoxButtons.OK);
				}

				AppMode.NextMode(nextMode);
			}, true);
		}
	}
}
