/*
 * Carries a game's main time and byoyomi. Only these two are data-contract members, so
 * IsTimeoutable is not serialized.
 */
using System;
using System.Runtime.Serialization;

namespace WhaleWatcher.Usi
{
    /// <summary>
    /// 対局の持ち時間と秒読みです。
    /// </summary>
    [DataContract]
    public sealed class UsiTimeData
    {
        [DataMember(Order = 1, IsRequired = true)]
        public TimeSpan TotalTime { get; set; }

        [DataMember(Order = 2, IsRequired = true)]
        public TimeSpan Byoyomi { get; set; }

        /// <summary>
        /// 時間切れがあるかどうかを取得または設定します。
        /// </summary>
        public bool IsTimeoutable { get; set; }

        public UsiTimeData Clone()
        {
            return (UsiTimeData)MemberwiseClone();
        }

        /// <summary>
        /// 持ち時間と秒読みが負でなく、どちらかが0より大きいかを調べます。
        /// </summary>
        public bool Validate()
        {
            // Example: 10 minutes of main time with 0 byoyomi passes, 0 with 0 fails, and a
            // negative value in either part fails.
            return TotalTime >= TimeSpan.Zero && Byoyomi >= TimeSpan.Zero &&
                (TotalTime > TimeSpan.Zero || Byoyomi > TimeSpan.Zero);
        }

        public override string ToString()
        {
            // The casts truncate, so 90.5 seconds of main time shows as 1 minute.
            return string.Format("持ち時間 {0}分 秒読み {1}秒", (int)TotalTime.TotalMinutes, (int)Byoyomi.TotalSeconds);
        }
    }
}
