/*
 * Backs the analysis form. The engine list and mode flags live in the view model's own notifying
 * property store, while the multi-PV count and the column toggles read and write the shared
 * Settings object directly. The DependOnProperty attributes tie each of those to the member it
 * reads.
 */
using Ragnarok.ObjectModel;
using System.Collections.Generic;
using WhaleLibrary.Model;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;

namespace WhaleWatcher.View
{
    public sealed class AnalyzeFormViewModel : NotifyObject
    {
        #region Dependency　item
        private readonly Settings settings;
        #endregion

        public AnalyzeFormViewModel(Settings settings)
        {
            this.settings = settings;
            this.EngineList = new List<UsiEngine>();
            this.IsSingleMode = false;

            // Registering settings lets the attributes that name Settings members link those
            // members to the properties below.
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

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeMultiPVCount))]
        public int InternalMultiPVCount
        {
            get { return this.settings.AS_AnalyzeMultiPVCount; }
            set { this.settings.AS_AnalyzeMultiPVCount = value; }
        }

        [DependOnProperty(nameof(UseMultiPV))]
        [DependOnProperty(nameof(InternalMultiPVCount))]
        public int MultiPVCount
        {
            // With UseMultiPV off, the stored count is hidden, not lost: a stored 5 reads as 1,
            // and reads as 5 again once the flag is turned back on.
            get { return this.UseMultiPV ? this.InternalMultiPVCount : 1; }
            set
            {
                // Writes made while multi-PV is off are dropped, so setting 3 then leaves the
                // stored 5 unchanged.
                if (this.UseMultiPV) this.InternalMultiPVCount = value;
            }
        }

        /// <summary>
        /// AS_AnalyzeVisibleColumns is a bit set of ThinkColumnType flags, and a column counts as
        /// visible when any of its bits is set.
        /// </summary>
        private bool Get(ThinkColumnType type)
            => (this.settings.AS_AnalyzeVisibleColumns & type) != 0;

        /// <summary>
        /// Only the bits of type change: with Score and Depth visible, Set(Depth, false) leaves
        /// Score visible.
        /// </summary>
        private void Set(ThinkColumnType type, bool value)
        {
            if (value) this.settings.AS_AnalyzeVisibleColumns |= type;
            else this.settings.AS_AnalyzeVisibleColumns &= ~type;
        }

        /// <summary>
        /// All seven toggles depend on the whole flag field, since each reads one slice of it.
        /// </summary>
        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleScoreColumn { get => Get(ThinkColumnType.Score); set => Set(ThinkColumnType.Score, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleScoreBoundColumn { get => Get(ThinkColumnType.ScoreBound); set => Set(ThinkColumnType.ScoreBound, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleDepthColumn { get => Get(ThinkColumnType.Depth); set => Set(ThinkColumnType.Depth, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleNodesColumn { get => Get(ThinkColumnType.Nodes); set => Set(ThinkColumnType.Nodes, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleNpsColumn { get => Get(ThinkColumnType.Nps); set => Set(ThinkColumnType.Nps, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisibleCurrMoveColumn { get => Get(ThinkColumnType.CurrMove); set => Set(ThinkColumnType.CurrMove, value); }

        [DependOnProperty(typeof(Settings), nameof(Settings.AS_AnalyzeVisibleColumns))]
        public bool VisiblePVSeqColumn { get => Get(ThinkColumnType.PVSeq); set => Set(ThinkColumnType.PVSeq, value); }
    }
}
