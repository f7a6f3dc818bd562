using System;
namespace WhaleWatcher.View.Dialog
{
    partial class AnalyzeDialog2
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を、破棄しない場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.engineSelectControl1 = new WhaleWatcher.View.Controls.EngineSelectControl();
            this.engineSelectControl2 = new WhaleWatcher.View.Controls.EngineSelectControl();
            this.engineSelectControl3 = new WhaleWatcher.View.Controls.EngineSelectControl();
            this.engineSelectControl4 = new WhaleWatcher.View.Controls.EngineSelectControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.AutoSize = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(404, 230);
            this.okButton.MinimumSize = new System.Drawing.Size(70, 0);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(70, 22);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.AutoSize = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(480, 230);
            this.cancelButton.MinimumSize = new System.Drawing.Size(70, 0);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(70, 22);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.engineSelectControl4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.engineSelectControl3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.engineSelectControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.engineSelectControl2, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 9);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(536, 211);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // engineSelectControl1
            // 
            this.engineSelectControl1.BWType = Ragnarok.Shogi.BWType.None;
            this.engineSelectControl1.DisablePonderOption = true;
            this.engineSelectControl1.EngineName = null;
            this.engineSelectControl1.Location = new System.Drawing.Point(3, 3);
            this.engineSelectControl1.Name = "engineSelectControl1";
            this.engineSelectControl1.SelectedEngineData = null;
            this.engineSelectControl1.Size = new System.Drawing.Size(262, 99);
            this.engineSelectControl1.TabIndex = 0;
            this.engineSelectControl1.Title = "エンジン１";
            // 
            // engineSelectControl2
            // 
            this.engineSelectControl2.BWType = Ragnarok.Shogi.BWType.None;
            this.engineSelectControl2.DisablePonderOption = true;
            this.engineSelectControl2.EngineName = null;
            this.engineSelectControl2.Location = new System.Drawing.Point(271, 3);
            this.engineSelectControl2.Name = "engineSelectControl2";
            this.engineSelectControl2.SelectedEngineData = null;
            this.engineSelectControl2.Size = new System.Drawing.Size(262, 99);
            this.engineSelectControl2.TabIndex = 1;
            this.engineSelectControl2.Title = "エンジン２";
            // 
            // engineSelectControl3
            // 
            this.engineSelectControl3.BWType = Ragnarok.Shogi.BWType.None;
            this.engineSelectControl3.DisablePonderOption = true;
            this.engineSelectControl3.EngineName = null;
            this.engineSelectControl3.Location = new System.Drawing.Point(3, 108);
            this.engineSelectControl3.Name = "engineSelectControl3";
            this.engineSelectControl3.SelectedEngineData = null;
            this.engineSelectControl3.Size = new System.Drawing.Size(262, 93);
            this.engineSelectControl3.TabIndex = 2;
            this.engineSelectControl3.Title = "エンジン３";
            // 
            // engineSelectControl4
            // 
            this.engineSelectControl4.BWType = Ragnarok.Shogi.BWType.None;
            this.engineSelectControl4.DisablePonderOption = true;
            this.engineSelectControl4.EngineName = null;
            this.engineSelectControl4.Location = new System.Drawing.Point(271, 108);
            this.engineSelectControl4.Name = "engineSelectControl4";
            this.engineSelectControl4.SelectedEngineData = null;
            this.engineSelectControl4.Size = new System.Drawing.Size(262, 93);
            this.engineSelectControl4.TabIndex = 3;
            this.engineSelectControl4.Title = "エンジン４";
            // 
            // AnalyzeDialog2
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(556, 263);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalyzeDialog2";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.Text = "検討";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Controls.EngineSelectControl engineSelectControl4;
        private Controls.EngineSelectControl engineSelectControl3;
        private Controls.EngineSelectControl engineSelectControl1;
        private Controls.EngineSelectControl engineSelectControl2;
    }
}
