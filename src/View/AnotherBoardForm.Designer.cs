using System.Collections.Generic;
using System.Windows.Forms;

using Shogi = Ragnarok.Forms.Shogi;

namespace WhaleWatcher.View
{
    partial class AnotherBoardForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.iconMenuToolStrip = new System.Windows.Forms.ToolStrip();
            this.refreshToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.moveGotoFirstToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.undoContinueToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.undoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pauseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.redoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.redoContinueToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.moveGotoLastToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.glContainer = new Ragnarok.Forms.Shogi.View.GLContainer();
            this.tableLayoutPanel1.SuspendLayout();
            this.iconMenuToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.iconMenuToolStrip, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.glContainer, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(431, 262);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // iconMenuToolStrip
            // 
            this.iconMenuToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripButton,
            this.toolStripButton1,
            this.toolStripSeparator10,
            this.moveGotoFirstToolStripButton,
            this.undoContinueToolStripButton,
            this.undoToolStripButton,
            this.pauseToolStripButton,
            this.redoToolStripButton,
            this.redoContinueToolStripButton,
            this.moveGotoLastToolStripButton});
            this.iconMenuToolStrip.Location = new System.Drawing.Point(0, 0);
            this.iconMenuToolStrip.Name = "iconMenuToolStrip";
            this.iconMenuToolStrip.Padding = new System.Windows.Forms.Padding(0);
            this.iconMenuToolStrip.Size = new System.Drawing.Size(431, 25);
            this.iconMenuToolStrip.TabIndex = 6;
            this.iconMenuToolStrip.Text = "toolStrip1";
            // 
            // refreshToolStripButton
            // 
            this.refreshToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.refreshToolStripButton.Image = global::WhaleWatcher.Properties.Resources.refresh_small;
            this.refreshToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.refreshToolStripButton.Name = "refreshToolStripButton";
            this.refreshToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.refreshToolStripButton.Tag = "RefreshBoard";
            this.refreshToolStripButton.Text = "toolStripButton1";
            this.refreshToolStripButton.ToolTipText = "局面をメインウィンドウのものに合わせます。";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::WhaleWatcher.Properties.Resources.rotate_clockwise;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Tag = "FlipViewSide";
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.ToolTipText = "盤面を反転します。";
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
            // 
            // moveGotoFirstToolStripButton
            // 
            this.moveGotoFirstToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveGotoFirstToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_goto_first;
            this.moveGotoFirstToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveGotoFirstToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.moveGotoFirstToolStripButton.Name = "moveGotoFirstToolStripButton";
            this.moveGotoFirstToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.moveGotoFirstToolStripButton.Tag = "GotoFirstState";
            this.moveGotoFirstToolStripButton.Text = "toolStripButton1";
            this.moveGotoFirstToolStripButton.ToolTipText = "開始局面に戻します。";
            // 
            // undoContinueToolStripButton
            // 
            this.undoContinueToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoContinueToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_undo_continue;
            this.undoContinueToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoContinueToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.undoContinueToolStripButton.Name = "undoContinueToolStripButton";
            this.undoContinueToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.undoContinueToolStripButton.Tag = "MoveUndoContinue";
            this.undoContinueToolStripButton.Text = "toolStripButton1";
            this.undoContinueToolStripButton.ToolTipText = "連続して手を戻します。";
            // 
            // undoToolStripButton
            // 
            this.undoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_undo;
            this.undoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.undoToolStripButton.Name = "undoToolStripButton";
            this.undoToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.undoToolStripButton.Tag = "MoveUndo";
            this.undoToolStripButton.Text = "toolStripButton1";
            this.undoToolStripButton.ToolTipText = "一手だけ手を戻します。";
            // 
            // pauseToolStripButton
            // 
            this.pauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.pauseToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_pause;
            this.pauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pauseToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.pauseToolStripButton.Name = "pauseToolStripButton";
            this.pauseToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.pauseToolStripButton.Tag = "MoveStop";
            this.pauseToolStripButton.Text = "toolStripButton1";
            this.pauseToolStripButton.ToolTipText = "自動再生を停止します。";
            // 
            // redoToolStripButton
            // 
            this.redoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_redo;
            this.redoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.redoToolStripButton.Name = "redoToolStripButton";
            this.redoToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.redoToolStripButton.Tag = "MoveRedo";
            this.redoToolStripButton.Text = "toolStripButton1";
            this.redoToolStripButton.ToolTipText = "一手だけ手を進めます。";
            // 
            // redoContinueToolStripButton
            // 
            this.redoContinueToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoContinueToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_redo_continue;
            this.redoContinueToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoContinueToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.redoContinueToolStripButton.Name = "redoContinueToolStripButton";
            this.redoContinueToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.redoContinueToolStripButton.Tag = "MoveRedoContinue";
            this.redoContinueToolStripButton.Text = "toolStripButton1";
            this.redoContinueToolStripButton.ToolTipText = "連続して手を進めます。";
            // 
            // moveGotoLastToolStripButton
            // 
            this.moveGotoLastToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveGotoLastToolStripButton.Image = global::WhaleWatcher.Properties.Resources.move_goto_last;
            this.moveGotoLastToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveGotoLastToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.moveGotoLastToolStripButton.Name = "moveGotoLastToolStripButton";
            this.moveGotoLastToolStripButton.Size = new System.Drawing.Size(23, 25);
            this.moveGotoLastToolStripButton.Tag = "GotoLastState";
            this.moveGotoLastToolStripButton.Text = "toolStripButton1";
            this.moveGotoLastToolStripButton.ToolTipText = "最終局面に移動します。";
            // 
            // glContainer
            // 
            this.glContainer.BackColor = System.Drawing.Color.Black;
            this.glContainer.ClearColor = System.Drawing.Color.Transparent;
            this.glContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glContainer.Location = new System.Drawing.Point(0, 25);
            this.glContainer.Margin = new System.Windows.Forms.Padding(0);
            this.glContainer.Name = "glContainer";
            this.glContainer.ScreenHeight = 360;
            this.glContainer.ScreenWidth = 640;
            this.glContainer.Size = new System.Drawing.Size(431, 237);
            this.glContainer.TabIndex = 1;
            this.glContainer.VSync = false;
            // 
            // AnotherBoardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 262);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnotherBoardForm";
            this.ShowInTaskbar = false;
            this.Text = "継ぎ盤";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.iconMenuToolStrip.ResumeLayout(false);
            this.iconMenuToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private readonly Ragnarok.Forms.Bindings.BindingsCollection bindings;
        private Shogi.View.GLBackgroundElement backgroundElement;
        private TableLayoutPanel tableLayoutPanel1;
        private ToolStrip iconMenuToolStrip;
        private ToolStripButton refreshToolStripButton;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButton moveGotoFirstToolStripButton;
        private ToolStripButton undoContinueToolStripButton;
        private ToolStripButton undoToolStripButton;
        private ToolStripButton pauseToolStripButton;
        private ToolStripButton redoToolStripButton;
        private ToolStripButton redoContinueToolStripButton;
        private ToolStripButton moveGotoLastToolStripButton;
        private Shogi.View.GLContainer glContainer;
        private Shogi.View.GLShogiElement shogiElement;
        private System.Drawing.Size sizeWithoutGLContainer;
        private ToolStripButton toolStripButton1;
    }
}
