/*
 * Presents the standard input of an SSH command as a write-only Stream, so code that writes to a
 * Stream can feed the remote process. The real input stream is opened through the Input property
 * on the first Write and kept in one field that Write, Flush and Dispose share. If nothing has
 * been written, Flush and Dispose leave the command's input unopened. Reading, seeking, Length and
 * Position throw NotSupportedException.
 */
using System;
using System.IO;
using Renci.SshNet;

namespace WhaleWatcher.Usi.Engine
{
    /// <summary>
    /// SSHで実行するコマンドの標準入力へ書き込むストリームです。
    /// </summary>
    /// <remarks>
    /// The command's input stream can only be made once the command runs, so it is opened on
    /// the first write; the stream may therefore be created before BeginExecute.
    /// </remarks>
    public sealed class SshCommandStream : Stream
    {
        private readonly SshCommand command;
        private Stream input;

        public SshCommandStream(SshCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            this.command = command;
        }

        private Stream Input
        {
            // The null-coalescing assignment opens the input once, and later writes reuse the same
            // stream.
            get { return input ?? (input = command.CreateInputStream()); }
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Input.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            // Reads the field rather than Input, so a flush before any write does not open the
            // command's input.
            if (input != null) input.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && input != null)
            {
                input.Dispose();
                // Clearing the field keeps a second Dispose from disposing the same input again.
                input = null;
            }
            base.Dispose(disposing);
        }
    }
}
