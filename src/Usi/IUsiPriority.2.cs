namespace WhaleWatcher.Usi
{
	using System;

	/// <summary>
	/// Nodes, MultiPV and Timestamp give the values a search report is ranked by.
	/// </summary>
	public interface IUsiPriority
	{

		/// <summary>
		/// 探索済みのノード数。
		/// </summary>
		long Nodes{get;}
		int MultiPV{get;}
		DateTime Timestamp { get; }
	}
}
