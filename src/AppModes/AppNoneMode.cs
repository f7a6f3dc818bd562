/*
 * Idle mode with no game running; it enables the engine list, the game, analysis and watch dialogs
 * and edit mode on top of what the base allows.
 */
using Ragnarok.Forms.Input;
using WhaleLibrary.Command;
using WhaleWatcher.Command;

namespace WhaleWatcher.AppModes
{
	public sealed class AppNoneMode : AppMode
	{
		public AppNoneMode()
			: base(AppModeType.None)
		{
		}

		protected override void OnQueryCommand(CanExecuteRelayEventArgs e)
		{
			base.OnQueryCommand(e);

			if (e.Command == LibCommands.OpenEngineListDialog
					|| e.Command == Commands.OpenNormalGameDialog
					|| e.Command == Commands.OpenNormalGameDialog_Current
					|| e.Command == Commands.OpenCsaGameDialog
					|| e.Command == Commands.OpenFloodgateGameDialog
					|| e.Command == Commands.OpenAnalyzeDialog
					|| e.Command == Commands.OpenWatchDialog
					|| e.Command == Commands.StartEditMode
				)
				e.CanExecute = true;
		}
	}
}
