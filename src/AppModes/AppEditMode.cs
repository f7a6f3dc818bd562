/*
 * Lets the user edit the shared node tree's position. Setup puts the tree into editing state,
 * start installs a copy of the current board with empty undo and redo lists, and stop replaces the
 * board with the view board. CheckToStopMode rejects positions where the side not to move is in
 * check, where any file holds two pawns of one side, or where the board fails validation.
 * Interrupt is routed through the stop-edit command.
 */
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Control;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi;
using Ragnarok.Forms.Shogi.Control;
using Ragnarok.Shogi;
using Ragnarok.ThreeDim;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleLibrary.Model;
using WhaleWatcher.Model;
using WhaleLibrary.Property;
using WhaleLibrary.Setting;
using WhaleWatcher.Command;

namespace WhaleWatcher.AppModes
{
	/// <summary>
	/// 局面編集モードです。
	/// </summary>
	public sealed class AppEditMode : AppMode
	{
		/// <summary>
		/// Captured once at construction, so every hook works on the tree that was current when the
		/// mode was created.
		/// </summary>
		private readonly MoveNodeTree tree;

		/// <summary>
		/// 局面編集モードクラスの新しいインスタンスを生成します。
		/// </summary>
		public AppEditMode()
			: base(AppModeType.Edit)
		{
			this.tree = LibGlobal.NodeTree;
		}

		/// <summary>
		/// モードを開始する前に呼ばれるメソッドです。
		/// </summary>
		/// <remarks>
		/// SetupModeの後にIsModeStartedフラグが立ち、<br/>
		/// こちらのメソッドが呼ばれます。
		/// </remarks>
		protected override void OnModeSetup()
		{
			base.OnModeSetup();
			this.tree.EditMode = EditMode.Editing;
		}

		/// <summary>
		/// モードが開始された時に呼ばれるメソッドです。
		/// </summary>
		protected override void OnModeStarted()
		{
			base.OnModeStarted();
			LibGlobal.NodeTree.ScoreIsForGame = true;
			// Undo and redo are cleared so that editing starts a fresh history, with no moves to
			// step back into.
			var board = this.tree.Board.Clone(true);
			board.ClearUndoList();
			board.ClearRedoList();
			this.tree.ResetBoard(board);
		}

		public bool CheckToStopMode()
		{
			var board = this.tree.Board;
			// A check on the side that just moved would leave its king capturable by the side to
			// move.
			if (board.IsChecked(board.Turn.Flip())) {
				LibGlobal.ShowError("手番側でない玉に王手がかかっています。");
				return false;
			}
			// Files run from 1 to 9, and the first file holding two or more pawns of either colour
			// fails the check.
			for (int i = 1; i <= 9; i++) {
				if (board.GetPawnCount(BWType.Black, i) > 1) {
					LibGlobal.ShowError(string.Format("{0}筋に先手の歩が2枚以上あります。", i));
					return false;
				}
				if (board.GetPawnCount(BWType.White, i) > 1) {
					LibGlobal.ShowError(string.Format("{0}筋に後手の歩が2枚以上あります。", i));
					return false;
				}
			}
			if (!board.Validate()) {
				DialogUtil.ShowError("局面にエラーが含まれているため、局面編集モードを終了できません ((+_+))");
				return false;
			}
			return true;
		}

		/// <summary>
		/// モードが終了した時に呼ばれるメソッドです。
		/// </summary>
		protected override void OnModeStopped()
		{
			// The view board, with the user's edits, becomes the tree's board.
			var board = this.tree.ViewBoard.Clone(true);
			this.tree.ResetBoard(board);
			base.OnModeStopped();
		}

		/// <summary>
		/// 実行可能状態を照会するイベントの処理を行います。
		/// </summary>
		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			base.OnQueryCommand(e);
			if (e.Command == Commands.StopEditMode
				|| e.Command == LibCommands.FlipBoardPieces
				|| e.Command == LibCommands.FlipTurn
				|| e.Command == LibCommands.SetBoard
				|| e.Command == LibCommands.SetNoHandicapBoard
				|| e.Command == LibCommands.SetProblemBoard
				|| e.Command == LibCommands.AllPieceToKomaBox
				|| e.Command == LibCommands.KomaBoxPieceToWhiteHandBox) {
				e.CanExecute = true;
			}
			if (e.Command == Commands.Interrupt) {
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// 処理がユーザによって中断された時に呼ばれるメソッドです。
		/// </summary>
		public override void OnInterrupt()
		{
			// Interrupt is handled by running the StopEditMode command rather than by switching
			// modes directly.
			Commands.StopEditMode.Execute(null);
		}
	}
}
