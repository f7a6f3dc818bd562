using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Ragnarok;
using Ragnarok.Utility;
using Ragnarok.Forms;
using Ragnarok.Shogi;
using Ragnarok.Forms.Bindings;

using K = WhaleWatcher.Properties.Resources;

namespace WhaleWatcher.View
{
	// デザイナー
	partial class KifuForm
	{
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private SplitContainer splitContainer;
		private ListBox kifuListBox;
		private TextBox commentTextBox;

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.kifuListBox = new System.Windows.Forms.ListBox();
			this.commentTextBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			//
			// splitContainer
			//
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			//
			// splitContainer.Panel1
			//
			this.splitContainer.Panel1.AutoScroll = true;
			this.splitContainer.Panel1.Controls.Add(this.kifuListBox);
			//
			// splitContainer.Panel2
			//
			this.splitContainer.Panel2.AutoScroll = true;
			this.splitContainer.Panel2.Controls.Add(this.commentTextBox);
			this.splitContainer.Size = new System.Drawing.Size(140, 165);
			this.splitContainer.SplitterDistance = 127;
			this.splitContainer.TabIndex = 0;
			//
			// kifuListBox
			//
			this.kifuListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kifuListBox.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.kifuListBox.FormattingEnabled = true;
			this.kifuListBox.HorizontalScrollbar = true;
			this.kifuListBox.ItemHeight = 12;
			this.kifuListBox.Location = new System.Drawing.Point(0, 0);
			this.kifuListBox.Margin = new System.Windows.Forms.Padding(0);
			this.kifuListBox.Name = "kifuListBox";
			this.kifuListBox.Size = new System.Drawing.Size(140, 127);
			this.kifuListBox.TabIndex = 6;
			//
			// commentTextBox
			//
			this.commentTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commentTextBox.Location = new System.Drawing.Point(0, 0);
			this.commentTextBox.Margin = new System.Windows.Forms.Padding(0);
			this.commentTextBox.Multiline = true;
			this.commentTextBox.Name = "commentTextBox";
			this.commentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.commentTextBox.Size = new System.Drawing.Size(140, 34);
			this.commentTextBox.TabIndex = 8;
			this.commentTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.kifuListBox_MouseDown);
			//
			// KifuForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(140, 165);
			this.Controls.Add(this.splitContainer);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KifuForm";
			this.ShowInTaskbar = false;
			this.Text = "棋譜";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
