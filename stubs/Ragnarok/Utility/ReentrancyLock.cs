// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Threading;

namespace Ragnarok.Utility
{
    /// <summary>
    /// Runs the action once when disposed.
    /// </summary>
    public class ActionOnDispose : IDisposable
    {
        private Action action;

        public ActionOnDispose(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref action, null)?.Invoke();
        }
    }

    /// <summary>
    /// Re-entry guard: Lock() returns null while the lock is already held (by any caller).
    /// </summary>
    public class ReentrancyLock
    {
        private int held;

        public ReentrancyResult Lock()
        {
            return Interlocked.CompareExchange(ref held, 1, 0) == 0 ? new ReentrancyResult(() => Volatile.Write(ref held, 0)) : null;
        }
    }

    /// <summary>
    /// A held ReentrancyLock; disposing releases it.
    /// </summary>
    public class ReentrancyResult : ActionOnDispose
    {
        internal ReentrancyResult(Action release)
            : base(release)
        {
        }
    }
}
