// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Utility
{
    /// <summary>
    /// Buffers bytes and hands them back split at a delimiter.
    /// </summary>
    public class BinarySplitReader
    {
        private byte[] buffer;
        private int length;

        public BinarySplitReader(int capacity)
        {
            buffer = new byte[Math.Max(1, capacity)];
        }

        public void Write(byte[] data, int offset, int count)
        {
            if (length + count > buffer.Length)
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + count));
            Buffer.BlockCopy(data, offset, buffer, length, count);
            length += count;
        }

        /// <summary>
        /// The bytes before the next delimiter (which is consumed), or null when none is buffered.
        /// </summary>
        public byte[] ReadUntil(byte delim)
        {
            var index = Array.IndexOf(buffer, delim, 0, length);
            if (index < 0)
                return null;

            var result = new byte[index];
            Buffer.BlockCopy(buffer, 0, result, 0, index);
            length -= index + 1;
            Buffer.BlockCopy(buffer, index + 1, buffer, 0, length);
            return result;
        }
    }
}
