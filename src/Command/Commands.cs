/*
 * Defines the application's menu and toolbar commands as static RelayCommand instances, each
 * pairing an execute handler with the shared availability check CanExecuteCommandBase. The dialog
 * commands build a view model from Global.Settings, show a modal dialog owned by the main window,
 * and on OK pass the dialog's chosen engines and options to an AppModes entry point. The
 * game-action commands forward directly to AppModes.AppMode.Current. Whether any command is
 * enabled is decided by the current mode, and the static constructor also hooks that same check to
 * LibCommands.QueryCommand. Every handler catches exceptions and reports them with
 * DialogUtil.ShowError instead of letting them escape to the UI.
 */
namespace WhaleWatcher.Command {
  using Ragnarok.Forms;
  using Ragnarok.Forms.Input;
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using WhaleLibrary;
  using WhaleLibrary.Command;
  using View = WhaleWatcher.View;

  /// <summary>
  /// アプリケーション共通命令
  /// </summary>
  public static class Commands {

    /// <summary>
    /// 設定ダイアログ開始
    /// </summary>
    public static readonly ICommand OpenSettingDialog = new RelayCommand(ExecuteOpenSettingDialog, CanExecuteCommandBase);

    /// <summary>
    /// 対局ダイアログ開始
    /// </summary>
    public static readonly ICommand OpenNormalGameDialog = new RelayCommand(ExecuteOpenNormalGameDialog, CanExecuteCommandBase);

    /// <summary>
    /// 現局面から進めるボタン
    /// </summary>
    public static readonly ICommand OpenNormalGameDialog_Current = new RelayCommand(ExecuteOpenNormalGameDialog_Current, CanExecuteCommandBase);

    /// <summary>
    /// CSA通信対局ダイアログ
    /// </summary>
    public static readonly ICommand OpenCsaGameDialog = new RelayCommand((_, __) => DoOpenGameDialog(Global.Settings.CD_CsaConnectData), CanExecuteCommandBase);

    /// <summary>
    /// Floodgate対局ダイアログ
    /// </summary>
    public static readonly ICommand OpenFloodgateGameDialog = new RelayCommand((_, __) => DoOpenGameDialog(Global.Settings.CD_FloodgateConnectData), CanExecuteCommandBase);

    /// <summary>
    /// 検討ダイアログ開始命令
    /// </summary>
    public static readonly ICommand OpenAnalyzeDialog = new RelayCommand(ExecuteOpenAnalyzeDialog, CanExecuteCommandBase);

    /// <summary>
    /// 観戦ダイアログ開始命令
    /// </summary>
    public static readonly ICommand OpenWatchDialog = new RelayCommand(ExecuteOpenWatchDialog, CanExecuteCommandBase);

    /// <summary>
    /// 局面編集モード開始命令
    /// </summary>
    public static readonly ICommand StartEditMode = new RelayCommand(ExecuteStartEditMode, CanExecuteCommandBase);

    /// <summary>
    /// 局面編集モード終了命令
    /// </summary>
    public static readonly ICommand StopEditMode = new RelayCommand(ExecuteStopEditMode, CanExecuteCommandBase);

    /// <summary>
    /// 投了命令
    /// </summary>
    public static readonly ICommand Resign = new RelayCommand(ExecuteResign, CanExecuteCommandBase);

    /// <summary>
    /// 待った命令
    /// </summary>
    public static readonly ICommand Mulligan = new RelayCommand(ExecuteMulligan, CanExecuteCommandBase);

    /// <summary>
    /// ただちに指す命令
    /// </summary>
    public static readonly ICommand Immediate = new RelayCommand(ExecuteImmediate, CanExecuteCommandBase);

    /// <summary>
    /// 中断命令
    /// </summary>
    public static readonly ICommand Interrupt = new RelayCommand(ExecuteInterrupt, CanExecuteCommandBase);

    /// <summary>
    /// 設定ダイアログを開く命令の実施
    /// </summary>
    private static void ExecuteOpenSettingDialog(object sender, ExecutedRelayEventArgs e) {
      // The using block disposes the dialog once ShowDialog returns; the dialog result is not
      // inspected here.
      try {
        using (var dlg = new View.Dialog.SettingDialog(new ViewModel.SettingDialogViewModel())) {
          // The dialog is placed at the mouse first and then adjusted to the display, so the
          // display adjustment works on the mouse-based position before the modal show.
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          dlg.ShowDialog(LibGlobal.MainWindow);
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "設定ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 対局ダイアログを開く命令の実施
    /// </summary>
    private static void ExecuteOpenNormalGameDialog(object sender, ExecutedRelayEventArgs e) {
      try {
        // This handler differs from the one below only in this boolean passed to the view model.
        var viewModel = new ViewModel.NormalGameDialogViewModel(Global.Settings, true);
        using (var dlg = new View.Dialog.NormalGameDialog(viewModel)) {
          var owner = LibGlobal.MainWindow;
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          if (dlg.ShowDialog(owner) == DialogResult.OK) {
            // The engines come from the dialog, but the settings come from the view model, which
            // is why the view model is kept in a local variable.
            AppModes.AppGameMode.GotoGameMode(dlg.BlackEngine, dlg.WhiteEngine, viewModel.Settings);
          }
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "対局ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 対局ダイアログを開く命令の実施
    /// </summary>
    private static void ExecuteOpenNormalGameDialog_Current(object sender, ExecutedRelayEventArgs e) {
      try {
        // Passes false where the handler above passes true; the rest of the flow is the same.
        var viewModel = new ViewModel.NormalGameDialogViewModel(Global.Settings, false);
        using (var dlg = new View.Dialog.NormalGameDialog(viewModel)) {
          var owner = LibGlobal.MainWindow;
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          if (dlg.ShowDialog(owner) == DialogResult.OK) {
            AppModes.AppGameMode.GotoGameMode(dlg.BlackEngine, dlg.WhiteEngine, viewModel.Settings);
          }
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "対局ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 対局ダイアログを開いて実行する
    /// </summary>
    private static void DoOpenGameDialog(Model.CsaConnectData connectData) {
      // The CSA and Floodgate commands share this method and differ only in which connection data
      // from Global.Settings they pass in.
      try {
        using (var dlg = new View.Dialog.CsaGameDialog(new ViewModel.CsaGameDialogViewModel(Global.Settings, connectData))) {
          var owner = LibGlobal.MainWindow;
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          if (dlg.ShowDialog(owner) == DialogResult.OK) {
            // Unlike the normal game, the CSA game mode is constructed here and handed to
            // NextMode, using the connection data and the two option flags taken from the dialog's
            // view model.
            AppModes.AppMode.NextMode(new AppModes.AppCsaGameMode(dlg.ViewModel.ConnectData, dlg.Engine, dlg.ViewModel.IsSuccessive, dlg.ViewModel.IsShowGameOverMessage));
          }
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "サーバー通信対局ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 検討ダイアログを開く命令の実施
    /// </summary>
    private static void ExecuteOpenAnalyzeDialog(object sender, ExecutedRelayEventArgs e) {
      // On OK, only the dialog's engine list is passed on to start the analysis mode.
      try {
        using (var dlg = new View.Dialog.AnalyzeDialog(new ViewModel.AnalyzeDialogViewModel(Global.Settings))) {
          var owner = LibGlobal.MainWindow;
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          if (dlg.ShowDialog(owner) == DialogResult.OK) {
            AppModes.AppAnalyzeMode.GotoAnalyzeMode(dlg.EngineList);
          }
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "検討ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 観戦ダイアログを開く命令の実施
    /// </summary>
    private static void ExecuteOpenWatchDialog(object sender, ExecutedRelayEventArgs e) {
      try {
        // The watch command reuses the AnalyzeDialog class with a WatchDialogViewModel. The view
        // model is kept so it can be passed to GotoWatchMode together with the engine list.
        var viewModel = new ViewModel.WatchDialogViewModel(Global.Settings);
        using (var dlg = new View.Dialog.AnalyzeDialog(viewModel)) {
          var owner = LibGlobal.MainWindow;
          DialogUtil.SetCenterMouse(dlg);
          DialogUtil.AdjustInDisplay(dlg);
          if (dlg.ShowDialog(owner) == DialogResult.OK) {
            AppModes.AppWatchMode.GotoWatchMode(dlg.EngineList, viewModel);
          }
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "観戦ダイアログの表示に失敗しました(￣ω￣;)");
      }
    }

    /// <summary>
    /// 局面編集モード開始命令の実施
    /// </summary>
    private static void ExecuteStartEditMode(object sender, ExecutedRelayEventArgs e) {
      try {
        // Any exception from creating the edit mode or switching to it is reported, and nothing
        // else is changed.
        AppModes.AppMode.NextMode(new AppModes.AppEditMode());
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "局面編集モードを開始できませんでした (T∇T)");
      }
    }

    /// <summary>
    /// 局面編集モード終了命令の実施
    /// </summary>
    private static void ExecuteStopEditMode(object sender, ExecutedRelayEventArgs e) {
      try {
        // The as-cast yields null both when another mode is active and when there is no current
        // mode. In either case an error is shown and the handler returns without switching modes.
        var mode = AppModes.AppMode.Current as AppModes.AppEditMode;
        if (mode == null) {
          DialogUtil.ShowError("局面編集モードではありません (T∇T)");
          return;
        }

        // CheckToStopMode can refuse. Only a true result leads to NextMode being called with null;
        // otherwise the edit mode stays active.
        if (mode.CheckToStopMode()) {
          AppModes.AppMode.NextMode(null);
        }
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "局面編集モードの終了に失敗しました (T∇T)");
      }
    }

    /// <summary>
    /// 投了命令の実施
    /// </summary>
    private static void ExecuteResign(object sender, ExecutedRelayEventArgs e) {
      try {
        // No null check is made on Current. With no current mode, the resulting
        // NullReferenceException is caught below and shown as a resign failure.
        AppModes.AppMode.Current.OnResign();
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "投了に失敗しました (T∇T)");
      }
    }

    /// <summary>
    /// 待った命令の実施
    /// </summary>
    private static void ExecuteMulligan(object sender, ExecutedRelayEventArgs e) {
      try {
        // The current mode decides how to take back a move; failures are only reported.
        AppModes.AppMode.Current.OnMulligan();
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "待ったに失敗しました (T∇T)");
      }
    }

    /// <summary>
    /// ただちに指す命令の実施
    /// </summary>
    private static void ExecuteImmediate(object sender, ExecutedRelayEventArgs e) {
      try {
        // The current mode decides how to move at once; failures are only reported.
        AppModes.AppMode.Current.OnImmediateMove();
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "すぐに指すことができませんでした (T∇T)");
      }
    }

    /// <summary>
    /// 中断命令の実施
    /// </summary>
    private static void ExecuteInterrupt(object sender, ExecutedRelayEventArgs e) {
      try {
        AppModes.AppMode.Current.OnInterrupt();
      }
      catch (Exception ex) {
        DialogUtil.ShowError(ex, "中断に失敗しました (T∇T)");
        // Unlike the other action handlers, a failed interrupt also calls NextMode with null, so
        // the app does not stay in the mode that could not be interrupted.
        AppModes.AppMode.NextMode(null);
      }
    }

    /// <summary>
    /// Runs on the first access to Commands, after the static command fields are initialized. From
    /// then on, LibCommands availability queries use the same mode-based check as the commands
    /// declared here.
    /// </summary>
    static Commands() {
      LibCommands.QueryCommand += CanExecuteCommandBase;
    }

    /// <summary>
    /// ToolStrip の MenuCommand バインド
    /// </summary>
    /// <param name="items">項目</param>
    public static void BindMenuCommand(IEnumerable<ToolStripItem> items) {
      // A null collection is ignored, so callers may pass null without binding anything.
      if (items == null) {
        return;
      }

      // Both LibCommands and Commands are passed, so menu items can bind to commands declared in
      // either class.
      CommandUtil.BindMenuCommand(new[] { typeof(LibCommands), typeof(Commands) }, items, null);
    }

    /// <summary>
    /// タブ別命令チェック
    /// </summary>
    private static void CanExecuteCommandBase(object sender, CanExecuteRelayEventArgs e) {
      // Starting from false means every command is disabled when there is no current mode. The
      // current mode's QueryCommand may then set CanExecute to true for the commands it supports.
      e.CanExecute = false;
      if (AppModes.AppMode.Current != null) {
        AppModes.AppMode.Current.QueryCommand(e);
      }
    }

  }
}
