/*
 * Runs analysis mode. A set of engines is prepared, and then each one thinks without limit on the
 * node tree's current position; whenever that position changes, the engine is stopped and
 * restarted. The constructor wires up engine and board events. OnModeStarted prepares every
 * engine, and once all of them succeed, OnAnalyzeStarted opens the results form and forces the
 * first board update. UpdateBoard passes changed positions to UpdateBoardUI, which stops each
 * engine and restarts it from OnEngineStopped, with stopList allowing one pending stop per engine.
 * Think reports are moved to the UI thread, stored in ReportList with one slot per engine, and
 * turned into replayable variations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Input;
using Ragnarok.Shogi;

using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.Usi.Engine;
using WhaleWatcher.View;

namespace WhaleWatcher.AppModes
{
    /// <summary>
    /// 検討モードを表すクラスです。
    /// </summary>
    public sealed class AppAnalyzeMode2 : AppMode
	{

		#region GotoAnalyzeMode

		/// <summary>
		/// 検討モードに入る処理です。
		/// </summary>
		public static void GotoAnalyzeMode(IEnumerable<UsiEngine> engines)
		{
			try
			{
				var mode = new AppAnalyzeMode2(engines);
				NextMode(mode);
			}
			catch(Exception exc)
			{
				// Construction fails on a null, empty or unsupported engine list; the error is
				// shown and the mode is not entered.
				Global.ShowError(exc, "検討開始に失敗しました。");
			}
		}

		#endregion

		#region Init/Fini/Start/Stop

		private UsiEngineHolder holder = new UsiEngineHolder();

		/// <summary>
		/// このクラスの新しいインスタンスを初期化します。
		/// </summary>
		private AppAnalyzeMode2(IEnumerable<UsiEngine> engines)
			: base(AppModeType.Analyze)
		{
			// At least one engine is required.
			if(engines == null || !engines.Any())
			{
				throw new WhaleWatcherException("検討用のエンジンが正しくありません。");
			}

			this.EngineList = new List<UsiEngine>();
			this.ReportList = new List<UsiThinkReport>();
			this.CurrBoard = new Board();
			// Holds one stop-pending flag per engine, indexed like EngineList.
			this.stopList = new bool[engines.Count()];
			engines.ForEachWithIndex(delegate(UsiEngine engine, int i)
			{
				// Only computer engines and null engines are accepted; any other kind aborts
				// construction.
				if(!(engine is UsiComputerEngine) && !(engine is UsiNullEngine))
				{
					throw new WhaleWatcherException(string.Format("'{0}': 検討用のエンジンが正しくありません。", engine.Name));
				}
				// The lambda captures the engine's position i, so the handler knows which report
				// slot to fill.
				engine.ThinkReportChanged += delegate(object _, UsiThinkReportChangedEventArgs e)
				{
					this.engine_ThinkReportChanged(i, e);
				};
				engine.Disconnected += this.engine_Disconnected;
				this.EngineList.Add(engine);
			});
			// Whole-board changes and single-piece changes both lead to the same non-forced
			// update.
			Global.NodeTree.BoardChanged += this.OnBoardChanged;
			Global.NodeTree.BoardPieceChanged += this.OnBoardChanged;
		}

		protected override void OnDisposed(bool disposing)
		{
			if(disposing)
			{
				Global.NodeTree.BoardPieceChanged -= this.OnBoardChanged;
				Global.NodeTree.BoardChanged -= this.OnBoardChanged;
				if(this.analyzeForm != null)
				{
					this.analyzeForm.Dispose();
					this.analyzeForm = null;
				}
				foreach(UsiEngine engine in this.EngineList)
				{
					if(engine != null)
					{
						engine.Disconnected -= this.engine_Disconnected;
						engine.Dispose();
					}
				}
				this.EngineList.Clear();
			}
		}

		void engine_Disconnected(object sender, EventArgs e)
		{
			var engine = sender as UsiEngine;
			// Ignores events from engines that are already disposed, and disconnects that happen
			// before the mode has started.
			if(engine == null || engine.IsDisposed) return;
			if(!this.IsModeStarted)
			{
				return;
			}

			// Each reconnect uses a fresh holder. Analysis restarts only when WaitEngine returns
			// true, and the update is forced so the engine receives the position even though it
			// has not changed.
			this.holder = new UsiEngineHolder();
			this.holder.StartInit(engine);
			if(this.holder.WaitEngine())
			{
				this.UpdateBoard(Global.NodeTree.Board, true);
			}
		}

		void OnBoardChanged(object sender, EventArgs e)
		{
			// The update is not forced, so a notification that leaves the position equal to
			// CurrBoard starts no new search.
			this.UpdateBoard(Global.NodeTree.Board, false);
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// エンジンの一覧を取得します。
		/// </summary>
		public List<UsiEngine> EngineList
		{
            // Stored through the base class under a string key; the setter is private, so the list
            // instance is set once in the constructor.
            get { return this.GetValue<List<UsiEngine>>("EngineList"); }
			private set { this.SetValue("EngineList", value); }
		}

		/// <summary>
		/// 現在評価している局面を取得します。
		/// </summary>
		public Board CurrBoard
		{
            get { return this.GetValue<Board>("CurrBoard"); }
            private set { this.SetValue("CurrBoard", value); }
		}

		/// <summary>
		/// 思考結果の一覧を取得します。
		/// </summary>
		public List<UsiThinkReport> ReportList
		{
			get { return this.GetValue<List<UsiThinkReport>>("ReportList"); }
			private set { this.SetValue("ReportList", value); }
		}

		#endregion

		#region イベントハンドラ

		private void engine_ThinkReportChanged(int index, UsiThinkReportChangedEventArgs e)
		{
			// All list and form work runs on the UI thread through FormsUtil.UIProcess.
			FormsUtil.UIProcess(delegate()
			{
				if(e.IsCleared)
				{
					// A clear from any engine empties the reports of every engine.
					this.ReportList.Clear();
				}
				else
				{
					var report = e.AddedReport;
					// Reports without a principal variation are dropped.
					if(report.PVSeq == null || !report.PVSeq.Any())
					{
						return;
					}
					// Only the first line is kept: a MultiPV of 1, or of 0 or less, passes, while
					// 2 and above are dropped.
					if(0 < report.MultiPV && report.MultiPV != 1)
					{
						return;
					}

					// Pads with null so that every engine index has a slot; for example, with four
					// engines and an empty list, four nulls are added before the first report is
					// stored.
					while(ReportList.Count() < EngineList.Count())
					{
						this.ReportList.Add(null);
					}

					// MultiPV is overwritten with the one-based slot number, so the report from
					// engine index 2 carries 3 from here on, including in its variation.
					report.MultiPV = index + 1;
					this.ReportList[index] = report;

					// Only the first engine drives the main window's evaluation score, and only
					// while analysis is the current mode.
					if(index == 0 && AppMode.CurrentType == AppModeType.Analyze)
					{
						var s = this.ReportList[0].Score;
						Global.MainViewModel.EvaluationScore = s.Absolute;
					}
					this.AddAutoPlay(report);
				}

				if(analyzeForm != null)
				{
					// The form receives an array copy, so later changes to the list do not alter
					// what it shows.
					this.analyzeForm.ReportListUpdated(ReportList.ToArray());
				}
			});
		}

		#endregion

		#region OnModeStarted/OnModeStopped

		protected override void OnModeStarted()
		{
			Log.Info("検討モードを開始します。");

			// Counts down successful preparations; Interlocked is used because the callbacks may
			// run concurrently.
			var count = EngineList.Count();
			foreach(UsiEngine engine in this.EngineList)
			{
				// Copied so that each callback refers to its own engine rather than to a shared
				// loop variable.
				var preparingEngine = engine;
				engine.PrepareGame(delegate(object _, UsiEngineStateEventArgs e)
				{
					if(e.Exception != null)
					{
						// A failed engine reports an error and never decrements the count, so
						// analysis does not start.
						this.OnEngineFailed(preparingEngine);
						return;
					}

					var remaining = Interlocked.Decrement(ref count);
					if(remaining == 0)
					{
						// Reached only by the callback that brings the count to zero.
						OnAnalyzeStarted();
					}
				});
			}
		}

		private void OnEngineFailed(UsiEngine engine)
		{
			// {0} is a line break and {1} is the engine name.
			ModeUtil.OnError(string.Format("エンジン名 '{1}'{0}{0}検討モードの開始に失敗しました。",
				Environment.NewLine, engine.Name));
		}

		private void OnAnalyzeStarted()
		{
			FormsUtil.UIProcess(delegate()
			{
				Global.NodeTree.RemoveCurrentSpecialMove();
				Global.AutoPlayManager.ResetAutoPlayBaseTime();	// 時間計測リセット。
				if(Global.EffectManager != null)
				{
					Global.EffectManager.InTheGame = true;
				}
				this.analyzeForm = new AnalyzeForm2();
				// Closing the results window ends the mode.
				this.analyzeForm.HandleDestroyed += this.analyzeForm_HandleDestroyed;
				this.analyzeForm.Show(Global.MainWindow);

				// Must be set before the forced update, because UpdateBoard returns at once while
				// this flag is false.
				this.analyzeStarted = true;
				this.UpdateBoard(Global.NodeTree.Board, true);
			});
		}

		void analyzeForm_HandleDestroyed(object sender, EventArgs e)
		{
			NextMode(null);
		}

		protected override void OnModeStopped()
		{
			// Cleanup errors are only logged, so the stop always finishes and logs its message.
			try
			{
				Global.AutoPlayManager.StopAndClearAutoPlay();
				if(this.analyzeForm != null)
				{
					this.analyzeForm.Dispose();
					this.analyzeForm = null;
				}
			}
			catch(Exception exc)
			{
				Log.ErrorException(exc, "検討終了に失敗しました。");
			}
			Log.Info("検討モードが終了しました。");
		}

		#endregion

		#region フィールド

		private AnalyzeForm2 analyzeForm;
		/// <summary>
		/// Stays false until OnAnalyzeStarted; until then, board changes are ignored.
		/// </summary>
		private bool analyzeStarted;

		#endregion

		#region 局面の変更

		private void UpdateBoard(Board board, bool force)
		{
			// The null check sits outside the try, so the exception reaches the caller instead of
			// ModeUtil.OnError.
			if(board == null) throw new ArgumentNullException("board");

			try
			{
				if(!this.analyzeStarted) return;

				// 局面が変更された時のみ局面更新。
				if(!force && Board.BoardEquals(this.CurrBoard, board)) return;
				Log.Debug("analyze mode: UpdateBoard");

				FormsUtil.UIProcess(delegate()
				{
					this.UpdateBoardUI(board);
				});
			}
			catch(Exception exc)
			{
				ModeUtil.OnError(exc, "検討開始に失敗しました。");
			}
		}

		private void UpdateBoardUI(Board board)
		{
			if(this.IsDisposed) return;

			// Stores a clone, so later edits to the node tree's board do not change the position
			// being analyzed.
			this.CurrBoard = board.Clone();
			// Clears the variations built from the old position.
			Global.AutoPlayManager.StopAndClearAutoPlay();
			Global.EffectManager.ChangeMoveCount(board.MoveCount);

			for(int i = 0; i < EngineList.Count(); i++)
			{
				bool lockTaken = false;
				try
				{
					Monitor.Enter(this.stopList, ref lockTaken);
					// Copied so that each stop callback keeps its own index.
					var index = i;
					// An engine whose stop is still pending is not stopped again. Its callback
					// reads CurrBoard only when it runs, so it picks up the newest position.
					if(stopList[index])
					{
						continue;
					}
					stopList[index] = true;
					EngineList[index].StopThink(delegate
					{
						this.OnEngineStopped(index, CurrBoard);
					});
				}
				finally
				{
					if(lockTaken) Monitor.Exit(this.stopList);
				}
			}
		}

		/// <summary>
		/// True from the StopThink request until OnEngineStopped restarts the engine; accessed only
		/// under a lock on the array itself.
		/// </summary>
		private bool[] stopList;

		private void OnEngineStopped(int index, Board board)
		{
			if(this.IsDisposed) return;

			// Restarts an unlimited search on the given board, then clears the flag so that the
			// next board change can stop this engine again.
			EngineList[index].StartThinkInfinite(board);
			bool lockTaken = false;
			try
			{
				Monitor.Enter(this.stopList, ref lockTaken);
				stopList[index] = false;
			}
			finally
			{
				if(lockTaken) Monitor.Exit(this.stopList);
			}
		}
		#endregion

		#region 自動再生追加処理

		private void AddAutoPlay(UsiThinkReport report)
		{
			if(report == null) return;

			// The variation starts from a clone of the node tree's current board and plays the
			// report's PV.
			var autoPlay = AutoPlayEx.CreateForFantasy(Global.NodeTree.Board.Clone(), report.PVSeq);
			var score = report.Score.Absolute.Clone();
			var name = report.Engine.Name ?? String.Empty;
			// A null name becomes empty, and the label is cut with HankakuSubstring to 7.
			score.Name = Ragnarok.Util.HankakuSubstring(name, 7);
			autoPlay.Score = score;
			autoPlay.Nodes = report.Nodes;
			// Carries the slot number set in engine_ThinkReportChanged, not the engine's own
			// MultiPV.
			autoPlay.MultiPV = report.MultiPV;
			Global.AutoPlayManager.AddAutoPlay(autoPlay);
		}

		#endregion

		#region OnInterrupt/OnCanExecuteRelayCommand

		/// <summary>
		/// 中断動作が発生した時に呼ばれます。
		/// </summary>
		public override void OnInterrupt()
		{
			// An interrupt only stops a playing variation; when nothing is playing, it leaves the
			// mode.
			if(Global.AutoPlayManager.IsPlaying)
			{
				Global.AutoPlayManager.StopAutoPlay();
			}
			else
			{
				NextMode(null);
			}
		}

		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			// The base rules apply first, and then Interrupt and ToggleAutoPlay are always enabled
			// in this mode.
			base.OnQueryCommand(e);
			if(e.Command == Command.Commands.Interrupt ||
				e.Command == Command.Commands.ToggleAutoPlay)
			{
				e.CanExecute = true;
			}
		}
		#endregion

	}
}
