/*
 * An engine that does no work of its own: it accepts every requested state change at once and
 * never produces a move, so a think ends only when stopped, through MoveImmediate, or by the base
 * class's timer.
 */
using System;
using Ragnarok.Shogi;

namespace WhaleWatcher.Usi.Engine
{
    public sealed class UsiNullEngine : UsiEngine
    {
        public UsiNullEngine()
            : base(Guid.Empty, UsiEngineType.Computer)
        {
            this.Name = "null";
        }

        protected override void OnDisconnect(bool clearCallback)
        {
            base.OnDisconnect(clearCallback);
        }

        /// <summary>
        /// Completing the change here makes GoState fire its callback before GoState returns.
        /// </summary>
        protected override void OnGoState(UsiEngineState state)
        {
            this.EndGoState(state);
        }

        protected override void OnStartThink(UsiStartThinkData data)
        {
        }

        protected override void OnPonderHit()
        {
            throw new UsiEngineException("先読み機能を使えません。");
        }

        protected override void OnMoveImmediate()
        {
            this.EndThink(new UsiThinkEventArgs(true));
        }

        protected override void OnGameOver(GameResult result)
        {
        }
    }
}
