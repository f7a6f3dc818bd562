using System.Drawing;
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

            var urlTextBox = new TextBox { Width = 440 };
            var intervalUpDown = new NumericUpDown { Minimum = 1, Maximum = 3600, Width = 70, TextAlign = HorizontalAlignment.Right };
            var autoEndCheckBox = new CheckBox { Text = "対局が終わったら観戦を終了する", AutoSize = true };
            var panel = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Location = new Point(9, 226) };
            panel.Controls.Add(NewLabel("棋譜URL"), 0, 0);
            panel.Controls.Add(urlTextBox, 1, 0);
            panel.Controls.Add(NewLabel("取得間隔(秒)"), 0, 1);
            panel.Controls.Add(intervalUpDown, 1, 1);
            panel.Controls.Add(autoEndCheckBox, 1, 2);

            // The form grows by the panel's height; the OK/Cancel buttons are anchored to the bottom.
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + panel.PreferredSize.Height);
            Controls.Add(panel);

            var bindings = new BindingsCollection(this);
            bindings.Add(urlTextBox, "Text", model, "KifuUrl");
            bindings.Add(intervalUpDown, "Value", model, "WatchInterval");
            bindings.Add(autoEndCheckBox, "Checked", model, "IsModeAutoEnd");
        }

        private static Label NewLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
        }
    }
}
