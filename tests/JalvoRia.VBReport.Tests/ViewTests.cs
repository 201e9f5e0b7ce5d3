/*
 * Checks how View splits sheets into pages and builds each page's layout. The workbook goes
 * through the viewer's own steps: it is written to a temp file, opened into a Document, set to 600
 * dpi with a GDI+ graphics, and laid out with MakeItem per sheet. NewSheet gives rows of a fixed
 * 20 pt on A4 with 0.75 inch top and bottom margins, so the expected rows per page follow from
 * pixel arithmetic. GetPageLayout then returns the cell boxes, borders, text rectangles, scale and
 * header/footer boxes of the page chosen by ViewPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using JalvoRia.VBReport;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	public class ViewTests
	{
		// 行の高さ 20 pt（600 dpi で 167 px）、余白 0.75 インチの A4 縦：印刷できる高さは 6116 px で 36 行
		private static ISheet NewSheet(IWorkbook book, int rows, string name = null)
		{
			ISheet sheet = name == null ? book.CreateSheet() : book.CreateSheet(name);
			sheet.PrintSetup.PaperSize = 9;
			// Only the top and bottom margins are set, since the rows-per-page arithmetic depends
			// on them alone.
			foreach (MarginType m in new[] { MarginType.TopMargin, MarginType.BottomMargin })
				sheet.SetMargin(m, 0.75);
			for (int r = 0; r < rows; r++)
			{
				IRow row = sheet.CreateRow(r);
				row.HeightInPoints = 20;
				row.CreateCell(0).SetCellValue("r" + r);
			}
			return sheet;
		}

		// ビューアと同じ手順（SetDpi 600、GDI+ の ViewGraphics、MakeItem）でブックの全シートを割り付けます
		private static (View view, Document doc, List<PageData> pages, int[] counts) Layout(IWorkbook book)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
			using (var fs = File.Create(file))
				book.Write(fs);
			var doc = new Document();
			doc.Open(file);
			doc.Close();
			File.Delete(file);
			var view = new View { Document = doc };
			view.SetDpi(600, 600);
			// The graphics draws into a 1×1 bitmap; nothing is shown on screen.
			view.ViewGraphics = new ViewGraphics(Graphics.FromImage(new Bitmap(1, 1)), GraphicsMode.Preview);
			var pages = new List<PageData>();
			var counts = new int[doc.ViewData.Count];
			for (int i = 0; i < counts.Length; i++)
			{
				// Page rectangles are cleared before each sheet is laid out, and the page count
				// that MakeItem returns is kept per sheet.
				doc.ViewData[i].PageRectClear();
				counts[i] = view.MakeItem(doc.ViewData[i], i, ref pages);
			}
			return (view, doc, pages, counts);
		}

		[Theory]
		[InlineData(100, 36, 3)]
		[InlineData(50, 73, 2)]
		public void TallSheetIsSplitIntoA4PagesByScale(int scale, int rowsOnFirstPage, int pageCount)
		{
			var book = new XSSFWorkbook();
			NewSheet(book, 100).PrintSetup.Scale = (short)scale;
			var r = Layout(book);
			ViewData vd = r.doc.ViewData[0];
			Assert.Equal(pageCount, r.counts[0]);
			Assert.Equal(pageCount, vd.pageRectCount);
			// lastRow is a zero-based, inclusive row index, hence rowsOnFirstPage - 1.
			Assert.Equal(rowsOnFirstPage - 1, vd.pageRects[0].lastRow);
			Assert.Equal(99, vd.pageRects[pageCount - 1].lastRow);
		}

		[Fact]
		public void ManualRowBreakStartsAPage()
		{
			var book = new XSSFWorkbook();
			// The break after row index 9 starts page 2 at row 10, even though all 20 rows would
			// fit on one page.
			NewSheet(book, 20).SetRowBreak(9);
			var r = Layout(book);
			Assert.Equal(2, r.counts[0]);
			Assert.Equal(10, r.doc.ViewData[0].pageRects[1].firstRow);
		}

		[Fact]
		public void LandscapeSwapsPaperWidthAndHeight()
		{
			var book = new XSSFWorkbook();
			NewSheet(book, 1).PrintSetup.Landscape = true;
			NewSheet(book, 1);
			var r = Layout(book);
			// At 600 dpi, A4 is 4961 × 7016 px, and landscape swaps the two.
			Assert.Equal(7016, r.doc.ViewData[0].paperWidth);
			Assert.Equal(4961, r.doc.ViewData[0].paperHeight);
			Assert.Equal(4961, r.doc.ViewData[1].paperWidth);
			Assert.Equal(7016, r.doc.ViewData[1].paperHeight);
		}

		[Fact]
		public void PagesOfTheSecondSheetContinueTheList()
		{
			var book = new XSSFWorkbook();
			NewSheet(book, 50);
			NewSheet(book, 80);
			var r = Layout(book);
			Assert.Equal(new[] { 2, 3 }, r.counts);
			// pageNo restarts at 1 for each sheet while the list keeps growing: 50 rows need 2
			// pages and 80 rows need 3.
			Assert.Equal(new[] { "0:1", "0:2", "1:1", "1:2", "1:3" }, r.pages.Select(p => p.sheetNo + ":" + p.pageNo));
		}

		[Fact]
		public void CellBoxesOfPageTwoStartBelowTheTopMargin()
		{
			var book = new XSSFWorkbook();
			NewSheet(book, 100);
			var r = Layout(book);
			// Page 2 starts at row index 36, right after the 36 rows of page 1.
			r.view.ViewPage = 2;
			PageLayout pl = r.view.GetPageLayout(r.doc.ViewData[0]);
			CellBox first = pl.cells.OrderBy(c => c.rect.Top).First();
			Assert.Equal(36, first.cell.row);
			// 450 px is 0.75 inch at 600 dpi, so page 2 starts right at the top margin.
			Assert.Equal(450, first.rect.Top);
			// 20 pt at 600 dpi is 166.67 px, which rounds to 167.
			Assert.Equal(167, first.rect.Height);
			Assert.Equal(36, pl.cells.Count);
		}

		[Fact]
		public void MergedRangeIsOneBoxAndSharedEdgesAreDrawnOnce()
		{
			var book = new XSSFWorkbook();
			ISheet sheet = NewSheet(book, 4);
			ICellStyle st = book.CreateCellStyle();
			st.BorderLeft = st.BorderRight = st.BorderTop = st.BorderBottom = BorderStyle.Thin;
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
					(sheet.GetRow(row).GetCell(col) ?? sheet.GetRow(row).CreateCell(col)).CellStyle = st;
			sheet.AddMergedRegion(new CellRangeAddress(1, 2, 1, 2));
			var r = Layout(book);
			PageLayout pl = r.view.GetPageLayout(r.doc.ViewData[0]);
			// 16 cells minus the 4 that are merged, plus one box for the merged range, gives 13.
			Assert.Equal(13, pl.cells.Count);
			Rectangle m = pl.cells.Single(c => c.cell.row == 1 && c.cell.column == 1).rect;
			Rectangle a = pl.cells.Single(c => c.cell.row == 0 && c.cell.column == 1).rect;
			// The merged box starts at the bottom of the cell above it and spans two columns and
			// two rows.
			Assert.Equal(new Rectangle(a.Left, a.Bottom, a.Width * 2, a.Height * 2), m);
			// 4 × 4 の格子：結合の内側で切れる 1 本ずつが 2 本に分かれます
			Assert.Equal(12, pl.borders.Count);
			Assert.DoesNotContain(pl.borders, b => b.x1 > m.Left && b.x1 < m.Right && b.y1 > m.Top && b.y1 < m.Bottom
				|| b.x2 > m.Left && b.x2 < m.Right && b.y2 > m.Top && b.y2 < m.Bottom);
		}

		[Fact]
		public void LongTextRunsIntoEmptyNeighboursOnlyWhenNotWrapped()
		{
			var book = new XSSFWorkbook();
			// NewSheet is given no rows here. The two rows are made below, with text in column A,
			// a value in column C and column B empty.
			ISheet sheet = NewSheet(book, 0);
			ICellStyle wrap = book.CreateCellStyle();
			wrap.WrapText = true;
			for (int row = 0; row < 2; row++)
			{
				IRow rw = sheet.CreateRow(row);
				rw.CreateCell(0).SetCellValue("a text far longer than one column of the sheet");
				rw.CreateCell(2).SetCellValue("x");
			}
			sheet.GetRow(1).GetCell(0).CellStyle = wrap;
			var r = Layout(book);
			PageLayout pl = r.view.GetPageLayout(r.doc.ViewData[0]);
			CellBox runs = pl.cells.Single(c => c.cell.row == 0 && c.cell.column == 0);
			CellBox wraps = pl.cells.Single(c => c.cell.row == 1 && c.cell.column == 0);
			Rectangle c1 = pl.cells.Single(c => c.cell.row == 0 && c.cell.column == 2).rect;
			// The unwrapped text spreads over the empty column B up to the left edge of C, while
			// the wrapped text stays inside its own box.
			Assert.Equal(Rectangle.FromLTRB(runs.rect.Left, runs.rect.Top, c1.Left, runs.rect.Bottom), runs.textRect);
			Assert.Equal(wraps.rect, wraps.textRect);
		}

		[Fact]
		public void FitToOnePageWideShrinksTheScale()
		{
			var book = new XSSFWorkbook();
			ISheet sheet = NewSheet(book, 60);
			for (int col = 0; col < 20; col++)
				sheet.SetColumnWidth(col, 20 * 256);
			sheet.GetRow(0).CreateCell(19).SetCellValue("z");
			sheet.FitToPage = true;
			sheet.PrintSetup.FitWidth = 1;
			// FitHeight 0 leaves the height free to take as many pages as needed, so only the
			// width is fitted.
			sheet.PrintSetup.FitHeight = 0;
			var r = Layout(book);
			PageLayout pl = r.view.GetPageLayout(r.doc.ViewData[0]);
			// Every page must hold all 20 columns, whose last index is 19.
			Assert.All(r.doc.ViewData[0].pageRects, p => Assert.Equal(19, p.lastColumn));
			Assert.InRange(pl.scale, 10, 40);
			// The rightmost box must end within the last twentieth of the printable width, so the
			// scale fills the width instead of leaving it half empty.
			Assert.InRange(pl.cells.Max(c => c.rect.Right), pl.printArea.Right - pl.printArea.Width / 20, pl.printArea.Right);
		}

		[Fact]
		public void HeaderSectionsKeepTheirFontAndExpandPageNumbers()
		{
			var book = new XSSFWorkbook();
			ISheet sheet = NewSheet(book, 1, "Sales");
			// &"Arial,Bold" sets the font and style and &14 sets the point size for this section,
			// and &A on the right is the sheet name.
			sheet.Header.Left = "&\"Arial,Bold\"&14Page &P of &N";
			sheet.Header.Right = "&A";
			var r = Layout(book);
			PageLayout pl = r.view.GetPageLayout(r.doc.ViewData[0]);
			// Only the left and right sections are set, and they come back with align 0 and 2.
			Assert.Equal(new[] { 0, 2 }, pl.headerFooters.Select(h => h.align));
			HeaderFooterBox left = pl.headerFooters[0];
			Assert.Equal(("Arial", 14d, 1), (left.fontName, left.fontPoint, left.fontStyle));
			// 180 px equals 0.3 inch at 600 dpi.
			Assert.Equal(180, left.rect.Top);
			// The stored text keeps the codes, and HeaderFooterText expands them from the page
			// number, total and sheet name passed in.
			Assert.Equal("Page 2 of 5", View.HeaderFooterText(left.text, 2, 5, "Sales"));
			Assert.Equal("Sales", View.HeaderFooterText(pl.headerFooters[1].text, 2, 5, "Sales"));
		}
	}
}
