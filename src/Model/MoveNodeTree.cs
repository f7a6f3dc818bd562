/*
 * Keeps a game record as a tree of move nodes, and tracks the current node, the line of nodes
 * shown, and a separate board for display. Most changes go through MoveTo. It selects the path to
 * the node in each parent, rebuilds NodeList and refreshes the view board. It then raises
 * BoardPieceChanged for a new move, or BoardChanged otherwise. Tree state is changed under
 * SyncRoot, and the move and board events are raised after that lock is released. The tree also
 * follows moves made on its own view board: OnViewBoardMoved steps the current node to the
 * neighbour whose position matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ragnarok;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using WhaleLibrary;

namespace WhaleWatcher.Model
{
    /// <summary>
    /// 局面に指された手を通知します。
    /// </summary>
    public sealed class BoardChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Only DoMove's path through MoveTo creates these, so Move is the move just added to the
        /// tree.
        /// </summary>
        public BoardChangedEventArgs(Move move)
        {
            Move = move;
        }

        public Move Move { get; private set; }
    }

    /// <summary>
    /// 棋譜を変化を含む手の木として保持します。
    /// </summary>
    /// <remarks>
    /// NodeList is the line shown: the path from the root to the current node, followed by the
    /// selected children after it. Board is the current node's position; ViewBoard is the
    /// position on screen, a copy that auto-play and editing may change on their own.
    /// </remarks>
    public sealed class MoveNodeTree : NotifyObject
    {
        /// <summary>
        /// Starts from a new Board in a root node, so CurrNode, NodeList and ViewBoard are all set
        /// before any caller reads them. GUI moves are allowed, and the score name list starts
        /// empty.
        /// </summary>
        public MoveNodeTree()
        {
            CanMakeMoveByGui = true;
            EditMode = EditMode.Normal;
            ScoreEngineNameList = new List<string>();
            ResetBoard(new Board());
        }

        /// <summary>
        /// 局面が手以外の方法で変わった時に呼ばれます。
        /// </summary>
        public event EventHandler BoardChanged;

        /// <summary>
        /// 局面に手が指された時に呼ばれます。
        /// </summary>
        public event EventHandler<BoardChangedEventArgs> BoardPieceChanged;

        /// <summary>
        /// 表示局面が変わった時に呼ばれます。
        /// </summary>
        public event EventHandler ViewBoardChanged;

        /// <summary>
        /// 評価値グラフの更新が必要な時に呼ばれます。
        /// </summary>
        public event EventHandler GraphUpdated;

        public MoveNode RootNode
        {
            get { return GetValue<MoveNode>(); }
            private set { SetValue(value); }
        }

        public MoveNode CurrNode
        {
            get { return GetValue<MoveNode>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Board and MoveCount read through CurrNode, so DependOnProperty ties their change notices
        /// to CurrNode's.
        /// </summary>
        [DependOnProperty("CurrNode")]
        public Board Board
        {
            get { return CurrNode.Board; }
        }

        [DependOnProperty("CurrNode")]
        public int MoveCount
        {
            get { return CurrNode.MoveCount; }
        }

        /// <summary>
        /// Setting always raises ViewBoardChanged after the stored value is set, even if the same
        /// board is assigned again.
        /// </summary>
        public Board ViewBoard
        {
            get { return GetValue<Board>(); }
            set
            {
                SetValue(value);
                ViewBoardChanged.SafeRaiseEvent(this, EventArgs.Empty);
            }
        }

        public List<MoveNode> NodeList
        {
            get { return GetValue<List<MoveNode>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// IndexOf gives -1 if CurrNode is not on the shown line. MoveTo and OnViewBoardMoved only
        /// pick nodes on the line, so the tree's own updates keep it in range.
        /// </summary>
        [DependOnProperty("CurrNode")]
        [DependOnProperty("NodeList")]
        public int NodeListIndex
        {
            get { return NodeList.IndexOf(CurrNode); }
        }

        [DependOnProperty("NodeList")]
        public int NodeListCount
        {
            get { return NodeList.Count; }
        }

        public EditMode EditMode
        {
            get { return GetValue<EditMode>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// GUIから手を進めたり戻したりできるかどうかを取得または設定します。
        /// </summary>
        public bool CanMakeMoveByGui
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 評価値が対局者のもの(真)か、検討エンジンのもの(偽)かを取得または設定します。
        /// </summary>
        public bool ScoreIsForGame
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 検討時の評価値の名前です。
        /// </summary>
        public List<string> ScoreEngineNameList
        {
            get { return GetValue<List<string>>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// 指定の局面から棋譜を始めます。
        /// </summary>
        public void ResetBoard(Board board)
        {
            // A null board throws before the tree is touched. The new root has no move and no
            // children, and Reset makes it current.
            if (board == null)
                throw new ArgumentNullException("board");

            var root = new MoveNode { Board = board.Clone() };
            Reset(root);
        }

        /// <summary>
        /// 読み込んだ棋譜に置き換えます。開始局面を表示します。
        /// </summary>
        public void LoadKifu(KifuObject kifu)
        {
            if (kifu == null)
                throw new ArgumentNullException("kifu");

            // The root's position is taken from StartBoard, replacing whatever board the loaded
            // root had, before the tree is swapped in.
            kifu.RootNode.Board = kifu.StartBoard.Clone();
            Reset(kifu.RootNode);
        }

        private void Reset(MoveNode root)
        {
            // Only the root swap is under SyncRoot. MoveTo then takes its own locks and, with
            // isNewStart, always gives the view a fresh board.
            lock (SyncRoot)
            {
                RootNode = root;
            }
            MoveTo(root, null, true);
        }

        /// <summary>
        /// 現局面をnodeにし、そこまでの手順を選びます。moveがあれば手が指されたことを通知します。
        /// </summary>
        private void MoveTo(MoveNode node, Move move, bool isNewStart = false)
        {
            using (LazyLock())
            {
                lock (SyncRoot)
                {
                    // Walking up from node, each parent's NextNodeIndex is set to the child on the
                    // path, so the selected line passes through node. For example, reaching the
                    // second variation at move 3 sets the move-2 node's index to 1.
                    for (var n = node; n.PrevNode != null; n = n.PrevNode)
                        n.PrevNode.NextNodeIndex = n.PrevNode.NextNodes.IndexOf(n);
                    CurrNode = node;
                    // Rebuilt only after the indexes above are set, because CreateNodeList follows
                    // each node's selected child.
                    NodeList = CreateNodeList();
                }
                // A view that already shows the position is kept, so a play running on it goes on;
                // a new start gets its own view, without the moves of the old one.
                if (isNewStart || !Board.BoardEquals(ViewBoard, node.Board))
                    SetOwnViewBoard(node.Board.Clone());
                else
                    ViewBoardChanged.SafeRaiseEvent(this, EventArgs.Empty);
            }
            // BoardPieceChanged is raised when DoMove has just added a move; every other jump
            // raises BoardChanged. Both are raised outside the locks.
            if (move != null)
                BoardPieceChanged.SafeRaiseEvent(this, new BoardChangedEventArgs(move));
            else
                BoardChanged.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The view board this tree created and listens to. Only this board's moves are followed
        /// back into the tree, and the handler moves with it when it is replaced.
        /// </summary>
        private Board ownViewBoard;

        /// <summary>
        /// Shows a copy of the current position; moves done on it are followed.
        /// </summary>
        private void SetOwnViewBoard(Board board)
        {
            // Unhooking the old view stops a board that is no longer shown from moving the current
            // node later.
            if (ownViewBoard != null)
                ownViewBoard.BoardChanged -= OnViewBoardMoved;
            ownViewBoard = board;
            board.BoardChanged += OnViewBoardMoved;
            ViewBoard = board;
        }

        /// <summary>
        /// A move done or taken back on the tree's own view (a replay of the kifu's moves) takes the
        /// current node along the line shown.
        /// </summary>
        private void OnViewBoardMoved(object sender, EventArgs e)
        {
            var view = (Board)sender;
            using (LazyLock())
            {
                lock (SyncRoot)
                {
                    // Only the selected next node and the previous node are tried, so the view
                    // must have moved exactly one step; a match is found by comparing positions.
                    var node = new[] { CurrNode.NextNode, CurrNode.PrevNode }
                        .FirstOrDefault(c => c != null && Board.BoardEquals(c.Board, view));
                    // Ignored when the sender is no longer the shown view, for example after
                    // SetViewBoard put another board there. Also ignored when the position matches
                    // neither neighbour, such as after a move off the recorded line.
                    if (view != ViewBoard || node == null)
                        return;
                    CurrNode = node;
                }
            }
            // NodeList is not rebuilt, because both neighbours tried already lie on the line
            // shown.
            ViewBoardChanged.SafeRaiseEvent(this, EventArgs.Empty);
            BoardChanged.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// The line shown: from the root along each node's selected child.
        /// </summary>
        private List<MoveNode> CreateNodeList()
        {
            var list = new List<MoveNode>();
            // Starts at RootNode rather than CurrNode, so the list also holds the nodes after the
            // current one. It ends at the first node with no selected child.
            for (var node = RootNode; node != null; node = node.NextNode)
                list.Add(node);
            return list;
        }

        /// <summary>
        /// 現局面に手を指します。指せなければnullを返します。
        /// </summary>
        public MoveNode DoMove(Move move, bool isMain = false, MoveExFlags flags = MoveExFlags.None)
        {
            // A null move returns null with nothing changed.
            if (move == null)
                return null;

            MoveNode node;
            lock (SyncRoot)
            {
                // The move is tried on a clone of the current position; if Board.DoMove refuses
                // it, the tree is left unchanged and null is returned.
                var board = CurrNode.Board.Clone();
                if (!board.DoMove(move))
                    return null;

                // A null from AddNextNode ends the call with null, before MoveTo and without any
                // event.
                node = CurrNode.AddNextNode(new MoveNode(board, move, false), isMain, true);
                if (node == null)
                    return null;
                // During a game, the new node records the score of the engine on the side that
                // moved.
                if (ScoreIsForGame)
                    node.PVInfoList = CreateGameScoreList(move.BWType);
            }
            MoveTo(node, move);
            return node;
        }

        /// <summary>
        /// 対局中のエンジンの評価値を、先手は0番目、後手は1番目として記録します。
        /// </summary>
        private static List<PVInfo> CreateGameScoreList(BWType turn)
        {
            // Null when there is no game model, the side is not a computer, or it has no score
            // yet.
            var model = LibGlobal.GameModel;
            var engine = model == null ? null : turn == BWType.Black ? model.BlackEngine : model.WhiteEngine;
            if (engine == null || !engine.IsComputer || engine.Score == null)
                return null;

            var info = new PVInfo { Value = engine.Score.Absolute.Value };
            // For White, index 0 holds null so the score lands at index 1. For example, a White
            // score of 150 gives [null, {Value = 150}].
            return turn == BWType.Black ? new List<PVInfo> { info } : new List<PVInfo> { null, info };
        }

        /// <summary>
        /// 表示する手数を変えます。範囲外の値は端に寄せます。
        /// </summary>
        public void SetNodeListIndex(int index, bool force = false)
        {
            // The index is clamped to the list: with 5 nodes, -2 goes to index 0 and 9 to index 4.
            // The force flag reruns MoveTo on the current node, which raises BoardChanged again.
            var node = NodeList[MathEx.Between(0, NodeList.Count - 1, index)];
            if (node != CurrNode || force)
                MoveTo(node, null);
        }

        public void AddNodeListIndex(int delta, bool force = false)
        {
            // The sum is clamped in SetNodeListIndex, so a large delta stops at either end of the
            // line.
            SetNodeListIndex(NodeListIndex + delta, force);
        }

        /// <summary>
        /// 木を直接変更した後に、表示する手順を作り直します。
        /// </summary>
        public void NodeUpdated()
        {
            UpdateNodeList();
        }

        /// <summary>
        /// 選ばれている変化に従って表示する手順を作り直します。現局面がその手順になければ、
        /// 同じ手数の局面に移ります。
        /// </summary>
        public void UpdateNodeList()
        {
            MoveNode node;
            lock (SyncRoot)
            {
                var list = CreateNodeList();
                // When the current node has left the line, the node at list index
                // CurrNode.MoveCount is used, capped at the last index. For example, MoveCount 7
                // on a 5-node list gives index 4.
                node = list.Contains(CurrNode) ? CurrNode : list[Math.Min(CurrNode.MoveCount, list.Count - 1)];
            }
            MoveTo(node, null);
        }

        /// <summary>
        /// 現局面より後の手をすべて消します。
        /// </summary>
        public void ClearNextNodes()
        {
            lock (SyncRoot)
            {
                // Index -1 marks no selected child, so after MoveTo the line shown ends at the
                // current node.
                CurrNode.NextNodes.Clear();
                CurrNode.NextNodeIndex = -1;
            }
            MoveTo(CurrNode, null);
        }

        /// <summary>
        /// 表示中の手順以外の変化をすべて消します。
        /// </summary>
        public void ClearVariations()
        {
            lock (SyncRoot)
            {
                foreach (var node in NodeList)
                {
                    var next = node.NextNode;
                    // Each node on the line keeps only its selected child, which becomes index 0.
                    // The subtrees of the removed children go with them.
                    node.NextNodes.RemoveAll(c => c != next);
                    node.NextNodeIndex = (next != null ? 0 : -1);
                }
            }
            MoveTo(CurrNode, null);
        }

        /// <summary>
        /// 表示中の手順を本譜にします。
        /// </summary>
        public void SetSelectedAsMain()
        {
            lock (SyncRoot)
            {
                // Clears the main marks over the whole tree, then calls SetMain on the last node
                // of the shown line. No MoveTo runs, so no event is raised here.
                RootNode.UnsetMainSubTree();
                NodeList.Last().SetMain(true);
            }
        }

        /// <summary>
        /// 現局面が投了などの特殊な手なら、それを消して一手前に戻ります。
        /// </summary>
        public void RemoveCurrentSpecialMove()
        {
            MoveNode parent;
            lock (SyncRoot)
            {
                var node = CurrNode;
                // Only a special move is removed; a normal move, or the root with no move, returns
                // at once.
                if (node.Move == null || !node.Move.IsSpecialMove)
                    return;

                parent = node.PrevNode;
                parent.NextNodes.Remove(node);
                // The parent selects its first remaining child, or -1 if none remain.
                parent.NextNodeIndex = parent.NextNodes.Any() ? 0 : -1;
            }
            MoveTo(parent, null);
        }

        /// <summary>
        /// 本譜に戻ります。手数は本譜の長さを越えません。
        /// </summary>
        public void ReturnToMain()
        {
            MoveNode node;
            lock (SyncRoot)
            {
                node = CurrNode;
                // Climbs to the nearest node marked main. The root ends the climb even when it is
                // not marked.
                while (node.PrevNode != null && !node.IsMain)
                    node = node.PrevNode;

                // Resets the selected child along the whole main line, so the line shown
                // afterwards is the main line.
                for (var n = RootNode; n.MainNextNode != null; n = n.MainNextNode)
                    n.NextNodeIndex = n.MainNextNodeIndex;
            }
            MoveTo(node, null);
        }

        /// <summary>
        /// 表示局面を変えます。現局面そのものは写しで表示します。
        /// </summary>
        public void SetViewBoard(Board board)
        {
            // The current position is never shown directly. A clone becomes the followed view, so
            // moves on it reach the tree only through OnViewBoardMoved. Any other board is shown
            // as it is and is not followed.
            if (board == Board)
                SetOwnViewBoard(board.Clone());
            else
                ViewBoard = board;
        }

        public void UpdateGraph()
        {
            GraphUpdated.SafeRaiseEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// 棋譜を作ります。
        /// </summary>
        public KifuObject CreateKifuObject(string blackName, string whiteName)
        {
            // The header holds only the two player names.
            var header = new Dictionary<KifuHeaderType, string>
            {
                { KifuHeaderType.BlackPlayerName, blackName },
                { KifuHeaderType.WhitePlayerName, whiteName },
            };
            // The start board is a clone of the root's position, and the root node itself is
            // passed rather than a copy made here.
            return new KifuObject(header, RootNode.Board.Clone(), RootNode);
        }
    }
}
