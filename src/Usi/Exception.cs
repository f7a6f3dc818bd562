using System;

namespace WhaleWatcher.Usi
{
    /// <summary>
    /// USI通信時に発生した例外を表します。
    /// </summary>
    public class UsiException : System.Exception
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public UsiException() { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public UsiException(string message) : base(message) { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">発生元の例外</param>
        public UsiException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// エンジンから送られてきたメッセージが不正だった場合に発生する例外を表します。
    /// </summary>
    public class UsiEngineException : System.Exception
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public UsiEngineException() { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public UsiEngineException(string message) : base(message) { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">発生元の例外</param>
        public UsiEngineException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
