/*
 * Loads a workbook with NPOI and keeps one ViewData and one ReportInfo per worksheet, at the same
 * index in two parallel lists. Open must succeed before Save, Save(sheetNo), ReadData or a custom
 * palette lookup can use the workbook. Save(sheetNo) writes a full copy of the book, with that
 * sheet selected, to a temporary work file recorded in ReportInfo. ReadData later reads that
 * sheet's values back from the work file. Open and ReadData record failures in ErrorNo instead of
 * throwing, while both Save overloads let exceptions escape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 帳票のドキュメントです。ブック（xls / xlsx）の各ワークシートを 1 シートの帳票として読み込みます。
	/// </summary>
	public partial class Document
	{
		/// <summary>
		/// Entry i describes worksheet i and matches reportInfo[i]; the two lists are always
		/// cleared and filled together.
		/// </summary>
		private readonly List<ViewData> viewData = new List<ViewData>();
		private readonly List<ReportInfo> reportInfo = new List<ReportInfo>();
		/// <summary>
		/// Stays null until Open succeeds and is reset to null when loading fails.
		/// </summary>
		private IWorkbook workbook;

		/// <summary>帳票の作成中（Open から Close まで）</summary>
		public bool IsOpen { get; private set; }
		/// <summary>ブックを読み込めた</summary>
		public bool IsValid { get; private set; }
		/// <summary>ビューアが表示中</summary>
		public bool IsViewing { get; set; }
		/// <summary>保存または印刷の処理中</summary>
		public bool IsProcessing { get; set; }
		/// <summary>Excel を使って出力する</summary>
		public bool ExcelMode { get; set; }
		/// <summary>出力モード</summary>
		public ReportMode ReportMode { get; set; }
		/// <summary>表示モード</summary>
		public ViewMode ViewMode { get; private set; }
		/// <summary>帳票ファイルの種類</summary>
		public ExcelFileType ExcelFileType { get; private set; }
		/// <summary>プリンタがないときの割付と PDF の解像度（dpi、0 は指定なし）</summary>
		public int PdfQuality { get; set; }
		/// <summary>最後に起きたエラー</summary>
		public ErrorNo ErrorNo { get; private set; }

		/// <summary>シートごとの帳票データ（ビューアの作業スレッドからも読まれます）</summary>
		public IList<ViewData> ViewData { get { return viewData; } }
		/// <summary>シートごとの帳票の状態</summary>
		public IList<ReportInfo> ReportInfo { get { return reportInfo; } }

		/// <summary>ブックを開き、各ワークシートを読み込みます。</summary>
		public void Open(string fileName)
		{
			// State is reset first so a failed open leaves empty lists and no workbook. IsOpen
			// still becomes true even when loading fails.
			IsOpen = true;
			IsValid = false;
			ErrorNo = ErrorNo.Ok;
			viewData.Clear();
			reportInfo.Clear();
			try
			{
				// FileShare.ReadWrite lets the book be read even while another process has it open
				// for writing.
				using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					workbook = WorkbookFactory.Create(stream);
				// Only the binary HSSF workbook counts as xls; every other format is treated as
				// xlsx. The enum name also becomes the extension of the work files.
				ExcelFileType = workbook is HSSFWorkbook ? ExcelFileType.xls : ExcelFileType.xlsx;
				viewData.Capacity = reportInfo.Capacity = workbook.NumberOfSheets;
				for (int i = 0; i < workbook.NumberOfSheets; i++)
				{
					var vd = new ViewData();
					ReadSheet(workbook, workbook.GetSheetAt(i), vd);
					reportInfo.Add(new ReportInfo());
					viewData.Add(vd);
				}
				// Set only after every sheet has been read. An exception in any sheet discards all
				// sheets read so far.
				IsValid = true;
			}
			catch (Exception)
			{
				// Any failure, including a corrupt or unsupported file, is reported as
				// NotFoundFile.
				workbook = null;
				viewData.Clear();
				reportInfo.Clear();
				ErrorNo = ErrorNo.NotFoundFile;
			}
		}

		/// <summary>帳票の作成を終えます。</summary>
		public void Close()
		{
			IsOpen = false;
		}

		/// <summary>帳票をブックとして保存します。失敗すると例外を投げます。</summary>
		public void Save(string fileName)
		{
			// FileMode.Create overwrites an existing file. The using block closes the stream after
			// the write.
			using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				workbook.Write(stream, true);
		}

		/// <summary>シートの作業ファイル（ブック全体で、このシートを選んだもの）を書き出します。</summary>
		public void Save(int sheetNo)
		{
			// An out-of-range sheetNo throws here, before anything is written.
			ReportInfo info = reportInfo[sheetNo];
			IWorkbook copy;
			// Writes the book to memory and parses it back to get a separate workbook. Selecting a
			// sheet there leaves the document's own workbook unchanged.
			using (var memory = new MemoryStream())
			{
				// leaveOpen is true so the memory stream can still be rewound and read on the next
				// lines.
				workbook.Write(memory, true);
				memory.Position = 0;
				copy = WorkbookFactory.Create(memory);
			}
			// ほかのシートを参照する式のために、全シートを残してこのシートを選びます
			copy.SetActiveSheet(sheetNo);
			copy.SetSelectedTab(sheetNo);
			// The work file name is made once per sheet and reused by later calls, so each save
			// overwrites the same temporary file.
			if (info.fileName == "")
				info.fileName = Path.Combine(Path.GetTempPath(), "VBReport_" + Guid.NewGuid().ToString("N") + "." + ExcelFileType);
			using (var stream = new FileStream(info.fileName, FileMode.Create, FileAccess.Write))
				copy.Write(stream, true);
			// Set only after the write succeeds; a failed write throws before this line.
			info.isSaved = true;
		}

		/// <summary>シートの作業ファイルから値を読み直します。</summary>
		public void ReadData(int sheetNo)
		{
			try
			{
				IWorkbook book;
				using (var stream = new FileStream(reportInfo[sheetNo].fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					book = WorkbookFactory.Create(stream);
				// Looks up the sheet by the name recorded for it and falls back to the first sheet
				// when that name is not in the file.
				ISheet sheet = book.GetSheet(viewData[sheetNo].sheetName) ?? book.GetSheetAt(0);
				// Passes the existing ViewData object, so code that already holds this entry keeps
				// the same reference.
				ReadSheet(book, sheet, viewData[sheetNo]);
				reportInfo[sheetNo].isReload = true;
			}
			catch (Exception)
			{
				// A missing work file or any read error is recorded rather than thrown, and
				// isReload is not set.
				ErrorNo = ErrorNo.NotFoundFile;
			}
		}

		/// <summary>パレット番号の色を返します。</summary>
		public Color GetPalette(int index)
		{
			// Only xls books have a custom palette; for xlsx, color is null and the fixed table
			// below is used.
			NPOI.HSSF.Util.HSSFColor color = (workbook as HSSFWorkbook)?.GetCustomPalette().GetColor((short)index);
			// Custom colours apply only to indexes 8 to 63.
			if (color != null && index >= 8 && index < 64)
				return Color.FromArgb(color.RGB[0], color.RGB[1], color.RGB[2]);
			// Indexes 0 to 7 and 8 to 63 share one table, so index 10 without a custom palette
			// gives standardPalette[2]. Indexes 65 and 80 give white, and any other index gives
			// black.
			int rgb = index >= 0 && index < 8 ? standardPalette[index] : index >= 8 && index < 64 ? standardPalette[index - 8]
				: index == 65 || index == 80 ? 0xFFFFFF : 0;
			// Splits 0xRRGGBB into its channels; for example, 0xFFFFFF gives (255, 255, 255).
			return Color.FromArgb(rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF);
		}

		/// <summary>エラー番号のメッセージを返します。</summary>
		public static string GetErrorMessage(ErrorNo errorNo)
		{
			switch (errorNo)
			{
				case ErrorNo.Ok: return "正常に終了しました。";
				case ErrorNo.ViewerSpecDocument: return "ビューアにドキュメントが指定されていません。";
				case ErrorNo.ViewerRunning: return "ビューアが処理中です。";
				case ErrorNo.SpecDocument: return "ドキュメントが指定されていないか、出力するページがありません。";
				case ErrorNo.Running: return "印刷または保存の処理中です。";
				case ErrorNo.ReportDefLessthan: return "帳票のシートがありません。";
				case ErrorNo.Run: return "処理が中断されたか、失敗しました。";
				case ErrorNo.Continue: return "処理を続けます。";
				case ErrorNo.Auto: return "自動で処理します。";
				case ErrorNo.NotFoundFile: return "ファイルが見つからないか、読み書きできません。";
				case ErrorNo.NotFoundExcel: return "Excel がインストールされていません。";
				case ErrorNo.xlsxNotSupportedOldExcel: return "この Excel は xlsx 形式のファイルに対応していません。";
				case ErrorNo.NotFoundPrinter: return "プリンタが見つかりません。";
				// Unknown values still produce a message that carries their numeric value.
				default: return "不明なエラーです。（" + (int)errorNo + "）";
			}
		}
	}
}
