// A stand-in for Excel's automation object, used for tests: found by CreateObject("Excel.Application")
// under Mono, it does the work with NPOI and records print requests instead of printing.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace ExcelStandIn
{
	/// <summary>Excel.Application の代わりです。</summary>
	[ProgId("Excel.Application"), ComVisible(true)]
	public class Application
	{
		/// <summary>受け付けた印刷の記録（テストが読みます）</summary>
		public static readonly List<PrintRequest> Prints = new List<PrintRequest>();

		public bool Visible { get; set; }
		public bool DisplayAlerts { get; set; }
		/// <summary>
		/// Always "16.0" in this stub; Excel reports its own installed version.
		/// </summary>
		public string Version { get { return "16.0"; } }
		public Workbooks Workbooks { get; } = new Workbooks();

		/// <summary>開いているブックの数式をすべて計算します。</summary>
		public void CalculateFull()
		{
			foreach (Workbook book in Workbooks.List)
				book.Book.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
		}

		public void Quit()
		{
			Workbooks.List.Clear();
		}
	}

	/// <summary>印刷の記録です。</summary>
	public class PrintRequest
	{
		public string Sheet;
		public int From, To, Copies;
		public string Printer;
	}

	/// <summary>Workbooks の代わりです。</summary>
	public class Workbooks
	{
		internal readonly List<Workbook> List = new List<Workbook>();

		/// <summary>ブックを開きます。</summary>
		public Workbook Open(string fileName)
		{
			var book = new Workbook(this, fileName);
			List.Add(book);
			return book;
		}
	}

	/// <summary>Workbook の代わりです。</summary>
	public class Workbook
	{
		private readonly Workbooks owner;
		private readonly string fileName;
		internal readonly IWorkbook Book;

		internal Workbook(Workbooks owner, string fileName)
		{
			this.owner = owner;
			this.fileName = fileName;
			Book = WorkbookFactory.Create(new MemoryStream(File.ReadAllBytes(fileName)));
		}

		public Worksheets Worksheets { get { return new Worksheets(Book); } }

		public void Save()
		{
			Write(Book, fileName);
		}

		/// <summary>format 56 は xls、51 は xlsx で保存します。</summary>
		public void SaveAs(string fileName, int format)
		{
			// Any format other than 56 is written as xlsx here, while Excel writes each file
			// format its number names.
			IWorkbook target = format == 56 ? new HSSFWorkbook() : (IWorkbook)new XSSFWorkbook();
			if (target.GetType() == Book.GetType())
				target = Book;
			else
			{
				Copy(Book, target);
				target.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
			}
			Write(target, fileName);
		}

		/// <summary>
		/// saveChanges is ignored and nothing is written; Excel saves the book first when it is
		/// true.
		/// </summary>
		public void Close(bool saveChanges)
		{
			owner.List.Remove(this);
		}

		private static void Write(IWorkbook book, string fileName)
		{
			using (var stream = new FileStream(fileName, FileMode.Create))
				book.Write(stream, true);
		}

		// 形式を変えるときは値と数式だけを写します。
		private static void Copy(IWorkbook from, IWorkbook to)
		{
			for (int i = 0; i < from.NumberOfSheets; i++)
			{
				ISheet source = from.GetSheetAt(i), sheet = to.CreateSheet(source.SheetName);
				foreach (IRow row in source)
				{
					IRow newRow = sheet.CreateRow(row.RowNum);
					foreach (ICell cell in row)
					{
						ICell newCell = newRow.CreateCell(cell.ColumnIndex);
						switch (cell.CellType)
						{
							case CellType.Formula: newCell.SetCellFormula(cell.CellFormula); break;
							case CellType.Numeric: newCell.SetCellValue(cell.NumericCellValue); break;
							case CellType.String: newCell.SetCellValue(cell.StringCellValue); break;
							case CellType.Boolean: newCell.SetCellValue(cell.BooleanCellValue); break;
						}
					}
				}
			}
		}
	}

	/// <summary>Worksheets の代わりです。</summary>
	public class Worksheets
	{
		private readonly IWorkbook book;

		internal Worksheets(IWorkbook book)
		{
			this.book = book;
		}

		/// <summary>シート（1 からの番号または名前）です。</summary>
		public Worksheet this[object index]
		{
			get { return new Worksheet(index is string name ? book.GetSheet(name) : book.GetSheetAt((int)index - 1)); }
		}
	}

	/// <summary>Worksheet の代わりです。</summary>
	public class Worksheet
	{
		private readonly ISheet sheet;

		internal Worksheet(ISheet sheet)
		{
			this.sheet = sheet;
		}

		public string Name { get { return sheet.SheetName; } }

		/// <summary>印刷の代わりに Application.Prints に記録します。</summary>
		public void PrintOut(object from, object to, object copies, object preview, object activePrinter)
		{
			Application.Prints.Add(new PrintRequest { Sheet = Name, From = (int)from, To = (int)to, Copies = (int)copies, Printer = activePrinter as string });
		}
	}
}
