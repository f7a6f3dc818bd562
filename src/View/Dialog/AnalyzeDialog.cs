/*
 * Extends AnalyzeDialog2 for analysis and for watching. The analysis constructor adds nothing. The
 * watch constructor builds a panel with the URL, interval and auto-end controls, places it under
 * the engine table, grows the client area and moves OK and Cancel below the panel. It then binds
 * those controls to the watch model.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;

using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// 検討と観戦のダイアログです。観戦では棋譜URL、取得間隔、自動終了の欄が加わります。
    /// </summary>
    public class AnalyzeDialog : AnalyzeDialog2
    {
        public AnalyzeDialog(AnalyzeDialogViewModel model)
            : base(model)
        {
        }

        public AnalyzeDialog(WatchDialogViewModel model)
            : base(model)
        {
            Text = "観戦";

            var urlTextBox = new TextBox { Location = new Point(90, 0), Width = 440 };
            // The interval is limited to between 1 and 3600 seconds.
            var intervalUpDown = new NumericUpDown { Location = new Point(90, 26), Width = 70, Minimum = 1, Maximum = 3600 };
            var autoEndCheckBox = new CheckBox { Location = new Point(90, 52), AutoSize = true, Text = "対局が終わったら観戦を終了する" };
            var panel = new Panel { Size = new Size(540, 76) };
            panel.Controls.AddRange(new Control[]
            {
                NewLabel("棋譜URL", 3), urlTextBox, NewLabel("取得間隔(秒)", 29), intervalUpDown, autoEndCheckBox,
            });

            // Below the (already scaled) engine table, with the OK/Cancel buttons moved under it.
            var table = Controls.OfType<TableLayoutPanel>().First();
            panel.Location = new Point(table.Left, table.Bottom + 6);
            Controls.Add(panel);
            // The casts expect the base to have set AcceptButton and CancelButton to Button
            // controls.
            var ok = (Button)AcceptButton;
            var cancel = (Button)CancelButton;
            // Example: if the panel ends at 200, OK is 23 high and the bottom padding is 0, the
            // height becomes 200 + 12 + 23 = 235, leaving 6 pixels above and below the buttons.
            ClientSize = new Size(ClientSize.Width, panel.Bottom + 12 + ok.Height + Padding.Bottom);
            ok.Top = cancel.Top = panel.Bottom + 6;

            var bindings = new BindingsCollection(this);
            bindings.Add(urlTextBox, "Text", model, "KifuUrl");
            bindings.Add(intervalUpDown, "Value", model, "WatchInterval");
            bindings.Add(autoEndCheckBox, "Checked", model, "IsModeAutoEnd");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Mono reports a close by the OK button as UserClosing too, which the base treats as
            // Cancel (it would disconnect the chosen engines).
            base.OnFormClosed(DialogResult == DialogResult.OK ? new FormClosedEventArgs(CloseReason.None) : e);
        }

        private static Label NewLabel(string text, int y)
        {
            return new Label { Text = text, AutoSize = true, Location = new Point(0, y) };
        }
    }
}
