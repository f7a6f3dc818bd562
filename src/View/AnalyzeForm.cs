/*
 * Shows engine analysis results in a window: a grid with one row per candidate report, the top
 * report's score and node count in labels and a graph, and controls for the think limit and the
 * multi-PV count. ReportListUpdated copies each incoming report array into a field swapped with
 * Interlocked, and a UIProcess callback takes the newest one, filters it, wraps each report in
 * AnalyzeItem and rebinds the grid. Two binding collections are kept: one for bindings made once,
 * one rebuilt whenever the limit type changes. Clicking grid cells plays a move on the shared node
 * tree or sends a reading line to another board window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using Ragnarok.Forms.Converter;
using Ragnarok.Forms.Shogi;
using Ragnarok.Utility;
using Ragnarok.View;
using Ragnarok.Shogi;
using Ragnarok.Usi;

using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using WhaleLibrary.Model;
using WhaleWatcher;
using WhaleLibrary.View;
using WhaleLibrary.View.Controls;

using WhaleWatcher.View;
using WhaleWatcher.ViewModel;

using WhaleWatcher.Model;

namespace WhaleWatcher.View
{
    public class AnalyzeForm : Form
    {
        private readonly ViewModel.AnalyzeFormViewModel model;
        private readonly BindingsCollection bindings;
        /// <summary>
        /// Holds only the numeric box's limit-value binding; LimitTypeChanged clears and refills
        /// it, so it never holds more than one binding.
        /// </summary>
        private readonly BindingsCollection bindings2;
        /// <summary>
        /// True hides the engine column and binds the multi-PV box; false hides the rank column and
        /// disables that box.
        /// </summary>
        private readonly bool singleMode;

        /// <summary>
        /// Newest copied report array not yet drawn; the UI callback swaps it back to null, so when
        /// several updates arrive before a callback runs, only the last array is shown and later
        /// callbacks find null and return.
        /// </summary>
        private UsiPriorityReport[] pendingReportList = null;

        #region Generated

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel valuePanel;
        private ValueGraphControl valueGraphControl;
        private SplitContainer splitContainer;
        private System.Windows.Forms.DataGridView thinkReportGrid;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem scoreBoundToolStripMenuItem;
        private ToolStripMenuItem depthToolStripMenuItem;
        private ToolStripMenuItem nodesToolStripMenuItem;
        private ToolStripMenuItem npsToolStripMenuItem;
        private ToolStripMenuItem currMoveToolStripMenuItem;
        private ToolStripMenuItem pvSeqToolStripMenuItem;
        private ToolStripMenuItem scoreToolStripMenuItem;
        private DataGridViewTextBoxColumn EngineColumn;
        private DataGridViewTextBoxColumn RankColumn;
        private DataGridViewTextBoxColumn DepthColumn;
        private DataGridViewTextBoxColumn NodesColumn;
        private DataGridViewTextBoxColumn NpsColumn;
        private DataGridViewTextBoxColumn ScoreColumn;
        private DataGridViewTextBoxColumn ScoreBoundColumn;
        private DataGridViewTextBoxColumn MoveColumn;
        private DataGridViewTextBoxColumn PVSeqColumn;
        private GroupBox groupBox2;
        private NumericUpDown limitsNumericUpDown;
        private ComboBox limitsComboBox;
        private GroupBox groupBox1;
        private Label nodesLabel;
        private Label label4;
        private NumericUpDown multiPVUpDown;
        private Label label3;
        private Label scoreLabel;
        private Label label1;

        #endregion

        #region Initializer

        /// <summary>
        /// Throws ArgumentNullException on a null model.
        /// </summary>
        public AnalyzeForm(ViewModel.AnalyzeFormViewModel model, bool singleMode)
        {
            if(model == null) { throw new ArgumentNullException("model"); }

            // Must run first because every binding below targets controls created here.
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.bindings = new BindingsCollection(this);
            this.bindings2 = new BindingsCollection(this);
            this.model = model;
            this.singleMode = singleMode;

            // Without this the grid would add columns for all AnalyzeItem properties; only
            // designer columns, matched by DataPropertyName, are shown.
            this.thinkReportGrid.AutoGenerateColumns = false;

            this.thinkReportGrid.CellMouseDoubleClick += this.thinkReportGrid_CellMouseDoubleClick;
            this.thinkReportGrid.CellContentClick += this.thinkReportGrid_CellContentClick;

            if(this.singleMode)
            {
                this.thinkReportGrid.Columns[this.EngineColumn.Index].Visible = false;
                this.multiPVUpDown.Enabled = this.model.UseMultiPV;
                // The callback given here calls MultiPVUpdated, so changing the count also stops
                // autoplay and empties the grid.
                this.bindings.Add(this.multiPVUpDown, "Value", model, "MultiPVCount", new ValueToDecimalConverter(typeof(int)), (_, __) =>
                {
                    this.MultiPVUpdated();
                });

                // The title uses the first engine's name; with an empty engine list the designer
                // title stays.
                var engine = this.model.EngineList.FirstOrDefault();
                if(engine != null)
                {
                    this.Text = "[" + (engine.Name) + "] 検討結果";
                }
            }
            else
            {
                this.thinkReportGrid.Columns[this.RankColumn.Index].Visible = false;
                this.multiPVUpDown.Enabled = false;
            }

            this.SetupLimits();
            this.SetupVisibleColumns();

            // Restores the saved window state under these setting keys.
            ViewUtil.LoadLocationAndSize(this, this.bindings, "AS_AnalyzeFormOpened", "AS_AnalyzeFormLocation", "AS_AnalyzeFormSize");
        }

        private void MultiPVUpdated()
        {
            // Stops autoplay before the grid is cleared; the empty array sent next removes rows
            // computed with the old count.
            LibGlobal.AutoPlayManager.StopAndClearAutoPlay();

            this.ReportListUpdated(new UsiPriorityReport[] { });
        }

        private void SetupLimits()
        {
            // The items are set before SelectedValue is bound so the bound value has an entry to
            // select.
            this.limitsComboBox.DataSource = EnumEx.GetWrappedValues<ThinkLimitType>().ToArray();
            this.bindings.Add(this.limitsComboBox, "SelectedValue", this.model.ThinkLimit, "LimitType");
            this.bindings.Add(this.limitsNumericUpDown, "Enabled", this.model.ThinkLimit, "IsInfinite", BindingMode.OneWay, new NegValueConverter());

            this.limitsComboBox.SelectedValueChanged += (_, e) =>
            {
                this.LimitTypeChanged();
            };

            // Called once here so the numeric box is bound to the initial limit type before any
            // change event fires.
            this.LimitTypeChanged();
        }

        private void LimitTypeChanged()
        {
            // Clearing first keeps the box from being bound to the old limit property as well as
            // the new one.
            this.bindings2.Clear();

            switch(this.model.ThinkLimit.LimitType)
            {
                case ThinkLimitType.Time:
                    this.bindings2.Add(this.limitsNumericUpDown, "Value", this.model.ThinkLimit, "TimeSeconds", BindingMode.TwoWay,
                        converter: new ValueToDecimalConverter(typeof(int)));
                    break;

                case ThinkLimitType.Node:
                    // Node counts use a long converter; time and depth use int.
                    this.bindings2.Add(this.limitsNumericUpDown, "Value", this.model.ThinkLimit, "Nodes", BindingMode.TwoWay,
                        converter: new ValueToDecimalConverter(typeof(long)));
                    break;

                case ThinkLimitType.Depth:
                    this.bindings2.Add(this.limitsNumericUpDown, "Value", this.model.ThinkLimit, "Depth", BindingMode.TwoWay,
                        converter: new ValueToDecimalConverter(typeof(int)));
                    break;

                // No value binding is added, so the box is left unbound for the infinite limit.
                case ThinkLimitType.Infinite:
                    break;

                default:
                    break;
            }
        }

        private void SetupVisibleColumns()
        {
            // The menu items check on click and share the model's visibility flags with the column
            // bindings below, so toggling an item changes its column.
            this.bindings.Add(this.scoreToolStripMenuItem, "Checked", this.model, "VisibleScoreColumn");
            this.bindings.Add(this.scoreBoundToolStripMenuItem, "Checked", this.model, "VisibleScoreBoundColumn");
            this.bindings.Add(this.depthToolStripMenuItem, "Checked", this.model, "VisibleDepthColumn");
            this.bindings.Add(this.nodesToolStripMenuItem, "Checked", this.model, "VisibleNodesColumn");
            this.bindings.Add(this.npsToolStripMenuItem, "Checked", this.model, "VisibleNpsColumn");
            this.bindings.Add(this.currMoveToolStripMenuItem, "Checked", this.model, "VisibleCurrMoveColumn");
            this.bindings.Add(this.pvSeqToolStripMenuItem, "Checked", this.model, "VisiblePVSeqColumn");

            // One-way: a column's visibility follows its flag but never writes it back.
            this.bindings.Add(this.ScoreColumn, "Visible", this.model, "VisibleScoreColumn", BindingMode.OneWay);
            this.bindings.Add(this.ScoreBoundColumn, "Visible", this.model, "VisibleScoreBoundColumn", BindingMode.OneWay);
            this.bindings.Add(this.DepthColumn, "Visible", this.model, "VisibleDepthColumn", BindingMode.OneWay);
            this.bindings.Add(this.NodesColumn, "Visible", this.model, "VisibleNodesColumn", BindingMode.OneWay);
            this.bindings.Add(this.NpsColumn, "Visible", this.model, "VisibleNpsColumn", BindingMode.OneWay);
            this.bindings.Add(this.MoveColumn, "Visible", this.model, "VisibleCurrMoveColumn", BindingMode.OneWay);
            this.bindings.Add(this.PVSeqColumn, "Visible", this.model, "VisiblePVSeqColumn", BindingMode.OneWay);

        }

        #endregion

        //View-------------------------------------------------------------------------------
        public void ReportListUpdated(UsiPriorityReport[] reportList)
        {
            // The clone keeps later changes to the caller's array out of the pending list; e.g.
            // three calls before a callback runs leave only the third copy to draw.
            var copiedList = (UsiPriorityReport[])reportList.Clone();
            Interlocked.Exchange(ref this.pendingReportList, copiedList);

            this.UIProcess(() =>
            {
                var pendingList = Interlocked.Exchange(ref this.pendingReportList, null);
                if(pendingList == null) { return; }

                // Entries that are null or lack an engine or PV move are dropped; e.Report itself
                // is read without a null check.
                var reports = pendingList.Where(e => e != null)
                    .Where(e => e.Report.Engine != null)
                    .Where(e => e.Report.PVMove != null)
                    .ToArray();
                // Each row is an AnalyzeItem built from the model and one report, which the
                // columns read by DataPropertyName.
                var items = reports
                    .Select(e => new AnalyzeItem(this.model, e))
                    .ToArray();

                // 思考情報表示
                this.PVSeqColumn.AutoSizeMode = (items.Any() ? DataGridViewAutoSizeColumnMode.AllCells : DataGridViewAutoSizeColumnMode.Fill);

                // The selected row index is read before DataSource is replaced and reapplied only
                // if still in range; e.g. row 3 selected and a new list of 2 rows leaves nothing
                // reselected.
                var index = -1;
                if(this.thinkReportGrid.SelectedRows.Count > 0) { index = this.thinkReportGrid.SelectedRows[0].Index; }
                
                this.thinkReportGrid.DataSource = items;

                if((index >= 0) && (index < this.thinkReportGrid.Rows.Count))
                {
                    this.thinkReportGrid.Rows[index].Selected = true;
                }

                // 評価値表示
                var firstReport = reports.Select(e => e.Report).FirstOrDefault();
                this.UpdateValue(firstReport);
            });
        }

        private void UpdateValue(UsiThinkReport report)
        {
            // A null report gives a new Score, so the labels and graph still get a value.
            var score = report?.Score ?? new Ragnarok.Shogi.Score();

            // Both the label text and the graph value come from the absolute form of the score.
            var absuluteScore = score.Absolute;
            this.scoreLabel.Text = ThinkTextUtil.ScoreToText(absuluteScore);
            this.valueGraphControl.Value = absuluteScore.Value;

            var nodes = report?.Nodes ?? 0;
            this.nodesLabel.Text = ThinkTextUtil.NodesToRank(nodes, score);
        }

        //Event---------------------------------------------------
        private AnalyzeItem GetItem(int rowIndex)
        {
            // DataSource is the AnalyzeItem array set in ReportListUpdated, which the cast accepts
            // as IList; anything else yields null.
            var items = this.thinkReportGrid.DataSource as IList<AnalyzeItem>;
            if(items == null) { return null; }

            // Rejects the header row's index of -1 and indexes past the current list.
            if((rowIndex < 0) || (items.Count() <= rowIndex)) { return null; }

            return items[rowIndex];
        }

        private void thinkReportGrid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a double-click in the candidate-move column plays that move on the shared node
            // tree.
            if(e.ColumnIndex != this.MoveColumn.Index) { return; }

            var item = this.GetItem(e.RowIndex);
            if(item?.CurrMove == null) { return; }
            
            LibGlobal.NodeTree.DoMove(item.CurrMove);
        }

        private void thinkReportGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if(e.ColumnIndex != this.PVSeqColumn.Index) { return; }

            var item = this.GetItem(e.RowIndex);
            if(item?.PVSeq == null) { return; }
            
            // The command opens the other board window; if it still does not exist afterward
            // nothing is sent.
            LibCommands.OpenAnotherBoardWindow.Execute();
            if(LibGlobal.AnotherBoardForm == null) { return; }

            // Works on a clone so the shared tree's board is not changed.
            var board = LibGlobal.NodeTree.Board.Clone(true);
            // Each PV move is played with MoveFlags.AllowNull and then the same number of moves is
            // undone, so the clone ends at the current position after going through the line; e.g.
            // a 5-move line gives 5 plays then 5 undos.
            foreach(var move in item.PVSeq)
            {
                board.DoMove(move, MoveFlags.AllowNull);
            }

            foreach(var move in item.PVSeq)
            {
                board.Undo();
            }

            LibGlobal.AnotherBoardFormViewModel.Board = board;

            // Refreshes command states after the other board is replaced.
            FormsUtil.InvalidateCommand();
        }

        //--------------------------------------------------------
        #region System & Generated

        protected override void Dispose(bool disposing)
        {
            // The container owns the context menu made with it, so disposing it disposes the menu.
            if(disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the split container puts the value panel with its labels, limit
        /// controls and graph in a fixed top pane and the report grid below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.valuePanel = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.thinkReportGrid = new System.Windows.Forms.DataGridView();
            this.EngineColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RankColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DepthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NodesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NpsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ScoreColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ScoreBoundColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MoveColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PVSeqColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.depthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.npsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scoreBoundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currMoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pvSeqToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.limitsComboBox = new System.Windows.Forms.ComboBox();
            this.limitsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.valueGraphControl = new WhaleLibrary.View.Controls.ValueGraphControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nodesLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.multiPVUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.scoreLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.valuePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.thinkReportGrid)).BeginInit();
            this.contextMenu.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.limitsNumericUpDown)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiPVUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // valuePanel
            // 
            this.valuePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.valuePanel.Controls.Add(this.groupBox1);
            this.valuePanel.Controls.Add(this.groupBox2);
            this.valuePanel.Controls.Add(this.valueGraphControl);
            this.valuePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valuePanel.Location = new System.Drawing.Point(0, 0);
            this.valuePanel.Margin = new System.Windows.Forms.Padding(0);
            this.valuePanel.Name = "valuePanel";
            this.valuePanel.Size = new System.Drawing.Size(689, 90);
            this.valuePanel.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.valuePanel);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.thinkReportGrid);
            this.splitContainer.Size = new System.Drawing.Size(689, 232);
            this.splitContainer.SplitterDistance = 90;
            this.splitContainer.TabIndex = 14;
            // 
            // thinkReportGrid
            // 
            this.thinkReportGrid.AllowUserToAddRows = false;
            this.thinkReportGrid.AllowUserToDeleteRows = false;
            this.thinkReportGrid.AllowUserToOrderColumns = true;
            this.thinkReportGrid.AllowUserToResizeRows = false;
            this.thinkReportGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.thinkReportGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.thinkReportGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.thinkReportGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.thinkReportGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EngineColumn,
            this.RankColumn,
            this.DepthColumn,
            this.NodesColumn,
            this.NpsColumn,
            this.ScoreColumn,
            this.ScoreBoundColumn,
            this.MoveColumn,
            this.PVSeqColumn});
            this.thinkReportGrid.ContextMenuStrip = this.contextMenu;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.thinkReportGrid.DefaultCellStyle = dataGridViewCellStyle7;
            this.thinkReportGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thinkReportGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.thinkReportGrid.GridColor = System.Drawing.SystemColors.Window;
            this.thinkReportGrid.Location = new System.Drawing.Point(0, 0);
            this.thinkReportGrid.Margin = new System.Windows.Forms.Padding(0);
            this.thinkReportGrid.MultiSelect = false;
            this.thinkReportGrid.Name = "thinkReportGrid";
            this.thinkReportGrid.ReadOnly = true;
            this.thinkReportGrid.RowHeadersVisible = false;
            this.thinkReportGrid.RowTemplate.Height = 21;
            this.thinkReportGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.thinkReportGrid.Size = new System.Drawing.Size(689, 138);
            this.thinkReportGrid.TabIndex = 2;
            // 
            // EngineColumn
            // 
            this.EngineColumn.DataPropertyName = "EngineName";
            this.EngineColumn.HeaderText = "エンジン";
            this.EngineColumn.Name = "EngineColumn";
            this.EngineColumn.ReadOnly = true;
            this.EngineColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.EngineColumn.Width = 80;
            // 
            // RankColumn
            // 
            this.RankColumn.DataPropertyName = "RankText";
            this.RankColumn.HeaderText = "優先度";
            this.RankColumn.Name = "RankColumn";
            this.RankColumn.ReadOnly = true;
            this.RankColumn.Width = 60;
            // 
            // DepthColumn
            // 
            this.DepthColumn.DataPropertyName = "DepthText";
            this.DepthColumn.HeaderText = "探索深さ";
            this.DepthColumn.Name = "DepthColumn";
            this.DepthColumn.ReadOnly = true;
            this.DepthColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DepthColumn.Width = 60;
            // 
            // NodesColumn
            // 
            this.NodesColumn.DataPropertyName = "NodesText";
            this.NodesColumn.HeaderText = "探索局面数";
            this.NodesColumn.Name = "NodesColumn";
            this.NodesColumn.ReadOnly = true;
            this.NodesColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.NodesColumn.Width = 80;
            // 
            // NpsColumn
            // 
            this.NpsColumn.DataPropertyName = "NpsText";
            this.NpsColumn.HeaderText = "NPS";
            this.NpsColumn.Name = "NpsColumn";
            this.NpsColumn.ReadOnly = true;
            this.NpsColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.NpsColumn.Width = 60;
            // 
            // ScoreColumn
            // 
            this.ScoreColumn.DataPropertyName = "ScoreText";
            this.ScoreColumn.HeaderText = "評価値";
            this.ScoreColumn.Name = "ScoreColumn";
            this.ScoreColumn.ReadOnly = true;
            this.ScoreColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ScoreColumn.Width = 110;
            // 
            // ScoreBoundColumn
            // 
            this.ScoreBoundColumn.DataPropertyName = "BoundText";
            this.ScoreBoundColumn.HeaderText = "+-";
            this.ScoreBoundColumn.Name = "ScoreBoundColumn";
            this.ScoreBoundColumn.ReadOnly = true;
            this.ScoreBoundColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ScoreBoundColumn.Width = 20;
            // 
            // MoveColumn
            // 
            this.MoveColumn.DataPropertyName = "CurrMove";
            this.MoveColumn.HeaderText = "候補手";
            this.MoveColumn.MinimumWidth = 40;
            this.MoveColumn.Name = "MoveColumn";
            this.MoveColumn.ReadOnly = true;
            this.MoveColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.MoveColumn.Width = 90;
            // 
            // PVSeqColumn
            // 
            this.PVSeqColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PVSeqColumn.DataPropertyName = "InfoText";
            this.PVSeqColumn.HeaderText = "読み筋";
            this.PVSeqColumn.MinimumWidth = 100;
            this.PVSeqColumn.Name = "PVSeqColumn";
            this.PVSeqColumn.ReadOnly = true;
            this.PVSeqColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PVSeqColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.depthToolStripMenuItem,
            this.nodesToolStripMenuItem,
            this.npsToolStripMenuItem,
            this.scoreToolStripMenuItem,
            this.scoreBoundToolStripMenuItem,
            this.currMoveToolStripMenuItem,
            this.pvSeqToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(135, 158);
            // 
            // depthToolStripMenuItem
            // 
            this.depthToolStripMenuItem.CheckOnClick = true;
            this.depthToolStripMenuItem.Name = "depthToolStripMenuItem";
            this.depthToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.depthToolStripMenuItem.Text = "探索深さ";
            // 
            // nodesToolStripMenuItem
            // 
            this.nodesToolStripMenuItem.CheckOnClick = true;
            this.nodesToolStripMenuItem.Name = "nodesToolStripMenuItem";
            this.nodesToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.nodesToolStripMenuItem.Text = "探索局面数";
            // 
            // npsToolStripMenuItem
            // 
            this.npsToolStripMenuItem.CheckOnClick = true;
            this.npsToolStripMenuItem.Name = "npsToolStripMenuItem";
            this.npsToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.npsToolStripMenuItem.Text = "NPS";
            // 
            // scoreToolStripMenuItem
            // 
            this.scoreToolStripMenuItem.CheckOnClick = true;
            this.scoreToolStripMenuItem.Name = "scoreToolStripMenuItem";
            this.scoreToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.scoreToolStripMenuItem.Text = "評価値";
            // 
            // scoreBoundToolStripMenuItem
            // 
            this.scoreBoundToolStripMenuItem.CheckOnClick = true;
            this.scoreBoundToolStripMenuItem.Name = "scoreBoundToolStripMenuItem";
            this.scoreBoundToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.scoreBoundToolStripMenuItem.Text = "+-";
            // 
            // currMoveToolStripMenuItem
            // 
            this.currMoveToolStripMenuItem.CheckOnClick = true;
            this.currMoveToolStripMenuItem.Name = "currMoveToolStripMenuItem";
            this.currMoveToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.currMoveToolStripMenuItem.Text = "候補手";
            // 
            // pvSeqToolStripMenuItem
            // 
            this.pvSeqToolStripMenuItem.CheckOnClick = true;
            this.pvSeqToolStripMenuItem.Name = "pvSeqToolStripMenuItem";
            this.pvSeqToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.pvSeqToolStripMenuItem.Text = "読み筋";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.limitsNumericUpDown);
            this.groupBox2.Controls.Add(this.limitsComboBox);
            this.groupBox2.Location = new System.Drawing.Point(457, 35);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.groupBox2.Size = new System.Drawing.Size(224, 47);
            this.groupBox2.TabIndex = 28;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "思考制限";
            // 
            // limitsComboBox
            // 
            this.limitsComboBox.DisplayMember = "Label";
            this.limitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.limitsComboBox.FormattingEnabled = true;
            this.limitsComboBox.Location = new System.Drawing.Point(11, 18);
            this.limitsComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.limitsComboBox.Name = "limitsComboBox";
            this.limitsComboBox.Size = new System.Drawing.Size(84, 20);
            this.limitsComboBox.TabIndex = 1;
            this.limitsComboBox.ValueMember = "Value";
            // 
            // limitsNumericUpDown
            // 
            this.limitsNumericUpDown.Location = new System.Drawing.Point(107, 19);
            this.limitsNumericUpDown.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.limitsNumericUpDown.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.limitsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.limitsNumericUpDown.Name = "limitsNumericUpDown";
            this.limitsNumericUpDown.Size = new System.Drawing.Size(107, 19);
            this.limitsNumericUpDown.TabIndex = 4;
            this.limitsNumericUpDown.ThousandsSeparator = true;
            this.limitsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // valueGraphControl
            // 
            this.valueGraphControl.AutoSize = true;
            this.valueGraphControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.valueGraphControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.valueGraphControl.Location = new System.Drawing.Point(0, 0);
            this.valueGraphControl.Margin = new System.Windows.Forms.Padding(0);
            this.valueGraphControl.Name = "valueGraphControl";
            this.valueGraphControl.Size = new System.Drawing.Size(685, 32);
            this.valueGraphControl.TabIndex = 25;
            this.valueGraphControl.Value = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.nodesLabel);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.multiPVUpDown);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.scoreLabel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 35);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(448, 47);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "基本情報";
            // 
            // nodesLabel
            // 
            this.nodesLabel.AutoSize = true;
            this.nodesLabel.BackColor = System.Drawing.SystemColors.Control;
            this.nodesLabel.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.nodesLabel.Location = new System.Drawing.Point(392, 18);
            this.nodesLabel.Name = "nodesLabel";
            this.nodesLabel.Padding = new System.Windows.Forms.Padding(3);
            this.nodesLabel.Size = new System.Drawing.Size(55, 21);
            this.nodesLabel.TabIndex = 30;
            this.nodesLabel.Text = "10.0段";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.SystemColors.Control;
            this.label4.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label4.Location = new System.Drawing.Point(341, 18);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(3);
            this.label4.Size = new System.Drawing.Size(58, 21);
            this.label4.TabIndex = 29;
            this.label4.Text = "思考中";
            // 
            // multiPVUpDown
            // 
            this.multiPVUpDown.BackColor = System.Drawing.SystemColors.Window;
            this.multiPVUpDown.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.multiPVUpDown.Location = new System.Drawing.Point(97, 19);
            this.multiPVUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.multiPVUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.multiPVUpDown.Name = "multiPVUpDown";
            this.multiPVUpDown.ReadOnly = true;
            this.multiPVUpDown.Size = new System.Drawing.Size(45, 22);
            this.multiPVUpDown.TabIndex = 28;
            this.multiPVUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Control;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(8, 18);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(3);
            this.label3.Size = new System.Drawing.Size(85, 21);
            this.label3.TabIndex = 27;
            this.label3.Text = "候補手の数";
            // 
            // scoreLabel
            // 
            this.scoreLabel.AutoSize = true;
            this.scoreLabel.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.scoreLabel.Location = new System.Drawing.Point(210, 18);
            this.scoreLabel.Name = "scoreLabel";
            this.scoreLabel.Padding = new System.Windows.Forms.Padding(3);
            this.scoreLabel.Size = new System.Drawing.Size(73, 21);
            this.scoreLabel.TabIndex = 26;
            this.scoreLabel.Text = "互角(４４)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(155, 18);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label1.Size = new System.Drawing.Size(58, 18);
            this.label1.TabIndex = 25;
            this.label1.Text = "評価値";
            // 
            // AnalyzeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(689, 232);
            this.Controls.Add(this.splitContainer);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.Name = "AnalyzeForm";
            this.Text = "検討結果";
            this.valuePanel.ResumeLayout(false);
            this.valuePanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.thinkReportGrid)).EndInit();
            this.contextMenu.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.limitsNumericUpDown)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiPVUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
