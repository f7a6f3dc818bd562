/*
 * Gives the engine selection dialog the application settings and two engine lists: the global list
 * itself, and a copy headed by a null entry so that a slot can be left empty.
 */
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;

using WhaleWatcher.Usi;

namespace WhaleWatcher.ViewModel
{
    public class AnalyzeDialogViewModel2 : NotifyObject
    {
        #region 初期化/終了処理

        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        public AnalyzeDialogViewModel2()
        {
            this.EngineDataList = Global.EngineDataList;
            this.EngineDataListWithNone = new NotifyCollection<UsiEngineData>();
            // The null entry is added first, so it is index 0 of this list.
            this.EngineDataListWithNone.Add(UsiEngineData.CreateNull());
            // The copy is filled once here; engines added to Global.EngineDataList afterwards do
            // not appear in it.
            Global.EngineDataList.ForEach(c => this.EngineDataListWithNone.Add(c));

            this.AddDependModel(this.Settings);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// アプリケーション設定を取得します。
        /// </summary>
        public Settings Settings
        {
            get { return Global.Settings; }
        }

        /// <summary>
        /// エンジンリストを取得します。
        /// </summary>
        public NotifyCollection<UsiEngineData> EngineDataList
        {
            get;
            private set;

        }
        public NotifyCollection<UsiEngineData> EngineDataListWithNone
        {
            get;
            private set;
        }

        #endregion

    }
}
