namespace WhaleWatcher.View.Dialog
{
    partial class CsaGameDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.serverTextBox = new System.Windows.Forms.TextBox();
            this.portTextBox = new System.Windows.Forms.TextBox();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.engineSelectControl = new WhaleWatcher.View.Controls.EngineSelectControl();
            this.successiveCheckBox = new System.Windows.Forms.CheckBox();
            this.showGameOverMessageCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // labels and text boxes
            var labels = new[] { "サーバー", "ポート", "ログイン名", "パスワード" };
            var textBoxes = new[] { this.serverTextBox, this.portTextBox, this.loginTextBox, this.passwordTextBox };
            for (var i = 0; i < labels.Length; ++i)
            {
                this.Controls.Add(new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(12, 15 + 27 * i), Text = labels[i] });
                textBoxes[i].Location = new System.Drawing.Point(90, 12 + 27 * i);
                textBoxes[i].Size = new System.Drawing.Size(210, 19);
                textBoxes[i].TabIndex = i;
                this.Controls.Add(textBoxes[i]);
            }
            this.passwordTextBox.UseSystemPasswordChar = true;
            // engineSelectControl
            this.engineSelectControl.Location = new System.Drawing.Point(12, 120);
            this.engineSelectControl.Name = "engineSelectControl";
            this.engineSelectControl.Size = new System.Drawing.Size(288, 60);
            this.engineSelectControl.TabIndex = 4;
            this.engineSelectControl.Title = "思考エンジン";
            // successiveCheckBox
            this.successiveCheckBox.AutoSize = true;
            this.successiveCheckBox.Location = new System.Drawing.Point(12, 190);
            this.successiveCheckBox.Name = "successiveCheckBox";
            this.successiveCheckBox.TabIndex = 5;
            this.successiveCheckBox.Text = "連続対局する";
            this.successiveCheckBox.UseVisualStyleBackColor = true;
            // showGameOverMessageCheckBox
            this.showGameOverMessageCheckBox.AutoSize = true;
            this.showGameOverMessageCheckBox.Location = new System.Drawing.Point(12, 212);
            this.showGameOverMessageCheckBox.Name = "showGameOverMessageCheckBox";
            this.showGameOverMessageCheckBox.TabIndex = 6;
            this.showGameOverMessageCheckBox.Text = "対局結果をダイアログで表示する";
            this.showGameOverMessageCheckBox.UseVisualStyleBackColor = true;
            // okButton
            this.okButton.Location = new System.Drawing.Point(134, 242);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 22);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // cancelButton
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(220, 242);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 22);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            // CsaGameDialog
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(312, 276);
            this.Controls.Add(this.engineSelectControl);
            this.Controls.Add(this.successiveCheckBox);
            this.Controls.Add(this.showGameOverMessageCheckBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CsaGameDialog";
            this.ShowIcon = false;
            this.Text = "サーバー通信対局";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox serverTextBox;
        private System.Windows.Forms.TextBox portTextBox;
        private System.Windows.Forms.TextBox loginTextBox;
        private System.Windows.Forms.TextBox passwordTextBox;
        private WhaleWatcher.View.Controls.EngineSelectControl engineSelectControl;
        private System.Windows.Forms.CheckBox successiveCheckBox;
        private System.Windows.Forms.CheckBox showGameOverMessageCheckBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
