/*
 * Extends the analyze dialog's view model with watch options: the URL the kifu is fetched from,
 * the fetch interval in seconds, and whether watching ends with the game. All three are stored
 * through GetValue and SetValue.
 */
namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// 観戦ダイアログのビューモデルです。検討のエンジン選択に観戦の項目を加えます。
    /// </summary>
    public sealed class WatchDialogViewModel : AnalyzeDialogViewModel
    {
        public WatchDialogViewModel(Settings settings)
            : base(settings)
        {
            // The interval starts at 10 seconds. KifuUrl and IsModeAutoEnd keep their default
            // values until they are set.
            WatchInterval = 10;
        }

        /// <summary>
        /// 棋譜を取得するURLです。
        /// </summary>
        public string KifuUrl
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 棋譜を取得する間隔（秒）です。
        /// </summary>
        public double WatchInterval
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 対局が終わったら観戦を終了するかどうかです。
        /// </summary>
        public bool IsModeAutoEnd
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
    }
}
