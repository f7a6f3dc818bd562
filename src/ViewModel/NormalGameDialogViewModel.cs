/*
 * Prepares the normal game dialog. The start-board choice is written straight into the settings,
 * and the list of selectable players is built.
 */
using Ragnarok.ObjectModel;

using WhaleWatcher.Usi;

namespace WhaleWatcher.ViewModel
{
    /// <summary>
    /// 対局ダイアログのビューモデルです。
    /// </summary>
    public sealed class NormalGameDialogViewModel
    {
        /// <param name="useBoardType">指定局面から始めるならtrue、現局面からならfalse</param>
        public NormalGameDialogViewModel(Settings settings, bool useBoardType)
        {
            Settings = settings;
            // This writes into the shared settings at construction, before the dialog is
            // confirmed.
            settings.GM_StartBoard.UseBoardType = useBoardType;

            // The human player comes first, then every registered engine.
            EngineDataList = new NotifyCollection<UsiEngineData> { UsiEngineData.CreatePlayer() };
            // The list is filled once here; engines registered later do not appear in it.
            foreach (var data in Global.EngineDataList)
            {
                EngineDataList.Add(data);
            }
        }

        public Settings Settings { get; private set; }

        public NotifyCollection<UsiEngineData> EngineDataList { get; private set; }
    }
}
