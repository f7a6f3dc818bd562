/*
 * Runs analysis mode by keeping one USI engine thinking without limit on the current board and
 * keeping its think reports in ranked order. StartAnalyzeMode sets Engine, which subscribes to
 * ThinkReportChanged and, through the Engine property handler, clears auto-play and the report
 * list. StartAnalyze asks the engine to stop, and OnEngineStopped then sends the MultiPV count and
 * restarts infinite thinking on the UI thread. Incoming reports are marshalled to the UI thread,
 * kept to one per first move, inserted by priority, and fed to the evaluation value and auto-play.
 * The stopCount field lets only one stop-and-restart cycle run at a time.
 */
using System;
using System.Linq;
using System.Threading;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Presentation;
using Ragnarok.Shogi;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.Usi.Engine;

namespace WhaleWatcher.AppModes
{
	/// <summary>
	/// 解析モードを扱うViewModel
	/// </summary>
	public sealed class AnalyzeModeViewModel : NotifyObject
	{
		private readonly Settings settings;
		private readonly AutoPlayManager autoPlayManager;

		private UsiComputerEngine cengine;

		/// <summary>
		/// Holds 0 when idle and 1 while a stop-and-restart is pending. StartAnalyze sets it with
		/// CompareExchange and OnEngineStopped sets it back to 0.
		/// </summary>
		private int stopCount;

		public AnalyzeModeViewModel(Settings settings, AutoPlayManager manager)
		{
			this.settings = settings;
			this.autoPlayManager = manager;
			this.ReportList = new NotifyCollection<UsiThinkReport>();
			this.AddPropertyChangedHandler("Engine", (_, __) => this.OnEngineChanged());
			this.AddPropertyChangedHandler("MultiPVCount", (_, __) => this.OnMultiPVCountChanged());
			this.AddDependModel(settings);
		}

		// ==============================
		// 公開 プロパティ
		// ==============================

		public Board CurrBoard
		{
			get { return this.GetValue<Board>("CurrBoard"); }
			private set { this.SetValue("CurrBoard", value); }
		}

		public bool UseMultiPV
		{
			get { return this.GetValue<bool>("UseMultiPV"); }
			set { this.SetValue("UseMultiPV", value); }
		}

		[DependOnProperty(typeof(Settings), "AS_AnalyzeMultiPVCount")]
		public int InternalMultiPVCount
		{
			get { return this.settings.AS_AnalyzeMultiPVCount; }
			set { this.settings.AS_AnalyzeMultiPVCount = value; }
		}

		[DependOnProperty("InternalMultiPVCount")]
		[DependOnProperty("UseMultiPV")]
		public int MultiPVCount
		{
			// If UseMultiPV is false this gives 1 whatever the setting holds. If it is true and
			// the setting is 3, it gives 3. While UseMultiPV is false the setter does nothing, so
			// the stored setting is kept.
			get { return !this.UseMultiPV ? 1 : this.InternalMultiPVCount; }
			set
			{
				if (this.UseMultiPV)
				{
					this.InternalMultiPVCount = value;
				}
			}
		}

		public NotifyCollection<UsiThinkReport> ReportList
		{
			get { return this.GetValue<NotifyCollection<UsiThinkReport>>("ReportList"); }
			private set { this.SetValue("ReportList", value); }
		}

		public UsiComputerEngine Engine
		{
			get { return this.cengine; }
			private set
			{
				// The handler is swapped under the lock so that reports from a replaced engine no
				// longer reach this object. Engine is raised only on a real change.
				using (this.LazyLock())
				{
					if (this.cengine != value)
					{
						if (this.cengine != null)
						{
							this.cengine.ThinkReportChanged -= this.engine_ThinkReportChanged;
						}
						this.cengine = value;
						if (this.cengine != null)
						{
							this.cengine.ThinkReportChanged += this.engine_ThinkReportChanged;
						}
						this.RaisePropertyChanged("Engine");
					}
				}
			}
		}

		// ==============================
		// プロパティハンドラ
		// ==============================

		private void OnEngineChanged()
		{
			// This also runs when StopAnalyzeMode sets Engine to null.
			this.autoPlayManager.StopAndClearAutoPlay();
			this.ReportList.Clear();
			if (this.Engine != null)
			{
				this.Engine.RaiseAllPropertyChanged(this.Engine);
			}
		}

		private void OnMultiPVCountChanged()
		{
			// Nothing happens until a board has been sent. force is true because the board itself
			// has not changed, so BoardEquals would otherwise skip it.
			if (this.CurrBoard != null)
			{
				this.StartAnalyze(this.CurrBoard, true);
			}
		}

		// =============================
		// 公開メソッド
		// =============================

		private void engine_ThinkReportChanged(object sender, UsiThinkReportChangedEventArgs e)
		{
			// ReportList and the main view model are changed only inside this UI-thread callback.
			Ragnarok.Forms.FormsUtil.UIProcess(() => 
			{
				if (e.IsCleared)
				{
					this.ReportList.Clear();
				}
				else
				{
					UsiThinkReport addedReport = e.AddedReport;
					// 不完全な読み筋
					if (addedReport.PVSeq == null || !addedReport.PVSeq.Any())
					{
						return ;
					}

					// A newer report for the same first move replaces the older one.
					this.ReportList.RemoveIf(c => c.PVMove == addedReport.PVMove);

					// 追加位置決定
					UsiPriorityComparer comparer = new UsiPriorityComparer();
					int insertId;
					// Scans for the first entry the new report ranks at or before, so ties go in
					// front. With [A, B, C] and a new report ranking between A and B, insertId is
					// 1. If it ranks below all of them, it is appended.
					for (insertId = 0; insertId < this.ReportList.Count; ++insertId)
					{
						// 見つかったらここを抜ける
						if (comparer.Compare(addedReport, this.ReportList[insertId]) <= 0)
						{
							break;
						}
					}
					this.ReportList.Insert(insertId, addedReport);
					if (AppMode.CurrentType == AppModeType.Analyze)
					{
						// 検討モードなら評価値をいじる
						UsiScore score = this.ReportList[0].Score.Absolute;
						// After insertion, index 0 is always the best-ranked report.
						Global.MainViewModel.EvaluationValue = score.Value;
					}

					this.AddAutoPlay(addedReport);
				}
				return;
			});
		}

		public void StartAnalyzeMode(UsiComputerEngine cengine)
		{
			this.Engine = cengine;
			this.CurrBoard = null;
			// PVの数を取得し
			this.UseMultiPV = cengine != null && cengine.HasMultiPV;
			this.stopCount = 0;
			this.autoPlayManager.ResetAutoPlayBaseTime();
			Global.InfoFormViewModel.SelectedTabIndex = 1;
		}

		public void StopAnalyzeMode()
		{
			Global.InfoFormViewModel.SelectedTabIndex = 0;
			this.autoPlayManager.StopAndClearAutoPlay();
			this.stopCount = 0;
			this.CurrBoard = null;
			// Clearing Engine last unsubscribes the handler and, through OnEngineChanged, clears
			// the reports.
			this.Engine = null;
		}

		/// <summary>
		/// Throws outside analysis mode. It returns quietly if the engine is not in a game, if the
		/// board is unchanged and force is false, or if a restart is already pending. In that last
		/// case the board is dropped, not queued.
		/// </summary>
		public void StartAnalyze(Board board, bool force)
		{
			if (this.cengine == null)
			{
				throw new InvalidOperationException("検討モード中ではありません。");
			}

			if (this.cengine.State != UsiEngineState.InTheGame)
			{
				return;
			}

			if (!force && Board.BoardEquals(this.CurrBoard, board))
			{
				return;
			}

			if (Interlocked.CompareExchange(ref this.stopCount, 1, 0) != 0)
			{
				return;
			}
			// The board is cloned so that later edits by the caller cannot change it. The stop
			// callback reads CurrBoard only when the stop completes.
			this.CurrBoard = board.Clone();
			// 思考を停止
			this.cengine.StopThink((_, __) => this.OnEngineStopped(this.CurrBoard));
		}

		// ==============================
		// プライベートメソッド
		// ==============================

		private void OnEngineStopped(Board board)
		{
			// The engine may have been cleared by StopAnalyzeMode while it was stopping. Both
			// branches reset stopCount so that StartAnalyze can run again.
			if (this.cengine != null)
			{
				// multi pv 数を設定
				this.cengine.SendMultiPV(this.MultiPVCount);

				// 局面を送信して、思考を開始する。
				WPFUtil.UIProcess(() =>
				{
					Global.AutoPlayManager.StopAndClearAutoPlay();
					Global.EffectManager.ChangeMoveCount(board.MoveCount);
					this.cengine.StartThinkInfinite(board);
					// The reset comes after StartThinkInfinite, so a new StartAnalyze cannot begin
					// before thinking has started.
					Interlocked.Exchange(ref this.stopCount, 0);
				});
			}
			else
			{
				Interlocked.Exchange(ref this.stopCount, 0);
			}
		}

		private void AddAutoPlay(UsiThinkReport report)
		{
			if (report == null)
			{
				return;
			}

			// The PV is replayed from a clone of the node tree's current board, not from
			// CurrBoard.
			AutoPlayEx autoPlay = AutoPlayEx.CreateForFantasy(Global.NodeTree.Board.Clone(), report.PVSeq);
			autoPlay.Value = report.Score.Absolute.Value;
			autoPlay.Nodes = report.Nodes;
			autoPlay.MultiPV = report.MultiPV;

			this.autoPlayManager.AddAutoPlay(autoPlay);
		}
	}
}
