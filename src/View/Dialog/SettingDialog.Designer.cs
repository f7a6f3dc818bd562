using System.Drawing;
using System.Windows.Forms;

namespace WhaleWatcher.View.Dialog
{
    partial class SettingDialog
    {
        private System.ComponentModel.IContainer components = null;
        private ComboBox pieceImageComboBox;
        private ComboBox boardImageComboBox;
        private ComboBox pieceBoxImageComboBox;
        private NumericUpDown boardOpacityUpDown;
        private ComboBox renderingQualityComboBox;
        private NumericUpDown autoPlayIntervalUpDown;
        private NumericUpDown moveIntervalUpDown;
        private NumericUpDown beginningIntervalUpDown;
        private NumericUpDown endingIntervalUpDown;
        private NumericUpDown minimumMoveCountUpDown;
        private NumericUpDown maximumMoveCountUpDown;
        private CheckBox autoShowGameInfoCheckBox;
        private CheckBox autoShowKifuInfoCheckBox;
        private CheckBox autoShowScoreGraphCheckBox;
        private CheckBox useEffectCheckBox;
        private FlowLayoutPanel effectFlagPanel;
        private FlowLayoutPanel soundFlagPanel;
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

        private static ComboBox NewComboBox()
        {
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        }

        private static NumericUpDown NewUpDown(int decimalPlaces, decimal increment, decimal maximum)
        {
            return new NumericUpDown { DecimalPlaces = decimalPlaces, Increment = increment, Maximum = maximum };
        }

        private static GroupBox NewGroupBox(string text, int x, int y, int height)
        {
            return new GroupBox { Text = text, Location = new Point(x, y), Size = new Size(250, height) };
        }

        /// <summary>
        /// 見出しのラベルと入力欄を一行として置きます。
        /// </summary>
        private static void AddRow(Control parent, string text, Control field, int y, int fieldX, int fieldWidth)
        {
            parent.Controls.Add(new Label { AutoSize = true, Location = new Point(10, y + 3), Text = text });
            field.Location = new Point(fieldX, y);
            field.Width = fieldWidth;
            parent.Controls.Add(field);
        }

        private void InitializeComponent()
        {
            this.pieceImageComboBox = NewComboBox();
            this.boardImageComboBox = NewComboBox();
            this.pieceBoxImageComboBox = NewComboBox();
            this.boardOpacityUpDown = NewUpDown(2, 0.05m, 1m);
            this.renderingQualityComboBox = NewComboBox();
            this.autoPlayIntervalUpDown = NewUpDown(1, 0.5m, 3600m);
            this.moveIntervalUpDown = NewUpDown(1, 0.1m, 60m);
            this.beginningIntervalUpDown = NewUpDown(1, 0.1m, 60m);
            this.endingIntervalUpDown = NewUpDown(1, 0.1m, 60m);
            this.minimumMoveCountUpDown = NewUpDown(0, 1m, 999m);
            this.maximumMoveCountUpDown = NewUpDown(0, 1m, 999m);
            this.autoShowGameInfoCheckBox = new CheckBox { AutoSize = true, Location = new Point(12, 22), Text = "情報ウィンドウ" };
            this.autoShowKifuInfoCheckBox = new CheckBox { AutoSize = true, Location = new Point(12, 46), Text = "棋譜ウィンドウ" };
            this.autoShowScoreGraphCheckBox = new CheckBox { AutoSize = true, Location = new Point(12, 70), Text = "評価値グラフ" };
            this.useEffectCheckBox = new CheckBox { AutoSize = true, Dock = DockStyle.Top, Text = "エフェクトを使う" };
            this.effectFlagPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            this.soundFlagPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            this.okButton = new Button { DialogResult = DialogResult.OK, Location = new Point(354, 412), Size = new Size(80, 24), Text = "OK" };
            this.cancelButton = new Button { DialogResult = DialogResult.Cancel, Location = new Point(440, 412), Size = new Size(80, 24), Text = "キャンセル" };
            var viewGroupBox = NewGroupBox("表示", 10, 10, 170);
            var windowGroupBox = NewGroupBox("自動で開くウィンドウ", 10, 190, 100);
            var soundGroupBox = NewGroupBox("音", 10, 300, 102);
            var autoPlayGroupBox = NewGroupBox("自動再生", 270, 10, 200);
            var effectGroupBox = NewGroupBox("エフェクト", 270, 220, 182);
            this.SuspendLayout();

            AddRow(viewGroupBox, "駒の画像", this.pieceImageComboBox, 24, 110, 130);
            AddRow(viewGroupBox, "盤の画像", this.boardImageComboBox, 52, 110, 130);
            AddRow(viewGroupBox, "駒台の画像", this.pieceBoxImageComboBox, 80, 110, 130);
            AddRow(viewGroupBox, "盤の不透明度", this.boardOpacityUpDown, 108, 110, 70);
            AddRow(viewGroupBox, "描画品質", this.renderingQualityComboBox, 136, 110, 130);
            windowGroupBox.Controls.AddRange(new Control[] { this.autoShowGameInfoCheckBox, this.autoShowKifuInfoCheckBox, this.autoShowScoreGraphCheckBox });
            soundGroupBox.Controls.Add(this.soundFlagPanel);
            AddRow(autoPlayGroupBox, "再生の間隔(秒)", this.autoPlayIntervalUpDown, 24, 160, 75);
            AddRow(autoPlayGroupBox, "手の間隔(秒)", this.moveIntervalUpDown, 52, 160, 75);
            AddRow(autoPlayGroupBox, "開始前の待ち(秒)", this.beginningIntervalUpDown, 80, 160, 75);
            AddRow(autoPlayGroupBox, "終了後の待ち(秒)", this.endingIntervalUpDown, 108, 160, 75);
            AddRow(autoPlayGroupBox, "最小手数", this.minimumMoveCountUpDown, 136, 160, 75);
            AddRow(autoPlayGroupBox, "最大手数", this.maximumMoveCountUpDown, 164, 160, 75);
            effectGroupBox.Controls.Add(this.effectFlagPanel);
            effectGroupBox.Controls.Add(this.useEffectCheckBox);

            // SettingDialog
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(530, 446);
            this.Controls.AddRange(new Control[] { viewGroupBox, windowGroupBox, soundGroupBox, autoPlayGroupBox, effectGroupBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingDialog";
            this.ShowInTaskbar = false;
            this.Text = "設定";
            this.ResumeLayout(false);
        }
    }
}
