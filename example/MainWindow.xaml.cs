/*
 * Opens the workbook named by the first command-line argument, or sample.xlsx beside the
 * executable, into a Document, closes it, and gives it to the viewer.
 */
using System;
using System.IO;
using System.Windows;

namespace JalvoRia.VBReport.Example
{
	/// <summary>
	/// コマンドラインで指定したブック（省略時は sample.xlsx）をビューアに表示するウィンドウです。
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();

			var args = Environment.GetCommandLineArgs();
			var fileName = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.xlsx");

			var doc = new Document();
			doc.Open(fileName);
			doc.Close();
			viewer.Document = doc;
		}
	}
}
