/*
 * Supplies two TimeSpan helpers: Max picks the larger of two spans, returning the second when they
 * are equal, and MoreThanZero turns any negative span into zero.
 */
using System;

namespace WhaleWatcher
{
    /// <summary>
    /// TimeSpanの拡張メソッドです。
    /// </summary>
    public static class TimeSpanExt
    {
        /// <summary>
        /// 大きい方の時間を返します。
        /// </summary>
        public static TimeSpan Max(this TimeSpan x, TimeSpan y)
        {
            return x > y ? x : y;
        }

        /// <summary>
        /// 負の時間を0にします。
        /// </summary>
        public static TimeSpan MoreThanZero(this TimeSpan x)
        {
            return x < TimeSpan.Zero ? TimeSpan.Zero : x;
        }
    }
}
