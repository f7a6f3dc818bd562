using System;
using System.Drawing;
using System.Windows.Forms;

using Ragnarok;

using WhaleWatcher.Usi;

namespace WhaleLibrary.View.Controls
{
    /// <summary>
    /// 持ち時間（分）と秒読み（秒）を編集するコントロールです。
    /// </summary>
    public class GameTimeControl : UserControl
    {
        private readonly NumericUpDown minutesUpDown = new NumericUpDown { Maximum = 999 };
        private readonly NumericUpDown secondsUpDown = new NumericUpDown { Maximum = 3600 };
        private UsiTimeData value;
        private bool updating;

        public GameTimeControl()
        {
            AddRow("持ち時間", this.minutesUpDown, "分", 6);
            AddRow("秒読み", this.secondsUpDown, "秒", 30);
        }

        private void AddRow(string text, NumericUpDown upDown, string unit, int y)
        {
            Controls.Add(new Label { Text = text, AutoSize = true, Location = new Point(12, y + 3) });
            upDown.SetBounds(80, y, 70, 19);
            upDown.ValueChanged += OnUpDownChanged;
            // Mono's NumericUpDown takes typed text into Value only now and then; leaving the
            // box (e.g. for OK) takes the number it shows into Value, which raises ValueChanged.
            upDown.Leave += (sender, e) => upDown.Value = Shown(upDown);
            Controls.Add(upDown);
            Controls.Add(new Label { Text = unit, AutoSize = true, Location = new Point(156, y + 3) });
        }

        /// <summary>
        /// ユーザーが値を編集すると呼ばれます。
        /// </summary>
        public event EventHandler ValueChanged;

        public UsiTimeData Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.updating = true;
                try
                {
                    this.minutesUpDown.Value = value == null ? 0 : Math.Min(this.minutesUpDown.Maximum, (int)value.TotalTime.TotalMinutes);
                    this.secondsUpDown.Value = value == null ? 0 : Math.Min(this.secondsUpDown.Maximum, (int)value.Byoyomi.TotalSeconds);
                }
                finally
                {
                    this.updating = false;
                }
            }
        }

        private void OnUpDownChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }

            // A new object, so that the bound setting sees a change.
            var data = this.value != null ? this.value.Clone() : new UsiTimeData();
            data.TotalTime = TimeSpan.FromMinutes((double)this.minutesUpDown.Value);
            data.Byoyomi = TimeSpan.FromSeconds((double)this.secondsUpDown.Value);
            this.value = data;
            ValueChanged.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The number the box shows, within its range; its Value when the text is no number.
        /// </summary>
        private static decimal Shown(NumericUpDown upDown)
        {
            decimal typed;
            return decimal.TryParse(upDown.Text, out typed) ? Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, typed)) : upDown.Value;
        }
    }
}
