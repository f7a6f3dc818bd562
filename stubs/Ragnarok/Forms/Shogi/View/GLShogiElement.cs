// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+: a grid of piece names, hands and clocks.
namespace Ragnarok.Forms.Shogi.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;
    using Ragnarok.Forms.Input;
    using Ragnarok.Shogi;

    public enum ShogiEditMode { Normal, Editing, NoEdit }

    public class MoveEventArgs : EventArgs
    {
        public MoveEventArgs(Move move)
        {
            Move = move;
        }

        public Move Move { get; private set; }
    }

    /// <summary>
    /// The board over the whole logical screen (640x360): the 9x9 grid in the middle, the hand of
    /// the side seen from below at the bottom right, the other at the top left, the piece box
    /// (while editing) at the bottom left. A move is made by two clicks.
    /// </summary>
    public class GLShogiElement : GLElement
    {
        private const float BoardLeft = 158, BoardTop = 22, Cell = 36, HandWidth = 130, HandRow = 22;
        private const string PieceNames = "・玉飛角金銀桂香歩", PromotedNames = "・玉龍馬金全圭杏と";
        private static readonly PieceType[] HandTypes =
            { PieceType.Hisya, PieceType.Kaku, PieceType.Kin, PieceType.Gin, PieceType.Kei, PieceType.Kyo, PieceType.Hu };
        private static readonly PieceType[] BoxTypes = new[] { PieceType.Gyoku }.Concat(HandTypes).ToArray();
        private static readonly RectangleF BoxBounds = new RectangleF(10, 232, HandWidth, 112);
        private static readonly Font pieceFont = CreateFont(24), textFont = CreateFont(14);

        private Board board;
        private Pick pick;
        private AutoPlay autoPlay;

        /// <summary>A picked piece: on a square, in a hand (Side) or in the piece box.</summary>
        private sealed class Pick
        {
            public Square Square;
            public PieceType Type;
            public BWType Side;
            public bool FromBox;
        }

        public GLShogiElement()
        {
            board = new Board();
            ViewSide = BWType.Black;
            MoveArrowList = new List<MoveArrowInfo>();
            BoardOpacity = 1.0;
        }

        /// <summary>The program's board view-model (kept only).</summary>
        public GLShogiElement(object model)
            : this()
        {
            Model = model;
        }

        public object Model { get; private set; }

        /// <summary>The board drawn each frame; moves and edits change it in place.</summary>
        public Board Board
        {
            get { return board; }
            set
            {
                board = value;
                pick = null;
            }
        }

        public BWType ViewSide { get; set; }
        public string BlackPlayerName { get; set; }
        public string WhitePlayerName { get; set; }
        public TimeSpan BlackTime { get; set; }
        public TimeSpan WhiteTime { get; set; }
        public bool IsTimeVisible { get; set; }
        public ShogiEditMode EditMode { get; set; }
        public List<MoveArrowInfo> MoveArrowList { get; set; }
        // Stored only.
        public Bitmap PieceBitmap { get; set; }
        public Bitmap BoardBitmap { get; set; }
        public Bitmap PieceBoxBitmap { get; set; }
        public object EffectManager { get; set; }
        /// <summary>Alpha of the board's plain fill.</summary>
        public double BoardOpacity { get; set; }

        public static Bitmap DefaultPieceBitmap { get; } = PlainBitmap(Color.FromArgb(250, 230, 170));
        public static Bitmap DefaultBoardBitmap { get; } = PlainBitmap(Color.FromArgb(225, 185, 110));
        public static Bitmap DefaultPieceBoxBitmap { get; } = PlainBitmap(Color.FromArgb(160, 110, 60));

        /// <summary>A piece is picked up and waits for its target.</summary>
        public bool InManipulating
        {
            get { return pick != null; }
        }

        public AutoPlayState AutoPlayState
        {
            get { return autoPlay != null ? AutoPlayState.Playing : AutoPlayState.None; }
        }

        public event EventHandler<MoveEventArgs> MoveDone;
        public event EventHandler BoardEdited;

        public RectangleF BoardSquareBounds
        {
            get { return new RectangleF(BoardLeft, BoardTop, Cell * 9, Cell * 9); }
        }

        public SizeF SquareSize
        {
            get { return new SizeF(Cell, Cell); }
        }

        private BWType BottomSide
        {
            get { return ViewSide == BWType.White ? BWType.White : BWType.Black; }
        }

        public PointF SquareToPoint(Square square)
        {
            var s = ViewSide == BWType.White ? square.Flip() : square;
            return new PointF(BoardLeft + (9 - s.File) * Cell + Cell / 2, BoardTop + (s.Rank - 1) * Cell + Cell / 2);
        }

        public PointF HandPieceToPoint(PieceType pieceType, BWType bwType)
        {
            var r = HandBounds(bwType);
            return new PointF(r.X + 14, r.Y + Math.Max(0, Array.IndexOf(HandTypes, pieceType)) * HandRow + HandRow / 2);
        }

        private RectangleF HandBounds(BWType side)
        {
            return side == BottomSide ? new RectangleF(500, 166, HandWidth, HandRow * 7) : new RectangleF(10, 44, HandWidth, HandRow * 7);
        }

        private Square PointToSquare(PointF p)
        {
            int col = (int)Math.Floor((p.X - BoardLeft) / Cell), row = (int)Math.Floor((p.Y - BoardTop) / Cell);
            if (col < 0 || col > 8 || row < 0 || row > 8)
            {
                return null;
            }
            var s = new Square(9 - col, row + 1);
            return ViewSide == BWType.White ? s.Flip() : s;
        }

        private RectangleF BoxSlot(int index)
        {
            return new RectangleF(BoxBounds.X + (index % 2) * HandWidth / 2, BoxBounds.Y + (index / 2) * 28, HandWidth / 2, 28);
        }

        public override void Render(Graphics g, float sx, float sy)
        {
            if (board == null)
            {
                return;
            }
            var bounds = BoardSquareBounds;
            Fill(g, Color.FromArgb((int)(255 * Math.Max(0, Math.Min(1, BoardOpacity))), 225, 185, 110), bounds);
            var last = board.LastMove;
            if (last != null && !last.IsSpecialMove && last.DstSquare != null)
            {
                Fill(g, Color.FromArgb(110, 255, 160, 60), CellRect(last.DstSquare));
            }
            if (pick != null && pick.Square != null)
            {
                Fill(g, Color.Yellow, CellRect(pick.Square));
            }
            for (int i = 0; i <= 9; i++)
            {
                g.DrawLine(Pens.Black, bounds.Left + i * Cell, bounds.Top, bounds.Left + i * Cell, bounds.Bottom);
                g.DrawLine(Pens.Black, bounds.Left, bounds.Top + i * Cell, bounds.Right, bounds.Top + i * Cell);
            }
            for (int i = 0; i < 9; i++)
            {
                bool flip = ViewSide == BWType.White;
                DrawText(g, "１２３４５６７８９".Substring(flip ? i : 8 - i, 1), textFont, Brushes.White, new PointF(bounds.Left + i * Cell + Cell / 2, 11), false);
                DrawText(g, "一二三四五六七八九".Substring(flip ? 8 - i : i, 1), textFont, Brushes.White, new PointF(bounds.Right + 9, bounds.Top + i * Cell + Cell / 2), false);
            }
            for (int file = 1; file <= 9; file++)
            {
                for (int rank = 1; rank <= 9; rank++)
                {
                    var piece = board[file, rank];
                    if (piece != null)
                    {
                        DrawText(g, PieceName(piece.PieceType, piece.IsPromoted), pieceFont, piece.IsPromoted ? Brushes.DarkRed : Brushes.Black,
                                 SquareToPoint(new Square(file, rank)), piece.BWType != BottomSide);
                    }
                }
            }
            DrawSide(g, BWType.Black);
            DrawSide(g, BWType.White);
            if (EditMode == ShogiEditMode.Editing)
            {
                g.DrawString("駒箱", textFont, Brushes.White, BoxBounds.X, BoxBounds.Y - 18);
                g.DrawRectangle(Pens.White, BoxBounds.X, BoxBounds.Y, BoxBounds.Width, BoxBounds.Height);
                for (int i = 0; i < BoxTypes.Length; i++)
                {
                    int count = board.GetPieceBoxCount(BoxTypes[i]);
                    var slot = BoxSlot(i);
                    Fill(g, Same(pick, new Pick { FromBox = true, Type = BoxTypes[i] }) ? Color.Yellow : Color.Empty, slot);
                    if (count > 0)
                    {
                        DrawText(g, PieceName(BoxTypes[i], false) + "×" + count, textFont, Brushes.White, new PointF(slot.X + slot.Width / 2, slot.Y + slot.Height / 2), false);
                    }
                }
            }
            foreach (var arrow in (MoveArrowList ?? new List<MoveArrowInfo>()).Where(a => a != null && a.Move != null && !a.Move.IsSpecialMove && a.Move.DstSquare != null))
            {
                var move = arrow.Move;
                var from = move.IsDrop ? HandPieceToPoint(move.DropPieceType, move.BWType) : move.SrcSquare != null ? SquareToPoint(move.SrcSquare) : (PointF?)null;
                if (from != null)
                {
                    using (var pen = new Pen(Color.FromArgb(190, arrow.Color), 4) { CustomEndCap = new AdjustableArrowCap(3, 3) })
                    {
                        g.DrawLine(pen, from.Value, SquareToPoint(move.DstSquare));
                    }
                }
            }
        }

        /// <summary>A side's name, clock and hand.</summary>
        private void DrawSide(Graphics g, BWType side)
        {
            var r = HandBounds(side);
            bool bottom = side == BottomSide;
            string name = side == BWType.Black ? "▲" + (string.IsNullOrEmpty(BlackPlayerName) ? "先手" : BlackPlayerName)
                                               : "△" + (string.IsNullOrEmpty(WhitePlayerName) ? "後手" : WhitePlayerName);
            float y = bottom ? r.Bottom + 2 : 4;
            g.DrawString(name, textFont, board.Turn == side ? Brushes.Gold : Brushes.White, r.X, y);
            if (IsTimeVisible)
            {
                var t = side == BWType.Black ? BlackTime : WhiteTime;
                g.DrawString(string.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds), textFont, Brushes.White, r.X, y + 18);
            }
            Fill(g, Color.FromArgb(90, 0, 0, 0), r);
            foreach (var type in HandTypes)
            {
                int count = board.GetHand(type, side);
                var p = HandPieceToPoint(type, side);
                Fill(g, Same(pick, new Pick { Side = side, Type = type }) ? Color.Yellow : Color.Empty, new RectangleF(r.X, p.Y - HandRow / 2, r.Width, HandRow));
                if (count > 0)
                {
                    DrawText(g, PieceName(type, false) + " ×" + count, textFont, Brushes.White, new PointF(p.X + 20, p.Y), false);
                }
            }
        }

        private RectangleF CellRect(Square square)
        {
            var p = SquareToPoint(square);
            return new RectangleF(p.X - Cell / 2, p.Y - Cell / 2, Cell, Cell);
        }

        private static bool Same(Pick a, Pick b)
        {
            return a != null && a.Square == b.Square && a.FromBox == b.FromBox && a.Side == b.Side && a.Type == b.Type;
        }

        /// <summary>Text centred on a point, turned 180° when upsideDown.</summary>
        private static void DrawText(Graphics g, string text, Font font, Brush brush, PointF center, bool upsideDown)
        {
            var state = g.Save();
            g.TranslateTransform(center.X, center.Y);
            if (upsideDown)
            {
                g.RotateTransform(180);
            }
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(text, font, brush, 0, 0, format);
            }
            g.Restore(state);
        }

        private static string PieceName(PieceType type, bool promoted)
        {
            return (promoted ? PromotedNames : PieceNames).Substring((int)type, 1);
        }

        private static Bitmap PlainBitmap(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }

        /// <summary>Cancels a pick.</summary>
        public void EndMove()
        {
            pick = null;
        }

        public override bool OnMouseDown(PointF point, MouseButtons button)
        {
            if (board == null || EditMode == ShogiEditMode.NoEdit || autoPlay != null)
            {
                return false;
            }
            var square = PointToSquare(point);
            if (button == MouseButtons.Right)
            {
                pick = null;
                var piece = square != null ? board[square] : null;
                if (EditMode == ShogiEditMode.Editing && piece != null)
                {
                    board[square] = piece.Piece.CanPromote ? new BoardPiece(piece.PieceType, true, piece.BWType)
                                                           : new BoardPiece(piece.PieceType, false, piece.BWType.Flip());
                    BoardEdited?.Invoke(this, EventArgs.Empty);
                }
                return true;
            }
            if (button != MouseButtons.Left)
            {
                return false;
            }
            var target = HitTest(point, square);
            var from = pick;
            pick = null;
            if (from == null)
            {
                TryPick(target);
            }
            else if (target == null || Same(from, target))
            {
                // a click that does not fit, or on the picked piece again: the pick is cancelled
            }
            else if (EditMode == ShogiEditMode.Editing)
            {
                EditDrop(from, target);
            }
            else if (target.Square == null || (board[target.Square] != null && board[target.Square].BWType == board.Turn))
            {
                TryPick(target);
            }
            else
            {
                MoveTo(from, target.Square);
            }
            return true;
        }

        /// <summary>What lies under a point: a square, a hand row, a piece box slot (while editing).</summary>
        private Pick HitTest(PointF p, Square square)
        {
            if (square != null)
            {
                return new Pick { Square = square };
            }
            foreach (var side in new[] { BWType.Black, BWType.White })
            {
                var r = HandBounds(side);
                if (r.Contains(p))
                {
                    return new Pick { Side = side, Type = HandTypes[Math.Min(6, (int)((p.Y - r.Y) / HandRow))] };
                }
            }
            if (EditMode == ShogiEditMode.Editing && BoxBounds.Contains(p))
            {
                var index = Enumerable.Range(0, BoxTypes.Length).FirstOrDefault(i => BoxSlot(i).Contains(p));
                return new Pick { FromBox = true, Type = BoxTypes[index] };
            }
            return null;
        }

        private void TryPick(Pick target)
        {
            bool editing = EditMode == ShogiEditMode.Editing;
            if (target == null)
            {
                return;
            }
            if (target.Square != null)
            {
                var piece = board[target.Square];
                if (piece != null && (editing || piece.BWType == board.Turn))
                {
                    pick = target;
                }
            }
            else if (target.FromBox ? board.GetPieceBoxCount(target.Type) > 0
                                    : board.GetHand(target.Type, target.Side) > 0 && (editing || target.Side == board.Turn))
            {
                pick = target;
            }
        }

        /// <summary>Normal mode: a legal move (asking about promotion), then MoveDone.</summary>
        private void MoveTo(Pick from, Square dst)
        {
            var turn = board.Turn;
            Move move = null;
            if (from.Square != null)
            {
                var piece = board[from.Square];
                if (piece == null)
                {
                    return;
                }
                var plain = Move.CreateMove(turn, from.Square, dst, piece.Piece, false);
                var promote = piece.Piece.CanPromote ? Move.CreateMove(turn, from.Square, dst, piece.Piece, true) : null;
                bool canPlain = board.CanMove(plain), canPromote = promote != null && board.CanMove(promote);
                if (canPlain && canPromote)
                {
                    move = MessageBox.Show("成りますか？", "成り", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? promote : plain;
                }
                else
                {
                    move = canPromote ? promote : canPlain ? plain : null;
                }
            }
            else if (!from.FromBox)
            {
                move = Move.CreateDrop(turn, dst, from.Type);
                move = board.CanMove(move) ? move : null;
            }
            if (move != null && board.DoMove(move))
            {
                MoveDone?.Invoke(this, new MoveEventArgs(move));
            }
        }

        /// <summary>Editing: the piece to a square, a hand (unpromoted) or the piece box.</summary>
        private void EditDrop(Pick from, Pick target)
        {
            var source = from.Square != null ? board[from.Square] : new BoardPiece(from.Type, false, from.FromBox ? BottomSide : from.Side);
            if (source == null || (target.Square != null && target.Square == from.Square) ||
                (target.FromBox && from.FromBox) ||
                (target.Square == null && !target.FromBox && (source.PieceType == PieceType.Gyoku || (from.Square == null && !from.FromBox && from.Side == target.Side))))
            {
                return;
            }
            if (from.Square != null)
            {
                board[from.Square] = null;
            }
            else if (!from.FromBox)
            {
                board.SetHand(from.Type, from.Side, board.GetHand(from.Type, from.Side) - 1);
            }
            if (target.Square != null)
            {
                board[target.Square] = source;
            }
            else if (!target.FromBox)
            {
                board.SetHand(source.PieceType, target.Side, board.GetHand(source.PieceType, target.Side) + 1);
            }
            BoardEdited?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Stops a running auto-play and runs this one; DoEnterFrame steps it.</summary>
        public void StartAutoPlay(AutoPlay play)
        {
            if (play == null)
            {
                return;
            }
            StopAutoPlay();
            pick = null;
            play.Rewind();
            autoPlay = play;
        }

        public void StopAutoPlay()
        {
            var current = autoPlay;
            autoPlay = null;
            if (current != null)
            {
                current.Stop();
            }
        }

        public override void DoEnterFrame(TimeSpan elapsedTime)
        {
            var current = autoPlay;
            // Stopped handlers may start the next auto-play; that one is kept.
            if (current != null && !current.Update(elapsedTime) && autoPlay == current)
            {
                autoPlay = null;
            }
        }
    }

    /// <summary>Undo and redo on a GLShogiElement's board (the command parameter).</summary>
    public static class ShogiCommands
    {
        public static readonly ICommand Undo = new RelayCommand(
            (_, e) => Run(e.Parameter, b => b.Undo()), (_, e) => e.CanExecute = CanRun(e.Parameter, b => b.CanUndo));

        public static readonly ICommand Redo = new RelayCommand(
            (_, e) => Run(e.Parameter, b => b.Redo()), (_, e) => e.CanExecute = CanRun(e.Parameter, b => b.CanRedo));

        private static bool CanRun(object parameter, Func<Board, bool> can)
        {
            var element = parameter as GLShogiElement;
            return element != null && element.Board != null && element.AutoPlayState == AutoPlayState.None && can(element.Board);
        }

        private static void Run(object parameter, Func<Board, Move> action)
        {
            var element = parameter as GLShogiElement;
            if (CanRun(parameter, b => true))
            {
                element.EndMove();
                action(element.Board);
            }
        }
    }
}
