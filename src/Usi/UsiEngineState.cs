namespace WhaleWatcher.Usi
{
	/// <summary>
	/// States are listed in the order the handshake reaches them, from Initial to InTheGame.
	/// </summary>
	public enum UsiEngineState
	{
		/// <summary>
		/// プロセスの開始をしていない。
		/// </summary>
		Initial,

		/// <summary>
		/// プロセスを起動し、思考エンジンとの接続に成功した状態。
		/// </summary>
		Connected,

		/// <summary>
		/// "usi"コマンドを送った。
		/// </summary>
		UsiOk,

		/// <summary>
		/// "isready"コマンドを送った。
		/// </summary>
		ReadyOk,

		/// <summary>
		/// 対局中。
		/// </summary>
		InTheGame,
	}
}
