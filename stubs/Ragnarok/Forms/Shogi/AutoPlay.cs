// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+: auto-play steps the moves, no animation.
namespace Ragnarok.Forms.Shogi
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Ragnarok.Shogi;

    public enum AutoPlayType { None, Undo, Redo }

    public enum AutoPlayState { None, Playing }

    /// <summary>An arrow drawn on the board from a move's source (or hand) to its destination.</summary>
    public class MoveArrowInfo
    {
        public MoveArrowInfo(Move move, Color color)
        {
            Move = move;
            Color = color;
        }

        public Move Move { get; private set; }
        public Color Color { get; private set; }
    }

    /// <summary>
    /// Plays moves on a board one at a time. The element that runs it calls <see cref="Update"/>
    /// each frame with the elapsed time; the sum of those times is this object's clock.
    /// </summary>
    public class AutoPlay
    {
        private readonly AutoPlayType type;
        private readonly IEnumerable<Move> moveList;
        private IEnumerator<bool> enumerator;
        private TimeSpan position;
        private bool stopped;
        /// <summary>Moves this play has done on its board in its current run.</summary>
        private int played;

        public AutoPlay(Board board, bool isCloneBoard, AutoPlayType type, int maxMoveCount = -1)
            : this(board, isCloneBoard)
        {
            this.type = type;
            MaxMoveCount = maxMoveCount;
        }

        /// <summary>A list is copied (MaxMoveCount = its length); other sequences are read lazily.</summary>
        public AutoPlay(Board board, bool isCloneBoard, IEnumerable<Move> moveList)
            : this(board, isCloneBoard)
        {
            var collection = moveList as ICollection<Move>;
            this.moveList = collection != null ? new List<Move>(collection) : moveList;
            MaxMoveCount = collection != null ? collection.Count : -1;
        }

        private AutoPlay(Board board, bool isCloneBoard)
        {
            Board = isCloneBoard ? board.Clone() : board;
            IsCloneBoard = isCloneBoard;
            Interval = TimeSpan.FromSeconds(1.0);
            UpdateEnumeratorFactory = DefaultUpdateEnumerator;
        }

        public Board Board { get; private set; }
        public bool IsCloneBoard { get; private set; }
        public TimeSpan Interval { get; set; }
        public TimeSpan BeginningInterval { get; set; }
        public TimeSpan EndingInterval { get; set; }
        /// <summary>At most this many moves; -1 = no limit.</summary>
        public int MaxMoveCount { get; set; }
        public bool IsUseEffect { get; set; }
        /// <summary>Wait one Interval after the last move too.</summary>
        public bool IsWaitForLastMove { get; set; }
        /// <summary>
        /// A play on the board itself (its undo/redo history, a kifu's next moves) is important;
        /// a play on a copy (an engine's line) is not.
        /// </summary>
        public bool IsImportant { get { return !IsCloneBoard; } }
        public Func<IEnumerable<bool>> UpdateEnumeratorFactory { get; set; }

        /// <summary>Raised once when the play ends or is stopped.</summary>
        public event EventHandler Stopped;

        /// <summary>There is something to play: undo/redo history, or a move list that fits the board.</summary>
        public bool Validate()
        {
            if (Board == null || !Board.Validate())
            {
                return false;
            }
            if (moveList == null)
            {
                return type == AutoPlayType.Undo ? Board.CanUndo : type == AutoPlayType.Redo && Board.CanRedo;
            }
            var list = moveList as List<Move>;
            if (list == null)
            {
                return true;
            }
            var board = Board.Clone(false);
            return list.Any() && list.All(m => m != null && board.DoMove(m.Clone()));
        }

        /// <summary>Advances the clock and steps once; false when ended (Stopped raised).</summary>
        public bool Update(TimeSpan elapsed)
        {
            if (stopped)
            {
                return false;
            }
            position += elapsed;
            bool more;
            try
            {
                if (enumerator == null)
                {
                    enumerator = (UpdateEnumeratorFactory ?? DefaultUpdateEnumerator)().GetEnumerator();
                }
                more = enumerator.MoveNext();
            }
            catch (Exception ex)
            {
                Log.ErrorException(ex, "自動再生中にエラーが発生しました。");
                more = false;
            }
            if (!more)
            {
                Stop();
            }
            return more && !stopped;
        }

        /// <summary>A stopped play of a move list, started again, takes back its moves and replays them.</summary>
        internal void Rewind()
        {
            if (!stopped)
            {
                return;
            }
            for (; played > 0 && moveList != null; played--)
            {
                Board.Undo();
            }
            stopped = false;
            enumerator = null;
        }

        public void Stop()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<bool> DefaultUpdateEnumerator()
        {
            foreach (var value in WaitExecutor(BeginningInterval))
                yield return value;
            foreach (var value in DoMoveExecutor())
                yield return value;
            foreach (var value in WaitExecutor(EndingInterval))
                yield return value;
        }

        /// <summary>Yields until the given time has passed on this play's clock.</summary>
        protected IEnumerable<bool> WaitExecutor(TimeSpan interval)
        {
            var end = position + interval;
            while (position < end)
            {
                yield return true;
            }
        }

        /// <summary>Does the moves one at a time, Interval apart; stops at a move that does not fit.</summary>
        protected IEnumerable<bool> DoMoveExecutor()
        {
            var moves = moveList != null ? moveList.GetEnumerator() : null;
            played = 0;
            while (MaxMoveCount < 0 || played < MaxMoveCount)
            {
                var next = moves != null && moves.MoveNext() ? moves.Current : null;
                if (moves != null ? next == null : !(type == AutoPlayType.Undo ? Board.CanUndo : type == AutoPlayType.Redo && Board.CanRedo))
                {
                    break;
                }
                if (played > 0)
                {
                    foreach (var value in WaitExecutor(Interval))
                        yield return value;
                }
                var done = next != null ? Board.DoMove(next.Clone()) : (type == AutoPlayType.Undo ? Board.Undo() : Board.Redo()) != null;
                if (!done)
                {
                    break;
                }
                played++;
                yield return true;
            }
            if (IsWaitForLastMove && played > 0)
            {
                foreach (var value in WaitExecutor(Interval))
                    yield return value;
            }
        }

        /// <summary>The stand-in draws no effects, so there is nothing to fade.</summary>
        protected IEnumerable<bool> EffectFadeExecutor(bool isFadeOut)
        {
            yield break;
        }
    }
}
