/*
 * Lays out one sheet of report data for printing. MakeItem measures the default font's digit
 * width, converts paper size, margins, column widths and row heights into pixels at the layout
 * resolution, picks a scale, and splits the print range into page rectangles, caching this per
 * ViewData. GetPageLayout takes the page chosen by ViewPage and maps that cached grid onto the
 * paper as cells, merged border runs, shapes and header/footer blocks, caching each page until
 * ReCalc is set or the resolution changes. Both entry points run under one lock because the sheet
 * cache, font cache and measuring Graphics are shared state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 帳票の割付を行います。シートを印刷ページに分け、ページの内容の位置を割付の解像度のピクセルで返します。
	/// プレビュー・印刷（WpfView）と PDF 出力はこの位置から描きます。
	/// </summary>
	public partial class View
	{
		/// <summary>
		/// Layout resolution; every pixel value in Sheet and PageLayout is measured at this dpi.
		/// </summary>
		private int dpiX = 600;
		private int dpiY = 600;
		private bool reCalc;
		/// <summary>
		/// Guards the sheet cache, the page caches and the reCalc flag across MakeItem and
		/// GetPageLayout.
		/// </summary>
		private readonly object sync = new object();
		/// <summary>
		/// Keyed by the ViewData instance itself, so a new ViewData object for the same sheet is
		/// laid out again.
		/// </summary>
		private readonly Dictionary<ViewData, Sheet> sheets = new Dictionary<ViewData, Sheet>();
		/// <summary>
		/// Fonts are reused across calls under a name/point/style/dpi key and are never disposed
		/// here.
		/// </summary>
		private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();
		/// <summary>
		/// Created lazily only when no ViewGraphics is supplied; it then serves all later
		/// measuring.
		/// </summary>
		private Graphics ownGraphics;

		/// <summary>割り付けるドキュメント</summary>
		public Document Document { get; set; }
		/// <summary>true で割付のキャッシュを捨てます</summary>
		public bool ReCalc
		{
			get { return reCalc; }
			// Setting true makes the next GetPageLayout drop every cached page layout while
			// keeping the grid and page splits.
			set { lock (sync) reCalc = value; }
		}
		/// <summary>帳票の枠（罫線・塗りつぶし・図形）を表示する：1 表示、0 非表示</summary>
		public int ShowReportFrame { get; set; } = (int)ReportFrame.Show;
		/// <summary>true で印刷可能範囲を超えた内容も表示します</summary>
		public bool OverFit { get; set; }
		/// <summary>割り付けるシート内のページ番号（1 から）</summary>
		public int ViewPage { get; set; } = 1;
		/// <summary>スクロールのずれ</summary>
		public Point Offset { get; set; }
		/// <summary>デバイスの印刷できない余白（左、上、右、下）</summary>
		public Rectangle InvalidArea { get; set; }
		/// <summary>文字を測る GDI+ の描画先</summary>
		public ViewGraphics ViewGraphics { get; set; }
		/// <summary>標準フォントの数字 1 文字の幅（割付の解像度のピクセル）</summary>
		public int CharWidth { get; private set; }

		// シートの割付の結果（位置は拡大縮小前の割付のピクセル）
		private class Sheet
		{
			/// <summary>
			/// scale is a percentage; paperW/paperH and the margins mL, mT, mR, mB are unscaled
			/// pixels at this sheet's dpi.
			/// </summary>
			public int sheetNo, dpiX, dpiY, scale, paperW, paperH, mL, mT, mR, mB;
			/// <summary>
			/// Cumulative edges: colPos[c] is the left edge of column c and colPos[0] is 0, so the
			/// width of column c is colPos[c + 1] - colPos[c]; rowPos works the same way for rows.
			/// </summary>
			public int[] colPos, rowPos;
			/// <summary>
			/// Every cell inside a merged range maps to that range, not just its top-left cell.
			/// </summary>
			public Dictionary<long, CellRange> mergeAt = new Dictionary<long, CellRange>();
			/// <summary>
			/// Cells holding at least one non-empty text run; used to block text overflow and to
			/// decide which cells are measured.
			/// </summary>
			public HashSet<long> textAt = new HashSet<long>();
			/// <summary>
			/// Page layouts cached by 1-based page number.
			/// </summary>
			public Dictionary<int, PageLayout> pages = new Dictionary<int, PageLayout>();
		}

		/// <summary>割付の解像度を設定します。</summary>
		public void SetDpi(int dpiX, int dpiY)
		{
			// GetPageLayout compares these with the dpi stored in each Sheet and rebuilds the
			// sheet when they differ.
			this.dpiX = dpiX;
			this.dpiY = dpiY;
		}

		/// <summary>
		/// シートをページに割り付け、ページごとに PageData を追加して、追加したページ数を返します。
		/// </summary>
		public int MakeItem(ViewData viewData, int sheetNo, ref List<PageData> pageArray)
		{
			// Appends one PageData per page to pageArray, creating the list when it is null, and
			// replaces this ViewData's cached Sheet.
			lock (sync)
			{
				Sheet s = new Sheet { sheetNo = sheetNo, dpiX = dpiX, dpiY = dpiY };
				Graphics g = GetGraphics();
				// CharWidth is at the layout resolution; the 96 dpi digit width feeds the
				// column-width rule below, with 7 used if measuring returns nothing.
				CharWidth = DigitWidth(g, viewData, dpiY);
				int digit = DigitWidth(g, viewData, 96);
				if (digit <= 0)
					digit = 7;

				// 用紙（向き 0 は横）と余白
				int pw = viewData.paperInfo != null ? viewData.paperInfo.Width : viewData.paperWidthOrg;
				int ph = viewData.paperInfo != null ? viewData.paperInfo.Height : viewData.paperHeightOrg;
				// Orientation 0 means landscape, so the portrait paper size is swapped.
				if (viewData.orientation == 0)
				{
					int t = pw; pw = ph; ph = t;
				}
				// Paper size is in 0.1 mm and 254 of those make an inch; for example A4 width 2100
				// at 600 dpi gives 2100 * 600 / 254 = 4960.6, rounded to 4961.
				viewData.paperWidth = s.paperW = (int)Math.Round(pw * dpiX / 254d);
				viewData.paperHeight = s.paperH = (int)Math.Round(ph * dpiY / 254d);
				// Margins are in inches, so 0.7 at 600 dpi becomes 420 pixels.
				s.mL = (int)Math.Round(viewData.marginLeft * dpiX);
				s.mR = (int)Math.Round(viewData.marginRight * dpiX);
				s.mT = (int)Math.Round(viewData.marginTop * dpiY);
				s.mB = (int)Math.Round(viewData.marginBottom * dpiY);

				// 印刷する範囲：印刷範囲、なければ使われた範囲
				int r1 = int.MaxValue, c1 = int.MaxValue, r2 = -1, c2 = -1;
				foreach (CellData c in viewData.cells)
				{
					Grow(ref r1, ref c1, ref r2, ref c2, c.row, c.column, c.row, c.column);
					// Cells are recorded in textAt only when at least one text run is non-empty.
					if (c.text != null && Array.Exists(c.text, t => !string.IsNullOrEmpty(t.text)))
						s.textAt.Add(Key(c.row, c.column));
				}
				foreach (CellRange m in viewData.mergedRanges)
				{
					Grow(ref r1, ref c1, ref r2, ref c2, m.firstRow, m.firstColumn, m.lastRow, m.lastColumn);
					// Fills mergeAt for every cell of the range, which lets PutEdge and Free test
					// any cell in constant time.
					for (int r = m.firstRow; r <= m.lastRow; r++)
						for (int c = m.firstColumn; c <= m.lastColumn; c++)
							s.mergeAt[Key(r, c)] = m;
				}
				foreach (ShapeData sh in viewData.shapes)
					Grow(ref r1, ref c1, ref r2, ref c2, sh.row1, sh.column1, sh.row2, sh.column2);
				// The used range is remembered so the position arrays also cover content outside a
				// print area.
				int maxRow = r2, maxCol = c2;
				CellRange pa = viewData.printArea;
				// A print area replaces the used range; with neither a print area nor any content,
				// the range is the single cell at row 0, column 0.
				if (pa != null)
				{
					r1 = pa.firstRow; c1 = pa.firstColumn; r2 = pa.lastRow; c2 = pa.lastColumn;
				}
				else if (r2 < 0)
					r1 = c1 = r2 = c2 = 0;
				// Two spare entries keep indexes such as pos[last + 1] valid for the range edges.
				maxRow = Math.Max(maxRow, r2) + 2;
				maxCol = Math.Max(maxCol, c2) + 2;

				// 列幅（Excel の規則、96 dpi から割付の解像度へ）と行の高さ
				s.colPos = new int[maxCol + 1];
				for (int c = 0; c < maxCol; c++)
				{
					double w;
					if (!viewData.columnWidths.TryGetValue(c, out w))
						w = viewData.defaultColumnWidth;
					// Excel's rule in 96 dpi pixels: truncate((256 * w + truncate(128 / digit)) /
					// 256 * digit). For w = 8.43 and digit = 7 this is truncate(2176.08 / 256 * 7)
					// = 59, and 59 * 600 / 96 rounds to 369. Hidden columns get zero width.
					int px = viewData.hiddenColumns.Contains(c) ? 0 : (int)Math.Truncate((256 * w + Math.Truncate(128d / digit)) / 256 * digit);
					// Each position is rounded separately and added to the previous one, so
					// rounding does not drift relative to the sum of column widths.
					s.colPos[c + 1] = s.colPos[c] + (int)Math.Round(px * dpiX / 96d);
				}
				s.rowPos = new int[maxRow + 1];
				for (int r = 0; r < maxRow; r++)
				{
					double h;
					if (!viewData.rowHeights.TryGetValue(r, out h))
						h = viewData.defaultRowHeight;
					// Heights are in points: 15 pt at 600 dpi gives 15 * 600 / 72 = 125 pixels;
					// hidden rows add nothing.
					s.rowPos[r + 1] = s.rowPos[r] + (viewData.hiddenRows.Contains(r) ? 0 : (int)Math.Round(h * dpiY / 72d));
				}

				// 拡大縮小率：指定の率、または指定のページ数に収まる率
				int areaW = s.paperW - s.mL - s.mR, areaH = s.paperH - s.mT - s.mB;
				// A scale of zero or less falls back to 100 percent.
				int scale = viewData.scale > 0 ? viewData.scale : 100;
				if (viewData.fitToPage)
				{
					// Fit-to-page never enlarges: it starts at 100 and takes the smaller of the
					// width and height ratios, and a fit count of 0 leaves that direction
					// unconstrained.
					scale = 100;
					int w = s.colPos[c2 + 1] - s.colPos[c1], h = s.rowPos[r2 + 1] - s.rowPos[r1];
					if (viewData.fitWidth > 0 && w > 0)
						scale = Math.Min(scale, (int)(100L * areaW * viewData.fitWidth / w));
					if (viewData.fitHeight > 0 && h > 0)
						scale = Math.Min(scale, (int)(100L * areaH * viewData.fitHeight / h));
					// The result is never below 10 percent.
					scale = Math.Max(scale, 10);
				}
				s.scale = scale;

				// ページに分けます（下へ、次に右へ）
				List<int> rows = Split(s.rowPos, r1, r2, areaH * 100d / scale, viewData.fitToPage ? null : viewData.rowBreaks);
				// The available length is divided by the scale because the positions are unscaled;
				// manual breaks are ignored under fit-to-page, so only size decides the split.
				List<int> cols = Split(s.colPos, c1, c2, areaW * 100d / scale, viewData.fitToPage ? null : viewData.columnBreaks);
				viewData.pageRects.Clear();
				if (pageArray == null)
					pageArray = new List<PageData>();
				// Columns are the outer loop, so pages run down first and then across; the page
				// number is the running count starting at 1.
				for (int i = 0; i < cols.Count; i++)
					for (int j = 0; j < rows.Count; j++)
					{
						// Each page ends one before the next page's start; the last page ends at
						// the range end.
						viewData.pageRects.Add(new PageRect
						{
							firstRow = rows[j],
							lastRow = j + 1 < rows.Count ? rows[j + 1] - 1 : r2,
							firstColumn = cols[i],
							lastColumn = i + 1 < cols.Count ? cols[i + 1] - 1 : c2,
						});
						// The list receives one entry per page, numbered with the same 1-based
						// count as pageRects.
						pageArray.Add(new PageData { sheetNo = sheetNo, pageNo = viewData.pageRects.Count });
					}
				viewData.pageRectCount = viewData.pageRects.Count;
				// The caller's list gains the same number of pages as is returned.
				sheets[viewData] = s;
				return viewData.pageRectCount;
			}
		}

		/// <summary>
		/// ViewPage のページの内容の位置を返します。
		/// </summary>
		public PageLayout GetPageLayout(ViewData viewData)
		{
			lock (sync)
			{
				// Only the per-page caches are cleared; the grid and page rectangles stay.
				if (reCalc)
				{
					foreach (Sheet sh in sheets.Values)
						sh.pages.Clear();
					reCalc = false;
				}
				Sheet s;
				// A missing sheet or a resolution change rebuilds the grid; a sheet missing from
				// the cache is rebuilt with sheet number 0 and a throwaway page list.
				if (!sheets.TryGetValue(viewData, out s) || s.dpiX != dpiX || s.dpiY != dpiY)
				{
					List<PageData> list = null;
					MakeItem(viewData, s != null ? s.sheetNo : 0, ref list);
					s = sheets[viewData];
				}
				int pageNo = ViewPage;
				PageLayout pl;
				// A cached page is returned as is, so later changes to Offset, InvalidArea or
				// OverFit are seen only after ReCalc.
				if (s.pages.TryGetValue(pageNo, out pl))
					return pl;
				pl = new PageLayout { paperWidth = s.paperW, paperHeight = s.paperH, scale = s.scale };
				// printArea is the paper minus the margins, in unscaled paper pixels.
				pl.printArea = new Rectangle(s.mL, s.mT, s.paperW - s.mL - s.mR, s.paperH - s.mT - s.mB);
				Rectangle inv = InvalidArea;
				// InvalidArea holds the left and top unprintable margins in Left/Top and the right
				// and bottom ones in Width/Height; when OverFit is true clipRect stays Empty,
				// meaning no clipping.
				if (!OverFit)
					pl.clipRect = Rectangle.FromLTRB(inv.Left, inv.Top, s.paperW - inv.Width, s.paperH - inv.Height);
				// The layout is cached before it is filled; the lock keeps any other caller from
				// seeing it half built.
				s.pages[pageNo] = pl;
				LayoutHeaderFooter(pl, viewData, s);
				// A page number outside the range returns a layout with only the paper data and
				// header/footer blocks.
				if (pageNo < 1 || pageNo > viewData.pageRects.Count)
					return pl;
				PageRect p = viewData.pageRects[pageNo - 1];
				double f = s.scale / 100d;
				int[] cp = s.colPos, rp = s.rowPos;
				int x0 = s.mL, y0 = s.mT;
				// Centering adds half of the space left over after the scaled page content.
				if (viewData.centerHorizontally)
					x0 += (pl.printArea.Width - (int)Math.Round((cp[p.lastColumn + 1] - cp[p.firstColumn]) * f)) / 2;
				if (viewData.centerVertically)
					y0 += (pl.printArea.Height - (int)Math.Round((rp[p.lastRow + 1] - rp[p.firstRow]) * f)) / 2;
				// X and Y map unscaled sheet pixels to paper pixels: subtract the page's first
				// column or row edge, scale, then add the origin.
				Func<int, int> X = ux => x0 + (int)Math.Round((ux - cp[p.firstColumn]) * f);
				Func<int, int> Y = uy => y0 + (int)Math.Round((uy - rp[p.firstRow]) * f);
				// Box edges are clamped to the page, so a merged cell spanning pages is cut at the
				// page edge.
				Func<int, int, int, int, Rectangle> box = (ca, ra, cb, rb) => Rectangle.FromLTRB(
					X(cp[Math.Max(ca, p.firstColumn)]), Y(rp[Math.Max(ra, p.firstRow)]),
					X(cp[Math.Min(cb, p.lastColumn) + 1]), Y(rp[Math.Min(rb, p.lastRow) + 1]));
				Graphics g = GetGraphics();

				// セルと斜線、罫線の辺（共有する辺は 1 本）
				var hEdges = new SortedDictionary<long, BorderData>();
				// Keys are (line, index) so that sorting groups each grid line and orders
				// positions along it for AddEdges.
				var vEdges = new SortedDictionary<long, BorderData>();
				foreach (CellData c in viewData.cells)
				{
					// Cells beyond the position arrays are skipped.
					if (c.row >= rp.Length - 1 || c.column >= cp.Length - 1)
						continue;
					// Borders are collected for every non-zero-size cell, even off the page,
					// before merged or off-page cells are skipped; AddEdges later keeps only this
					// page's edges.
					if (rp[c.row + 1] > rp[c.row] && cp[c.column + 1] > cp[c.column])
					{
						PutEdge(s, hEdges, c.row, c.column, c.top, true);
						PutEdge(s, hEdges, c.row + 1, c.column, c.bottom, true);
						PutEdge(s, vEdges, c.column, c.row, c.left, false);
						PutEdge(s, vEdges, c.column + 1, c.row, c.right, false);
					}
					CellRange m;
					int ra = c.row, ca = c.column, rb = c.row, cb = c.column;
					if (s.mergeAt.TryGetValue(Key(c.row, c.column), out m))
					{
						// Only the top-left cell of a merge produces a box, spanning the whole
						// range.
						if (m.firstRow != c.row || m.firstColumn != c.column)
							continue;
						rb = m.lastRow; cb = m.lastColumn;
					}
					// Cells whose range does not touch this page get no box.
					if (rb < p.firstRow || ra > p.lastRow || cb < p.firstColumn || ca > p.lastColumn)
						continue;
					// A range clamped to the page can have zero size, for example a hidden column;
					// such cells are dropped.
					Rectangle rect = box(ca, ra, cb, rb);
					if (rect.Width <= 0 || rect.Height <= 0)
						continue;
					CellBox cbx = new CellBox { cell = c, rect = rect, textRect = rect };
					// Only unmerged, unwrapped, unrotated cells with text get a widened textRect.
					if (m == null && !c.wrap && c.rotation == 0 && s.textAt.Contains(Key(c.row, c.column)))
						cbx.textRect = Overflow(g, viewData, s, p, c, box);
					pl.cells.Add(cbx);
					// Diagonal lines span the cell or merge box as clipped to this page.
					if (c.diagonalDown != null && c.diagonalDown.style != 0)
						pl.borders.Add(new BorderLine { x1 = rect.Left, y1 = rect.Top, x2 = rect.Right, y2 = rect.Bottom, border = c.diagonalDown });
					if (c.diagonalUp != null && c.diagonalUp.style != 0)
						pl.borders.Add(new BorderLine { x1 = rect.Left, y1 = rect.Bottom, x2 = rect.Right, y2 = rect.Top, border = c.diagonalUp });
				}
				// Horizontal edges run from the page's top row line to the line under its last
				// row; vertical edges do the same across columns.
				AddEdges(pl, hEdges, p.firstRow, p.lastRow + 1, p.firstColumn, p.lastColumn, (a, b, e) => new BorderLine { x1 = X(cp[b]), y1 = Y(rp[a]), x2 = X(cp[e + 1]), y2 = Y(rp[a]) });
				AddEdges(pl, vEdges, p.firstColumn, p.lastColumn + 1, p.firstRow, p.lastRow, (a, b, e) => new BorderLine { x1 = X(cp[a]), y1 = Y(rp[b]), x2 = X(cp[a]), y2 = Y(rp[e + 1]) });

				// 図形（位置はセルとそのセル内のずれ EMU）
				foreach (ShapeData sh in viewData.shapes)
				{
					// Shapes whose end cell lies beyond the position arrays are skipped.
					if (sh.column2 + 1 >= cp.Length || sh.row2 + 1 >= rp.Length)
						continue;
					// Offsets are EMU, 914400 per inch, added to the anchor cell's edge.
					int ux1 = cp[sh.column1] + (int)Math.Round(sh.dx1 * dpiX / 914400d), uy1 = rp[sh.row1] + (int)Math.Round(sh.dy1 * dpiY / 914400d);
					int ux2 = cp[sh.column2] + (int)Math.Round(sh.dx2 * dpiX / 914400d), uy2 = rp[sh.row2] + (int)Math.Round(sh.dy2 * dpiY / 914400d);
					// Shapes that do not overlap the page area in unscaled pixels are skipped.
					if (ux2 < cp[p.firstColumn] || ux1 > cp[p.lastColumn + 1] || uy2 < rp[p.firstRow] || uy1 > rp[p.lastRow + 1])
						continue;
					pl.shapes.Add(new ShapeBox { shape = sh, rect = Rectangle.FromLTRB(X(ux1), Y(uy1), X(ux2), Y(uy2)) });
				}
				return pl;
			}
		}

		/// <summary>文字の大きさ（ピクセル）を返します。</summary>
		public static Size MeasureText(Graphics g, string text, Font font)
		{
			// Locks the Graphics object itself, since one instance can serve several callers.
			lock (g)
			{
				GraphicsUnit unit = g.PageUnit;
				// Measures in pixels and restores the caller's unit afterwards, even if measuring
				// throws.
				g.PageUnit = GraphicsUnit.Pixel;
				try
				{
					using (StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone())
					{
						// The typographic format without padding, plus trailing spaces, so a
						// string ending in spaces measures wider.
						sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
						SizeF size = g.MeasureString(text, font, PointF.Empty, sf);
						return new Size((int)Math.Round(size.Width), (int)Math.Round(size.Height));
					}
				}
				finally
				{
					g.PageUnit = unit;
				}
			}
		}

		/// <summary>
		/// ヘッダー・フッターの文字の書式を展開します（&amp;P ページ番号、&amp;N 総ページ数、&amp;A シート名、&amp;D 日付、&amp;T 時刻、&amp;&amp;）。
		/// フォントなどの書式は除きます。
		/// </summary>
		public static string HeaderFooterText(string text, int pageNo, int allPage, string sheetName)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				// A '&' that ends the text is copied as is.
				if (ch != '&' || i + 1 >= text.Length)
				{
					sb.Append(ch);
					continue;
				}
				// The character after '&' is consumed as the code.
				ch = text[++i];
				switch (char.ToUpperInvariant(ch))
				{
					case '&': sb.Append('&'); break;
					case 'P': sb.Append(pageNo); break;
					case 'N': sb.Append(allPage); break;
					case 'A': sb.Append(sheetName); break;
					case 'D': sb.Append(DateTime.Now.ToString("yyyy/MM/dd")); break;
					case 'T': sb.Append(DateTime.Now.ToString("H:mm")); break;
					// &"font,style" is skipped up to the closing quote; without one, the rest of
					// the text is dropped.
					case '"':
						int q = text.IndexOf('"', i + 1);
						i = q < 0 ? text.Length : q;
						break;
					// Skips the six characters after K, clamped to the end of the text.
					case 'K':
						i = Math.Min(i + 6, text.Length - 1);
						break;
					// Other codes, such as &L, &C or &R, are dropped; a run of digits is consumed
					// completely, so "&12" leaves nothing.
					default:
						while (char.IsDigit(ch) && i + 1 < text.Length && char.IsDigit(text[i + 1]))
							i++;
						break;
				}
			}
			return sb.ToString();
		}

		private static long Key(int row, int column)
		{
			// Row goes in the high 32 bits and column in the low 32 bits as unsigned, so keys sort
			// by row and then column.
			return ((long)row << 32) | (uint)column;
		}

		private static void Grow(ref int r1, ref int c1, ref int r2, ref int c2, int ra, int ca, int rb, int cb)
		{
			// Widens the bounds to include the range from (ra, ca) to (rb, cb).
			r1 = Math.Min(r1, ra); c1 = Math.Min(c1, ca); r2 = Math.Max(r2, rb); c2 = Math.Max(c2, cb);
		}

		// ページの始まりの行（列）：入らなくなるところと手動の改ページで分けます
		private static List<int> Split(int[] pos, int first, int last, double avail, List<int> breaks)
		{
			// The first entry is always the range start; each later entry is the first row or
			// column of a new page.
			var starts = new List<int> { first };
			int start = first;
			// A page breaks at a manual break or when adding item i would exceed the available
			// length; pos[i] > pos[start] keeps at least one item with height or width on each
			// page, so an oversized row gets its own page.
			for (int i = first + 1; i <= last; i++)
				if ((breaks != null && breaks.Contains(i)) || (pos[i + 1] - pos[start] > avail && pos[i] > pos[start]))
					starts.Add(start = i);
			return starts;
		}

		private Graphics GetGraphics()
		{
			// A supplied ViewGraphics takes priority over the private 1x1 bitmap surface.
			if (ViewGraphics != null && ViewGraphics.Graphics != null)
				return ViewGraphics.Graphics;
			if (ownGraphics == null)
				ownGraphics = Graphics.FromImage(new Bitmap(1, 1));
			return ownGraphics;
		}

		// フォント（大きさは dpi のピクセル）
		private Font GetFont(string name, double point, int style, int dpi)
		{
			// The dpi is part of the key because the same font is needed at 96 dpi and at the
			// layout dpi.
			string key = name + "/" + point + "/" + style + "/" + dpi;
			Font font;
			if (!fonts.TryGetValue(key, out font))
			{
				// Bits 1 and 2 map to Bold and Italic; the StrikeOut flag is added separately.
				FontStyle fs = (FontStyle)(style & 3) | ((style & (int)Define.FontStyle.StrikeOut) != 0 ? FontStyle.Strikeout : 0);
				// Pixel size is point * dpi / 72, at least 1; for example 11 pt at 600 dpi is
				// about 91.7 pixels.
				float px = (float)Math.Max(point * dpi / 72, 1);
				try
				{
					font = new Font(name, px, fs, GraphicsUnit.Pixel);
				}
				catch (ArgumentException)
				{
					// A font name the system rejects falls back to the generic sans-serif family.
					font = new Font(FontFamily.GenericSansSerif, px, fs, GraphicsUnit.Pixel);
				}
				fonts[key] = font;
			}
			return font;
		}

		private int DigitWidth(Graphics g, ViewData vd, int dpi)
		{
			Font font = GetFont(vd.defFontName, vd.defFontPoint, vd.defFontStyle, dpi);
			int w = 0;
			// Uses the widest digit, not an average.
			for (char c = '0'; c <= '9'; c++)
				w = Math.Max(w, MeasureText(g, c.ToString(), font).Width);
			return w;
		}

		// 罫線の順位（太い線が優先）：種類 1～13
		private static readonly int[] weight = { 0, 3, 5, 2, 1, 7, 6, 0, 4, 2, 4, 2, 4, 4 };

		private static void PutEdge(Sheet s, SortedDictionary<long, BorderData> edges, int line, int index, BorderData b, bool horizontal)
		{
			// Styles outside 1 to 13 are ignored.
			if (b == null || b.style <= 0 || b.style > 13)
				return;
			// 結合セルの内側の辺は描きません
			CellRange m1, m2;
			// k1 and k2 are the cells on either side of the edge: above and below for horizontal
			// edges, left and right for vertical ones.
			long k1 = horizontal ? Key(line - 1, index) : Key(index, line - 1), k2 = horizontal ? Key(line, index) : Key(index, line);
			// Both sides in the same merged range means the edge is inside the merge.
			if (s.mergeAt.TryGetValue(k1, out m1) && s.mergeAt.TryGetValue(k2, out m2) && m1 == m2)
				return;
			long key = Key(line, index);
			BorderData old;
			// Two cells share an edge; the heavier style wins, and on equal weight the first one
			// stored is kept.
			if (!edges.TryGetValue(key, out old) || weight[b.style] > weight[old.style])
				edges[key] = b;
		}

		// 同じ線の続く辺を 1 本にまとめて加えます
		private static void AddEdges(PageLayout pl, SortedDictionary<long, BorderData> edges, int lineFrom, int lineTo, int from, int to, Func<int, int, int, BorderLine> make)
		{
			int line = -1, begin = -1, end = -1;
			BorderData cur = null;
			foreach (var e in edges)
			{
				// Decodes the key back into the grid line and the position along it.
				int a = (int)(e.Key >> 32), b = (int)(uint)e.Key;
				// Keeps only the edges inside this page's lines and positions.
				if (a < lineFrom || a > lineTo || b < from || b > to)
					continue;
				if (cur != null && a == line && b == end + 1 && e.Value.style == cur.style && e.Value.color == cur.color)
				{
					end = b;
					continue;
				}
				// A gap, a new line or a style change ends the current run and starts another.
				if (cur != null)
					pl.borders.Add(Edge(make(line, begin, end), cur));
				line = a; begin = end = b; cur = e.Value;
			}
			if (cur != null)
				pl.borders.Add(Edge(make(line, begin, end), cur));
		}

		private static BorderLine Edge(BorderLine l, BorderData b)
		{
			l.border = b;
			return l;
		}

		// 折り返さない文字が空いた隣のセルへはみ出す範囲
		private Rectangle Overflow(Graphics g, ViewData vd, Sheet s, PageRect p, CellData c, Func<int, int, int, int, Rectangle> box)
		{
			// w is the width of the current line; max is the widest completed line.
			int w = 0, max = 0;
			foreach (TextInfo t in c.text)
			{
				// Runs continue the same line until a newline, so a line's width sums its font
				// runs.
				string[] lines = (t.text ?? "").Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					if (i > 0)
					{
						max = Math.Max(max, w);
						w = 0;
					}
					if (lines[i].Length != 0)
						w += MeasureText(g, lines[i], GetFont(t.fontName.Length != 0 ? t.fontName : vd.defFontName,
							t.fontPoint > 0 ? t.fontPoint : vd.defFontPoint, t.fontStyle, dpiY)).Width;
				}
			}
			// The extra width is the widest line plus 4 pixels at 96 dpi, minus the column width;
			// zero or less means the text fits.
			int need = Math.Max(max, w) + 4 * dpiX / 96 - (s.colPos[c.column + 1] - s.colPos[c.column]);
			// Run type 1 marks a number; under the default alignment numbers do not overflow.
			bool number = c.text.Length != 0 && c.text[0].type == 1;
			int h = c.hAlign;
			// Alignments above 3 (fill, justify and the rest) never overflow.
			if (need <= 0 || (h == 0 && number) || h > 3)
				return box(c.column, c.row, c.column, c.row);
			// Default and left alignment spill right, right alignment spills left, and center
			// spills both ways by half each.
			bool left = h == 3, right = h <= 1;
			if (h == 2)
			{
				left = right = true;
				// For example, a need of 301 becomes 151 on each side.
				need = (need + 1) / 2;
			}
			int ca = c.column, cb = c.column;
			// Widening stops at the page edge, at a neighbor holding text or in a merge, or once
			// the added width reaches need.
			while (left && ca > p.firstColumn && s.colPos[c.column] - s.colPos[ca] < need && Free(s, c.row, ca - 1))
				ca--;
			// For example, with need 300 and neighbors 200 wide, the range grows by two columns: 0
			// < 300, then 200 < 300, then 400 stops it.
			while (right && cb < p.lastColumn && s.colPos[cb + 1] - s.colPos[c.column + 1] < need && Free(s, c.row, cb + 1))
				cb++;
			return box(ca, c.row, cb, c.row);
		}

		private static bool Free(Sheet s, int row, int column)
		{
			// A neighbor is free when it has no text and is not part of any merge.
			return !s.textAt.Contains(Key(row, column)) && !s.mergeAt.ContainsKey(Key(row, column));
		}

		// ヘッダー・フッターの区画（&L 左、&C 中央、&R 右）
		private void LayoutHeaderFooter(PageLayout pl, ViewData vd, Sheet s)
		{
			for (int k = 0; k < 2; k++)
			{
				string text = k == 0 ? vd.header : vd.footer;
				if (string.IsNullOrEmpty(text))
					continue;
				var parts = new System.Text.StringBuilder[] { new System.Text.StringBuilder(), new System.Text.StringBuilder(), new System.Text.StringBuilder() };
				// Text before any &L, &C or &R goes to the center section.
				int align = 1;
				for (int i = 0; i < text.Length; i++)
				{
					// Only &L, &C and &R are consumed here; other codes keep their '&' and
					// following character for later expansion, so "&&" stays a pair.
					if (text[i] == '&' && i + 1 < text.Length)
					{
						int a = "LCR".IndexOf(char.ToUpperInvariant(text[i + 1]));
						if (a >= 0)
						{
							align = a;
							i++;
							continue;
						}
						// Copies the '&' and moves on, so the next line appends the code
						// character.
						parts[align].Append(text[i++]);
					}
					parts[align].Append(text[i]);
				}
				for (int a = 0; a < 3; a++)
				{
					string part = parts[a].ToString();
					if (part.Length == 0)
						continue;
					var hf = new HeaderFooterBox { align = a, text = part, fontName = vd.defFontName, fontPoint = vd.defFontPoint, fontStyle = 0 };
					// Reads the first &"name,style" block; "-" as the name keeps the default font.
					var fm = System.Text.RegularExpressions.Regex.Match(part, "&\"([^\",]*),?([^\"]*)\"");
					if (fm.Success)
					{
						// The style text is checked for Bold or Italic, in English or Japanese.
						if (fm.Groups[1].Value.Length != 0 && fm.Groups[1].Value != "-")
							hf.fontName = fm.Groups[1].Value;
						string st = fm.Groups[2].Value;
						hf.fontStyle = (int)((st.Contains("Bold") || st.Contains("太字") ? Define.FontStyle.Bold : 0)
							| (st.Contains("Italic") || st.Contains("斜体") ? Define.FontStyle.Italic : 0));
					}
					// "&&" is removed first, so an escaped ampersand followed by digits is not
					// taken as a font size.
					var pm = System.Text.RegularExpressions.Regex.Match(part.Replace("&&", ""), "&(\\d+)");
					if (pm.Success)
						hf.fontPoint = int.Parse(pm.Groups[1].Value);
					int lines = part.Split('\n').Length;
					// Height is the line height of "0" times the number of lines, scaled by the
					// sheet scale.
					int h = (int)Math.Round(MeasureText(GetGraphics(), "0", GetFont(hf.fontName, hf.fontPoint, hf.fontStyle, dpiY)).Height * lines * s.scale / 100d);
					// The header top sits marginHeader inches from the paper top; the footer
					// bottom sits marginFooter inches above the paper bottom.
					int y = k == 0 ? (int)Math.Round(vd.marginHeader * dpiY) : s.paperH - (int)Math.Round(vd.marginFooter * dpiY) - h;
					hf.rect = new Rectangle(s.mL, y, s.paperW - s.mL - s.mR, h);
					pl.headerFooters.Add(hf);
				}
			}
		}
	}

	/// <summary>
	/// 割付で文字を測る GDI+ の描画先です。
	/// </summary>
	public class ViewGraphics
	{
		/// <summary>
		/// Only the Graphics is kept; the mode is not stored.
		/// </summary>
		public ViewGraphics(Graphics graphics, GraphicsMode mode)
		{
			Graphics = graphics;
		}

		public Graphics Graphics { get; private set; }
	}

	/// <summary>
	/// 1 ページ分の内容の位置です。位置はすべて用紙上の割付の解像度のピクセル（余白・中央揃え・拡大縮小を反映）です。
	/// </summary>
	public class PageLayout
	{
		/// <summary>用紙の大きさ</summary>
		public int paperWidth;
		public int paperHeight;
		/// <summary>セルを並べる範囲（余白の内側）</summary>
		public Rectangle printArea;
		/// <summary>描く範囲（OverFit が false のとき、デバイスの印刷可能範囲）。Empty は切り取りません</summary>
		public Rectangle clipRect;
		/// <summary>拡大縮小率（%）：文字の大きさと線の太さにも掛けます</summary>
		public int scale = 100;
		/// <summary>セル（結合セルは 1 つ）</summary>
		public List<CellBox> cells = new List<CellBox>();
		/// <summary>罫線</summary>
		public List<BorderLine> borders = new List<BorderLine>();
		/// <summary>図形</summary>
		public List<ShapeBox> shapes = new List<ShapeBox>();
		/// <summary>ヘッダー・フッター</summary>
		public List<HeaderFooterBox> headerFooters = new List<HeaderFooterBox>();
	}

	/// <summary>
	/// セルの箱です。rect はセル（結合範囲）の箱、textRect は文字を描ける範囲（はみ出しを含む）です。
	/// </summary>
	public class CellBox
	{
		public CellData cell;
		public Rectangle rect;
		public Rectangle textRect;
	}

	/// <summary>
	/// 罫線 1 本の両端です。
	/// </summary>
	public class BorderLine
	{
		/// <summary>
		/// Endpoints are paper pixels at the layout resolution.
		/// </summary>
		public int x1;
		public int y1;
		public int x2;
		public int y2;
		public BorderData border;
	}

	/// <summary>
	/// 図形の箱です。
	/// </summary>
	public class ShapeBox
	{
		public ShapeData shape;
		public Rectangle rect;
	}

	/// <summary>
	/// ヘッダー・フッターの 1 区画です。align は 0 左、1 中央、2 右です。
	/// </summary>
	public class HeaderFooterBox
	{
		/// <summary>
		/// The block spans between the left and right margins.
		/// </summary>
		public Rectangle rect;
		public int align;
		/// <summary>文字（&amp;P ページ番号、&amp;N 総ページ数などの書式を含みます）</summary>
		public string text;
		public string fontName;
		public double fontPoint;
		public int fontStyle;
	}
}
