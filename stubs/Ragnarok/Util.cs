// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Ragnarok
{
    public static class Util
    {
        /// <summary>
        /// Rethrows exceptions that must not be swallowed (stack overflow, thread abort, ...).
        /// </summary>
        public static void ThrowIfFatal(Exception ex)
        {
            // OutOfMemoryException is not among them: GDI+ throws it for a file that is no image.
            if (ex is StackOverflowException || ex is ThreadAbortException ||
                ex is AccessViolationException || ex is AppDomainUnloadedException || ex is BadImageFormatException)
            {
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        /// <summary>
        /// Runs the action and swallows its exceptions (logged when isLogging is true); null does nothing.
        /// </summary>
        public static void SafeCall(Action action, bool isLogging)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ThrowIfFatal(ex);
                if (isLogging)
                {
                    Log.ErrorException(ex, "SafeCall: an exception was thrown.");
                }
            }
        }

        /// <summary>
        /// True for a half-width character (ASCII or half-width katakana).
        /// </summary>
        internal static bool IsHankaku(char c)
        {
            return c <= '\u007e' || ('\uff61' <= c && c <= '\uff9f');
        }

        /// <summary>
        /// The longest prefix whose half-width width (full-width characters count 2) is at most width.
        /// </summary>
        public static string HankakuSubstring(string text, int width)
        {
            if (text == null)
            {
                return string.Empty;
            }
            var total = 0;
            for (var i = 0; i < text.Length; ++i)
            {
                total += IsHankaku(text[i]) ? 1 : 2;
                if (total > width)
                {
                    return text.Substring(0, i);
                }
            }
            return text;
        }
    }

    public static class MathEx
    {
        /// <summary>
        /// value clamped into [min, max].
        /// </summary>
        public static int Between(int min, int max, int value)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static double ToDeg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }
    }
}
