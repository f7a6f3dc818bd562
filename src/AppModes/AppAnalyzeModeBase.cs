/*
 * Runs one or more USI engines in infinite analysis of whatever position the node tree is showing,
 * and feeds their think reports back to the main board, the node tree and a separate analysis
 * form. The constructor keeps only computer engines; a single engine switches to single mode,
 * where MultiPV lines share one engine. Once every engine has finished PrepareGame, the form opens
 * and board changes begin to restart the engines. Each restart stops the engine's think, sends
 * MultiPV, then starts an infinite think on CurrBoard. Reports are slotted into ReportList and
 * pushed out as arrows, PV info, the evaluation score and auto-play lines.
 */
namespace WhaleWatcher.AppModes
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Drawing;
	using System.Windows.Forms;
	using Ragnarok;
	using Ragnarok.ObjectModel;
	using Ragnarok.Forms;
	using Ragnarok.Forms.Shogi;
	using Ragnarok.Forms.Shogi.View;
	using Ragnarok.Forms.Input;
	using Ragnarok.Shogi;
	using WhaleLibrary;
	using WhaleLibrary.Model;
	using WhaleLibrary.Usi;
	using WhaleLibrary.Usi.Engine;
	using WhaleWatcher.Model;
	using WhaleWatcher.Usi;
	using WhaleWatcher.Usi.Engine;
	using WhaleLibrary.Command;
	using Model = WhaleWatcher.Model;
	using ViewModel = WhaleWatcher.ViewModel;
	using WhaleWatcher.View;

	/// <summary>
	/// 解析モードの基底クラスです。
	/// </summary>
	public class AppAnalyzeModeBase: AppMode
	{
		/// <summary>
		/// Shared with AnalyzeForm; MultiPVCount, EngineList, IsSingleMode and the think limit all
		/// live here.
		/// </summary>
		private readonly ViewModel.AnalyzeFormViewModel model;
		private AnalyzeForm analyzeForm;
		/// <summary>
		/// Stays false until every engine is prepared; UpdateBoard ignores boards before then.
		/// </summary>
		private bool analyzeStarted;
		/// <summary>
		/// Per engine: a StopThink is pending. Sized by the raw engine count, which is never less
		/// than EngineList.Count. The lock on this array also guards restartList.
		/// </summary>
		private bool[] stopList;
		/// <summary>
		/// Per engine: start a new infinite think once the pending stop completes.
		/// </summary>
		private bool[] restartList;
		
		/// <summary>
		/// 単一モードか否かを取得します｡
		/// </summary>
		[DependOnProperty(typeof(ViewModel.AnalyzeFormViewModel), "IsSingleMode")]
		public bool IsSingleMode
		{
			get { return model.IsSingleMode; }
			private set { model.IsSingleMode = value; }
		}
		public UsiEngine Engine
		{
			get { return EngineList.FirstOrDefault(); }
		}
		/// <summary>
		/// エンジン一覧を取得します。
		/// </summary>
		[DependOnProperty(typeof(ViewModel.AnalyzeFormViewModel), "EngineList")]
		public List<UsiEngine> EngineList
		{
			get { return model.EngineList; }
			private set { model.EngineList = value; }
		}
		/// <summary>
		/// 現在の局面を取得します。
		/// </summary>
		public Board CurrBoard
		{
			get { return GetValue<Board>("CurrBoard"); }
			private set { SetValue("CurrBoard", value); }
		}
		[DependOnProperty(typeof(ViewModel.AnalyzeFormViewModel), "MultiPVCount")]
		public int MultiPVCount
		{
			get { return model.MultiPVCount; }
			private set { model.MultiPVCount = value; }
		}
		/// <summary>
		/// 報告リストを取得します。
		/// </summary>
		public List<UsiPriorityReport> ReportList
		{
			get { return GetValue<List<UsiPriorityReport>>("ReportList"); }
			private set { SetValue("ReportList", value); }
		}
		
		protected AppAnalyzeModeBase(AppModeType mode, IEnumerable<UsiEngine> engines) : base(mode)
		{
			// Rejects null input and input made only of null engines; at least one real engine is
			// needed.
			if (engines == null || engines.All(e => e is UsiNullEngine))
			{
				throw new WhaleWatcherException("検討用のエンジンが正しくありません。");
			}
			this.model = new ViewModel.AnalyzeFormViewModel(Global.Settings);
			this.ReportList = new List<UsiPriorityReport>();
			this.CurrBoard = new Board();
			this.IsSingleMode = false;
			this.stopList = new bool[engines.Count()];
			this.restartList = new bool[engines.Count()];
			// 探索エンジン一覧を作成
			engines.ForEachWithIndex((engine, i) =>
			{
				if (engine is UsiNullEngine)
				{
					// Nullエンジンの場合は無視
					return;
				}
				// Any engine that is neither a null engine nor a computer engine throws, so Count
				// before Add is this engine's position in EngineList.
				var cengine = engine as UsiComputerEngine;
				if (cengine != null)
				{
					// The index into EngineList, which leaves out the none engines.
					var index = this.EngineList.Count;
					// The index is captured per engine so that its reports land in its own
					// ReportList slot.
					cengine.ThinkReportChanged += new EventHandler<UsiThinkReportChangedEventArgs>((_, e) => engine_ThinkReportChanged(index, e));
					cengine.Disconnected += new EventHandler(engine_Disconnected);
					this.EngineList.Add(cengine);
				}
				else
				{
					throw new WhaleWatcherException(string.Format("'{0}': 検討用のエンジンが正しくありません。", engine.Name));
				}
			});
			var cengines = engines.OfType<UsiComputerEngine>().Where(e => e != null).ToList();
			// With exactly one computer engine, MultiPV lines replace per-engine slots.
			if (cengines.Count() == 1)
			{
				SetupMultiPV(cengines.FirstOrDefault());
			}
			// モデルを依存モデルに追加します｡
			this.AddDependModel(this.model);
			LibGlobal.NodeTree.ViewBoardChanged += OnViewBoardChanged;
		}
		
		private void OnViewBoardChanged(object sender, EventArgs e)
		{
			UpdateBoard(LibGlobal.NodeTree.Board, false);
		}
		
		private void SetupMultiPV(UsiComputerEngine cengine)
		{
			this.IsSingleMode = true;
			this.model.UseMultiPV = cengine.HasMultiPV;
			// A MultiPVCount change forces a restart on the same board so the new MultiPV value
			// gets sent.
			this.model.AddPropertyChangedHandler("MultiPVCount", (_, __) => UpdateBoard(CurrBoard, true));
		}
		
		protected override void OnDisposed(bool disposing)
		{
			if (disposing)
			{
				LibGlobal.NodeTree.ViewBoardChanged -= OnViewBoardChanged;
				if (this.analyzeForm != null)
				{
					this.analyzeForm.Dispose();
					this.analyzeForm = null;
				}
				foreach (var engine in this.EngineList)
				{
					if (engine != null)
					{
						engine.Disconnected -= new EventHandler(engine_Disconnected);
						engine.Dispose();
					}
				}
				this.EngineList.Clear();
			}
		}
		
		private void engine_Disconnected(object sender, EventArgs e)
		{
			var engine = sender as UsiEngine;
			if (engine == null)
			{
				return;
			}
			if (!this.IsModeStarted)
			{
				return;
			}
			// In multi-engine mode one disconnect is tolerated silently.
			if (this.IsSingleMode)
			{
				ModeUtil.OnError("検討用のエンジンが切断しました。( ;∀;)");
			}
		}
		
		private void engine_ThinkReportChanged(int index, UsiThinkReportChangedEventArgs e)
		{
			FormsUtil.UIProcess(() =>
			{
				if (e.IsCleared)
				{
					// In single mode all slots belong to the one engine, so the whole list is
					// emptied; otherwise only that engine's slot is cleared.
					if (this.IsSingleMode)
					{
						this.ReportList.Clear();
					}
					else if (index >= 0 && index < this.ReportList.Count)
					{
						this.ReportList[index] = null;
					}
				}
				else
				{
					this.AddReport(index, e.AddedReport);
				}
				ReportListUpdated();
			});
		}
		
		private void AddReport(int engineIndex, UsiThinkReport report)
		{
			if (report == null)
			{
				return;
			}
			// Reports without a PV carry no move to show and are dropped.
			if (report.PVSeq == null || !report.PVSeq.Any())
			{
				return;
			}
			var pReport = new UsiPriorityReport(engineIndex, report);
			if (IsSingleMode)
			{
				var currCount = MultiPVCount;
				// MultiPV is 1-based, so MultiPV 2 goes to slot 1. MathEx.Between is given 0 and
				// currCount - 1 as its bounds.
				var index = MathEx.Between(0, currCount - 1, report.MultiPV - 1);
				this.ReportList.Resize(currCount, null);
				this.ReportList[index] = pReport;
			}
			else
			{
				// In multi-engine mode only each engine's best line (MultiPV 1 or unset) is kept.
				if (report.MultiPV > 1)
				{
					return;
				}
				if (engineIndex >= this.EngineList.Count)
				{
					return;
				}
				// Priority equals the engine index; AddAutoPlay passes it on as the line's
				// MultiPV.
				pReport.Priority = engineIndex;
				this.ReportList.Resize(this.EngineList.Count, null);
				this.ReportList[engineIndex] = pReport;
			}
			LimitThink(engineIndex, report);
			AddAutoPlay(pReport);
		}
		
		private void LimitThink(int engineIndex, UsiThinkReport report)
		{
			var limit = this.model.ThinkLimit;
			// Stops the engine once the report reaches the configured time, node or depth limit.
			// The stop carries no restart, so the engine stays idle until the next board change.
			switch (limit.LimitType)
			{
				case Model.ThinkLimitType.Time:
					if (report.Time >= limit.Time)
					{
						StopEngine(engineIndex);
					}
					break;
				case Model.ThinkLimitType.Node:
					if (report.Nodes >= limit.Nodes)
					{
						StopEngine(engineIndex);
					}
					break;
				case Model.ThinkLimitType.Depth:
					int depth;
					// Depth arrives as text; a value that does not parse never triggers the limit.
					if (int.TryParse(report.Depth, out depth) && depth >= limit.Depth)
					{
						StopEngine(engineIndex);
					}
					break;
			}
		}
		
		private void ReportListUpdated()
		{
			// The main board and node tree are only touched while this mode is the current one;
			// the analysis form is updated regardless.
			if (AppMode.CurrentType == ModeType)
			{
				// The first slot with a score is the best line in single mode, or the lowest-index
				// engine otherwise.
				var bestReport = this.ReportList.FirstOrDefault(e => e != null && e.Report.Score != null);
				if (bestReport != null && bestReport.Report.Score != null)
				{
					var score = bestReport.Report.Score.Clone();
					// Flips the sign when the score belongs to the other side than the board's
					// viewing side. A +300 for the opponent shows as -300.
					if (score.Turn != LibGlobal.MainBoardModel.ViewSide)
					{
						score.Neg();
					}
					LibGlobal.MainBoardModel.EvaluationScore = score;
				}
				LibGlobal.MainBoardModel.MoveArrowList = this.ReportList
					.Select(e => e?.Report?.PVMove)
					.SelectWithIndex((e, i) => new MoveArrowInfo(e, ArrowColor(i + 1)))
					.ToList();
				LibGlobal.NodeTree.CurrNode.PVInfoList = this.ReportList.Select(CreatePVInfo).ToList();
				LibGlobal.NodeTree.UpdateGraph();
			}
			if (this.analyzeForm != null)
			{
				this.analyzeForm.ReportListUpdated(this.ReportList.ToArray());
			}
		}
		
		private Color ArrowColor(int priority)
		{
			if (IsSingleMode)
			{
				return Color.FromArgb(200, 40, 20);
			}
			var colors = new[]
			{
				Color.FromArgb(200, 40, 20),
				Color.FromArgb(20, 20, 202),
				Color.Green,
				Color.Orange,
				Color.Yellow
			};
			// Slots past the palette reuse its last color. Priority 7 gives Min(6, 4) = 4, which
			// is yellow.
			return colors[Math.Min(priority - 1, colors.Count() - 1)];
		}
		
		private PVInfo CreatePVInfo(UsiPriorityReport report)
		{
			if (report == null)
			{
				return null;
			}
			return new PVInfo()
			{
				MoveList = report.Report.PVSeq,
				Value = (report.Report.Score ?? new Score()).Absolute.Value
			};
		}
		
		protected override void OnModeSetup()
		{
			base.OnModeSetup();
			LibGlobal.MainBoardModel.CanArrowVisibleMode = true;
			LibGlobal.NodeTree.RemoveCurrentSpecialMove();
			LibGlobal.NodeTree.ScoreIsForGame = false;
			LibGlobal.NodeTree.ScoreEngineNameList = this.EngineList.Select(e => e?.Name).ToList();
			LibGlobal.NodeTree.UpdateGraph();
			LibGlobal.AutoPlayManager.ResetAutoPlayBaseTime();
			if (LibGlobal.EffectManager != null)
			{
				LibGlobal.EffectManager.InTheBackgroundEffectEnabledMode = true;
				LibGlobal.EffectManager.InTheCastleEffectEnabledMode = true;
			}
		}
		
		protected override void OnModeStarted()
		{
			base.OnModeStarted();
			// Each successful preparation callback counts down, possibly from another thread,
			// hence Interlocked. The form opens only after the last one succeeds; a failure
			// reports an error and never counts down.
			var count = this.EngineList.Count();
			foreach (var engine in this.EngineList)
			{
				var preparingEngine = engine;
				preparingEngine.PrepareGame((_, e) =>
				{
					if (e.Exception != null)
					{
						OnEngineFailed(preparingEngine);
						return;
					}
					if (Interlocked.Decrement(ref count) == 0)
					{
						FormsUtil.UIProcess(() => OnAnalyzeStarted());
					}
				});
			}
		}
		
		private void OnEngineFailed(UsiEngine engine)
		{
			ModeUtil.OnError(string.Format("エンジン名 '{1}'{0}{0}{2}の開始に失敗しました。", Environment.NewLine, engine.Name, this.ModeName));
		}

		protected virtual void OnAnalyzeStarted()
		{
			if (Global.Settings.SD_IsAutoShowScoreGraph)
			{
				CommandUtil.ExecuteCommand(LibCommands.OpenScoreGraph);
			}
			if (Global.Settings.SD_IsAutoShowKifuInfo)
			{
				CommandUtil.ExecuteCommand(LibCommands.OpenKifuWindow);
			}
			analyzeForm = new AnalyzeForm(model, IsSingleMode);
			analyzeForm.HandleDestroyed += analyzeForm_HandleDestroyed;
			analyzeForm.Show(LibGlobal.MainWindow);
			// Set last, so board updates start only after the form exists.
			analyzeStarted = true;
		}
		
		private void analyzeForm_HandleDestroyed(object sender, EventArgs e)
		{
			// Closing the form by hand ends the mode.
			AppMode.NextMode(null);
		}
		
		protected override void OnModeStopped()
		{
			try
			{
				LibGlobal.AutoPlayManager.StopAndClearAutoPlay(true);
				if (this.analyzeForm != null)
				{
					// Unhooked first: the form's HandleDestroyed would call NextMode again.
					this.analyzeForm.HandleDestroyed -= analyzeForm_HandleDestroyed;
					this.analyzeForm.Dispose();
					this.analyzeForm = null;
				}
			}
			catch (Exception ex)
			{
				// A failure here is only logged, so base.OnModeStopped still runs.
				Log.ErrorException(ex, string.Format("{0}の終了に失敗しました。", this.ModeName));
			}
			base.OnModeStopped();
		}
		
		protected void UpdateBoard(Board board, bool force)
		{
			if (board == null)
			{
				throw new ArgumentNullException("board");
			}
			try
			{
				if (!this.analyzeStarted)
				{
					return;
				}
				// The same position is skipped unless force is set, as it is after a MultiPV
				// change.
				if (!force && Board.BoardEquals(this.CurrBoard, board))
				{
					return;
				}
				Log.Debug("analyze mode: UpdateBoard");
				FormsUtil.UIProcess(() => UpdateBoardUI(board));
			}
			catch (Exception ex)
			{
				ModeUtil.OnError(ex, string.Format("{0}の開始に失敗しました。", this.ModeName));
			}
		}
		
		private void UpdateBoardUI(Board board)
		{
			if (this.IsDisposed)
			{
				return;
			}
			// Stored as a clone so later edits to the tree's board do not change the analyzed
			// position.
			this.CurrBoard = board.Clone(true);
			// Auto-play lines from the old position no longer apply.
			LibGlobal.AutoPlayManager.StopAndClearAutoPlay(false);
			// エフェクトモードの反映
			var moveCount = LibGlobal.NodeTree.MoveCount;
			if (LibGlobal.EffectManager != null)
			{
				LibGlobal.EffectManager.ChangeMoveCount(moveCount);
			}
			// エンジンの実行
			for (var i = 0; i < this.EngineList.Count; i++)
			{
				UpdateEngine(i, true);
			}
		}
		
		private void StopEngine(int index)
		{
			UpdateEngine(index, false);
		}
		
		private void UpdateEngine(int index, bool restart)
		{
			FormsUtil.UIProcess(() =>
			{
				lock (this.stopList)
				{
					// A restart asked while a stop (e.g. the think limit's) is pending is done when it ends.
					this.restartList[index] |= restart;
					// A stop already in flight will honor the merged restart flag, so a second
					// StopThink is not sent.
					if (this.stopList[index])
					{
						return;
					}
					this.stopList[index] = true;
					// CurrBoard is read when the stop completes, so a restart uses the latest
					// position, not the one current at request time.
					this.EngineList[index].StopThink((_, __) => OnEngineStopped(index, restart, this.CurrBoard));
				}
			});
		}

		private void OnEngineStopped(int index, bool restart, Board board)
		{
			lock (this.stopList)
			{
				// Runs on the engine's stop callback. The lock keeps it from interleaving with
				// UpdateEngine's flag updates.
				var engine = this.EngineList[index];
				if (this.IsDisposed || engine == null)
				{
					return;
				}
				var cengine = engine as UsiComputerEngine;
				if (cengine != null)
				{
					// セッションが終わると 'setoption' を忘れた状態になるので、次のセッション開始前に
					// 'MultiPV' オプションを設定する
					cengine.SendMultiPV(this.IsSingleMode ? this.MultiPVCount : 1);
				}
				if (this.restartList[index])
				{
					engine.StartThinkInfinite(board, (_, e) => OnThinkEnd(index, e));
				}
				// Both flags reset together so the next stop or restart request is handled fresh.
				this.stopList[index] = this.restartList[index] = false;
			}
		}
		
		private void OnThinkEnd(int index, UsiThinkEventArgs e)
		{
			FormsUtil.UIProcess(() =>
			{
				if (e.Move != null)
				{
					// Fills in only when the engine ended with a best move but never sent a PV for
					// this slot; an existing report is left alone.
					if (this.ReportList.Count() <= index || this.ReportList[index] == null) // 思考結果が無い場合
					{
						// 指し手の補填
						var report = new UsiThinkReport(this.EngineList[index])
						{
							PVSeq = { e.Move }
						};
						AddReport(index, report);
						ReportListUpdated();
					}
				}
			});
		}
		
		private void AddAutoPlay(UsiPriorityReport preport)
		{
			var report = preport.Report;
			if (report == null || report.Engine == null)
			{
				return;
			}
			// A PV of one move gives nothing to play through, so it is not added.
			if (report.PVSeq == null || report.PVSeq.Count() <= 1)
			{
				return;
			}
			// Lines beyond the current MultiPVCount, such as leftovers from a larger setting, are
			// skipped.
			if (report.MultiPV > this.MultiPVCount)
			{
				return;
			}
			// Single mode labels lines by rank; multi-engine mode labels them by engine name.
			// Either way the label is cut by Util.HankakuSubstring with 7.
			var name = this.IsSingleMode ? ThinkTextUtil.IndexToRank(report.MultiPV - 1) : report.Engine.Name;
			name = name ?? string.Empty;
			Score score = (report.Score ?? new Score()).Absolute.Clone();
			score.Name = Util.HankakuSubstring(name, 7);
			// Playback starts from a clone of the tree's current board so the real position is not
			// changed.
			var auto = AutoPlayEx.CreateForFantasy(LibGlobal.NodeTree.Board.Clone(true), report.PVSeq);
			auto.Score = score;
			auto.Nodes = preport.Nodes;
			auto.MultiPV = preport.Priority;
			LibGlobal.AutoPlayManager.AddAutoPlay(auto);
		}
		
		public override void OnResign()
		{
			ModeUtil.OnGameOver(this.CurrBoard.Turn, GameResult.Win, GameReason.Resign, "");
		}
		
		public override void OnInterrupt()
		{
			// The first interrupt only halts auto-play; an interrupt with nothing playing leaves
			// the mode.
			if (LibGlobal.AutoPlayManager.IsPlaying)
			{
				LibGlobal.AutoPlayManager.StopAutoPlay();
			}
			else
			{
				AppMode.NextMode(null);
			}
		}
		
		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			base.OnQueryCommand(e);
			if (e.Command == Command.Commands.Interrupt
			    || e.Command == Command.Commands.Resign
			    || e.Command == LibCommands.ToggleAutoPlay
			    || e.Command == LibCommands.ToggleMoveArrow)
			{
				e.CanExecute = true;
			}
			else if (e.Command == LibCommands.MoveUndoContinue
			         || e.Command == LibCommands.MoveRedoContinue)
			{
				// Continuous undo and redo are blocked during analysis, while single steps are
				// left to the base class.
				e.CanExecute = false;
			}
		}
	}
}
