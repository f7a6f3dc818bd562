/*
 * Shows a dialog for setting up a game between two engines, binding its controls straight onto the
 * shared settings object so edits land in the settings as the user makes them. OK checks the time
 * settings and both engines, then saves the chosen engine ids and the window position. Cancel, or
 * any close without OK, reloads the settings to drop those edits and disconnects both engine
 * controls. The processed flag lets only one of these two paths complete.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;
using Ragnarok.Forms.Input;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Utility;

using WhaleLibrary;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using WhaleLibrary.View;
using WhaleLibrary.View.Controls;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View.Dialog {
	public partial class NormalGameDialog : Form {

		private readonly BindingsCollection bindings;

		private readonly NormalGameDialogViewModel model;

		/// <summary>
		/// Set once OK or Cancel finishes, so a later click or the close handler does nothing.
		/// </summary>
		private bool processed = false;

		/// <summary>
		/// 先手（下手）に選択された思考エンジンを取得します。
		/// </summary>
		public UsiEngine BlackEngine {
			// May be null when the selected engine could not be created; ValidateEngine checks
			// this before OK uses it.
			get { return blackEngineControl.SelectedEngine; }
		}

		/// <summary>
		/// 後手（上手）に選択された思考エンジンを取得します。
		/// </summary>
		public UsiEngine WhiteEngine {
			get { return whiteEngineControl.SelectedEngine; }
		}

		/// <summary>
		/// <see cref="NormalGameDialog"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public NormalGameDialog(NormalGameDialogViewModel model) {
			InitializeComponent();
			// Mono closes a modal form as soon as DialogResult is set, before ExecuteOK may refuse.
			this.okButton.DialogResult = DialogResult.None;

			ViewUtil.InitializeForm(this);

			this.bindings = new BindingsCollection(this);
			this.model = model;

			this.InitializeBindings(model);

			// Must run after InitializeBindings, which loads the engine lists into both controls
			// and sets the model field that SelectEngine reads.
			this.SelectEngine(model.Settings.GM_SelectedBlackEngineId, BWType.Black);
			this.SelectEngine(model.Settings.GM_SelectedWhiteEngineId, BWType.White);

			Log.Info("NormalGameDialog initialized");
		}

		private void InitializeBindings(NormalGameDialogViewModel model) {
			var st = model.Settings;
			var engineDataList = this.model.EngineDataList;
			this.blackEngineControl.SetEngineList(engineDataList);
			this.whiteEngineControl.SetEngineList(engineDataList);

			// 先手
			bindings.Add(blackEngineControl, "EngineName", st, "GM_BlackEngineName");
			bindings.Add(whiteEngineControl, "EngineName", st, "GM_WhiteEngineName");
			bindings.Add(blackGameTimeControl, "Value", st, "GM_TimeData");

			// 後手
			bindings.Add(whiteGameTimeGroupBox, "Checked", st, "GM_UseTimeData2");
			bindings.Add(whiteGameTimeControl, "Value", st, "GM_TimeData2");

			// 設定
			posiComboBox.ValueMember = "Value";
			// ValueMember is set before DataSource, and the enum's default value is left out of
			// the choices.
			posiComboBox.DataSource = EnumEx.GetWrappedValues<BoardType>().Where(e => e.Value != default(BoardType)).ToArray();
			
			bindings.Add(posiComboBox, "SelectedValue", st.GM_StartBoard, "BoardType");
			bindings.Add(posiComboBox, "Enabled", st.GM_StartBoard, "UseBoardType");
			bindings.Add(posiRadioButton, "Checked", st.GM_StartBoard, "UseBoardType");
			// This radio button has no binding, so it starts as the opposite of UseBoardType by
			// hand.
			currPosiRadioButton.Checked = !st.GM_StartBoard.UseBoardType;

			bindings.Add(includeReportAsCommentCheckBox, "Checked", st, "GM_IncludeReportAsKifuComment");
			bindings.Add(playerTimeoutAsLoseCheckBox, "Checked", st, "GM_IsPlayerTimeoutAsLose");
			bindings.Add(computerTimeoutAsLoseCheckBox, "Checked", st, "GM_IsComputerTimeoutAsLose");
			bindings.Add(showGameOvermessageCheckBox, "Checked", st, "GM_IsShowGameOverMessage");

			// ダイアログの位置
			if (model.Settings.GM_DialogPosition != new Point(0, 0)) {
				this.StartPosition = FormStartPosition.Manual;
				this.Location = model.Settings.GM_DialogPosition;
			}

			// 終了ボタン
			CommandManager.AddCommandBinding(
				this.okButton,
				new RelayCommand(this.ExecuteOK));
			CommandManager.AddCommandBinding(
				this.cancelButton,
				new RelayCommand(this.ExecuteCancel));
		}

		/// <summary>
		/// Falls back to the first list entry when the stored id matches nothing, for example a
		/// fresh Guid or a removed engine, so the list must hold at least one entry.
		/// </summary>
		private void SelectEngine(Guid engineId, BWType turn) {

			var engineDataList = this.model.EngineDataList;
			var data = engineDataList.FirstOrDefault(e => e.Id == engineId);

			if (data == null) {
				data = engineDataList[0];
			}

			if (turn == BWType.Black) {
				blackEngineControl.SelectedEngineData = data;

			} else {
				whiteEngineControl.SelectedEngineData = data;

			}
		}

		private bool ValidateTime() {

			var st = model.Settings;
			if (!st.GM_TimeData.Validate()) {
				LibGlobal.ShowError("持ち時間は0に設定できません。");
				return false;
			}
			// The second time setting is checked only while its group box is ticked, because it is
			// ignored otherwise.
			if (st.GM_UseTimeData2 && !st.GM_TimeData2.Validate()) {
				LibGlobal.ShowError("後手側の持ち時間は0に設定できません。");
				return false;
			}

			return true;
		}

		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);

			// Closing by the title bar or Escape takes this path, so the bound edits are rolled
			// back just as Cancel would.
			if (this.DialogResult != DialogResult.OK) {
				this.ExecuteCancel(null, null);
			}
		}

		private void ShowEngineError(BWType turn, UsiEngineData data) {

			string turnLabel = EnumEx.GetLabel(turn);
			if (data != null) {
				DialogUtil.ShowError(string.Format(
					"{1}番の思考エンジンの作成に失敗しました。{0}"
					+ "エンジン名: {2}{0}{0}"
					+ "他の思考エンジンを指定してください。"
					, Environment.NewLine, turnLabel, data.Name));

			} else {
				DialogUtil.ShowError(string.Format(
					"{1}番の思考エンジンの作成に失敗しました。{0}{0}"
					+ "他の思考エンジンを指定してください。"
					, Environment.NewLine, turnLabel));

			}
		}

		private bool ValidateEngine() {

			// Black is checked first, and only the first failing side is reported.
			if (this.BlackEngine == null) {
				this.ShowEngineError(BWType.Black, blackEngineControl.SelectedEngineData);
				return false;
			}
			if (this.WhiteEngine == null) {
				this.ShowEngineError(BWType.White, whiteEngineControl.SelectedEngineData);
				return false;
			}

			return true;
		}

		private void ExecuteOK(object sender, ExecutedRelayEventArgs e) {

			if (processed) {
				return;
			}

			Log.Info("NormalGameDialog OK");

			if (!ValidateTime()) {
				// Resetting the result keeps the dialog open so the user can correct the input.
				DialogResult = DialogResult.None;
				return;
			}
			if (!ValidateEngine()) {
				DialogResult = DialogResult.None;
				return;
			}
			try {
				var st = model.Settings;

				// Both engines are non-null here because ValidateEngine passed.
				st.GM_SelectedBlackEngineId = this.BlackEngine.Id;
				st.GM_SelectedWhiteEngineId = this.WhiteEngine.Id;
				// Saving the location lets the next dialog open where this one was closed.
				st.GM_DialogPosition = this.Location;
				st.Save();

				processed = true;
				DialogResult = DialogResult.OK;

			} catch (Exception ex) {
				DialogUtil.ShowError(ex, "プロパティ値の保存に失敗しました。");
				// The Cancel result closes the dialog with processed still false, so OnClosed runs
				// ExecuteCancel and reloads the unsaved settings.
				DialogResult = DialogResult.Cancel;
			}
		}

		private void ExecuteCancel(object sender, ExecutedRelayEventArgs e) {

			if (processed) {
				return;
			}

			Log.Info("NormalGameDialog Cancel");

			try {
				// The bindings write into the settings directly, so reloading them is what
				// discards the user's edits.
				model.Settings.Reload();
				blackEngineControl.DisconnectEngine();
				whiteEngineControl.DisconnectEngine();

				processed = true;
				DialogResult = DialogResult.Cancel;

			} catch (Exception ex) {
				Log.ErrorException(ex, "プロパティ値のロールバックに失敗しました。");
				// processed stays false on failure, so a later close tries the rollback again.
				DialogResult = DialogResult.Cancel;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
