using System.Windows.Forms;

namespace WhaleWatcher.View
{
    partial class DebugForm
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBox;
        private Button clearButton;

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
            this.textBox = new TextBox();
            this.clearButton = new Button();
            this.SuspendLayout();
            // textBox
            this.textBox.Dock = DockStyle.Fill;
            this.textBox.MaxLength = 0;
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.ScrollBars = ScrollBars.Both;
            this.textBox.WordWrap = false;
            // clearButton
            this.clearButton.Dock = DockStyle.Bottom;
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(480, 26);
            this.clearButton.Text = "クリア";
            // DebugForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 360);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.clearButton);
            this.Name = "DebugForm";
            this.ShowInTaskbar = false;
            this.Text = "デバッグ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
