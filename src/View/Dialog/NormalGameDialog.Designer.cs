namespace WhaleWatcher.View.Dialog {

	partial class NormalGameDialog {

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent() {
			this.buttonsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.currPosiRadioButton = new System.Windows.Forms.RadioButton();
			this.posiRadioButton = new System.Windows.Forms.RadioButton();
			this.posiComboBox = new System.Windows.Forms.ComboBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.computerTimeoutAsLoseCheckBox = new System.Windows.Forms.CheckBox();
			this.playerTimeoutAsLoseCheckBox = new System.Windows.Forms.CheckBox();
			this.includeReportAsCommentCheckBox = new System.Windows.Forms.CheckBox();
			this.includeThinkAsCommentCheckBox = new System.Windows.Forms.CheckBox();
			this.whiteGameTimeGroupBox = new Ragnarok.Forms.Controls.CheckGroupBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.blackEngineControl = new WhaleLibrary.View.Controls.EngineSelectControl();
			this.whiteEngineControl = new WhaleLibrary.View.Controls.EngineSelectControl();
			this.whiteGameTimeControl = new WhaleLibrary.View.Controls.GameTimeControl();
			this.blackGameTimeControl = new WhaleLibrary.View.Controls.GameTimeControl();
			this.showGameOvermessageCheckBox = new System.Windows.Forms.CheckBox();
			this.buttonsPanel.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.whiteGameTimeGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonsPanel.BackColor = System.Drawing.SystemColors.Control;
			this.tableLayoutPanel1.SetColumnSpan(this.buttonsPanel, 2);
			this.buttonsPanel.Controls.Add(this.okButton);
			this.buttonsPanel.Controls.Add(this.cancelButton);
			this.buttonsPanel.Location = new System.Drawing.Point(3, 315);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Size = new System.Drawing.Size(533, 41);
			this.buttonsPanel.TabIndex = 10;
			// okButton
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(352, 9);
			this.okButton.MinimumSize = new System.Drawing.Size(80, 0);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 22);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// cancelButton
			this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(447, 9);
			this.cancelButton.MinimumSize = new System.Drawing.Size(80, 0);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 22);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "キャンセル";
			this.cancelButton.UseVisualStyleBackColor = true;
			// groupBox2
			this.groupBox2.Controls.Add(this.blackGameTimeControl);
			this.groupBox2.Location = new System.Drawing.Point(3, 109);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(263, 83);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "対局時間";
			// groupBox3
			this.groupBox3.Controls.Add(this.currPosiRadioButton);
			this.groupBox3.Controls.Add(this.posiRadioButton);
			this.groupBox3.Controls.Add(this.posiComboBox);
			this.groupBox3.Location = new System.Drawing.Point(3, 198);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(263, 68);
			this.groupBox3.TabIndex = 6;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "局面";
			// currPosiRadioButton
			this.currPosiRadioButton.AutoSize = true;
			this.currPosiRadioButton.Location = new System.Drawing.Point(10, 40);
			this.currPosiRadioButton.Name = "currPosiRadioButton";
			this.currPosiRadioButton.Size = new System.Drawing.Size(71, 16);
			this.currPosiRadioButton.TabIndex = 1;
			this.currPosiRadioButton.TabStop = true;
			this.currPosiRadioButton.Text = "現在局面";
			this.currPosiRadioButton.UseVisualStyleBackColor = true;
			// posiRadioButton
			this.posiRadioButton.AutoSize = true;
			this.posiRadioButton.Location = new System.Drawing.Point(10, 18);
			this.posiRadioButton.Name = "posiRadioButton";
			this.posiRadioButton.Size = new System.Drawing.Size(71, 16);
			this.posiRadioButton.TabIndex = 0;
			this.posiRadioButton.TabStop = true;
			this.posiRadioButton.Text = "指定局面";
			this.posiRadioButton.UseVisualStyleBackColor = true;
			// posiComboBox
			this.posiComboBox.DisplayMember = "Label";
			this.posiComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.posiComboBox.FormattingEnabled = true;
			this.posiComboBox.Location = new System.Drawing.Point(87, 15);
			this.posiComboBox.Name = "posiComboBox";
			this.posiComboBox.Size = new System.Drawing.Size(131, 20);
			this.posiComboBox.TabIndex = 2;
			// groupBox4
			this.groupBox4.Controls.Add(this.showGameOvermessageCheckBox);
			this.groupBox4.Controls.Add(this.computerTimeoutAsLoseCheckBox);
			this.groupBox4.Controls.Add(this.playerTimeoutAsLoseCheckBox);
			this.groupBox4.Controls.Add(this.includeReportAsCommentCheckBox);
			this.groupBox4.Location = new System.Drawing.Point(272, 198);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.groupBox4.Size = new System.Drawing.Size(264, 111);
			this.groupBox4.TabIndex = 7;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "設定";
			// computerTimeoutAsLoseCheckBox
			this.computerTimeoutAsLoseCheckBox.AutoSize = true;
			this.computerTimeoutAsLoseCheckBox.Location = new System.Drawing.Point(18, 62);
			this.computerTimeoutAsLoseCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.computerTimeoutAsLoseCheckBox.Name = "computerTimeoutAsLoseCheckBox";
			this.computerTimeoutAsLoseCheckBox.Size = new System.Drawing.Size(165, 16);
			this.computerTimeoutAsLoseCheckBox.TabIndex = 2;
			this.computerTimeoutAsLoseCheckBox.Text = "ソフトの時間切れを負けにする";
			this.computerTimeoutAsLoseCheckBox.UseVisualStyleBackColor = true;
			// playerTimeoutAsLoseCheckBox
			this.playerTimeoutAsLoseCheckBox.AutoSize = true;
			this.playerTimeoutAsLoseCheckBox.Location = new System.Drawing.Point(18, 40);
			this.playerTimeoutAsLoseCheckBox.Name = "playerTimeoutAsLoseCheckBox";
			this.playerTimeoutAsLoseCheckBox.Size = new System.Drawing.Size(164, 16);
			this.playerTimeoutAsLoseCheckBox.TabIndex = 1;
			this.playerTimeoutAsLoseCheckBox.Text = "人間の時間切れを負けにする";
			this.playerTimeoutAsLoseCheckBox.UseVisualStyleBackColor = true;
			// includeReportAsCommentCheckBox
			this.includeReportAsCommentCheckBox.AutoSize = true;
			this.includeReportAsCommentCheckBox.Location = new System.Drawing.Point(18, 19);
			this.includeReportAsCommentCheckBox.Name = "includeReportAsCommentCheckBox";
			this.includeReportAsCommentCheckBox.Size = new System.Drawing.Size(165, 16);
			this.includeReportAsCommentCheckBox.TabIndex = 0;
			this.includeReportAsCommentCheckBox.Text = "読み筋を棋譜コメントに含める";
			this.includeReportAsCommentCheckBox.UseVisualStyleBackColor = true;
			// includeThinkAsCommentCheckBox
			this.includeThinkAsCommentCheckBox.AutoSize = true;
			this.includeThinkAsCommentCheckBox.Location = new System.Drawing.Point(18, 19);
			this.includeThinkAsCommentCheckBox.Name = "includeThinkAsCommentCheckBox";
			this.includeThinkAsCommentCheckBox.Size = new System.Drawing.Size(165, 16);
			this.includeThinkAsCommentCheckBox.TabIndex = 0;
			this.includeThinkAsCommentCheckBox.Text = "読み筋を棋譜コメントに含める";
			this.includeThinkAsCommentCheckBox.UseVisualStyleBackColor = true;
			// whiteGameTimeGroupBox
			this.whiteGameTimeGroupBox.Controls.Add(this.whiteGameTimeControl);
			this.whiteGameTimeGroupBox.Location = new System.Drawing.Point(272, 109);
			this.whiteGameTimeGroupBox.Name = "whiteGameTimeGroupBox";
			this.whiteGameTimeGroupBox.Size = new System.Drawing.Size(263, 83);
			this.whiteGameTimeGroupBox.TabIndex = 5;
			this.whiteGameTimeGroupBox.TabStop = false;
			this.whiteGameTimeGroupBox.Text = "相手の時間を設定";
			// checkBox1
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(18, 62);
			this.checkBox1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(164, 16);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "人間の時間切れを負けにする";
			this.checkBox1.UseVisualStyleBackColor = true;
			// tableLayoutPanel1
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.blackEngineControl, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.buttonsPanel, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.groupBox4, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.whiteEngineControl, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.groupBox3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.whiteGameTimeGroupBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(539, 363);
			this.tableLayoutPanel1.TabIndex = 11;
			// blackEngineControl
			this.blackEngineControl.AutoSize = true;
			this.blackEngineControl.BWType = Ragnarok.Shogi.BWType.Black;
			this.blackEngineControl.DisablePonderOption = false;
			this.blackEngineControl.EngineName = null;
			this.blackEngineControl.Location = new System.Drawing.Point(3, 3);
			this.blackEngineControl.Name = "blackEngineControl";
			this.blackEngineControl.SelectedEngineData = null;
			this.blackEngineControl.Size = new System.Drawing.Size(263, 100);
			this.blackEngineControl.TabIndex = 1;
			this.blackEngineControl.Title = "先手／下手";
			// whiteEngineControl
			this.whiteEngineControl.AutoSize = true;
			this.whiteEngineControl.BWType = Ragnarok.Shogi.BWType.White;
			this.whiteEngineControl.DisablePonderOption = false;
			this.whiteEngineControl.EngineName = null;
			this.whiteEngineControl.Location = new System.Drawing.Point(272, 3);
			this.whiteEngineControl.Name = "whiteEngineControl";
			this.whiteEngineControl.SelectedEngineData = null;
			this.whiteEngineControl.Size = new System.Drawing.Size(264, 100);
			this.whiteEngineControl.TabIndex = 2;
			this.whiteEngineControl.Title = "後手／上手";
			// whiteGameTimeControl
			this.whiteGameTimeControl.AutoSize = true;
			this.whiteGameTimeControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.whiteGameTimeControl.Location = new System.Drawing.Point(3, 14);
			this.whiteGameTimeControl.Margin = new System.Windows.Forms.Padding(0);
			this.whiteGameTimeControl.Name = "whiteGameTimeControl";
			this.whiteGameTimeControl.Size = new System.Drawing.Size(241, 54);
			this.whiteGameTimeControl.TabIndex = 1;
			// blackGameTimeControl
			this.blackGameTimeControl.AutoSize = true;
			this.blackGameTimeControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.blackGameTimeControl.Location = new System.Drawing.Point(3, 14);
			this.blackGameTimeControl.Margin = new System.Windows.Forms.Padding(0);
			this.blackGameTimeControl.Name = "blackGameTimeControl";
			this.blackGameTimeControl.Size = new System.Drawing.Size(241, 54);
			this.blackGameTimeControl.TabIndex = 0;
			// showGameOvermessageCheckBox
			this.showGameOvermessageCheckBox.AutoSize = true;
			this.showGameOvermessageCheckBox.Location = new System.Drawing.Point(18, 84);
			this.showGameOvermessageCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.showGameOvermessageCheckBox.Name = "showGameOvermessageCheckBox";
			this.showGameOvermessageCheckBox.Size = new System.Drawing.Size(179, 16);
			this.showGameOvermessageCheckBox.TabIndex = 3;
			this.showGameOvermessageCheckBox.Text = "対局結果をダイアログで表示する";
			this.showGameOvermessageCheckBox.UseVisualStyleBackColor = true;
			// NormalGameDialog
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(560, 376);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NormalGameDialog";
			this.ShowIcon = false;
			this.Text = "対局";
			this.buttonsPanel.ResumeLayout(false);
			this.buttonsPanel.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.whiteGameTimeGroupBox.ResumeLayout(false);
			this.whiteGameTimeGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel buttonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton posiRadioButton;
		private System.Windows.Forms.ComboBox posiComboBox;
		private System.Windows.Forms.RadioButton currPosiRadioButton;
		private Ragnarok.Forms.Controls.CheckGroupBox whiteGameTimeGroupBox;
		private WhaleLibrary.View.Controls.GameTimeControl blackGameTimeControl;
		private WhaleLibrary.View.Controls.GameTimeControl whiteGameTimeControl;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox playerTimeoutAsLoseCheckBox;
		private System.Windows.Forms.CheckBox includeReportAsCommentCheckBox;
		private System.Windows.Forms.CheckBox includeThinkAsCommentCheckBox;
		private WhaleLibrary.View.Controls.EngineSelectControl blackEngineControl;
		private WhaleLibrary.View.Controls.EngineSelectControl whiteEngineControl;
		private System.Windows.Forms.CheckBox computerTimeoutAsLoseCheckBox;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.CheckBox showGameOvermessageCheckBox;
	}
}
