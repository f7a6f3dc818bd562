namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// 検討ダイアログのビューモデルです。
    /// </summary>
    public class AnalyzeDialogViewModel : AnalyzeDialogViewModel2
    {
        /// <param name="settings">Global.Settings (the base reads it from there)</param>
        public AnalyzeDialogViewModel(Settings settings)
        {
        }
    }
}
