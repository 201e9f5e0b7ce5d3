/*
 * Drives Document.Automation against the ExcelStandIn application and checks its effects on files
 * and ViewData. Each test gets a fresh temporary folder and an xlsx built by Open: sheets where A2
 * depends on A1, and on Sheet2 a cell that depends on Sheet1. Open reads the book into a Document
 * in ExcelMode. The tests cover recalculation of work files in both report modes, saving as xls,
 * mapping a print range onto sheet pages, cancelling through the progress event, and install
 * detection. Recorded prints live in a static list, so the constructor empties it for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalvoRia.VBReport;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	// Excel is played by stubs/ExcelStandIn (found by CreateObject("Excel.Application") under Mono).
	public class AutomationTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for every test, so each test gets its own folder, which
		/// Dispose deletes.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "auto" + Guid.NewGuid().ToString("N"));

		public AutomationTests()
		{
			Directory.CreateDirectory(dir);
			ExcelStandIn.Application.Prints.Clear();
		}

		public void Dispose()
		{
			// The recursive delete also removes the work and output files written there.
			Directory.Delete(dir, true);
		}

		// Each sheet holds A1 = 2 and A2 = A1*3; Sheet2 also B1 = Sheet1!A2*10.
		private Document Open(int sheets)
		{
			// Expected results: A2 = 2·3 = 6, and Sheet2!B1 = 6·10 = 60.
			string file = Path.Combine(dir, "report.xlsx");
			var book = new XSSFWorkbook();
			for (int i = 1; i <= sheets; i++)
			{
				ISheet sheet = book.CreateSheet("Sheet" + i);
				sheet.CreateRow(0).CreateCell(0).SetCellValue(2);
				sheet.CreateRow(1).CreateCell(0).SetCellFormula("A1*3");
				if (i == 2)
					sheet.GetRow(0).CreateCell(1).SetCellFormula("Sheet1!A2*10");
			}
			using (var stream = File.Create(file))
				book.Write(stream);
			var doc = new Document();
			doc.Open(file);
			doc.Close();
			doc.ExcelMode = true;
			return doc;
		}

		private static IWorkbook Read(string file)
		{
			using (var stream = File.OpenRead(file))
				return WorkbookFactory.Create(stream);
		}

		[Fact]
		public void SaveOfWorkFileRecalculatesForReadData()
		{
			Document doc = Open(1);
			doc.ReportMode = ReportMode.Ip;
			// Writes sheet 0's work file; its path is then read from ReportInfo.
			doc.Save(0);
			string work = doc.ReportInfo[0].fileName;
			// A1 changes without recalculation, so only Excel's recalculation gives A2 = 15.
			IWorkbook book = Read(work);
			// The cached A2 stays 6, so only a recalculation can turn it into 5·3 = 15.
			book.GetSheetAt(0).GetRow(0).GetCell(0).SetCellValue(5);
			using (var stream = File.Create(work))
				book.Write(stream);

			doc.Automation.InitExcelAutomation();
			Assert.Equal(ErrorNo.Ok, doc.Automation.Save(work, doc.ViewData[0]));
			doc.Automation.CloseExcelAutomation();
			// ReadData picks up the values the automation wrote back into the work file.
			doc.ReadData(0);

			Assert.Equal(15, Read(work).GetSheetAt(0).GetRow(1).GetCell(0).NumericCellValue);
			CellData cell = doc.ViewData[0].cells.Single(c => c.row == 1 && c.column == 0);
			Assert.Equal("15", string.Concat(cell.text.Select(t => t.text)));
		}

		// The loop SavePdfExecute runs: in Ol mode (the default) the automation writes each sheet's work file,
		// in Ip mode the document does; either way the work file keeps the sheet a formula refers to.
		[Theory]
		[InlineData(ReportMode.Ol)]
		[InlineData(ReportMode.Ip)]
		public void EverySheetIsRecalculatedForThePdfInBothModes(ReportMode mode)
		{
			Document doc = Open(2);
			doc.ReportMode = mode;
			doc.Automation.InitExcelAutomation();
			for (int count = 0; count < doc.ReportInfo.Count; count++)
			{
				ReportInfo info = doc.ReportInfo[count];
				// Only Ip mode saves a not-yet-saved work file before handing it to the
				// automation.
				if (!info.isSaved && doc.ReportMode == ReportMode.Ip)
					doc.Save(count);
				Assert.Equal(ErrorNo.Ok, doc.Automation.Save(info.fileName, doc.ViewData[count]));
				doc.ReadData(count);
			}
			doc.Automation.CloseExcelAutomation();

			Assert.Equal(ErrorNo.Ok, doc.ErrorNo);
			Func<int, int, int, string> text = (sheet, row, column) =>
				string.Concat(doc.ViewData[sheet].cells.Single(c => c.row == row && c.column == column).text.Select(t => t.text));
			// "6" is Sheet1!A2 = 2·3, and "60" is Sheet2!B1 = 6·10, which needs Sheet1 present in
			// the work file.
			Assert.Equal("6", text(0, 1, 0));
			Assert.Equal("60", text(1, 0, 1));
		}

		[Fact]
		public void SaveAsExcel2003WritesXlsWithCalculatedValues()
		{
			Document doc = Open(1);
			string target = Path.Combine(dir, "out.xls");

			Assert.Equal(ErrorNo.Ok, doc.Automation.SaveAs(target, ExcelVersion.Excel2003));

			IWorkbook book = Read(target);
			Assert.IsType<HSSFWorkbook>(book);
			Assert.Equal(6, book.GetSheetAt(0).GetRow(1).GetCell(0).NumericCellValue);
			// A target folder that does not exist gives NotFoundFile.
			Assert.Equal(ErrorNo.NotFoundFile, doc.Automation.SaveAs(Path.Combine(dir, "missing", "out.xls"), ExcelVersion.Excel2003));
		}

		[Fact]
		public void PrintOutMapsTheGlobalRangeToSheetPages()
		{
			Document doc = Open(2);
			// Global pages 1-2 belong to Sheet1 and 3-4 to Sheet2, so "2-3" becomes Sheet1 page 2
			// and Sheet2 page 1, each with 2 copies.
			doc.ReportInfo[0].realPageCount = doc.ReportInfo[1].realPageCount = 2;
			doc.Automation.AllPage = 4;
			doc.Automation.PrinterName = "Printer A";

			Assert.Equal(ErrorNo.Ok, doc.Automation.PrintOut("2-3", 2));

			Assert.Equal(new[] { "Sheet1 2-2 x2 Printer A", "Sheet2 1-1 x2 Printer A" },
				ExcelStandIn.Application.Prints.Select(p => $"{p.Sheet} {p.From}-{p.To} x{p.Copies} {p.Printer}"));
		}

		[Fact]
		public void HandlerReturningTrueCancelsPrinting()
		{
			Document doc = Open(2);
			doc.ReportInfo[0].realPageCount = doc.ReportInfo[1].realPageCount = 2;
			var seen = new List<string>();
			doc.Automation.InitExcelAutomation();
			// Both handlers run: the first logs and returns false, the second returns true. One
			// "Print 1/2" entry and no prints show that the cancel takes effect before any sheet
			// is sent and yields ErrorNo.Run.
			doc.Automation.ExcelAutomation.AutomationProgress += (s, e) => { seen.Add($"{e.Type} {e.Count}/{e.Total}"); return false; };
			doc.Automation.ExcelAutomation.AutomationProgress += (s, e) => true;

			Assert.Equal(ErrorNo.Run, doc.Automation.PrintOut("2-3", 1));

			Assert.Equal(new[] { "Print 1/2" }, seen);
			Assert.Empty(ExcelStandIn.Application.Prints);
		}

		[Fact]
		public void ExcelIsNotInstalledWithoutItsProgId()
		{
			// The assertions expect Excel not to count as installed and the version to be 0, even
			// though the other tests drive automation.
			Assert.False(ExcelAutomation.IsInstalled);
			Assert.Equal(0, ReportAutomation.GetExcelAppVersion());
		}
	}
}
