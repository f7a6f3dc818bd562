using System.Drawing;
using System.Windows.Forms;

namespace WhaleWatcher.View.Dialog
{
    partial class EngineListDialog
    {
        private System.ComponentModel.IContainer components = null;
        private ListBox engineListBox;
        private Button addButton;
        private Button editButton;
        private Button removeButton;
        private Button okButton;
        private Button cancelButton;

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
            this.engineListBox = new ListBox { IntegralHeight = false, Location = new Point(10, 10), Size = new Size(260, 220) };
            this.addButton = new Button { Location = new Point(280, 10), Size = new Size(80, 24), Text = "追加" };
            this.editButton = new Button { Location = new Point(280, 40), Size = new Size(80, 24), Text = "編集" };
            this.removeButton = new Button { Location = new Point(280, 70), Size = new Size(80, 24), Text = "削除" };
            this.okButton = new Button { DialogResult = DialogResult.OK, Location = new Point(194, 240), Size = new Size(80, 24), Text = "OK" };
            this.cancelButton = new Button { DialogResult = DialogResult.Cancel, Location = new Point(280, 240), Size = new Size(80, 24), Text = "キャンセル" };
            this.SuspendLayout();
            // EngineListDialog
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(370, 274);
            this.Controls.AddRange(new Control[] { this.engineListBox, this.addButton, this.editButton, this.removeButton, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EngineListDialog";
            this.ShowInTaskbar = false;
            this.Text = "エンジン設定";
            this.ResumeLayout(false);
        }
    }
}
