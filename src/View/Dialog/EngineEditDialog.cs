/*
 * Lets the user edit one engine's name, author, connection (local executable or SSH) and option
 * values. The constructor copies the given data into the controls. CreateConnectData and
 * GetOptions read the controls back in two places: when the connect button starts a short-lived
 * engine to fetch its name and options, and when OK builds the result. EngineData is set only when
 * OK passes the name check; otherwise it stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using WhaleWatcher.Usi;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// 思考エンジン一つの接続方法とオプションを編集します。
    /// </summary>
    /// <remarks>
    /// The given data is not changed: OK makes a new one (same Id when editing) in EngineData.
    /// </remarks>
    public partial class EngineEditDialog : Form
    {
        private readonly UsiEngineData original;

        /// <param name="data">編集するエンジン。新しく登録するならnull。</param>
        public EngineEditDialog(UsiEngineData data)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.original = data;
            // A new engine starts from an empty connection made by CreateNone, so every field
            // below can be filled the same way for both cases.
            var connect = (data != null ? data.ConnectData : UsiConnectData.CreateNone());
            nameTextBox.Text = data?.Name;
            authorTextBox.Text = data?.Author;
            // Exactly one radio ends up checked: any connection type other than Ssh, including
            // none, shows as the executable choice.
            sshRadioButton.Checked = (connect.ConnectType == UsiConnectType.Ssh);
            exeRadioButton.Checked = !sshRadioButton.Checked;
            exePathTextBox.Text = connect.ExeFilePath;
            workingDirTextBox.Text = connect.ExeWorkingDir;
            argumentsTextBox.Text = connect.ExeArguments;
            sshHostTextBox.Text = connect.SshHost;
            // The up-down's Maximum is 65535 and its Minimum defaults to 0, and NumericUpDown
            // rejects values outside that range, so the stored port is passed through
            // MathEx.Between with the same bounds.
            sshPortUpDown.Value = MathEx.Between(0, 65535, connect.SshPort);
            sshUserTextBox.Text = connect.SshUserName;
            sshKeyFileTextBox.Text = connect.SshKeyFile;
            sshPassphraseTextBox.Text = connect.SshPassPhrase;
            sshCommandTextBox.Text = connect.SshCommand;
            // A new engine gets an empty grid; an existing one is shown without its button
            // options.
            SetOptions(data != null ? data.OptionList : new List<UsiOptionMin>());

            browseButton.Click += browseButton_Click;
            connectButton.Click += connectButton_Click;
            okButton.Click += okButton_Click;
        }

        /// <summary>
        /// OKで閉じた時の、編集したエンジンを取得します。
        /// </summary>
        public UsiEngineData EngineData { get; private set; }

        private UsiConnectData CreateConnectData()
        {
            // Only the fields of the checked radio are used; the other group keeps its text but is
            // ignored.
            return sshRadioButton.Checked
                ? UsiConnectData.CreateSsh(sshHostTextBox.Text, (int)sshPortUpDown.Value, sshUserTextBox.Text,
                    sshCommandTextBox.Text, sshKeyFileTextBox.Text, sshPassphraseTextBox.Text)
                : UsiConnectData.CreateExe(exePathTextBox.Text, workingDirTextBox.Text, argumentsTextBox.Text);
        }

        /// <summary>
        /// オプションを表に表示します。ボタン型のオプションは値を持たないので表示しません。
        /// </summary>
        private void SetOptions(IEnumerable<UsiOptionMin> options)
        {
            optionGrid.Rows.Clear();
            foreach (var option in options.Where(c => c.OptionType != UsiOptionType.Button))
            {
                var index = optionGrid.Rows.Add(option.Name, option.OptionType.GetLabel(), option.Value);
                // The type column shows only a label, so the real UsiOptionType is stored in the
                // row's Tag for GetOptions to cast back.
                optionGrid.Rows[index].Tag = option.OptionType;
            }
        }

        private List<UsiOptionMin> GetOptions()
        {
            // Options are rebuilt in grid row order, with column 0 as the name and column 2 as the
            // value; a null cell becomes an empty string through Convert.ToString. Button options
            // never reach the grid, so they are never returned.
            return optionGrid.Rows.Cast<DataGridViewRow>()
                .Select(row => new UsiOptionMin((UsiOptionType)row.Tag, (string)row.Cells[0].Value, Convert.ToString(row.Cells[2].Value)))
                .ToList();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { FileName = exePathTextBox.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    exePathTextBox.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// エンジンを起動してusiokまで待ち、名前と作者とオプションを取得します。
        /// 保存されていたオプションの値はそのまま残します。
        /// </summary>
        private void connectButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid is read before connecting so values the user already set survive the
                // refresh.
                var saved = GetOptions();
                using (var engine = UsiEngineHolder.Create(UsiEngineData.CreateEngine(CreateConnectData()), "EngineEditDialog"))
                {
                    nameTextBox.Text = engine.Name;
                    authorTextBox.Text = engine.Author;
                    // Each option the engine reports keeps the saved entry with the same name and
                    // type, or else gets a new one. For example, saved Hash=256 (spin) is kept; a
                    // new Threads option is added; a saved option the engine no longer reports is
                    // dropped.
                    SetOptions(engine.OptionList.Select(c =>
                        saved.FirstOrDefault(s => s.Name == c.Name && s.OptionType == c.OptionType) ?? new UsiOptionMin(c)));
                    engine.Disconnect();
                }
            }
            catch (Exception ex)
            {
                Util.ThrowIfFatal(ex);
                DialogUtil.ShowError(ex.GetBaseException(), "エンジンに接続できませんでした。");
            }
            finally
            {
                // This runs in finally, so the cursor is restored even when the connection fails.
                Cursor = Cursors.Default;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // This returns without setting DialogResult, and okButton has none of its own, so the
            // dialog stays open for the user to correct the name.
            if (string.IsNullOrWhiteSpace(nameTextBox.Text))
            {
                DialogUtil.ShowError("エンジンの名前を入力してください。");
                return;
            }

            var connect = CreateConnectData();
            // Cloning keeps the original's fields that this dialog does not edit. The connection
            // built once above is used both here and in ConnectData.
            var data = (original != null ? original.Clone() : UsiEngineData.CreateEngine(connect));
            data.Name = nameTextBox.Text;
            data.Author = authorTextBox.Text;
            data.ConnectData = connect;
            data.OptionList = GetOptions();
            EngineData = data;
            // Setting DialogResult closes the modal dialog. It comes last so that EngineData is
            // ready when ShowDialog returns.
            DialogResult = DialogResult.OK;
        }
    }
}
