/*
 * Holds two small data types for engines. The event arguments announce a think report, and a null
 * report means the collected reports were cleared rather than added. The serializable
 * start-position setting defaults to the HIRATE board type and raises change notifications through
 * NotifyObject.
 */
using System;
using System.Runtime.Serialization;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;

namespace WhaleWatcher.Usi
{
    public sealed class UsiThinkReportChangedEventArgs : EventArgs
    {
        public UsiThinkReportChangedEventArgs(UsiThinkReport report)
        {
            AddedReport = report;
        }

        public UsiThinkReport AddedReport { get; private set; }

        public bool IsCleared { get { return (AddedReport == null); } }
    }

    [Serializable]
    [DataContract]
    public sealed class UsiStartBoardData : NotifyObject
    {
        public UsiStartBoardData()
        {
            BoardType = BoardType.HIRATE;
        }

        /// <summary>
        /// Both members are required and ordered in the data contract, so renaming or reordering
        /// them changes the serialized form of saved settings.
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public bool UseBoardType
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        [DataMember(Order = 2, IsRequired = true)]
        public BoardType BoardType
        {
            get { return GetValue<BoardType>(); }
            set { SetValue(value); }
        }
    }
}
