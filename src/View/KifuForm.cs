/*
 * Shows the moves of the shared node tree as lines in a list box and the current node's comment in
 * a text box, and keeps both in step with the tree in each direction. Tree change events rebuild
 * the list and reselect the tree's index. A user selection moves the tree's index when GUI moves
 * are allowed, and otherwise snaps back to it. A shared reentrancy lock keeps a rebuild's own
 * selection change from being fed back into the tree. A right click lists the sibling branches of
 * the current move, and picking one switches the branch and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Ragnarok;
using Ragnarok.Utility;
using Ragnarok.ObjectModel;
using Ragnarok.Shogi;
using Ragnarok.Controls;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;

using WhaleWatcher.Model;

using K = WhaleWatcher.Properties.Resources;

namespace WhaleWatcher.View
{
	/// <summary>
	/// 棋譜一覧ウィンドウ
	/// </summary>
	public partial class KifuForm : Form
	{
		private readonly BindingsCollection bindings;
		private readonly MoveNodeTree tree;
		/// <summary>
		/// Held by both the rebuild and the selection handler, so a SelectedIndex set during a
		/// rebuild does not re-enter the tree.
		/// </summary>
		private readonly ReentrancyLock kifuLock = new ReentrancyLock();
		private readonly ContextMenuStrip moveSelectMenu;

		/// <summary>
		/// InitializeComponent must run first because every control used below is created there;
		/// the final KifuListUpdated fills the list from whatever state the tree already has.
		/// </summary>
		public KifuForm()
		{
			InitializeComponent();
			ViewUtil.InitializeForm(this);

			bindings = new BindingsCollection(this);

			tree = Global.NodeTree;
			tree.BoardChanged += kifuList_KifuListUpdated;
			tree.BoardPieceChanged += kifuList_KifuListUpdated;
			tree.AddPropertyChangedHandler("CurrNode", CurrNodeUpdated);
			kifuListBox.SelectedIndexChanged += kifuListBox_SelectedIndexChanged;
			kifuListBox.MouseDown += kifuListBox_MouseDown;
			commentTextBox.TextChanged += commentTextBox_TextChanged;

			moveSelectMenu = new ContextMenuStrip() { AutoSize = true };
			kifuListBox.ContextMenuStrip = moveSelectMenu;

			ViewUtil.LoadLocationAndSize(this, bindings, "AS_KifuFormOpened", "AS_KifuFormLocation", "AS_KifuFormSize");

			KifuListUpdated();
		}

		/// <summary>
		/// The tree comes from Global and is shared, so these subscriptions would otherwise keep
		/// calling into this form after its controls are gone.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			tree.BoardPieceChanged -= kifuList_KifuListUpdated;
			tree.BoardChanged -= kifuList_KifuListUpdated;
			tree.RemovePropertyChangedHandler("CurrNode", CurrNodeUpdated);

			base.OnHandleDestroyed(e);
		}

		private void commentTextBox_TextChanged(object sender, EventArgs e)
		{
			var textBox = (TextBox)sender;
			var node = tree.CurrNode;
			if (node == null) return;

			var text = textBox.Text ?? string.Empty;
			// "\r\n" is listed first so a CRLF pair counts as one break, and
			// StringSplitOptions.None keeps blank lines, so "a\r\n\r\nb" becomes ["a", "", "b"].
			node.CommentList = text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None).ToList();
		}

		private void CurrNodeUpdated(object sender, PropertyChangedEventArgs e)
		{
			// Setting Text raises TextChanged, which writes the same lines back into the node's
			// CommentList.
			this.UIProcess(() => commentTextBox.Text = tree.CurrNode != null ? string.Join(Environment.NewLine, tree.CurrNode.CommentList) : string.Empty);
		}

		private void kifuListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			using(var reentrancyResult = kifuLock.Lock())
			{
				// A null result returns at once; a selection change made while KifuListUpdated
				// holds the lock ends here.
				if(reentrancyResult == null) return;

				if(tree.CanMakeMoveByGui)
				{
					var nodeIndex = kifuListBox.SelectedIndex;
					// Clamps to the last node, so with 5 nodes a SelectedIndex of 7 becomes 4; -1
					// (no selection) passes through unchanged.
					var fixedNodeIndex = Math.Min(tree.NodeListCount - 1, nodeIndex);
					tree.SetNodeListIndex(fixedNodeIndex);
				}
				else
				{
					// When GUI moves are not allowed, the user's click is undone by restoring the
					// tree's own index.
					var nodeIndex = tree.NodeListIndex;
					if(nodeIndex != kifuListBox.SelectedIndex) kifuListBox.SelectedIndex = nodeIndex;
				}
			}
		}

		private void kifuList_KifuListUpdated(object sender, EventArgs e)
		{
			KifuListUpdated();
		}

		private void KifuListUpdated()
		{ 
			this.UIProcess(() =>
			{
				using(var reentrancyResult = kifuLock.Lock())
				{
					if(reentrancyResult == null) return;

					var nodes = tree.NodeList;
					var strs = nodes.Select(c => NodeToString(c)).ToArray();
					var nodeIndex = tree.NodeListIndex;

					try
					{
						// The strings are built before this check; if the list box is already
						// disposed, nothing is touched.
						if(kifuListBox.IsDisposed) return;

						kifuListBox.BeginUpdate();
						kifuListBox.Items.Clear();
						kifuListBox.Items.AddRange(strs);

						// Setting SelectedIndex on a ListBox whose SelectionMode is None throws,
						// so the reselect is skipped in that mode.
						if(kifuListBox.SelectionMode != SelectionMode.None)
						{
							kifuListBox.SelectedIndex = nodeIndex;
						}
					}
					finally
					{
						kifuListBox.EndUpdate();
					}
				}
			});
		}

		private string NodeToString(MoveNode node)
		{
			if(node.IsHead)
			{
				return string.Format("==== 開始局面 ====   (１手 / 合計）");
			}
			else
			{
				var moveStr = node.Move.ToString();
				var len = moveStr.HankakuLength();
				// Pads the move text to 16 half-width columns, so a move 10 columns wide gets 6
				// spaces and one over 16 gets none. The trailing "+" marks a move whose parent has
				// more than one child.
				return string.Format(" {0,3} {1}{2}{3:mm\\:ss} / {4:hh\\:mm\\:ss} {5}",
					node.MoveCount,
					moveStr,
					new string(' ', Math.Max(0, 16 - len)),
					node.Duration,
					node.TotalDuration,
					node.PrevNode.NextNodes.Count > 1 ? "+" : "");
			}
		}

		private void kifuListBox_MouseDown(object sender, MouseEventArgs e)
		{
			// 右クリックイベント
			if(e.Button == MouseButtons.Right)
			{
				// The menu is cleared before any early return, so a list from an earlier click
				// never reappears.
				moveSelectMenu.Items.Clear();

				if(!tree.CanMakeMoveByGui) return;

				var parent = tree.CurrNode.PrevNode;
				// At the start node, or with one or no children, there is nothing to choose, so the menu stays empty.
				if(parent == null || parent.NextNodes.Count() <= 1) return;

				parent.NextNodes.ForEachWithIndex((child, index) =>
				{
					// Each item captures its own parent and index, so clicking it selects that
					// branch. The current branch is shown in bold.
					var subMenu = new ToolStripMenuItem(child.Move.ToString(), null, (_, __) => MoveSelectMenu_OnClick(parent, index));
					if(index == parent.NextNodeIndex) subMenu.Font = new Font(subMenu.Font, FontStyle.Bold);
					moveSelectMenu.Items.Add(subMenu);
				});
			}
		}

		private void MoveSelectMenu_OnClick(MoveNode node, int index)
		{
			// Chooses the branch, has the tree rebuild its linear node list, then refreshes the
			// list box from it.
			node.NextNodeIndex = index;
			tree.UpdateNodeList();
			KifuListUpdated();
		}
	}
}
