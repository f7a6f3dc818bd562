/*
 * Draws the evaluation of each kifu move as a line graph, and a click on it selects a move. Tree
 * events only invalidate the form. OnPaint then reads NodeList and NodeListIndex afresh and
 * redraws everything. IndexToX and ValueToY map a node index and a value into GraphBounds, the
 * client area less a fixed margin on each side. OnMouseClick applies the inverse of IndexToX. The
 * form detaches from the tree's events when closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Ragnarok;
using Ragnarok.Forms;
using WhaleWatcher.Model;

namespace WhaleWatcher.View
{
    /// <summary>
    /// 棋譜の手ごとの評価値を折れ線で表示するウィンドウです。
    /// </summary>
    /// <remarks>
    /// x is the index in the tree's NodeList, y the node's PVInfoList[i].Value (Black's view)
    /// clamped to ±MaxValue; one line per engine i, broken where a node has no value.
    /// </remarks>
    public partial class ScoreGraphForm : Form
    {
        private const int MaxValue = 2000;
        private const int GraphMargin = 24;
        private static readonly Color[] LineColors = { Color.Red, Color.Blue, Color.Green, Color.Orange };
        private readonly MoveNodeTree tree;

        public ScoreGraphForm(MoveNodeTree tree)
        {
            InitializeComponent();
            ViewUtil.InitializeForm(this);
            // Every coordinate depends on ClientSize, so ResizeRedraw repaints the whole graph on
            // resize; double buffering keeps that repaint from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);

            this.tree = tree;
            tree.GraphUpdated += Tree_Updated;
            tree.BoardChanged += Tree_Updated;
            tree.BoardPieceChanged += Tree_Updated;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            tree.GraphUpdated -= Tree_Updated;
            tree.BoardChanged -= Tree_Updated;
            tree.BoardPieceChanged -= Tree_Updated;
            base.OnFormClosed(e);
        }

        private void Tree_Updated(object sender, EventArgs e)
        {
            this.UIProcess(Invalidate, true);
        }

        private Rectangle GraphBounds
        {
            // Width and height stay at least 1 when the window is smaller than twice the margin,
            // so the divisions by them in ValueToY and OnMouseClick never divide by zero.
            get { return new Rectangle(GraphMargin, GraphMargin, Math.Max(1, ClientSize.Width - GraphMargin * 2), Math.Max(1, ClientSize.Height - GraphMargin * 2)); }
        }

        private float IndexToX(int index, int count)
        {
            var r = GraphBounds;
            // Nodes are spread evenly from Left to Right; with width 100 and 5 nodes, index 2
            // lands at Left + 50. With 0 or 1 node, x is Left, which avoids dividing by zero.
            return r.Left + (count <= 1 ? 0 : (float)r.Width * index / (count - 1));
        }

        private float ValueToY(int value)
        {
            var r = GraphBounds;
            // Screen y grows downward, so MaxValue maps to Top, 0 to the middle and -MaxValue to
            // Bottom; with height 200, a value of 1000 gives Top + 200 * 1000 / 4000 = Top + 50.
            return r.Top + r.Height * (MaxValue - MathEx.Between(-MaxValue, MaxValue, value)) / (2f * MaxValue);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = e.Graphics;
            var r = GraphBounds;
            var nodes = tree.NodeList;
            var count = nodes.Count;
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawRectangle(Pens.Gray, r);
            g.DrawLine(Pens.Gray, r.Left, ValueToY(0), r.Right, ValueToY(0));
            // The positive label is drawn just below its line, inside the frame; the 0 and
            // negative labels are shifted up one font height so they sit above theirs.
            foreach (var value in new[] { MaxValue, 0, -MaxValue })
                g.DrawString(value.ToString(), Font, Brushes.Gray, r.Left, ValueToY(value) - (value > 0 ? 0 : Font.Height));

            // The current move.
            var x = IndexToX(tree.NodeListIndex, count);
            g.DrawLine(Pens.DarkGray, x, r.Top, x, r.Bottom);

            // The engine count is the longest PVInfoList of any node, so an engine whose values
            // start only in later moves still gets a line.
            var engineCount = nodes.Max(n => n.PVInfoList != null ? n.PVInfoList.Count : 0);
            var names = tree.ScoreEngineNameList ?? new List<string>();
            for (var i = 0; i < engineCount; i++)
            {
                // Colours repeat after four engines.
                using (var pen = new Pen(LineColors[i % LineColors.Length], 2))
                using (var brush = new SolidBrush(pen.Color))
                {
                    PointF? prev = null;
                    for (var index = 0; index < count; index++)
                    {
                        var list = nodes[index].PVInfoList;
                        var info = (list != null && i < list.Count ? list[i] : null);
                        // A node without a value for this engine ends the current segment; the
                        // next node with a value starts a new one.
                        if (info == null)
                        {
                            prev = null;
                            continue;
                        }
                        var p = new PointF(IndexToX(index, count), ValueToY(info.Value));
                        // The first point of each segment is drawn as a small dot, so an isolated
                        // value is still visible.
                        if (prev != null)
                            g.DrawLine(pen, prev.Value, p);
                        else
                            g.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
                        prev = p;
                    }

                    var name = (i < names.Count && !string.IsNullOrEmpty(names[i]) ? names[i] : "評価値");
                    // Legend entries are stacked at the top right, one text row per engine, in the
                    // line's colour.
                    g.DrawString(name, Font, brush, r.Right - 120, r.Top + 2 + i * Font.Height);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            var count = tree.NodeListCount;
            // Clicks are ignored while the tree does not allow moves from the GUI, or when it has
            // at most one node; the latter also keeps count - 1 from being zero.
            if (!tree.CanMakeMoveByGui || count <= 1)
                return;
            // Inverse of IndexToX, rounded to the nearest node. With width 100 and 5 nodes, a
            // click 60 pixels right of Left gives 60 * 4 / 100 = 2.4, which rounds to index 2.
            // Clicks in the margins are then kept within 0 to count - 1.
            var index = (int)Math.Round((double)(e.X - GraphBounds.Left) * (count - 1) / GraphBounds.Width);
            tree.SetNodeListIndex(MathEx.Between(0, count - 1, index));
        }
    }
}
