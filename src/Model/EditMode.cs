namespace WhaleWatcher.Model
{
	/// <summary>
	/// Editing is refused whenever EditModeControl holds NoEdit.
	/// </summary>
	public enum EditMode
	{
		/// <summary>
		/// デフォルト編集モード
		/// </summary>
		Normal,

		/// <summary>
		/// 手動編集中
		/// </summary>
		Editing,

		/// <summary>
		/// このモードがEditModeControlで設定されているならば編集できない。
		/// </summary>
		NoEdit,
	}
}
