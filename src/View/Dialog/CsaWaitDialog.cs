using System;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Forms;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// サーバー通信対局の準備中に表示する、キャンセルできる待機ウィンドウです。
    /// </summary>
    public partial class CsaWaitDialog : Form
    {
        private bool closedByOwner;

        public CsaWaitDialog()
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);
            this.cancelButton.Click += (_, __) => base.Close();
        }

        /// <summary>
        /// ユーザーがキャンセルボタンか閉じるボタンで閉じた時に呼ばれます。
        /// </summary>
        public event EventHandler FormCancelled;

        public string DialogText
        {
            get { return this.textLabel.Text; }
            set { this.textLabel.Text = value; }
        }

        /// <summary>
        /// FormCancelledを起こさずに閉じます（呼び出し側が閉じる時）。
        /// </summary>
        public new void Close()
        {
            this.closedByOwner = true;
            base.Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Raised after the close has finished, so the handler may stop the mode (which closes
            // this window again) without re-entering the close.
            if (!this.closedByOwner)
            {
                this.closedByOwner = true;
                FormsUtil.UIProcess(() => FormCancelled.SafeRaiseEvent(this, EventArgs.Empty), true);
            }
        }
    }
}
