/*
 * Partial WpfDraw that holds the per-page drawing state and the primitives that paint cell fills,
 * borders, polygons, dots and patterned lines into a WPF DrawingContext. WpfView fills the
 * internal fields (drawingContext, dpiX/dpiY, zoom, pageZoom, default font, document, Graphics)
 * before each page and sets drawingContext back to null afterwards, so every method here needs
 * that state in place first. Coordinates are in destination units, and the rectangles given to
 * FillCell carry the right and bottom edges in Width and Height. Pattern tiles and pen widths are
 * scaled from 96-dpi bitmaps and points by dpiX, zoom and pageZoom, so they keep their size on
 * paper at any resolution.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalvoRia.VBReport.Wpf.Properties;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace JalvoRia.VBReport.Wpf
{
	public partial class WpfDraw
	{
		// WpfDrawShape と同じ円周率
		private const double dblPai = 3.141592654;

		private readonly WpfDrawShape wpfDrawShape;
		private readonly System.Drawing.StringFormat stringFormat;
		private readonly System.Drawing.CharacterRange[] characterRanges = { new System.Drawing.CharacterRange(0, 0) };
		private readonly System.Drawing.RectangleF rcLayout = new System.Drawing.RectangleF(0, 0, 100000, 100000);
		/// <summary>
		/// Filled by InitializeEudcDic when the object is constructed.
		/// </summary>
		private Dictionary<string, string> eudcDic;

		// ページごとに WpfView が設定する描画の状態
		/// <summary>描画先</summary>
		internal DrawingContext drawingContext;
		/// <summary>出力デバイスの解像度</summary>
		internal int dpiX = 96, dpiY = 96;
		/// <summary>割付の単位（dpiX のピクセル）から描画先の単位への倍率（%）</summary>
		internal int zoom = 100;
		/// <summary>ページの倍率（96 で等倍）</summary>
		internal int pageZoom = 96;
		/// <summary>pageZoom の実数値</summary>
		internal double dblpageZoom = 96;
		/// <summary>シートの標準フォント（TextInfo が 0 や空の項目に使います）</summary>
		internal string fontName = "";
		/// <summary>
		/// WpfView stores this already multiplied by the sheet's scale, e.g. 11 pt at 80% gives
		/// 8.8.
		/// </summary>
		internal double fontPoint;
		internal int fontStyle;
		internal int fontULine;
		/// <summary>パレットの色を引くドキュメント</summary>
		internal Document document;
		/// <summary>xlsx では色が 0x00BBGGRR、xls ではパレット番号です</summary>
		internal ExcelFileType excelFileType;
		/// <summary>文字を測る GDI+ の描画先</summary>
		internal System.Drawing.Graphics graphics;
		/// <summary>true で線の模様を省き、罫線を細線で描きます</summary>
		internal bool noDraw;

		/// <summary>
		/// 描画オブジェクトを作ります。
		/// </summary>
		public WpfDraw()
		{
			wpfDrawShape = new WpfDrawShape(this);
			// The constructor copies GenericTypographic, so adding MeasureTrailingSpaces leaves
			// the shared instance unchanged; with the flag, trailing spaces count in measured
			// widths.
			stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
			stringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
			InitializeEudcDic();
		}

		/// <summary>帳票ファイルの種類（図形の番号の体系を選びます）</summary>
		internal ExcelFileType ExcelFileType
		{
			get { return excelFileType; }
			set { excelFileType = value; }
		}

		/// <summary>
		/// セルを塗りつぶします。rc は描画先の単位で、Width/Height は右端・下端の座標です。
		/// pattern は Excel の塗りつぶしの番号、foreColor は模様の色（単色の塗りつぶしの色）、backColor は背景色です。
		/// </summary>
		internal void FillCell(System.Drawing.Rectangle rc, short pattern, int foreColor, int backColor)
		{
			// Because Width and Height are edges, an empty or inverted box such as (10,20,10,30)
			// draws nothing; (10,20,50,60) becomes a 40×40 Rect at (10,20).
			if (rc.Width <= rc.X || rc.Height <= rc.Y)
				return;
			// GetPattern は単色を背景色の引数で塗る
			Brush brush = GetPattern(pattern, foreColor, pattern == 1 ? foreColor : backColor);
			// A null brush means the pattern gives nothing to paint.
			if (brush != null)
				drawingContext.DrawRectangle(brush, null, new Rect(rc.X, rc.Y, rc.Width - rc.X, rc.Height - rc.Y));
		}

		/// <summary>
		/// セルの罫線を 1 本描きます。座標は描画先の単位、style は Excel の罫線の種類（1 細線 … 13 斜め一点鎖線）です。
		/// </summary>
		internal void DrawBorder(double sx, double sy, double ex, double ey, int style, int color)
		{
			// Index is style - 1, so style 1 takes lineNormal and 13 takes lineMidChains; any
			// other style draws nothing.
			double[][] lines = { lineNormal, lineThick, lineBroken, lineDot, lineThick2, lineDouble, lineSlender,
				lineMidBroken, lineSlnChain1, lineMidChain1, lineSlnChain2, lineMidChain2, lineMidChains };
			if (style < 1 || style > lines.Length)
				return;
			// LineOut2 は左から右、上から下へ描く線だけを正しく扱う
			if (ex < sx || (ex == sx && ey < sy))
			{
				// Example: (50,0)-(10,0) becomes (10,0)-(50,0); a vertical line drawn bottom-up is
				// flipped the same way.
				double x = sx, y = sy;
				sx = ex; sy = ey; ex = x; ey = y;
			}
			LineOut2(sx, sy, ex, ey, color, lines[style - 1], true);
		}

		/// <summary>
		/// 多角形 pt[0..cnt) を塗りつぶします。style は塗りつぶしのビットです：0xFF は塗りなし、
		/// ビット 3-4（GradationExType）があればグラデーション、ビット 8-13 が 1-48 なら模様（LineNN、前景色と背景色）、
		/// それ以外は fore の単色です。
		/// </summary>
		internal void PolygonEx(Point[] pt, int cnt, uint style, Color fore, Color back)
		{
			// Fewer than three points enclose no area, and 0xFF means no fill.
			if (cnt < 3 || style == 0xFF)
				return;
			// Only the first cnt points are used, so a longer buffer does not widen the gradient's
			// bounding box.
			Point[] pts = new Point[cnt];
			Array.Copy(pt, pts, cnt);
			if ((style & 0x18) != 0)
			{
				// Starting from the opposite extremes lets the first point set all four edges.
				double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
				foreach (Point p in pts)
				{
					left = Math.Min(left, p.X);
					top = Math.Min(top, p.Y);
					right = Math.Max(right, p.X);
					bottom = Math.Max(bottom, p.Y);
				}
				DrawGradation(left, top, right, bottom, pts, style, fore, back);
				return;
			}
			Brush brush;
			// Bits 8-13 give the pattern number, e.g. style 0x0500 gives 5, which loads the
			// resource Line05.
			uint no = (style & 0x3F00) >> 8;
			if (no >= 1 && no <= 48)
			{
				System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)typeof(Resources)
					.GetProperty("Line" + no.ToString("00"), BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				// PolylineEx の模様と同じ大きさ
				int baseDot = Math.Max(dpiX * (zoom * 96 / pageZoom) / 100 / 75, 1);
				// An absolute viewport keeps the tile at the bitmap's size converted to device
				// units (an 8-pixel bitmap at zoom 100 and 96 dpi is 8 units), so the pattern does
				// not stretch to the shape's bounds.
				brush = new ImageBrush(CreatePattern(bmp, baseDot, fore, back, false))
				{
					TileMode = TileMode.Tile,
					Viewport = new Rect(0, 0, bmp.Width * zoom * dpiX / 96.0 / 100, bmp.Height * zoom * dpiY / 96.0 / 100),
					ViewportUnits = BrushMappingMode.Absolute
				};
				// CreatePattern has already copied the pixels into its own array, so the GDI+
				// bitmap is no longer needed.
				bmp.Dispose();
			}
			else
			{
				// The alpha of fore is kept, so a translucent color stays translucent.
				brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(fore.A, fore.R, fore.G, fore.B));
			}
			StreamGeometry geo = new StreamGeometry();
			using (StreamGeometryContext ctx = geo.Open())
			{
				// A closed, filled figure; segments are unstroked because the geometry is drawn
				// without a pen.
				ctx.BeginFigure(pts[0], true, true);
				for (int i = 1; i < cnt; i++)
					ctx.LineTo(pts[i], false, false);
			}
			drawingContext.DrawGeometry(brush, null, geo);
		}

		/// <summary>
		/// 半径 r の塗りつぶした円を描きます（描画先の単位）。
		/// </summary>
		internal void Circle(int x, int y, int r, Color color)
		{
			// A radius of 0 or less is drawn as 0.5, so the dot stays visible.
			drawingContext.DrawEllipse(new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B)),
				null, new Point(x, y), r > 0 ? r : 0.5, r > 0 ? r : 0.5);
		}

		/// <summary>
		/// 2 色の模様の画像を、黒い点を fore、白い点を back に塗り替え、1 点を scale×scale に拡大して返します。flag は使いません。
		/// </summary>
		internal BitmapSource CreatePattern(System.Drawing.Bitmap bmp, int scale, Color fore, Color back, bool flag)
		{
			// Nearest-neighbour enlargement: with scale 3, target x 0-2 all read source x 0; only
			// the red channel is tested, so any pixel with R below 128 counts as dark.
			int w = bmp.Width * scale, h = bmp.Height * scale;
			int[] pixels = new int[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					pixels[y * w + x] = (bmp.GetPixel(x / scale, y / scale).R < 128 ? fore : back).ToArgb();
			// On little-endian machines, ToArgb's 0xAARRGGBB int lies in memory as B,G,R,A, which
			// matches Bgra32; the stride is 4 bytes per pixel.
			BitmapSource bs = BitmapSource.Create(w, h, 96, 96, PixelFormats.Bgra32, null, pixels, w * 4);
			// Freezing makes the image read-only, so the brush can use it from any thread.
			bs.Freeze();
			return bs;
		}

		/// <summary>
		/// 折れ線 pt[0..cnt) を模様のブラシで描きます。widthPt は線の太さ（ポイント）です。
		/// </summary>
		internal void DrawPatternLine(Brush brush, Point[] pt, int cnt, double widthPt)
		{
			// A single point has no segment to draw.
			if (cnt < 2)
				return;
			StreamGeometry geo = new StreamGeometry();
			using (StreamGeometryContext ctx = geo.Open())
			{
				// An open, unfilled figure with stroked segments and smooth joins, so the pattern
				// follows the bends.
				ctx.BeginFigure(pt[0], false, false);
				for (int i = 1; i < cnt; i++)
					ctx.LineTo(pt[i], true, true);
			}
			// Points are converted to inches (/72), then to dpiX pixels, then scaled by zoom: 1.5
			// pt at 96 dpi and zoom 100 gives a 2-unit pen.
			drawingContext.DrawGeometry(null, new Pen(brush, widthPt / 72 * dpiX * zoom / 100), geo);
		}
	}
}
