using System;
using System.Linq;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Forms.Utility;
using Ragnarok.ObjectModel;
using WhaleLibrary;
using WhaleWatcher.AppModes;
using WhaleWatcher.Effects;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.View;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher
{
    /// <summary>
    /// プログラム全体で使うオブジェクトです。
    /// </summary>
    /// <remarks>
    /// The objects that LibGlobal also names are held there; the members here forward to them.
    /// </remarks>
    public static class Global
    {
        /// <summary>
        /// 公開用のビルドかどうかです。デバッグビルドでは開発用の機能が使えます。
        /// </summary>
#if DEBUG
        public static bool IsPublished { get { return false; } }
#else
        public static bool IsPublished { get { return true; } }
#endif

        public static Settings Settings { get; private set; }
        public static NotifyCollection<UsiEngineData> EngineDataList { get; private set; }
        public static SoundManager SoundManager { get; private set; }
        public static InfoFormViewModel InfoFormViewModel { get; private set; }

        public static Uri BaseDir { get { return LibGlobal.AsmDir; } }
        public static MoveNodeTree NodeTree { get { return LibGlobal.NodeTree; } }
        public static MainViewModel MainViewModel { get { return LibGlobal.MainBoardModel; } }
        public static EffectManager EffectManager { get { return LibGlobal.EffectManager; } }
        public static AutoPlayManager AutoPlayManager { get { return LibGlobal.AutoPlayManager; } }
        public static FrameTimer FrameTimer { get { return LibGlobal.FrameTimer; } }
        public static GLShogiElement ShogiElement { get { return LibGlobal.ShogiElement; } }
        public static System.Windows.Forms.Form MainWindow { get { return LibGlobal.MainWindow; } }

        public static void ShowError(Exception ex, string message)
        {
            LibGlobal.ShowError(ex, message);
        }

        /// <summary>
        /// 設定を読み込み、棋譜や各種の管理オブジェクトを作ります。
        /// </summary>
        public static void Initialize()
        {
            Settings = Settings.Load();
            EngineDataList = new NotifyCollection<UsiEngineData>();
            Settings.AS_EngineDataList.ForEach(EngineDataList.Add);
            SoundManager = new SoundManager();
            InfoFormViewModel = new InfoFormViewModel();

            LibGlobal.NodeTree = new MoveNodeTree();
            LibGlobal.MainBoardModel = new MainViewModel(Settings, LibGlobal.NodeTree);
            LibGlobal.GameModel = new GameModel();
            LibGlobal.AutoPlayManager = new AutoPlayManager();
            LibGlobal.ThinkTimeManager = new ThinkTimeManager();
            LibGlobal.DebugFormViewModel = new DebugFormViewModel();
            LibGlobal.FrameTimer = new FrameTimer(RenderingQualityUtil.GetFPS(Settings.SD_RenderingQuality));
        }

        /// <summary>
        /// モードとエンジンを止め、設定を保存します。
        /// </summary>
        public static void Uninitialize()
        {
            AppMode.NextMode(null);

            if (LibGlobal.FrameTimer != null)
                LibGlobal.FrameTimer.Stop();
            if (LibGlobal.AutoPlayManager != null)
                LibGlobal.AutoPlayManager.Dispose();

            if (Settings != null)
            {
                Settings.AS_EngineDataList = EngineDataList.ToList();
                Settings.Save();
            }
        }

        /// <summary>
        /// メインウィンドウとその盤面、エフェクトを公開します。
        /// </summary>
        public static void SetMainForm(MainForm form)
        {
            LibGlobal.MainWindow = form;
            LibGlobal.ShogiElement = form.ShogiElement;
            LibGlobal.EffectManager = form.EffectManager;
        }
    }
}
