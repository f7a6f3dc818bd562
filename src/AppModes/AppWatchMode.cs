/*
 * Polls a game record from a URL on a background thread and merges it into the shared move tree,
 * replaying newly arrived moves on the displayed board. The constructor fetches the record once to
 * reject a bad URL up front. After analysis starts, WatchMain fetches at each WatchInterval; the
 * first pass jumps the tree to the latest move, and later passes queue one auto-play per new move.
 * Each auto-play starts only if its start position matches the view, and its Stopped handler
 * starts the next queued one. Disposal clears the loop flag, wakes the waiting thread and joins
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ragnarok;
using Ragnarok.Forms;
using Ragnarok.Forms.Shogi;
using Ragnarok.Shogi;
using Ragnarok.Net;
using WhaleLibrary;
using WhaleLibrary.Properties;
using WhaleLibrary.Usi;
using WhaleLibrary.Model;
using WhaleWatcher.Model;
using WhaleWatcher.Usi;
using WhaleWatcher.ViewModel;

namespace WhaleWatcher.AppModes
{
	/// <summary>
	/// 観戦モードクラス
	/// </summary>
	public sealed class AppWatchMode : AppAnalyzeModeBase
	{
		/// <summary>
		/// Any exception from building the mode, such as an unreadable record URL, is shown to the
		/// user, and the current mode stays unchanged.
		/// </summary>
		static public void GotoWatchMode(IEnumerable<UsiEngine> engines, WatchDialogViewModel model)
		{
			try
			{
				AppMode.NextMode(new AppWatchMode(engines, model));
			}
			catch (Exception e)
			{
				LibGlobal.ShowError(e, "観戦開始に失敗しました。");
			}
		}

		/// <summary>
		/// The watch thread waits on this object between polls; OnDisposed pulses it so shutdown
		/// does not have to wait out a full interval.
		/// </summary>
		private readonly object syncAvailable = new object();
		private volatile bool available;

		/// <summary>
		/// FIFO of pending single-move auto-plays, locked on the list itself because the watch
		/// thread and auto-play Stopped callbacks can both reach it.
		/// </summary>
		private readonly List<WatchAutoPlay> watchAutoPlayList = new List<WatchAutoPlay>();
		private volatile bool isAutoPlaying;
		/// <summary>
		/// True until the first successful fetch after analysis starts, which is merged without
		/// auto-play.
		/// </summary>
		private bool isFirstUpdate;
		private Thread watchThread;

		/// <summary>
		/// The record is fetched here only to check that the URL yields a parseable record; the
		/// result is discarded and WatchMain fetches again.
		/// </summary>
		private AppWatchMode(IEnumerable<UsiEngine> engines, WatchDialogViewModel model)
			: base(AppModeType.Watch, engines)
		{
			//形式をチェック
			var kifu = this.GetKifu(model.KifuUrl);
			if (kifu == null)
			{
				throw new WhaleWatcherException("'{0}' から棋譜の取得ができませんでした。".SFormat(model.KifuUrl));
			}

			this.KifuUrl = model.KifuUrl;
			// The dialog value is taken as seconds, so 5 becomes a 5-second poll period.
			this.WatchInterval = TimeSpan.FromSeconds(model.WatchInterval);
			this.IsModeAutoEnd = model.IsModeAutoEnd;
		}

		public string KifuUrl
		{
			get { return this.GetValue<string>("KifuUrl"); }
			private set { this.SetValue("KifuUrl", value); }
		}

		public TimeSpan WatchInterval
		{
			get { return this.GetValue<TimeSpan>("WatchInterval"); }
			private set { this.SetValue("WatchInterval", value); }
		}

		public bool IsModeAutoEnd
		{
			get { return this.GetValue<bool>("IsModeAutoEnd"); }
			private set { this.SetValue("IsModeAutoEnd", value); }
		}

		protected override void OnDisposed(bool disposing)
		{
			// Cleared before pulsing so the woken thread sees false at the loop test and exits;
			// otherwise Join would block.
			this.available = false;

			if (disposing)
			{
				lock (this.syncAvailable)
				{
					Monitor.PulseAll(this.syncAvailable);
				}

				if (this.watchThread != null)
				{
					this.watchThread.Join();
					this.watchThread = null;
				}
			}

			base.OnDisposed(disposing);
		}

		protected override void OnAnalyzeStarted()
		{
			base.OnAnalyzeStarted();

			this.isAutoPlaying = false;
			this.isFirstUpdate = true;
			StartWatch();
		}

		private void StartWatch()
		{
			this.available = true;
			this.watchThread = new Thread(this.WatchMain);
			this.watchThread.Start();
		}

		/// <summary>
		/// A failed fetch does not stop watching: it waits one interval and retries while the mode
		/// is available.
		/// </summary>
		private void WatchMain()
		{
			while (this.available)
			{
				lock (this.syncAvailable)
				{
					var kifu = this.GetKifu(this.KifuUrl);
					if (kifu == null)
					{
						// Monitor.Wait releases syncAvailable while waiting, which lets OnDisposed
						// take the lock and pulse.
						Monitor.Wait(this.syncAvailable, this.WatchInterval);
						continue;
					}

					LibGlobal.MainBoardModel.BlackPlayerName = kifu.Header[KifuHeaderType.BlackPlayerName];
					LibGlobal.MainBoardModel.WhitePlayerName = kifu.Header[KifuHeaderType.WhitePlayerName];

					if (this.isFirstUpdate)
					{
						if (UpdateNodeTreeFirst(kifu))
						{
							// The game has already ended, so the loop exits and the thread
							// finishes; no further polling happens.
							break;
						}
						this.isFirstUpdate = false;
					}
					else
					{
						UpdateNodeTree(kifu, true);
						LibGlobal.NodeTree.NodeUpdated();
					}

					//待機する
					Monitor.Wait(this.syncAvailable, this.WatchInterval);
		        }
			}
		}

		private bool UpdateNodeTreeFirst(KifuObject kifu)
		{
			var nodeTree = LibGlobal.NodeTree;
			UpdateNodeTree(kifu, false);
			nodeTree.NodeUpdated();
			// Selects the last entry in the node list, so the view starts at the newest move.
			nodeTree.SetNodeListIndex(nodeTree.NodeListCount - 1, true);
			if (nodeTree.RootNode.HasSpecialMoveInSubTree())
			{
				//特殊な指し手が含まれていれば、いきなり終了
				FormsUtil.UIProcess(() =>
				{
					DialogUtil.Show("この対局はすでに終了しています。");
					if (IsModeAutoEnd)
					{
						AppMode.NextMode(null);
					}
				}, true); // async: NextMode joins this thread
				return true;
			}
			UpdateBoard(nodeTree.Board, true);
			return false;
		}

		/// <summary>
		/// Walks the tree's main line and the fetched moves together from the root. Example: the
		/// tree holds moves 1 to 5 and the fetch holds 1 to 7; five moves match, node 5 has no main
		/// successor, and moves 6 and 7 are appended.
		/// </summary>
		private void UpdateNodeTree(KifuObject kifu, bool isMoveAutoPlay)
		{
			MoveNode node = LibGlobal.NodeTree.RootNode;
			var board = kifu.StartBoard.Clone(true);
			MoveNode addNode = kifu.RootNode;
			addNode = addNode.NextNode;//ルートノードはスキップ

			while (true)
			{
				if (addNode == null)
				{
					// The fetched record ran out first, so any local main-line moves past this
					// point are demoted from the main line.
					if (node != null)
					{
						var lastNode = node.MainNextNode;
						if (lastNode != null)
						{
							lastNode.UnsetMainSubTree();
						}
					}
					break;
				}
				if (node.MainNextNode == null)
				{
					AddMainMoves(node, addNode, isMoveAutoPlay);
					break;
				}

				// An unplayable fetched move ends the merge silently, leaving the matched prefix
				// in place.
				if (!board.DoMove(addNode.Move, MoveFlags.ForceNotCheckLegal | MoveFlags.IgnoreRepetition | MoveFlags.RecordRepetition))
				{
					return;
				}
				var mainNode = node.MainNextNode;
				// Positions are compared instead of moves; a difference means the game diverged
				// here, so the old branch loses main status and the fetched moves become the new
				// main line.
				if (mainNode != null && !Board.BoardEquals(board, mainNode.Board))
				{
					mainNode.UnsetMainSubTree();
					AddMainMoves(node, addNode, isMoveAutoPlay);
					break;
				}

				mainNode.SetMain(true);
				// Points the node's selected successor at its main child so navigation follows the
				// merged line.
				node.NextNodeIndex = node.MainNextNodeIndex;
				node = mainNode;
				addNode = addNode.NextNode;
			}
		}

		/// <summary>
		/// board keeps the position before the first added move as the start point for auto-play,
		/// while startBoard is advanced by each move. A failure partway keeps the nodes added so
		/// far, reports the error and skips auto-play.
		/// </summary>
		private void AddMainMoves(MoveNode node, MoveNode addNode, bool isMoveAutoPlay)
		{
			var board = node.Board.Clone(true);
			var startBoard = board.Clone(true);
			var addedMoves = new List<Move>();
			bool isSpecialMove = false;
			bool isMatchMove = false;
			for (; addNode != null; addNode = addNode.NextNode)
			{
				if (!isMatchMove)
				{
					isMatchMove = Board.BoardEquals(startBoard, LibGlobal.NodeTree.CurrNode.Board);
				}
				if (!startBoard.DoMove(addNode.Move, MoveFlags.ForceNotCheckLegal | MoveFlags.IgnoreRepetition | MoveFlags.RecordRepetition))
				{
					LibGlobal.ShowError("URLから取得した棋譜で指し手'{0}'を指すことができません。".SFormat(addNode.Move));
					LibGlobal.NodeTree.NodeUpdated();
					return;
				}

				var newNode = new MoveNode(startBoard, addNode.Move, true);
				node = node.AddNextNode(newNode, true, true);
				if (node == null)
				{
					LibGlobal.ShowError("URLから取得した棋譜で指し手'{0}'を指すことができません。".SFormat(addNode.Move));
					LibGlobal.NodeTree.NodeUpdated();
					return;
				}
				node.Duration = addNode.Duration;
				node.PVInfoList = addNode.PVInfoList;
				node.CommentList = addNode.CommentList;

				addedMoves.Add(addNode.Move);

				isSpecialMove |= addNode.Move.IsSpecialMove;
			}
			LibGlobal.NodeTree.NodeUpdated();

			if (isMoveAutoPlay)
			{
				// Any running auto-play is stopped and cleared before the new moves are queued.
				LibGlobal.AutoPlayManager.StopAndClearAutoPlay(false);
				//自動実行する
				AddAutoPlayMoves(board, addedMoves);
			}
		}

		/// <summary>
		/// Builds one auto-play per move, each recording the position before its own move, so a
		/// chain can be checked step by step against the view.
		/// </summary>
		private void AddAutoPlayMoves(Board startBoard, List<Move> addedMoves)
		{
			addedMoves.ForEach(move =>
			{
				//各棋譜の1手ずつにする
				var list = new List<Move> { move };
				//オートプレイオブジェクトを作成
				var autoPlay = AutoPlayEx.CreateForRedo(LibGlobal.NodeTree.ViewBoard, list);
				autoPlay.IsUseEffect = false;
				autoPlay.MaxMoveCount = -1;
				autoPlay.BeginningInterval = LibGlobal.AutoPlayManager.AutoPlayBeginningInterval;
				autoPlay.EndingInterval = LibGlobal.AutoPlayManager.AutoPlayEndingInterval;
				autoPlay.Interval = LibGlobal.AutoPlayManager.AutoPlayInterval;
				autoPlay.Stopped += (s, e) => AutoPlay_Stopped(s, move.IsSpecialMove);

				//自動進行キューに追加
				var watchAutoPlay = new WatchAutoPlay()
				{
					StartBoard = startBoard.Clone(true),
					MoveList = list,
					AutoPlay = autoPlay
				};

				// A return inside the ForEach lambda ends only this move's iteration; the
				// remaining moves are still processed.
				if (!startBoard.DoMove(move, MoveFlags.ForceNotCheckLegal | MoveFlags.IgnoreRepetition | MoveFlags.RecordRepetition))
				{
					return;
				}

				this.TryAutoPlay(watchAutoPlay);
			});
		}

		private void TryAutoPlay(WatchAutoPlay watchAutoPlay)
		{
			// When nothing is playing, an entry starts only if the view shows its start position;
			// otherwise the user has moved away, and this entry and all queued ones are dropped.
			if (!isAutoPlaying)
			{
				//現在の盤面と一致してたら自動進行
				if (Board.BoardEquals(watchAutoPlay.StartBoard, LibGlobal.NodeTree.ViewBoard))
				{
					isAutoPlaying = true;
					LibGlobal.AutoPlayManager.AddAutoPlay(watchAutoPlay.AutoPlay);
				}
				else
				{
					//先の方にたまっているキューを削除
					while (PopWatchAutoPlay() != null)
					{
						//なにもしない。
					}
				}
			}
			else
			{
				this.AddWatchAutoPlay(watchAutoPlay);
			}
		}

		/// <summary>
		/// A special move ends the chain, and the mode also ends if auto end is set. Otherwise the
		/// next entry is popped; after move 6 finishes, move 7's start board equals the view, so it
		/// plays.
		/// </summary>
		private void AutoPlay_Stopped(object sender, bool isSpecialMove)
		{
			isAutoPlaying = false;

			//自動進行か手動で止められたら次の自動進行を実施
			//最後まで棋譜が進んでいたら待機
			if (isSpecialMove)
			{
				if (this.IsModeAutoEnd)
				{
					AppMode.NextMode(null);
				}
				return;
			}
			var watchAutoPlay = PopWatchAutoPlay();
			if (watchAutoPlay != null)
			{
				this.TryAutoPlay(watchAutoPlay);
			}
		}

		private void AddWatchAutoPlay(WatchAutoPlay watchAutoPlay)
		{
			lock (this.watchAutoPlayList)
			{
				this.watchAutoPlayList.Add(watchAutoPlay);
			}
		}
		/// <summary>
		/// Returns and removes the oldest entry, or null when the queue is empty.
		/// </summary>
		private WatchAutoPlay PopWatchAutoPlay()
		{
			lock (this.watchAutoPlayList)
			{
				if (this.watchAutoPlayList.Any())
				{
					var watchAutoPlay = this.watchAutoPlayList[0];
					this.watchAutoPlayList.RemoveAt(0);
					return watchAutoPlay;
				}
				return null;
			}
		}

		/// <summary>
		/// An empty response or any exception during the request or parse gives null; exceptions
		/// are logged, not rethrown.
		/// </summary>
		private KifuObject GetKifu(string url)
		{
			try
			{
				var encoding = KifuObject.DefaultEncoding;
				var text = WebUtil.RequestHttpText(url, null, null, encoding);
				if (string.IsNullOrEmpty(text))
				{
					return null;
				}

				return KifuReader.LoadFrom(text);
			}
			catch (Exception e)
			{
				Log.ErrorException(e, "棋譜の取得に失敗しました。");
				return null;
			}
		}

		/// <summary>
		/// MoveList always holds the single move that AutoPlay replays from StartBoard.
		/// </summary>
		private sealed class WatchAutoPlay
		{
			public Board StartBoard { get; set; }
			public List<Move> MoveList { get; set; }
			public AutoPlayEx AutoPlay { get; set; }
		}
	}
}
