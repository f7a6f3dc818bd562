using OpenTK;
using OpenTK.Graphics.OpenGL;
using WhaleLibrary.Model;
using Ragnarok;
using Ragnarok.OpenGL;
using Ragnarok.Button;
using Ragnarok.IO;
using Ragnarok.Win32;
using Ragnarok.Utility;
using OpenTK.Input;

namespace WhaleWatcher.Csa
{
	public enum CsaState
	{
		/// <summary>
		/// 初期状態。サーバに未接続。
		/// </summary>
		Initial,

		/// <summary>
		/// サーバに接続しました。
		/// </summary>
		Connected,

		/// <summary>
		/// 対局者を待っています。
		/// </summary>
		WaitingGame,

		/// <summary>
		/// 対局が進行中です。
		/// </summary>
		InTheGame,
	}
}
