namespace WhaleWatcher.View.Dialog
{
    partial class CsaWaitDialog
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
            this.textLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // textLabel
            this.textLabel.Location = new System.Drawing.Point(12, 12);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(236, 30);
            this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // cancelButton
            this.cancelButton.Location = new System.Drawing.Point(90, 50);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 22);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            // CsaWaitDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(260, 84);
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CsaWaitDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "サーバー通信対局";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label textLabel;
        private System.Windows.Forms.Button cancelButton;
    }
}
