// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+.
namespace Ragnarok.Forms.Shogi.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Ragnarok.Utility;

    /// <summary>
    /// Something drawn by a <see cref="GLContainer"/> in its logical screen (640x360 by default).
    /// </summary>
    public class GLElement
    {
        private static FontFamily family;

        public GLElement()
        {
            BaseScale = new Point3d(1, 1, 1);
            Scale = new Point3d(1, 1, 1);
            Opacity = 1.0;
            IsVisible = true;
        }

        public double BaseZOrder { get; set; }
        public Point3d BaseScale { get; set; }
        public Point3d Scale { get; set; }
        /// <summary>The centre of the element's box in logical coordinates.</summary>
        public Point3d Coord { get; set; }
        public double Opacity { get; set; }
        public bool IsVisible { get; set; }

        /// <summary>The box centred on Coord, BaseScale x Scale in size.</summary>
        public RectangleF Bounds
        {
            get
            {
                float w = (float)(BaseScale.X * Scale.X), h = (float)(BaseScale.Y * Scale.Y);
                return new RectangleF((float)Coord.X - w / 2, (float)Coord.Y - h / 2, w, h);
            }
        }

        /// <summary>A font of a pixel size, in a family with Japanese glyphs where one is installed.</summary>
        protected static Font CreateFont(float size, FontStyle style = FontStyle.Regular)
        {
            family = family ?? FontFamily.Families.FirstOrDefault(f => new[] { "Noto Sans CJK JP", "Yu Gothic", "Meiryo", "MS Gothic" }.Contains(f.Name))
                ?? FontFamily.GenericSansSerif;
            return new Font(family, size, style, GraphicsUnit.Pixel);
        }

        protected static void Fill(Graphics g, Color color, RectangleF r)
        {
            if (color.A > 0)
            {
                using (var brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, r);
                }
            }
        }

        public virtual void DoEnterFrame(TimeSpan elapsedTime)
        {
        }

        /// <summary>
        /// Draws in logical coordinates: g is already scaled by sx, sy (control size / logical size).
        /// </summary>
        public virtual void Render(Graphics g, float sx, float sy)
        {
        }

        /// <summary>A mouse press at a logical point; true when the element took it.</summary>
        public virtual bool OnMouseDown(PointF point, MouseButtons button)
        {
            return false;
        }
    }

    /// <summary>A plain colour over the whole screen (nothing while Transparent).</summary>
    public class GLBackgroundElement : GLElement
    {
        public GLBackgroundElement()
        {
            FillColor = Color.Transparent;
        }

        public Color FillColor { get; set; }

        public override void Render(Graphics g, float sx, float sy)
        {
            Fill(g, FillColor, new RectangleF(-1, -1, 10000, 10000));
        }
    }

    /// <summary>
    /// A double-buffered control that paints its elements by BaseZOrder with GDI+, the logical
    /// screen stretched to the control.
    /// </summary>
    public class GLContainer : UserControl
    {
        public GLContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            GLElements = new List<GLElement>();
            ScreenWidth = 640;
            ScreenHeight = 360;
            ClearColor = Color.Black;
        }

        public static string RendererName
        {
            get { return "GDI+ stand-in of the OpenGL renderer"; }
        }

        public List<GLElement> GLElements { get; private set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }

        public Size ScreenSize
        {
            get { return new Size(ScreenWidth, ScreenHeight); }
            set { ScreenWidth = value.Width; ScreenHeight = value.Height; }
        }

        /// <summary>The background fill (the control's BackColor while transparent).</summary>
        public Color ClearColor { get; set; }
        /// <summary>Stored only.</summary>
        public bool VSync { get; set; }

        public void DoEnterFrame(TimeSpan elapsedTime)
        {
            foreach (var element in GLElements.ToList())
            {
                element.DoEnterFrame(elapsedTime);
            }
        }

        public void DoRender()
        {
            Invalidate();
            Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(ClearColor.A == 0 ? BackColor : ClearColor);
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0 || ScreenWidth <= 0 || ScreenHeight <= 0)
            {
                return;
            }
            float sx = (float)ClientSize.Width / ScreenWidth, sy = (float)ClientSize.Height / ScreenHeight;
            g.ScaleTransform(sx, sy);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            foreach (var element in GLElements.Where(c => c.IsVisible).OrderBy(c => c.BaseZOrder).ToList())
            {
                var state = g.Save();
                try
                {
                    element.Render(g, sx, sy);
                }
                catch (Exception ex)
                {
                    Log.ErrorException(ex, "描画中にエラーが発生しました。");
                }
                g.Restore(state);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var point = new PointF(e.X * (float)ScreenWidth / ClientSize.Width, e.Y * (float)ScreenHeight / ClientSize.Height);
            foreach (var element in GLElements.Where(c => c.IsVisible).OrderBy(c => c.BaseZOrder).Reverse().ToList())
            {
                if (element.OnMouseDown(point, e.Button))
                {
                    break;
                }
            }
        }
    }
}
