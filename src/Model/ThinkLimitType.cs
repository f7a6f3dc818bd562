using Ragnarok;
using Ragnarok.Utility;

namespace WhaleWatcher.Model
{
	/// <summary>
	/// 思考時間の制限設定の種類を表す列挙です。
	/// </summary>
	public enum ThinkLimitType
	{
		/// <summary>
		/// 制限のない設定を表します。
		/// </summary>
		[LabelDescription(Label = "無制限")]
		Infinite,

		/// <summary>
		/// 思考時間の設定を表します。
		/// </summary>
		[LabelDescription(Label = "時間(秒)")]
		Time,

		/// <summary>
		/// 思考するノード数の設定を表します。
		/// </summary>
		[LabelDescription(Label = "ノード数")]
		Node,

		/// <summary>
		/// 探索の深さの設定を表します。
		/// </summary>
		[LabelDescription(Label = "探索深さ")]
		Depth,
	}
}
