/*
 * Drawing helpers for the WPF renderer. LineOut2 uses the dash-style tables to turn each line into
 * filled quadrilaterals on drawingContext, one per dash. Other helpers build point lists for
 * rounded rectangles and elliptic arcs, work out segment angles, convert units by dpiX and zoom,
 * make solid and tiled pattern brushes, and look up EUDC fonts. LineOut2 and GetPattern share the
 * same rule for colours: when excelFileType is xlsx a colour is a 0x00BBGGRR value; otherwise it
 * is a palette index resolved through document.GetPalette. InitializeEudcDic must fill eudcDic
 * before GetFontNameWithEudc can add fallback fonts; until then GetFontNameWithEudc returns the
 * bare font name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using Microsoft.Win32;
using JalvoRia.VBReport.Wpf.Properties;
using JalvoRia.VBReport.Drawing;
using ExcelFileType = JalvoRia.VBReport.ExcelFileType;

namespace JalvoRia.VBReport.Wpf {
    /// <summary>
    /// 描画用のクラス
    /// </summary>
    public partial class WpfDraw {

        /// <summary>
        /// Line-style tables read by LineOut2. Index 0 holds flags: bit 1 draws a double line and
        /// bit 2 slants the pen edge. Index 1 is the pen width. From index 2 come dash and gap
        /// lengths in turn; -1 means solid to the end and 0 ends the cycle. Each length is scaled
        /// by dpiX*zoom/96/600 when drawn.
        /// </summary>
        static double[] lineSlender = { 0, 1.75d, -1 };
        static double[] lineThick = { 0, 16, -1 };
        /// <summary>
        /// Example at dpiX 96 and zoom 100: a dash of 24 becomes 24*96*100/96/600 = 4 units and a
        /// gap of 8 becomes 1.33. Drawing raises every dash or gap to at least 2, so the gap
        /// becomes 2.
        /// </summary>
        static double[] lineBroken = { 0, 7, 24, 8, 0 };
        static double[] lineDot = { 0, 7, 8, 8, 0 };
        static double[] lineThick2 = { 0, 24, -1 };
        /// <summary>
        /// Flag bit 1 is set, so LineOut2 draws this style as two parallel solid lines of width 6
        /// instead of one.
        /// </summary>
        static double[] lineDouble = { 1, 6, -1 };
        static double[] lineNormal = { 0, 7, -1 };
        static double[] lineMidBroken = { 0, 16, 72, 24, 0 };
        static double[] lineSlnChain1 = { 0, 8, 24, 24, 72, 24, 0 };
        static double[] lineMidChain1 = { 0, 16, 24, 24, 72, 24, 0 };
        static double[] lineSlnChain2 = { 0, 8, 24, 24, 24, 24, 72, 24, 0 };
        static double[] lineMidChain2 = { 0, 16, 24, 24, 24, 24, 72, 24, 0 };
        /// <summary>
        /// Flag bit 2 is set, so LineOut2 offsets the pen width along rng2 instead of the
        /// perpendicular, which slants the ends of each dash.
        /// </summary>
        static double[] lineMidChains = { 2, 20, 24, 24, 72, 24, 0 };

        static int[] line1 = { 0, 6, -1 };
        static int[] line2 = { 0, 3, -1 };
        static int[] line3 = { 0, 2, -1 };
        static int[] line4 = { 0, 1, -1 };

        /// <summary>
        ///  角丸四角形の描画用の座標配列を作成する
        /// </summary>
        /// <param name="rc">描画範囲</param>
        /// <param name="r">角の丸め半径</param>
        /// <param name="pcnt">描画にする座標配列の数</param>
        /// <returns>描画にする座標配列</returns>
        internal Point[] MakeRoundRect(System.Drawing.Rectangle rc, int r, ref int pcnt) {
            // ポリラインの座標配列を作る
            //     ○□延長線上の回転座標計算
            //    ○□  Sin×r + 中心点Y1
            //   ○□○□ Cos×r + 中心点X1
            //  ○□○□○□ ～○□90°～□○ ～90°
            //   ○□○□
            //    ○□  中心点Y1
            //       中心点X1
            List<Point> pt = new List<Point>();

            // pcnt always equals pt.Count, because every Add below is paired with an increment.
            pcnt = 0;
            Point p = default(Point);
            // Degrees between arc points. A radius of 90 or less uses 10 degrees, giving 8 inner
            // points per corner (190..260 for the top-left corner).
            int step = 5;
            //  半径が90以下なら、精度を下げて持ち点をつくる
            if (r <= 90) {
                step = 10;
            }

            // 図形の4つの角に同じ半径の円を描いたと想定し、
            // 図形の左上の角の左端の交点から、図形の輪郭線に沿って、
            // 各角に描かれる円弧を結んだ線の座標を作る

            //   ↓この座標から
            //   ┏━━┓
            //  ／      ＼
            // ┃        ┃
            // ┃        ┃
            // ┃        ┃
            //   ＼      ／
            //   ┗━━┛

            // 左上の角の左端の交点
            p = new Point(rc.X, rc.Y + r);
            // rc.Width and rc.Height are used below as the right and bottom coordinates, not as
            // sizes.
            pt.Add(p);
            pcnt++;

            // 左上
            for (int i = 180 + step; i < 270; i += step) {
                // The centre of this arc is (rc.X + r, rc.Y + r). Angles from 180 to 270 trace the
                // top-left corner from the left edge up to the top edge. Coordinates are truncated
                // to int.
                p = new Point(
                    (int)(Math.Cos(i * 2 * dblPai / 360f) * r) + rc.X + r,
                    (int)(Math.Sin(i * 2 * dblPai / 360f) * r) + rc.Y + r);
                pt.Add(p);
                pcnt++;
            }

            // 左上の角の上端の交点
            p = new Point(rc.X + r, rc.Y);
            pt.Add(p);
            pcnt++;

            // 図形の幅 - 円の半径までの横線
            p = new Point(rc.Width - r, rc.Y);
            // The top edge runs from the end of the top-left arc to the start of the top-right arc
            // at x = rc.Width - r.
            pt.Add(p);
            pcnt++;

            // 右上
            for (int i = 270 + step; i < 360; i += step) {
                // The centre of this arc is (rc.Width - r, rc.Y + r). Angles from 270 to 360 trace
                // the top-right corner.
                p = new Point(
                    (int)(Math.Cos(i * 2 * dblPai / 360f) * r) + rc.Width - r,
                    (int)(Math.Sin(i * 2 * dblPai / 360f) * r) + rc.Y + r);
                pt.Add(p);
                pcnt++;
            }

            // 右上の角の右端の交点
            p = new Point(rc.Width, rc.Y + r);
            pt.Add(p);
            pcnt++;

            // 図形の縦線の線の始めから - 円の半径まで
            p = new Point(rc.Width, rc.Height - r);
            pt.Add(p);
            pcnt++;

            // 右下
            for (int i = step; i < 90; i += step) {
                // The centre of this arc is (rc.Width - r, rc.Height - r). Angles from 0 to 90
                // trace the bottom-right corner, because y grows downward.
                p = new Point(
                    (int)(Math.Cos(i * 2 * dblPai / 360f) * r) + rc.Width - r,
                    (int)(Math.Sin(i * 2 * dblPai / 360f) * r) + rc.Height - r);
                pt.Add(p);
                pcnt++;
            }

            // 右下の角の下端の交点
            p = new Point(rc.Width - r, rc.Height);
            pt.Add(p);
            pcnt++;

            // 図形の横線の線の始めから - 円の半径まで
            p = new Point(rc.X + r, rc.Height);
            pt.Add(p);
            pcnt++;

            // 左下
            for (int i = 90 + step; i < 180; i += step) {
                // The centre of this arc is (rc.X + r, rc.Height - r). Angles from 90 to 180 trace
                // the bottom-left corner.
                p = new Point(
                    (int)(Math.Cos(i * 2 * dblPai / 360f) * r) + rc.X + r,
                    (int)(Math.Sin(i * 2 * dblPai / 360f) * r) + rc.Height - r);
                pt.Add(p);
                pcnt++;
            }

            // 左下の角の左端の交点
            p = new Point(rc.X, rc.Height - r);
            pt.Add(p);
            pcnt++;

            // If the first point is not repeated at the end, it is appended to close the outline.
            // With r = 20 and step 10 the list holds 40 points before this check; the last point
            // (rc.X, rc.Height-20) equals the first only when rc.Height - 20 == rc.Y + 20.
            Point p0 = pt[0];
            Point pc = pt[pcnt - 1];
            if (p0.X != pc.X || p0.Y != pc.Y) {
                pt.Add(p0);
                pcnt++;
            }

            // 返す配列を作る
            Point[] ret = new Point[pt.Count];
            // Copies the list into the returned array. Its length matches the value written to
            // pcnt.
            for (int i = 0; i < pt.Count; i++) {
                ret[i] = pt[i];
            }
            return ret;
        }

        /// <summary>
        ///  円弧を描く座標用の配列を作る
        ///   @param pt 座標を保存する配列
        ///   @param rc 描画する範囲
        ///   @param cnt 配列に座標を入れる時の、開始点から数
        ///   @param angleS 始点度
        ///   @param angleE 終点の度
        /// </summary>
        internal void MakeCircleArc(Point[] pt, System.Drawing.Rectangle rc, int cnt, int angleS, int angleE) {
            // The incoming cnt is overwritten, so points are always written from pt[0]. The
            // caller's array needs (angleE - angleS) / step + 1 slots.
            cnt = 0;
            Point p = default(Point);

            // rc.Width and rc.Height act as the opposite corner, so each radius is half the
            // distance between the corners. Abs lets the corners come in either order.
            int radiusX = Math.Abs(rc.Width - rc.X) / 2;
            int radiusY = Math.Abs(rc.Height - rc.Y) / 2;
            int maxRadius = Math.Max(radiusX, radiusY);
            int step = 5;
            // As in MakeRoundRect, the larger radius picks the step: 10 degrees up to 90,
            // otherwise 5.
            if (maxRadius <= 90) {
                step = 10;
            }

            // 外接矩形の左上の座標
            int nLeft = System.Math.Min(rc.X, rc.Width);
            int nTop = Math.Min(rc.Y, rc.Height);

            // The loop includes angleE. For example, 0 to 90 with step 10 writes 10 points.
            for (int i = angleS; i <= angleE; i += step, cnt += 1) {
                // The four axis angles are set exactly from the bounding box, so Cos and Sin
                // truncation cannot leave the arc short of its extreme points. A negative i gives
                // a negative remainder and takes the default branch.
                switch (i % 360) {
                    case 0:
                        // 0度
                        pt[cnt] = new Point(
                            System.Math.Max(rc.Width, rc.X),
                            nTop + radiusY);
                        break;

                    case 90:
                        // 90度
                        pt[cnt] = new Point(
                            nLeft + radiusX,
                            Math.Max(rc.Height, rc.Y));
                        break;

                    case 180:
                        // 180度
                        pt[cnt] = new Point(
                            nLeft,
                            nTop + radiusY);
                        break;

                    case 270:
                        // 270度
                        pt[cnt] = new Point(
                            nLeft + radiusX,
                            nTop);
                        break;

                    default:
                        // A general point on the ellipse: the cosine is scaled by radiusX and the
                        // sine by radiusY around the box centre, and the result is truncated to
                        // int.
                        p = new Point(
                            (int)(Math.Cos(i * 2 * dblPai / 360f) * radiusX) + nLeft + radiusX,
                            (int)(Math.Sin(i * 2 * dblPai / 360f) * radiusY) + nTop + radiusY);
                        pt[cnt] = p;
                        break;
                }
            }
        }

        /// <summary>
        ///  直線の座標リストを元に、先端部の回転の為の角度をラジアンで求める
        ///   @param pt 座標配列
        ///   @param index 座標配列のインデックス
        ///   @return 回転の為の角度(ラジアン)
        ///   
        /// 起動点を正とした回転角を求める
        ///   ②│①
        ///   ──┼──
        ///   ③│④
        ///   @param で与えられた、座標配列の、pt[index]を軸に、②～④の回転角を求める
        /// 
        ///  　　↓<-終点と同じY座標なら、0度
        ///   　  　③│
        ///   　 　④┼
        ///   0度→ ──┘
        ///  　　　　│
        ///  　　　　│
        ///  　　　　│
        ///  　　　　② ↑<-終点と同じX座標なら、90度
        /// </summary>
        internal double GetRadian(System.Drawing.Point[] pt, int index) {
            // Returns the direction from pt[index] to pt[index+1] as an angle from 0 to 4*dblP90.
            // The result is built per quadrant from an Atan of a positive ratio plus a multiple of
            // dblP90.
            double ret;
            // dblP90 is dblPai / 2, the quarter-turn unit added for each quadrant below.
            double dblP90 = 180f * dblPai / 360f;
            // An index of -1 or the last index puts -1 in the missing endpoint instead of reading
            // outside the array.
            int sx = index < 0 ? -1 : pt[index].X;
            int sy = index < 0 ? -1 : pt[index].Y;
            int ex = index == pt.Length - 1 ? -1 : pt[index + 1].X;
            int ey = index == pt.Length - 1 ? -1 : pt[index + 1].Y;

            // Vertical and horizontal segments are handled first, which also keeps the Atan ratios
            // below from dividing by zero.
            if (sx == ex) {
                if (ey < sy) {
                    // 　　　　　　↓<-終点と同じY座標なら -90度 270度
                    // 　　　　　　──┘
                    // 　　　　　┌┘
                    // 　　　　　┘
                    ret = dblP90 * 3;
                } else {
                    // ↓<-終点と同じY座標なら、-90度
                    // ┌┘
                    // ┘
                    ret = dblP90;
                }
            } else if (sy == ey) {
                if (ex < sx) {
                    // ↓<-終点と同じX座標なら、180度
                    // ┌┘
                    // └┐
                    ret = dblP90 * 2;
                } else {
                    // 　 　  ↓<-終点と同じX座標なら、0度
                    // 0度→ ──┘
                    ret = 0;
                }
            } else {
                // Example: from (10,0) to (0,10), sy <= ey and sx > ex, so the result is
                // Atan(10/10) + dblP90, which lies in the second quarter.
                if (sy <= ey) {
                    if (sx <= ex) {
                        ret = Math.Atan((double)(ey - sy) / (double)(ex - sx));
                    } else {
                        ret = Math.Atan((double)(sx - ex) / (double)(ey - sy)) + dblP90;
                    }
                } else {
                    if (sx <= ex) {
                        ret = Math.Atan((double)(ex - sx) / (double)(sy - ey)) + dblP90 * 3;
                    } else {
                        ret = Math.Atan((double)(sy - ey) / (double)(sx - ex)) + dblP90 * 2;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        ///  直線の座標リストを元に、先端部の回転の為の角度をラジアンで求める
        ///   @param pt 座標配列
        ///   @param index 座標配列のインデックス
        ///   @return 回転の為の角度(ラジアン)
        ///   
        /// 起動点を正とした回転角を求める
        ///   ②│①
        ///   ──┼──
        ///   ③│④
        ///   @param で与えられた、座標配列の、pt[index]を軸に、②～④の回転角を求める
        /// 
        ///  　　↓<-終点と同じY座標なら、0度
        ///   　  　③│
        ///   　 　④┼
        ///   0度→ ──┘
        ///  　　　　│
        ///  　　　　│
        ///  　　　　│
        ///  　　　　② ↑<-終点と同じX座標なら、90度
        /// </summary>
        internal double GetRadian(System.Windows.Point[] pt, int index) {
            // Same calculation as the System.Drawing overload, for double coordinates. The exact
            // == tests mean only truly axis-aligned segments take the first two branches.
            double ret;
            double dblP90 = 180f * dblPai / 360f;

            double sx = index < 0 ? -1 : pt[index].X;
            double sy = index < 0 ? -1 : pt[index].Y;
            double ex = index == pt.Length - 1 ? -1 : pt[index + 1].X;
            double ey = index == pt.Length - 1 ? -1 : pt[index + 1].Y;

            if (sx == ex) {
                if (ey < sy) {
                    // 　　　　　　↓<-終点と同じY座標なら -90度 270度
                    // 　　　　　　──┘
                    // 　　　　　┌┘
                    // 　　　　　┘
                    ret = dblP90 * 3;
                } else {
                    // ↓<-終点と同じY座標なら、-90度
                    // ┌┘
                    // ┘
                    ret = dblP90;
                }
            } else if (sy == ey) {
                if (ex < sx) {
                    // ↓<-終点と同じX座標なら、180度
                    // ┌┘
                    // └┐
                    ret = dblP90 * 2;
                } else {
                    // 　 　  ↓<-終点と同じX座標なら、0度
                    // 0度→ ──┘
                    ret = 0;
                }
            } else {
                // Each ratio divides the two distances in the order that keeps it positive, so
                // Atan stays within one quarter before the offset is added.
                if (sy <= ey) {
                    if (sx <= ex) {
                        ret = Math.Atan((ey - sy) / (ex - sx));
                    } else {
                        ret = Math.Atan((sx - ex) / (ey - sy)) + dblP90;
                    }
                } else {
                    if (sx <= ex) {
                        ret = Math.Atan((ex - sx) / (sy - ey)) + dblP90 * 3;
                    } else {
                        ret = Math.Atan((sy - ey) / (sx - ex)) + dblP90 * 2;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 図形を描画する
        /// </summary>
        /// <param name="rc">描画範囲</param>
        /// <param name="shapeInfo">図形情報</param>
        /// <param name="flg">フラグ</param>
        internal void DrawShape(System.Drawing.Rectangle rc, Drawing.ShapeInfo shapeInfo, bool flg) {
            // Delegates the whole shape to wpfDrawShape. This class does no drawing of its own
            // here.
            wpfDrawShape.Draw(rc, shapeInfo, flg);
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        internal int ConvertValue(uint value) {
            // Integer steps with truncation at each stage. Example with dpiX 96 and zoom 100:
            // 914400 / 72 = 12700, * 96 = 1219200, / 100 = 12192, * 100 = 1219200, / 12700 = 96.
            return (int)((uint)((int)((uint)(value / 72 * dpiX) / 100) * zoom) / 12700);
        }

        /// <summary>
        /// 単位変換
        /// </summary>
        internal double ConvertValue(double value) {
            // Same formula as the uint overload but with no intermediate truncation. The same
            // 914400 gives 96.0, while values that are not multiples keep their fraction.
            return value / 72 * (uint)dpiX / 100 * (uint)zoom / 12700;
        }

        /// <summary>
        /// パターンブラシを返す
        /// </summary>
        /// <param name="pattern">模様タイプ</param>
        /// <param name="foreColor">前面色</param>
        /// <param name="backColor">背面色</param>
        /// <returns>パターンブラシ</returns>
        private Brush GetPattern(short pattern, int foreColor, int backColor) {
            // zoomRatio is used only to size pattern 9.
            int zoomRatio = zoom * 96 / pageZoom;
            // Pattern 0 yields no brush, so the caller fills nothing.
            if (pattern == 0) {
                // 透明
                return null;
            }
            if (pattern == 1) {
                //背面色
                if (excelFileType == JalvoRia.VBReport.ExcelFileType.xlsx) {
                    // An xlsx colour is 0x00BBGGRR: the low byte is red, the next byte green, the
                    // third byte blue. Alpha is fixed at 255.
                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, (byte)(backColor & 0xff), (byte)((backColor & 0xff00) >> 8),
                     (byte)((backColor & 0xff0000) >> 16)));
                }
                System.Drawing.Color col = document.GetPalette(backColor);
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, col.R, col.G, col.B));
            }
            int sz = 8;
            // Some incoming pattern numbers are renumbered before the resource lookup: 3 becomes
            // 1, 4 becomes 3 and 17 becomes 4. Any other number keeps its value.
            switch (pattern) {
                case 2:
                    pattern = 2;
                    break;

                case 3:
                    pattern = 1;
                    break;
                case 4:
                    pattern = 3;
                    break;

                case 17:
                    pattern = 4;
                    break;
            }

            // Only pattern 9 gets a size scaled by DPI and zoom, rounded through Tools.Round5 and
            // never below 8. Every other pattern keeps sz = 8, so the factor passed to
            // CreatePattern is 1.
            if (pattern == 9) {
                sz = 8 * (dpiX * zoomRatio / 100 / 96);
                sz = Tools.Round5(sz, 16) * 8;
                if (sz < 8) {
                    sz = 8;
                }
            }

            System.Drawing.Bitmap image = null;
            // Any number outside 1..20 left after renumbering returns null, the same as
            // transparent.
            switch (pattern) {
                case 1:
                    image = Resources.pat01;
                    break;
                case 2:
                    image = Resources.pat02;
                    break;
                case 3:
                    image = Resources.pat03;
                    break;
                case 4:
                    image = Resources.pat04;
                    break;
                case 5:
                    image = Resources.pat05;
                    break;
                case 6:
                    image = Resources.pat06;
                    break;
                case 7:
                    image = Resources.pat07;
                    break;
                case 8:
                    image = Resources.pat08;
                    break;
                case 9:
                    image = Resources.pat09;
                    break;
                case 10:
                    image = Resources.pat10;
                    break;
                case 11:
                    image = Resources.pat11;
                    break;
                case 12:
                    image = Resources.pat12;
                    break;
                case 13:
                    image = Resources.pat13;
                    break;
                case 14:
                    image = Resources.pat14;
                    break;
                case 15:
                    image = Resources.pat15;
                    break;
                case 16:
                    image = Resources.pat16;
                    break;
                case 17:
                    image = Resources.pat17;
                    break;
                case 18:
                    image = Resources.pat18;
                    break;
                case 19:
                    image = Resources.pat19;
                    break;
                case 20:
                    image = Resources.pat20;
                    break;
                default:
                    return null;
            }

            //色の変更
            BitmapSource bs = null;
            // The foreground and background colours are decoded the same way as the solid case: as
            // BGR values for xlsx, or as palette indexes otherwise.
            if (excelFileType == JalvoRia.VBReport.ExcelFileType.xlsx) {
                System.Drawing.Color fColor = System.Drawing.Color.FromArgb(
                   foreColor & 0xff,
                   (foreColor & 0xff00) >> 8,
                   (foreColor & 0xff0000) >> 16);
                System.Drawing.Color bColor = System.Drawing.Color.FromArgb(
                   backColor & 0xff,
                   (backColor & 0xff00) >> 8,
                   (backColor & 0xff0000) >> 16);
                bs = CreatePattern(image, sz / 8, fColor, bColor, false);
            } else {
                bs = CreatePattern(image, sz / 8, document.GetPalette(foreColor), document.GetPalette(backColor), false);
            }

            // The tile is the bitmap size scaled by zoom/100 and DPI/96 on each axis, in absolute
            // units, so the pattern grows with the page zoom.
            ImageBrush br = new ImageBrush(bs) {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0,
                image.Width * zoom * dpiX / 96.0 / 100.0,
                image.Height * zoom * dpiY / 96.0 / 100.0),
                ViewportUnits = BrushMappingMode.Absolute
            };
            // The brush is built from bs, and the resource bitmap is released once bs exists.
            image.Dispose();
            return br;
        }

        /// <summary>
        /// 直線を描く
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="color">線色</param>
        /// <param name="line">線タイプを表す座標データ</param>
        /// <param name="flg">水平線の場合に線種の開始位置をX座標で合わせる</param>
        private void LineOut2(double sx, double sy, double ex, double ey, int color, double[] line, bool flg) {
            // When noDraw is set, the requested style is replaced by the thin solid style.
            if (noDraw) {
                line = lineSlender;
            }

            // 線種データの作業用コピー
            double[] wline = new double[line.Length];
            // A working copy is needed because wline is changed below (flag cleared, first dash
            // trimmed, cycle reloaded) and the caller's table must stay unchanged.
            for (int wcnt = 0; wcnt < line.Length; wcnt++) {
                wline[wcnt] = line[wcnt];
            }

            // rad is the direction of the line from Atan2, rng is the Atan2 value for straight
            // down (a quarter turn), and rng2 is the Atan2 value for down-left.
            double rad = GetRadian360(sx, sy, ex, ey);
            double rng = GetRadian360(0, 0, 0, 1);
            double rng2 = GetRadian360(0, 0, -1, 1);
            if (rad == rng * 3) {
                rad = rng;
            }
            if (rad == rng * 2) {
                rad = 0;
            }
            int zm = zoom;

            // 始点と終点の長さ
            double wk = Math.Sqrt(Math.Pow(sx - ex, 2) + Math.Pow(sy - ey, 2));

            // Double line: the style is drawn twice with the flag cleared. Each copy is shifted
            // across the line (by +wd2 and -wd3) and extended by wd3 past both ends. At dpiX 96
            // and zoom 100, wd = 14*100/600 = 2.33, raised to 3, so each half is 1.5.
            if ((((int)line[0] & 1) != 0)) {
                // 二重線
                wline[0] = 0;
                double wd;
                wd = 14 * dpiX * zm / 96.0 / 600.0;
                if (wd < 3) {
                    wd = 3;
                }
                double wd2;
                wd2 = wd / 2.0;
                double wd3;
                wd3 = wd - wd2;
                // flg is passed as true, so a horizontal copy aligns its dashes on x.
                this.LineOut2(
                    sx + wd2 * Math.Cos(rad + rng) - wd3 * Math.Sin(rad + rng),
                    sy + wd2 * Math.Sin(rad + rng) + wd3 * Math.Cos(rad + rng),
                    ex + wd2 * Math.Cos(rad + rng) - -wd3 * Math.Sin(rad + rng),
                    ey + wd2 * Math.Sin(rad + rng) + -wd3 * Math.Cos(rad + rng),
                    color, wline, true);
                this.LineOut2(
                    sx + -wd3 * Math.Cos(rad + rng) - wd3 * Math.Sin(rad + rng),
                    sy + -wd3 * Math.Sin(rad + rng) + wd3 * Math.Cos(rad + rng),
                    ex + -wd3 * Math.Cos(rad + rng) - -wd3 * Math.Sin(rad + rng),
                    ey + -wd3 * Math.Sin(rad + rng) + -wd3 * Math.Cos(rad + rng),
                    color, wline, true);
                return;
            }

            double rng1 = rng;
            // Flag bit 2 switches the width offset from the perpendicular to rng2, so each dash is
            // drawn as a slanted parallelogram.
            if ((((int)line[0] & 2) != 0)) {
                rng1 = rng2;
            }

            // ペン幅
            double wdth = line[1];
            // A width of -1 is taken as 0. Widths are in the same units as dash lengths and get
            // the same scaling.
            if (wdth == -1d) {
                wdth = 0;
            }
            wdth = wdth * dpiX * zm / 96.0 / 600.0;
            if (wdth < 0) {
                wdth = 0;
            }
            // The pen width is split about the centre line. An odd split puts the extra on the wpy
            // side.
            double wpx = wdth / 2.0;
            double wpy = wdth - wpx;

            double wkpy = 0;
            int wlinecnt = 2;

            // 縦線・横線の場合は、線種の開始位置を座標に合わせる
            if (sy == ey || sx == ex) {
                double xy = sy;
                if (flg && sy == ey) {
                    xy = sx;
                }
                // A solid style (-1 at index 2) needs no phase, so the start is jumped straight to
                // xy.
                if (wline[wlinecnt] == -1) {
                    wkpy = xy;
                }
                while (wkpy < xy) {
                    wkpy += Math.Max(wline[wlinecnt] * dpiX * zm / 96.0 / 600.0, 2);
                    // When a dash crosses xy, the rest of it is stored back into wline in table
                    // units. Drawing then starts mid-dash at the line's start.
                    if (wkpy > xy) {
                        wline[wlinecnt] = (wkpy - xy) * 600.0 / dpiX * 96.0 / zm;
                        wkpy = xy;
                        break;
                    }
                    wlinecnt += 1;
                    wkpy += Math.Max(wline[wlinecnt] * dpiX * zm / 96.0 / 600.0, 2);
                    wlinecnt += 1;
                    // Reaching the 0 terminator wraps the phase walk back to the first dash at
                    // index 2.
                    if (wline[wlinecnt] == 0) {
                        wlinecnt = 2;
                    }
                }
                // Leaves wkpy as the offset along the line where drawing starts, which is 0 after
                // the walk above.
                wkpy -= xy;
            }

            // Each pass emits one dash: x1,y1 to x2,y2 along the line, widened into four corners.
            // The following gap is then skipped. wkpy is the distance travelled, clamped to the
            // line length wk.
            while (wkpy < wk) {
                GetPattern(1, color, color);
                Point[] pt = new Point[4];

                // 線分の開始位置
                double x1 = sx + wkpy * Math.Cos(rad);
                double y1 = sy + wkpy * Math.Sin(rad);
                // A -1 entry is solid, so the dash runs to the end and wlinecnt is not advanced.
                if (wline[wlinecnt] == -1) {
                    wkpy += wk;
                } else {
                    wkpy += Math.Max(wline[wlinecnt] * dpiX * zm / 96.0 / 600.0, 2);
                    wlinecnt += 1;
                }
                if (wkpy > wk) {
                    wkpy = wk;
                }

                // 線分の終了位置
                double x2 = sx + wkpy * Math.Cos(rad);
                double y2 = sy + wkpy * Math.Sin(rad);

                // The corners are offset by +wpx and -wpy along rad + rng1, giving a quadrilateral
                // pen-width wide around the dash.
                pt[0].X = x1 + wpx * Math.Cos(rad + rng1);
                pt[0].Y = y1 + wpx * Math.Sin(rad + rng1);
                pt[1].X = x2 + wpx * Math.Cos(rad + rng1);
                pt[1].Y = y2 + wpx * Math.Sin(rad + rng1);
                pt[2].X = x2 + -wpy * Math.Cos(rad + rng1);
                pt[2].Y = y2 + -wpy * Math.Sin(rad + rng1);
                pt[3].X = x1 + -wpy * Math.Cos(rad + rng1);
                pt[3].Y = y1 + -wpy * Math.Sin(rad + rng1);

                // 線の間隔を空ける
                if (wline[wlinecnt] != -1) {
                    wkpy += Math.Max(wline[wlinecnt] * dpiX * zm / 96.0 / 600.0, 2);
                    wlinecnt += 1;
                }
                // At the 0 terminator the cycle restarts from the original table shifted left by
                // two. Dash and gap entries then start at index 0, and any trimmed first dash is
                // restored to full length.
                if (wline[wlinecnt] == 0) {
                    for (int i = 0; i < line.Length - 2; i++) {
                        wline[i] = line[i + 2];
                    }
                    wlinecnt = 0;
                }

                //0x00BBGGRR
                //0x00RRGGBB
                SolidColorBrush brush = new SolidColorBrush();
                // The colour rule is the same as in GetPattern: BGR bytes for xlsx, otherwise a
                // palette index.
                if (excelFileType == JalvoRia.VBReport.ExcelFileType.xlsx) {
                    brush.Color = System.Windows.Media.Color.FromArgb(255,
                        (byte)(color & 0xff),
                        (byte)((color & 0xff00) >> 8),
                        (byte)((color & 0xff0000) >> 16));
                } else {
                    System.Drawing.Color pcolor = document.GetPalette(color);
                    brush.Color = System.Windows.Media.Color.FromArgb(255,
                        pcolor.R,
                        pcolor.G,
                        pcolor.B);
                }
                // If the quadrilateral is an axis-aligned rectangle, it is drawn as a Rect from
                // its bounding box. Otherwise it goes through the geometry path below.
                if ((pt[0].X == pt[1].X && pt[2].X == pt[3].X && pt[0].Y == pt[3].Y && pt[1].Y == pt[2].Y)
                || (pt[0].Y == pt[1].Y && pt[2].Y == pt[3].Y && pt[0].X == pt[3].X && pt[1].X == pt[2].X)) {
                    double left = int.MaxValue;
                    double top = int.MaxValue;
                    double right = 0;
                    double bottom = 0;
                    for (int i = 0; i < 4; i++) {
                        if (left > pt[i].X) {
                            left = pt[i].X;
                        }
                        if (right < pt[i].X) {
                            right = pt[i].X;
                        }
                        if (top > pt[i].Y) {
                            top = pt[i].Y;
                        }
                        if (bottom < pt[i].Y) {
                            bottom = pt[i].Y;
                        }
                    }
                    drawingContext.DrawRectangle(brush, null, new Rect(
                        left,
                        top,
                        right - left,
                        bottom - top)
                        );
                } else {
                    // The segments are added with isStroked false and no pen is passed, so only
                    // the fill is painted.
                    PathGeometry geo = new PathGeometry();
                    PathFigure fig = new PathFigure();
                    fig.StartPoint = pt[3];
                    fig.Segments.Add(new LineSegment(pt[2], false));
                    fig.Segments.Add(new LineSegment(pt[1], false));
                    fig.Segments.Add(new LineSegment(pt[0], false));
                    geo.Figures.Add(fig);
                    drawingContext.DrawGeometry(brush, null, geo);
                }
            }
        }

        private double GetRadian360(double sx, double sy, double ex, double ey) {
            double x;
            // Returns the direction from start to end in radians, as given by Math.Atan2.
            x = Math.Atan2(ey - sy, ex - sx);
            return x;
        }

        /// <summary>
        /// 外字フォント名を返す。
        /// </summary>
        private string GetFontNameWithEudc(System.Drawing.Font font) {
            //外字フォント名をフォント名の後に付けて、フォント名をカンマで区切って返す。
            //  例：ＭＳ ゴシック, MSM011.TTE#EUDC

            //対応する外字フォントがない場合は、フォント名のみを返す。

            if (eudcDic == null) {
                // Without an EUDC table, the name is returned unchanged.
                return font.Name;
            }

            if (eudcDic.ContainsKey(font.Name)) {
                // A WPF font family string with a comma fallback: the font name, then the EUDC
                // file URI with #EUDC as the family inside it. An entry for this exact font wins
                // over the system-wide one.
                return font.Name + ", " + eudcDic[font.Name] + "#EUDC";
            }
            //システム共通の外字フォントが設定されている場合
            if (eudcDic.ContainsKey("SystemDefault")) {
                return font.Name + ", " + eudcDic["SystemDefault"] + "#EUDC";
            }

            return font.Name;
        }

        /// <summary>
        /// 外字フォントのDictionaryを初期化する
        /// </summary>
        private void InitializeEudcDic() {
            //Key: フォント名　Value: フォントのパス
            eudcDic = new Dictionary<string, string>();

            //WindowsFontフォルダのパス
            string winFolder = System.Environment.SystemDirectory;
            // Goes one level up from the system directory and adds Fonts. For example,
            // C:\Windows\System32 gives C:\Windows\Fonts\.
            winFolder = winFolder.Substring(0, winFolder.LastIndexOf('\\') + 1) + "Fonts\\";
            if (System.IO.File.Exists(winFolder + "EUDC.TTE")) {
                eudcDic.Add("SystemDefault", new Uri(winFolder + "EUDC.TTE").AbsoluteUri);
            }

            try {
                //レジストリから読み込む
                RegistryKey[] keys = new RegistryKey[2];
                // EUDC registry settings are read for the current user and the default user, under
                // the active code page number. A missing key comes back null and is skipped.
                keys[0] = Registry.CurrentUser.OpenSubKey("EUDC\\" + System.Text.Encoding.Default.CodePage);
                keys[1] = Registry.Users.OpenSubKey(".DEFAULT\\EUDC\\" + System.Text.Encoding.Default.CodePage);

                foreach (RegistryKey key in keys) {
                    if (key == null) continue;

                    foreach (string fontName in key.GetValueNames()) {
                        object keyValue = key.GetValue(fontName);

                        if (keyValue is string) {
                            //キー名。SystemDefaultEUDCFontなら、SystemDefaultにする。
                            string keyFontName = fontName;
                            // The system-wide value replaces any SystemDefault entry already
                            // present, including the EUDC.TTE entry found above.
                            if (string.Compare(keyFontName, "SystemDefaultEUDCFont", true) == 0) {
                                //システム共通の外字フォントの場合
                                keyFontName = "SystemDefault";
                                if (eudcDic.ContainsKey(keyFontName)) {
                                    //明示的に指定されたEUDCフォントがあるなら優先する。
                                    eudcDic.Remove(keyFontName);
                                }
                            } else {
                                // Builds a System.Drawing.Font to turn the registry name into the
                                // face name that font.Name returns later, so lookups in
                                // GetFontNameWithEudc match.
                                using (System.Drawing.Font font = new System.Drawing.Font(fontName, 10)) {
                                    //フォント名を正しい名前に変換する。(例：GSGO→ＭＳ ゴシック)
                                    keyFontName = font.Name;
                                }
                            }
                            // For per-font names the first key read (current user) wins, because
                            // later duplicates are ignored.
                            if (!eudcDic.ContainsKey(keyFontName)) {
                                string fontPath = keyValue.ToString();

                                // A value with no backslash is a bare file name and is looked up
                                // in the Fonts folder.
                                if (fontPath != null && fontPath.IndexOf('\\') == -1) {
                                    //フルパス名でない場合はフォルダ名を含める。
                                    fontPath = winFolder + fontPath;
                                }

                                // Only files that exist are added, and they are stored as file
                                // URIs.
                                if (File.Exists(fontPath)) {
                                    eudcDic.Add(keyFontName, new Uri(fontPath).AbsoluteUri);
                                }
                            }
                        }

                    }
                    // Any exception above ends the registry scan. Entries added up to that point
                    // are kept.
                    key.Close();
                }
            } catch {
                //EUDCのフォントができなかった場合は、無視する
                //フォントの設定を通常どおり行う。
            }
        }

    }
}
