/*
 * Draws spreadsheet autoshapes (rectangles, polygons, ellipses, 3-D boxes, brackets, braces and
 * arrowed lines) through the parent WpfDraw, whose ExcelFileType picks the xls or xlsx route in
 * Draw. Each route turns the two-corner rectangle into an origin and a size, applies quarter-turn
 * swaps, arrow swaps and flips, and then dispatches on the shape type to one builder. A builder
 * lays out vertices in the shape's own box from (0,0) to (width,height), often scaled by the
 * yellowPoint adjust values, and hands them to SegmentDraw. SegmentDraw moves and rotates the
 * points with GetAnglePoint and wpfDraw.PolyOffset, then fills, outlines or does both according to
 * its mode bits. Lines take their own route: XlsLineDraw and XlsxLineDraw rotate the endpoints
 * about the midpoint, draw the arrowheads sized by GetArrowPos with ArrowHead, and then draw a
 * shortened shaft. Some paths write to shapeInfo (arrow fields, angle, fill style) before the
 * builders read it.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using JalvoRia.VBReport.Drawing;

namespace JalvoRia.VBReport.Wpf
{
    /// <summary>
    /// Holds no state of its own beyond the parent drawer, so one instance can draw any number of
    /// shapes in turn; every coordinate it produces is handed straight to the WpfDraw primitives.
    /// </summary>
    class WpfDrawShape
    {
        //--------------------------------------------------------------------
        //
        //						プライベートパラメータ
        //
        //--------------------------------------------------------------------
        private WpfDraw wpfDraw;
        /// <summary>
        /// Approximation of pi used in every degree-to-radian conversion in this class, written as
        /// degrees * 2 * dblPai / 360; for example 90 degrees becomes about 1.5708.
        /// </summary>
        private readonly double dblPai = 3.141592654;




        //--------------------------------------------------------------------
        //
        //						Method
        //
        //--------------------------------------------------------------------

        /// <summary>
        /// WpfDrawShapeコンストラクタ
        /// </summary>
        /// <param name="parent">Wpf描画オブジェクト</param>
        public WpfDrawShape(WpfDraw parent)
        {
            // Keeps the parent for all later calls: the geometry helpers (GetRadian,
            // MakeCircleArc, MakeRoundRect, MakePolyPoint, PolyOffset, ConvertValue), the
            // primitives PolygonEx and PolylineEx, and ExcelFileType, which Draw uses to choose
            // the route.
            wpfDraw = parent;
        }

        /// <summary>
        /// Entry point. rc holds two corners rather than a position and a size: (X,Y) is one corner
        /// and (Width,Height) the opposite one, which is why the routes below take Math.Min and
        /// Math.Abs of the pairs. flg is passed through unchanged, and when it is true the routes
        /// skip their rotation-driven swaps and flips.
        /// </summary>
        internal void Draw(System.Drawing.Rectangle rc, ShapeInfo shapeInfo, bool flg)
        {
            // A box with no horizontal or vertical extent (for example a horizontal line, where Y
            // equals Height) is still drawn unless both line colours are fully transparent; only
            // that case returns without drawing anything.
            if (rc.X == rc.Width || rc.Y == rc.Height)
            {
                if (shapeInfo.shapeLine.backColor.A == 0 && shapeInfo.shapeLine.foreColor.A == 0)
                {
                    return;
                }
            }

            // Any file type other than xls, including new enum values, goes to the xlsx route.
            if (wpfDraw.ExcelFileType == ExcelFileType.xls)
            {
                XlsShapeDraw(rc, shapeInfo, flg);
            }
            else
            {
                XlsxShapeDraw(rc, shapeInfo, flg);
            }
        }

        #region Xls図形


        /// <summary>
        /// Legacy-format route: normalises the box, fixes the arrow ends of rotated lines, swaps
        /// the box for quarter-turn rotations and calls the builder for xlsShapeType. Unknown types
        /// fall to the default case and draw nothing.
        /// </summary>
        private void XlsShapeDraw(System.Drawing.Rectangle rc, ShapeInfo shapeInfo, bool flg)
        {
            // For most shapes the origin is the top-left of the two corners and the size is
            // non-negative, whichever corner came first.
            Point pos = new Point(Math.Min(rc.X, rc.Width), Math.Min(rc.Y, rc.Height));
            Size siz = new Size(Math.Abs(rc.Width - rc.X), Math.Abs(rc.Height - rc.Y));

            // A line keeps its direction, so it uses the first corner as its start and a signed
            // size; for example corners (100,50) and (20,80) give start (100,50) and size
            // (-80,30).
            if (shapeInfo.shapeType == (Int32)xlsShapeType.Line)
            {
                pos.X = rc.X;
                pos.Y = rc.Y;
                siz.Width = rc.Width - rc.X;
                siz.Height = rc.Height - rc.Y;

                // Angles from 65177 to 65535 are 16-bit values that stand for -359..-1 degrees.
                // The cast to short turns them into those negatives, so 65446 becomes -90, and the
                // value written back is what later steps and the line drawer read.
                if (shapeInfo.angle >= 65177 && shapeInfo.angle <= 65535)
                {
                    shapeInfo.angle = (short)(shapeInfo.angle & 0xFFFF);
                    // At about -90 or -270 degrees the start and end arrows trade places: size and
                    // style of the start and end are swapped together, so each head keeps its own
                    // size.
                    if ((shapeInfo.angle <= -46 && shapeInfo.angle >= -135) || (shapeInfo.angle <= -226 && shapeInfo.angle >= -315))
                    {
                        byte t = shapeInfo.shapeLine.arrowSizeS;
                        byte ts = shapeInfo.shapeLine.arrowStyleS;
                        shapeInfo.shapeLine.arrowSizeS = shapeInfo.shapeLine.arrowSizeE;
                        shapeInfo.shapeLine.arrowStyleS = shapeInfo.shapeLine.arrowStyleE;
                        shapeInfo.shapeLine.arrowSizeE = t;
                        shapeInfo.shapeLine.arrowStyleE = ts;
                    }
                }
            }

            // Unless the caller set flg, shapes turned about a quarter turn have their width and
            // height swapped around the same centre.
            if (!flg)
            {
                if ((shapeInfo.angle >= 45 && shapeInfo.angle <= 134) || (shapeInfo.angle >= 225 && shapeInfo.angle <= 314)
                    || (shapeInfo.angle <= -46 && shapeInfo.angle >= -135) || (shapeInfo.angle <= -226 && shapeInfo.angle >= -315))
                {
                    // Shifts the origin so the centre stays put: a 100x40 box at (0,0) moves to
                    // (30,-30) and becomes 40x100, and both boxes are centred on (50,20). Integer
                    // halving can move the centre by one unit for odd sizes.
                    pos.X += (siz.Width / 2 - siz.Height / 2);
                    pos.Y += (siz.Height / 2 - siz.Width / 2);

                    int w = siz.Width;
                    siz.Width = siz.Height;
                    siz.Height = w;
                }
            }

            // Each case passes the prepared origin, size and shapeInfo to one builder; the
            // builders do their own rotation through SegmentDraw.
            switch ((xlsShapeType)shapeInfo.shapeType)
            {
                case xlsShapeType.Line:
                    // 直線
                    XlsLineDraw(pos, siz, shapeInfo);
                    break;
                // Forces the fill style to 0xFF, then reuses the plain rectangle builder.
                case xlsShapeType.ValueCurve:
                    shapeInfo.shapeFill.style = 0xFF;
                    QuadrangleDraw(pos, siz, shapeInfo);
                    break;
                // Rectangle and Rounded share the square-cornered builder here.
                case xlsShapeType.Rectangle:
                case xlsShapeType.Rounded:
                    // 四角
                    QuadrangleDraw(pos, siz, shapeInfo);
                    break;
                // This xls type is drawn with the rounded-rectangle builder, like xlsx
                // FoldedCorner.
                case xlsShapeType.FlowChartMagneticTape:
                    // 角丸四角
                    CornerQuadrangle(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Parallelogram:
                    // 平行四辺形
                    Parallelogram(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Trapezoid:
                    // 台形
                    Trapezoid(pos, siz, shapeInfo, false);
                    break;
                case xlsShapeType.Diamond:
                    // ひし形
                    Rhombic(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Octagon:
                    // 八角形
                    Octagon(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.IsoscelesTriangle:
                    // 二等辺三角形
                    IsoscelesTriangle(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.RightTriangle:
                    // 直角三角形
                    RightTriangle(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Ellipse:
                    // だ円
                    Ellipse(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Hexagon:
                    // 六角形
                    Hexagon(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Cross:
                    // 十字
                    CrissCross(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.FivePointedStar:
                    // 五角形
                    Pentagonal(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.MoonShaped:
                    // 円柱形
                    Cylinder(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Can:
                    // 角柱形
                    Rectangular(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Frame:
                    // フレーム
                    PictureFrame(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.Edge:
                    // メモ
                    Memo(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.LeftRightBrackets:
                    // 大かっこ
                    Brackets(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.LeftRightBraces:
                    // 中かっこ
                    CurlyBrace(pos, siz, shapeInfo);
                    break;
                // LineArrow, LeftBracket and RightBracket map to the arc-based builders below.
                case xlsShapeType.LineArrow:
                    Broach(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.LeftBracket:
                    LeftBrackets(pos, siz, shapeInfo);
                    break;
                case xlsShapeType.RightBracket:
                    RightBrackets(pos, siz, shapeInfo);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Xlsx図形

        /// <summary>
        /// OOXML route: works like the xls route but normalises angles modulo 360, handles
        /// connector-style lines (drawType 3) separately and applies the flipH and flipV flags.
        /// </summary>
        private void XlsxShapeDraw(System.Drawing.Rectangle rc, ShapeInfo shapeInfo, bool flg)
        {
            // Non-line shapes, and lines with drawType 3, start from the top-left corner and an
            // unsigned size; the drawType 3 branch below re-signs it.
            Point pos = new Point(Math.Min(rc.X, rc.Width), Math.Min(rc.Y, rc.Height));
            Size siz = new Size(Math.Abs(rc.Width - rc.X), Math.Abs(rc.Height - rc.Y));

            // Ordinary lines keep their direction, with the first corner as start and a signed
            // size, as in the xls route.
            if (shapeInfo.shapeType == (Int32)xlsxShapeType.Line && shapeInfo.drawType != 3)
            {
                pos.X = rc.X;
                pos.Y = rc.Y;
                siz.Width = rc.Width - rc.X;
                siz.Height = rc.Height - rc.Y;
                // Only values that fit in 16 bits are read as a signed angle: 0..32767 stay
                // positive and 32768..65535 become negative, so 65446 gives -90. The adjusted
                // value is kept in a local n and is not written back.
                if (shapeInfo.angle <= 0xFFFF)
                {
                    int n = (short)(shapeInfo.angle & 0xFFFF);

                    // 直線の場合回転オフセットは、図形の中心に回転する
                    n = n % 360;
                    // With flg clear, a line at about -90 or -270 degrees (after the remainder,
                    // which keeps the sign) swaps its start and end arrow size and style, as in
                    // the xls route.
                    if (!flg)
                    {
                        if ((n <= -46 && n >= -135) || (n <= -226 && n >= -315))
                        {
                            byte t = shapeInfo.shapeLine.arrowSizeS;
                            byte ts = shapeInfo.shapeLine.arrowStyleS;
                            shapeInfo.shapeLine.arrowSizeS = shapeInfo.shapeLine.arrowSizeE;
                            shapeInfo.shapeLine.arrowStyleS = shapeInfo.shapeLine.arrowStyleE;
                            shapeInfo.shapeLine.arrowSizeE = t;
                            shapeInfo.shapeLine.arrowStyleE = ts;
                        }
                    }
                }
            }


			// From here n is the angle folded into 0..359: -90 gives 270 and 450 gives 90. C# %
			// keeps the sign of the dividend, so the extra +360 is needed for negative angles.
			if (!flg)
            {
                int n = shapeInfo.angle;
                n = n % 360;
                if (n < 0) n += 360;
                // Connector lines are not rotated by swapping the box. Instead the start is moved
                // to another corner and the matching size is negated, so the segment runs the
                // other way across the same box.
                if (shapeInfo.shapeType == (Int32)xlsxShapeType.Line && shapeInfo.drawType == 3)
                {
                    // 矢印｢↗(月)｣「↘(水)」
                    if (n >= 45 && n <= 134 && shapeInfo.flipH == shapeInfo.flipV)
                    {
                        // For 45..134 degrees with equal flip flags the start moves to the far X
                        // (rc.Width) and the width becomes negative, so the line runs right to
                        // left.
                        pos.X = rc.Width;
                        siz.Width *= -1;
                    }
                    // 矢印｢↙(金)｣
                    else if (n >= 135 && n <= 224)
                    {
                        // For 135..224 degrees both axes are reversed, so the line starts at the
                        // second corner.
                        pos.X = rc.Width;
                        pos.Y = rc.Height;
                        siz.Width *= -1;
                        siz.Height *= -1;
                    }
                    // 矢印｢↖(土)｣「↙(日)｣
                    else if (n >= 225 && n <= 314)
                    {
                        // For 225..314 degrees, equal flags reverse only the vertical direction
                        // and unequal flags reverse both.
                        if (shapeInfo.flipH == shapeInfo.flipV)
                        {
                            pos.Y = rc.Height;
                            siz.Height *= -1;
                        }
                        else
                        {
                            pos.X = rc.Width;
                            pos.Y = rc.Height;
                            siz.Width *= -1;
                            siz.Height *= -1;
                        }
                    }
                    // Outside the quarter-turn bands (135..224 and 315..44) each flip is applied
                    // on its own. Inside them the base-corner choice above has already taken one
                    // flip into account, so only the both-flipped case changes anything further.
                    if (n >= 135 && n <= 224 || (n >= 315 || n <= 44))
                    {
                        // 水平方向のみ反転
                        if (shapeInfo.flipH)
                        {
                            pos.X += siz.Width;
                            siz.Width *= -1;
                        }
                        // 垂直方向のみ反転
                        if (shapeInfo.flipV)
                        {
                            pos.Y += siz.Height;
                            siz.Height *= -1;
                        }
                    }
                    // 水平、垂直ともに反転
                    else if (shapeInfo.flipH && shapeInfo.flipV)
                    {
                        // Mirroring adds the size to the origin and negates it: the segment covers
                        // the same span with its ends swapped, so the arrowheads change ends too.
                        pos.X += siz.Width;
                        siz.Width *= -1;
                        pos.Y += siz.Height;
                        siz.Height *= -1;
                    }
                }
                else
                {
                    // Same quarter-turn swap as the xls route; with 100x40 at (0,0) this gives
                    // 40x100 at (30,-30).
                    if (n >= 45 && n <= 134 || n >= 225 && n <= 314)
                    {
                        pos.X += (siz.Width / 2 - siz.Height / 2);
                        pos.Y += (siz.Height / 2 - siz.Width / 2);

                        int wk = siz.Width;
                        siz.Width = siz.Height;
                        siz.Height = wk;
                    }

                    // Mirroring keeps the span and reverses the direction. For shapes other than
                    // lines the size came from Math.Abs and the swap above keeps it non-negative,
                    // so in practice these flips only change lines.
                    if (shapeInfo.flipH)
                    {
                        // 垂直線X軸方向反転時のみ｢/｣は反転表示しない「|」
                        if (siz.Width < 0 || shapeInfo.shapeType == (Int32)xlsxShapeType.Line)
                        {
                            pos.X += siz.Width;
                            siz.Width *= -1;
                        }
                    }
                    if (shapeInfo.flipV)
                    {
                        // 水平線Y軸方向反転時のみ「-」は反転表示しない
                        if (siz.Height < 0 || shapeInfo.shapeType == (Int32)xlsxShapeType.Line)
                        {
                            pos.Y += siz.Height;
                            siz.Height *= -1;
                        }
                    }
                }
            }
            // Dispatch for xlsxShapeType; types without a case, such as the one-sided curly
            // braces, fall to the default case and draw nothing.
            switch ((xlsxShapeType)shapeInfo.shapeType)
            {
                case xlsxShapeType.Line:
                    // 直線
                    XlsxLineDraw(pos, siz, shapeInfo);
                    break;
                // Same treatment as the xls ValueCurve: fill style forced to 0xFF, then drawn as a
                // rectangle.
                case xlsxShapeType.ValueCurve:
                    shapeInfo.shapeFill.style = 0xFF;
                    QuadrangleDraw(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Rectangle:
                    // 四角
                    QuadrangleDraw(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.FoldedCorner:
                    // 角丸四角
                    CornerQuadrangle(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Parallelogram:
                    // 平行四辺形
                    Parallelogram(pos, siz, shapeInfo);
                    break;
                // The true argument selects the trapezoid with its short side on top, while the
                // xls route passes false for the short side at the bottom.
                case xlsxShapeType.Trapezoid:
                    // 台形
                    Trapezoid(pos, siz, shapeInfo, true);
                    break;
                case xlsxShapeType.Diamond:         // ひし形
                    Rhombic(pos, siz, shapeInfo);       // ひし形
                    break;
                case xlsxShapeType.Octagon:
                    // 八角形
                    Octagon(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.IsoscelesTriangle:
                    // 二等辺三角形
                    IsoscelesTriangle(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.RightTriangle:
                    // 直角三角形
                    RightTriangle(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Ellipse:
                    // だ円
                    Ellipse(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Hexagon:
                    // 六角形
                    Hexagon(pos, siz, shapeInfo);
                    break;
                // The PentagonArrow type is drawn with the same fixed-proportion pentagon as the
                // xls five-pointed-star type.
                case xlsxShapeType.PentagonArrow: // 山形五角形
                    // 五角形
                    Pentagonal(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Cylinder:
                    // 円柱
                    Cylinder(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Can:
                    // 角柱
                    Rectangular(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Frame:
                    // フレーム
                    PictureFrame(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Edge:
                    // メモ
                    Memo(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.LineArrow:
                    Broach(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.Cross:
                    // 十字
                    CrissCross(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.LeftRightBrackets:
                    // 大かっこ
                    Brackets(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.LeftRightBraces:
                    // 中かっこ
                    CurlyBrace(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.LeftBracket:
                    LeftBrackets(pos, siz, shapeInfo);
                    break;
                case xlsxShapeType.RightBracket:
                    RightBrackets(pos, siz, shapeInfo); // 右かっこ
                    break;
                default:
                    break;
            }
        }

        #endregion


        #region 図形再描写制御

        /// <summary>
        /// 補図ポイント配列の再設定
        /// </summary>
        /// <param name="pt">ポイント配列</param>
        /// <param name="count">ポイント配列数</param>
        private void PointCheck(Point[] pt, ref int count)
        {
            // Removes consecutive duplicate points in place and shrinks count to match. The loop
            // stops before the last pair, so the final point (usually a closing copy of the first)
            // is never removed and stays last. i-- re-checks the same index after a shift, so runs
            // collapse: [A,A,A,B,A] with count 5 becomes [A,B,A] with count 3.
            for (int i = 0; i < count - 2; i++)
            {
                if (pt[i].X == pt[i + 1].X && pt[i].Y == pt[i + 1].Y)
                {
                    for (int j = i; j < count - 1; j++)
                    {
                        pt[j] = pt[j + 1];
                    }
                    count--;
                    i--;
                }
            }
        }

        /// <summary>
        /// 図形回転座標計算
        /// </summary>
        /// <param name="pos">座標</param>
        /// <param name="siz">サイズ</param>
        /// <param name="shapeInfo">図形情報</param>
        /// <returns>図形回転座標</returns>
        private Point GetAnglePoint(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            // When angle is 0 the unrotated origin is returned, and SegmentDraw then places the
            // points relative to pos.
            Point wpos = pos;
            if (shapeInfo.angle != 0)
            {
                // pt[0] is the offset from the box corner to its centre and pt[1] is the corner
                // itself, both in the shape's local frame.
                Point[] pt = new Point[2];
                pt[0].X = siz.Width / 2;
                pt[0].Y = siz.Height / 2;
                pt[1].X = 0;
                pt[1].Y = 0;
                // Adds the shape's rotation, converted from degrees, to the direction GetRadian
                // gives for the centre-to-corner pair.
                double dblRad = wpfDraw.GetRadian(pt, 0) + shapeInfo.angle * 2 * dblPai / 360d;
                // Distance from the centre to the corner, rounded half up; a 100x40 box gives
                // sqrt(50*50 + 20*20) = 53.85, stored as 54.
                int wlen = (int)(Math.Sqrt(Math.Abs(pt[0].X * pt[0].X) + Math.Abs(pt[0].Y * pt[0].Y)) + .5);
                // Steps that distance from the centre in the rotated direction and adds pos,
                // giving where the local origin lands after rotation about the box centre. Each
                // coordinate is truncated to an integer.
                wpos.X = (int)(Math.Cos(dblRad) * wlen) + pt[0].X + pos.X;
                wpos.Y = (int)(Math.Sin(dblRad) * wlen) + pt[0].Y + pos.Y;
            }
            return wpos;
        }

        /// <summary>
        /// 矢印の書き込み
        /// </summary>
        /// <param name="shapeInfo">図形情報</param>
        /// <param name="pt">ポイント</param>
        /// <param name="pos1">引数1</param>
        /// <param name="pos2">引数2</param>
        /// <param name="angle">角度</param>
        /// <param name="flg">
        /// 反転フラグ(false…始線位置・true＝終線位置)
        /// </param>
        private void ArrowHead(ShapeInfo shapeInfo, Point[] pt, int pos1, int pos2,
            double angle, bool flg)
        {
            // Draws one arrowhead. pt[1] is the tip (the line end), pt[0] is the base point pos1
            // back along the line, pos1 is the head length and pos2 its width; angle is the line
            // direction at that end. Up to five slots are needed for the notch and diamond
            // outlines.
            Point[] ptOut = new Point[5];
            // pi/2 (180 * pi / 360) gives the sideways direction for the barbs.
            double dblP90 = 180d * dblPai / 360d;

            // The start head points the opposite way from the end head, so half a turn (2 * pi/2)
            // is added when flg is false.
            if (!flg)
            {
                angle += dblP90 * 2;
            }

            // Only the low four bits of the chosen end's style select the head type.
            switch ((ArrowType)((flg ? shapeInfo.shapeLine.arrowStyleE : shapeInfo.shapeLine.arrowStyleS) & 0x0F))
            {
                // Filled triangle: two barb points half the width to either side of the base, the
                // tip, and the base again. The base sits on the straight edge between the barbs,
                // so the four-point polygon draws as a triangle.
                case ArrowType.Triangle: // 三角形矢印
                    ptOut[0] = new Point((int)(Math.Cos(angle - dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle - dblP90) * pos2 / 2d) + pt[0].Y);

                    ptOut[2] = new Point((int)(Math.Cos(angle + dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle + dblP90) * pos2 / 2d) + pt[0].Y);

                    ptOut[1] = pt[1];
                    ptOut[3] = pt[0];

                    wpfDraw.PolygonEx(ptOut, 4, shapeInfo.shapeLine.style & 0x7FF00,
                        shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor);
                    break;

                // Open arrow: only barb, tip and barb are stroked as a three-point polyline, using
                // the line width and a style built from bits of the line style.
                case ArrowType.Arrow: // 矢印
                    ptOut[0] = new Point((int)(Math.Cos(angle - dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle - dblP90) * pos2 / 2d) + pt[0].Y);

                    ptOut[2] = new Point((int)(Math.Cos(angle + dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle + dblP90) * pos2 / 2d) + pt[0].Y);
                    ptOut[1] = pt[1];
                    ptOut[3] = pt[0];
                    wpfDraw.PolylineEx(ptOut, 3, shapeInfo.shapeLine.width,
                        (shapeInfo.shapeLine.style & 0x3F00) | 0x09,
                        shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor,
                                null);
                    break;

                // Notched head: barb, tip, barb, then a point a third of the head length from the
                // base along the head's angle, then back to the first barb, so the back edge gets
                // a V-shaped cut.
                case ArrowType.Notch: // 切り欠き付き矢印
                    ptOut[0] = new Point((int)(Math.Cos(angle - dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle - dblP90) * pos2 / 2d) + pt[0].Y);
                    ptOut[2] = new Point((int)(Math.Cos(angle + dblP90) * pos2 / 2d) + pt[0].X,
                        (int)(Math.Sin(angle + dblP90) * pos2 / 2d) + pt[0].Y);
                    ptOut[3] = new Point((int)(Math.Cos(angle) * pos1 / 3d) + pt[0].X,
                        (int)(Math.Sin(angle) * pos1 / 3d) + pt[0].Y);
                    ptOut[1] = pt[1];
                    ptOut[4] = ptOut[0];

                    wpfDraw.PolygonEx(ptOut, 5, shapeInfo.shapeLine.style & 0x7FF00,
                        shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor);
                    break;

                // Diamond centred on the tip: half the width to each side and half the length
                // ahead of and behind the tip, closed on the first point.
                case ArrowType.Diamond: // ダイヤ型
                    ptOut[0] = new Point((int)(Math.Cos(angle - dblP90) * pos2 / 2d) + pt[1].X,
                        (int)(Math.Sin(angle - dblP90) * pos2 / 2d) + pt[1].Y);

                    ptOut[1] = new Point((int)(Math.Cos(angle) * pos1 / 2d) + pt[1].X,
                        (int)(Math.Sin(angle) * pos1 / 2d) + pt[1].Y);

                    ptOut[2] = new Point((int)(Math.Cos(angle + dblP90) * pos2 / 2d) + pt[1].X,
                        (int)(Math.Sin(angle + dblP90) * pos2 / 2d) + pt[1].Y);

                    ptOut[3] = new Point(pt[1].X - (int)(Math.Cos(angle) * pos1 / 2d),
                        pt[1].Y - (int)(Math.Sin(angle) * pos1 / 2d));

                    ptOut[4] = ptOut[0];

                    wpfDraw.PolygonEx(ptOut, 5, shapeInfo.shapeLine.style & 0x7FF00,
                        shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor);
                    break;

                // Oval centred on the tip, pos1 across and pos2 high, built by MakeCircleArc into
                // an 80-slot buffer and cleaned of repeated points before it is filled.
                case ArrowType.Oval: // オーバル
                    {
                        int nCnt = 0;
                        Point[] pto = new Point[80];

                        wpfDraw.MakeCircleArc(pto, pt[1].X - pos1 / 2, pt[1].Y - pos2 / 2,
                            pt[1].X + pos1 / 2, pt[1].Y + pos2 / 2,
                            ref nCnt, 0, 360);
                        PointCheck(pto, ref nCnt);
                        wpfDraw.PolygonEx(pto, nCnt, shapeInfo.shapeLine.style & 0x7FF00,
                            shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor);
                        break;
                    }

                // 何もしない
                case ArrowType.Dart:
					// Dart and any unlisted style draw no head; the line drawers still shorten the
					// shaft only for Triangle and Arrow.
					default:
                    break;
            }
        }

        /// <summary>
        /// 鏃の大きさから座標を求める
        /// </summary>
        /// <param name="ArrowSize">鏃のサイズパラメータ</param>
        /// <param name="nWidth">線の太さ</param>
        /// <param name="pos">鏃線座標</param>
        private void GetArrowPos(byte ArrowSize, int nWidth, ref double pos)
        {
            // Turns one two-bit size field of the arrow-size byte into a head dimension that grows
            // with the line width in EMU (12700 per point) and has a floor. For a 1 pt line
            // (12700) the default case gives 15.6 + 6.24 = 21.84 and the Arrow1/Arrow8 case gives
            // 34.29; for width 0 the default gives 15.6, raised to 19.
            switch ((ArrowType)ArrowSize)
            {
                case ArrowType.Arrow1: // Medium width
                case ArrowType.Arrow8: // Medium length
                    pos = 23.88 + 10.41 * nWidth / 12700;
                    if (pos < 31)
                    {
                        pos = 31;
                    }
                    break;
                case ArrowType.Arrow2: // Large width
                case ArrowType.Arrow16: // Large length
                    pos = 32.55 + 18.74 * nWidth / 12700;
                    if (pos < 46)
                    {
                        pos = 46;
                    }
                    break;
                default:
                    pos = 15.6 + 6.24 * nWidth / 12700;
                    if (pos < 19)
                    {
                        pos = 19;
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// 直線クラス(Xls)
        /// </summary>
        /// <param name="pos">描画開始座標</param>
        /// <param name="siz">描画サイズ</param>
        /// <param name="shapeInfo">図形情報</param>
        private void XlsLineDraw(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            // Local endpoints of the line: start at pos and end at pos plus the signed size.
            Point[] pt = new Point[2];
            pt[0].X = pos.X;
            pt[0].Y = pos.Y;
            pt[1].X = pos.X + siz.Width;
            pt[1].Y = pos.Y + siz.Height;

            Point[] pto = new Point[2];
            Point[] pts = new Point[2];

            // radian is the direction that GetRadian gives for the unrotated segment; every head
            // and shaft point below is measured from the start along it, plus any rotation.
            double radian = wpfDraw.GetRadian(pt, 0);
            double dblx = Math.Abs(pt[0].X - pt[1].X);
            double dbly = Math.Abs(pt[0].Y - pt[1].Y);
            double dblllen = Math.Sqrt(dblx * dblx + dbly * dbly);

            // A rotation of -1..-359 degrees is turned into its magnitude, so in this path a
            // negative angle rotates the same way as the positive one. Values at or below -360
            // stay negative and skip the rotation.
            int iAngle = shapeInfo.angle; // 図形の回転座標
            if (iAngle < 0 && iAngle > -360)
            {
                iAngle = -iAngle;
            }

            // Rotates both endpoints about the midpoint by iAngle degrees while keeping the
            // length.
            if (iAngle > 0)
            {
                // Midpoint, truncated to whole units before the endpoints are rebuilt from it.
                Point ptc = new Point((int)((pt[0].X + pt[1].X) / 2d), (int)((pt[0].Y + pt[1].Y) / 2d));
                // The extra 360 in (iAngle*2 + 360) adds half a turn, so the start lands opposite
                // the end across the midpoint, each half a length away.
                pt[0].X = (int)(Math.Cos(radian + ((iAngle * 2 + 360) * dblPai / 360d)) * (dblllen / 2d) + ptc.X);
                pt[0].Y = (int)(Math.Sin(radian + ((iAngle * 2 + 360) * dblPai / 360d)) * (dblllen / 2d) + ptc.Y);
                pt[1].X = (int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen / 2d) + ptc.X);
                pt[1].Y = (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen / 2d) + ptc.Y);
            }

            /*
             * 得線情報
             *   図形回転(360度以上は+360度）
             *   図形は直線終点固定
             *   反転水平で終線位置移動
             *   反転垂直で終線位置移動
             *   反転水平垂直で終線位置移動
             * 鏃情報
             *   始線位置から座標計算
             *   始線位置から終線位置算出
             *   始線位置から座標出力
             */

            if (shapeInfo.shapeLine.arrowStyleS != 0)
            {
                // Head length (pos1) comes from the two high bits of the size byte and head width
                // (pos2) from the next two bits, each sized from the line width.
                double pos1 = 0;
                double pos2 = 0;

                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeS & 0xC0), shapeInfo.shapeLine.width, ref pos1);
                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeS & 0x30), shapeInfo.shapeLine.width, ref pos2);

                // Both results are rescaled by 12700 / 300 * 72, truncated to an unsigned integer
                // and passed through wpfDraw.ConvertValue, so the head is measured in the same
                // units as the points.
                pos1 = wpfDraw.ConvertValue((uint)(pos1 * 12700 / 300 * 72));
                pos2 = wpfDraw.ConvertValue((uint)(pos2 * 12700 / 300 * 72));

                // The start head's base sits pos1 from the start along the (possibly rotated)
                // direction, and its tip is the start itself.
                if (iAngle > 0)
                {
                    pto[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * pos1) + pt[0].X,
                        (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * pos1) + pt[0].Y);
                    pto[1] = pt[0];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2,
                        radian + (iAngle * 2 * dblPai / 360d), false);
                }
                else
                {
                    // Unrotated, pt[0] still equals pos, so the base is measured from pos.
                    pto[0] = new Point((int)(Math.Cos(radian) * pos1) + pos.X,
                        (int)(Math.Sin(radian) * pos1) + pos.Y);
                    pto[1] = pt[0];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian, false);
                }

                // pts[0] is where the shaft begins. A filled triangle gets a shaft that starts 3
                // units inside the head so no gap shows, an open arrow's shaft starts two thirds
                // of the head length from the tip, and other heads leave the shaft running to the
                // tip. For pos1 = 30 the shaft starts 27 or 20 units from the start.
                switch ((ArrowType)(shapeInfo.shapeLine.arrowStyleS & 0x0F))
                {
                    case ArrowType.Triangle: // 三角形矢印
                        if (iAngle > 0)
                        {
                            pts[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 - 3))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 - 3))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[0] = new Point((int)(Math.Cos(radian) * (pos1 - 3)) + pos.X,
                                    (int)(Math.Sin(radian) * (pos1 - 3)) + pos.Y);
                        }
                        break;
                    case ArrowType.Arrow: // 矢印
                        if (iAngle > 0)
                        {
                            pts[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 * 2 / 3))
                                    + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 * 2 / 3))
                                    + pt[0].Y);
                        }
                        else
                        {
                            pts[0] = new Point((int)(Math.Cos(radian) * (pos1 * 2 / 3)) + pos.X,
                                (int)(Math.Sin(radian) * (pos1 * 2 / 3)) + pos.Y);
                        }
                        break;
                    default:
                        pts[0] = pt[0];
                        break;
                }
            }
            else
            {
                pts[0] = pt[0];
            }

            // The end head mirrors the start: its base is dblllen - pos1 from the start and its
            // tip is the end point, with the shaft cut back by the same rules.
            if (shapeInfo.shapeLine.arrowStyleE != 0)
            {
                double pos1 = 0;
                double pos2 = 0;

                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeE & 0xC0), shapeInfo.shapeLine.width, ref pos1);
                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeE & 0x30), shapeInfo.shapeLine.width, ref pos2);

                pos1 = wpfDraw.ConvertValue((uint)(pos1 * 12700 / 300 * 72));
                pos2 = wpfDraw.ConvertValue((uint)(pos2 * 12700 / 300 * 72));

                if (iAngle > 0)
                {
                    // Measured from the rotated start pt[0], so the base stays on the rotated
                    // line.
                    pto[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1))
                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1))
                        + pt[0].Y);

                    pto[1] = pt[1];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian + (iAngle * 2 * dblPai / 360d), true);
                }
                else
                {
                    pto[0] = new Point((int)(Math.Cos(radian) * (dblllen - pos1)) + pos.X,
                        (int)(Math.Sin(radian) * (dblllen - pos1)) + pos.Y);

                    pto[1] = pt[1];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian, true);
                }
                switch ((ArrowType)(shapeInfo.shapeLine.arrowStyleE & 0x0F))
                {
                    // The shaft ends 3 units past the triangle's base, that is, inside the head.
                    case ArrowType.Triangle: // 三角形矢印
                        if (iAngle > 0)
                        {
                            pts[1] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1 + 3))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1 + 3))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[1] = new Point((int)(Math.Cos(radian) * (dblllen - pos1 + 3)) + pos.X,
                                (int)(Math.Sin(radian) * (dblllen - pos1 + 3)) + pos.Y);
                        }
                        break;
                    // An open arrow's shaft ends two thirds of the head length short of the tip.
                    case ArrowType.Arrow: // 矢印
                        if (iAngle > 0)
                        {
                            pts[1] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - (pos1 * 2 / 3)))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - (pos1 * 2 / 3)))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[1] = new Point((int)(Math.Cos(radian) * (dblllen - (pos1 * 2 / 3))) + pos.X,
                                (int)(Math.Sin(radian) * (dblllen - (pos1 * 2 / 3))) + pos.Y);
                        }
                        break;
                    default:
                        pts[1] = pt[1];
                        break;
                }
            }
            else
            {
                pts[1] = pt[1];
            }

            // The shaft is drawn last, and only when the low four style bits are non-zero;
            // arrowheads are drawn even when the shaft is not.
            if ((shapeInfo.shapeLine.style & 0xF) != 0)
            {
                wpfDraw.PolylineEx(pts, 2, shapeInfo.shapeLine.width, shapeInfo.shapeLine.style,
                    shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor, null);
            }
        }

        /// <summary>
        /// 直線クラス(Xlsx)
        /// </summary>
        /// <param name="pos">描画開始座標</param>
        /// <param name="siz">描画サイズ</param>
        /// <param name="shapeInfo">図形情報</param>
        private void XlsxLineDraw(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            // Same endpoint set-up as XlsLineDraw; only the angle handling differs.
            Point[] pt = new Point[2];
            pt[0].X = pos.X;
            pt[0].Y = pos.Y;
            pt[1].X = pos.X + siz.Width;
            pt[1].Y = pos.Y + siz.Height;

            Point[] pto = new Point[2];
            Point[] pts = new Point[2];

            double radian = wpfDraw.GetRadian(pt, 0);
            double dblx = Math.Abs(pt[0].X - pt[1].X);
            double dbly = Math.Abs(pt[0].Y - pt[1].Y);
            double dblllen = Math.Sqrt(dblx * dblx + dbly * dbly);

            // Folds the rotation into 0..359 first, so -90 becomes 270.
            int iAngle = shapeInfo.angle; // 図形の回転座標
            iAngle %= 360;
            if (iAngle < 0) iAngle += 360;

            // 直線の場合：0，45，90度以外で回転表示する回転座標を補正する
            if (shapeInfo.drawType == 3)
            {
                // Connector lines keep only a small correction within -44..44 degrees because
                // their quarter turns were already made by the corner choice in XlsxShapeDraw: 100
                // becomes 10 and 80 becomes 80 - 90 = -10.
                iAngle %= 90;
                if (iAngle >= 45)
                {
                    iAngle -= 90;
                }
            }

            // Here any non-zero angle rotates, including the negative connector corrections,
            // whereas the xls drawer tests for iAngle > 0.
            if (iAngle != 0)
            {
                // Rotation about the truncated midpoint, the start taking the extra half turn,
                // exactly as in XlsLineDraw.
                Point ptc = new Point((int)((pt[0].X + pt[1].X) / 2d), (int)((pt[0].Y + pt[1].Y) / 2d));
                pt[0].X = (int)(Math.Cos(radian + (iAngle * 2 + 360) * dblPai / 360d) * (dblllen / 2d) + ptc.X);
                pt[0].Y = (int)(Math.Sin(radian + (iAngle * 2 + 360) * dblPai / 360d) * (dblllen / 2d) + ptc.Y);
                pt[1].X = (int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen / 2d) + ptc.X);
                pt[1].Y = (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen / 2d) + ptc.Y);
            }

            /*
             * 得線情報
             *   図形回転(360度以上は+360度）
             *   図形は直線終点固定
             *   反転水平で終線位置移動
             *   反転垂直で終線位置移動
             *   反転水平垂直で終線位置移動
             * 鏃情報
             *   始線位置から座標計算
             *   始線位置から終線位置算出
             *   始線位置から座標出力
             */

            if (shapeInfo.shapeLine.arrowStyleS != 0)
            {
                // Start-head sizing and unit conversion are the same as in XlsLineDraw.
                double pos1 = 0;
                double pos2 = 0;

                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeS & 0xC0), shapeInfo.shapeLine.width, ref pos1);
                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeS & 0x30), shapeInfo.shapeLine.width, ref pos2);

                pos1 = wpfDraw.ConvertValue((uint)(pos1 * 12700 / 300 * 72));
                pos2 = wpfDraw.ConvertValue((uint)(pos2 * 12700 / 300 * 72));

                // The base lies pos1 along the rotated direction from the rotated start, and the
                // tip is the rotated start.
                if (iAngle != 0)
                {
                    pto[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * pos1) + pt[0].X,
                        (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * pos1) + pt[0].Y);
                    pto[1] = pt[0];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2,
                        radian + (iAngle * 2 * dblPai / 360d), false);
                }
                else
                {
                    pto[0] = new Point((int)(Math.Cos(radian) * pos1) + pos.X,
                        (int)(Math.Sin(radian) * pos1) + pos.Y);
                    pto[1] = pt[0];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian, false);
                }

                // Shaft start: 3 units inside a filled triangle, two thirds of pos1 for an open
                // arrow, otherwise the tip itself.
                switch ((ArrowType)(shapeInfo.shapeLine.arrowStyleS & 0x0F))
                {
                    case ArrowType.Triangle: // 三角形矢印
                        if (iAngle != 0)
                        {
                            pts[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 - 3))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 - 3))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[0] = new Point((int)(Math.Cos(radian) * (pos1 - 3)) + pos.X,
                                    (int)(Math.Sin(radian) * (pos1 - 3)) + pos.Y);
                        }
                        break;
                    case ArrowType.Arrow: // 矢印
                        if (iAngle != 0)
                        {
                            pts[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 * 2 / 3))
                                    + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (pos1 * 2 / 3))
                                    + pt[0].Y);
                        }
                        else
                        {
                            pts[0] = new Point((int)(Math.Cos(radian) * (pos1 * 2 / 3)) + pos.X,
                                (int)(Math.Sin(radian) * (pos1 * 2 / 3)) + pos.Y);
                        }
                        break;
                    default:
                        pts[0] = pt[0];
                        break;
                }
            }
            else
            {
                pts[0] = pt[0];
            }

            // The end head is placed dblllen - pos1 from the start, with the tip on the end point.
            if (shapeInfo.shapeLine.arrowStyleE != 0)
            {
                double pos1 = 0;
                double pos2 = 0;

                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeE & 0xC0), shapeInfo.shapeLine.width, ref pos1);
                GetArrowPos((byte)(shapeInfo.shapeLine.arrowSizeE & 0x30), shapeInfo.shapeLine.width, ref pos2);

                pos1 = wpfDraw.ConvertValue((uint)(pos1 * 12700 / 300 * 72));
                pos2 = wpfDraw.ConvertValue((uint)(pos2 * 12700 / 300 * 72));

                if (iAngle != 0)
                {
                    pto[0] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1))
                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1))
                        + pt[0].Y);

                    pto[1] = pt[1];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian + (iAngle * 2 * dblPai / 360d), true);
                }
                else
                {
                    pto[0] = new Point((int)(Math.Cos(radian) * (dblllen - pos1)) + pos.X,
                        (int)(Math.Sin(radian) * (dblllen - pos1)) + pos.Y);

                    pto[1] = pt[1];
                    ArrowHead(shapeInfo, pto, (int)pos1, (int)pos2, radian, true);
                }
                // Shaft end: 3 units inside a filled triangle, two thirds of pos1 back for an open
                // arrow, otherwise the end point.
                switch ((ArrowType)(shapeInfo.shapeLine.arrowStyleE & 0x0F))
                {
                    case ArrowType.Triangle: // 三角形矢印
                        if (iAngle != 0)
                        {
                            pts[1] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1 + 3))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - pos1 + 3))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[1] = new Point((int)(Math.Cos(radian) * (dblllen - pos1 + 3)) + pos.X,
                                (int)(Math.Sin(radian) * (dblllen - pos1 + 3)) + pos.Y);
                        }
                        break;
                    case ArrowType.Arrow: // 矢印
                        if (iAngle != 0)
                        {
                            pts[1] = new Point((int)(Math.Cos(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - (pos1 * 2 / 3)))
                                        + pt[0].X, (int)(Math.Sin(radian + (iAngle * 2 * dblPai / 360d)) * (dblllen - (pos1 * 2 / 3)))
                                        + pt[0].Y);
                        }
                        else
                        {
                            pts[1] = new Point((int)(Math.Cos(radian) * (dblllen - (pos1 * 2 / 3))) + pos.X,
                                (int)(Math.Sin(radian) * (dblllen - (pos1 * 2 / 3))) + pos.Y);
                        }
                        break;
                    default:
                        pts[1] = pt[1];
                        break;
                }
            }
            else
            {
                pts[1] = pt[1];
            }

            // As in the xls drawer, the shaft appears only when the low four style bits are set.
            if ((shapeInfo.shapeLine.style & 0xF) != 0)
            {
                wpfDraw.PolylineEx(pts, 2, shapeInfo.shapeLine.width, shapeInfo.shapeLine.style,
                    shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor, null);
            }
        }

        /// <summary>
        /// Shared output step for every builder. pto holds cnt points in the shape's local box.
        /// Mode bit 1 requests the fill and bit 2 the outline (255 does both). per scales the fill
        /// colour as a percentage, which lets 3-D builders shade faces differently.
        /// </summary>
        private void SegmentDraw(Point pos, Size siz, Point[] pto, int cnt, ShapeInfo shapeInfo, byte mode, int per)
        {
            // Works on its own copy, so whatever positioning does to pt leaves pto untouched for
            // the repeated calls in Cylinder, Rectangular and the other multi-pass builders.
            Point[] pt = new Point[cnt];

            for (int i = 0; i < cnt; i++)
            {
                pt[i] = pto[i];
            }

            // Finds where the local origin lands after rotation about the box centre, then
            // PolyOffset places the points from there with the same angle.
            Point wpos = GetAnglePoint(pos, siz, shapeInfo);
            wpfDraw.PolyOffset(wpos.X, wpos.Y, shapeInfo.angle, pt, cnt);

            // A negative fill style means no fill.
            if (shapeInfo.shapeFill.style < 0)
            {
                mode &= 0xFE;
            }
            else
            {
                if ((mode & 1) != 0)
                {
                    // per is the face's brightness in percent: 100 keeps the fill colour, 120
                    // lightens it and 80 darkens it, so the faces of a 3-D shape are shaded.
                    Color fillColor = shapeInfo.shapeFill.foreColor;
                    // Each channel is scaled and capped at 255 while alpha is kept: R=200 with per
                    // 120 gives 240, with per 80 gives 160, and R=250 with per 120 gives 300,
                    // capped to 255.
                    Color shadowColor = Color.FromArgb(fillColor.A, Math.Min(255, fillColor.R * per / 100),
                        Math.Min(255, fillColor.G * per / 100), Math.Min(255, fillColor.B * per / 100));
                    // rc is an inset passed to MakePolyPoint: zero when the line style's second
                    // nibble is 0x10, otherwise half the converted line width.
                    int rc = 0;
                    int lc = cnt;

                    if ((shapeInfo.shapeLine.style & 0xF0) == 0x10)
                    {
                    }
                    else
                    {
                        rc = wpfDraw.ConvertValue((uint)shapeInfo.shapeLine.width / 2);
                    }
                    // lc starts at cnt and is updated by MakePolyPoint to the number of points in
                    // the polygon it returns.
                    Point[] ptf = wpfDraw.MakePolyPoint(pt, ref lc, false, rc, false);
                    wpfDraw.PolygonEx(ptf, lc, shapeInfo.shapeFill.style, shadowColor,
                        shapeInfo.shapeFill.backColor);
                }
            }

            // A negative line style means no outline; otherwise the open polyline of all cnt
            // points is stroked, so builders repeat the first point when they want a closed
            // outline.
            if (shapeInfo.shapeLine.style < 0)
            {
                mode &= 0xFE;
            }
            else
            {
                if ((mode & 2) != 0)
                {
                    wpfDraw.PolylineEx(pt, cnt, shapeInfo.shapeLine.width, shapeInfo.shapeLine.style,
                        shapeInfo.shapeLine.foreColor, shapeInfo.shapeLine.backColor, null);
                }
            }
        }

        /// <summary>
        /// Closed five-point outline of the whole box, filled and stroked in one pass.
        /// </summary>
        private void QuadrangleDraw(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 5;
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = 0;

            pto[1].X = siz.Width;
            pto[1].Y = 0;

            pto[2].X = siz.Width;
            pto[2].Y = siz.Height;

            pto[3].X = 0;
            pto[3].Y = siz.Height;

            pto[4].X = 0;
            pto[4].Y = 0;

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Slanted box. The slant is yellowPoint1/21600 of the width: width 200 with 5400 gives 50,
        /// so the corners are (0,h), (50,0), (200,0), (150,h), closed on (0,h).
        /// </summary>
        private void Parallelogram(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 5;
            int nwidth = (siz.Width * shapeInfo.yellowPoint1 / 21600);
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = siz.Height;

            pto[1].X = nwidth;
            pto[1].Y = 0;

            pto[2].X = siz.Width;
            pto[2].Y = 0;

            pto[3].X = siz.Width - nwidth;
            pto[3].Y = siz.Height;

            pto[4].X = 0;
            pto[4].Y = siz.Height;
            // Removes duplicates a zero slant would create before the polygon is drawn.
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Trapezoid whose inset is yellowPoint1/21600 of the width on each side; rotation chooses
        /// whether the short side is on top (true) or at the bottom (false).
        /// </summary>
        private void Trapezoid(Point pos, Size siz, ShapeInfo shapeInfo, bool rotation)
        {
            int cnt = 5;
            int nwidth = (siz.Width * shapeInfo.yellowPoint1 / 21600);
            Point[] pto = new Point[cnt];

            if (rotation)
            {
                pto[0].X = nwidth;
                pto[0].Y = 0;

                pto[1].X = siz.Width - nwidth;
                pto[1].Y = 0;

                pto[2].X = siz.Width;
                pto[2].Y = siz.Height;

                pto[3].X = 0;
                pto[3].Y = siz.Height;

                pto[4].X = nwidth;
                pto[4].Y = 0;
            }
            else
            {
                // Short side at the bottom: full-width top edge and bottom corners moved inward by
                // nwidth.
                pto[0].X = 0;
                pto[0].Y = 0;

                pto[1].X = siz.Width;
                pto[1].Y = 0;

                pto[2].X = siz.Width - nwidth;
                pto[2].Y = siz.Height;

                pto[3].X = nwidth;
                pto[3].Y = siz.Height;

                pto[4].X = 0;
                pto[4].Y = 0;
            }
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Diamond through the midpoints of the four box edges, closed on the top point; odd sizes
        /// round the midpoints down.
        /// </summary>
        private void Rhombic(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 5;
            Point[] pto = new Point[cnt];

            pto[0].X = siz.Width / 2;
            pto[0].Y = 0;

            pto[1].X = siz.Width;
            pto[1].Y = siz.Height / 2;

            pto[2].X = siz.Width / 2;
            pto[2].Y = siz.Height;

            pto[3].X = 0;
            pto[3].Y = siz.Height / 2;

            pto[4].X = siz.Width / 2;
            pto[4].Y = 0;
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Rounded rectangle. The radius is yellowPoint1/10800 of half the shorter side: 200x100
        /// with 3600 gives 50 * 3600 / 10800 = 16 after integer division.
        /// </summary>
        private void CornerQuadrangle(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int wcount = 0;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width, siz.Height);

            int n = (rc.Width < rc.Height ? rc.Width : rc.Height) / 2;
            // MakeRoundRect returns the outline and sets wcount to how many of its points to use.
            Point[] pto = wpfDraw.MakeRoundRect(rc, n * shapeInfo.yellowPoint1 / 10800, ref wcount);

            SegmentDraw(pos, siz, pto, wcount, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Octagon with corners cut by yellowPoint1/10800 of half the shorter side, eight corners
        /// plus a closing point.
        /// </summary>
        private void Octagon(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 9;
            // Division by 2 comes first, so 101x80 with 5400 gives 40 * 5400 / 10800 = 20.
            int nwidth = ((siz.Width < siz.Height ? siz.Width : siz.Height) / 2
                * shapeInfo.yellowPoint1 / 10800);
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = nwidth;

            pto[1].X = nwidth;
            pto[1].Y = 0;

            pto[2].X = siz.Width - nwidth;
            pto[2].Y = 0;

            pto[3].X = siz.Width;
            pto[3].Y = nwidth;

            pto[4].X = siz.Width;
            pto[4].Y = siz.Height - nwidth;

            pto[5].X = siz.Width - nwidth;
            pto[5].Y = siz.Height;

            pto[6].X = nwidth;
            pto[6].Y = siz.Height;

            pto[7].X = 0;
            pto[7].Y = siz.Height - nwidth;

            pto[8].X = 0;
            pto[8].Y = nwidth;
            // A zero cut makes neighbouring corners coincide; PointCheck removes them.
            PointCheck(pto, ref cnt);

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Triangle with its base along the bottom edge and the apex on the top edge.
        /// </summary>
        private void IsoscelesTriangle(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 4;
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = siz.Height;

            // Apex position is yellowPoint1/21600 of the width, so 10800 centres it: width 200
            // gives 100.
            pto[1].X = siz.Width * shapeInfo.yellowPoint1 / 21600;
            pto[1].Y = 0;

            pto[2].X = siz.Width;
            pto[2].Y = siz.Height;

            pto[3].X = 0;
            pto[3].Y = siz.Height;

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Right angle at the bottom-left corner, hypotenuse from the top-left to the bottom-right.
        /// </summary>
        private void RightTriangle(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 4;
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = 0;

            pto[1].X = siz.Width;
            pto[1].Y = siz.Height;

            pto[2].X = 0;
            pto[2].Y = siz.Height;

            pto[3].X = 0;
            pto[3].Y = 0;

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Full ellipse inscribed in the box; MakeCircleArc fills up to the 80 slots provided and
        /// reports the count in cnt.
        /// </summary>
        private void Ellipse(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 0;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width, siz.Height);
            Point[] pto = new Point[80];

            wpfDraw.MakeCircleArc(pto, rc, ref cnt, 0, 360);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Hexagon with pointed left and right ends. The inset is yellowPoint1/21600 of the width:
        /// width 216 with 5400 gives 54.
        /// </summary>
        private void Hexagon(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 7;
            int nwidth = siz.Width * shapeInfo.yellowPoint1 / 21600;
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = siz.Height / 2;

            pto[1].X = nwidth;
            pto[1].Y = 0;

            pto[2].X = siz.Width - nwidth;
            pto[2].Y = 0;

            pto[3].X = siz.Width;
            pto[3].Y = siz.Height / 2;

            pto[4].X = siz.Width - nwidth;
            pto[4].Y = siz.Height;

            pto[5].X = nwidth;
            pto[5].Y = siz.Height;

            pto[6].X = 0;
            pto[6].Y = siz.Height / 2;
            PointCheck(pto, ref cnt);

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Plus sign with arms cut in by yellowPoint1/10800 of half the shorter side, twelve
        /// corners plus a closing point.
        /// </summary>
        private void CrissCross(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 13;
            int nwidth = ((siz.Width < siz.Height ? siz.Width : siz.Height) / 2
                * shapeInfo.yellowPoint1 / 10800);
            Point[] pto = new Point[cnt];

            pto[0].X = 0;
            pto[0].Y = nwidth;

            pto[1].X = nwidth;
            pto[1].Y = nwidth;

            pto[2].X = nwidth;
            pto[2].Y = 0;

            pto[3].X = siz.Width - nwidth;
            pto[3].Y = 0;

            pto[4].X = siz.Width - nwidth;
            pto[4].Y = nwidth;

            pto[5].X = siz.Width;
            pto[5].Y = nwidth;

            pto[6].X = siz.Width;
            pto[6].Y = siz.Height - nwidth;

            pto[7].X = siz.Width - nwidth;
            pto[7].Y = siz.Height - nwidth;

            pto[8].X = siz.Width - nwidth;
            pto[8].Y = siz.Height;

            pto[9].X = nwidth;
            pto[9].Y = siz.Height;

            pto[10].X = nwidth;
            pto[10].Y = siz.Height - nwidth;

            pto[11].X = 0;
            pto[11].Y = siz.Height - nwidth;

            pto[12].X = 0;
            pto[12].Y = nwidth;
            PointCheck(pto, ref cnt);

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Pentagon with its apex at the top centre, side points 69/182 of the height down and
        /// bottom corners inset 9/46 of the width.
        /// </summary>
        private void Pentagonal(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 6;
            Point[] pto = new Point[cnt];

            pto[0].X = siz.Width / 2;
            pto[0].Y = 0;

            pto[1].X = siz.Width;
            pto[1].Y = siz.Height * 69 / 182;

            // For a 460x182 box the bottom corners sit at x = 370 and 90 and the side points at y
            // = 69.
            pto[2].X = siz.Width - siz.Width * 9 / 46;
            pto[2].Y = siz.Height;

            pto[3].X = siz.Width * 9 / 46;
            pto[3].Y = siz.Height;

            pto[4].X = 0;
            pto[4].Y = siz.Height * 69 / 182;

            pto[5].X = siz.Width / 2;
            pto[5].Y = 0;

            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Cylinder: an ellipse whose height is yellowPoint1/21600 of the box height forms the top,
        /// and the body runs from the top ellipse's middle down to the same arc placed at the
        /// bottom.
        /// </summary>
        private void Cylinder(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int wcount = 0;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0,
                siz.Width, siz.Height * shapeInfo.yellowPoint1 / 21600);
            int wc = 0;
            Point[] pto = new Point[80];

            // The body outline starts at the right end of the top ellipse's horizontal middle.
            pto[wc].X = siz.Width;
            pto[wc].Y = rc.Height / 2;
            wc++;

            Point[] pta = new Point[80];
            // The 0..180 arc of the ellipse box, shifted down by siz.Height - rc.Height so the box
            // sits at the bottom of the shape.
            wpfDraw.MakeCircleArc(pta, rc, ref wcount, 0, 180);

            for (int i = 0; i < wcount; i++)
            {
                pto[wc].X = pta[i].X;
                pto[wc].Y = pta[i].Y + (siz.Height - rc.Height);
                wc++;
            }

            // Finishes at the left end of the top ellipse's middle. The outline stays open, so the
            // sides are the straight segments joining the end points to the arc.
            pto[wc].X = 0;
            pto[wc].Y = rc.Height / 2;
            wc++;

            PointCheck(pto, ref wc);

            // Fill only (mode 1) at normal brightness, so the top ellipse filled next is drawn
            // over the body.
            SegmentDraw(pos, siz, pto, wc, shapeInfo, 1, 100);

            // The same buffer is refilled with the full ellipse at the top of the box.
            wpfDraw.MakeCircleArc(pta, rc, ref wcount, 0, 360);

            PointCheck(pta, ref wcount);
            // The top face is filled 20 % lighter.
            SegmentDraw(pos, siz, pta, wcount, shapeInfo, 1, 120);

            // Outlines are drawn last so neither fill covers them.
            SegmentDraw(pos, siz, pto, wc, shapeInfo, 2, 100);
            SegmentDraw(pos, siz, pta, wcount, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Box seen in 3-D: nwidth, yellowPoint1/21600 of the shorter side, is the depth shown by
        /// the top and right faces.
        /// </summary>
        private void Rectangular(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 5;
            int nwidth = (siz.Width < siz.Height ? siz.Width : siz.Height) * shapeInfo.yellowPoint1 / 21600;
            Point[] pto = new Point[5];

            // Front face, from below the depth offset to the bottom-left, filled at normal
            // brightness.
            pto[0] = new Point(0, nwidth);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height);
            pto[3] = new Point(0, siz.Height);
            pto[4] = new Point(0, nwidth);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 100);

            cnt = 5;
            // Top face, filled 20 % lighter.
            pto[0] = new Point(nwidth, 0);
            pto[1] = new Point(siz.Width, 0);
            pto[2] = new Point(siz.Width - nwidth, nwidth);
            pto[3] = new Point(0, nwidth);
            pto[4] = new Point(nwidth, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 120);

            cnt = 5;
            // Right face, filled 20 % darker.
            pto[0] = new Point(siz.Width, 0);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height);
            pto[3] = new Point(siz.Width, siz.Height - nwidth);
            pto[4] = new Point(siz.Width, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 80);

            // With the fills done, the outlines follow: the front face closed, then an open
            // four-point top edge and an open three-point right edge.
            pto[0] = new Point(0, nwidth);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height);
            pto[3] = new Point(0, siz.Height);
            pto[4] = new Point(0, nwidth);
            SegmentDraw(pos, siz, pto, 5, shapeInfo, 2, 100);
            pto[0] = new Point(0, nwidth);
            pto[1] = new Point(nwidth, 0);
            pto[2] = new Point(siz.Width, 0);
            pto[3] = new Point(siz.Width - nwidth, nwidth);

            SegmentDraw(pos, siz, pto, 4, shapeInfo, 2, 100);
            pto[0] = new Point(siz.Width, 0);
            pto[1] = new Point(siz.Width, siz.Height - nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height);
            SegmentDraw(pos, siz, pto, 3, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Picture frame: an inner rectangle inset by nwidth (yellowPoint1/21600 of the shorter
        /// side) and four bevels, each filled at its own brightness.
        /// </summary>
        private void PictureFrame(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 5;
            int nwidth = (siz.Width < siz.Height ? siz.Width : siz.Height) * shapeInfo.yellowPoint1 / 21600;
            Point[] pto = new Point[5];

            // Inner panel at normal brightness.
            pto[0] = new Point(nwidth, nwidth);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height - nwidth);
            pto[3] = new Point(nwidth, siz.Height - nwidth);
            pto[4] = new Point(nwidth, nwidth);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 100);

            cnt = 5;
            // Top bevel 20 % lighter.
            pto[0] = new Point(nwidth, nwidth);
            pto[1] = new Point(0, 0);
            pto[2] = new Point(siz.Width, 0);
            pto[3] = new Point(siz.Width - nwidth, nwidth);
            pto[4] = new Point(nwidth, nwidth);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 120);

            cnt = 5;
            // Left bevel 40 % lighter.
            pto[0] = new Point(0, 0);
            pto[1] = new Point(nwidth, nwidth);
            pto[2] = new Point(nwidth, siz.Height - nwidth);
            pto[3] = new Point(0, siz.Height);
            pto[4] = new Point(0, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 140);

            cnt = 5;
            // Bottom bevel 20 % darker.
            pto[0] = new Point(0, siz.Height);
            pto[1] = new Point(nwidth, siz.Height - nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height - nwidth);
            pto[3] = new Point(siz.Width, siz.Height);
            pto[4] = new Point(0, siz.Height);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 80);

            cnt = 5;
            // Right bevel 40 % darker.
            pto[0] = new Point(siz.Width, 0);
            pto[1] = new Point(siz.Width, siz.Height);
            pto[2] = new Point(siz.Width - nwidth, siz.Height - nwidth);
            pto[3] = new Point(siz.Width - nwidth, nwidth);
            pto[4] = new Point(siz.Width, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 60);

            cnt = 5;
            // Outlines come after all fills: the outer edge, the inner edge, and then the four
            // diagonal lines joining matching corners.
            pto[0] = new Point(0, 0);
            pto[1] = new Point(siz.Width, 0);
            pto[2] = new Point(siz.Width, siz.Height);
            pto[3] = new Point(0, siz.Height);
            pto[4] = new Point(0, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 2, 100);

            cnt = 5;
            pto[0] = new Point(nwidth, nwidth);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            pto[2] = new Point(siz.Width - nwidth, siz.Height - nwidth);
            pto[3] = new Point(nwidth, siz.Height - nwidth);
            pto[4] = new Point(nwidth, nwidth);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 2, 100);

            pto[0] = new Point(0, 0);
            pto[1] = new Point(nwidth, nwidth);
            SegmentDraw(pos, siz, pto, 2, shapeInfo, 2, 100);

            pto[0] = new Point(0, siz.Height);
            pto[1] = new Point(nwidth, siz.Height - nwidth);
            SegmentDraw(pos, siz, pto, 2, shapeInfo, 2, 100);

            pto[0] = new Point(siz.Width, siz.Height);
            pto[1] = new Point(siz.Width - nwidth, siz.Height - nwidth);
            SegmentDraw(pos, siz, pto, 2, shapeInfo, 2, 100);

            pto[0] = new Point(siz.Width, 0);
            pto[1] = new Point(siz.Width - nwidth, nwidth);
            SegmentDraw(pos, siz, pto, 2, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Note with a folded corner. yellowPoint1/21600 sets where the cut starts on the right
        /// edge (nheight) and on the bottom edge (nwidth).
        /// </summary>
        private void Memo(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt = 6;
            int nwidth = siz.Width * shapeInfo.yellowPoint1 / 21600;
            int nheight = siz.Height * shapeInfo.yellowPoint1 / 21600;
            Point[] pto = new Point[80];

            // Body: the box with its bottom-right corner cut off, filled at normal brightness.
            pto[0] = new Point(0, 0);
            pto[1] = new Point(siz.Width, 0);
            pto[2] = new Point(siz.Width, nheight);
            pto[3] = new Point(nwidth, siz.Height);
            pto[4] = new Point(0, siz.Height);
            pto[5] = new Point(0, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 100);

            // Reuses the 80-slot buffer for the fold.
            cnt = 0;
            // nwidth and nheight are now the fold's width and height, and nwidth2 and nheight2 the
            // original cut offsets, so the fold lies in the box from (nwidth2,nheight2) to the far
            // corner.
            nwidth = siz.Width - nwidth;
            nheight = siz.Height - nheight;
            int nwidth2 = siz.Width - nwidth;
            int nheight2 = siz.Height - nheight;

            pto[cnt] = new Point(siz.Width, nheight2);
            cnt++;
            // The fold curve runs through a fixed table of fractions of 756 of the fold size, from
            // the right-edge cut point toward the bottom-edge cut point.
            pto[cnt] = new Point(nwidth2 + nwidth * 704 / 756, nheight2 + nheight * 26 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 646 / 756, nheight2 + nheight * 51 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 599 / 756, nheight2 + nheight * 68 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 565 / 756, nheight2 + nheight * 79 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 544 / 756, nheight2 + nheight * 85 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 518 / 756, nheight2 + nheight * 92 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 491 / 756, nheight2 + nheight * 98 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 482 / 756, nheight2 + nheight * 100 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 453 / 756, nheight2 + nheight * 105 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 440 / 756, nheight2 + nheight * 107 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 418 / 756, nheight2 + nheight * 109 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 405 / 756, nheight2 + nheight * 111 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 359 / 756, nheight2 + nheight * 110 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 338 / 756, nheight2 + nheight * 108 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 320 / 756, nheight2 + nheight * 105 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 302 / 756, nheight2 + nheight * 101 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 284 / 756, nheight2 + nheight * 95 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 266 / 756, nheight2 + nheight * 87 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 235 / 756, nheight2 + nheight * 68 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 211 / 756, nheight2 + nheight * 45 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2 + nwidth * 197 / 756, nheight2 + nheight * 27 / 756);
            cnt++;
            pto[cnt] = new Point(nwidth2, siz.Height);
            cnt++;
            // Closes the fold at the right-edge cut point, the same spot as the first curve point.
            pto[cnt] = new Point(nwidth2 + nwidth, nheight2);
            cnt++;

            PointCheck(pto, ref cnt);

            // The fold is filled 20 % darker.
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 1, 80);
            // Dropping the closing point leaves the outline open along the straight cut;
            // PointCheck never removes the last point, so this still drops the closing point.
            cnt--;
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 2, 100);
            // The offsets are rebuilt from yellowPoint1 because the fold step overwrote them, and
            // the body outline is drawn last.
            cnt = 6;
            nwidth = siz.Width * shapeInfo.yellowPoint1 / 21600;
            nheight = siz.Height * shapeInfo.yellowPoint1 / 21600;

            pto[0] = new Point(0, 0);
            pto[1] = new Point(siz.Width, 0);
            pto[2] = new Point(siz.Width, nheight);
            pto[3] = new Point(nwidth, siz.Height);
            pto[4] = new Point(0, siz.Height);
            pto[5] = new Point(0, 0);
            PointCheck(pto, ref cnt);
            SegmentDraw(pos, siz, pto, cnt, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Pair of square-ish brackets. Each corner is a quarter arc of a circle whose radius is
        /// yellowPoint1/21600 of the shorter side, cut from a 2*wheel box.
        /// </summary>
        private void Brackets(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int l2 = 0;
            int l3 = 0;
            int wcnt = 0;
            int wheel = (siz.Width < siz.Height ? siz.Width : siz.Height) * shapeInfo.yellowPoint1 / 21600;
            // The arc box sits at the origin, and each quarter arc is moved to its corner by
            // adding offsets.
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, wheel * 2, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pto2 = new Point[80];
            Point[] pto3 = new Point[80];
            Point[] pta = new Point[80];

            // pto1 gathers all four arcs as the area to fill, pto2 gathers the two left arcs for
            // the left bracket's stroke, and pto3 the two right arcs.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X;
                // This arc is moved down by siz.Height - 2*wheel to the bottom-left corner.
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y + (siz.Height - wheel * 2);
                l1++;
                l2++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X;
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y;
                l1++;
                l2++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                // The right arcs are moved across by siz.Width - 2*wheel.
                pto1[l1].X = pto3[l3].X = pta[cnt].X + (siz.Width - wheel * 2);
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y;
                l1++;
                l3++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto3[l3].X = pta[cnt].X + (siz.Width - wheel * 2);
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y + (siz.Height - wheel * 2);
                l1++;
                l3++;
            }

            // Fills the enclosed area without stroking it, then strokes each bracket separately so
            // no line joins them.
            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 1, 100);
            PointCheck(pto2, ref l2);
            SegmentDraw(pos, siz, pto2, l2, shapeInfo, 2, 100);
            PointCheck(pto3, ref l3);
            SegmentDraw(pos, siz, pto3, l3, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Pair of curly braces built from quarter arcs of radius yellowPoint1/21600 of the shorter
        /// side. pto1 collects all eight arcs (filled), pto2 the left brace and pto3 the right
        /// brace (each stroked).
        /// </summary>
        private void CurlyBrace(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int l2 = 0;
            int l3 = 0;
            int wcnt = 0;
            int wheel = ((siz.Width < siz.Height ? siz.Width : siz.Height) * shapeInfo.yellowPoint1 / 21600);
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, wheel * 2, wheel * 2);
            // pto1 takes both braces, so it is sized twice as large as the per-brace arrays.
            Point[] pto1 = new Point[400];
            Point[] pto2 = new Point[200];
            Point[] pto3 = new Point[200];
            Point[] pta = new Point[80];

            // The left brace is built from the bottom to the top; some arcs are copied in reverse
            // order so the path stays continuous where the middle point turns.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X + wheel * 2;
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
                l2++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            // Reversed copy at the vertical middle (siz.Height / 2) forms the lower half of the
            // centre point.
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X;
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y + siz.Height / 2;
                l1++;
                l2++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X;
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y + siz.Height / 2 - wheel * 2;
                l1++;
                l2++;
            }

            // Top arc of the left brace, moved across by 2*wheel to line up with the bottom arc.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto2[l2].X = pta[cnt].X + wheel * 2;
                pto1[l1].Y = pto2[l2].Y = pta[cnt].Y;
                l1++;
                l2++;
            }

            // The right brace follows in pto1 from top to bottom, so the fill outline runs around
            // both braces in one loop.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto3[l3].X = pta[cnt].X + siz.Width - wheel * 2;
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y;
                l1++;
                l3++;
            }

            // These two reversed arcs form the right brace's centre point, which reaches the right
            // edge of the box.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pto3[l3].X = pta[cnt].X + siz.Width;
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y + siz.Height / 2 - wheel * 2;
                l1++;
                l3++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pto3[l3].X = pta[cnt].X + siz.Width;
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y + siz.Height / 2;
                l1++;
                l3++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pto3[l3].X = pta[cnt].X + siz.Width - wheel * 2;
                pto1[l1].Y = pto3[l3].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
                l3++;
            }

            // Repeats the first point so the fill polygon is closed.
            pto1[l1] = pto1[0];
            l1++;

            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 1, 100);
            PointCheck(pto2, ref l2);
            SegmentDraw(pos, siz, pto2, l2, shapeInfo, 2, 100);
            PointCheck(pto3, ref l3);
            SegmentDraw(pos, siz, pto3, l3, shapeInfo, 2, 100);
        }

        /// <summary>
        /// Used for the LineArrow type: a closed loop of four quarter arcs whose boxes are centred
        /// on the four corners of the shape (each arc box is shifted by -wheel), with radius
        /// yellowPoint1/21600 of the shorter side.
        /// </summary>
        private void Broach(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int wcnt = 0;
            int wheel = (siz.Width < siz.Height ? siz.Width : siz.Height) * shapeInfo.yellowPoint1 / 21600;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, wheel * 2, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pta = new Point[80];

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                // Subtracting wheel centres the 2*wheel arc box on the top-left corner.
                pto1[l1].X = pta[cnt].X - wheel;
                pto1[l1].Y = pta[cnt].Y - wheel;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X - wheel;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X + siz.Width - wheel;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X + siz.Width - wheel;
                pto1[l1].Y = pta[cnt].Y - wheel;
                l1++;
            }

            // Closes the loop on its first point before it is filled and stroked in one pass.
            pto1[l1] = pto1[0];
            l1++;

            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Single left bracket whose curved ends are quarter arcs spanning the full width (arc box
        /// 2*width wide) and wheel high, with wheel = yellowPoint1/21600 of the height.
        /// </summary>
        private void LeftBrackets(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int wcnt = 0;
            int wheel = siz.Height * shapeInfo.yellowPoint1 / 21600;
            // The doubled width makes each quarter arc reach exactly across the shape's width.
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width * 2, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pta = new Point[80];

            // Bottom arc first (moved down by siz.Height - 2*wheel), then the top arc. The
            // vertical stroke is the jump between them, and both fill and outline are drawn (mode
            // 255).
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X;
                pto1[l1].Y = pta[cnt].Y;
                l1++;
            }
            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 255, 100);
        }

        /// <summary>
        /// Mirror of LeftBrackets: the other two quarter arcs, moved left by the width so the
        /// bracket opens to the left.
        /// </summary>
        private void RightBrackets(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int wcnt = 0;
            int wheel = siz.Height * shapeInfo.yellowPoint1 / 21600;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width * 2, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pta = new Point[80];

            // Top arc first, then the bottom arc moved down by siz.Height - 2*wheel.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X - siz.Width;
                pto1[l1].Y = pta[cnt].Y;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X - siz.Width;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
            }

            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 255, 100);
        }

        /// <summary>
        /// One-sided left curly brace: quarter arcs half a box wide, with the end radius from
        /// yellowPoint1 and the middle point's height from yellowPoint2, both as fractions of 21600
        /// of the height.
        /// </summary>
        private void LeftCurlyBrace(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int wcnt = 0;
            int wheel = siz.Height * shapeInfo.yellowPoint1 / 21600;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pta = new Point[80];
            // wheel1 is the height of the brace's middle point; 10800 puts it at half the height.
            int wheel1 = siz.Height * shapeInfo.yellowPoint2 / 21600;

            // Built from the bottom end up, with reversed arcs around the middle point so the path
            // stays continuous.
            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X + siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pta[cnt].X - siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + wheel1;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pta[cnt].X - siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + wheel1 - wheel * 2;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X + siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y;
                l1++;
            }
            PointCheck(pto1, ref l1);
            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 255, 100);
        }

        /// <summary>
        /// One-sided right curly brace: the mirror of LeftCurlyBrace, built from the top end down
        /// with the middle point at wheel1.
        /// </summary>
        private void RightCurlyBrace(Point pos, Size siz, ShapeInfo shapeInfo)
        {
            int cnt;
            int l1 = 0;
            int wcnt = 0;
            int wheel = siz.Height * shapeInfo.yellowPoint1 / 21600;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, siz.Width, wheel * 2);
            Point[] pto1 = new Point[80];
            Point[] pta = new Point[80];
            // As in the left brace, yellowPoint2/21600 of the height places the middle point.
            int wheel1 = siz.Height * shapeInfo.yellowPoint2 / 21600;

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 270, 360);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X - siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 90, 180);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pta[cnt].X + siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + wheel1 - wheel * 2;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 180, 270);
            for (cnt = wcnt - 1; cnt >= 0; cnt--)
            {
                pto1[l1].X = pta[cnt].X + siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + wheel1;
                l1++;
            }

            wpfDraw.MakeCircleArc(pta, rc, ref wcnt, 0, 90);
            for (cnt = 0; cnt < wcnt; cnt++)
            {
                pto1[l1].X = pta[cnt].X - siz.Width / 2;
                pto1[l1].Y = pta[cnt].Y + siz.Height - wheel * 2;
                l1++;
            }
            PointCheck(pto1, ref l1);

            SegmentDraw(pos, siz, pto1, l1, shapeInfo, 255, 100);
        }
        #endregion

        //--------------------------------------------------------------------
        //
        //						定数定義
        //
        //--------------------------------------------------------------------
        private static int[] lineNormal = { 0, 152400, 635000, 254000, 0 };

    }
}
