// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ragnarok
{
    public static class RagnarokEx
    {
        /// <summary>
        /// Runs the action on the object and returns the object.
        /// </summary>
        public static T Apply<T>(this T self, Action<T> action)
        {
            action?.Invoke(self);
            return self;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void ForEachWithIndex<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
            {
                action(item, index++);
            }
        }

        public static IEnumerable<TR> SelectWithIndex<T, TR>(this IEnumerable<T> source, Func<T, int, TR> selector)
        {
            return source.Select(selector);
        }

        /// <summary>
        /// The width in half-width columns (full-width characters count 2); null is 0.
        /// </summary>
        public static int HankakuLength(this string text)
        {
            return text == null ? 0 : text.Sum(c => Util.IsHankaku(c) ? 1 : 2);
        }

        /// <summary>
        /// Removes every item that matches and returns how many were removed.
        /// </summary>
        public static int RemoveIf<T>(this IList<T> list, Predicate<T> match)
        {
            var count = 0;
            for (var i = list.Count - 1; i >= 0; --i)
            {
                if (match(list[i]))
                {
                    list.RemoveAt(i);
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Cuts the list to size or pads it with fill.
        /// </summary>
        public static void Resize<T>(this List<T> list, int size, T fill)
        {
            size = Math.Max(0, size);
            if (list.Count > size)
            {
                list.RemoveRange(size, list.Count - size);
            }
            while (list.Count < size)
            {
                list.Add(fill);
            }
        }

        public static string SFormat(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Raises the event; a null handler is fine, and exceptions from handlers are logged.
        /// </summary>
        public static void SafeRaiseEvent(this EventHandler handler, object sender, EventArgs e)
        {
            SafeInvoke(handler, h => ((EventHandler)h)(sender, e));
        }

        public static void SafeRaiseEvent<T>(this EventHandler<T> handler, object sender, T e)
        {
            SafeInvoke(handler, h => ((EventHandler<T>)h)(sender, e));
        }

        private static void SafeInvoke(Delegate handler, Action<Delegate> invoke)
        {
            if (handler == null)
            {
                return;
            }
            foreach (var h in handler.GetInvocationList())
            {
                try
                {
                    invoke(h);
                }
                catch (Exception ex)
                {
                    Util.ThrowIfFatal(ex);
                    Log.ErrorException(ex, "An event handler threw an exception.");
                }
            }
        }
    }
}
