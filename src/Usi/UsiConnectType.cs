namespace WhaleWatcher.Usi
{
	/// <summary>
	/// 思考エンジンとの接続方法
	/// </summary>
	public enum UsiConnectType
	{
		/// <summary>
		/// None is zero, the default for an unset connection type.
		/// </summary>
		None,

		/// <summary>
		/// ローカルにインストールされた実行ファイル。
		/// </summary>
		Exe,

		/// <summary>
		/// ネットワーク上のサーバへの接続。
		/// </summary>
		Ssh,
	}
}
