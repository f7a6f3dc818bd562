// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.IO;
using System.Text;
using System.Threading;
using Ragnarok.Utility;

namespace Ragnarok
{
    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string command)
        {
            Command = command;
        }

        public string Command { get; private set; }
    }

    /// <summary>
    /// Line protocol (UTF-8, '\n' ends a line) over two streams: output is what the peer writes and
    /// we read, input is where we write.
    /// </summary>
    public class LineCommandIO : IDisposable
    {
        private readonly object sendLock = new object();
        private readonly Stream output;
        private readonly Stream input;
        private Thread thread;
        private volatile bool disposed;
        private int disconnected;

        public LineCommandIO(Stream output, Stream input)
        {
            if (output == null)
                throw new ArgumentNullException("output");
            if (input == null)
                throw new ArgumentNullException("input");

            this.output = output;
            this.input = input;
        }

        public event EventHandler<CommandEventArgs> CommandReceived;
        public event EventHandler Disconnected;

        /// <summary>
        /// Name that prefixes this object's log lines.
        /// </summary>
        public string LogName { get; set; }

        /// <summary>
        /// When true, a read of zero bytes (end of stream) means the peer has gone; otherwise
        /// reading is tried again after a short sleep until disposed.
        /// </summary>
        public bool IsReadSizeZeroDisconnect { get; set; }

        public bool CanSend
        {
            get { return !disposed && input.CanWrite; }
        }

        public void SendCommand(string command, bool addDelim = true)
        {
            var text = addDelim ? command + "\n" : command;
            var bytes = Encoding.UTF8.GetBytes(text);
            try
            {
                lock (sendLock)
                {
                    input.Write(bytes, 0, bytes.Length);
                    input.Flush();
                }
                Log.Info("{0}< {1}", LogName, text.TrimEnd('\n'));
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                Log.ErrorException(ex, "{0}: failed to send a command.", LogName);
            }
        }

        /// <summary>
        /// Starts the background thread that reads lines and raises CommandReceived.
        /// </summary>
        public void BeginRecv()
        {
            if (thread != null || disposed)
                return;

            thread = new Thread(RecvLoop) { IsBackground = true, Name = "LineCommandIO " + LogName };
            thread.Start();
        }

        private void RecvLoop()
        {
            var buffer = new byte[4096];
            var reader = new BinarySplitReader(4096);
            try
            {
                while (!disposed)
                {
                    var size = output.Read(buffer, 0, buffer.Length);
                    if (size <= 0)
                    {
                        if (IsReadSizeZeroDisconnect)
                            break;
                        Thread.Sleep(20);
                        continue;
                    }

                    reader.Write(buffer, 0, size);
                    byte[] line;
                    while (!disposed && (line = reader.ReadUntil((byte)'\n')) != null)
                    {
                        OnCommandReceived(Encoding.UTF8.GetString(line).TrimEnd('\r', '\n'));
                    }
                }
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                if (!disposed)
                    Log.ErrorException(ex, "{0}: failed to read.", LogName);
            }

            if (!disposed && Interlocked.Exchange(ref disconnected, 1) == 0)
                Disconnected.SafeRaiseEvent(this, EventArgs.Empty);
        }

        private void OnCommandReceived(string command)
        {
            // A handler's exception is logged and reading goes on.
            CommandReceived.SafeRaiseEvent(this, new CommandEventArgs(command));
        }

        /// <summary>
        /// Stops reading and closes both streams; safe to call twice.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            foreach (var stream in new[] { input, output })
            {
                try
                {
                    stream.Dispose();
                }
                catch (Exception ex)
                {
                    Util.ThrowIfFatal(ex);
                }
            }
        }
    }
}
