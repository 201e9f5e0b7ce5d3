/*
 * Checks that Document reads xls and xlsx workbooks into ViewData, and writes and reloads them.
 * Build uses NPOI to write a two-sheet book with custom and accounting number formats, a merged
 * range, borders and a fill, rich text, one shape, print setup and a row break. The tests open it
 * and compare the resulting text, styles, colors, shape anchors and page setup for both formats.
 * Other tests save and re-read work files, look up palette colors, and handle a missing file.
 * Files go to the temp folder under unique names.
 */
using System;
using System.IO;
using System.Linq;
using JalvoRia.VBReport;
using NPOI.HSSF.UserModel;
using NPOI.OpenXmlFormats.Dml;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	public class DocumentTests
	{
		/// <summary>
		/// Control characters from UVSCode that the reader puts into formatted text.
		/// </summary>
		private const char TagLine = (char)UVSCode.TAG_LINE, TagSbcs = (char)UVSCode.TAG_SBCS, TagAlpb = (char)UVSCode.TAG_ALPB;

		// 2 シートのブックを作ってファイルに書きます
		private static string Build(bool xlsx)
		{
			IWorkbook book = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
			ISheet sheet = book.CreateSheet("Report");
			IRow row = sheet.CreateRow(0);
			row.CreateCell(0).SetCellValue("Title");
			ICellStyle number = book.CreateCellStyle();
			// "_)" pads the positive part by the width of ")", read back as TagSbcs followed by
			// ")"; negatives show in red parentheses.
			number.DataFormat = book.CreateDataFormat().GetFormat("#,##0.00_);[Red](#,##0.00)");
			ICell cell = row.CreateCell(1);
			cell.SetCellValue(1234.5);
			cell.CellStyle = number;
			cell = row.CreateCell(2);
			cell.SetCellValue(-7);
			cell.CellStyle = number;
			ICellStyle accounting = book.CreateCellStyle();
			// "* " repeats a space to fill the cell, read back as TagLine followed by a space.
			accounting.DataFormat = book.CreateDataFormat().GetFormat("\"¥\"* #,##0");
			cell = row.CreateCell(3);
			cell.SetCellValue(500);
			cell.CellStyle = accounting;

			// Merges A3:C3, i.e. row 2, columns 0-2.
			sheet.AddMergedRegion(new CellRangeAddress(2, 2, 0, 2));
			ICellStyle frame = book.CreateCellStyle();
			frame.BorderLeft = BorderStyle.Thin;
			frame.BorderBottom = BorderStyle.Double;
			frame.BottomBorderColor = IndexedColors.Red.Index;
			// Backward is read as diagonalDown, and the dotted style comes back as 4.
			frame.BorderDiagonal = BorderDiagonal.Backward;
			frame.BorderDiagonalLineStyle = BorderStyle.Dotted;
			frame.FillPattern = FillPattern.SolidForeground;
			frame.FillForegroundColor = IndexedColors.Yellow.Index;
			sheet.CreateRow(3).CreateCell(1).CellStyle = frame;

			IRichTextString rich = xlsx ? (IRichTextString)new XSSFRichTextString("AB") : new HSSFRichTextString("AB");
			IFont bold = book.CreateFont();
			bold.IsBold = true;
			// Bolds only the second character, so the cell splits into runs "A" and "B".
			rich.ApplyFont(1, 2, bold);
			sheet.CreateRow(4).CreateCell(0).SetCellValue(rich);

			IDrawing drawing = sheet.CreateDrawingPatriarch();
			// Anchored from column 1, row 5 to column 3, row 8, as checked later.
			IClientAnchor anchor = drawing.CreateAnchor(0, 0, 0, 0, 1, 5, 3, 8);
			if (xlsx)
				((XSSFDrawing)drawing).CreateSimpleShape((XSSFClientAnchor)anchor).ShapeType = (int)ST_ShapeType.roundRect;
			else
				((HSSFPatriarch)drawing).CreateSimpleShape((HSSFClientAnchor)anchor).ShapeType = HSSFSimpleShape.OBJECT_TYPE_OVAL;

			// Size 9 is read back as A4, 2100 × 2970.
			sheet.PrintSetup.PaperSize = 9;
			sheet.PrintSetup.Landscape = true;
			sheet.PrintSetup.Scale = 80;
			sheet.FitToPage = false;
			// A break after zero-based row 9 is expected in rowBreaks as 10.
			sheet.SetRowBreak(9);
			book.CreateSheet("Second").CreateRow(0).CreateCell(0).SetCellValue(42);

			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (xlsx ? ".xlsx" : ".xls"));
			using (var stream = File.Create(path))
				book.Write(stream);
			return path;
		}

		private static Document OpenBuilt(bool xlsx)
		{
			var document = new Document();
			document.Open(Build(xlsx));
			// ViewData stays available after Close, which the tests rely on.
			document.Close();
			return document;
		}

		private static CellData Cell(ViewData viewData, int row, int column)
		{
			return viewData.cells.Single(c => c.row == row && c.column == column);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void OpenReadsEverySheetIntoViewData(bool xlsx)
		{
			var document = new Document();
			document.Open(Build(xlsx));
			Assert.True(document.IsOpen);
			document.Close();
			Assert.False(document.IsOpen);
			Assert.True(document.IsValid);
			Assert.Equal(xlsx ? ExcelFileType.xlsx : ExcelFileType.xls, document.ExcelFileType);
			Assert.Equal(2, document.ViewData.Count);
			// The second sheet's default page range.
			Assert.Equal("1-99999999", document.ReportInfo[1].pageInfo);

			ViewData vd = document.ViewData[0];
			Assert.Equal("Report", vd.sheetName);
			Assert.Equal(new object[] { 9, "A4", 2100, 2970, 0, 80, false }, new object[] { vd.paperKind, vd.paperName, vd.paperWidthOrg, vd.paperHeightOrg, vd.orientation, vd.scale, vd.fitToPage });
			Assert.Equal(new[] { 10 }, vd.rowBreaks);

			Assert.Equal("Title", Cell(vd, 0, 0).text[0].text);
			TextInfo formatted = Cell(vd, 0, 1).text[0];
			Assert.Equal(1, formatted.type);
			Assert.Equal("1,234.50" + TagSbcs + ")", formatted.text);
			Assert.Equal("" + TagAlpb + (char)10 + "(7.00)", Cell(vd, 0, 2).text[0].text);
			Assert.Equal("¥" + TagLine + " 500", Cell(vd, 0, 3).text[0].text);

			CellRange merged = vd.mergedRanges.Single();
			Assert.Equal(new[] { 2, 0, 2, 2 }, new[] { merged.firstRow, merged.firstColumn, merged.lastRow, merged.lastColumn });

			CellData frame = Cell(vd, 3, 1);
			Assert.Null(frame.text);
			Assert.Equal(1, frame.left.style);
			Assert.Equal(6, frame.bottom.style);
			Assert.Equal(4, frame.diagonalDown.style);
			Assert.Null(frame.diagonalUp);
			Assert.Null(frame.top);
			Assert.Equal(1, frame.fillPattern);
			// xlsx gives colors as 0x00BBGGRR (red is 0x0000FF, yellow 0x00FFFF), while xls gives
			// palette indexes (10 and 13).
			Assert.Equal(xlsx ? 0x0000FF : 10, frame.bottom.color);
			Assert.Equal(xlsx ? 0x00FFFF : 13, frame.fillForeColor);

			TextInfo[] runs = Cell(vd, 4, 0).text;
			Assert.Equal(new[] { "A", "B" }, runs.Select(r => r.text));
			Assert.Equal(new[] { 0, 1 }, runs.Select(r => r.fontStyle & 1));

			ShapeData shape = vd.shapes.Single();
			Assert.Equal(new[] { 1, 5, 3, 8 }, new[] { shape.column1, shape.row1, shape.column2, shape.row2 });
			Assert.Equal(xlsx ? (int)xlsxShapeType.FoldedCorner : (int)xlsShapeType.Ellipse, shape.shapeInfo.shapeType);
			// 調整値のない角丸四角形は Office の既定の丸み
			Assert.Equal(xlsx ? 3600 : 0, shape.shapeInfo.yellowPoint1);

			Assert.Equal("42", Cell(document.ViewData[1], 0, 0).text[0].text);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SaveWritesTheWorkbookAndWorkFilesReadBack(bool xlsx)
		{
			Document document = OpenBuilt(xlsx);
			string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (xlsx ? ".xlsx" : ".xls"));
			// Saving to a path writes the whole workbook with both sheets.
			document.Save(copy);
			using (IWorkbook saved = WorkbookFactory.Create(copy))
				Assert.Equal(new[] { "Report", "Second" }, new[] { saved.GetSheetName(0), saved.GetSheetName(1) });

			// Saving a sheet index writes a work file in the temp folder with that sheet active.
			document.Save(1);
			ReportInfo info = document.ReportInfo[1];
			Assert.True(info.isSaved);
			Assert.StartsWith(Path.GetTempPath(), info.fileName);
			IWorkbook work;
			using (var stream = File.OpenRead(info.fileName))
				work = WorkbookFactory.Create(stream);
			Assert.Equal(2, work.NumberOfSheets);
			Assert.Equal(1, work.ActiveSheetIndex);
			// Changing 42 to 43 in the work file shows that ReadData(1) reads from it.
			work.GetSheet("Second").GetRow(0).GetCell(0).SetCellValue(43);
			using (var stream = File.Create(info.fileName))
				work.Write(stream);

			document.ReadData(1);
			Assert.True(info.isReload);
			Assert.Equal("43", Cell(document.ViewData[1], 0, 0).text[0].text);
			// Reloading sheet 1 leaves sheet 0's data as it was.
			Assert.Equal("Title", Cell(document.ViewData[0], 0, 0).text[0].text);
		}

		[Fact]
		public void GetPaletteUsesTheXlsPaletteOrTheStandardOne()
		{
			var book = new HSSFWorkbook();
			book.CreateSheet("Sheet1");
			// An xls palette entry wins; the xlsx document without a palette falls back to the
			// standard one: 10 red, 62 (0x33,0x33,0x99), 64 black, 65 white.
			book.GetCustomPalette().SetColorAtIndex(10, 1, 2, 3);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
			using (var stream = File.Create(path))
				book.Write(stream);
			var document = new Document();
			document.Open(path);
			Assert.Equal(System.Drawing.Color.FromArgb(1, 2, 3).ToArgb(), document.GetPalette(10).ToArgb());
			Document standard = OpenBuilt(true);
			Assert.Equal(System.Drawing.Color.Red.ToArgb(), standard.GetPalette(10).ToArgb());
			Assert.Equal(System.Drawing.Color.FromArgb(0x33, 0x33, 0x99).ToArgb(), standard.GetPalette(62).ToArgb());
			Assert.Equal(System.Drawing.Color.Black.ToArgb(), standard.GetPalette(64).ToArgb());
			Assert.Equal(System.Drawing.Color.White.ToArgb(), standard.GetPalette(65).ToArgb());
		}

		[Fact]
		public void OpenOfAMissingFileReportsNotFoundFile()
		{
			var document = new Document();
			// A missing file leaves the document invalid, with no ViewData.
			document.Open(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".xlsx"));
			Assert.False(document.IsValid);
			Assert.Equal(ErrorNo.NotFoundFile, document.ErrorNo);
			Assert.Empty(document.ViewData);
			// Every ErrorNo must have a non-empty message distinct from all the others.
			var messages = Enum.GetValues(typeof(ErrorNo)).Cast<ErrorNo>().Select(Document.GetErrorMessage).ToList();
			Assert.DoesNotContain(messages, string.IsNullOrEmpty);
			Assert.Equal(messages.Count, messages.Distinct().Count());
		}
	}
}
