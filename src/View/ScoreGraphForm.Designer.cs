using System.Windows.Forms;

namespace WhaleWatcher.View
{
    partial class ScoreGraphForm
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
            this.SuspendLayout();
            // ScoreGraphForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 280);
            this.Name = "ScoreGraphForm";
            this.ShowInTaskbar = false;
            this.Text = "評価値グラフ";
            this.ResumeLayout(false);
        }
    }
}
