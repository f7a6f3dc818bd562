/*
 * Turns the state of a GLShogiElement into parameter objects for board effects, each exposing its
 * values as properties tagged with EffectArgument. EffectParamBase copies the board and square
 * geometry from the element and adds a fixed 640×360 screen frame and a fixed Z-order ladder from
 * 0 to 10. The derived classes add their own data: squares to highlight, a turn, a piece's
 * position and turn color, a captured piece's path to the hand, castle data, or a background
 * image. Squares that reach effects are flipped when the element is viewed from White's side.
 * Every value is set once in a constructor and then only read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ragnarok;
using Ragnarok.Extra.Effect;
using Ragnarok.Forms.Shogi.View;
using Ragnarok.Shogi;
using Ragnarok.Utility;

namespace WhaleWatcher.Effects
{
    using Color = System.Drawing.Color;
    using Point = Ragnarok.Utility.Point3d;

    /// <summary>
    /// Holds the values shared by every effect. Positions are in the element's own coordinates, and
    /// each Point3d has a z part: 0 for positions and 1 for scales.
    /// </summary>
    public class EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        public EffectParamBase(GLShogiElement shogi)
        {
            // Reads the square area and the square size once, so all values below come from the
            // same layout.
            RectangleF boardSquareBounds = shogi.BoardSquareBounds;
            SizeF squareSize = shogi.SquareSize;

            // The top-left corner of the square area becomes BoardCoord, and its width and height
            // become BoardScale.
            var boardCoord = new Point(boardSquareBounds.Left, boardSquareBounds.Top, 0.0);
            var boardScale = new Point(boardSquareBounds.Width, boardSquareBounds.Height, 1.0);

            // The screen values are constants and do not depend on the element's size. The center
            // (320, 180) is half of the scale (640, 360).
            this.ScreenCenter = new Point(320.0, 180.0, 0.0);
            this.ScreenScale = new Point(640.0, 360.0, 1.0);

            this.BoardCoord = boardCoord;
            this.BoardScale = boardScale;

            // A single square's width and height, with z fixed at 1 to match the other scales.
            this.SquareScale = new Point(squareSize.Width, squareSize.Height, 1.0);
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // Screen series

        /// <summary>{{screenCenter}}：</summary>
        [EffectArgument("0,0,0")]
        public Point ScreenCenter { get; private set; }

        /// <summary>{{screenScale}}：</summary>
        [EffectArgument("1,1,1")]
        public Point ScreenScale { get; private set; }

        // Board series

        /// <summary>{{boardCoord}}：</summary>
        [EffectArgument("0,0,0")]
        public Point BoardCoord { get; private set; }

        /// <summary>{{boardScale}}：</summary>
        [EffectArgument("1,1,1")]
        public Point BoardScale { get; private set; }

        /// <summary>{{squareScale}}：</summary>
        [EffectArgument("1,1,1")]
        public Point SquareScale { get; private set; }

        // ZOrder series

        /// <summary>{{zorderBoardZ}}：</summary>
        [EffectArgument(0.0)]
        public double ZOrder_BoardZ { get { return +0.0; } }

        /// <summary>{{zorderPostBoardZ}}：</summary>
        [EffectArgument(+1.0)]
        public double ZOrder_PostBoardZ { get { return +1.0; } }

        /// <summary>{{zorderBoardEffectZ}}：</summary>
        [EffectArgument(+2.0)]
        public double ZOrder_BoardEffectZ { get { return +2.0; } }

        /// <summary>{{zorderPieceZ}}：</summary>
        [EffectArgument(+3.0)]
        public double ZOrder_PieceZ { get { return +3.0; } }

        /// <summary>{{zorderMovingPieceZ}}：</summary>
        [EffectArgument(+4.0)]
        public double ZOrder_MovingPieceZ { get { return +4.0; } }

        /// <summary>{{zorderPostPieceZ}}：</summary>
        [EffectArgument(+5.0)]
        public double ZOrder_PostPieceZ { get { return +5.0; } }

        /// <summary>{{zorderPreEffectZ}}：</summary>
        [EffectArgument(+6.0)]
        public double ZOrder_PreEffectZ { get { return +6.0; } }

        /// <summary>{{zorderPreEffectZ2}}：</summary>
        [EffectArgument(+7.0)]
        public double ZOrder_PreEffectZ2 { get { return +7.0; } }

        /// <summary>{{zorderEffectZ}}：</summary>
        [EffectArgument(+8.0)]
        public double ZOrder_EffectZ { get { return +8.0; } }

        /// <summary>{{zorderPostEffectZ}}：</summary>
        [EffectArgument(+9.0)]
        public double ZOrder_PostEffectZ { get { return +9.0; } }

        /// <summary>{{zorderPostEffectZ2}}：</summary>
        [EffectArgument(+10.0)]
        public double ZOrder_PostEffectZ2 { get { return +10.0; } }

        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;
    using Square = Ragnarok.Shogi.Square;

    /// <summary>
    /// 升目の指定が存在するエフェクトのパラメータ。
    /// </summary>
    public class SquareEffectParam : EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="squares">ハイライトを行う升。</param>
        public SquareEffectParam(GLShogiElement shogi, IEnumerable<Ragnarok.Shogi.Square> squares)
            : base(shogi)
        {
            // When the board is viewed from White, each square is flipped so effect positions
            // match what is drawn. Null entries are always dropped; no collection gives no squares.
            IEnumerable<Square> ss =
                (squares == null || shogi.ViewSide == BWType.Black) ?
                    (squares ?? new Square[0]).Where(c => (c != null)) :
                    squares.Where(c => (c != null)).Select(c => c.Flip());

            // ss is a deferred LINQ query, so the null filter and any flip run when
            // SquareCollection enumerates it.
            this.Squares = new SquareCollection(ss);
        }

        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="square">ハイライトを行う升。</param>
        public SquareEffectParam(GLShogiElement shogi, Ragnarok.Shogi.Square square)
            : this(shogi, new Square[] { square })
        {
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // Squares series

        /// <summary>{{squares}}：</summary>
        [EffectArgument("")]
        public SquareCollection Squares { get; private set; }
        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;

    /// <summary>
    /// 手番を持つエフェクトのパラメータ。
    /// </summary>
    public class TebanEffectParam : EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="turn">手番。</param>
        public TebanEffectParam(GLShogiElement shogi, BWType turn)
            : base(shogi)
        {
            // Stores the turn as given. No flip is applied for the view side here, unlike the
            // squares in the other parameters.
            this.Turn = turn;
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // Turn series

        /// <summary>{{turn}}：</summary>
        [EffectArgument("Black")]
        public BWType Turn { get; private set; }

        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;
    using Square = Ragnarok.Shogi.Square;
    using Color = System.Drawing.Color;

    /// <summary>
    /// 升目の指定と手番が存在するエフェクトのパラメータ。
    /// </summary>
    public class PieceEffectParam : EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="turn">手番。</param>
        /// <param name="square">駒がある升目。</param>
        public PieceEffectParam(GLShogiElement shogi, BWType turn, Square square)
            : base(shogi)
        {
            // The point comes from the square exactly as passed, with no flip for the view side.
            PointF squarePoint = shogi.SquareToPoint(square);
            // The color depends only on the turn, not on the square or the view side.
            Color turnColor = GetTurnColor(turn);

            this.Square = square;
            // The position is lifted into 3D with z = 0, the same convention as BoardCoord.
            this.Coord = new Point(squarePoint.X, squarePoint.Y, 0.0);
            // Formats the color as #AARRGGBB with two uppercase hex digits each, so Color.Red
            // gives "#FFFF0000" and Color.Blue "#FF0000FF". The attribute default is written in
            // lowercase.
            this.TurnColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", turnColor.A, turnColor.R, turnColor.G, turnColor.B);
        }

        /// <summary>
        /// Black maps to red, and any other BWType value maps to blue.
        /// </summary>
        private static Color GetTurnColor(BWType bwType)
        {
            return (bwType == BWType.Black) ? Color.Red : Color.Blue;
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // Coord series

        /// <summary>{{coord}}：</summary>
        [EffectArgument("0,0,0")]
        public Point Coord { get; private set; }

        /// <summary>{{square}}：</summary>
        [EffectArgument("11")]
        public Square Square { get; private set; }

        /// <summary>{{turnColor}}：</summary>
        [EffectArgument("#ffffffff")]
        public string TurnColor { get; private set; }

        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;
    using Square = Ragnarok.Shogi.Square;

    /// <summary>
    /// 駒を取った時のパラメータ。
    /// </summary>
    public sealed class PieceTookEffectParam : PieceEffectParam
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="turn">手番。</param>
        /// <param name="square">駒がある升目。</param>
        /// <param name="tookPiece">取った駒。</param>
        public PieceTookEffectParam(GLShogiElement shogi, BWType turn, Square square, Piece tookPiece)
            : base(shogi, turn, square)
        {
            // tookPiece must not be null, because its PieceType is read. The base constructor has
            // already used this same square point for Coord.
            PointF squarePoint = shogi.SquareToPoint(square);
            // Looks up where a piece of the captured type is placed in the hand of the side that
            // captured it.
            var hand = shogi.HandPieceToPoint(tookPiece.PieceType, turn);

            // Vector from the square to the hand spot. For example, a square at (100, 50) and a
            // hand spot at (300, 50) give (200, 0).
            PointF handPiece = PointF.Subtract(hand, new SizeF(squarePoint));
            // HandPieceXY keeps this offset, not the absolute position of the hand.
            var handPieceXY = new Pointd(handPiece.X, handPiece.Y);

            // Adding π to Atan2 turns the angle to point the other way, from the hand back toward
            // the square. The sum lies in [0, 2π]. With (200, 0), Atan2 gives 0 and the sum is π.
            double rad = Math.Atan2(handPiece.Y, handPiece.X) + Math.PI;
            // The angle is converted with MathEx.ToDeg before being stored as StartAngle.
            double startAngle = MathEx.ToDeg(rad);

            this.StartAngle = startAngle;
            this.HandPieceXY = handPieceXY;
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        /// <summary>{{startAngle}}</summary>
        [EffectArgument("0")]
        public double StartAngle { get; private set; }

        /// <summary>{{handPieceXY}}</summary>
        [EffectArgument("0,0")]
        public Pointd HandPieceXY { get; private set; }
        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;
    using Pointd = Ragnarok.Utility.Pointd;
    using Square = Ragnarok.Shogi.Square;

    /// <summary>
    /// キャッスルのパラメータ。
    /// </summary>
    public sealed class CastleEffectParam : EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="castle">キャッスル情報。</param>
        /// <param name="square">キャッスルが生成される升目。</param>
        /// <param name="turn">手番。</param>
        public CastleEffectParam(GLShogiElement shogi, CastleInfo castle, Square square, BWType turn)
            : base(shogi)
        {
            // Drops null entries from the piece list. Each piece square is flipped when the turn
            // is not Black, and then flipped again when the view side is not Black. The query is
            // deferred, so it runs when SquareCollection enumerates it.
            IEnumerable<Square> ss = castle.PieceList
                .Where(c => (c != null))
                .Select(c => ViewFlip(c.Square, turn))
                .Select(c => ViewFlip(c, shogi.ViewSide));

            // The particle origin uses the square exactly as passed, without either flip.
            PointF squarePoint = shogi.SquareToPoint(square);

            // Files 1 to 4 give 0 and files 5 and up give 180. For example, file 3 gives 0 and
            // file 7 gives 180. The file is checked before any view flip.
            double particleStartAngle = (square.File < 5) ? 0 : 180;
            // A null or empty image name falls back to "Other.png".
            string castleImageName = string.IsNullOrEmpty(castle.ImageName) ? "Other.png" : castle.ImageName;

            this.CastleId = castle.Id;
            this.CastleName = castle.Name;
            // castle.Name must not be null. The length counts UTF-16 characters.
            this.CastleNameLength = castle.Name.Length;
            this.CastleImageName = castleImageName;
            this.ParticleStartAngle = particleStartAngle;
            // The same square point as the particle origin, kept as a 2D Pointd with no z part.
            this.ParticleStartXY = new Pointd(squarePoint.X, squarePoint.Y);
            this.Squares = new SquareCollection(ss);
        }

        /// <summary>
        /// Black returns the square unchanged, and any other BWType value returns square.Flip().
        /// </summary>
        private static Square ViewFlip(Square square, BWType turn)
        {
            return (turn == BWType.Black) ? square : square.Flip();
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // CastleId series

        /// <summary>{{castleId}}：</summary>
        [EffectArgument("id")]
        public string CastleId { get; private set; }

        /// <summary>{{castleName}}：</summary>
        [EffectArgument("")]
        public string CastleName { get; private set; }

        // CastleNameLength series

        /// <summary>{{castleNameLength}}：</summary>
        [EffectArgument("0")]
        public int CastleNameLength { get; private set; }

        // CastleImageName series

        /// <summary>{{castleImageName}}：</summary>
        [EffectArgument("")]
        public string CastleImageName { get; private set; }

        // ParticleStartAngle series

        /// <summary>{{particleStartAngle}}：</summary>
        [EffectArgument("0")]
        public double ParticleStartAngle { get; private set; }

        // ParticleStartXY series

        /// <summary>{{particleStartXY}}：</summary>
        [EffectArgument("0,0")]
        public Pointd ParticleStartXY { get; private set; }

        // Squares series

        /// <summary>{{squares}}：</summary>
        [EffectArgument("")]
        public SquareCollection Squares { get; private set; }

        #endregion
    }
}

namespace WhaleWatcher.Effects
{
    using Point = Ragnarok.Utility.Point3d;

    /// <summary>
    /// 背景画像を持つエフェクトのパラメータ。
    /// </summary>
    public sealed class BackgroundEffectParam : EffectParamBase
    {
        /// <param name="shogi">エフェクトを発生させる GLShogiElement。</param>
        /// <param name="imageUri">背景画像の URI</param>
        public BackgroundEffectParam(GLShogiElement shogi, string imageUri = "")
            : base(shogi)
        {
            // Stored as given. A null argument stays null, and only an omitted argument gives the
            // empty string.
            ImageUri = imageUri;
        }


        #region EffectArgument エフェクト引数({{setArgument}} 文字列で指定)

        // ImageUri series

        /// <summary>{{imageUri}}：</summary>
        [EffectArgument("")]
        public string ImageUri { get; private set; }

        #endregion
    }
}
