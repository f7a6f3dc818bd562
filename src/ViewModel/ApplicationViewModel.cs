/*
 * Holds application-wide view state: it exposes the shared Global.Settings object, registered
 * through AddDependModel in the constructor, and keeps the selected tab index in its own property
 * store.
 */
using Ragnarok.ObjectModel;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// アプリケーションのViewModelです。
    /// </summary>
    public sealed class ApplicationViewModel : NotifyObject
    {
        public ApplicationViewModel()
        {
            AddDependModel(Global.Settings);
        }

        public Settings Settings
        {
            get { return Global.Settings; }
        }

        public int SelectedTabIndex
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

    }
}
