/*
 * Shows the registered engines in a list box and lets the user add, edit or remove entries through
 * EngineEditDialog. On OK, the passed collection is replaced with the list's contents and the
 * settings are saved.
 */
using System.Linq;
using System.Windows.Forms;
using Ragnarok.ObjectModel;
using WhaleWatcher.Usi;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// 登録された思考エンジンの一覧を編集します。
    /// </summary>
    /// <remarks>
    /// The list box holds the working copy; the collection and the settings change only on OK.
    /// </remarks>
    public partial class EngineListDialog : Form
    {
        public EngineListDialog(NotifyCollection<UsiEngineData> engineDataList)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);

            engineListBox.Items.AddRange(engineDataList.ToArray());
            // -1 tells Edit to open an empty editor and append the result.
            addButton.Click += (_, __) => Edit(-1);
            editButton.Click += (_, __) =>
            {
                // Edit and remove do nothing when no entry is selected.
                if (engineListBox.SelectedIndex >= 0)
                    Edit(engineListBox.SelectedIndex);
            };
            removeButton.Click += (_, __) =>
            {
                if (engineListBox.SelectedIndex >= 0)
                    engineListBox.Items.RemoveAt(engineListBox.SelectedIndex);
            };
            okButton.Click += (_, __) =>
            {
                // The collection is cleared and refilled in list order, then copied into the
                // settings so the saved list matches it.
                engineDataList.Clear();
                engineListBox.Items.Cast<UsiEngineData>().ToList().ForEach(engineDataList.Add);
                Global.Settings.AS_EngineDataList = engineDataList.ToList();
                Global.Settings.Save();
            };
        }

        /// <summary>
        /// index番目のエンジンを編集します。負の値なら新しく追加します。
        /// </summary>
        private void Edit(int index)
        {
            using (var dlg = new EngineEditDialog(index >= 0 ? (UsiEngineData)engineListBox.Items[index] : null))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // The item is replaced by the new object from the editor, so the old entry in the
                // collection stays untouched until OK. A new engine is appended; either way it
                // becomes selected.
                if (index >= 0)
                    engineListBox.Items[index] = dlg.EngineData;
                else
                    index = engineListBox.Items.Add(dlg.EngineData);
                engineListBox.SelectedIndex = index;
            }
        }
    }
}
