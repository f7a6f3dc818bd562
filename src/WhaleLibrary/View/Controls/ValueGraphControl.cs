/*
 * Draws the evaluation as a bar from the horizontal centre, with the number centred on top. The
 * value is held within ±2000 and scaled so that this limit reaches the control's edge. Setting
 * Value invalidates the control so the bar is redrawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ragnarok;

namespace WhaleLibrary.View.Controls
{
    /// <summary>
    /// 評価値を横棒と数値で表示します。正の値(先手有利)は中央から右へ伸びます。
    /// </summary>
    public class ValueGraphControl : Control
    {
        private const int MaxValue = 2000;
        private int value;

        public ValueGraphControl()
        {
            // Clear-then-fill repainting is double buffered to avoid flicker, and any resize
            // repaints the whole control because the centre moves.
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>
        /// 設計コードが設定します。大きさは指定されたままです。
        /// </summary>
        public AutoSizeMode AutoSizeMode { get; set; }

        public int Value
        {
            get { return this.value; }
            set { this.value = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = e.Graphics;
            var center = ClientSize.Width / 2;
            // For example, a width of 300 gives a centre of 150. A value of 1000 gives
            // 1000*150/2000 = 75 px to the right, and 3000 is held at 2000, giving 150, the full
            // half. Integer division truncates toward zero.
            var length = MathEx.Between(-MaxValue, MaxValue, this.value) * center / MaxValue;
            g.Clear(Color.White);
            using (var brush = new SolidBrush(length >= 0 ? Color.SteelBlue : Color.IndianRed))
            {
                // A negative length starts the rectangle |length| pixels left of centre, so its
                // width stays positive.
                g.FillRectangle(brush, length >= 0 ? center : center + length, 0, Math.Abs(length), ClientSize.Height);
            }
            g.DrawLine(Pens.Black, center, 0, center, ClientSize.Height);

            TextRenderer.DrawText(g, this.value.ToString(), Font, ClientRectangle, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
