/*
 * Collects print options in a modal WPF window for a viewer control. The caller sets CopyCount,
 * ExcelMode, PrintType and ShowUseExcelPrint before showing the dialog, and Window_Loaded copies
 * them into the controls. The print button reads the controls back into the fields, turns the
 * chosen radio button into a page string, and closes with DialogResult true. The printer button
 * passes the copy count to the viewer, opens its printer setup, and shows any changed values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// 印刷設定ウィンドウ(Wpf)
	/// </summary>
	public partial class PrintSetDialog : Window
	{
		/// <summary>
		/// Page range string, set only when Print is pressed.
		/// </summary>
		private string printPage = "1";
		private int copyCount = 1;
		private bool excelMode = false;
		private PrintType printType = PrintType.All;
		private bool showUseExcelPrint = false;

		private ViewerControl viewer;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parent">親フォーム</param>
		public PrintSetDialog(ViewerControl parent)
		{
			this.InitializeComponent();
			viewer = parent;
		}

		/// <summary>
		/// 印刷ページ
		/// </summary>
		internal string PrintPage
		{
			get { return printPage; }
		}
		/// <summary>
		/// 印刷部数
		/// </summary>
		internal int CopyCount
		{
			get { return copyCount; }
			set { copyCount = value; }
		}
		/// <summary>
		/// エクセルモード
		/// </summary>
		internal bool ExcelMode
		{
			get { return excelMode; }
			set { excelMode = value; }
		}
		/// <summary>
		/// 印刷設定
		/// </summary>
		internal PrintType PrintType
		{
			get { return printType; }
			set { printType = value; }
		}
		/// <summary>
		/// 印刷タイプを有効にするか
		/// </summary>
		internal bool ShowUseExcelPrint
		{
			set { showUseExcelPrint = value; }
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			labelPrinterName.Content = viewer.PrinterName;
			checkExcelMode.IsChecked = excelMode;

			textCopyCount.Text = copyCount.ToString();
			textPage.Text = printPage;
			// Only the Set case enables the page text box here.
			switch (printType)
			{
				case PrintType.All:
					radioAllPage.IsChecked = true;
					break;
				case PrintType.View:
					radioViewPage.IsChecked = true;
					break;
				case PrintType.Set:
					radioSetPage.IsChecked = true;
					textPage.IsEnabled = true;
					break;
			}
			// The Excel checkbox is hidden unless Excel is installed and ShowUseExcelPrint was set
			// true before the window loaded.
			if (ExcelAutomation.IsInstalled == false || showUseExcelPrint == false)
			{
				checkExcelMode.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		private void buttonSetPrinter_Click(object sender, RoutedEventArgs e)
		{
			copyCount = 1;
			// A non-numeric copy count ends the handler with no message, so nothing is sent to the
			// viewer.
			try { copyCount = Convert.ToInt32(textCopyCount.Text); }
			catch { return; }
			viewer.CopyCount = copyCount;
			// On success the viewer may have changed the copies or the printer, so both are shown
			// again.
			if (viewer.SetPrinter(true, viewer.PrinterName, true))
			{
				textCopyCount.Text = viewer.CopyCount.ToString();
				labelPrinterName.Content = viewer.PrinterName;
			}
		}

		private void buttonPrint_Click(object sender, RoutedEventArgs e)
		{
			copyCount = 1;

			try { copyCount = Convert.ToInt32(textCopyCount.Text); }
			catch { return; }

			if (radioAllPage.IsChecked == true)
			{
				// All pages is sent as the range 1 to 999999.
				printPage = "1-999999";
			}
			else if (radioViewPage.IsChecked == true)
			{
				// An empty string stands for the page currently shown in the viewer.
				printPage = "";
			}
			else
			{
				printPage = textPage.Text;
			}
			excelMode = checkExcelMode.IsChecked.Value;
			this.DialogResult = true;
			this.Close();
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void textPage_KeyDown(object sender, KeyEventArgs e)
		{
			// Typing in the page box selects the specified-pages option, but Tab does not, so
			// moving focus through the box leaves the choice alone.
			if (e.Key != Key.Tab)
			{
				radioSetPage.IsChecked = true;
			}
		}
		
	}
}
