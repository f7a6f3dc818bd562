/*
 * Holds shared game-mode helpers: edit restrictions on the node tree, plus error, timeout,
 * game-over and resignation handling. The error and resign paths run on the UI thread and leave
 * the current mode through AppMode.NextMode(null). Timeout and game over both go through the
 * resignation path.
 */
using System;
using Ragnarok.Presentation;
using Ragnarok.Presentation.Extra.Effect;
using Ragnarok.Presentation.Extra.Entity;
using Ragnarok.Shogi;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;

namespace WhaleWatcher.AppModes.Detail
{
	public static class GameModeUtil
	{
		public static void InitGameMode()
		{
			SetEditMode(false);
			Global.NodeTree.CanUseSetNodeListIndex = false;
		}

		public static void OnError(string message)
		{
			WPFUtil.UIProcess(() =>
			{
				DialogUtil.ShowError(message);
				AppMode.NextMode(null);
			});
		}

		public static void OnError(Exception ex, string message)
		{
			WPFUtil.UIProcess(() =>
			{
				DialogUtil.ShowError(ex, message);
				AppMode.NextMode(null);
			});
		}

		public static void SetEditMode(UsiEngine engine)
		{
			// Engine types other than Human and Computer leave EditMode as it was.
			switch (engine.EngineType)
			{
				case UsiEngineType.Human:
					Global.NodeTree.EditMode = EditMode.Normal;
					break;
				case UsiEngineType.Computer:
					Global.NodeTree.EditMode = EditMode.NoEdit;
					break;
			}
		}

		public static void SetEditMode(bool canEdit)
		{
			Global.NodeTree.EditMode = canEdit ? EditMode.Normal : EditMode.NoEdit;
		}

		public static void OnTimeout()
		{
			OnResign();
		}

		public static void OnGameOver(UsiGameResult result)
		{
			// ゲームを終了します。
			OnResign();
		}

		public static void OnResign()
		{
			WPFUtil.UIProcess(() =>
			{
				// In Normal mode nothing happens. Otherwise the mode changes only when the resign
				// effect's Terminated event fires, after EndMove has been called.
				if (AppMode.CurrentType != AppModeType.Normal)
				{
					EffectObject resignEffect = Global.EffectManager.CreateResign();
					resignEffect.Terminated += (_, __) => AppMode.NextMode(null);
					Global.ShogiControl.EndMove();
					Global.EffectManager.AddEffect(resignEffect);
				}
			});
		}
	}
}
