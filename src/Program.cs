using System;
using System.Threading;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using WhaleLibrary;
using WhaleWatcher.AppModes;
using WhaleWatcher.View;

namespace WhaleWatcher
{
    /// <summary>
    /// アプリケーションの開始点です。
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // 未処理の例外をキャッチし、ログを残す。
            Application.ThreadException += (_, e) => Log.FatalException(e.Exception, "未処理の例外が発生しました。");
            AppDomain.CurrentDomain.UnhandledException += (_, e) => Log.FatalException((Exception)e.ExceptionObject, "未処理の例外が発生しました。");

            try
            {
                Application.EnableVisualStyles();
                FormsUtil.Initialize();

                // アプリケーションの共通設定読み込み
                Global.Initialize();

                // メイン画面
                var mainForm = new MainForm(Global.MainViewModel);
                // Mono does not fill the docked children of an auto-sized form, which would cut
                // off the board; MainForm.OnLoad sets the size itself.
                mainForm.AutoSize = false;
                AppMode.NextMode(null);
                LibGlobal.FrameTimer.Start();
                Application.Run(mainForm);

                Global.Uninitialize();
            }
            catch (Exception ex)
            {
                Log.FatalException(ex, "未処理の例外が発生しました。");
                throw;
            }
        }
    }
}
