/*
 * Backs the CSA server game dialog. The server, port, login name and password properties read and
 * write straight through to a CsaConnectData, which is the settings' CD_FloodgateConnectData
 * unless another is given. Because that object belongs to the settings, edits go into the settings
 * directly. These properties raise change notifications by hand, while the two flags are plain
 * values stored through GetValue and SetValue.
 */
using Ragnarok.ObjectModel;

using WhaleWatcher.Model;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// CSAサーバー通信対局ダイアログのビューモデルです。
    /// </summary>
    public class CsaGameDialogViewModel : NotifyObject
    {
        public CsaGameDialogViewModel(Settings settings)
            : this(settings, settings.CD_FloodgateConnectData)
        {
        }

        /// <param name="connectData">編集する接続情報（設定のオブジェクトなので保存されます）</param>
        public CsaGameDialogViewModel(Settings settings, CsaConnectData connectData)
        {
            Settings = settings;
            ConnectData = connectData;
            // The game-over message is on by default; IsSuccessive keeps its default of false.
            IsShowGameOverMessage = true;
            AddDependModel(settings);
        }

        public Settings Settings { get; private set; }

        public CsaConnectData ConnectData { get; private set; }

        public virtual string ServerAddress
        {
            get { return ConnectData.Host; }
            set { ConnectData.Host = value; RaisePropertyChanged("ServerAddress"); }
        }

        public virtual string ServerPortString
        {
            get { return ConnectData.Port; }
            // The port is kept as the text the user typed; nothing here parses or checks it.
            set { ConnectData.Port = value; RaisePropertyChanged("ServerPortString"); }
        }

        public virtual string LoginName
        {
            get { return ConnectData.LoginName; }
            set { ConnectData.LoginName = value; RaisePropertyChanged("LoginName"); }
        }

        public virtual string Password
        {
            get { return ConnectData.Password; }
            set { ConnectData.Password = value; RaisePropertyChanged("Password"); }
        }

        /// <summary>
        /// 連続対局するかどうかです。
        /// </summary>
        public bool IsSuccessive
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsShowGameOverMessage
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
    }
}
