// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Ragnarok
{
    /// <summary>
    /// Writes time-stamped lines to logs/&lt;program&gt;.log (errors also to logs/&lt;program&gt;.error.log)
    /// under the program's folder. Thread safe; never throws.
    /// </summary>
    public static class Log
    {
        private static readonly object syncRoot = new object();

        static Log()
        {
            var name = "program";
            try
            {
                name = Assembly.GetEntryAssembly()?.GetName().Name
                    ?? Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            }
            catch (Exception)
            {
            }
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            LogFilePath = Path.Combine(dir, name + ".log");
            ErrorLogFilePath = Path.Combine(dir, name + ".error.log");
        }

        public static string LogFilePath { get; private set; }
        public static string ErrorLogFilePath { get; private set; }

        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", null, format, args);
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", null, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", null, format, args);
        }

        public static void ErrorException(Exception ex, string format, params object[] args)
        {
            Write("ERROR", ex, format, args);
        }

        public static void FatalException(Exception ex, string format, params object[] args)
        {
            Write("FATAL", ex, format, args);
        }

        private static void Write(string level, Exception ex, string format, params object[] args)
        {
            try
            {
                var message = (args != null && args.Length > 0) ? string.Format(format, args) : format;
                var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}{4}", DateTime.Now, level,
                    message, ex != null ? Environment.NewLine : "", ex) + Environment.NewLine;
                lock (syncRoot)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                    Append(LogFilePath, line);
                    if (level != "DEBUG" && level != "INFO")
                    {
                        Append(ErrorLogFilePath, line);
                    }
                }
            }
            catch (Exception)
            {
                // A logging failure is swallowed.
            }
        }

        private static void Append(string path, string text)
        {
            using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
