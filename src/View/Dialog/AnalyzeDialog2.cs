/*
 * Lets the user choose up to four analysis engines, restoring each slot's choice and the dialog
 * position from settings and saving them again on OK. The first slot lists only real engines,
 * while the other three also offer the null entry. EngineList returns the chosen engines in slot
 * order. Cancelling or closing the window by hand reloads the settings and disconnects the engines
 * the controls hold.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;

using WhaleWatcher.Usi;
using WhaleWatcher.View.Controls;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View.Dialog
{
    /// <summary>
    /// エンジン選択ダイアログを表すクラスです。
    /// </summary>
    public partial class AnalyzeDialog2 : Form
	{
        private readonly BindingsCollection bindings;
        private readonly EngineSelectControl[] engineSelectControls;
        private readonly AnalyzeDialogViewModel2 model;

		/// <summary>
		/// このクラスの新しいインスタンスを初期化します。
		/// </summary>
		public AnalyzeDialog2(AnalyzeDialogViewModel2 model)
		{
			this.InitializeComponent();
            ViewUtil.InitializeForm(this);

            this.bindings = new BindingsCollection(this);

            engineSelectControls = new[] { engineSelectControl1, engineSelectControl2, engineSelectControl3, engineSelectControl4 };
            this.model = model;
            {
                for (var i = 0; i < engineSelectControls.Count(); i++)
                {
                    var c = engineSelectControls[i];
                    // Slot 1 gets the list without the null entry, so that entry is never offered
                    // for the first engine.
                    var engineDataList = i == 0 ? model.EngineDataList : model.EngineDataListWithNone;
                    c.SetEngineList(engineDataList);
                    
                    // The keys run from MD_SelectedEngineId1 to MD_SelectedEngineId4, matching the
                    // slot numbers.
                    var key = "MD_SelectedEngineId" + (i + 1);
                    var engineId = model.Settings.GetValue<Guid>(key);
                    var data = engineDataList.FirstOrDefault(c2 => c2.Id == engineId);
                    if (data != null)
                    {
                        c.SelectedEngineData = data;
                    }
                    else if (engineDataList.Any())
                    {
                        // When the saved id is not in the list, the first entry's id is stored
                        // instead: a real engine for slot 1, the null entry for the others. The
                        // control's selection is left unset.
                        model.Settings.SetValue(key, engineDataList[0].Id);
                    }
                }
            }

            // (0, 0) is treated as no saved position, which keeps the designer's start position.
            if(model.Settings.MD_DialogPosition != new Point(0, 0))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = model.Settings.MD_DialogPosition;
            }
        }

        public List<UsiEngine> EngineList
        {
            get
            {
                // Empty slots yield null and are dropped, so the list may hold fewer than four
                // engines while keeping slot order.
                return engineSelectControls
                    .Select(c => c.SelectedEngine)
                    .Where(c => c != null)
                    .ToList();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // A close by the user takes the same path as Cancel.
            if(e.CloseReason == CloseReason.UserClosing)
            {
                this.cancelButton_Click(this, e);
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// OKボタンを押した時に呼ばれます。
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Settings are written only here, and errors are only logged.
                var settings = model.Settings;
                settings.MD_DialogPosition = this.Location;
                settings.MD_SelectedEngineId1 = this.engineSelectControl1.SelectedEngineId;
                settings.MD_SelectedEngineId2 = this.engineSelectControl2.SelectedEngineId;
                settings.MD_SelectedEngineId3 = this.engineSelectControl3.SelectedEngineId;
                settings.MD_SelectedEngineId4 = this.engineSelectControl4.SelectedEngineId;
                settings.Save();
            }
            catch (Exception exc)
            {
                Log.ErrorException(exc, "検討のＯＫに失敗しました。");
            }
        }

        /// <summary>
        /// キャンセルボタンを押した時に呼ばれます。
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Reload drops unsaved changes, including ids written by the constructor.
                model.Settings.Reload();

                // Each control disconnects the engine it holds.
                engineSelectControls.ForEach(c => c.DisconnectEngine());
            }
            catch (Exception exc)
            {
                Log.ErrorException(exc, "検討のキャンセルに失敗しました。");
            }
        }
    }
}
