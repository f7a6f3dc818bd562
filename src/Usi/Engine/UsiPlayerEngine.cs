/*
 * Stands in for a human player: instead of searching, it waits for moves made on the shared node
 * tree and reports the first non-special move of its own color as its chosen move. It subscribes
 * to the tree's BoardPieceChanged event when constructed and unsubscribes on disconnect, so the
 * subscription lasts exactly as long as the connection. Ponder requests are rejected with an
 * exception, and a move-immediately request ends thinking as a pass.
 */
using System;
using Ragnarok;
using Ragnarok.Shogi;
using WhaleWatcher.Model;

namespace WhaleWatcher.Usi.Engine
{
    public sealed class UsiPlayerEngine : UsiEngine
    {
        /// <summary>
        /// Fixed identifier passed to the base class for every player engine, so all instances
        /// share the same one.
        /// </summary>
        public static readonly Guid PlayerGuid = new Guid(0x00000000, 0x0, 0x0, 0, 10, 0, 20, 0, 0, 30, 0);

        private readonly MoveNodeTree tree;

        public UsiPlayerEngine(UsiEngineData data)
            : base(PlayerGuid, UsiEngineType.Player)
        {
            tree = Global.NodeTree;
            tree.BoardPieceChanged += OnBoardPieceChanged;

            if (data != null)
            {
                Author = data.Author;
                Name = data.Name;
            }
        }

        protected override void OnDisconnect(bool clearCallback)
        {
            tree.BoardPieceChanged -= OnBoardPieceChanged;

            base.OnDisconnect(clearCallback);
        }

        protected override void OnGoState(UsiEngineState state)
        {
            EndGoState(state);
        }

        protected override void OnStartThink(UsiStartThinkData data)
        {
            if (data.Ponder != null)
                throw new UsiException("人間が指す時は先読みは使えません＞＜");
        }

        protected override void OnPonderHit()
        {
            throw new UsiEngineException("人間は先読み機能を使えません。");
        }

        protected override void OnMoveImmediate()
        {
            EndThink(new UsiThinkEventArgs(true));
        }

        protected override void OnGameOver(GameResult result)
        { }

        private void OnBoardPieceChanged(object sender, BoardChangedEventArgs e)
        {
            var move = e.Move;
            if (move == null)
                throw new ArgumentException(@"e");

            // Opponent moves and special moves leave thinking running; only a regular move by the
            // side this engine plays ends it, with no ponder move.
            if ((move.BWType == MyTurn) && (!move.IsSpecialMove))
                EndThink(new UsiThinkEventArgs(move, null));
        }
    }
}
