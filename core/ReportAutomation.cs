/*
 * Links a Document to Excel for recalculating, saving and printing. Run starts Excel if needed,
 * opens a file, fully recalculates it, runs an action, and always closes the book afterwards.
 * WithReport first writes the whole document to a temporary file and deletes it when done. Save
 * works on an existing file in place, while SaveAs and PrintOut work on such a temporary copy.
 * Errors are returned as ErrorNo: NotFoundExcel when Excel cannot start and NotFoundFile for other
 * failures. Excel stays running between calls until CloseExcelAutomation.
 */
using System;
using System.IO;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// ドキュメントの Excel 連動（Excel による再計算・保存・印刷）を行います。
	/// </summary>
	public class ReportAutomation
	{
		/// <summary>
		/// Set through the Document property, which must happen before the save and print methods
		/// are used.
		/// </summary>
		private Document document;

		/// <summary>対象のドキュメント</summary>
		public Document Document { set { document = value; } }
		/// <summary>使用中の Excel</summary>
		public ExcelAutomation ExcelAutomation { get; set; }
		/// <summary>ビューアの全ページ数（0 はシートのページ数の合計）</summary>
		public int AllPage { private get; set; }
		/// <summary>Excel で印刷するプリンタ名（空は通常使うプリンタ）</summary>
		public string PrinterName { private get; set; }

		/// <summary>Excel で開いているブックを閉じます。</summary>
		public void Clear()
		{
			if (ExcelAutomation != null)
				ExcelAutomation.Clear();
		}

		/// <summary>Excel がなければ起動します。</summary>
		public void InitExcelAutomation()
		{
			if (ExcelAutomation == null)
				ExcelAutomation = new ExcelAutomation();
		}

		/// <summary>Excel を終了します。</summary>
		public void CloseExcelAutomation()
		{
			if (ExcelAutomation != null)
				ExcelAutomation.Dispose();
			// Cleared so that a later call starts a new Excel.
			ExcelAutomation = null;
		}

		/// <summary>保存した帳票ファイルを Excel で開き、再計算して保存します。</summary>
		public ErrorNo Save(string fileName)
		{
			return Run(fileName, excel =>
			{
				excel.Save();
				return ErrorNo.Ok;
			});
		}

		/// <summary>
		/// シートの作業ファイルを Excel で開き、再計算して保存します（値は Document.ReadData で読み直します）。
		/// 作業ファイルがまだない（fileName が ""、Ol モード）ときは、viewData のシートの作業ファイルを先に書き出します。
		/// </summary>
		public ErrorNo Save(string fileName, ViewData viewData)
		{
			// Is -1 when viewData is not in this document; fileName is then used as it is.
			int sheetNo = document.ViewData.IndexOf(viewData);
			if (fileName.Length == 0 && sheetNo >= 0)
			{
				try
				{
					document.Save(sheetNo);
				}
				catch
				{
					// An exception while writing the work file is reported as NotFoundFile.
					return ErrorNo.NotFoundFile;
				}
				fileName = document.ReportInfo[sheetNo].fileName;
			}
			return Save(fileName);
		}

		/// <summary>帳票を Excel で開き、再計算して指定した形式で保存します。</summary>
		public ErrorNo SaveAs(string fileName, ExcelVersion version)
		{
			return WithReport(work => Run(work, excel =>
			{
				// The result is written to fileName, and the temporary copy is deleted afterwards.
				excel.Save(fileName, version == ExcelVersion.Excel2003 ? 56 : 51);
				return ErrorNo.Ok;
			}));
		}

		/// <summary>
		/// 全体のページ範囲 pageInfo（FromTo の書式）のページを、シートごとに Excel で copies 部印刷します。
		/// </summary>
		public ErrorNo PrintOut(string pageInfo, int copies)
		{
			// With AllPage at 0, the total is the sum of the sheets' page counts; for example,
			// sheets of 3 and 2 pages give 5.
			int allPage = AllPage;
			if (allPage == 0)
				foreach (ReportInfo info in document.ReportInfo)
					allPage += info.realPageCount;
			var range = new FromTo(pageInfo);
			int total = 0;
			// Counts the selected pages so progress can report a total. First then rewinds the
			// cursor that Check advanced.
			for (int page = 1; page <= allPage; page++)
				if (range.Check(page))
					total++;
			range.First();
			return WithReport(work => Run(work, excel =>
			{
				// top is the number of report pages on the sheets before this one.
				int count = 0, top = 0;
				for (int sheet = 0; sheet < document.ReportInfo.Count; sheet++)
				{
					ReportInfo info = document.ReportInfo[sheet];
					var sheetPages = new FromTo(info.pageInfo);
					// 帳票の n 番目のページは、シートの pageInfo が選ぶ n 番目のページです。
					for (int page = 1, real = 0; page <= info.realPageCount && top + page <= allPage; page++)
					{
						// Moves real to the next page that the sheet's pageInfo selects. With
						// pageInfo "2,4", report page 1 prints sheet page 2 and page 2 prints
						// sheet page 4. The cap ends the search when nothing more is selected.
						do
							real++;
						while (!sheetPages.Check(real) && real < 99999999);
						// real has already advanced, so skipped pages keep the mapping aligned.
						if (!range.Check(top + page))
							continue;
						// A handler that asks to stop ends printing with Run. Run's finally block
						// still closes the book.
						if (excel.OnProgress(ProgressType.Print, ++count, total))
							return ErrorNo.Run;
						// Excel numbers worksheets from 1.
						excel.PrintOut(sheet + 1, real, real, copies, PrinterName);
					}
					top += info.realPageCount;
				}
				return ErrorNo.Ok;
			}));
		}

		/// <summary>
		/// インストールされている Excel のメジャーバージョンを返します。Excel がなければ 0 です。
		/// </summary>
		public static int GetExcelAppVersion()
		{
			try
			{
				using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer"))
					return Convert.ToInt32(((string)key.GetValue("")).Split('.')[2]);
			}
			catch
			{
				;
			}
			// Tries versioned ProgIDs from 16 down to 8 and returns the first one found.
			for (int i = 16; i >= 8; i--)
			{
				try
				{
					if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application." + i) != null)
						return i;
				}
				catch
				{
					;
				}
			}
			return 0;
		}

		// ドキュメントを一時ファイルに保存して action に渡し、後で削除します。
		private ErrorNo WithReport(Func<string, ErrorNo> action)
		{
			// The extension follows the document's file type, so Excel opens the file in the
			// matching format.
			string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + document.ExcelFileType);
			try
			{
				document.Save(work);
				return action(work);
			}
			catch
			{
				return ErrorNo.NotFoundFile;
			}
			finally
			{
				// Runs after the action finishes, whether it succeeded or failed.
				File.Delete(work);
			}
		}

		// fileName を Excel で開いて再計算し、action を実行して閉じます。
		private ErrorNo Run(string fileName, Func<ExcelAutomation, ErrorNo> action)
		{
			InitExcelAutomation();
			// If Excel failed to start, the failed instance stays assigned, so later calls return
			// NotFoundExcel until CloseExcelAutomation.
			if (!ExcelAutomation.IsRunning)
				return ErrorNo.NotFoundExcel;
			try
			{
				ExcelAutomation.Open(fileName);
				// Every formula is recalculated before the action saves or prints.
				ExcelAutomation.Calculate();
				return action(ExcelAutomation);
			}
			catch
			{
				return ErrorNo.NotFoundFile;
			}
			finally
			{
				// The book is closed without saving in every case, so the next Run opens its file
				// fresh.
				ExcelAutomation.Clear();
			}
		}
	}
}
