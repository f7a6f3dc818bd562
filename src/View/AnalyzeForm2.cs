/*
 * Shows engine analysis in a window: an evaluation label and graph sit above a grid of candidate
 * moves and their reading sequences. Report arrays come in through ReportListUpdated. The newest
 * copy is parked in a field that is swapped atomically, then consumed inside FormsUtil.UIProcess,
 * which rebuilds the grid rows and sets the score display from the first valid report.
 * Double-clicking a row plays that row's move on the main board, and clicking its sequence link
 * loads the sequence into a second board window. In single mode the candidate-count spinner is
 * bound to the model, and changing it clears the list.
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
using Ragnarok.Shogi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using WhaleLibrary.View;
using WhaleLibrary.View.Controls;
using WhaleWatcher.AppModes;

namespace WhaleWatcher.View
{
	public class AnalyzeForm2 : Form
	{
		private readonly AppAnalyzeModeBase model;
		private readonly BindingsCollection bindings;
		private readonly bool singleMode;
		/// <summary>
		/// Holds the newest report copy that has not been shown yet; null means it has already been
		/// taken.
		/// </summary>
		private UsiThinkReport[] pendingReportList;
		private IContainer components;
		private Panel valuePanel;
		private Label nodesLabel;
		private Label label4;
		private NumericUpDown multiPVUpDown;
		private Label label3;
		private Label scoreLabel;
		private Label label1;
		private ValueGraphControl valueGraphControl;
		private SplitContainer splitContainer;
		private DataGridView thinkReportGrid;
		private DataGridViewTextBoxColumn NameColumn;
		private DataGridViewTextBoxColumn ValueColumn;
		private DataGridViewTextBoxColumn MoveColumn;
		private DataGridViewLinkColumn PVSeqColumn;

		public AnalyzeForm2(AppAnalyzeModeBase model, bool singleMode)
		{
			if (model == null) {
				throw new ArgumentNullException("model");
			}
			this.InitializeComponent();
			ViewUtil.InitializeForm(this);
			this.bindings = new BindingsCollection(this);
			this.model = model;
			this.singleMode = singleMode;
			this.thinkReportGrid.CellMouseDoubleClick += this.thinkReportGrid_CellMouseDoubleClick;
			this.thinkReportGrid.CellContentClick += this.thinkReportGrid_CellContentClick;
			// In single mode the spinner's Enabled follows UseMultiPV and its Value follows
			// MultiPVCount, and a change to either one runs MultiPVUpdated.
			if (this.singleMode) {
				this.bindings.Add(this.multiPVUpDown, "Enabled", this.model, "UseMultiPV", delegate(Control _, BindingPropertyChangedEventArgs __) {
					this.MultiPVUpdated();
				}, null);
				this.bindings.Add(this.multiPVUpDown, "Value", this.model, "MultiPVCount", new ValueToDecimalConverter(typeof(int)), delegate(Control _, BindingPropertyChangedEventArgs __) {
					this.MultiPVUpdated();
				}, null);
				UsiEngine engine = this.model.EngineList.FirstOrDefault();
				if (engine != null) {
					this.Text = "[" + engine.Name + "] 検討結果";
				}
			} else {
				this.multiPVUpDown.Enabled = false;
			}
			this.bindings.Add(this.nodesLabel, "Text", this.model.EngineList.FirstOrDefault(), "Nodes");
			// Restores the window's open state, location and size from the named settings keys.
			ViewUtil.LoadLocationAndSize(this, this.bindings, "AS_AnalyzeFormOpened", "AS_AnalyzeFormLocation", "AS_AnalyzeFormSize");
		}
		
		/// <summary>
		/// A new candidate count makes the old rows stale, so auto play stops and the grid is
		/// cleared with an empty list.
		/// </summary>
		private void MultiPVUpdated()
		{
			LibGlobal.AutoPlayManager.StopAndClearAutoPlay();
			this.ReportListUpdated(new UsiThinkReport[0]);
		}
		
		public void ReportListUpdated(UsiThinkReport[] reportList)
		{
			// The clone is shallow, so the caller can reuse its array but shares the report
			// objects; a null argument throws here.
			UsiThinkReport[] copiedList = (UsiThinkReport[])reportList.Clone();
			Interlocked.Exchange(ref this.pendingReportList, copiedList);
			FormsUtil.UIProcess(this, delegate {
				// Taking the field and nulling it together means that if several updates land
				// before their delegates run, the first delegate shows the newest list and the
				// rest find null and return.
				UsiThinkReport[] pendingList = Interlocked.Exchange(ref this.pendingReportList, null);
				if (pendingList == null) {
					return;
				}
				// Drops null reports and reports without an engine or move, so CreateRow can
				// dereference them.
				UsiThinkReport[] reports = (from e in pendingList
				where e != null
				where e.Engine != null
				where e.PVMove != null
				select e).ToArray();
				DataGridViewRow[] rows = (from e in reports.SelectWithIndex(delegate(UsiThinkReport e, int i)
				{
					return this.CreateRow(i, e);
				})
				select e).ToArray();
				// With no rows the sequence column fills the width; otherwise it sizes to its
				// content.
				this.PVSeqColumn.AutoSizeMode = (rows.Any() ? DataGridViewAutoSizeColumnMode.AllCells : DataGridViewAutoSizeColumnMode.Fill);
				// The selection survives the rebuild by index: a selection on row 2 is kept if the
				// new list has at least 3 rows, and dropped if it has 2.
				int selectedIndex = -1;
				if (this.thinkReportGrid.SelectedRows.Count > 0) {
					selectedIndex = this.thinkReportGrid.SelectedRows[0].Index;
				}
				this.thinkReportGrid.Rows.Clear();
				this.thinkReportGrid.Rows.AddRange(rows);
				if (selectedIndex >= 0 && selectedIndex < this.thinkReportGrid.Rows.Count) {
					this.thinkReportGrid.Rows[selectedIndex].Selected = true;
				}
				this.UpdateValue(reports);
			});
		}
		
		/// <summary>
		/// Cells are added in column order, and the click handlers read the move from the Tag at
		/// index 2 and the move list from the Tag at index 3.
		/// </summary>
		private DataGridViewRow CreateRow(int index, UsiThinkReport report)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow {
				ReadOnly = true
			};
			dataGridViewRow.Cells.AddRange(new DataGridViewCell[] {
				new DataGridViewTextBoxCell {
					Value = this.EngineName(index, report.Engine)
				}
			});
			dataGridViewRow.Cells.AddRange(new DataGridViewCell[] {
				new DataGridViewTextBoxCell {
					Value = this.ScoreToText(report.Score.Absolute)
				}
			});
			dataGridViewRow.Cells.AddRange(new DataGridViewCell[] {
				new DataGridViewTextBoxCell {
					Tag = report.PVMove,
					Value = report.PVMove
				}
			});
			dataGridViewRow.Cells.AddRange(new DataGridViewCell[] {
				new DataGridViewLinkCell {
					Tag = report.PVSeq,
					Value = this.ReportToText(report)
				}.Apply(delegate(DataGridViewLinkCell e)
				{
					AnalyzeForm2.SetLinkColor(e);
				})
			});
			return dataGridViewRow;
		}

		/// <summary>
		/// Makes the link read like plain text: control-text color in every state and no underline.
		/// </summary>
		private static void SetLinkColor(DataGridViewLinkCell cell)
		{
			cell.LinkBehavior = LinkBehavior.NeverUnderline;
			cell.LinkColor = SystemColors.ControlText;
			cell.VisitedLinkColor = SystemColors.ControlText;
			cell.ActiveLinkColor = SystemColors.ControlText;
		}

		/// <summary>
		/// With no reports a default Score is used, so the label and graph still get reset.
		/// </summary>
		private void UpdateValue(IEnumerable<UsiThinkReport> reportList)
		{
			Score score = (from e in reportList
			select e.Score).FirstOrDefault();
			if (score == null) {
				score = new Score();
			}
			Score absoluteScore = score.Absolute;
			this.scoreLabel.Text = this.ScoreToText(absoluteScore);
			this.valueGraphControl.Value = absoluteScore.Value;
		}
		
		/// <summary>
		/// In single mode the rows are ranked by their index instead of being named after the
		/// engine.
		/// </summary>
		private string EngineName(int index, UsiEngine engine)
		{
			if (this.singleMode) {
				return WhaleLibrary.Model.ThinkTextUtil.IndexToRank(index);
			}
			if (engine == null) {
				return "エンジン";
			}
			return engine.Name;
		}
		
		/// <summary>
		/// A centipawn score shows a verdict plus the raw value, e.g. -450 gives "後手有利（-450）"; for
		/// a mate, the move count is left out unless Mate is positive.
		/// </summary>
		private string ScoreToText(Score score)
		{
			if (score.ScoreType == ScoreType.CentiPawn) {
				return string.Format("{0}（{1}）", this.ValueText(score.Value), score.Value);
			}
			return string.Format("{0}勝ち（{1}メイト）", score.IsMateWin ? "先手" : "後手", (score.Mate > 0) ? (score.Mate.ToString() + "手") : "");
		}

		/// <summary>
		/// Bands on the absolute value are: below 300 even, below 800 advantage, below 2000
		/// superior, otherwise winning. For example, 1500 gives 先手優勢.
		/// </summary>
		private string ValueText(int value)
		{
			int absValue = Math.Abs(value);
			string text = (value >= 0) ? "先手" : "後手";
			if (absValue < 300) {
				return "互角";
			}
			if (absValue < 800) {
				return text + "有利";
			}
			if (absValue < 2000) {
				return text + "優勢";
			}
			return text + "勝勢";
		}

		public string ReportToText(UsiThinkReport report)
		{
			// The first sequence move is skipped because the move column already shows it.
			IEnumerable<string> moveTexts = from e in report.PVSeq.Skip(1)
			select e.ToString();
			return string.Join(" ", moveTexts);
		}

		private void thinkReportGrid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0 || e.RowIndex >= this.thinkReportGrid.RowCount) {
				return;
			}
			Move move = (this.thinkReportGrid.Rows[e.RowIndex].Cells[2].Tag as Move);
			// A missing or invalid move is ignored, so the main board never gets an illegal move.
			if (move == null || !move.Validate()) {
				return;
			}
			LibGlobal.NodeTree.Board.DoMove(move, MoveFlags.MoveAll);
		}
		
		private void thinkReportGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			DataGridView dataGridView = (DataGridView)sender;
			if (e.RowIndex < 0 || dataGridView.RowCount <= e.RowIndex) {
				return;
			}
			DataGridViewRow dataGridViewRow = dataGridView.Rows[e.RowIndex];
			// Only clicks on the sequence link column (index 3) act.
			if (e.ColumnIndex != 3 || dataGridViewRow.Cells[e.ColumnIndex] == null) {
				return;
			}
			List<Move> list = dataGridViewRow.Cells[e.ColumnIndex].Tag as List<Move>;
			if (list == null) {
				return;
			}
			LibCommands.OpenAnotherBoardWindow.Execute(null);
			// If the other board window could not be opened, nothing is loaded.
			if (LibGlobal.AnotherBoardForm == null) {
				return;
			}
			// Each sequence move is played on a copy of the main board and then undone the same
			// number of times, so the copy sits at the current position with the sequence stored
			// ahead in its history.
			Board board = LibGlobal.NodeTree.Board.Clone(true);
			foreach (Move move in list) {
				board.DoMove(move, MoveFlags.MoveAll);
			}
			foreach (Move move in list) {
				board.Undo();
			}
			LibGlobal.AnotherBoardFormViewModel.Board = board;
			FormsUtil.InvalidateCommand();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds the layout: a split container with the value panel fixed on top and the grid
		/// below; the spinner is read-only with range 1 to 10, and the column order here fixes the
		/// cell indices used by the handlers.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			this.valuePanel = new Panel();
			this.nodesLabel = new Label();
			this.label4 = new Label();
			this.multiPVUpDown = new NumericUpDown();
			this.label3 = new Label();
			this.scoreLabel = new Label();
			this.label1 = new Label();
			this.valueGraphControl = new ValueGraphControl();
			this.splitContainer = new SplitContainer();
			this.thinkReportGrid = new DataGridView();
			this.NameColumn = new DataGridViewTextBoxColumn();
			this.ValueColumn = new DataGridViewTextBoxColumn();
			this.MoveColumn = new DataGridViewTextBoxColumn();
			this.PVSeqColumn = new DataGridViewLinkColumn();
			this.valuePanel.SuspendLayout();
			((ISupportInitialize)this.multiPVUpDown).BeginInit();
			((ISupportInitialize)this.splitContainer).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((ISupportInitialize)this.thinkReportGrid).BeginInit();
			base.SuspendLayout();
			this.valuePanel.BorderStyle = BorderStyle.Fixed3D;
			this.valuePanel.Controls.Add(this.nodesLabel);
			this.valuePanel.Controls.Add(this.label4);
			this.valuePanel.Controls.Add(this.multiPVUpDown);
			this.valuePanel.Controls.Add(this.label3);
			this.valuePanel.Controls.Add(this.scoreLabel);
			this.valuePanel.Controls.Add(this.label1);
			this.valuePanel.Controls.Add(this.valueGraphControl);
			this.valuePanel.Dock = DockStyle.Fill;
			this.valuePanel.Location = new Point(0, 0);
			this.valuePanel.Margin = new Padding(0);
			this.valuePanel.Name = "valuePanel";
			this.valuePanel.Size = new Size(630, 84);
			this.valuePanel.TabIndex = 0;
			this.nodesLabel.AutoSize = true;
			this.nodesLabel.BackColor = SystemColors.Control;
			this.nodesLabel.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.nodesLabel.Location = new Point(253, 29);
			this.nodesLabel.Name = "nodesLabel";
			this.nodesLabel.Padding = new Padding(3);
			this.nodesLabel.Size = new Size(59, 21);
			this.nodesLabel.TabIndex = 24;
			this.nodesLabel.Text = "<六段>";
			this.label4.AutoSize = true;
			this.label4.BackColor = SystemColors.Control;
			this.label4.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.label4.Location = new Point(195, 29);
			this.label4.Name = "label4";
			this.label4.Padding = new Padding(3);
			this.label4.Size = new Size(58, 21);
			this.label4.TabIndex = 23;
			this.label4.Text = "思考中";
			this.multiPVUpDown.BackColor = SystemColors.Window;
			this.multiPVUpDown.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.multiPVUpDown.Location = new Point(95, 53);
			this.multiPVUpDown.Maximum = new decimal(new int[] {
				10,
				0,
				0,
				0
			});
			this.multiPVUpDown.Minimum = new decimal(new int[] {
				1,
				0,
				0,
				0
			});
			this.multiPVUpDown.Name = "multiPVUpDown";
			this.multiPVUpDown.ReadOnly = true;
			this.multiPVUpDown.Size = new Size(45, 22);
			this.multiPVUpDown.TabIndex = 22;
			this.multiPVUpDown.Value = new decimal(new int[] {
				1,
				0,
				0,
				0
			});
			this.label3.AutoSize = true;
			this.label3.BackColor = SystemColors.Control;
			this.label3.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.label3.Location = new Point(3, 52);
			this.label3.Name = "label3";
			this.label3.Padding = new Padding(3);
			this.label3.Size = new Size(85, 21);
			this.label3.TabIndex = 21;
			this.label3.Text = "候補手の数";
			this.scoreLabel.AutoSize = true;
			this.scoreLabel.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.scoreLabel.Location = new Point(67, 29);
			this.scoreLabel.Name = "scoreLabel";
			this.scoreLabel.Padding = new Padding(3);
			this.scoreLabel.Size = new Size(73, 21);
			this.scoreLabel.TabIndex = 20;
			this.scoreLabel.Text = "互角(４４)";
			this.label1.AutoSize = true;
			this.label1.BackColor = SystemColors.Control;
			this.label1.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.label1.Location = new Point(3, 29);
			this.label1.Name = "label1";
			this.label1.Padding = new Padding(3, 3, 3, 0);
			this.label1.Size = new Size(58, 18);
			this.label1.TabIndex = 19;
			this.label1.Text = "評価値";
			this.valueGraphControl.AutoSize = true;
			this.valueGraphControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.valueGraphControl.Dock = DockStyle.Top;
			this.valueGraphControl.Location = new Point(0, 0);
			this.valueGraphControl.Margin = new Padding(0);
			this.valueGraphControl.Name = "valueGraphControl";
			this.valueGraphControl.Size = new Size(626, 32);
			this.valueGraphControl.TabIndex = 25;
			this.valueGraphControl.Value = 0;
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.FixedPanel = FixedPanel.Panel1;
			this.splitContainer.Location = new Point(0, 0);
			this.splitContainer.Margin = new Padding(0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = Orientation.Horizontal;
			this.splitContainer.Panel1.Controls.Add(this.valuePanel);
			this.splitContainer.Panel2.Controls.Add(this.thinkReportGrid);
			this.splitContainer.Size = new Size(630, 203);
			this.splitContainer.SplitterDistance = 84;
			this.splitContainer.TabIndex = 14;
			this.thinkReportGrid.AllowUserToAddRows = false;
			this.thinkReportGrid.AllowUserToDeleteRows = false;
			this.thinkReportGrid.AllowUserToResizeRows = false;
			this.thinkReportGrid.BackgroundColor = SystemColors.Window;
			this.thinkReportGrid.BorderStyle = BorderStyle.Fixed3D;
			this.thinkReportGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
			this.thinkReportGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.thinkReportGrid.Columns.AddRange(new DataGridViewColumn[] {
				this.NameColumn,
				this.ValueColumn,
				this.MoveColumn,
				this.PVSeqColumn
			});
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = SystemColors.Window;
			dataGridViewCellStyle.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
			dataGridViewCellStyle.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle.SelectionBackColor = SystemColors.Window;
			dataGridViewCellStyle.SelectionForeColor = SystemColors.ControlText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
			this.thinkReportGrid.DefaultCellStyle = dataGridViewCellStyle;
			this.thinkReportGrid.Dock = DockStyle.Fill;
			this.thinkReportGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
			this.thinkReportGrid.GridColor = SystemColors.Window;
			this.thinkReportGrid.Location = new Point(0, 0);
			this.thinkReportGrid.Margin = new Padding(0);
			this.thinkReportGrid.MultiSelect = false;
			this.thinkReportGrid.Name = "thinkReportGrid";
			this.thinkReportGrid.ReadOnly = true;
			this.thinkReportGrid.RowHeadersVisible = false;
			this.thinkReportGrid.RowTemplate.Height = 21;
			this.thinkReportGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.thinkReportGrid.Size = new Size(630, 115);
			this.thinkReportGrid.TabIndex = 2;
			this.NameColumn.HeaderText = "名前";
			this.NameColumn.Name = "NameColumn";
			this.NameColumn.ReadOnly = true;
			this.NameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.NameColumn.Width = 50;
			this.ValueColumn.HeaderText = "評価値";
			this.ValueColumn.Name = "ValueColumn";
			this.ValueColumn.ReadOnly = true;
			this.ValueColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.ValueColumn.Width = 80;
			this.MoveColumn.HeaderText = "候補手";
			this.MoveColumn.MinimumWidth = 40;
			this.MoveColumn.Name = "MoveColumn";
			this.MoveColumn.ReadOnly = true;
			this.MoveColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.MoveColumn.Width = 90;
			this.PVSeqColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.PVSeqColumn.HeaderText = "読み筋";
			this.PVSeqColumn.MinimumWidth = 100;
			this.PVSeqColumn.Name = "PVSeqColumn";
			this.PVSeqColumn.ReadOnly = true;
			this.PVSeqColumn.Resizable = DataGridViewTriState.True;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(630, 203);
			base.Controls.Add(this.splitContainer);
			base.DoubleBuffered = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AnalyzeForm";
			base.ShowInTaskbar = false;
			this.Text = "検討結果";
			this.valuePanel.ResumeLayout(false);
			this.valuePanel.PerformLayout();
			((ISupportInitialize)this.multiPVUpDown).EndInit();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer).EndInit();
			this.splitContainer.ResumeLayout(false);
			((ISupportInitialize)this.thinkReportGrid).EndInit();
			base.ResumeLayout(false);
		}
	}
}
