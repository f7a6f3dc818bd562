/*
 * AppModeType lists the UI modes, each with a display label, and AppMode is the base for a mode
 * object. The static NextMode keeps one current mode: it stops and disposes the old mode before
 * starting the new one. StartMode resets shared LibGlobal state (node tree, board model, auto
 * play, effects and game engines) in OnModeSetup, then calls OnModeStarted and raises ModeStarted.
 * StopMode runs in the reverse order, raising ModeStopped before OnModeStopped. QueryCommand
 * enables common commands and then lets a subclass adjust them through OnQueryCommand.
 */
using System;
using WhaleLibrary.Model;
using WhaleWatcher.Model;
using WhaleLibrary.Usi;
using WhaleLibrary;
using WhaleLibrary.Command;
using WhaleWatcher.Command;
using Ragnarok;
using Ragnarok.Utility;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Input;
using Ragnarok.Forms;
using Ragnarok.Forms.Shogi;
using Ragnarok.Forms.Input;
using Ragnarok.IO;
using System.Windows.Forms;

namespace WhaleWatcher.AppModes
{
	public enum AppModeType
	{
		[LabelDescription(Label = "通常モード")]
		None,

		[LabelDescription(Label = "局面編集モード")]
		Edit,

		[LabelDescription(Label = "対局モード")]
		Game,

		[LabelDescription(Label = "通信対局モード")]
		CsaGame,

		[LabelDescription(Label = "検討モード")]
		Analyze,

		[LabelDescription(Label = "観戦モード")]
		Watch,
	}

	public abstract class AppMode : NotifyObject, IDisposable
	{
		public static AppMode Current { get; private set; }

		/// <summary>
		/// Returns None both when no mode is current and when the current mode is the None mode.
		/// </summary>
		public static AppModeType CurrentType
		{
			get
			{
				if (AppMode.Current == null) {
					return AppModeType.None;
				}

				return AppMode.Current.ModeType;
			}
		}

		/// <summary>
		/// Must run on the UI thread, and a null mode falls back to AppNoneMode. If a mode other
		/// than None fails to start, Current is cleared so the recursive call does not stop or
		/// dispose the failed mode, and AppNoneMode is started instead. If None itself fails, the
		/// exception is rethrown, which ends the recursion. For example, a Game mode whose setup
		/// throws is logged as an error, and the app then runs in the None mode.
		/// </summary>
		public static void NextMode(AppMode mode)
		{
			if (FormsUtil.InvokeRequired()) {
				throw new InvalidOperationException("AppMode.NextModeメソッドはUIスレッド上から呼ぶ必要があります。");
			}

			if (mode == null) {
				mode = new AppNoneMode();
			}

			if (AppMode.Current != null) {
				// The type is read before Dispose so the log line can still name the mode that
				// ended.
				var modeType = AppMode.Current.ModeType;
				AppMode.Current.StopMode();
				AppMode.Current.Dispose();
				Log.Info("'{0}'を終了しました。", new object[] {modeType.GetLabel()});
			}

			try {
				// Current is assigned before StartMode, so CurrentType already reports the new
				// mode while its setup runs.
				AppMode.Current = mode;
				mode.StartMode();
				FormsUtil.InvalidateCommand();
				Log.Info("'{0}'を開始しました。", new object[] {mode.ModeType.GetLabel()});
			}
			catch (Exception e) {
				Util.ThrowIfFatal(e);
				Log.ErrorException(e, "'{0}'への移行に失敗しました。", new object[] {mode.ModeType.GetLabel()});

				if (mode.ModeType == AppModeType.None) {
					throw e;
				}
				else {
					AppMode.Current = null;
					AppMode.NextMode(null);
				}
			}
		}

		public AppMode(AppModeType modeType)
		{
			this.ModeType = modeType;
		}

		~AppMode()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposed;

		/// <summary>
		/// The disposed flag makes OnDisposed run at most once. Dispose passes true and the
		/// finalizer passes false, so overrides can tell the two paths apart.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (this.disposed == false) {
				this.OnDisposed(disposing);
				this.disposed = true;
			}
		}

		protected virtual void OnDisposed(bool disposing)
		{
		}

		public event EventHandler ModeStarted;

		public event EventHandler ModeStopped;

		public AppModeType ModeType { get; private set; }

		public string ModeName
		{
			get { return this.ModeType.GetLabel(); }
		}

		public bool IsModeStarted
		{
			get { return GetValue<bool>("IsModeStarted"); }
			private set { SetValue("IsModeStarted", value); }
		}

		public bool IsDisposed
		{
			get { return this.disposed; }
		}

		/// <summary>
		/// Calling this on a mode that is already started throws. The flag is set before the setup
		/// and started hooks run.
		/// </summary>
		public void StartMode()
		{
			if (this.IsModeStarted) {
				throw new InvalidOperationException();
			}

			this.IsModeStarted = true;
			this.OnModeSetup();
			this.OnModeStarted();
			this.ModeStarted.SafeRaiseEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// A None mode keeps the evaluation scores, clocks and engine slots, while every other mode
		/// clears them. Of the other modes, only Game and CsaGame leave the info form open.
		/// </summary>
		protected virtual void OnModeSetup()
		{
			LibGlobal.NodeTree.CanMakeMoveByGui = true;
			LibGlobal.NodeTree.EditMode = EditMode.Normal;

			LibGlobal.ThinkTimeManager.StopLeaveTime();

			LibGlobal.MainBoardModel.CanArrowVisibleMode = false;
			LibGlobal.MainBoardModel.MoveArrowList = null;

			if (LibGlobal.AutoPlayManager != null) {
				LibGlobal.AutoPlayManager.IsHandleAutoPlay = false;
				LibGlobal.AutoPlayManager.AutoPlayPicker = new AutoPlayPicker();
				LibGlobal.AutoPlayManager.StopAndClearAutoPlay(true);
			}

			if (LibGlobal.EffectManager != null) {
				LibGlobal.EffectManager.InTheBackgroundEffectEnabledMode = false;
				LibGlobal.EffectManager.InTheCastleEffectEnabledMode = false;
				LibGlobal.EffectManager.InitEffect(LibGlobal.NodeTree.ViewBoard.Turn);
				LibGlobal.EffectManager.ChangeMoveCount(0);
			}


			if (this.ModeType != AppModeType.None) {
				LibGlobal.MainBoardModel.EvaluationScore = new Score();
				LibGlobal.MainBoardModel.VariationScore = null;
				LibGlobal.MainBoardModel.IsUseEvaluationElement2 = false;
				LibGlobal.MainBoardModel.SetTime(BWType.Black, TimeSpan.Zero, TimeSpan.Zero);
				LibGlobal.MainBoardModel.SetTime(BWType.White, TimeSpan.Zero, TimeSpan.Zero);

				LibGlobal.GameModel.BlackEngine = null;
				LibGlobal.GameModel.WhiteEngine = null;

				if ((this.ModeType != AppModeType.Game) && (this.ModeType != AppModeType.CsaGame)) {
					if (LibGlobal.InfoForm != null) {
						LibGlobal.InfoForm.Close();
					}
				}
			}
		}

		protected virtual void OnModeStarted()
		{
			Log.Info(String.Format("{0}を開始します。", this.ModeName));
			LibGlobal.NodeTree.UpdateGraph();

		}

		/// <summary>
		/// A mode that is not started is skipped, so a second call does nothing. ModeStopped is
		/// raised while IsModeStarted is still true, before OnModeStopped runs.
		/// </summary>
		public void StopMode()
		{
			if (this.IsModeStarted) {
				this.ModeStopped.SafeRaiseEvent(this, EventArgs.Empty);
				this.OnModeStopped();
				this.IsModeStarted = false;
			}
		}

		protected virtual void OnModeStopped()
		{
			Log.Info(String.Format("{0}を終了しました。", this.ModeName));
		}

		/// <summary>
		/// Each of these four defaults throws NotImplementedException, so calling one on a mode
		/// that does not override it fails.
		/// </summary>
		public virtual void OnResign()
		{
			throw new NotImplementedException();
		}

		public virtual void OnMulligan()
		{
			throw new NotImplementedException();
		}

		public virtual void OnImmediateMove()
		{
			throw new NotImplementedException();
		}

		public virtual void OnInterrupt()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The base code only ever sets CanExecute to true, enabling the kifu file and copy
		/// commands, window commands, board flipping and move navigation. OnQueryCommand runs last,
		/// so a subclass can change the result either way.
		/// </summary>
		public void QueryCommand(CanExecuteRelayEventArgs e)
		{
			if ((e.Command == LibCommands.LoadKifFile)
				|| (e.Command == LibCommands.SaveAsKifFile)
				|| (e.Command == LibCommands.CopyKifuAsKif)
				|| (e.Command == LibCommands.CopyKifuAsKi2)
				|| (e.Command == LibCommands.CopyKifuAsCsa)
				|| (e.Command == LibCommands.CopyBoardAsKif)
				|| (e.Command == LibCommands.CopyBoardAsCsa)
				|| (e.Command == LibCommands.PasteKifu)) {
				e.CanExecute = true;
			}
			else if ((e.Command == LibCommands.OpenEngineListDialog)
				|| (e.Command == LibCommands.OpenKifuWindow)
				|| (e.Command == LibCommands.OpenScoreGraph)
				|| (e.Command == LibCommands.OpenInfoWindow)
				|| (e.Command == LibCommands.OpenAnotherBoardWindow)
				|| (e.Command == LibCommands.OpenDebugWindow)
				|| (e.Command == Commands.OpenSettingDialog)) {
				e.CanExecute = true;
			}
			else if (e.Command == LibCommands.FlipViewSide) {
				e.CanExecute = true;
			}
			else if ((e.Command == LibCommands.GotoFirstState)
				|| (e.Command == LibCommands.GotoLastState)
				|| (e.Command == LibCommands.MoveUndo)
				|| (e.Command == LibCommands.MoveRedo)
				|| (e.Command == LibCommands.MoveUndoContinue)
				|| (e.Command == LibCommands.MoveRedoContinue)
				|| (e.Command == LibCommands.MoveStop)
				|| (e.Command == LibCommands.ReturnToMain)) {
				e.CanExecute = true;
			}

			this.OnQueryCommand(e);
		}

		protected virtual void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
		}
	}
}
