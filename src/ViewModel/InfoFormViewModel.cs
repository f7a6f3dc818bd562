/*
 * An empty view model for the information form, adding no state or behaviour.
 */
using Ragnarok.ObjectModel;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// 情報フォームのViewModelです。
    /// </summary>
    public sealed class InfoFormViewModel : NotifyObject
    {
        public InfoFormViewModel()
        {
        }
    }
}
