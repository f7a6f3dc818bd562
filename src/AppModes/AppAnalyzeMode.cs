/*
 * Enters analysis mode with a set of USI engines through a static entry point that shows any
 * failure as an error dialog. Once analysis has started, it pushes the shared node tree's board to
 * the engines.
 */
using System;
using System.Collections.Generic;
using Ragnarok.Forms;
using WhaleLibrary;
using WhaleLibrary.Usi;
using WhaleWatcher.Usi;

namespace WhaleWatcher.AppModes
{
	/// <summary>
	/// 検討モードです。
	/// </summary>
	public sealed class AppAnalyzeMode : AppAnalyzeModeBase
	{
		/// <summary>
		/// 検討モードへの移行処理を行います。
		/// </summary>
		/// <param name="engines">使用するエンジン。</param>
		public static void GotoAnalyzeMode(IEnumerable<UsiEngine> engines)
		{
			try {
				AppMode.NextMode(new AppAnalyzeMode(engines));
			} catch (Exception ex) {
				LibGlobal.ShowError(ex, "検討開始に失敗しました。");
			}
		}

		private AppAnalyzeMode(IEnumerable<UsiEngine> engines)
			: base(AppModeType.Analyze, engines)
		{
		}

		protected override void OnAnalyzeStarted()
		{
			base.OnAnalyzeStarted();
			this.UpdateBoard(LibGlobal.NodeTree.Board, true);
		}
	}
}
