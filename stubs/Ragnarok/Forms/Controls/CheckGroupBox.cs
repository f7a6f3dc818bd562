// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A GroupBox with a check box as its caption; the other child controls are enabled only while checked.
    /// </summary>
    public class CheckGroupBox : GroupBox
    {
        private readonly CheckBox checkBox = new CheckBox
        {
            AutoSize = true,
            Location = new Point(6, 0),
            Checked = true,
        };

        public CheckGroupBox()
        {
            this.checkBox.CheckedChanged += (_, e) =>
            {
                UpdateChildren();
                CheckedChanged?.Invoke(this, e);
            };
            Controls.Add(this.checkBox);
        }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return this.checkBox.Checked; }
            set { this.checkBox.Checked = value; }
        }

        /// <summary>
        /// The caption is the check box's text.
        /// </summary>
        public override string Text
        {
            get { return this.checkBox.Text; }
            set { this.checkBox.Text = value; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UpdateChildren();
        }

        private void UpdateChildren()
        {
            foreach (Control control in Controls)
            {
                if (control != this.checkBox)
                {
                    control.Enabled = Checked;
                }
            }
        }
    }
}
