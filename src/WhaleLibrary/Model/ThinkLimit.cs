/*
 * Holds the limit on analysis thinking as notifying properties: a limit kind plus time, node and
 * depth values. The constructor starts with no limit, but keeps 10 seconds, 1,000,000 nodes and
 * depth 20 ready for when a limited kind is chosen.
 */
using System;
using Ragnarok.ObjectModel;
using WhaleWatcher.Model;

namespace WhaleLibrary.Model
{
    /// <summary>
    /// 検討時の思考の制限です。
    /// </summary>
    public sealed class ThinkLimit : NotifyObject
    {
        public ThinkLimit()
        {
            LimitType = ThinkLimitType.Infinite;
            Time = TimeSpan.FromSeconds(10);
            Nodes = 1000000;
            Depth = 20;
        }

        public ThinkLimitType LimitType
        {
            get { return GetValue<ThinkLimitType>(); }
            set { SetValue(value); }
        }

        [DependOnProperty("LimitType")]
        public bool IsInfinite
        {
            get { return LimitType == ThinkLimitType.Infinite; }
        }

        public TimeSpan Time
        {
            get { return GetValue<TimeSpan>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Timeを秒単位で取得または設定します。
        /// </summary>
        [DependOnProperty("Time")]
        public int TimeSeconds
        {
            // The cast drops fractions, so a Time of 90.7 s reads as 90. The setter writes through
            // Time, so the two properties always describe one stored value.
            get { return (int)Time.TotalSeconds; }
            set { Time = TimeSpan.FromSeconds(value); }
        }

        public long Nodes
        {
            get { return GetValue<long>(); }
            set { SetValue(value); }
        }

        public int Depth
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }
    }
}
