// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ragnarok.Shogi
{
    /// <summary>
    /// A node of the move tree: one move with the position after it, its children (the next move and
    /// its variations), comments, time and analysis. The head node holds the start position and no move.
    /// </summary>
    public sealed class MoveNode
    {
        private List<string> commentList = new List<string>();

        public MoveNode()
        {
            NextNodes = new List<MoveNode>();
            NextNodeIndex = -1;
            IsMain = true;
            PVInfoList = new List<PVInfo>();
        }

        public MoveNode(Board board, Move move, bool isMain)
            : this()
        {
            Board = board?.Clone();
            Move = move;
            IsMain = isMain;
        }

        public Board Board { get; set; }
        public Move Move { get; set; }
        public MoveNode PrevNode { get; private set; }
        public bool IsHead { get { return PrevNode == null; } }
        public List<MoveNode> NextNodes { get; private set; }
        public int NextNodeIndex { get; set; }

        public MoveNode NextNode
        {
            get { return NextNodeIndex >= 0 && NextNodeIndex < NextNodes.Count ? NextNodes[NextNodeIndex] : null; }
        }

        public bool IsMain { get; private set; }
        public int MainNextNodeIndex { get { return NextNodes.FindIndex(n => n.IsMain); } }

        public MoveNode MainNextNode
        {
            get { return NextNodes.FirstOrDefault(n => n.IsMain); }
        }

        /// <summary>
        /// true: this node and its ancestors become the main line, their siblings leave it.
        /// </summary>
        public void SetMain(bool isMain)
        {
            IsMain = isMain;
            if (!isMain || PrevNode == null) return;
            foreach (var sibling in PrevNode.NextNodes)
            {
                if (sibling != this) sibling.IsMain = false;
            }
            PrevNode.SetMain(true);
        }

        public void UnsetMainSubTree()
        {
            IsMain = false;
            foreach (var node in NextNodes) node.UnsetMainSubTree();
        }

        /// <summary>
        /// Adds node as a child unless a child with the same move exists; returns the child in the tree.
        /// </summary>
        public MoveNode AddNextNode(MoveNode node, bool isMain, bool isSelect)
        {
            if (node == null || node.Move == null) return null;
            var index = NextNodes.FindIndex(n => n.Move == node.Move);
            if (index < 0)
            {
                node.PrevNode = this;
                NextNodes.Add(node);
                index = NextNodes.Count - 1;
            }
            var child = NextNodes[index];
            if (isMain) child.SetMain(true);
            if (isSelect) NextNodeIndex = index;
            return child;
        }

        public bool HasSpecialMoveInSubTree()
        {
            return (Move != null && Move.IsSpecialMove) || NextNodes.Any(n => n.HasSpecialMoveInSubTree());
        }

        public int MoveCount
        {
            get
            {
                var count = 0;
                for (var node = this; node.PrevNode != null; node = node.PrevNode) count++;
                return count;
            }
        }

        public List<string> CommentList
        {
            get { return commentList; }
            set { commentList = value ?? new List<string>(); }
        }

        public TimeSpan Duration { get; set; }

        public int DurationSeconds
        {
            get { return (int)Duration.TotalSeconds; }
            set { Duration = TimeSpan.FromSeconds(value); }
        }

        /// <summary>
        /// Time used by this side up to and including this move.
        /// </summary>
        public TimeSpan TotalDuration
        {
            get
            {
                var total = TimeSpan.Zero;
                for (var node = this; node != null && !node.IsHead; node = node.PrevNode?.PrevNode) total += node.Duration;
                return total;
            }
        }

        public List<PVInfo> PVInfoList { get; set; }
    }
}
