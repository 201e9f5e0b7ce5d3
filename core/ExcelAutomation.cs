/*
 * Drives Excel through late-bound COM. The constructor starts a hidden Excel with alerts turned
 * off, or leaves it absent if Excel cannot start, and IsRunning reports which case applies. Only
 * one workbook is held at a time: Open closes the previous one, and Calculate, Save and PrintOut
 * act on the open one. Clear closes the book without saving, and Dispose also quits Excel. COM
 * objects fetched along the way are released through Release.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// Excel を遅延バインディング（COM）で操作します。
	/// </summary>
	public class ExcelAutomation : IDisposable
	{
		/// <summary>
		/// 進捗通知のイベントハンドラです。true を返すと処理を中断します。
		/// </summary>
		public delegate bool AutomationProgressEventHandler(object sender, AutomationProgressEventArgs e);

		/// <summary>保存・印刷の進捗を通知します。</summary>
		public event AutomationProgressEventHandler AutomationProgress;

		/// <summary>
		/// Null when Excel could not be started; every method except Version, Clear and Dispose
		/// assumes it is set.
		/// </summary>
		private dynamic app;
		/// <summary>
		/// The single open workbook, or null.
		/// </summary>
		private dynamic book;

		/// <summary>
		/// Excel を起動します。起動できないときは Excel なしの状態になります。
		/// </summary>
		public ExcelAutomation()
		{
			try
			{
				// Throws when the ProgID is missing or Excel cannot start; the catch then leaves
				// app null.
				app = Interaction.CreateObject("Excel.Application");
				app.Visible = false;
				// With alerts off, closing or saving does not stop at a prompt.
				app.DisplayAlerts = false;
			}
			catch
			{
				app = null;
			}
		}

		/// <summary>Excel がインストールされている（ProgID が登録されている）</summary>
		public static bool IsInstalled
		{
			get
			{
				try
				{
					// Only checks that the ProgID is registered; it does not prove that Excel can
					// start.
					using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("Excel.Application"))
						return key != null;
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>Excel を起動できた</summary>
		internal bool IsRunning { get { return app != null; } }

		/// <summary>
		/// 起動している Excel のバージョン（16.0 など）を返します。Excel がなければ 0 です。
		/// </summary>
		public double Version()
		{
			// Uses the invariant culture so that "16.0" parses with a dot under any regional
			// settings.
			return app == null ? 0 : double.Parse((string)app.Version, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 進捗を通知します。いずれかのハンドラが true を返すと true（中断）を返します。
		/// </summary>
		internal bool OnProgress(ProgressType type, int count, int total)
		{
			if (AutomationProgress == null)
				return false;
			var e = new AutomationProgressEventArgs(type, count, total);
			// Calls the handlers one by one to read each return value. The first handler that
			// returns true stops the loop, and the later handlers are not called.
			foreach (AutomationProgressEventHandler handler in AutomationProgress.GetInvocationList())
			{
				if (handler(this, e))
					return true;
			}
			return false;
		}

		/// <summary>ブックを開きます（開いているブックは閉じます）。</summary>
		internal void Open(string fileName)
		{
			Clear();
			dynamic books = app.Workbooks;
			// Excel runs as a separate process, so the path is made absolute first.
			book = books.Open(Path.GetFullPath(fileName));
			// The Workbooks collection is released at once, while the opened book is kept.
			Release(books);
		}

		/// <summary>開いているブックをすべて再計算します。</summary>
		internal void Calculate()
		{
			app.CalculateFull();
		}

		/// <summary>
		/// 開いているブックを保存します。fileName を指定すると format（56 = xls、51 = xlsx）で別のファイルに保存します。
		/// </summary>
		internal void Save(string fileName = null, int format = 0)
		{
			if (fileName == null)
				book.Save();
			else
				book.SaveAs(Path.GetFullPath(fileName), format);
		}

		/// <summary>
		/// 開いているブックのシート（1 から）のページ from から to を copies 部、printer（空は通常使うプリンタ）に印刷します。
		/// </summary>
		internal void PrintOut(int sheet, int from, int to, int copies, string printer)
		{
			dynamic sheets = book.Worksheets;
			dynamic worksheet = sheets[sheet];
			// Passes from, to and copies, with preview off. Type.Missing leaves the printer
			// argument unset, so Excel uses its current printer.
			worksheet.PrintOut(from, to, copies, false, string.IsNullOrEmpty(printer) ? Type.Missing : printer);
			Release(worksheet);
			Release(sheets);
		}

		/// <summary>
		/// 開いているブックを保存せずに閉じます。
		/// </summary>
		public void Clear()
		{
			if (book == null)
				return;
			try
			{
				// Closes without saving changes. Errors are ignored so the object is still
				// released and cleared.
				book.Close(false);
			}
			catch
			{
				;
			}
			Release(book);
			book = null;
		}

		/// <summary>
		/// ブックを閉じ、Excel を終了して解放します。
		/// </summary>
		public void Dispose()
		{
			Clear();
			if (app == null)
				return;
			try
			{
				app.Quit();
			}
			catch
			{
				;
			}
			Release(app);
			app = null;
		}

		private static void Release(object comObject)
		{
			// Skips objects that are not COM wrappers, such as a null reference.
			if (Marshal.IsComObject(comObject))
				Marshal.FinalReleaseComObject(comObject);
		}
	}
}
