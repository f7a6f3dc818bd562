using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ragnarok;
using Ragnarok.Presentation.Extra.Entity;
using WhaleWatcher.View;

namespace WhaleWatcher
{
	public class App : Application
	{
		public App()
		{
			// 未処理の例外をキャッチし、ログを残す。
			this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
			try
			{
				this.Start();
			}
			catch (Exception ex)
			{
				Log.FatalException(ex, "未処理の例外が発生しました。");
				throw;
			}
		}

		internal void Start()
		{
			// アプリケーションの共通設定読み込み
			Global.Initialize();

			// メイン画面
			MainWindow main = new MainWindow(Global.MainViewModel);
			main.Show();
			this.MainWindow = main;
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			Log.FatalException(e.Exception, "未処理の例外が発生しました。");
		}


		protected override void OnExit(ExitEventArgs e)
		{
			Global.Uninitialize();
			base.OnExit(e);

			// リーク検出
			GC.Collect();
			EntityObject[] insts = EntityObject.GetInstanceList();
			int expected = 67;
			if (insts.Count() > expected)
			{
				Ragnarok.Presentation.DialogUtil.ShowError(string.Format("エフェクトがリークしている可能性があります。{0}個", insts.Count() - expected));
			}
		}

		// アプリケーションのエントリポイントを形成する Main メソッド。
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		[STAThread]
		public static void Main()
		{
			App app = new App();
			app.Run();
		}
	}
}
