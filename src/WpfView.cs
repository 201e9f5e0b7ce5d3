/*
 * Draws one sheet page onto a WPF DrawingContext for preview or print. Draw asks View for the
 * page's PageLayout and copies this object's DPI, zoom, document and Graphics into one reused
 * WpfDraw. The sheet's default font from ViewData wins over the one given to SetDefaultFont.
 * Inside a translate and a clip to the printable area, it paints fills, then cell text, then
 * borders and shapes, then headers and footers, so later layers cover earlier ones. The
 * D/Dd/DdY/Dev helpers turn layout pixels into device units via zoom. View, Document and Graphics
 * must be set before Draw.
 */
using System;
using System.Threading;
using System.Windows.Media;
using Rectangle = System.Drawing.Rectangle;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// 1 ページを描画します。View の割付（PageLayout）から WpfDraw でプレビューと印刷の DrawingContext に描きます。
	/// </summary>
	public class WpfView
	{
		/// <summary>
		/// Its state is overwritten at the start of every Draw.
		/// </summary>
		private readonly WpfDraw draw = new WpfDraw();
		private int viewPage = 1;
		private int dpiX = 96, dpiY = 96;
		private int zoom = 100, scale = 100;
		private Document document;
		private System.Drawing.Graphics graphics;
		// 作業スレッドから設定される標準フォント（シートに標準フォントがないときに使います）
		private volatile string defFontName = "";
		private double defFontPoint = 11;
		private int defFontStyle, defFontULine;
		private int charWidth, displayDpiX = 96, displayDpiY = 96;

		/// <summary>割付を行う View</summary>
		public View View { get; set; }

		/// <summary>描画するドキュメント</summary>
		public Document Document { set { document = value; } }

		/// <summary>true で割付のキャッシュを捨てます（View に渡します）</summary>
		public bool ReCalc { set { View.ReCalc = value; } }

		/// <summary>帳票の枠（罫線・塗りつぶし・図形）を表示する：1 表示、0 非表示（View に渡します）</summary>
		public int ShowReportFrame
		{
			get { return View.ShowReportFrame; }
			set { View.ShowReportFrame = value; }
		}

		/// <summary>描画するシート内のページ番号（1 から）</summary>
		public int ViewPage { set { viewPage = value; } }

		/// <summary>描画位置のずれ（デバイス単位）</summary>
		public System.Drawing.Point Offset { get; set; }

		/// <summary>デバイスの印刷できない余白（左、上、右、下）</summary>
		public Rectangle InvalidArea { get; set; }

		/// <summary>文字を測る GDI+ の描画先</summary>
		public System.Drawing.Graphics Graphics { set { graphics = value; } }

		/// <summary>画面の解像度を設定します（WPF の座標は DIP なので描画には使いません）。</summary>
		public void SetDisplayDpi(int dpiX, int dpiY)
		{
			displayDpiX = dpiX;
			displayDpiY = dpiY;
		}

		/// <summary>割付（プリンタ）の解像度を設定します。</summary>
		public void SetDpi(int dpiX, int dpiY)
		{
			this.dpiX = dpiX;
			this.dpiY = dpiY;
		}

		/// <summary>
		/// 倍率を設定します。zoom は割付のピクセルから WPF の単位への百分率（96・表示倍率 / dpiX、印刷は 9600 / dpiX）、
		/// scale はシートの拡大縮小率（%、割付に実効値があればそちらを使います）です。
		/// </summary>
		public void SetZoom(int zoom, int scale)
		{
			// Example from the formula: printing at 600 dpi uses zoom 9600/600 = 16, so 600 layout
			// pixels become 96 DIP, one inch.
			this.zoom = zoom;
			this.scale = scale;
		}

		/// <summary>標準フォントを設定します（作業スレッドから呼ばれます）。</summary>
		public void SetDefaultFont(string name, double point, int style, int uline, int charWidth)
		{
			defFontPoint = point;
			defFontStyle = style;
			defFontULine = uline;
			this.charWidth = charWidth;
			// Written last: as a volatile write, it publishes the fields stored above to a thread
			// that reads this field first, as Draw does.
			defFontName = name ?? "";
		}

		/// <summary>
		/// ViewPage のページを印刷用の DrawingContext に描きます。pageNo と allPage はヘッダー・フッターのページ番号です。
		/// </summary>
		public void OnPrint(DrawingContext drawingContext, ViewData viewData, int pageNo, int allPage)
		{
			// Printing takes the same path as preview.
			Draw(drawingContext, viewData, pageNo, allPage);
		}

		/// <summary>
		/// ViewPage のページを用紙の左上を原点として描きます（プレビューと印刷で共通）。
		/// </summary>
		internal void Draw(DrawingContext dc, ViewData viewData, int pageNo, int allPage)
		{
			// ViewPage must be set before GetPageLayout, because it chooses the page that gets
			// laid out.
			View.ViewPage = viewPage;
			PageLayout pl = View.GetPageLayout(viewData);
			// 単位: pageZoom = dblpageZoom = 96 で WpfDraw の換算は恒等になり、org は割付のピクセル、
			// デバイス単位 = 割付のピクセル × zoom / 100（WPF の DIP）。割付の位置は拡大縮小済みなので、
			// 拡大縮小率は複製した TextInfo の fontPoint と図形の線幅にだけ掛けます（int の zoom に掛けると丸めが出るため）。
			double s = (pl.scale > 0 ? pl.scale : scale) / 100d;
			draw.drawingContext = dc;
			draw.dpiX = dpiX;
			draw.dpiY = dpiY;
			draw.zoom = zoom;
			draw.pageZoom = 96;
			draw.dblpageZoom = 96;
			draw.document = document;
			draw.excelFileType = document.ExcelFileType;
			draw.graphics = graphics;
			// The point size falls back only when ViewData's is 0 or less, and it is scaled too:
			// 11 × 0.8 = 8.8.
			draw.fontName = string.IsNullOrEmpty(viewData.defFontName) ? defFontName : viewData.defFontName;
			draw.fontPoint = (viewData.defFontPoint > 0 ? viewData.defFontPoint : defFontPoint) * s;
			// Style and underline always come from ViewData, with no fallback.
			draw.fontStyle = viewData.defFontStyle;
			draw.fontULine = viewData.defFontULine;
			// Hiding the frame drops fills, borders and shapes, but cell text and headers/footers
			// are still drawn.
			bool frame = View.ShowReportFrame != (int)ReportFrame.Hide;
			// 測る Graphics は View と共有なので、View.MeasureText と同じく lock し、プリンタ DC の既定の単位
			// （1/100 インチ）をピクセル単位のフォントに合わせて一時的にピクセルにします
			Monitor.Enter(graphics);
			// The previous unit is kept so the finally block can restore it for the other users of
			// the shared Graphics.
			System.Drawing.GraphicsUnit unit = graphics.PageUnit;
			graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			// Shifting by the negative Offset puts the paper's corner at the drawing origin.
			dc.PushTransform(new TranslateTransform(-Offset.X, -Offset.Y));
			// 印刷可能範囲の外は描きません（Empty は切り取らない）
			Rectangle cr = pl.clipRect.IsEmpty ? new Rectangle(0, 0, pl.paperWidth, pl.paperHeight) : pl.clipRect;
			// Here cr.Width and cr.Height are real sizes, unlike the edge-style rectangles built
			// by Dev.
			dc.PushClip(new RectangleGeometry(new System.Windows.Rect(Dd(cr.Left), DdY(cr.Top), Dd(cr.Width), DdY(cr.Height))));
			try
			{
				// Fills come first so text and borders paint over them.
				if (frame)
					foreach (CellBox cb in pl.cells)
						if (cb.cell.fillPattern != 0)
							draw.FillCell(Dev(cb.rect), cb.cell.fillPattern, cb.cell.fillForeColor, cb.cell.fillBackColor);
				foreach (CellBox cb in pl.cells)
				{
					CellData c = cb.cell;
					// Copy gives null for a cell with no non-empty text, so that cell is skipped.
					TextInfo[] text = Copy(c.text, s);
					if (text != null)
						draw.TextOut(text, text.Length, RB(cb.rect), Dev(cb.rect), c.rotation, c.vAlign, c.wrap ? 1 : 0, c.hAlign,
							c.shrinkToFit ? 1 : 0, c.indent, Dev(cb.textRect), 0, false);
				}
				if (frame)
				{
					// A null border or style 0 means no line.
					foreach (BorderLine b in pl.borders)
						if (b.border != null && b.border.style != 0)
							draw.DrawBorder(Dd(b.x1), DdY(b.y1), Dd(b.x2), DdY(b.y2), b.border.style, b.border.color);
					foreach (ShapeBox sb in pl.shapes)
					{
						// The clone keeps the stored shape unscaled; the int cast truncates, e.g.
						// width 3 at 0.8 becomes 2.
						Drawing.ShapeInfo si = sb.shape.shapeInfo.Clone();
						si.shapeLine.width = (int)(si.shapeLine.width * s);
						draw.DrawShape(Dev(sb.rect), si, false);
					}
				}
				// The whole paper in device units is passed where cells pass their text rectangle.
				Rectangle paper = Dev(new Rectangle(0, 0, pl.paperWidth, pl.paperHeight));
				foreach (HeaderFooterBox hf in pl.headerFooters)
				{
					string str = View.HeaderFooterText(hf.text, pageNo, allPage, viewData.sheetName);
					// An empty expanded header or footer text is skipped.
					if (str.Length == 0)
						continue;
					TextInfo[] text = { new TextInfo { text = str, fontName = hf.fontName, fontPoint = hf.fontPoint * s, fontStyle = hf.fontStyle, textColor = System.Drawing.Color.Black } };
					// A box in the upper half of the paper gets vertical alignment 0 and one in
					// the lower half gets 2 (top 2800 on a 2970 paper gives 2); align + 1 shifts
					// to TextOut's numbering.
					draw.TextOut(text, 1, RB(hf.rect), Dev(hf.rect), 0, hf.rect.Top < pl.paperHeight / 2 ? 0 : 2, 0, hf.align + 1, 0, 0, paper, 0, false);
				}
			}
			finally
			{
				// The two Pops undo the clip, then the translate, in reverse order of the pushes.
				dc.Pop();
				dc.Pop();
				graphics.PageUnit = unit;
				Monitor.Exit(graphics);
				// Cleared so WpfDraw does not keep the context after this page.
				draw.drawingContext = null;
			}
		}

		/// <summary>割付のピクセルをデバイス単位にします。</summary>
		private int D(int v)
		{
			// Rounded, e.g. zoom 16: 600 gives 96 and 10 gives 2 (1.6).
			return (int)Math.Round(v * zoom / 100d);
		}

		private double Dd(int v)
		{
			// Unrounded, for the clip and borders.
			return v * zoom / 100d;
		}

		/// <summary>縦の割付のピクセル（dpiY）をデバイス単位にします（印刷では dpiX と異なることがあります）。</summary>
		private double DdY(int v)
		{
			// zoom is relative to dpiX, so vertical values are rescaled: dpiX 600, dpiY 300, zoom
			// 16 turns 300 pixels into 300·0.16·2 = 96, one inch.
			return v * zoom / 100d * dpiX / dpiY;
		}

		/// <summary>割付の矩形を右下の座標を持つデバイス単位の矩形にします。</summary>
		private Rectangle Dev(Rectangle r)
		{
			// Width and Height hold the right and bottom edges, as FillCell and TextOut expect.
			return new Rectangle(D(r.Left), (int)Math.Round(DdY(r.Top)), D(r.Right), (int)Math.Round(DdY(r.Bottom)));
		}

		/// <summary>割付の矩形を右下の座標を持つ矩形にします（TextOut の org）。</summary>
		private static Rectangle RB(Rectangle r)
		{
			// Stays in layout pixels, with no zoom.
			return new Rectangle(r.Left, r.Top, r.Right, r.Bottom);
		}

		/// <summary>TextOut が書き換えるので、空でない区切りを複製し、フォントの大きさに拡大縮小率を掛けます。</summary>
		private static TextInfo[] Copy(TextInfo[] src, double s)
		{
			if (src == null)
				return null;
			var list = new System.Collections.Generic.List<TextInfo>();
			foreach (TextInfo t in src)
			{
				// Empty runs are dropped, so a cell whose runs are all empty gets null.
				if (string.IsNullOrEmpty(t.text))
					continue;
				// The clone keeps TextOut's changes and the scaled size off the cell data.
				TextInfo c = t.Clone();
				c.fontPoint *= s;
				list.Add(c);
			}
			return list.Count == 0 ? null : list.ToArray();
		}
	}
}
