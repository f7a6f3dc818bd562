/*
 * Shows the model's debug lines in a read-only text box and keeps it current. The constructor
 * fills the box from a snapshot of the lines and subscribes to DebugTextChanged. Each change then
 * either clears the box or appends the added lines on the UI thread. Closing the form
 * unsubscribes, so the model no longer calls into a closed window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ragnarok.Forms;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View
{
    /// <summary>
    /// 通信の記録(デバッグ用の行)を表示するウィンドウです。
    /// </summary>
    public partial class DebugForm : Form
    {
        private readonly DebugFormViewModel model;

        public DebugForm(DebugFormViewModel model)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.model = model;
            // ToArray copies without enumerating, so a line added meanwhile by another thread does no harm.
            textBox.Text = ToText(model.Lines.ToArray());
            model.DebugTextChanged += model_DebugTextChanged;
            clearButton.Click += (_, __) => model.Clear();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            model.DebugTextChanged -= model_DebugTextChanged;
            base.OnFormClosed(e);
        }

        private static string ToText(string[] lines)
        {
            // Each line gets its own newline, so appended batches join without a missing break; an
            // empty array gives an empty string.
            return string.Concat(lines.Select(c => c + Environment.NewLine));
        }

        private void model_DebugTextChanged(object sender, DebugTextEventArgs e)
        {
            // The lines come from the communication threads.
            this.UIProcess(() =>
            {
                // A clear empties the box rather than appending, so text shown before the clear
                // does not remain.
                if (e.IsCleared)
                    textBox.Clear();
                else
                    textBox.AppendText(ToText(e.AddedLines.ToArray()));
            }, true);
        }
    }
}
