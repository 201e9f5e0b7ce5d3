/*
 * Fills a polygon with a two-color gradation built from many flat-colored quads, and provides
 * point helpers for polygons and arcs. DrawGradation2 turns pto into a clip geometry. For the
 * chosen type it then steps through a band range, interpolating each band's color between color1
 * and color2 and drawing it on drawingContext inside a push/pop clip pair. PolyOffset rotates and
 * translates a point array in place, and MakePolyPoint builds a copy of a point path moved
 * sideways by a distance. MakeCircleArc fills a caller-supplied array with points along an ellipse
 * in 5-degree steps. DrawGradation2 and MakeCircleArc use rcWidth and rcHeight as right and bottom
 * coordinates, not as sizes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using JalvoRia.VBReport;


namespace JalvoRia.VBReport.Wpf
{
    public partial class WpfDraw
    {
        /// <summary>
        /// DrawGradation2
        /// </summary>
        public void DrawGradation2(double rcX, double rcY, double rcWidth, double rcHeight,
          Point[] pto, uint type, int per1, int per2, System.Drawing.Color color1, System.Drawing.Color color2)
        {
            // The box is (rcWidth - rcX) by (rcHeight - rcY). dwr is the number of bands aimed
            // for: the shorter side scaled by the percent span, using per1 and per2 before any
            // type adjustment. Example: a 200 by 100 box with per1 0 and per2 100 gives dwr 100. A
            // zero result is raised to 1 so the later divisions by dwr stay finite.
            double dwr = Math.Min(rcWidth - rcX, rcHeight - rcY) * (per2 - per1) / 100;
            if (dwr == 0)
                dwr = 1;

            // Channels are held as ints so differences such as hr - r can go negative when color2
            // has the smaller value.
            int r, g, b;
            int hr, hg, hb;
            r = color1.R;
            g = color1.G;
            b = color1.B;
            hr = color2.R;
            hg = color2.G;
            hb = color2.B;

            // The clip is one closed figure with unstroked edges from pto[0] through the remaining
            // points; pto[0] is read, so pto needs at least one point.
            PathFigure cp = new PathFigure();
            cp.IsClosed = true;
            cp.StartPoint = new Point(pto[0].X, pto[0].Y);
            PathSegmentCollection psc = new PathSegmentCollection();
            for (int i = 1; i < pto.Length; i++)
            {
                LineSegment lgm = new LineSegment(pto[i], false);
                psc.Add(lgm);
            }
            cp.Segments = psc;

            PathFigureCollection pyc = new PathFigureCollection();
            pyc.Add(cp);

            PathGeometry cpt = new PathGeometry();
            cpt.Figures = pyc;

            // Types 3 and 4 cut the box with diagonals from a corner. Measured from that corner,
            // the line from (2*wd, 0) to (0, 2*ht) passes through the opposite corner, so doubling
            // the percents lets 100 reach it. dwr keeps its earlier value, so dev doubles as well.
            if (type == 3 || type == 4)
            {
                per1 *= 2;
                per2 *= 2;
            }
            // Type 9 shrinks rectangles from every side toward the center, so half the span
            // already reaches the middle. The integer division truncates odd values, so 25 becomes
            // 12.
            if (type == 9)
            {
                per1 /= 2;
                per2 /= 2;
            }

            // st and ed are the start offset and length of the band range along the width; st2 and
            // ed2 are the same along the height. Example: wd 200, ht 100, per1 20, per2 80 gives
            // st 40, ed 120, st2 20, ed2 60.
            double wd = rcWidth - rcX;
            double ht = rcHeight - rcY;
            double st = wd * per1 / 100;
            double ed = wd * per2 / 100 - st;
            double st2 = ht * per1 / 100;
            double ed2 = ht * per2 / 100 - st2;
            // dev is both the step and the band thickness: the height span divided by dwr, raised
            // to at least 1 so no band is thinner than one unit. With ed2 60 and dwr 60 from the
            // example, dev is 1 and 60 bands are drawn.
            double dev = ed2 / dwr;
            if (dev < 1)
                dev = 1;

            // Each case walks a position up from 0 while it is below its span, drawing quads of
            // thickness dev. A type outside 1 to 9, or a span of zero or less, draws nothing.
            switch (type)
            {
                case 1:
                    double hposi = 0;
                    while (hposi < ed2)
                    {
                        // Color is linear in position, and position 0 gives color1 exactly.
                        // Because the position stays below the span, each channel stays between
                        // the two colors' values, so the truncating byte cast cannot wrap.
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * hposi / ed2), (byte)(g + (hg - g) * hposi / ed2), (byte)(b + (hb - b) * hposi / ed2)));
                        // The clip is pushed for each band and popped after drawing, which cuts
                        // every quad to the polygon and keeps pushes and pops balanced.
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 1 draws a full-width horizontal strip at row rcY + st2 + hposi, dev
                        // tall, so color1 sits at the top of the range and the color shifts
                        // downward.
                        prect[0].X = rcX; prect[0].Y = rcY + st2 + hposi;
                        prect[1].X = rcWidth; prect[1].Y = rcY + st2 + hposi;
                        prect[2].X = rcWidth; prect[2].Y = rcY + st2 + hposi + dev;
                        prect[3].X = rcX; prect[3].Y = rcY + st2 + hposi + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        // Drawn with a brush and no pen, so only the fill appears; the figure is
                        // not closed, which filling does not need.
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        hposi += dev;
                    }
                    break;
                case 2:
                    double wposi = 0;
                    // Type 2 draws vertical strips rightward from rcX + st across the full height.
                    // Color follows the width span ed, while the step dev still comes from the
                    // height span.
                    while (wposi < ed)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * wposi / ed), (byte)(g + (hg - g) * wposi / ed), (byte)(b + (hb - b) * wposi / ed)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        prect[0].X = rcX + st + wposi; prect[0].Y = rcY;
                        prect[1].X = rcX + st + wposi + dev; prect[1].Y = rcY;
                        prect[2].X = rcX + st + wposi + dev; prect[2].Y = rcHeight;
                        prect[3].X = rcX + st + wposi; prect[3].Y = rcHeight;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        wposi += dev;
                    }
                    break;
                case 3:
                    double drg = 0;
                    while (drg < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * drg / ed2), (byte)(g + (hg - g) * drg / ed2), (byte)(b + (hb - b) * drg / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 3 draws a band between the left edge and the top edge. The
                        // left-edge point moves down by drg while the top-edge point moves right
                        // by ed*drg/ed2, so parallel stripes spread out from the top-left corner.
                        prect[0].X = rcX; prect[0].Y = rcY + st2 + drg;
                        prect[1].X = rcX + st + ed * drg / ed2; prect[1].Y = rcY;
                        prect[2].X = rcX + st + ed * (drg + dev) / ed2; prect[2].Y = rcY;
                        prect[3].X = rcX; prect[3].Y = rcY + st2 + drg + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        drg += dev;
                    }
                    break;
                case 4:
                    double dru = 0;
                    while (dru < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * dru / ed2), (byte)(g + (hg - g) * dru / ed2), (byte)(b + (hb - b) * dru / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 4 mirrors type 3: its points lie on the right edge rcWidth and on
                        // the top edge, moving leftward from rcWidth.
                        prect[0].X = rcWidth; prect[0].Y = rcY + st2 + dru;
                        prect[1].X = rcWidth - (st + ed * dru / ed2); prect[1].Y = rcY;
                        prect[2].X = rcWidth - (st + ed * (dru + dev) / ed2); prect[2].Y = rcY;
                        prect[3].X = rcWidth; prect[3].Y = rcY + st2 + dru + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        dru += dev;
                    }
                    break;

                case 5:
                    double dwl = 0;
                    while (dwl < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * dwl / ed2), (byte)(g + (hg - g) * dwl / ed2), (byte)(b + (hb - b) * dwl / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 5 draws two rectangles per step under one clip. One is a horizontal
                        // strip from the left edge to x = rcX + st + ed*dwl/ed2; the other is a
                        // vertical strip at that x reaching the top edge. Together they form an L,
                        // so the bands nest around the top-left corner with color1 there.
                        prect[0].X = rcX; prect[0].Y = rcY + st2 + dwl;
                        prect[1].X = rcX + st + ed * dwl / ed2; prect[1].Y = rcY + st2 + dwl;
                        prect[2].X = rcX + st + ed * dwl / ed2; prect[2].Y = rcY + st2 + dwl + dev;
                        prect[3].X = rcX; prect[3].Y = rcY + st2 + dwl + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        // New point, figure and geometry objects are built for the second
                        // rectangle. The brush and the pushed clip are reused, and Pop comes only
                        // after both draws.
                        prect = new Point[4];
                        cp2 = new PathGeometry();
                        cfp = new PathFigure();
                        prect[0].X = rcX + st + ed * dwl / ed2; prect[0].Y = rcY;
                        prect[1].X = rcX + st + ed * (dwl + dev) / ed2; prect[1].Y = rcY;
                        prect[2].X = rcX + st + ed * (dwl + dev) / ed2; prect[2].Y = rcY + st2 + dwl + dev;
                        prect[3].X = rcX + st + ed * dwl / ed2; prect[3].Y = rcY + st2 + dwl + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        dwl += dev;
                    }
                    break;
                case 6:
                    double dyb = 0;
                    while (dyb < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * dyb / ed2), (byte)(g + (hg - g) * dyb / ed2), (byte)(b + (hb - b) * dyb / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 6 places the same L at the top-right corner. First comes a vertical
                        // strip left of rcWidth - (st + ed*dyb/ed2), whose lower end is row rcY +
                        // st2 + dyb. Then a horizontal strip runs from there to the right edge.
                        prect[0].X = rcWidth - (st + ed * (dyb + dev) / ed2); prect[0].Y = dyb;
                        prect[1].X = rcWidth - (st + ed * dyb / ed2); prect[1].Y = dyb;
                        prect[2].X = rcWidth - (st + ed * dyb / ed2); prect[2].Y = rcY + st2 + dyb;
                        prect[3].X = rcWidth - (st + ed * (dyb + dev) / ed2); prect[3].Y = rcY + st2 + dyb;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        prect = new Point[4];
                        cp2 = new PathGeometry();
                        cfp = new PathFigure();
                        prect[0].X = rcWidth - (st + ed * (dyb + dev) / ed2); prect[0].Y = rcY + st2 + dyb;
                        prect[1].X = rcWidth; prect[1].Y = rcY + st2 + dyb;
                        prect[2].X = rcWidth; prect[2].Y = rcY + st2 + dyb + dev;
                        prect[3].X = rcWidth - (st + ed * (dyb + dev) / ed2); prect[3].Y = rcY + st2 + dyb + dev;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        dyb += dev;
                    }
                    break;
                case 7:
                    double dth = 0;
                    while (dth < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * dth / ed2), (byte)(g + (hg - g) * dth / ed2), (byte)(b + (hb - b) * dth / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 7 places the L at the bottom-right corner, with rows measured
                        // upward as rcHeight - (st2 + dth) and x measured leftward from rcWidth.
                        // The first strip runs down to rcHeight; the second, one dev higher, runs
                        // right to rcWidth.
                        prect[0].X = rcWidth - (st + ed * (dth + dev) / ed2); prect[0].Y = rcHeight - (st2 + dth);
                        prect[1].X = rcWidth - (st + ed * dth / ed2); prect[1].Y = rcHeight - (st2 + dth);
                        prect[2].X = rcWidth - (st + ed * dth / ed2); prect[2].Y = rcHeight;
                        prect[3].X = rcWidth - (st + ed * (dth + dev) / ed2); prect[3].Y = rcHeight;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        prect = new Point[4];
                        cp2 = new PathGeometry();
                        cfp = new PathFigure();
                        prect[0].X = rcWidth - (st + ed * (dth + dev) / ed2); prect[0].Y = rcHeight - (st2 + dth + dev);
                        prect[1].X = rcWidth; prect[1].Y = rcHeight - (st2 + dth + dev);
                        prect[2].X = rcWidth; prect[2].Y = rcHeight - (st2 + dth);
                        prect[3].X = rcWidth - (st + ed * (dth + dev) / ed2); prect[3].Y = rcHeight - (st2 + dth);
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        dth += dev;
                    }
                    break;
                case 8:
                    double dti = 0;
                    while (dti < ed2)
                    {
                        SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                          (byte)(r + (hr - r) * dti / ed2), (byte)(g + (hg - g) * dti / ed2), (byte)(b + (hb - b) * dti / ed2)));
                        drawingContext.PushClip(cpt);
                        Point[] prect = new Point[4];
                        PathGeometry cp2 = new PathGeometry();
                        PathFigure cfp = new PathFigure();
                        // Type 8 places the L at the bottom-left corner. A horizontal strip from
                        // rcX sits one dev above row rcHeight - (st2 + dti), and a vertical strip
                        // between the two x positions runs down to rcHeight.
                        prect[0].X = rcX; prect[0].Y = rcHeight - (st2 + dti + dev);
                        prect[1].X = rcX + (st + ed * (dti + dev) / ed2); prect[1].Y = rcHeight - (st2 + dti + dev);
                        prect[2].X = rcX + (st + ed * (dti + dev) / ed2); prect[2].Y = rcHeight - (st2 + dti);
                        prect[3].X = rcX; prect[3].Y = rcHeight - (st2 + dti);
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        prect = new Point[4];
                        cp2 = new PathGeometry();
                        cfp = new PathFigure();
                        prect[0].X = rcX + (st + ed * dti / ed2); prect[0].Y = rcHeight - (st2 + dti);
                        prect[1].X = rcX + (st + ed * (dti + dev) / ed2); prect[1].Y = rcHeight - (st2 + dti);
                        prect[2].X = rcX + (st + ed * (dti + dev) / ed2); prect[2].Y = rcHeight;
                        prect[3].X = rcX + (st + ed * dti / ed2); prect[3].Y = rcHeight;
                        cfp.StartPoint = prect[0];
                        cfp.Segments.Add(new LineSegment(prect[1], false));
                        cfp.Segments.Add(new LineSegment(prect[2], false));
                        cfp.Segments.Add(new LineSegment(prect[3], false));
                        cp2.Figures.Add(cfp);
                        drawingContext.DrawGeometry(cb, null, cp2);
                        drawingContext.Pop();
                        dti += dev;
                    }
                    break;
                case 9:
                    // Type 9 draws concentric rectangles inset from all four sides, each painted
                    // over the previous one. The last one drawn covers the center, and the earlier
                    // ones show as rings. The loop runs over whichever half span is longer, so the
                    // step fits that axis.
                    if (ed2 > ed)
                    {
                        double dgr = 0;
                        while (dgr < ed2)
                        {
                            SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                              (byte)(r + (hr - r) * dgr / ed2), (byte)(g + (hg - g) * dgr / ed2), (byte)(b + (hb - b) * dgr / ed2)));
                            drawingContext.PushClip(cpt);
                            Point[] prect = new Point[4];
                            PathGeometry cp2 = new PathGeometry();
                            PathFigure cfp = new PathFigure();
                            // The inset grows by dgr vertically and by ed*dgr/ed2 horizontally, so
                            // both sides reach the end of their spans together.
                            prect[0].X = rcX + (st + ed * dgr / ed2); prect[0].Y = rcY + (st2 + dgr);
                            prect[1].X = rcWidth - (st + ed * dgr / ed2); prect[1].Y = rcY + (st2 + dgr);
                            prect[2].X = rcWidth - (st + ed * dgr / ed2); prect[2].Y = rcHeight - (st2 + dgr);
                            prect[3].X = rcX + (st + ed * dgr / ed2); prect[3].Y = rcHeight - (st2 + dgr);
                            cfp.StartPoint = prect[0];
                            cfp.Segments.Add(new LineSegment(prect[1], false));
                            cfp.Segments.Add(new LineSegment(prect[2], false));
                            cfp.Segments.Add(new LineSegment(prect[3], false));
                            cp2.Figures.Add(cfp);
                            drawingContext.DrawGeometry(cb, null, cp2);
                            drawingContext.Pop();
                            dgr += dev;
                        }
                    }
                    else
                    {
                        // This branch is also taken when the spans are equal; dev is recomputed
                        // from ed. Example: 200 by 100 with per 0 to 100 is halved to 0 to 50,
                        // giving dwr 100, ed 100, ed2 50 and dev 1. That draws 100 rectangles, the
                        // last inset 99 sideways and 49.5 vertically.
                        dev = ed / dwr;
                        if (dev < 1)
                            dev = 1;
                        double dlb = 0;
                        while (dlb < ed)
                        {
                            SolidColorBrush cb = new SolidColorBrush(Color.FromArgb(255,
                              (byte)(r + (hr - r) * dlb / ed), (byte)(g + (hg - g) * dlb / ed), (byte)(b + (hb - b) * dlb / ed)));
                            drawingContext.PushClip(cpt);
                            Point[] prect = new Point[4];
                            PathGeometry cp2 = new PathGeometry();
                            PathFigure cfp = new PathFigure();
                            prect[0].X = rcX + st + dlb; prect[0].Y = rcY + (st2 + ed2 * dlb / ed);
                            prect[1].X = rcWidth - (st + dlb); prect[1].Y = rcY + (st2 + ed2 * dlb / ed);
                            prect[2].X = rcWidth - (st + dlb); prect[2].Y = rcHeight - (st2 + ed2 * dlb / ed);
                            prect[3].X = rcX + st + dlb; prect[3].Y = rcHeight - (st2 + ed2 * dlb / ed);
                            cfp.StartPoint = prect[0];
                            cfp.Segments.Add(new LineSegment(prect[1], false));
                            cfp.Segments.Add(new LineSegment(prect[2], false));
                            cfp.Segments.Add(new LineSegment(prect[3], false));
                            cp2.Figures.Add(cfp);
                            drawingContext.DrawGeometry(cb, null, cp2);
                            drawingContext.Pop();
                            dlb += dev;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Rotates the first count points of pt about the origin by angle, then shifts them by
        /// offsetX and offsetY, changing pt in place. hAngle is added to an Atan2 result, so angle
        /// is scaled into the same units by 2*dblPai/360. Rotated coordinates are cast to int,
        /// which drops their fractions toward zero. With angle 0 both the rotation and the
        /// truncation are skipped.
        /// </summary>
        internal void PolyOffset(double offsetX, double offsetY, int angle, Point[] pt, int count)
        {
            int i;
            double sa;
            double hAngle = angle * 2 * dblPai / 360;
            for (i = 0; i < count; i++)
            {
                if (angle != 0)
                {
                    // Atan2 keeps the quadrant, so points with a negative X or on the negative
                    // Y axis turn about the origin like the others.
                    sa = Math.Atan2(pt[i].Y, pt[i].X) + hAngle;
                    // r is the point's distance from the origin, which the rotation keeps
                    // unchanged.
                    double r = Math.Sqrt(pt[i].X * pt[i].X + pt[i].Y * pt[i].Y);
                    pt[i].X = (int)(Math.Cos(sa) * r);
                    pt[i].Y = (int)(Math.Sin(sa) * r);
                }
                // The offset is added after rotating, so points turn about the origin rather than
                // about the offset position.
                pt[i].X += offsetX;
                pt[i].Y += offsetY;
            }
        }



        /// <summary>
        /// Forwards the int distance to the double overload.
        /// </summary>
        internal Point[] MakePolyPoint(Point[] pt, ref int count, bool flg, int off, bool edge)
        {
            return MakePolyPoint(pt, ref count, flg, (double)off, edge);
        }
        /// <summary>
        /// Returns a new array holding the path pt moved sideways by off, and sets count to the
        /// number of points written. Each vertex is moved along direction dblR by off/|sin(wL)|,
        /// where wL is the halved corner angle; at sharp corners one vertex becomes two points
        /// instead. flg picks the side the points move to, and setting edge turns off the two-point
        /// corners.
        /// </summary>
        internal Point[] MakePolyPoint(Point[] pt, ref int count, bool flg, double off, bool edge)
        {
            Point[] tmp;
            double wL;
            double wP;
            double wH;
            bool mk;
            bool spF;
            int i;
            Point[] pBuf;

            // For a zero distance, returns a copy of the first count points and leaves count
            // unchanged.
            if (off == 0)
            {
                tmp = new Point[count];
                for (i = 0; i < count; i++)
                    tmp[i] = pt[i];

                return tmp;
            }
            // Each vertex yields one point, and each vertex after the first may add a second, so
            // count*2 entries always suffice.
            tmp = new Point[count * 2];
            // wP is half of dblPai. The corner math below measures angles in multiples of wP,
            // using 2*wP and 4*wP.
            wP = (180 * dblPai / 360);
            wL = 0;
            wH = 0;
            mk = false;
            spF = false;
            i = 0;
            pBuf = new Point[3];
            // The vertex handled is always pt[j+1], so j starts at -1. i is the output index: the
            // loop advances it, and a two-point corner advances it once more inside.
            for (int j = -1; j < count - 1; j++, i++)
            {
                spF = false;
                // At the first vertex, a path whose first and last points differ is open, so the
                // end gets no corner. wH takes GetRadian(pt, 0), wL is set to wP, and spF skips
                // the corner math.
                if (j < 0)
                {
                    if (pt[0].X != pt[count - 1].X || pt[0].Y != pt[count - 1].Y)
                    {
                        wH = GetRadian(pt, 0);
                        wL = wP;
                        spF = true;
                    }
                    else
                    {
                        // In a closed path pt[count-1] repeats pt[0], so the corner at pt[0] is
                        // built from pt[count-2] before it and pt[1] after it.
                        pBuf[0].X = pt[count - 2].X;
                        pBuf[0].Y = pt[count - 2].Y;
                        pBuf[1].X = pt[0].X;
                        pBuf[1].Y = pt[0].Y;
                        pBuf[2].X = pt[1].X;
                        pBuf[2].Y = pt[1].Y;
                    }
                }
                else if (j < count - 2)
                {
                    // For an interior vertex pt[j+1], the neighbours are pt[j] and pt[j+2].
                    pBuf[0].X = pt[j].X;
                    pBuf[0].Y = pt[j].Y;
                    pBuf[1].X = pt[j + 1].X;
                    pBuf[1].Y = pt[j + 1].Y;
                    pBuf[2].X = pt[j + 2].X;
                    pBuf[2].Y = pt[j + 2].Y;
                }
                else
                {
                    // At the last vertex of an open path, wH takes GetRadian(pt, j). mk is not
                    // reset here and keeps the previous vertex's value. With wL equal to wP, the
                    // flg branch gives wH + wP for either value of mk.
                    if (pt[0].X != pt[count - 1].X || pt[0].Y != pt[count - 1].Y)
                    {
                        wH = GetRadian(pt, j);
                        wL = wP;
                        spF = true;
                    }
                    else
                    {
                        // In a closed path the last point repeats the first, so it gets the same
                        // neighbours as at j = -1, and the two ends of the outline land on the
                        // same point.
                        pBuf[0].X = pt[count - 2].X;
                        pBuf[0].Y = pt[count - 2].Y;
                        pBuf[1].X = pt[count - 1].X;
                        pBuf[1].Y = pt[count - 1].Y;
                        pBuf[2].X = pt[1].X;
                        pBuf[2].Y = pt[1].Y;
                    }
                }

                if (!spF)
                {
                    // wL and wH are GetRadian values for pBuf from index 0 and index 1. The
                    // branches below turn them into a corner angle expressed against 2*wP, and set
                    // mk for which way the path turns. Example: wL 0 and wH wP give wL = 2*wP - wP
                    // = wP with mk false; wL 0 and wH 3*wP give wL = (3*wP - 2*wP) - 0 = wP with
                    // mk true.
                    wL = GetRadian(pBuf, 0);
                    wH = GetRadian(pBuf, 1);
                    // Above 2*wP, wH's range is tested downward from wL; otherwise upward, adding
                    // 4*wP to wH when it lies below wL.
                    if (wL > wP * 2)
                    {
                        if (wH <= wL && wH >= (wL - wP * 2))
                        {
                            wL = wP * 2 + wH - wL;
                            mk = true;
                        }
                        else
                        {
                            wL = ((wH > wL) ? (wL + wP * 2) : (wL - wP * 2)) - wH;
                            mk = false;
                        }
                    }
                    else
                    {
                        if ((wH >= wL) && (wH <= wL + (wP * 2)))
                        {
                            wL = wP * 2 - (wH - wL);
                            mk = false;
                        }
                        else
                        {
                            wL = (((wH < wL) ? (wH + wP * 4) : wH) - wP * 2) - wL;
                            mk = true;
                        }
                    }
                    // Halving gives the half-angle that the distance formula divides by; in the
                    // example, wL becomes wP/2.
                    wL /= 2;
                }

                //空間が大きくなりすぎないように調整
                double dblTmp = (wL == 0) ? 0 : Math.Abs(off / Math.Sin(wL)) + 0.5;
                // dblTmp is 0 when the halved angle is 0, which leaves the vertex in place. dblR
                // is wH plus an angle chosen by flg and mk. Example: with wH wP, wL wP/2 and mk
                // false, a set flg gives wH + wL = 1.5*wP, and a clear flg gives wH + 2*wP + wL =
                // 3.5*wP.
                double dblR = wH + (flg ? (mk ? ((wP * 2) - wL) : wL) : (mk ? (-wL) : (wP * 2 + wL)));

                // After the first vertex, and unless edge is set, a move longer than 6*off becomes
                // two points when the turn matches flg (flg with mk, or neither). Both sit off
                // from pt[j+1] along a direction turned wP from the edge, with the sign set by
                // flg. The first is pushed wO along GetRadian(pt, j); the second is pushed wO
                // along GetRadian(pt, j+1) plus 2*wP.
                if (j > -1 && j < count - 1 && !edge && dblTmp > (off * 6))
                {
                    if ((flg && mk) || (!flg && !mk))
                    {
                        dblR = ((flg) ? wP : -wP);
                        double wO = off;

                        wL = GetRadian(pt, j);
                        tmp[i].X = Math.Cos(wL) * wO + Math.Cos(wL + dblR) * off + pt[j + 1].X;
                        tmp[i].Y = Math.Sin(wL) * wO + Math.Sin(wL + dblR) * off + pt[j + 1].Y;
                        i++;

                        wL = GetRadian(pt, j + 1);
                        tmp[i].X = Math.Cos(wL + wP * 2) * wO + Math.Cos(wL + dblR) * off + pt[j + 1].X;
                        tmp[i].Y = Math.Sin(wL + wP * 2) * wO + Math.Sin(wL + dblR) * off + pt[j + 1].Y;
                        // continue still runs the loop's j++ and i++, so the second point is kept
                        // and the next vertex writes after it.
                        continue;
                    }
                }

                //移動後のポイント
                tmp[i].X = Math.Cos(dblR) * dblTmp + pt[j + 1].X;
                tmp[i].Y = Math.Sin(dblR) * dblTmp + pt[j + 1].Y;
            }
            // count now holds the number of points written, from count up to 2*count - 1.
            count = i;
            return tmp;
        }



        /// <summary>
        /// 円弧描画用の座標配列作成
        /// </summary>
        /// <param name="rc">描画エリア</param>
        /// <param name="pt">作成したポイント配列</param>
        /// <param name="pcnt">ポイント配列位置</param>
        internal void MakeCircleArc(Point[] pt, System.Drawing.Rectangle rc, ref int pcnt, int angleS, int angleE)
        {
            // The double overload takes its half-axes as |rcWidth - rcX|/2 and |rcHeight - rcY|/2,
            // so the Rectangle's Width and Height are used there as coordinates of the far corner.
            MakeCircleArc(pt, rc.X, rc.Y, rc.Width, rc.Height, ref pcnt, angleS, angleE);
        }
        /// <summary>
        /// Writes ellipse points into pt from index 0, from angleS to angleE inclusive in steps of
        /// 5, and leaves the number written in pcnt. Example: 0 to 90 writes 19 points, and an
        /// angleE below angleS writes none. The loop never checks pt's length, so pt must already
        /// have room for every point.
        /// </summary>
        internal void MakeCircleArc(Point[] pt, double rcX, double rcY, double rcWidth, double rcHeight, ref int pcnt, int angleS, int angleE)
        {
            pcnt = 0;
            int n;
            // a and b are the half-width and half-height. Abs here and Min below let the two
            // corners come in either order.
            double a = Math.Abs(rcWidth - rcX) / 2;
            double b = Math.Abs(rcHeight - rcY) / 2;
            double r = Math.Max(a, b);


            int step = 5;

            double nLeft = Math.Min(rcX, rcWidth);
            double nTop = Math.Min(rcY, rcHeight);

            for (n = angleS; n <= angleE; n += step, pcnt++)
            {
                // The four axis angles are placed exactly at edge midpoints instead of through Cos
                // and Sin. Since Y grows downward, 90 is the bottom middle and 270 the top middle.
                // n % 360 is negative for negative n, so negative angles that are not multiples of
                // 360 take the default branch.
                switch (n % 360)
                {
                    case 0:
                        pt[pcnt] = new Point(Math.Max(rcWidth, rcX), nTop + b); break;
                    case 90:
                        pt[pcnt] = new Point(nLeft + a, Math.Max(rcHeight, rcY)); break;
                    case 180:
                        pt[pcnt] = new Point(nLeft, nTop + b); break;
                    case 270:
                        pt[pcnt] = new Point(nLeft + a, nTop); break;

                    default:
                        // Parametric ellipse around the center (nLeft + a, nTop + b), with the
                        // angle scaled by 2*dblPai/360.
                        pt[pcnt] = new Point(Math.Cos(n * 2 * dblPai / 360) * a + nLeft + a,
                                             Math.Sin(n * 2 * dblPai / 360) * b + nTop + b); break;
                }
            }
        }

    }
}
