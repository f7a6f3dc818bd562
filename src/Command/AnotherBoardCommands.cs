/*
 * Builds the toolbar commands of a secondary board window. Each command gets that window as its
 * parameter and acts on the window's own board. The stepping commands stop any running auto-play
 * before they touch the board. The continuous commands start a timed auto-play, using the move
 * interval from the global settings.
 */
using System;
using Ragnarok.Forms.Input;
using Ragnarok.Forms.Shogi;
using Ragnarok.Shogi;
using WhaleWatcher.View;

namespace WhaleWatcher.Command
{
    /// <summary>
    /// 継ぎ盤ウィンドウのツールバーの命令です。命令の引数はその継ぎ盤ウィンドウです。
    /// </summary>
    public static class AnotherBoardCommands
    {
        /// <summary>
        /// Wraps an action so it runs only when the command parameter is an AnotherBoardForm. Any
        /// other parameter, null included, makes the command do nothing.
        /// </summary>
        private static ICommand Create(Action<AnotherBoardForm> execute)
        {
            return new RelayCommand((_, e) =>
            {
                var form = e.Parameter as AnotherBoardForm;
                if (form != null)
                    execute(form);
            });
        }

        /// <summary>
        /// 局面をメインウィンドウのものに合わせます。
        /// </summary>
        public static readonly ICommand RefreshBoard = Create(form =>
        {
            // Auto-play is stopped before the board is replaced, so no running play is left on the
            // old board.
            form.StopAutoPlay();
            form.Board = Global.NodeTree.Board.Clone();
        });

        public static readonly ICommand FlipViewSide = Create(form => form.ViewSide = form.ViewSide.Flip());

        public static readonly ICommand GotoFirstState = Create(form => Step(form, b => b.UndoAll()));
        public static readonly ICommand GotoLastState = Create(form => Step(form, b => b.RedoAll()));
        public static readonly ICommand MoveUndo = Create(form => Step(form, b => { if (b.CanUndo) b.Undo(); }));
        public static readonly ICommand MoveRedo = Create(form => Step(form, b => { if (b.CanRedo) b.Redo(); }));
        public static readonly ICommand MoveUndoContinue = Create(form => StartContinue(form, AutoPlayType.Undo));
        public static readonly ICommand MoveRedoContinue = Create(form => StartContinue(form, AutoPlayType.Redo));
        public static readonly ICommand MoveStop = Create(form => form.StopAutoPlay());

        /// <summary>
        /// Stops auto-play first, then applies the action to the form's board. With no board, the
        /// call only stops auto-play.
        /// </summary>
        private static void Step(AnotherBoardForm form, Action<Board> action)
        {
            form.StopAutoPlay();
            if (form.Board != null)
                action(form.Board);
        }

        /// <summary>
        /// 手を一定の間隔で連続して戻すか進めます。
        /// </summary>
        private static void StartContinue(AnotherBoardForm form, AutoPlayType type)
        {
            // Without a board there is nothing to play, and any auto-play already running is left
            // as it is.
            if (form.Board == null)
                return;
            // The play steps in the given direction at SD_AutoPlayMoveInterval per move, which is
            // one second by default in Settings.
            form.StartAutoPlay(new AutoPlay(form.Board, false, type)
            {
                Interval = Global.Settings.SD_AutoPlayMoveInterval,
            });
        }
    }
}
