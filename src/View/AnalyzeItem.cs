/*
 * Wraps one engine think report from the analysis form as a row of display values. Each property
 * reads the wrapped priority report's inner report on demand and formats it through the shared
 * text utility, so nothing is cached and every value follows whatever that report currently holds.
 */
using System.Collections.Generic;

using Ragnarok.Shogi;

using WhaleLibrary.Usi;
using WhaleWatcher.Usi;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.View
{
	public sealed class AnalyzeItem
	{
		ViewModel.AnalyzeFormViewModel model;

		public AnalyzeItem(ViewModel.AnalyzeFormViewModel model, UsiPriorityReport preport)
		{
			this.model = model;
			this.PriorityReport = preport;
		}
		public UsiPriorityReport PriorityReport
		{
			get;
			private set;
		}
		public UsiThinkReport Report
		{
			get { return this.PriorityReport.Report; }
		}
		public string EngineName
		{
			get
			{
				// Falls back to a fixed label when the report carries no engine.
				if (Report.Engine == null) {
					return "エンジン";
				}
				return Report.Engine.Name;
			}
		}
		public string RankText
		{
			// MultiPV counts from 1, so the first line becomes index 0 before ranking.
			get { return WhaleLibrary.Model.ThinkTextUtil.IndexToRank(Report.MultiPV - 1); }
		}
		public Score Score
		{
			get
			{
				// Uses the absolute score, or a default Score when the report has none, so
				// ScoreText and BoundText never read a null.
				return Report.Score
					?.Absolute ?? new Score();
			}
		}
		public string ScoreText
		{
			get { return WhaleLibrary.Model.ThinkTextUtil.ScoreToText(Score); }
		}
		public string BoundText
		{
			get { return WhaleLibrary.Model.ThinkTextUtil.BoundToText(Score.ScoreBound);}
		}
		public Move CurrMove
		{
			// The report's CurrMove is the engine's last searched move, often another line's head.
			get { return Report.PVMove ?? Report.CurrMove; }
		}
		public string DepthText
		{
			get { return WhaleLibrary.Model.ThinkTextUtil.DepthToText(Report.Depth, Report.SelDepth); }
		}
		public string NodesText
		{
			get { return WhaleLibrary.Model.ThinkTextUtil.NodesToText(Report.Nodes); }
		}
		public string NpsText
		{
			// Nodes per second are formatted with the same helper as the raw node count.
			get { return WhaleLibrary.Model.ThinkTextUtil.NodesToText(Report.Nps); }
		}
		public List<Move> PVSeq
		{
			get { return Report.PVSeq; }
		}
		public string InfoText
		{
			get { return WhaleLibrary.Model.ThinkTextUtil.ReportToText(Report, 1); }
		}
	}
}
