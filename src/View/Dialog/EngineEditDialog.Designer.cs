using System.Drawing;
using System.Windows.Forms;

namespace WhaleWatcher.View.Dialog
{
    partial class EngineEditDialog
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox nameTextBox;
        private TextBox authorTextBox;
        private RadioButton exeRadioButton;
        private TextBox exePathTextBox;
        private Button browseButton;
        private TextBox workingDirTextBox;
        private TextBox argumentsTextBox;
        private RadioButton sshRadioButton;
        private TextBox sshHostTextBox;
        private NumericUpDown sshPortUpDown;
        private TextBox sshUserTextBox;
        private TextBox sshKeyFileTextBox;
        private TextBox sshPassphraseTextBox;
        private TextBox sshCommandTextBox;
        private Button connectButton;
        private DataGridView optionGrid;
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

        /// <summary>
        /// 見出しのラベルと入力欄を一行として置きます。
        /// </summary>
        private void AddRow(string text, Control field, int y, int fieldWidth = 300)
        {
            this.Controls.Add(new Label { AutoSize = true, Location = new Point(20, y + 3), Text = text });
            field.Location = new Point(110, y);
            field.Width = fieldWidth;
            this.Controls.Add(field);
        }

        private void InitializeComponent()
        {
            this.nameTextBox = new TextBox();
            this.authorTextBox = new TextBox();
            this.exeRadioButton = new RadioButton { AutoSize = true, Location = new Point(10, 70), Text = "実行ファイル" };
            this.exePathTextBox = new TextBox();
            this.browseButton = new Button { Location = new Point(416, 95), Size = new Size(80, 23), Text = "参照" };
            this.workingDirTextBox = new TextBox();
            this.argumentsTextBox = new TextBox();
            this.sshRadioButton = new RadioButton { AutoSize = true, Location = new Point(10, 184), Text = "SSH" };
            this.sshHostTextBox = new TextBox();
            this.sshPortUpDown = new NumericUpDown { Maximum = 65535 };
            this.sshUserTextBox = new TextBox();
            this.sshKeyFileTextBox = new TextBox();
            this.sshPassphraseTextBox = new TextBox { UseSystemPasswordChar = true };
            this.sshCommandTextBox = new TextBox();
            this.connectButton = new Button { Location = new Point(10, 384), Size = new Size(300, 26), Text = "エンジンに接続してオプションを取得" };
            this.optionGrid = new DataGridView
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Location = new Point(10, 418),
                RowHeadersVisible = false,
                Size = new Size(500, 200),
            };
            this.optionGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "名前", ReadOnly = true });
            this.optionGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "型", ReadOnly = true, FillWeight = 40 });
            this.optionGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "値" });
            this.okButton = new Button { Location = new Point(344, 628), Size = new Size(80, 24), Text = "OK" };
            this.cancelButton = new Button { DialogResult = DialogResult.Cancel, Location = new Point(430, 628), Size = new Size(80, 24), Text = "キャンセル" };
            this.SuspendLayout();

            AddRow("名前", this.nameTextBox, 10);
            AddRow("作者", this.authorTextBox, 38);
            AddRow("パス", this.exePathTextBox, 96);
            AddRow("作業フォルダ", this.workingDirTextBox, 124);
            AddRow("引数", this.argumentsTextBox, 152);
            AddRow("ホスト", this.sshHostTextBox, 210);
            AddRow("ポート", this.sshPortUpDown, 238, 80);
            AddRow("ユーザー", this.sshUserTextBox, 266);
            AddRow("鍵ファイル", this.sshKeyFileTextBox, 294);
            AddRow("パスフレーズ", this.sshPassphraseTextBox, 322);
            AddRow("コマンド", this.sshCommandTextBox, 350);

            // EngineEditDialog
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(520, 662);
            this.Controls.AddRange(new Control[] { this.exeRadioButton, this.browseButton, this.sshRadioButton, this.connectButton, this.optionGrid, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EngineEditDialog";
            this.ShowInTaskbar = false;
            this.Text = "エンジンの編集";
            this.ResumeLayout(false);
        }
    }
}
