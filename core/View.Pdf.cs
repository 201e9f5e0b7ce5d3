/*
 * Renders laid-out report pages into a PDF with PdfSharpCore. SavePdf lays out the requested
 * sheets into one page list, and for each page it sets pdfData, ViewPage and the paper size before
 * calling PdfPageOut. PdfPageOut draws cell fills, borders, cell text, clipped shapes and
 * header/footer text in that order, on graphics scaled so that coordinates stay in device pixels.
 * Text flows from PdfRun through PdfLines, which splits runs into same-font pieces and lines, to
 * PdfText, which places them. pdfData, pdfScale and pdfFonts are shared state that SavePdf and
 * PdfPageOut set up before the drawing helpers run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using JalvoRia.VBReport.Drawing;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace JalvoRia.VBReport
{
	public partial class View
	{
		/// <summary>PDF の 1 ページを保存した後のイベントハンドラです。</summary>
		public delegate void PDFPageSavedEventHandler(object sender, PDFPageSavedEventArgs e);

		/// <summary>PDF の 1 ページを保存するたびに発生します。Stop を true にすると保存を中断します。</summary>
		public event PDFPageSavedEventHandler PDFPageSaved;

		// Excel の罫線 1～13：{ 1 二重線, 太さ, 線, 間隔, ... }（1/576 インチ、プレビューと同じ値）
		private static readonly double[][] pdfBorders = {
			new double[] { 0, 7 }, new double[] { 0, 16 }, new double[] { 0, 7, 24, 8 }, new double[] { 0, 7, 8, 8 },
			new double[] { 0, 24 }, new double[] { 1, 6 }, new double[] { 0, 1.75 }, new double[] { 0, 16, 72, 24 },
			new double[] { 0, 8, 24, 24, 72, 24 }, new double[] { 0, 16, 24, 24, 72, 24 },
			new double[] { 0, 8, 24, 24, 24, 24, 72, 24 }, new double[] { 0, 16, 24, 24, 24, 24, 72, 24 },
			new double[] { 0, 20, 24, 24, 72, 24 } };
		// 塗りつぶしのパターン 2～18 の前景色の割合（1/16）：網目は色を混ぜて近似します
		private static readonly int[] pdfCoverage = { 8, 12, 4, 8, 8, 8, 8, 12, 12, 4, 4, 4, 4, 7, 6, 2, 1 };

		// 図形の破線（LineStyle の下位 4 ビット、線の太さの倍数）
		private static readonly double[][] pdfDashes = { null, null, new double[] { 1, 1 }, new double[] { 3, 1 }, new double[] { 4, 3 },
			new double[] { 4, 3, 1, 3 }, new double[] { 8, 3 }, new double[] { 8, 3, 1, 3 }, new double[] { 8, 3, 1, 3, 1, 3 }, null,
			new double[] { 1, 2 }, new double[] { 1, 4 } };
		/// <summary>
		/// Cache of fonts keyed by family, size and style; it lives only during one SavePdf call.
		/// </summary>
		private Dictionary<string, XFont> pdfFonts;
		private ViewData pdfData;
		/// <summary>
		/// Layout scale as a factor (100% gives 1.0), set per page by PdfPageOut and used for every
		/// size and width.
		/// </summary>
		private double pdfScale;

		/// <summary>
		/// シート 0～sheetCount-1 を割り付け、全ページを PDF として stream に書き出します。stream は閉じません。
		/// ページごとに PDFPageSaved を発生させ、Stop が設定されると ErrorNo.Run を返します。
		/// </summary>
		public ErrorNo SavePdf(Stream stream, int sheetCount)
		{
			// A null or read-only stream is rejected before any layout work is done.
			if (stream == null || !stream.CanWrite)
				return ErrorNo.NotFoundFile;
			var pages = new List<PageData>();
			for (int i = 0; i < sheetCount; i++)
			{
				// Each sheet's page rectangles are cleared before MakeItem adds its pages to the
				// shared list.
				Document.ViewData[i].PageRectClear();
				MakeItem(Document.ViewData[i], i, ref pages);
			}
			// If the sheets produce no pages, nothing is written.
			if (pages.Count == 0)
				return ErrorNo.ReportDefLessthan;
			// ViewPage is changed per page below and is restored in finally, including after an
			// early Stop or an exception.
			int viewPage = ViewPage;
			// Assigns PdfSharpCore's global font resolver for the process before any XFont is
			// created.
			GlobalFontSettings.FontResolver = PdfFontResolver.Instance;
			pdfFonts = new Dictionary<string, XFont>();
			try
			{
				var pdf = new PdfDocument();
				for (int n = 0; n < pages.Count; n++)
				{
					pdfData = Document.ViewData[pages[n].sheetNo];
					ViewPage = pages[n].pageNo;
					PageLayout layout = GetPageLayout(pdfData);
					PdfPage page = pdf.AddPage();
					// Paper size in device pixels becomes points; 816 pixels at 96 dpi give 612
					// pt.
					page.Width = XUnit.FromPoint(pdfData.paperWidth * 72.0 / dpiX);
					page.Height = XUnit.FromPoint(pdfData.paperHeight * 72.0 / dpiY);
					using (XGraphics g = XGraphics.FromPdfPage(page))
					{
						// After this scaling, every coordinate passed to the drawing calls is in
						// device pixels.
						g.ScaleTransform(72.0 / dpiX, 72.0 / dpiY);
						PdfPageOut(g, layout, n + 1, pages.Count);
					}
					var e = new PDFPageSavedEventArgs(n + 1, pages.Count);
					PDFPageSaved?.Invoke(this, e);
					// Stopping returns before Save, so nothing is written to the stream.
					if (e.Stop)
						return ErrorNo.Run;
				}
				// false leaves the caller's stream open.
				pdf.Save(stream, false);
			}
			catch (Exception ex) when (ex is IOException || ex is NotSupportedException)
			{
				// I/O and unsupported-stream errors are reported with the same code as a bad
				// stream.
				return ErrorNo.NotFoundFile;
			}
			finally
			{
				ViewPage = viewPage;
				pdfFonts = null;
			}
			return ErrorNo.Ok;
		}

		// 1 ページ分：塗りつぶし、罫線、文字、図形、ヘッダー・フッターの順に描きます
		private void PdfPageOut(XGraphics g, PageLayout layout, int pageNo, int total)
		{
			pdfScale = layout.scale / 100.0;
			// With the frame hidden, only cell text and headers and footers are drawn.
			bool frame = ShowReportFrame != (int)ReportFrame.Hide;
			if (frame)
			{
				foreach (CellBox box in layout.cells)
					PdfFill(g, box);
				foreach (BorderLine line in layout.borders)
					PdfBorder(g, line);
			}
			foreach (CellBox box in layout.cells)
				PdfCellText(g, box);
			if (frame && layout.shapes.Count != 0)
			{
				// 図形はページの境をまたぐので、余白の内側で切り取ります
				g.Save();
				g.IntersectClip(new XRect(layout.printArea.X, layout.printArea.Y, layout.printArea.Width, layout.printArea.Height));
				foreach (ShapeBox shape in layout.shapes)
					PdfShape(g, shape);
				g.Restore();
			}
			foreach (HeaderFooterBox hf in layout.headerFooters)
			{
				// Headers and footers use black text, no underline, top alignment and no wrapping
				// or rotation.
				var run = PdfRun(HeaderFooterText(hf.text, pageNo, total, pdfData.sheetName), hf.fontName, hf.fontPoint, hf.fontStyle, 0, XColors.Black);
				PdfText(g, new List<PdfTextRun> { run }, hf.rect, hf.align, 0, false, false, 0, false);
			}
		}

		private XColor PdfColor(int color)
		{
			// For xlsx the int holds R in the low byte, then G and B; for xls it is a palette
			// index.
			if (Document.ExcelFileType == ExcelFileType.xlsx)
				return XColor.FromArgb(color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
			Color c = Document.GetPalette(color);
			return XColor.FromArgb(c.R, c.G, c.B);
		}

		private void PdfFill(XGraphics g, CellBox box)
		{
			CellData c = box.cell;
			// Pattern 0 (none) and values outside 1-18 draw no fill.
			if (c.fillPattern < 1 || c.fillPattern > 18)
				return;
			// Excel と同じく、塗りつぶし（1）は前景色、網目は背景色の上に前景色です
			XColor color = PdfColor(c.fillForeColor);
			if (c.fillPattern > 1)
			{
				XColor fore = color;
				color = PdfColor(c.fillBackColor);
				// The pattern is approximated by mixing colors; pattern 2 has k = 8/16, so a red
				// channel of 255 over 0 gives 127.
				double k = pdfCoverage[c.fillPattern - 2] / 16.0;
				color = XColor.FromArgb((int)(fore.R * k + color.R * (1 - k)), (int)(fore.G * k + color.G * (1 - k)), (int)(fore.B * k + color.B * (1 - k)));
			}
			g.DrawRectangle(new XSolidBrush(color), box.rect.X, box.rect.Y, box.rect.Width, box.rect.Height);
		}

		private void PdfBorder(XGraphics g, BorderLine b)
		{
			if (b.border == null || b.border.style < 1 || b.border.style > 13)
				return;
			double[] t = pdfBorders[b.border.style - 1];
			// Converts 1/576 inch to pixels at the page scale; style 2 at 96 dpi and scale 1 gives
			// a pen of 16 × 96 / 576 ≈ 2.67 pixels.
			double k = dpiX / 576.0 * pdfScale;
			var pen = new XPen(PdfColor(b.border.color), t[1] * k);
			if (t.Length > 2)
			{
				var dash = new double[t.Length - 2];
				for (int i = 0; i < dash.Length; i++)
					dash[i] = t[i + 2] / t[1];
				pen.DashPattern = dash;
			}
			if (t[0] == 0)
			{
				g.DrawLine(pen, b.x1, b.y1, b.x2, b.y2);
				return;
			}
			// 二重線：中心線の両側に 7/576 インチずつずらし、両端を同じだけ延ばします
			double dx = b.x2 - b.x1, dy = b.y2 - b.y1, len = Math.Sqrt(dx * dx + dy * dy);
			// A zero-length double line has no direction for the offset and is skipped.
			if (len == 0)
				return;
			dx *= 7 * k / len;
			dy *= 7 * k / len;
			// The direction vector (dx, dy) is scaled to 7k; (-dy, dx) shifts the line to one side
			// and ±(dx, dy) extends its ends. The next call mirrors this to the other side.
			g.DrawLine(pen, b.x1 - dy - dx, b.y1 + dx - dy, b.x2 - dy + dx, b.y2 + dx + dy);
			g.DrawLine(pen, b.x1 + dy - dx, b.y1 - dx - dy, b.x2 + dy + dx, b.y2 - dx + dy);
		}

		// ---- 文字 ----

		private class PdfTextRun
		{
			/// <summary>
			/// One stretch of text with a single font request and brush, built by PdfRun.
			/// </summary>
			public string text;
			public string fontName;
			public double size;
			public XFontStyle style;
			public bool doubleLine;
			public XBrush brush;
		}

		/// <summary>
		/// Part of a laid-out line drawn with one resolved font, since a run can switch to fallback
		/// fonts character by character.
		/// </summary>
		private class PdfTextPiece
		{
			public PdfTextRun run;
			public XFont font;
			public string text;
			public double width;
		}

		/// <summary>
		/// width is the sum of piece widths; ascent and height are the largest among the line's
		/// fonts.
		/// </summary>
		private class PdfTextLine
		{
			public List<PdfTextPiece> pieces = new List<PdfTextPiece>();
			public double width;
			public double ascent;
			public double height;
		}

		private PdfTextRun PdfRun(string text, string fontName, double point, int style, int uline, XColor color)
		{
			return new PdfTextRun
			{
				text = text ?? "",
				fontName = string.IsNullOrEmpty(fontName) ? pdfData.defFontName : fontName,
				size = (point > 0 ? point : pdfData.defFontPoint) * dpiY / 72.0 * pdfScale,
				style = (XFontStyle)(style & 3) | ((style & (int)Define.FontStyle.StrikeOut) != 0 ? XFontStyle.Strikeout : 0) | (uline != 0 ? XFontStyle.Underline : 0),
				doubleLine = uline == (int)Define.UnderLine.DoubleUnderLine,
				brush = new XSolidBrush(color),
			};
		}

		// 文字 t[i] のあるフォント（セルのフォントか代わりのフォント）
		private XFont PdfFont(PdfTextRun run, string t, int i, double factor)
		{
			// Positions at the end of the text look up a space, so an empty run still gets its
			// base font; a surrogate pair is resolved to its code point.
			int ch = i >= t.Length ? ' ' : char.IsSurrogatePair(t, i) ? char.ConvertToUtf32(t, i) : t[i];
			string name = PdfFontResolver.Instance.Family(run.fontName, ch);
			// The size in the key includes the shrink factor, so scaled fonts are cached
			// separately from full-size ones.
			string key = name + "|" + run.size * factor + "|" + (int)run.style;
			XFont font;
			if (!pdfFonts.TryGetValue(key, out font))
				pdfFonts[key] = font = new XFont(name, run.size * factor, run.style);
			return font;
		}

		private void PdfCellText(XGraphics g, CellBox box)
		{
			CellData c = box.cell;
			if (c.text == null || c.text.Length == 0)
				return;
			var runs = new List<PdfTextRun>();
			foreach (TextInfo ti in c.text)
			{
				// タグ：TAG_ALPB は次の 1 文字の色に変え、TAG_SBCS と TAG_LINE は次の 1 文字とともに、ほかの C1 制御文字は除きます
				Color color = ti.textColor.IsEmpty ? Document.GetPalette((short)ti.fontColor) : ti.textColor;
				string t = ti.text ?? "";
				var sb = new StringBuilder();
				// The loop runs one step past the end so that ch = -1 flushes the last run.
				for (int i = 0; i <= t.Length; i++)
				{
					int ch = i < t.Length ? t[i] : -1;
					if (ch < 0 || ch == (int)UVSCode.TAG_ALPB)
					{
						runs.Add(PdfRun(sb.ToString(), ti.fontName, ti.fontPoint, ti.fontStyle != 0 ? ti.fontStyle : pdfData.defFontStyle,
							ti.fontULine != 0 ? ti.fontULine : pdfData.defFontULine, XColor.FromArgb(color.R, color.G, color.B)));
						sb.Clear();
						// The character after TAG_ALPB is a palette index that colors the text
						// after it.
						if (ch >= 0 && ++i < t.Length)
							color = Document.GetPalette((short)t[i]);
					}
					else if (ch == (int)UVSCode.TAG_SBCS || ch == (int)UVSCode.TAG_LINE)
						i++;
					else if (ch < 0x80 || ch > 0x9F)
						sb.Append((char)ch);
				}
			}
			// 横位置：0 左 1 中央 2 右（標準は数値を右、文字を左）、縦位置：0 上 1 中央 2 下
			int h = c.hAlign == 0 ? (c.text[0].type == 1 ? 2 : 0) : new[] { 0, 0, 1, 2, 0, 0, 1, 1 }[Math.Min(c.hAlign, 7)];
			// vAlign is clamped to 0-4, and values 3 and 4 are drawn as top and middle.
			int v = new[] { 0, 1, 2, 0, 1 }[Math.Min(Math.Max(c.vAlign, 0), 4)];
			// 左右に 2 ピクセル（96 dpi）の余白を空けます
			Rectangle r = box.textRect.IsEmpty ? box.rect : box.textRect;
			r.Inflate(-2 * dpiX / 96, 0);
			// Indent level × 7.5 pt in pixels, applied on the left for left alignment and on the
			// right for right alignment.
			int indent = (int)(c.indent * 7.5 * dpiX / 72 * pdfScale);
			if (h == 0)
				r = new Rectangle(r.X + indent, r.Y, r.Width - indent, r.Height);
			else if (h == 2)
				r.Width -= indent;
			// Rotations 0-90 are counterclockwise; 91-180 become clockwise, so 135 gives -45; 255
			// and any other value give 0.
			int angle = c.rotation <= 90 ? c.rotation : c.rotation <= 180 ? 90 - c.rotation : 0;
			// Text wraps for wrapped cells, hAlign 5 or 7, and vAlign 3 or above; rotation 255
			// stacks characters vertically.
			PdfText(g, runs, r, h, v, c.wrap || c.hAlign == 5 || c.hAlign == 7 || c.vAlign >= 3, c.shrinkToFit, angle, c.rotation == 255);
		}

		// 文字の区切りを行に分けて r の中に描きます。angle は左回りの角度、vertical は 1 文字ずつ縦に並べます
		private void PdfText(XGraphics g, List<PdfTextRun> runs, Rectangle r, int hAlign, int vAlign, bool wrap, bool shrink, int angle, bool vertical)
		{
			// Past 45 degrees, lines run along the box's height, so the width and height used for
			// layout are swapped.
			bool turn = Math.Abs(angle) > 45;
			double w = turn ? r.Height : r.Width, height = turn ? r.Width : r.Height;
			List<PdfTextLine> lines = PdfLines(g, runs, wrap && !vertical ? w : double.MaxValue, vertical, 1);
			double max = 0, total = 0;
			foreach (PdfTextLine line in lines)
				max = Math.Max(max, line.width);
			if (shrink && !wrap && max > w && w > 0)
				lines = PdfLines(g, runs, double.MaxValue, vertical, w / max);
			foreach (PdfTextLine line in lines)
				total += line.height;
			g.Save();
			if (angle == 0)
				g.IntersectClip(new XRect(r.X, r.Y, r.Width, r.Height));
			else
				g.RotateAtTransform(-angle, new XPoint(r.X + r.Width / 2.0, r.Y + r.Height / 2.0));
			// left centers the swapped layout width in the box. vAlign 0, 1 and 2 give top,
			// centered and bottom through (height - total) × vAlign / 2.
			double left = r.X + (r.Width - w) / 2, y = r.Y + (r.Height - height) / 2 + (height - total) * vAlign / 2;
			foreach (PdfTextLine line in lines)
			{
				// Vertical text centers each single-character line.
				double x = left + (w - line.width) * (vertical ? 1 : hAlign) / 2;
				foreach (PdfTextPiece p in line.pieces)
				{
					g.DrawString(p.text, p.font, p.run.brush, x, y + line.ascent, XStringFormats.BaseLineLeft);
					if (p.run.doubleLine)
					{
						XFontMetrics m = p.font.Metrics;
						double k = p.font.Size / m.UnitsPerEm;
						// The font's own underline is the first bar; a second bar of the same
						// thickness is drawn lower down.
						g.DrawRectangle(p.run.brush, x, y + line.ascent + (3 * m.UnderlineThickness - m.UnderlinePosition) * k, p.width, m.UnderlineThickness * k);
					}
					x += p.width;
				}
				y += line.height;
			}
			g.Restore();
		}

		// 文字を行に分けます（改行、折り返し、縦書き）。factor は縮小して全体を表示するときの倍率です
		private List<PdfTextLine> PdfLines(XGraphics g, List<PdfTextRun> runs, double maxWidth, bool vertical, double factor)
		{
			var lines = new List<PdfTextLine>();
			PdfTextLine line = null;
			foreach (PdfTextRun run in runs)
			{
				string t = run.text;
				for (int i = 0; i <= t.Length; )
				{
					// A line starts at the first character, at each '\n', and in vertical mode
					// before every character after the first.
					if (line == null || i < t.Length && (t[i] == '\n' || vertical && line.pieces.Count > 0))
					{
						lines.Add(line = new PdfTextLine());
						if (i < t.Length && t[i] == '\n')
							i++;
					}
					// 同じフォントの文字を 1 つの区切りにします
					XFont font = PdfFont(run, t, i, factor);
					double ascent = font.Size * font.Metrics.Ascent / font.Metrics.UnitsPerEm, height = font.GetHeight();
					line.ascent = Math.Max(line.ascent, ascent);
					line.height = Math.Max(line.height, height);
					if (i >= t.Length)
						break;
					int j = i + 1;
					// Control characters are skipped without width.
					if (t[i] < ' ')
					{
						i = j;
						continue;
					}
					// 英数字の語はまとめ、空白と全角文字は 1 文字ずつ折り返します
					Func<char, bool> word = ch => ch > ' ' && (ch < 0x2E80 || ch >= 0xD800);
					if (!vertical && word(t[i]))
						while (j < t.Length && word(t[j]) && (char.IsLowSurrogate(t[j]) || PdfFont(run, t, j, factor) == font))
							j++;
					string token = t.Substring(i, j - i);
					double tw = g.MeasureString(token, font).Width;
					// Wrapping needs a non-empty line, so a token wider than maxWidth still goes
					// on a line of its own.
					if (line.pieces.Count > 0 && line.width + tw > maxWidth)
					{
						lines.Add(line = new PdfTextLine { ascent = ascent, height = height });
						// A space at a wrap point is dropped instead of starting the new line.
						if (token == " ")
						{
							i = j;
							continue;
						}
					}
					PdfTextPiece last = line.pieces.Count > 0 ? line.pieces[line.pieces.Count - 1] : null;
					// Consecutive tokens from the same run and font are merged so each is drawn
					// with one call.
					if (last != null && last.run == run && last.font == font)
					{
						last.text += token;
						last.width += tw;
					}
					else
						line.pieces.Add(new PdfTextPiece { run = run, font = font, text = token, width = tw });
					line.width += tw;
					i = j;
				}
			}
			return lines;
		}

		// ---- 図形 ----

		private void PdfShape(XGraphics g, ShapeBox box)
		{
			ShapeInfo si = box.shape.shapeInfo;
			bool xls = Document.ExcelFileType == ExcelFileType.xls;
			// The shape type name comes from the enum for the file format; values with no enum
			// name print as digits or '-', and those shapes are skipped.
			string kind = xls ? ((xlsShapeType)si.shapeType).ToString() : ((xlsxShapeType)si.shapeType).ToString();
			if (char.IsDigit(kind[0]) || kind[0] == '-')
				return;
			ShapeLine sl = si.shapeLine;
			XPen pen = null;
			// A pen is made only when the dash bits are non-zero and the color has alpha, so
			// Color.Empty gives none.
			if ((sl.style & 0xF) != 0 && sl.foreColor.A != 0)
			{
				// EMU width / 12700 gives points, then pixels at the page scale; widths under 3175
				// EMU are raised to 3175.
				pen = new XPen(XColor.FromArgb(sl.foreColor.R, sl.foreColor.G, sl.foreColor.B), Math.Max(sl.width, 3175) / 12700.0 * dpiX / 72 * pdfScale);
				int dash = (int)(sl.style & 0xF);
				if (dash < pdfDashes.Length && pdfDashes[dash] != null)
					pen.DashPattern = pdfDashes[dash];
			}
			Color fc = si.shapeFill.foreColor;
			// Lines and curves are never filled.
			XBrush brush = fc.A != 0 && kind != "Line" && kind != "ValueCurve" ? new XSolidBrush(XColor.FromArgb(fc.R, fc.G, fc.B)) : null;
			if (pen == null && brush == null)
				return;
			// The angle is normalized to 0-359, so -90 becomes 270.
			int angle = ((short)si.angle % 360 + 360) % 360;
			Rectangle r = box.rect;
			g.Save();
			g.RotateAtTransform(angle, new XPoint(r.X + r.Width / 2.0, r.Y + r.Height / 2.0));
			if (kind == "Line")
			{
				double x1 = r.X, y1 = r.Y, x2 = r.Right, y2 = r.Bottom;
				if (si.flipH)
				{
					x1 = r.Right;
					x2 = r.X;
				}
				if (si.flipV)
				{
					y1 = r.Bottom;
					y2 = r.Y;
				}
				if (pen != null)
				{
					g.DrawLine(pen, x1, y1, x2, y2);
					// The start arrow points from (x2, y2) toward (x1, y1) and the end arrow the
					// other way.
					PdfArrow(g, pen, sl.arrowStyleS, sl.arrowSizeS, sl.width, x2, y2, x1, y1);
					PdfArrow(g, pen, sl.arrowStyleE, sl.arrowSizeE, sl.width, x1, y1, x2, y2);
				}
				g.Restore();
				return;
			}
			double x = Math.Min(r.X, r.Right), y = Math.Min(r.Y, r.Bottom), w = Math.Abs(r.Width), h = Math.Abs(r.Height);
			// Near 90 or 270 degrees, the box is swapped around its center so that after rotation
			// it covers the anchored area.
			if (angle >= 45 && angle <= 134 || angle >= 225 && angle <= 314)
			{
				x += (w - h) / 2;
				y += (h - w) / 2;
				double t = w;
				w = h;
				h = t;
			}
			// a is a fraction of the width (adjust / 21600), and m is half the shorter side scaled
			// by adjust / 10800. With w 100 and adjust 5400, a is 25; with a shorter side of 60, m
			// is 15.
			double a = w * si.yellowPoint1 / 21600, m = Math.Min(w, h) / 2 * si.yellowPoint1 / 10800;
			double[] p = null;
			switch (kind)
			{
				case "Ellipse":
					g.DrawEllipse(pen, brush, x, y, w, h);
					break;
				case "FlowChartMagneticTape":
				case "FoldedCorner":
					// The corner ellipse is 2m across, which gives a corner radius of m.
					g.DrawRoundedRectangle(pen, brush, x, y, w, h, 2 * m, 2 * m);
					break;
				case "Parallelogram":
					p = new[] { 0, h, a, 0, w, 0, w - a, h };
					break;
				case "Trapezoid":
					// xls trapezoids narrow at the bottom and xlsx ones at the top.
					p = xls ? new[] { 0, 0, w, 0, w - a, h, a, h } : new[] { a, 0, w - a, 0, w, h, 0, h };
					break;
				case "Diamond":
					p = new[] { w / 2, 0, w, h / 2, w / 2, h, 0, h / 2 };
					break;
				case "Octagon":
					p = new[] { 0, m, m, 0, w - m, 0, w, m, w, h - m, w - m, h, m, h, 0, h - m };
					break;
				case "IsoscelesTriangle":
					p = new[] { 0, h, a, 0, w, h };
					break;
				case "RightTriangle":
					p = new[] { 0, 0, w, h, 0, h };
					break;
				case "Hexagon":
					p = new[] { 0, h / 2, a, 0, w - a, 0, w, h / 2, w - a, h, a, h };
					break;
				case "Cross":
					p = new[] { 0, m, m, m, m, 0, w - m, 0, w - m, m, w, m, w, h - m, w - m, h - m, w - m, h, m, h, m, h - m, 0, h - m };
					break;
				case "FivePointedStar":
				case "PentagonArrow":
					// The star and the pentagon arrow share this five-point outline.
					p = new[] { w / 2, 0, w, h * 69 / 182, w - w * 9 / 46, h, w * 9 / 46, h, 0, h * 69 / 182 };
					break;
				case "LeftBracket":
				case "RightBracket":
				case "LeftRightBrackets":
				case "LeftRightBraces":
					// かっこは直線の折れ線で近似します
					double b = kind.StartsWith("LeftRight") ? w / 8 : w;
					if (pen != null && kind != "RightBracket")
						g.DrawLines(pen, new[] { new XPoint(x + b, y), new XPoint(x, y), new XPoint(x, y + h), new XPoint(x + b, y + h) });
					if (pen != null && kind != "LeftBracket")
						g.DrawLines(pen, new[] { new XPoint(x + w - b, y), new XPoint(x + w, y), new XPoint(x + w, y + h), new XPoint(x + w - b, y + h) });
					break;
				default:
					g.DrawRectangle(pen, brush, x, y, w, h);
					break;
			}
			if (p != null)
			{
				var pts = new XPoint[p.Length / 2];
				for (int i = 0; i < pts.Length; i++)
					pts[i] = new XPoint(x + p[2 * i], y + p[2 * i + 1]);
				// Polygons fill with the winding rule; a null pen or brush skips that part.
				g.DrawPolygon(pen, brush, pts, XFillMode.Winding);
			}
			g.Restore();
		}

		// 線の端 (x2, y2) に矢印を描きます。大きさはプレビューと同じ 1/300 インチの値です
		private void PdfArrow(XGraphics g, XPen pen, byte style, byte size, int width, double x1, double y1, double x2, double y2)
		{
			// A zero-length line has no direction, so no arrowhead is drawn.
			double len = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
			if (style == 0 || len == 0)
				return;
			Func<int, double> arrowSize = code =>
			{
				// u is 1/300 inch in pixels at the page scale, and k is the line width in the same
				// units, so larger lines get larger heads.
				double k = width / 12700.0 * dpiX / 300 * pdfScale, u = dpiX / 300.0 * pdfScale;
				switch ((ArrowType)code)
				{
					case ArrowType.Arrow1:
					case ArrowType.Arrow8:
						return Math.Max(31 * u, 23.88 * u + 10.41 * k);
					case ArrowType.Arrow2:
					case ArrowType.Arrow16:
						return Math.Max(46 * u, 32.55 * u + 18.74 * k);
					default:
						return Math.Max(19 * u, 15.6 * u + 6.24 * k);
				}
			};
			// The length is looked up from bits 6-7 and the width from bits 4-5, each with a lower
			// bound; the width is halved for each side.
			double l = arrowSize(size & 0xC0), wd = arrowSize(size & 0x30) / 2;
			// (ux, uy) is the unit direction, and (bx, by) is the base point l back from the tip.
			double ux = (x2 - x1) / len, uy = (y2 - y1) / len, bx = x2 - ux * l, by = y2 - uy * l;
			var left = new XPoint(bx - uy * wd, by + ux * wd);
			var right = new XPoint(bx + uy * wd, by - ux * wd);
			var tip = new XPoint(x2, y2);
			// A solid copy keeps open arrowheads from taking the line's dash pattern.
			var solid = new XPen(pen.Color, pen.Width);
			var brush = new XSolidBrush(pen.Color);
			switch ((ArrowType)(style & 0xF))
			{
				case ArrowType.Triangle:
					g.DrawPolygon(brush, new[] { tip, left, right }, XFillMode.Winding);
					break;
				case ArrowType.Arrow:
					g.DrawLines(solid, new[] { left, tip, right });
					break;
				case ArrowType.Notch:
					g.DrawPolygon(brush, new[] { tip, left, new XPoint(bx + ux * l / 3, by + uy * l / 3), right }, XFillMode.Winding);
					break;
				case ArrowType.Diamond:
				case ArrowType.Oval:
					// 先端を中心に、ひし形は 4 点、楕円は 24 点の多角形で描きます
					int n = (style & 0xF) == (int)ArrowType.Diamond ? 4 : 24;
					var pts = new XPoint[n];
					for (int i = 0; i < n; i++)
					{
						// The shape is centered on the tip, with half-length l/2 along the line
						// and half-width wd across it.
						double c = Math.Cos(2 * Math.PI * i / n) * l / 2, s = Math.Sin(2 * Math.PI * i / n) * wd;
						pts[i] = new XPoint(x2 + ux * c - uy * s, y2 + uy * c + ux * s);
					}
					g.DrawPolygon(brush, pts, XFillMode.Winding);
					break;
			}
		}
	}
}
