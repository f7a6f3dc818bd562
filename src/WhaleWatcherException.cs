/*
 * An exception raised by the application, with one constructor that takes only a message.
 */
using System;

namespace WhaleWatcher
{
    /// <summary>
    /// アプリケーション内で発生した例外を表します。
    /// </summary>
    public class WhaleWatcherException : Exception
    {
        public WhaleWatcherException(string message) : base(message) { }
    }
}
