/*
 * Builds small NPOI workbooks, loads them through Document, lays out their pages with
 * View.MakeItem and writes them with View.SavePdf. It then reads the result back with PdfSharpCore
 * to check page count and order, paper size, text, fills, fonts, the page-saved event and the
 * error codes. Text is recovered from the raw content stream. Font selections and hex glyph
 * strings are matched by regular expression and mapped back to characters through each font's
 * ToUnicode CMap. Open yields a three-page report, and most tests share it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using JalvoRia.VBReport;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	public class PdfTests
	{
		// ブックをファイルに書いて Document で開きます
		private static Document Load(IWorkbook book)
		{
			// A fresh GUID name keeps tests from sharing a file, and the file is deleted right
			// after Close, so nothing stays in the temp folder.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
			using (var stream = File.Create(path))
				book.Write(stream);
			var document = new Document();
			document.Open(path);
			document.Close();
			File.Delete(path);
			return document;
		}

		// 1 枚目：A4 横、行 0 と改ページ後の行 20 に文字、黄色の塗りつぶし、フッター。2 枚目：レター縦
		private static View Open(out List<PageData> pages)
		{
			var book = new XSSFWorkbook();
			ISheet sheet = book.CreateSheet("First");
			sheet.CreateRow(0).CreateCell(0).SetCellValue("Alpha");
			sheet.CreateRow(20).CreateCell(0).SetCellValue("Beta");
			ICellStyle fill = book.CreateCellStyle();
			fill.FillPattern = FillPattern.SolidForeground;
			fill.FillForegroundColor = IndexedColors.Yellow.Index;
			sheet.GetRow(0).CreateCell(1).CellStyle = fill;
			// The break after row index 19 puts row 20 ("Beta") on a second page, so the first
			// sheet gives two pages and the workbook gives three.
			sheet.SetRowBreak(19);
			// The first test expects "Page 2 of 3" on page 2, so the page count behind &N spans
			// the pages of all sheets, not just this one.
			sheet.Footer.Center = "Page &P of &N";
			sheet.PrintSetup.PaperSize = 9;
			sheet.PrintSetup.Landscape = true;
			ISheet second = book.CreateSheet("Second");
			second.CreateRow(0).CreateCell(0).SetCellValue("Gamma");
			second.PrintSetup.PaperSize = 1;
			Document document = Load(book);
			var view = new View { Document = document };
			pages = new List<PageData>();
			// Each sheet's ViewData is laid out in turn, and its pages are appended to the shared
			// list under sheet index i.
			for (int i = 0; i < document.ViewData.Count; i++)
				view.MakeItem(document.ViewData[i], i, ref pages);
			return view;
		}

		private static PdfDocument Save(View view)
		{
			var stream = new MemoryStream();
			// CanWrite is checked after the call because a stream disposed by SavePdf could not be
			// rewound and read back.
			Assert.Equal(ErrorNo.Ok, view.SavePdf(stream, view.Document.ReportInfo.Count));
			Assert.True(stream.CanWrite);
			stream.Position = 0;
			return PdfReader.Open(stream, PdfDocumentOpenMode.ReadOnly);
		}

		private static string Content(PdfPage page)
		{
			var sb = new StringBuilder();
			// A page may have several content streams, and they are joined in order. Code page
			// 28591 turns each unfiltered byte into one char, so operators stay matchable.
			for (int i = 0; i < page.Contents.Elements.Count; i++)
				sb.Append(Encoding.GetEncoding(28591).GetString(page.Contents.Elements.GetDictionary(i).Stream.UnfilteredValue));
			return sb.ToString();
		}

		// 埋め込みフォントの文字はグリフ番号なので、フォントの ToUnicode で文字に戻します。withFont では書体名を「[名前]」で前に付けます
		private static string Text(PdfPage page, bool withFont = false)
		{
			// Holds one glyph-to-char map per font, keyed by the resource name that Tf operators
			// use.
			var maps = new Dictionary<string, Dictionary<int, char>>();
			PdfDictionary fonts = page.Elements.GetDictionary("/Resources").Elements.GetDictionary("/Font");
			foreach (string name in fonts.Elements.Keys)
			{
				var map = maps[name] = new Dictionary<int, char>();
				byte[] cmap = fonts.Elements.GetDictionary(name).Elements.GetDictionary("/ToUnicode").Stream.UnfilteredValue;
				// Each <from><to><dst> entry maps glyphs from..to onto consecutive chars starting
				// at dst. For example, <0003><0005><0041> maps 3, 4 and 5 to A, B and C.
				foreach (Match m in Regex.Matches(Encoding.ASCII.GetString(cmap), "<(\\w{4})><(\\w{4})><(\\w{4})>"))
				{
					int from = Convert.ToInt32(m.Groups[1].Value, 16), to = Convert.ToInt32(m.Groups[2].Value, 16);
					for (int c = from; c <= to; c++)
						map[c] = (char)(Convert.ToInt32(m.Groups[3].Value, 16) + c - from);
				}
			}
			var text = new StringBuilder();
			Dictionary<int, char> font = null;
			// One regex with two alternatives keeps Tf and Tj in stream order, so each hex string
			// is decoded with the font selected last.
			foreach (Match m in Regex.Matches(Content(page), "(/\\w+) [\\d.]+ Tf|<(\\w*)> Tj"))
				if (m.Groups[1].Success)
				{
					font = maps[m.Groups[1].Value];
					if (withFont)
						text.Append('[').Append(fonts.Elements.GetDictionary(m.Groups[1].Value).Elements.GetName("/BaseFont").Substring(8)).Append(']');
				}
				else
					for (int i = 0; i < m.Groups[2].Length; i += 4)
						text.Append(font[Convert.ToInt32(m.Groups[2].Value.Substring(i, 4), 16)]).Append(i + 4 < m.Groups[2].Length ? "" : " ");
			return text.ToString();
		}

		[Fact]
		public void EveryPageIsWrittenInPageOrderWithItsTextPaperAndFooter()
		{
			List<PageData> pages;
			View view = Open(out pages);
			PdfDocument pdf = Save(view);

			// The first sheet's row break gives two pages, and the second sheet adds one more.
			Assert.Equal(3, pages.Count);
			Assert.Equal(pages.Count, pdf.PageCount);
			string[] texts = { "Alpha", "Beta", "Gamma" };
			for (int i = 0; i < 3; i++)
				Assert.Contains(texts[i], Text(pdf.Pages[i]));
			Assert.Contains("Page 2 of 3", Text(pdf.Pages[1]));
			// A4 横（842 × 595 ポイント）とレター縦（612 × 792 ポイント）
			Assert.Equal(842, pdf.Pages[0].Width.Point, 0);
			Assert.Equal(595, pdf.Pages[0].Height.Point, 0);
			Assert.Equal(612, pdf.Pages[2].Width.Point, 0);
			Assert.Equal(792, pdf.Pages[2].Height.Point, 0);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(0)]
		public void ReportFrameHiddenLeavesOnlyTheText(int frame)
		{
			List<PageData> pages;
			View view = Open(out pages);
			view.ShowReportFrame = frame;
			PdfPage page = Save(view).Pages[0];
			// With frame 1 the yellow fill shows up as the RGB fill operator "1 1 0 rg"; with
			// frame 0 it is absent, while the text stays.
			Assert.Equal(frame == 1, Content(page).Contains("1 1 0 rg"));
			Assert.Contains("Alpha", Text(page));
		}

		// セルのフォントが日本語名でも、この機械にないときも、.ttc の中にあるときも、どの文字もその文字のあるフォントで書きます
		[Fact]
		public void EveryCharacterIsWrittenInAFontThatHasIt()
		{
			var book = new XSSFWorkbook();
			ISheet sheet = book.CreateSheet("請求");
			string[][] cells = {
				new[] { "ＭＳ Ｐゴシック", "請求書 合計金額" }, new[] { "IPAゴシック", "合計" },
				new[] { "WenQuanYi Micro Hei", "小計" }, new[] { "DejaVu Sans", "Total 税込" } };
			for (int i = 0; i < cells.Length; i++)
			{
				IFont font = book.CreateFont();
				font.FontName = cells[i][0];
				ICellStyle style = book.CreateCellStyle();
				style.SetFont(font);
				ICell cell = sheet.CreateRow(i).CreateCell(0);
				cell.SetCellValue(cells[i][1]);
				cell.CellStyle = style;
			}
			sheet.Header.Left = "請求書";
			string text = Text(Save(new View { Document = Load(book) }).Pages[0], true);
			// どの文字も ToUnicode で元に戻り（グリフのないフォントでは 0 番のグリフになって戻りません）、
			// 日本語名のセルのフォント、.ttc の中のフォント、英字はセルのフォントで日本語だけ代わりのフォント、ヘッダーも代わりのフォントです
			Assert.Equal("請求書合計金額合計小計Total税込請求書", Regex.Replace(text, "\\[[^\\]]*\\]| ", ""));
			Assert.Contains("[IPAPGothic]請求書 ", text);
			Assert.Contains("[IPAGothic]合計 ", text);
			Assert.Contains("[WenQuanYi Micro Hei]小計 ", text);
			// There are two spaces after Total: one is the space in the cell text, and one ends
			// the run before the switch to the fallback font for 税込.
			Assert.Contains("[DejaVu Sans]Total  [IPAPGothic]税込 ", text);
			Assert.EndsWith("[IPAPGothic]請求書 ", text);
		}

		[Fact]
		public void StopOnTheFirstPageEndsTheOutput()
		{
			List<PageData> pages;
			View view = Open(out pages);
			var seen = new List<int>();
			// The handler sets Stop on its first call, so only page 1 is reported and SavePdf
			// returns ErrorNo.Run. TotalPage is still 3, even though 2 is passed.
			view.PDFPageSaved += (sender, e) =>
			{
				seen.Add(e.PageNumber);
				Assert.Equal(3, e.TotalPage);
				e.Stop = true;
			};
			Assert.Equal(ErrorNo.Run, view.SavePdf(new MemoryStream(), 2));
			Assert.Equal(new[] { 1 }, seen);
		}

		[Fact]
		public void StreamThatCannotBeWrittenIsNotFoundFile()
		{
			List<PageData> pages;
			View view = Open(out pages);
			// A read-only MemoryStream over an empty array cannot be written, and SavePdf returns
			// this as ErrorNo.NotFoundFile.
			Assert.Equal(ErrorNo.NotFoundFile, view.SavePdf(new MemoryStream(new byte[0], false), 2));
		}
	}
}
