using System.Windows.Forms;

namespace WhaleWatcher.View
{
    partial class InfoForm
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel;
        private GroupBox blackGroupBox;
        private GroupBox whiteGroupBox;
        private Label blackInfoLabel;
        private Label whiteInfoLabel;
        private ListBox blackReportListBox;
        private ListBox whiteReportListBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.blackGroupBox = new GroupBox();
            this.whiteGroupBox = new GroupBox();
            this.blackInfoLabel = new Label();
            this.whiteInfoLabel = new Label();
            this.blackReportListBox = new ListBox();
            this.whiteReportListBox = new ListBox();
            this.tableLayoutPanel.SuspendLayout();
            this.blackGroupBox.SuspendLayout();
            this.whiteGroupBox.SuspendLayout();
            this.SuspendLayout();
            // tableLayoutPanel
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.blackGroupBox, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.whiteGroupBox, 1, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // blackGroupBox
            this.blackGroupBox.Controls.Add(this.blackReportListBox);
            this.blackGroupBox.Controls.Add(this.blackInfoLabel);
            this.blackGroupBox.Dock = DockStyle.Fill;
            this.blackGroupBox.Name = "blackGroupBox";
            this.blackGroupBox.Text = "先手";
            // whiteGroupBox
            this.whiteGroupBox.Controls.Add(this.whiteReportListBox);
            this.whiteGroupBox.Controls.Add(this.whiteInfoLabel);
            this.whiteGroupBox.Dock = DockStyle.Fill;
            this.whiteGroupBox.Name = "whiteGroupBox";
            this.whiteGroupBox.Text = "後手";
            // blackInfoLabel
            this.blackInfoLabel.Dock = DockStyle.Top;
            this.blackInfoLabel.Name = "blackInfoLabel";
            this.blackInfoLabel.Size = new System.Drawing.Size(300, 136);
            this.blackInfoLabel.Text = "なし";
            // whiteInfoLabel
            this.whiteInfoLabel.Dock = DockStyle.Top;
            this.whiteInfoLabel.Name = "whiteInfoLabel";
            this.whiteInfoLabel.Size = new System.Drawing.Size(300, 136);
            this.whiteInfoLabel.Text = "なし";
            // blackReportListBox
            this.blackReportListBox.Dock = DockStyle.Fill;
            this.blackReportListBox.HorizontalScrollbar = true;
            this.blackReportListBox.IntegralHeight = false;
            this.blackReportListBox.Name = "blackReportListBox";
            // whiteReportListBox
            this.whiteReportListBox.Dock = DockStyle.Fill;
            this.whiteReportListBox.HorizontalScrollbar = true;
            this.whiteReportListBox.IntegralHeight = false;
            this.whiteReportListBox.Name = "whiteReportListBox";
            // InfoForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 360);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "InfoForm";
            this.ShowInTaskbar = false;
            this.Text = "情報";
            this.blackGroupBox.ResumeLayout(false);
            this.whiteGroupBox.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
