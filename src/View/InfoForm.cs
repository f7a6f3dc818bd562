/*
 * Shows each side's engine details and a running list of its think reports. Slot 0 follows the
 * game model's BlackEngine and slot 1 its WhiteEngine; on any model property change, both slots
 * are re-read. When a slot's engine changes, the event handlers move from the old engine to the
 * new one and that side's report list is emptied. Engine events are matched to a slot by comparing
 * the sender with the stored engines. On load the form registers itself in LibGlobal.InfoForm, and
 * on close it detaches everything and drops that registration.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ragnarok.Forms;
using WhaleLibrary;
using WhaleLibrary.Model;
using WhaleWatcher.Usi;

namespace WhaleWatcher.View
{
    /// <summary>
    /// 対局中のエンジンの情報と読み筋を表示するウィンドウです。
    /// </summary>
    public partial class InfoForm : Form
    {
        private readonly GameModel gameModel = LibGlobal.GameModel;
        /// <summary>
        /// Index 0 is Black and 1 is White; the same index selects the label and list box in the
        /// two arrays below.
        /// </summary>
        private readonly UsiEngine[] engines = new UsiEngine[2];
        private readonly Label[] infoLabels;
        private readonly ListBox[] reportListBoxes;

        public InfoForm()
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            infoLabels = new[] { blackInfoLabel, whiteInfoLabel };
            reportListBoxes = new[] { blackReportListBox, whiteReportListBox };
            gameModel.PropertyChanged += GameModel_PropertyChanged;
            // Filled once at construction so engines already playing show up when the window
            // opens.
            UpdateEngines();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LibGlobal.InfoForm = this;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            gameModel.PropertyChanged -= GameModel_PropertyChanged;
            // Passing null detaches this form's handlers from both engines, so they stop calling
            // into a closed form.
            SetEngine(0, null);
            SetEngine(1, null);
            // Cleared only while it still refers to this form, so a different registered form is
            // left in place.
            if (LibGlobal.InfoForm == this)
                LibGlobal.InfoForm = null;
            base.OnFormClosed(e);
        }

        private void GameModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is not checked; every change re-reads both engines, and SetEngine
            // returns at once for a slot whose engine is the same.
            this.UIProcess(UpdateEngines, true);
        }

        private void UpdateEngines()
        {
            SetEngine(0, gameModel.BlackEngine);
            SetEngine(1, gameModel.WhiteEngine);
        }

        private void SetEngine(int index, UsiEngine engine)
        {
            var old = engines[index];
            // Without this early return, each unrelated model change would clear that side's
            // report list.
            if (old == engine)
                return;
            if (old != null)
            {
                old.PropertyChanged -= Engine_PropertyChanged;
                old.ThinkReportChanged -= Engine_ThinkReportChanged;
            }

            engines[index] = engine;
            // The list is emptied on every real change, including a change to no engine.
            reportListBoxes[index].Items.Clear();
            if (engine != null)
            {
                engine.PropertyChanged += Engine_PropertyChanged;
                engine.ThinkReportChanged += Engine_ThinkReportChanged;
            }
            UpdateInfo(index);
        }

        private void UpdateInfo(int index)
        {
            var engine = engines[index];
            // A null Score gives null to ScoreToText instead of throwing.
            infoLabels[index].Text = engine == null ? "なし" : string.Join(Environment.NewLine,
                "名前: " + engine.Name,
                "作者: " + engine.Author,
                "状態: " + engine.State,
                "評価値: " + ThinkTextUtil.ScoreToText(engine.Score?.Absolute),
                "ノード数: " + ThinkTextUtil.NodesToText(engine.Nodes),
                "NPS: " + engine.Nps,
                "深さ: " + ThinkTextUtil.DepthToText(engine.Depth, engine.SelDepth),
                "探索中の手: " + engine.CurrMove);
        }

        // The engines report from their own threads; the form is updated later on the UI thread.
        private void Engine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UIProcess(() =>
            {
                // Every slot is checked without breaking, so an engine playing both sides updates
                // both panels.
                for (var i = 0; i < engines.Length; i++)
                {
                    if (engines[i] == sender)
                        UpdateInfo(i);
                }
            }, true);
        }

        private void Engine_ThinkReportChanged(object sender, UsiThinkReportChangedEventArgs e)
        {
            this.UIProcess(() =>
            {
                for (var i = 0; i < engines.Length; i++)
                {
                    if (engines[i] != sender)
                        continue;
                    // A cleared report empties the list; otherwise one line is appended per
                    // report, and the list grows until the next clear or engine change.
                    if (e.IsCleared)
                        reportListBoxes[i].Items.Clear();
                    else
                        reportListBoxes[i].Items.Add(e.AddedReport.Text);
                }
            }, true);
        }
    }
}
