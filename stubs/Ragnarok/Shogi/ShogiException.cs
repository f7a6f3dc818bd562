// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Shogi
{
    public class ShogiException : Exception
    {
        public ShogiException(string message) : base(message) { }
        public ShogiException(string message, Exception innerException) : base(message, innerException) { }
    }
}
