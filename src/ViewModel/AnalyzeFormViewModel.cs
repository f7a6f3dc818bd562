/*
 * Exposes the analysis window's options for data binding. The engine list, single mode, think
 * limit and multi-line switch live in this object's own property store. The multi-line count and
 * the visible result columns read and write straight through to the Settings object. All column
 * flags are packed into Settings.AS_AnalyzeVisibleColumns, and each column property toggles one
 * bit of that mask through Get and Set. DependOnProperty attributes mark which properties are
 * derived from others, so a change to a setting or to UseMultiPV is tied to the properties
 * computed from it.
 */
namespace WhaleWatcher.ViewModel
{
    using System.Collections.Generic;
    using WhaleLibrary;
    using WhaleLibrary.Model;
    using WhaleLibrary.Usi;
    using WhaleWatcher.Usi;
    using WhaleWatcher.Model;
    using Ragnarok;
    using Ragnarok.Utility;
    using Ragnarok.ObjectModel;

    // 解析ウィンドウのViewModel
    public sealed class AnalyzeFormViewModel : NotifyObject
    {
        /// <summary>
        /// Values written through the pass-through properties below are stored in this object, not
        /// in the view model's own property store.
        /// </summary>
        readonly Settings settings;

        public AnalyzeFormViewModel(Settings settings)
        {
            this.settings = settings;
            this.EngineList = new List<UsiEngine>();
            this.ThinkLimit = new ThinkLimit();
            this.IsSingleMode = false;

            // Registers settings as a model this object depends on, which the DependOnProperty
            // attributes that name typeof(Settings) refer to.
            this.AddDependModel(settings);
        }

        public List<UsiEngine> EngineList
        {
            get { return GetValue<List<UsiEngine>>("EngineList"); }
            set { SetValue("EngineList", value); }
        }

        public bool IsSingleMode
        {
            get { return GetValue<bool>("IsSingleMode"); }
            set { SetValue("IsSingleMode", value); }
        }

        public bool UseMultiPV
        {
            get { return GetValue<bool>("UseMultiPV"); }
            set { SetValue("UseMultiPV", value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeMultiPVCount")]
        public int InternalMultiPVCount
        {
            get { return settings.AS_AnalyzeMultiPVCount; }
            set { settings.AS_AnalyzeMultiPVCount = value; }
        }

        [DependOnProperty("UseMultiPV")]
        [DependOnProperty("InternalMultiPVCount")]
        public int MultiPVCount
        {
            // When UseMultiPV is off, the count is always 1 and writes are dropped. With the
            // setting at 3, reading gives 3 while it is on and 1 while it is off; setting 5 while
            // it is off leaves the stored 3 untouched.
            get { return UseMultiPV ? InternalMultiPVCount : 1; }
            set
            {
                if (UseMultiPV)
                {
                    InternalMultiPVCount = value;
                }
            }
        }

        public ThinkLimit ThinkLimit
        {
            get { return GetValue<ThinkLimit>("ThinkLimit"); }
            set { SetValue("ThinkLimit", value); }
        }

        bool Get(ThinkColumnType type)
        {
            // True if the column's bit is set in the packed mask; for example, with Score and
            // Depth set, Get(Depth) is true and Get(Nodes) is false.
            return (settings.AS_AnalyzeVisibleColumns & type) != 0;
        }

        void Set(ThinkColumnType type, bool value)
        {
            // Setting ORs the bit in and clearing ANDs with its complement, so repeating either
            // call changes nothing and the other columns' bits are kept.
            if (value)
            {
                settings.AS_AnalyzeVisibleColumns |= type;
            }
            else
            {
                settings.AS_AnalyzeVisibleColumns &= ~type;
            }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleScoreColumn
        {
            get { return Get(ThinkColumnType.Score); }
            set { Set(ThinkColumnType.Score, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleScoreBoundColumn
        {
            get { return Get(ThinkColumnType.ScoreBound); }
            set { Set(ThinkColumnType.ScoreBound, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleDepthColumn
        {
            get { return Get(ThinkColumnType.Depth); }
            set { Set(ThinkColumnType.Depth, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleNodesColumn
        {
            get { return Get(ThinkColumnType.Nodes); }
            set { Set(ThinkColumnType.Nodes, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleNpsColumn
        {
            get { return Get(ThinkColumnType.Nps); }
            set { Set(ThinkColumnType.Nps, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisibleCurrMoveColumn
        {
            get { return Get(ThinkColumnType.CurrMove); }
            set { Set(ThinkColumnType.CurrMove, value); }
        }

        [DependOnProperty(typeof(Settings), "AS_AnalyzeVisibleColumns")]
        public bool VisiblePVSeqColumn
        {
            get { return Get(ThinkColumnType.PVSeq); }
            set { Set(ThinkColumnType.PVSeq, value); }
        }
    }
}
