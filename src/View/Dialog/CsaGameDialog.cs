/*
 * Edits CSA server connection settings through bindings to the view model and picks one engine
 * with EngineSelectControl. OK accepts only when the port text parses as an integer and an engine
 * was created, then saves the settings. Cancel, or a close without OK, reloads the settings and
 * disconnects the engine. The processed flag lets only the first of these actions run, so a close
 * after OK or Cancel changes nothing more.
 */
using System;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using Ragnarok.Forms.Input;

using WhaleWatcher.Usi;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// CSAサーバー通信対局の接続先と思考エンジンを選ぶダイアログです。
    /// </summary>
    public partial class CsaGameDialog : Form
    {
        private readonly BindingsCollection bindings;
        private bool processed;

        public CsaGameDialog(CsaGameDialogViewModel model)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.bindings = new BindingsCollection(this);
            ViewModel = model;

            this.bindings.Add(this.serverTextBox, "Text", model, "ServerAddress");
            this.bindings.Add(this.portTextBox, "Text", model, "ServerPortString");
            this.bindings.Add(this.loginTextBox, "Text", model, "LoginName");
            this.bindings.Add(this.passwordTextBox, "Text", model, "Password");
            this.bindings.Add(this.successiveCheckBox, "Checked", model, "IsSuccessive");
            this.bindings.Add(this.showGameOverMessageCheckBox, "Checked", model, "IsShowGameOverMessage");

            // Registered engines only: no human player and no empty entry.
            this.engineSelectControl.SetEngineList(Global.EngineDataList);
            if (Global.EngineDataList.Count > 0)
            {
                // Selecting the first engine here starts creating it in the background, so it may
                // be ready by the time OK is pressed.
                this.engineSelectControl.SelectedEngineData = Global.EngineDataList[0];
            }

            CommandManager.AddCommandBinding(this.okButton, new RelayCommand(ExecuteOK));
            CommandManager.AddCommandBinding(this.cancelButton, new RelayCommand(ExecuteCancel));
        }

        public CsaGameDialogViewModel ViewModel { get; private set; }

        /// <summary>
        /// 選択された思考エンジンを取得します。
        /// </summary>
        public UsiEngine Engine
        {
            get { return this.engineSelectControl.SelectedEngine; }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // A close from the title bar arrives here without Cancel having run; after OK or
            // Cancel, the processed flag makes the call return at once.
            if (DialogResult != DialogResult.OK)
            {
                ExecuteCancel(null, null);
            }
        }

        /// <remarks>
        /// The OK button has no DialogResult of its own: under Mono setting it closes the dialog
        /// before the check below could keep it open.
        /// </remarks>
        private void ExecuteOK(object sender, ExecutedRelayEventArgs e)
        {
            // Clicks after the dialog has been accepted return here.
            if (this.processed)
            {
                return;
            }

            int port;
            // Checks only that the port is an integer; the model keeps the port as text.
            if (!int.TryParse(ViewModel.ServerPortString, out port))
            {
                DialogUtil.ShowError("ポート番号は数字で指定してください。");
                return;
            }
            // Reading Engine may wait for a creation still in progress, so OK can pause until the
            // engine is ready or has failed.
            if (Engine == null)
            {
                DialogUtil.ShowError("思考エンジンの作成に失敗しました。" + Environment.NewLine + "他の思考エンジンを指定してください。");
                return;
            }

            ViewModel.Settings.Save();
            // Set only after saving, so if Save throws, the dialog stays open and OK can be tried
            // again.
            this.processed = true;
            DialogResult = DialogResult.OK;
        }

        private void ExecuteCancel(object sender, ExecutedRelayEventArgs e)
        {
            if (this.processed)
            {
                return;
            }

            try
            {
                // Set before the rollback, so even a failed Reload does not let OK or Cancel run
                // again.
                this.processed = true;
                ViewModel.Settings.Reload();
                this.engineSelectControl.DisconnectEngine();
            }
            catch (Exception ex)
            {
                Log.ErrorException(ex, "プロパティ値のロールバックに失敗しました。");
            }
            // Reached even after a caught failure, so the dialog still closes as cancelled.
            DialogResult = DialogResult.Cancel;
        }
    }
}
