/*
 * Hosts a report preview with a toolbar and status bar, and drives printing, PDF output and Excel
 * saving for the Document assigned to it. Setting Document starts Run on a worker thread, which
 * lays out each sheet's ViewData through View.MakeItem and appends PageData entries to pageArray
 * under a lock. Meanwhile a 10 ms timer on the UI thread pulls the wanted page into the preview
 * until layout ends and viewerStatus returns to Idling. Page and zoom changes go through SetPage,
 * SetInternalPage, SetZoom, SetInternalZoom and ReCalcZoom, which keep viewPage, currentPage,
 * nowPage and the zoom fields in step with View, WpfView and the preview control. Output methods
 * wait in SyncOutputBefore and set excelApplicationRun, then either hand the work to
 * document.Automation in Excel mode or render pages themselves as XPS print jobs or through
 * View.SavePdf. Printer settings are cached in fields and copied into the current PrintTicket, and
 * paper sizes come from the printer driver through DeviceCapabilities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using Microsoft.Win32;
using Forms = System.Windows.Forms;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// レポートビューアを提供するユーザコントロールです。
	/// </summary>
	public partial class ViewerControl : UserControl, IComponentConnector
	{
		/// <summary>
		/// Holds the same Document as wpfView and the preview control. It lays out sheets in Run
		/// through MakeItem and renders PDF output in SavePdfExecute. It also raises PDFPageSaved,
		/// which view_PDFPageSaved turns into progress and stop requests.
		/// </summary>
		private View view;
		/// <summary>
		/// Draws preview and print pages. Its zoom, DPI, page and ReCalc flag are set from here
		/// before each draw, and the preview control receives it as WPFView.
		/// </summary>
		private WpfView wpfView;
		/// <summary>
		/// GDI+ surface over the device context in hdc. ChangeDevice and SetPrinter dispose and
		/// rebuild it whenever the printer changes, and it is handed to view and wpfView for
		/// measuring and drawing.
		/// </summary>
		private System.Drawing.Graphics graphics;
		private Document document;
		/// <summary>
		/// ViewData of the sheet that holds the page now shown. It is null until the first page is
		/// reached and again after Clear, and most toolbar handlers treat null as nothing to show.
		/// </summary>
		private ViewData viewData;
		/// <summary>
		/// Excel automation kept between operations. Each Excel step hands it to
		/// document.Automation when that has none, then takes back whatever InitExcelAutomation
		/// leaves there. It is disposed once CloseExcelAutomation has cleared the automation's own
		/// copy.
		/// </summary>
		private ExcelAutomation excelAutomation;

		/// <summary>
		/// Printer settings object built with this control as its argument and exposed through the
		/// Printer property.
		/// </summary>
		private Printer printer;

		// Print
		private LocalPrintServer localPrintServer;
		/// <summary>
		/// Queue and ticket of the selected printer. SetPrinterInfo copies the cached settings
		/// below into printTicket before each use, so between operations the fields, not the
		/// ticket, hold the chosen settings.
		/// </summary>
		private PrintQueue printQueue;
		private PrintTicket printTicket;
		/// <summary>
		/// Number of local print queues counted by GetDefaultPrinterInfo. Zero makes SetPrinter
		/// return false, stops Run before any layout and makes timer_Tick skip all of its view
		/// updates.
		/// </summary>
		private int printerCount;
		private string printerName = "";
		/// <summary>
		/// Cached ticket values. They are nullable, so a setting the ticket left unset stays unset
		/// when it is copied back into a ticket.
		/// </summary>
		private Duplexing? duplexing;
		private PageResolution pageResolution;
		private Collation? collation;
		private OutputColor? outputColor;
		private InputBin? inputBin;
		/// <summary>
		/// Pages per print job as set through JobPages, where 0 means no limit. internalJobPages is
		/// the value the print loop actually uses; SetInternalJobPages derives it from jobPages and
		/// duplexing.
		/// </summary>
		private int jobPages = 1;
		private int internalJobPages = 1;

		private ProgressDialog progressDialog;
		private SaveFileDialog saveFileDialog;
		/// <summary>
		/// Windows Forms timer that runs timer_Tick on the UI thread every 10 ms while layout is in
		/// progress. Each tick moves the preview onto pages as Run produces them.
		/// </summary>
		private Forms.Timer timer;

		/// <summary>
		/// Device context of the selected printer, or of the fallback empty-name device. It is
		/// released and recreated together with graphics, and GetDeviceCaps reads DPI and printable
		/// margins from it.
		/// </summary>
		private Hdc hdc;
		/// <summary>
		/// Page range parsed from the print page text. PrintOutExecute builds it and FetchPrintPage
		/// walks through it.
		/// </summary>
		private FromTo fromTo;

		/// <summary>
		/// Printer resolution used for layout and printing. It comes from the ticket's
		/// PageResolution when that gives both axes, otherwise from LOGPIXELSX and LOGPIXELSY of a
		/// printer device context. Internal zoom values are expressed against it, so 100 percent at
		/// 600 dpi is stored as 96 * 100 / 600 = 16.
		/// </summary>
		private int dpiX;
		private int dpiY;
		/// <summary>
		/// Screen resolution, read once in the constructor and passed to wpfView.SetDisplayDpi.
		/// </summary>
		private int displayDpiX;
		private int displayDpiY;

		/// <summary>
		/// Pixels kept free for a scrollbar and border when fitting the page. Fit modes subtract it
		/// from the view size, and ReCalcZoom subtracts it once more for each scrollbar it expects.
		/// </summary>
		private const int scrollMargin = 16;

		private const int offsetX = 8;
		private const int offsetY = 8;

		// Win32 Printer APIs
		private const int DC_PAPERS = 2;
		/// <summary>
		/// With DC_PAPERS above, these select the lists DeviceCapabilities fills. GetPaperInfo
		/// reads paper kinds as 16-bit values, sizes as pairs of 32-bit values and names as 64-byte
		/// ANSI strings.
		/// </summary>
		private const int DC_PAPERSIZE = 3;
		private const int DC_PAPERNAMES = 16;

		/// <summary>
		/// GetDeviceCaps indexes for printable size, logical pixels per inch, full physical page
		/// size and the offset of the printable area; ChangeDevice combines them into invalidArea.
		/// </summary>
		private const int HORZRES = 8;
		private const int VERTRES = 10;
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		private const int PHYSICALWIDTH = 110;
		private const int PHYSICALHEIGHT = 111;
		private const int PHYSICALOFFSETX = 112;
		private const int PHYSICALOFFSETY = 113;

		/// <summary>
		/// Page number shown in the toolbar, 1-based across all sheets. SetPage reloads sheet data
		/// only when the requested page differs from this value.
		/// </summary>
		private int viewPage = 1;
		/// <summary>
		/// Zoom as last requested through SetZoom. It is either a percent from 20 to 600, or -1, -2
		/// or -3 for fit whole page, fit width and fit height.
		/// </summary>
		private int viewZoom = 100;

		/// <summary>
		/// Internal zoom handed to wpfView.SetZoom. It is expressed against dpiX rather than the
		/// screen, so 100 percent at dpiX 600 is stored as 16.
		/// </summary>
		private int zoom = 100;
		/// <summary>
		/// Argument of the last SetInternalZoom or ReCalcZoom call, fit codes included.
		/// SavePdfExecute and SetInternalPage re-apply it to rebuild the zoom for a new page.
		/// </summary>
		private int zoom2 = 100;
		/// <summary>
		/// Zoom in screen percent after fit modes are resolved, capped at 600. The zoom buttons
		/// step it by 10, and InternalViewZoom returns it.
		/// </summary>
		private int zoom3 = 100;
		/// <summary>
		/// Negative while a fit mode is active and the dpi-scaled zoom otherwise. GetInternalZoom2
		/// uses it to tell a fit request from a fixed percent.
		/// </summary>
		private int zoom4 = 100;
		/// <summary>
		/// While printing, the save* fields hold the preview's state and the plain fields hold the
		/// print loop's state. SetInternalPage, SetInternalZoom and ReCalcZoom swap the preview
		/// state in and back out.
		/// </summary>
		private int saveZoom = 100;
		/// <summary>
		/// Copies per print. It is set from the default ticket, the print dialogs and PrintOut, and
		/// Clear resets it to 1.
		/// </summary>
		private int copyCount;

		/// <summary>
		/// Page number inside the current sheet, taken from pageArray. view.ViewPage and
		/// wpfView.ViewPage are set from it.
		/// </summary>
		private int nowPage;
		/// <summary>
		/// 1-based index into pageArray of the page being shown. It may run ahead of allPage while
		/// Run is still adding pages.
		/// </summary>
		private int currentPage;
		/// <summary>
		/// Total pages laid out so far. Run resets and grows it under lock (pageArray), and it is
		/// final only once viewerStatus returns to Idling.
		/// </summary>
		private int allPage;
		/// <summary>
		/// Pages already drawn for printing and the number of pages the range selects; both go to
		/// SetProgress as progress and total.
		/// </summary>
		private int printPage;
		private int printMax;
		private int savePage;
		private int saveCurrentPage;

		/// <summary>
		/// Client area available for the page, computed by PreviewControl_SizeChanged after
		/// subtracting the toolbar and status bar. Fit modes and ReCalcZoom measure against it.
		/// </summary>
		private Size bounds;

		/// <summary>
		/// Printable-area margins in dpi units, built by ChangeDevice. X and Y are the left and top
		/// offsets, while Width and Height are the right and bottom unprintable bands, not the
		/// printable size.
		/// </summary>
		private System.Drawing.Rectangle invalidArea;
		private ViewData saveViewData;

		/// <summary>
		/// One entry per preview page across all sheets, mapping the global page index to its sheet
		/// and sheet-local page; filled by Run on a worker thread. Run and the UI thread take it
		/// under lock (pageArray).
		/// </summary>
		private List<PageData> pageArray = new List<PageData>();
		/// <summary>
		/// Raised by each Run under lock (pageArray); a Run whose number is no longer current was
		/// replaced by a device change and leaves pageArray and allPage to the newer one.
		/// </summary>
		private volatile int runGeneration;
		/// <summary>
		/// Page range text of the current print. GetPrintPage parses it again for each sheet.
		/// </summary>
		private string printPageInfo = "";

		/// <summary>
		/// Reads one capability of a device context; the constants above name the indexes used
		/// here.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		internal static extern int GetDeviceCaps(IntPtr hDC, int index);

		/// <summary>
		/// Called with a null output buffer it returns the number of entries; called with a buffer
		/// it fills that buffer. GetPaperInfo uses both forms.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint = "DeviceCapabilities")]
		static extern int DeviceCapabilities(string device, string port, int capability, IntPtr outputBuffer, IntPtr deviceMode);

		/// <summary>
		/// Paper list of the selected printer, filled by GetPaperInfo. The paper searches scan it
		/// and fall back to A4 when it is null or holds no match.
		/// </summary>
		private PaperInfo[] paperInfos;
		/// <summary>
		/// Running while Run lays out pages, Saving or Printing during output, and Idling
		/// otherwise. The Document setter, SyncOutputBefore and PageCount all check it or wait on
		/// it.
		/// </summary>
		private ViewerStatus viewerStatus = ViewerStatus.Idling;
		private string[] progressDescription = null;
		/// <summary>
		/// Set for the length of one tick. A tick that starts while an earlier tick is still inside
		/// DoEvents or a dialog therefore returns at once.
		/// </summary>
		private bool timerLock;
		/// <summary>
		/// Set while an output operation or a sheet reload drives Excel;
		/// SyncOutputBefore waits on it and SetInternalPage skips reloading while it is set.
		/// </summary>
		private bool excelApplicationRun;

		/// <summary>
		/// Passed to PrintSetDialog to show or hide its use-Excel choice.
		/// </summary>
		private bool showUseExcelPrint;

		/// <summary>
		/// Last error stored by SetError; storing Ok resets it. After a failed check, the public
		/// methods often return ErrorNo, which reads this field.
		/// </summary>
		private ErrorNo errorNo = ErrorNo.Ok;

		private string saveFileName = "";
		/// <summary>
		/// True once SetFilter has built an Excel-aware filter, so that PreviewControl_Loaded
		/// leaves the save dialog filter alone.
		/// </summary>
		private bool setFilter;
		private string saveMessage = "";
		private string printDocumentName = "VB-Report 10.0 for .NET Document";
		/// <summary>
		/// Requests one full repaint from timer_Tick once the shown sheet is complete. The Document
		/// setter and SetPrinter set it.
		/// </summary>
		private bool rePaint;

		private Window owner = null;

		private ErrorNo printFlg;
		private FixedDocument fixedDocument;
		private ViewData printPageViewData;
		private bool isPrinted = false;

		private bool showToolBar = true;
		private bool showStatusBar = true;
		private bool enableSaveButton = true;
		private bool enablePrintButton = true;
		private bool enableFirstButton = true;
		private bool enablePrevButton = true;
		private bool enableNextButton = true;
		private bool enableLastButton = true;
		private bool enableZoomButton = true;
		private bool enableAllButton = true;
		private bool enableAsideButton = true;
		private bool enableLengthButton = true;
		private bool isSaved = false;
		private bool isPdfSaved = false;
		/// <summary>
		/// True while SavePdfExecute renders through view.SavePdf. During that time SetPage,
		/// SetZoom, SetInternalPage, SetInternalZoom and ReCalcZoom return at once, so ticks and
		/// clicks pumped by DoEvents cannot move the view under the PDF output.
		/// </summary>
		private bool isPdfSaving = false;
		private bool showProgressDialog = true;
		private object syncLock = new object();
		/// <summary>
		/// Index into pageArray of the last page FetchPrintPage handed out; -1 means none yet.
		/// </summary>
		private int fetchPageNo = -1;

		private Canvas paperCanvas = new Canvas();

		private bool overFit = false;

		/// <summary>
		/// Which save formats the toolbar offers. SetFilter, SetToolStripMessage and the save
		/// button all read it.
		/// </summary>
		private SaveKind saveKind = SaveKind.All;

		private PrintType printType;

		private ToolBarIcon toolbarIcon = ToolBarIcon.MiddleIcon;
		private ToolBarIconType toolbarIconType;

		#region イベントの提供

		/// <summary>
		/// エラー発生時に発生する ReportErrorEventHandler デリゲードを表します。
		/// </summary>
		public event ReportErrorEventHandler Error;

		/// <summary>
		/// ReportErrorEventHandler デリゲード Error を発生させます。
		/// </summary>
		/// <param name="e">ReportErrorEventArgs クラスのインスタンス</param>
		protected virtual void OnError(ReportErrorEventArgs e)
		{
			// Raises Error only when a handler is attached; SetError calls this for every result
			// other than Ok.
			if (Error != null)
				Error(this, e);
		}

		public event ReportProgressEventHandler Progress;

		/// <summary>
		/// Raised in place of progress dialog updates when ShowProgressDialog is false. A handler
		/// can set Stop on the arguments to end the running operation, because SetProgress reads
		/// Stop back.
		/// </summary>
		protected virtual void OnProgress(ReportProgressEventArgs e)
		{
			if (Progress != null)
				Progress(this, e);
		}

		#endregion

		/// <summary>
		/// ViewerControl クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ViewerControl()
		{
			this.InitializeComponent();

			// View does layout and PDF output while WpfView draws. wpfView is given the same View
			// and becomes the preview control's renderer, and PDF page events from View feed
			// progress reporting.
			this.view = new View();
			view.PDFPageSaved += new View.PDFPageSavedEventHandler(view_PDFPageSaved);
			this.wpfView = new WpfView();
			wpfView.View = this.view;
			this.previewControl.WPFView = wpfView;
			this.printer = new Printer(this);

			// 保存ファイル用のダイアログ
			saveFileDialog = new SaveFileDialog();

			// 実行部制御用タイマー
			this.timer = new Forms.Timer();
			// The timer is created stopped. Only the Document setter, SetPrinter and a successful
			// Excel-mode SaveAs start it.
			this.timer.Interval = 10;
			this.timer.Tick += new EventHandler(timer_Tick);

			// プリンタ情報取得
			this.GetDefaultPrinterInfo();

			// 画面描画
			this.hdc = new Hdc("");
			// Display DPI comes from the device context Hdc builds for an empty name. That context
			// is released right away and hdc cleared, so ChangeDevice builds its own context
			// later.
			displayDpiX = GetDeviceCaps(this.hdc.HDC, LOGPIXELSX);
			displayDpiY = GetDeviceCaps(this.hdc.HDC, LOGPIXELSY);
			this.hdc.Release();
			this.hdc = null;
			GC.Collect();
			wpfView.SetDisplayDpi(displayDpiX, displayDpiY);

			// Disabled until a Document is assigned; the Document setter enables it and Clear
			// disables it again.
			this.IsEnabled = false;
		}

        /// <summary>
        /// Releases the Excel automation, the Graphics and the device context this control holds.
        /// The class does not implement IDisposable, so the host has to call this itself.
        /// </summary>
        public void Dispose()
        {
            if (this.excelAutomation != null)
                this.excelAutomation.Dispose();
            if (graphics != null)
                graphics.Dispose();
            if (this.hdc != null)
                this.hdc.Release();
        }

		#region アプリケーションに公開するプロパティ

		/// <summary>
        /// ツールバーを表示するかどうかを取得/設定します。
        /// </summary>
        [Category("ツールバー")]
        [Description("ツールバーを表示するかどうかを設定します。")]
        [DefaultValue(true)]
        public bool ShowToolBar
        {
            get
            {
                return this.showToolBar;
            }
            set
            {
                // The toolbar row is 32 plus 8 per ToolBarIcon step, so at step 2 it is 32 + 2 * 8
                // = 48. Hiding the toolbar sets the row height to 0 and disables the strip.
                this.showToolBar = this.toolStrip.IsEnabled = value;

                var height = value ? (32 + (int)this.toolbarIcon * 8).ToString() : "0";  // グリッドの高さ
                var converter = new GridLengthConverter();
                LayoutRoot.RowDefinitions[0].Height = (GridLength)converter.ConvertFromString(height);
            }
        }

        [Category("ツールバー")]
		[Description("ツールバーのアイコンのタイプを設定します")]
		[DefaultValue(ToolBarIconType.Type1)]
		public ToolBarIconType ToolBarIconType
        {
            get
            {
				return toolbarIconType;
            }
            set
            {
				// Only swaps the button images; sizes stay as the ToolBarIcon setter left them.
				toolbarIconType = value;
				SetToolBarIconImage();
			}
		}

		[Category("ツールバー")]
		[Description("ツールバーのアイコンのサイズを設定します")]
		[DefaultValue(ToolBarIcon.MiddleIcon)]
		public ToolBarIcon ToolBarIcon
		{
			get
			{
				return toolbarIcon;
			}
			set
			{
				toolbarIcon = value;

				// With the toolbar hidden only the value is stored. Button sizes and images are
				// applied the next time this setter runs while the toolbar is shown; ShowToolBar
				// uses the stored value only for the row height.
				if (this.showToolBar == false)
					return;

				// Uses the same row height formula as ShowToolBar, so both agree on 32 plus 8 per
				// step.
				var height = (32 + (int)this.toolbarIcon * 8).ToString();  // グリッドの高さ
				var converter = new GridLengthConverter();
				LayoutRoot.RowDefinitions[0].Height = (GridLength)converter.ConvertFromString(height);

				// ツールバーの高さ
				toolStrip.Height = 32 + (int)this.toolbarIcon * 8;

				double marginTop = 0d;
				double marginBottom = 0d;

				// Each case sets button and image sizes for its icon step and rewrites left and
				// right margins while keeping each control's top and bottom margin. In the small
				// and middle sizes, the page box, total label and zoom box get fixed vertical
				// margins.
				switch (toolbarIcon)
				{
					case ToolBarIcon.SmallIcon:

						// 保存ボタン
						toolStripSaveButton.Width = 24;
						toolStripSaveButton.Height = 24;
						toolStripSaveButtonImage.Width = 16;
						toolStripSaveButtonImage.Height = 16;
						marginTop = toolStripSaveButton.Margin.Top;
						marginBottom = toolStripSaveButton.Margin.Bottom;
						toolStripSaveButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator1.Margin.Top;
						marginBottom = toolStripSeparator1.Margin.Bottom;

						toolStripSeparator1.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 印刷ボタン
						toolStripPrintButton.FontSize = 6;
						toolStripPrintButton.Width = 24;
						toolStripPrintButton.Height = 24;
						toolStripPrintButtonImage.Width = 16;
						toolStripPrintButtonImage.Height = 16;
						marginTop = toolStripPrintButton.Margin.Top;
						marginBottom = toolStripPrintButton.Margin.Bottom;
						toolStripPrintButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator2.Margin.Top;
						marginBottom = toolStripSeparator2.Margin.Bottom;
						toolStripSeparator2.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 最初のページボタン
						toolStripFirstButton.Width = 24;
						toolStripFirstButton.Height = 24;
						toolStripFirstButtonImage.Width = 16;
						toolStripFirstButtonImage.Height = 16;
						marginTop = toolStripFirstButton.Margin.Top;
						marginBottom = toolStripFirstButton.Margin.Bottom;
						toolStripFirstButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 前ページボタン
						toolStripPrevButton.Width = 24;
						toolStripPrevButton.Height = 24;
						toolStripPrevButtonImage.Width = 16;
						toolStripPrevButtonImage.Height = 16;
						marginTop = toolStripPrevButton.Margin.Top;
						marginBottom = toolStripPrevButton.Margin.Bottom;
						toolStripPrevButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// ページテキストボックス
						toolStripPageTextBox.FontSize = 9;
						toolStripPageTextBox.Width = 60;
						marginTop = toolStripPageTextBox.Margin.Top;
						marginBottom = toolStripPageTextBox.Margin.Bottom;
						toolStripPageTextBox.Margin = new Thickness(0, 2, 0, 2);

						// 総ページ数ラベル
						labelTotalPage.FontSize = 9;
						labelTotalPage.Width = 65;
						marginTop = labelTotalPage.Margin.Top;
						marginBottom = labelTotalPage.Margin.Bottom;
						labelTotalPage.Margin = new Thickness(0, 2, 0, 2);


						// 次ページボタン
						toolStripNextButton.Width = 24;
						toolStripNextButton.Height = 24;
						toolStripNextButtonImage.Width = 16;
						toolStripNextButtonImage.Height = 16;
						marginTop = toolStripNextButton.Margin.Top;
						marginBottom = toolStripNextButton.Margin.Bottom;
						toolStripNextButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 最後のページボタン
						toolStripLastButton.Width = 24;
						toolStripLastButton.Height = 24;
						toolStripLastButtonImage.Width = 16;
						toolStripLastButtonImage.Height = 16;
						marginTop = toolStripLastButton.Margin.Top;
						marginBottom = toolStripLastButton.Margin.Bottom;
						toolStripLastButton.Margin = new Thickness(0, marginTop, 0, marginBottom);


						// セパレータ
						marginTop = toolStripSeparator3.Margin.Top;
						marginBottom = toolStripSeparator3.Margin.Bottom;
						toolStripSeparator3.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縮小ボタン
						toolStripZoomOutButton.Width = 24;
						toolStripZoomOutButton.Height = 24;
						toolStripZoomOutButtonImage.Width = 16;
						toolStripZoomOutButtonImage.Height = 16;
						marginTop = toolStripZoomOutButton.Margin.Top;
						marginBottom = toolStripZoomOutButton.Margin.Bottom;
						toolStripZoomOutButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 拡大ボタン
						toolStripZoomInButton.Width = 24;
						toolStripZoomInButton.Height = 24;
						toolStripZoomInButtonImage.Width = 16;
						toolStripZoomInButtonImage.Height = 16;
						marginTop = toolStripZoomInButton.Margin.Top;
						marginBottom = toolStripZoomInButton.Margin.Bottom;
						toolStripZoomInButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// ズームコンボボックス
						toolStripZoomComboBox.FontSize = 9;
						toolStripZoomComboBox.Width = 115;
						marginTop = toolStripZoomComboBox.Margin.Top;
						marginBottom = toolStripZoomComboBox.Margin.Bottom;
						toolStripZoomComboBox.Margin = new Thickness(0, 1, 0, 1);

						// 全体ボタン
						toolStripAllButton.Width = 24;
						toolStripAllButton.Height = 24;
						toolStripAllButtonImage.Width = 16;
						toolStripAllButtonImage.Height = 16;
						marginTop = toolStripAllButton.Margin.Top;
						marginBottom = toolStripAllButton.Margin.Bottom;
						toolStripAllButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 横に合わせるボタン
						toolStripAsideButton.Width = 24;
						toolStripAsideButton.Height = 24;
						toolStripAsideButtonImage.Width = 16;
						toolStripAsideButtonImage.Height = 16;
						marginTop = toolStripAsideButton.Margin.Top;
						marginBottom = toolStripAsideButton.Margin.Bottom;
						toolStripAsideButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦に合わせるボタン
						toolStripLengthButton.Width = 24;
						toolStripLengthButton.Height = 24;
						toolStripLengthButtonImage.Width = 16;
						toolStripLengthButtonImage.Height = 16;
						marginTop = toolStripLengthButton.Margin.Top;
						marginBottom = toolStripLengthButton.Margin.Bottom;
						toolStripLengthButton.Margin = new Thickness(0, marginTop, 0, marginBottom);


						break;
					case ToolBarIcon.MiddleIcon:
						// 保存ボタン
						toolStripSaveButton.Width = 32;
						toolStripSaveButton.Height = 32;
						toolStripSaveButtonImage.Width = 24;
						toolStripSaveButtonImage.Height = 24;
						marginTop = toolStripSaveButton.Margin.Top;
						marginBottom = toolStripSaveButton.Margin.Bottom;
						toolStripSaveButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator1.Margin.Top;
						marginBottom = toolStripSeparator1.Margin.Bottom;

						toolStripSeparator1.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 印刷ボタン
						toolStripPrintButton.Width = 32;
						toolStripPrintButton.Height = 32;
						toolStripPrintButtonImage.Width = 24;
						toolStripPrintButtonImage.Height = 24;
						marginTop = toolStripPrintButton.Margin.Top;
						marginBottom = toolStripPrintButton.Margin.Bottom;
						toolStripPrintButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator2.Margin.Top;
						marginBottom = toolStripSeparator2.Margin.Bottom;
						toolStripSeparator2.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 最初のページボタン
						toolStripFirstButton.Width = 32;
						toolStripFirstButton.Height = 32;
						toolStripFirstButtonImage.Width = 24;
						toolStripFirstButtonImage.Height = 24;
						marginTop = toolStripFirstButton.Margin.Top;
						marginBottom = toolStripFirstButton.Margin.Bottom;
						toolStripFirstButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 前ページボタン
						toolStripPrevButton.Width = 32;
						toolStripPrevButton.Height = 32;
						toolStripPrevButtonImage.Width = 24;
						toolStripPrevButtonImage.Height = 24;
						marginTop = toolStripPrevButton.Margin.Top;
						marginBottom = toolStripPrevButton.Margin.Bottom;
						toolStripPrevButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// ページテキストボックス
						toolStripPageTextBox.FontSize = 9;
						toolStripPageTextBox.Width = 60;
						marginTop = toolStripPageTextBox.Margin.Top;
						marginBottom = toolStripPageTextBox.Margin.Bottom;
						toolStripPageTextBox.Margin = new Thickness(0, 5, 0, 5);

						// 総ページ数ラベル
						labelTotalPage.FontSize = 9;
						labelTotalPage.Width = 65;
						marginTop = labelTotalPage.Margin.Top;
						marginBottom = labelTotalPage.Margin.Bottom;
						labelTotalPage.Margin = new Thickness(0, 5, 0, 5);


						// 次ページボタン
						toolStripNextButton.Width = 32;
						toolStripNextButton.Height = 32;
						toolStripNextButtonImage.Width = 24;
						toolStripNextButtonImage.Height = 24;
						marginTop = toolStripNextButton.Margin.Top;
						marginBottom = toolStripNextButton.Margin.Bottom;
						toolStripNextButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 最後のページボタン
						toolStripLastButton.Width = 32;
						toolStripLastButton.Height = 32;
						toolStripLastButtonImage.Width = 24;
						toolStripLastButtonImage.Height = 24;
						marginTop = toolStripLastButton.Margin.Top;
						marginBottom = toolStripLastButton.Margin.Bottom;
						toolStripLastButton.Margin = new Thickness(0, marginTop, 0, marginBottom);


						// セパレータ
						marginTop = toolStripSeparator3.Margin.Top;
						marginBottom = toolStripSeparator3.Margin.Bottom;
						toolStripSeparator3.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縮小ボタン
						toolStripZoomOutButton.Width = 32;
						toolStripZoomOutButton.Height = 32;
						toolStripZoomOutButtonImage.Width = 24;
						toolStripZoomOutButtonImage.Height = 24;
						marginTop = toolStripZoomOutButton.Margin.Top;
						marginBottom = toolStripZoomOutButton.Margin.Bottom;
						toolStripZoomOutButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 拡大ボタン
						toolStripZoomInButton.Width = 32;
						toolStripZoomInButton.Height = 32;
						toolStripZoomInButtonImage.Width = 24;
						toolStripZoomInButtonImage.Height = 24;
						marginTop = toolStripZoomInButton.Margin.Top;
						marginBottom = toolStripZoomInButton.Margin.Bottom;
						toolStripZoomInButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// ズームコンボボックス
						toolStripZoomComboBox.FontSize = 9;
						toolStripZoomComboBox.Width = 115;
						marginTop = toolStripZoomComboBox.Margin.Top;
						marginBottom = toolStripZoomComboBox.Margin.Bottom;
						toolStripZoomComboBox.Margin = new Thickness(0, 5, 0, 5);

						// 全体ボタン
						toolStripAllButton.Width = 32;
						toolStripAllButton.Height = 32;
						toolStripAllButtonImage.Width = 24;
						toolStripAllButtonImage.Height = 24;
						marginTop = toolStripAllButton.Margin.Top;
						marginBottom = toolStripAllButton.Margin.Bottom;
						toolStripAllButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 横に合わせるボタン
						toolStripAsideButton.Width = 32;
						toolStripAsideButton.Height = 32;
						toolStripAsideButtonImage.Width = 24;
						toolStripAsideButtonImage.Height = 24;
						marginTop = toolStripAsideButton.Margin.Top;
						marginBottom = toolStripAsideButton.Margin.Bottom;
						toolStripAsideButton.Margin = new Thickness(0, marginTop, 0, marginBottom);

						// 縦に合わせるボタン
						toolStripLengthButton.Width = 32;
						toolStripLengthButton.Height = 32;
						toolStripLengthButtonImage.Width = 24;
						toolStripLengthButtonImage.Height = 24;
						marginTop = toolStripLengthButton.Margin.Top;
						marginBottom = toolStripLengthButton.Margin.Bottom;
						toolStripLengthButton.Margin = new Thickness(0, marginTop, 0, marginBottom);
						break;
					// The large size adds left margins of 2 to 4 pixels and uses larger text in
					// the page box, total label and zoom box.
					case ToolBarIcon.LargeIcon:
						// 保存ボタン
						toolStripSaveButton.Width = 40;
						toolStripSaveButton.Height = 40;
						toolStripSaveButtonImage.Width = 32;
						toolStripSaveButtonImage.Height = 32;
						marginTop = toolStripSaveButton.Margin.Top;
						marginBottom = toolStripSaveButton.Margin.Bottom;
						toolStripSaveButton.Margin = new Thickness(2, marginTop, 2, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator1.Margin.Top;
						marginBottom = toolStripSeparator1.Margin.Bottom;

						toolStripSeparator1.Margin = new Thickness(2, marginTop, 2, marginBottom);

						// 印刷ボタン
						toolStripPrintButton.Width = 40;
						toolStripPrintButton.Height = 40;
						toolStripPrintButtonImage.Width = 32;
						toolStripPrintButtonImage.Height = 32;
						marginTop = toolStripPrintButton.Margin.Top;
						marginBottom = toolStripPrintButton.Margin.Bottom;
						toolStripPrintButton.Margin = new Thickness(2, marginTop, 2, marginBottom);

						// 縦棒
						marginTop = toolStripSeparator2.Margin.Top;
						marginBottom = toolStripSeparator2.Margin.Bottom;
						toolStripSeparator2.Margin = new Thickness(2, marginTop, 2, marginBottom);

						// 最初のページボタン
						toolStripFirstButton.Width = 40;
						toolStripFirstButton.Height = 40;
						toolStripFirstButtonImage.Width = 32;
						toolStripFirstButtonImage.Height = 32;
						marginTop = toolStripFirstButton.Margin.Top;
						marginBottom = toolStripFirstButton.Margin.Bottom;
						toolStripFirstButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// 前ページボタン
						toolStripPrevButton.Width = 40;
						toolStripPrevButton.Height = 40;
						toolStripPrevButtonImage.Width = 32;
						toolStripPrevButtonImage.Height = 32;
						marginTop = toolStripPrevButton.Margin.Top;
						marginBottom = toolStripPrevButton.Margin.Bottom;
						toolStripPrevButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// ページテキストボックス
						toolStripPageTextBox.FontSize = 15;
						toolStripPageTextBox.Width = 85;
						marginTop = toolStripPageTextBox.Margin.Top;
						marginBottom = toolStripPageTextBox.Margin.Bottom;
						toolStripPageTextBox.Margin = new Thickness(4, marginTop, 0, marginBottom);

						// 総ページ数ラベル
						labelTotalPage.FontSize = 15;
						labelTotalPage.Width = 105; 
						marginTop = labelTotalPage.Margin.Top;
						marginBottom = labelTotalPage.Margin.Bottom;
						labelTotalPage.Margin = new Thickness(2, marginTop, 0, marginBottom);


						// 次ページボタン
						toolStripNextButton.Width = 40;
						toolStripNextButton.Height = 40;
						toolStripNextButtonImage.Width = 32;
						toolStripNextButtonImage.Height = 32;
						marginTop = toolStripNextButton.Margin.Top;
						marginBottom = toolStripNextButton.Margin.Bottom;
						toolStripNextButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// 最後のページボタン
						toolStripLastButton.Width = 40;
						toolStripLastButton.Height = 40;
						toolStripLastButtonImage.Width = 32;
						toolStripLastButtonImage.Height = 32;
						marginTop = toolStripLastButton.Margin.Top;
						marginBottom = toolStripLastButton.Margin.Bottom;
						toolStripLastButton.Margin = new Thickness(2, marginTop, 0, marginBottom);


						// セパレータ
						marginTop = toolStripSeparator3.Margin.Top;
						marginBottom = toolStripSeparator3.Margin.Bottom;
						toolStripSeparator3.Margin = new Thickness(2, marginTop, 2, marginBottom);

						// 縮小ボタン
						toolStripZoomOutButton.Width = 40;
						toolStripZoomOutButton.Height = 40;
						toolStripZoomOutButtonImage.Width = 32;
						toolStripZoomOutButtonImage.Height = 32;
						marginTop = toolStripZoomOutButton.Margin.Top;
						marginBottom = toolStripZoomOutButton.Margin.Bottom;
						toolStripZoomOutButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// 拡大ボタン
						toolStripZoomInButton.Width = 40;
						toolStripZoomInButton.Height = 40;
						toolStripZoomInButtonImage.Width = 32;
						toolStripZoomInButtonImage.Height = 32;
						marginTop = toolStripZoomInButton.Margin.Top;
						marginBottom = toolStripZoomInButton.Margin.Bottom;
						toolStripZoomInButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// ズームコンボボックス
						toolStripZoomComboBox.FontSize = 15;
						toolStripZoomComboBox.Width = 155;
						marginTop = toolStripZoomComboBox.Margin.Top;
						marginBottom = toolStripZoomComboBox.Margin.Bottom;
						toolStripZoomComboBox.Margin = new Thickness(4, marginTop, 2, marginBottom);

						// 全体ボタン
						toolStripAllButton.Width = 40;
						toolStripAllButton.Height = 40;
						toolStripAllButtonImage.Width = 32;
						toolStripAllButtonImage.Height = 32;
						marginTop = toolStripAllButton.Margin.Top;
						marginBottom = toolStripAllButton.Margin.Bottom;
						toolStripAllButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// 横に合わせるボタン
						toolStripAsideButton.Width = 40;
						toolStripAsideButton.Height = 40;
						toolStripAsideButtonImage.Width = 32;
						toolStripAsideButtonImage.Height = 32;
						marginTop = toolStripAsideButton.Margin.Top;
						marginBottom = toolStripAsideButton.Margin.Bottom;
						toolStripAsideButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						// 縦に合わせるボタン
						toolStripLengthButton.Width = 40;
						toolStripLengthButton.Height = 40;
						toolStripLengthButtonImage.Width = 32;
						toolStripLengthButtonImage.Height = 32;
						marginTop = toolStripLengthButton.Margin.Top;
						marginBottom = toolStripLengthButton.Margin.Bottom;
						toolStripLengthButton.Margin = new Thickness(2, marginTop, 0, marginBottom);

						break;
				}

				SetToolBarIconImage();
			}
		}

		/// <summary>
		/// Picks packed resource images by icon size and image set. A size or set outside these
		/// cases leaves the current images in place.
		/// </summary>
		private void SetToolBarIconImage()
		{
			switch (toolbarIcon)
			{
				case ToolBarIcon.SmallIcon:
					switch(toolbarIconType)
                    {
						case ToolBarIconType.Type1:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image16.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image16.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image16.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image16.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image16.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image16.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image16.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image16.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image16.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image16.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image16.png", UriKind.Relative));
							break;
						case ToolBarIconType.Type2:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image16-2.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image16-2.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image16-2.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image16-2.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image16-2.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image16-2.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image16-2.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image16-2.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image16-2.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image16-2.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image16-2.png", UriKind.Relative));
							break;
					}
					break;
				case ToolBarIcon.MiddleIcon:
					switch (toolbarIconType)
					{
						case ToolBarIconType.Type1:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image24.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image24.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image24.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image24.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image24.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image24.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image24.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image24.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image24.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image24.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image24.png", UriKind.Relative));
							break;
						case ToolBarIconType.Type2:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image24-2.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image24-2.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image24-2.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image24-2.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image24-2.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image24-2.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image24-2.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image24-2.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image24-2.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image24-2.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image24-2.png", UriKind.Relative));
							break;
					}
					break;
				case ToolBarIcon.LargeIcon:
					switch (toolbarIconType)
					{
						case ToolBarIconType.Type1:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image32.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image32.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image32.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image32.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image32.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image32.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image32.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image32.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image32.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image32.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image32.png", UriKind.Relative));
							break;
						case ToolBarIconType.Type2:
							toolStripSaveButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSaveButton.Image32-2.png", UriKind.Relative));
							toolStripPrintButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripSplitPrintButton.Image32-2.png", UriKind.Relative));
							toolStripFirstButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripFirstButton.Image32-2.png", UriKind.Relative));
							toolStripPrevButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripPrevButton.Image32-2.png", UriKind.Relative));
							toolStripNextButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripNextButton.Image32-2.png", UriKind.Relative));
							toolStripLastButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLastButton.Image32-2.png", UriKind.Relative));
							toolStripZoomOutButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomOutButton.Image32-2.png", UriKind.Relative));
							toolStripZoomInButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripZoomInButton.Image32-2.png", UriKind.Relative));
							toolStripAllButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAllButton.Image32-2.png", UriKind.Relative));
							toolStripAsideButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripAsideButton.Image32-2.png", UriKind.Relative));
							toolStripLengthButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/JalvoRia.VBReport.Wpf;component/Resources/toolStripLengthButton.Image32-2.png", UriKind.Relative));
							break;
					}
					break;
			}
		}

		/// <summary>
		/// ツールバーの保存ボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの保存ボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowSaveButton
		{
			get
			{
				return this.toolStripSaveButton.Visibility == Visibility.Visible;
			}
			set
			{
				// A hidden button also gets width 0, because Hidden still reserves layout space.
				// Showing it restores 24 plus 8 per icon step, the same outer size the ToolBarIcon
				// setter uses.
				this.toolStripSaveButton.Visibility = this.toolStripSeparator1.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripSaveButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの保存ボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの保存ボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableSaveButton
		{
			get
			{
				return this.toolStripSaveButton.IsEnabled;
			}
			set
			{
				// The enable* field remembers the host's choice. timer_Tick, SetPage and SetZoom
				// turn a button back on only when its field allows it.
				this.toolStripSaveButton.IsEnabled = this.enableSaveButton = value;
			}
		}

		/// <summary>
		/// ツールバーの印刷ボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの印刷ボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowPrintButton
		{
			get
			{
				return this.toolStripPrintButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripPrintButton.Visibility = this.toolStripSeparator2.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripPrintButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの印刷ボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの印刷ボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnablePrintButton
		{
			get
			{
				return this.toolStripPrintButton.IsEnabled;
			}
			set
			{
				this.toolStripPrintButton.IsEnabled = this.enablePrintButton = value;
			}
		}

		/// <summary>
		/// ツールバーの最初のページボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの前ページボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowFirstButton
		{
			get
			{
				return this.toolStripFirstButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripFirstButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripFirstButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの前ページボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの前ページボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowPrevButton
		{
			get
			{
				return this.toolStripPrevButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripPrevButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripPrevButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの最初のページボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの最初のページボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableFirstButton
		{
			get
			{
				return this.toolStripFirstButton.IsEnabled;
			}
			set
			{
				this.toolStripFirstButton.IsEnabled = this.enableFirstButton = value;
			}
		}

		/// <summary>
		/// ツールバーの前ページボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの前ページボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnablePrevButton
		{
			get
			{
				return this.toolStripPrevButton.IsEnabled;
			}
			set
			{
				this.toolStripPrevButton.IsEnabled = this.enablePrevButton = value;
			}
		}

		/// <summary>
		/// ツールバーの次ページボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの次ページボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowNextButton
		{
			get
			{
				return this.toolStripNextButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripNextButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripNextButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの次ページボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの次ページボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableNextButton
		{
			get
			{
				return this.toolStripNextButton.IsEnabled;
			}
			set
			{
				this.toolStripNextButton.IsEnabled = this.enableNextButton = value;
			}
		}

		/// <summary>
		/// ツールバーの最後のページボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの最後のページボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowLastButton
		{
			get
			{
				return this.toolStripLastButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripLastButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripLastButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの最後のページボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの最後のページボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableLastButton
		{
			get
			{
				return this.toolStripLastButton.IsEnabled;
			}
			set
			{
				this.toolStripLastButton.IsEnabled = this.enableLastButton = value;
			}
		}

		/// <summary>
		/// ツールバーの倍率ボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの倍率ボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowZoomButton
		{
			get
			{
				return this.toolStripZoomInButton.Visibility == Visibility.Visible;
			}
			set
			{
				// Both zoom buttons share one visibility and width, and the getter reports only
				// the zoom-in button.
				this.toolStripZoomInButton.Visibility = this.toolStripZoomOutButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripZoomInButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
				this.toolStripZoomOutButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの倍率ボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの倍率ボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableZoomButton
		{
			get
			{
				return this.toolStripZoomInButton.IsEnabled;
			}
			set
			{
				this.toolStripZoomOutButton.IsEnabled = this.toolStripZoomInButton.IsEnabled = this.enableZoomButton = value;
			}
		}

		/// <summary>
		/// ツールバーの全体を表示ボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの全体を表示ボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowAllButton
		{
			get
			{
				return this.toolStripAllButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripAllButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripAllButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの全体を表示ボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの全体を表示ボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableAllButton
		{
			get
			{
				return this.toolStripAllButton.IsEnabled;
			}
			set
			{
				this.toolStripAllButton.IsEnabled = this.enableAllButton = value;
			}
		}

		/// <summary>
		/// ツールバーの横に合わせるボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの横に合わせるボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowAsideButton
		{
			get
			{
				return this.toolStripAsideButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripAsideButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripAsideButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの横に合わせるボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの横に合わせるボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableAsideButton
		{
			get
			{
				return this.toolStripAsideButton.IsEnabled;
			}
			set
			{
				this.toolStripAsideButton.IsEnabled = this.enableAsideButton = value;
			}
		}

		/// <summary>
		/// ツールバーの縦に合わせるボタンを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの縦に合わせるボタンを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowLengthwiseButton
		{
			get
			{
				return this.toolStripLengthButton.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripLengthButton.Visibility = value ? Visibility.Visible : Visibility.Hidden;
				this.toolStripLengthButton.Width = value ? 24 + (int)this.toolbarIcon * 8 : 0;
			}
		}

		/// <summary>
		/// ツールバーの縦に合わせるボタンを有効にするかどうかを取得/設定します。
		/// </summary>
		[Category("ツールバー")]
		[Description("ツールバーの縦に合わせるボタンを有効にするかどうかを設定します。")]
		[DefaultValue(true)]
		public bool EnableLengthwiseButton
		{
			get
			{
				return this.toolStripLengthButton.IsEnabled;
			}
			set
			{
				this.toolStripLengthButton.IsEnabled = this.enableLengthButton = value;
			}
		}

		/// <summary>
		/// ステータスバーを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ステータスバー")]
		[Description("ステータスバーを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowStatusBar
		{
			get
			{
				return this.showStatusBar;
			}
			set
			{
				// Row 2 of LayoutRoot is the status bar: 24 high when shown, 0 when hidden.
				// PreviewControl_SizeChanged subtracts the same 24.
				this.showStatusBar = this.statusStrip.IsEnabled = value;
                var height = value ? "24" : "0";  // グリッドの高さ
                var converter = new GridLengthConverter();
                LayoutRoot.RowDefinitions[2].Height = (GridLength)converter.ConvertFromString(height);
            }
		}

		/// <summary>
		/// ステータスバーのシート名を表示するかどうかを取得/設定します。
		/// </summary>
		[Category("ステータスバー")]
		[Description("ステータスバーのシート名を表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowSheetName
		{
			get
			{
				return this.toolStripStatusLabelStatus.Visibility == Visibility.Visible;
			}
			set
			{
				this.toolStripStatusLabelStatus.Visibility = value ? Visibility.Visible : Visibility.Hidden;
			}
		}

		/// <summary>
		/// 印字可能領域を表示するかどうかを取得/設定します。
		/// </summary>
		[Category("プレビュー")]
		[Description("印字可能領域を表示するかどうかを設定します。")]
		[DefaultValue(false)]
		public bool ShowInvalidArea
		{
			get
			{
				return this.previewControl.ShowInvalidArea;
			}
			set
			{
				// Both this control and the preview are invalidated, so the printable-area frame
				// appears or disappears at once.
				this.previewControl.ShowInvalidArea = value;
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
		}

		/// <summary>
		/// 余白領域を表示するかどうかを取得/設定します。
		/// </summary>
		[Category("プレビュー")]
		[Description("余白領域を表示するかどうかを設定します。")]
		[DefaultValue(false)]
		public bool ShowMarginArea
		{
			get
			{
				return this.previewControl.ShowMarginArea;
			}
			set
			{
				this.previewControl.ShowMarginArea = value;
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
		}

		/// <summary>
		/// ビューの設定ページ番号を取得/設定します。
		/// </summary>
		[Browsable(false), DefaultValue(1)]
		public int ViewPage
		{
			set
			{
				// SetPage clamps out-of-range numbers to 1 and, once layout has finished, to the
				// last page.
				SetPage(value, false);
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
			get
			{
				return viewPage;
			}
		}

		/// <summary>
		/// ビューの倍率を取得/設定します。
		/// </summary>
		[Browsable(false), DefaultValue(100)]
		public int ViewZoom
		{
			set
			{
				var zoomValue = value;
				// Accepts -1, -2 and -3 as fit modes and lifts any other value below 20 to 20, so
				// -5 and 10 both become 20. Values above 600 are capped later by SetZoom.
				if (zoomValue < -3 || (zoomValue >= 0 && zoomValue < 20))
					zoomValue = 20;
				SetZoom(zoomValue);
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
			get
			{
				return viewZoom;
			}
		}

		/// <summary>
		/// ビューの内部倍率を取ります。
		/// </summary>
		[Browsable(false)]
		public int InternalViewZoom
		{
			get
			{
				// zoom3 is the screen percent in effect, including when a fit mode chose it.
				return zoom3;
			}
		}

		/// <summary>
		/// プログレスダイアログを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("プレビュー")]
		[Description("プログレスダイアログを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public bool ShowProgressDialog { get { return showProgressDialog; } set { showProgressDialog = value; } }

		/// <summary>
		/// 印刷ダイアログの「Excel を使用して印刷する」チェックボックスを表示する、しないを設定します。
        /// </summary>
		[Category("プレビュー")]
		[Description("印刷ダイアログの「Excel を使用して印刷する」チェックボックスを表示する、しないを設定します。")]
		[DefaultValue(false)]
		public bool ShowUseExcelPrint 
        {
            get
            {
                return this.showUseExcelPrint;
            }
            set
            {
                this.showUseExcelPrint = value;
            }
        }

		/// <summary>
		/// 帳票の枠組みを表示するかどうかを取得/設定します。
		/// </summary>
		[Category("プレビュー")]
		[Description("帳票の枠組みを表示するかどうかを設定します。")]
		[DefaultValue(true)]
		public ReportFrame ShowReportFrame
		{
			get
			{
				return (ReportFrame)view.ShowReportFrame;
			}
			set
			{
				wpfView.ShowReportFrame = (int)value;
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
		}

		/// <summary>
		/// 明示的に印刷できる領域を超えた時、表示可能かどうかを設定します。
		/// </summary>
		[Browsable(false), DefaultValue(false)]
		public bool OverFit
		{
			get { return overFit; }
			set
			{
				overFit = value;
				if (this.view != null)
				{
					view.OverFit = value;
				}
			}
		}

		/// <summary>
		/// 保存時のファイル名を設定します
		/// </summary>
		[Browsable(false), DefaultValue("")]
		public string SaveFileName
		{
			get { return saveFileName; }
			set { saveFileName = value; }
		}

		/// <summary>
		/// 保存のファイルタイプを取得/設定します。
		/// </summary>
		[Browsable(false), DefaultValue(SaveKind.All)]
		public SaveKind SaveKind
		{
			get { return saveKind; }
			set
			{
				// Refreshes the save button tooltip and rebuilds the save dialog filter to match
				// the new kind.
				saveKind = value;
				SetToolStripMessage();
				SetFilter();
			}
		}

		[Browsable(false), DefaultValue(PrintType.Normal)]
		public PrintType PrintType
		{
			get
			{
				return printType;
			}
			set
			{
				printType = value;
			}
		}

		/// <summary>
		/// 保存時の継続メッセージを設定します
		/// </summary>
		[Browsable(false)]
		public string SaveMessage
		{
			set { saveMessage = value; }
		}

		/// <summary>
		/// 印刷時のドキュメント名を設定します
		/// </summary>
		[Browsable(false)]
		public string PrintDocumentName {
			// A null or empty name keeps the current document name.
			set { printDocumentName = GetPrintDocumentName(value); }
		}
		/// <summary>
		/// 表示するレポートドキュメントを取得/設定します。
		/// </summary>
		[Browsable(false)]
		public Document Document
		{
			set
			{
				// Refuses a null document, a viewer that is not Idling, and a document another
				// viewer already shows (IsViewing). Each refusal is reported through SetError and
				// leaves the current preview untouched.
				if(value == null)
				{
					this.SetError(ErrorNo.ViewerSpecDocument);
					return;
				}

				if(viewerStatus != ViewerStatus.Idling)
				{
					this.SetError(ErrorNo.ViewerRunning);
					return;
				}

				if(value.IsViewing)
				{
					this.SetError(ErrorNo.ViewerRunning);
					return;
				}

				this.errorNo = ErrorNo.Ok;
				// The same Document goes to the preview control, wpfView and view, and ReCalc
				// makes both renderers lay out again.
				this.document = this.previewControl.Document =wpfView.Document =value;
				this.view.Document = this.document;
				view.ReCalc = wpfView.ReCalc = true;
				// Claims the document so a second viewer refuses it. Clear and the two Excel
				// failures below release it again.
				this.document.IsViewing = true;
				this.isPrinted = this.isSaved = this.isPdfSaved = false;
				this.rePaint = true;

				this.SetFilter();
				// Reads the printer DPI, device context and printable margins before layout,
				// because Run lays pages out against them.
				this.ChangeDevice(true,true);

				// Excel mode needs Excel installed, and xlsx needs Excel 12 or later. Either
				// failure releases the document and stops before layout starts.
				if(this.document.ExcelMode)
				{
					if(!ExcelAutomation.IsInstalled)
					{
						this.document.IsViewing = false;
						this.SetError(ErrorNo.NotFoundExcel);
						return;
					}
					// xlsx needs Excel version 12 or later.
					if (this.GetExcelAppVersion() < 12 && this.document.ExcelFileType == ExcelFileType.xlsx)
					{
						this.document.IsViewing = false;
						this.SetError(ErrorNo.xlsxNotSupportedOldExcel);
						return;
					}

					// An Ol document starts from a cleared automation state, going through the
					// cached excelAutomation when one is held.
					if (this.document.ReportMode == ReportMode.Ol)
					{
						if (this.excelAutomation != null)
							this.excelAutomation.Clear();
						else
							this.document.Automation.Clear();
					}
				}

				// Layout runs on its own thread while the timer polls for finished pages.
				// viewerStatus stays Running until Run sets it to Idling.
				this.viewerStatus = ViewerStatus.Running;
				this.IsEnabled = true;
				Thread exeThread = new Thread(new ThreadStart(this.Run));
				exeThread.Start();
				timer.Start();
			}
		}

		/// <summary>
		/// プリンター設定を取得します。
		/// </summary>
		[Browsable(false)]
		public Printer Printer
		{
			get
			{
				return this.printer;
			}
		}

		/// <summary>
		/// プレビュートータルページ数を取得します。
		/// </summary>
		public int PageCount
		{
			get
			{
				// Blocks the calling thread until layout ends, so the count returned is final. For
				// a document that is missing or still open, it returns allPage as it stands
				// without waiting.
				if (DocumentStatus() == ErrorNo.Ok)
				{
					while (this.viewerStatus == ViewerStatus.Running)
						Thread.Sleep(1);
				}
				return allPage;
			}
		}

        /// <summary>
        /// 印刷状態を返します。
        /// </summary>
        [Browsable(false)]
        public bool IsPrinted
        {
            get
            {
                return isPrinted;
            }
        }

		/// <summary>
		/// 保存状態を返します。
		/// </summary>
		[Browsable(false)]
		public bool IsSaved
		{
			get
			{
				return isSaved;
			}
		}

		/// <summary>
		/// PDF保存状態を返します。
		/// </summary>
		[Browsable(false)]
		public bool IsPdfSaved
		{
			get
			{
				return isPdfSaved;
            }
        }

        /// <summary>
        /// 内部で発生したエラー番号を返します
        /// </summary>
        [Browsable(false)]
        public ErrorNo ErrorNo
        {
            get
            {
                return errorNo;
            }
        }

        /// <summary>
        /// 内部で発生したエラーメッセージを返します。
        /// </summary>
        [Browsable(false)]
        public string ErrorMessage
        {
            get
            {
                // Looks up the message for the stored error number, so it describes the last
                // SetError result.
                return Document.GetErrorMessage(errorNo);
            }
        }

		/// <summary>
		/// プリンター名を返します
		/// </summary>
		[Browsable(false)]
		public string PrinterName
		{
			get { return printerName; }
		}

		public Window Owner
		{
			get {
				// An owner set explicitly wins; otherwise the parent Window is used, which is null
				// when the control sits deeper in the tree.
				return owner ?? this.Parent as Window;
			}
			set {
				owner = value;
			}
		}

		/// <summary>
		/// ビューア状態を返します。
		/// </summary>
		[Browsable(false)]
		public ViewerStatus ViewerStatus
		{
			get
			{
				return this.viewerStatus;
			}
		}

		public string[] ProgressDescription
		{
			set
			{
				this.progressDescription = value;
			}
			get
			{
				return this.progressDescription;
			}
		}
		#endregion

		#region アプリケーションに公開するメソッド

		/// <summary>
		/// ファイル保存を実行し、終了時はプログレスダイアログを閉じます。
		/// </summary>
		public ErrorNo SaveAs(string fileName)
		{
			// Refuses when there is no document or it is still open. In Ip mode the versioned
			// overload does the work, using the version that matches the document's file type.
			ErrorNo error = this.DocumentStatus();
			if (error != ErrorNo.Ok)
			{
				this.SetError(error);
				return ErrorNo;
			}

			if (this.document.ReportMode == ReportMode.Ip)
			{
				ExcelVersion version = this.document.ExcelFileType == ExcelFileType.xlsx ? ExcelVersion.Excel2007 : ExcelVersion.Excel2003;
				return this.SaveAs(fileName, version);
			}

			// Waits for page building and any Excel work to finish before saving.
			this.SyncOutputBefore();
			// excelApplicationRun keeps SetInternalPage from starting its own Excel reload, and
			// disabling the control blocks clicks that DoEvents would otherwise let through during
			// the save.
			this.excelApplicationRun = true;
			this.IsEnabled = false;

			error = this.SaveExecute(fileName);

			this.excelApplicationRun = false;
			this.IsEnabled = true;
			return error;
		}

		/// <summary>
		/// ファイル保存を実行し、終了時はプログレスダイアログを閉じます
		/// （ExcelVersion で指定したファイルで保存します)。
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ErrorNo SaveAs(string fileName, ExcelVersion version)
		{
			ErrorNo error = this.DocumentStatus();
			if (error != ErrorNo.Ok)
			{
				this.SetError(error);
				return ErrorNo;
			}

			this.SyncOutputBefore();
			this.excelApplicationRun = true;
			this.IsEnabled = false;

			error = this.SaveAsExecute(fileName, version);

			this.excelApplicationRun = false;
			// After a good save in Excel mode the timer is started again, so its ticks refresh the
			// current page.
			if (error == ErrorNo.Ok)
			{
				if (this.document.ExcelMode)
				{
					this.timer.Start();
				}
			}
			this.IsEnabled = true;
			return error;
		}

		private ErrorNo SaveAsExecute(string fileName, ExcelVersion version)
		{
			// Ol documents go through SaveExecute; all others are saved through
			// document.Automation in the chosen Excel version.
			this.isSaved = false;

			// An Ol document is saved directly by the document.
			if (this.document.ReportMode == ReportMode.Ol)
			{
				//帳票連動〔OL〕
				return SaveExecute(fileName);
			}
			else
			{
				//帳票連動〔IP〕
				DoEvents();

				// Marks the viewer busy and opens the progress dialog before Excel starts.
				this.viewerStatus = ViewerStatus.Saving;
				this.document.IsProcessing = true;
				ErrorNo retError = ErrorNo.Ok;
				InitialProgressDialog(Properties.Resources.SavingMessage);

				if (this.document.ReportMode == ReportMode.Ol)
					this.document.Automation.Clear();
				// Reuses the cached Excel instance when the automation has none, then takes back
				// the instance InitExcelAutomation settles on. Progress is routed to SetProgress
				// only for the length of the SaveAs call.
				if (this.excelAutomation != null && this.document.Automation.ExcelAutomation == null)
					this.document.Automation.ExcelAutomation = this.excelAutomation;
				this.document.Automation.Document = this.document;
				this.document.Automation.InitExcelAutomation();
				this.excelAutomation = this.document.Automation.ExcelAutomation;
				document.Automation.ExcelAutomation.AutomationProgress += new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);
				retError = this.document.Automation.SaveAs(fileName, version);
				// Removing a newly built delegate works because delegates compare equal by target
				// and method.
				document.Automation.ExcelAutomation.AutomationProgress -= new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);

				// If closing cleared the automation's instance, the cached one is disposed as
				// well; otherwise it is kept for the next operation.
				this.document.Automation.CloseExcelAutomation();
				if (this.document.Automation.ExcelAutomation == null)
				{
					this.excelAutomation.Dispose();
					this.excelAutomation = null;
				}

				if (this.document.ReportMode == ReportMode.Ol)
					this.document.Automation.Clear();

				if (this.showProgressDialog)
					this.progressDialog.State = true;

				this.viewerStatus = ViewerStatus.Idling;
				this.document.IsProcessing = false;
				// isSaved reflects only this save, and the optional message box appears only after
				// a success.
				this.isSaved = retError == ErrorNo.Ok;
				this.SetError(retError);

				if (retError == ErrorNo.Ok && this.saveMessage.Length != 0)
				{
					MessageBox.Show(this.saveMessage);
				}


				return retError;
			}
		}


        private ErrorNo SaveExecute(string fileName)
        {
			// Ol documents are first written by the document itself. A failing Save is reported as
			// NotFoundFile and returns before the viewer is marked Saving.
			DoEvents();
			ErrorNo error = ErrorNo.Ok;

			if (this.document.ReportMode == ReportMode.Ol)
            {
				//帳票連動〔OL〕
				this.document.Automation.Clear();

				try
				{
					this.document.Save(fileName);
				}
				catch
				{
					error = ErrorNo.NotFoundFile;
					this.SetError(error);
					return error;
				}
			}

            // Excel-mode documents are then saved again through automation with progress
            // reporting; other documents finish with the Ol save alone.
            viewerStatus = ViewerStatus.Saving;
            this.document.IsProcessing = true;
            this.InitialProgressDialog(Properties.Resources.SavingMessage);

            if (document.ExcelMode)
            {
				//帳票連動〔IP〕
				if (this.excelAutomation != null && this.document.Automation.ExcelAutomation == null)
					this.document.Automation.ExcelAutomation = this.excelAutomation;
				this.document.Automation.Document = this.document;
				this.document.Automation.InitExcelAutomation();
				this.excelAutomation = this.document.Automation.ExcelAutomation;
				document.Automation.ExcelAutomation.AutomationProgress += new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);
				document.Automation.Save(fileName);
				document.Automation.ExcelAutomation.AutomationProgress -= new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);

				this.document.Automation.CloseExcelAutomation();
				if (this.document.Automation.ExcelAutomation == null)
				{
					this.excelAutomation.Dispose();
					this.excelAutomation = null;
				}

				if (this.document.ReportMode == ReportMode.Ol)
					this.document.Automation.Clear();

			}

			// The progress dialog exists only when showProgressDialog is set, so its State is
			// touched under the same test.
			if (this.showProgressDialog)
				this.progressDialog.State = true;
			this.viewerStatus = ViewerStatus.Idling;
			this.document.IsProcessing = false;
			this.isSaved = error == ErrorNo.Ok;
			this.SetError(error);

			if (error == ErrorNo.Ok && this.saveMessage.Length != 0)
			{
				MessageBox.Show(this.saveMessage);
			}

			return error;
		}

        /// <summary>
        /// PDFファイル保存を実行し、終了時はプログレスダイアログを閉じます。
        /// </summary>
        public ErrorNo SavePdf(string fileName)
        {
			// Creates the file, replacing any file of the same name, and hands the stream to the
			// stream overload. A path that cannot be opened gives NotFoundFile.
			ErrorNo error = this.DocumentStatus();
			if (error != ErrorNo.Ok)
			{
				this.SetError(error);
				return ErrorNo;
			}

			FileStream fileStream;

			try
			{
				// The stream is created here and closed here too, also when SavePdf refuses the
				// save before writing.
				fileStream = new FileStream(fileName, FileMode.Create);
			}
			catch
			{
				error = ErrorNo.NotFoundFile;
				this.SetError(error);
				return ErrorNo;
			}

			error = SavePdf(fileStream);
			fileStream.Close();
			return error;
		}

		/// <summary>
		/// PDFファイル保存を実行し、終了時はプログレスダイアログを閉じます
		/// </summary>
		public ErrorNo SavePdf(Stream fileStream)
		{
			ErrorNo error = this.DocumentStatus();
			if (error != ErrorNo.Ok)
			{
				this.SetError(error);
				return ErrorNo;
			}

			// Waits for layout and Excel work, then holds excelApplicationRun and keeps the
			// control disabled for the whole render.
			this.SyncOutputBefore();
			this.excelApplicationRun = true;
			this.IsEnabled = false;

			error = this.SavePdfExecute(fileStream);

			this.excelApplicationRun = false;
			this.IsEnabled = true;
			return error;
		}

		private ErrorNo SavePdfExecute(Stream fileStream)
		{
			ErrorNo error = ErrorNo.Ok;

            // Checks run in this order: document, Excel present, stream, idle viewer, at least one
            // sheet, xlsx with old Excel. The first failure is reported and returned.
            this.isPdfSaved = false;

            if (document == null)
			{
				error = ErrorNo.SpecDocument;
				SetError(error);
				return error;
			}

			if (document.ExcelMode && !ExcelAutomation.IsInstalled)
			{
				error = ErrorNo.NotFoundExcel;
				this.SetError(ErrorNo.NotFoundExcel);
				return error;
			}

			if (fileStream == null)
			{
				error = ErrorNo.NotFoundFile;
				SetError(error);
				return error;
			}

			if (viewerStatus != ViewerStatus.Idling)
			{
				error = ErrorNo.Running;
				SetError(error);
				return error;
			}

			if (this.document.ReportInfo.Count == 0)
			{
				error = ErrorNo.ReportDefLessthan;
				SetError(error);
				return error;
			}

			if (document.ExcelMode && ReportAutomation.GetExcelAppVersion() < 12 && document.ExcelFileType == ExcelFileType.xlsx)
			{
				error = ErrorNo.xlsxNotSupportedOldExcel;
				this.SetError(error);
				return error;
			}

			viewerStatus = ViewerStatus.Saving;
			document.IsProcessing = true;
			// isPdfSaving freezes page and zoom handling until view.SavePdf returns.
			this.isPdfSaving = true;
			InitialProgressDialog(Properties.Resources.SavingMessage);

			if (document.ExcelMode && ExcelAutomation.IsInstalled)
			{
				//帳票連動〔IP〕
				if (this.excelAutomation != null && this.document.Automation.ExcelAutomation == null)
					this.document.Automation.ExcelAutomation = this.excelAutomation;
				this.document.Automation.Document = this.document;
				this.document.Automation.InitExcelAutomation();
				this.excelAutomation = this.document.Automation.ExcelAutomation;
				// The version is checked again on the instance the automation actually opened.
				if (document.Automation.ExcelAutomation.Version() < 12.0 && this.document.ExcelFileType == ExcelFileType.xlsx)
				{
					error = ErrorNo.xlsxNotSupportedOldExcel;
					SetError(error);
				}
				else
				{
					if (showProgressDialog)
						progressDialog.Title = Properties.Resources.ExcelAutomation;
					// Each sheet not yet reloaded is written through Excel
					// and read back, so the PDF holds the values it calculated.
					for (int count = 0; count < document.ReportInfo.Count; count++)
					{
						ReportInfo reportInfo = document.ReportInfo[count];
						if (reportInfo.isSaved == false && this.document.ReportMode == ReportMode.Ip)
							document.Save(count);
						if (reportInfo.isReload == false)
						{
							reportInfo = document.ReportInfo[count];
							document.Automation.Save(reportInfo.fileName, document.ViewData[count]);
							document.ReadData(count);
						}

						Thread.Sleep(1);
						DoEvents();
					}
				}
				document.Automation.CloseExcelAutomation();
				if (document.Automation.ExcelAutomation == null)
				{
					this.excelAutomation.Dispose();
					excelAutomation = null;
				}
			}
			else if (showProgressDialog)
				progressDialog.Title = Properties.Resources.SavingMessage;
			// Forces a fresh layout, so the PDF uses the values just read back from Excel.
			view.ReCalc = wpfView.ReCalc = true;
			if (showProgressDialog)
				progressDialog.Title = Properties.Resources.SavingMessage;
			// Renders every sheet's pages into the stream. view_PDFPageSaved reports each page and
			// can stop the run.
			error = view.SavePdf(fileStream, document.ReportInfo.Count);
            isPdfSaving = false;
            if (showProgressDialog)
				progressDialog.State = true;

			// The stream is closed here on both success and failure, and a failing Close becomes
			// NotFoundFile.
			try
			{
				if (error != ErrorNo.Ok)
				{
					fileStream.Close();
					viewerStatus = ViewerStatus.Idling;
					SetError(error);
					document.IsProcessing = false;
					return error;
				}
				fileStream.Close();
			}
			catch
			{
				viewerStatus = ViewerStatus.Idling;
				error = ErrorNo.NotFoundFile;
				document.IsProcessing = false;
				SetError(error);
				return error;
			}

			viewerStatus = ViewerStatus.Idling;
			document.IsProcessing = false;
			this.isPdfSaved = error == ErrorNo.Ok;

			if (error == ErrorNo.Ok && this.saveMessage.Length != 0)
			{
				MessageBox.Show(this.saveMessage);
			}

			// Re-applies the last zoom request and the shown page, because isPdfSaving blocked
			// every view update during the render.
			this.SetInternalZoom(zoom2);
			this.SetPage(viewPage, false);

			return error;
		}


		/// <summary>
		/// デフォルトプリンターでの印刷を実行します。
		/// </summary>
		public ErrorNo PrintOut()
		{
			// The range 1-99999999 selects every page, and copies come from the current copyCount.
			return this.PrintOut(printDocumentName, "1-99999999", this.copyCount);
		}

        /// <summary>
        /// 指定プリンターでの印刷を実行します。
        /// </summary>
        /// <param name="documentName">印刷ドキュメント名</param>
        public ErrorNo PrintOut(string documentName)
        {
            return PrintOut(documentName, "1-99999999", this.copyCount);
        }

        /// <summary>
        /// 印刷を実行します。
        /// </summary>
		/// <param name="documentName">印刷ドキュメント名</param>
		/// <param name="pageInfo">印刷ページ情報</param>
        public ErrorNo PrintOut(string documentName, string pageInfo)
        {
            return this.PrintOut(documentName, pageInfo, copyCount);
        }

		/// <summary>
		/// 指定プリンター、ページ範囲、コピー部数で印刷を実行します。
		/// </summary>
        /// <param name="documentName">印刷ドキュメント名</param>
		/// <param name="pageInfo">印刷ページ範囲</param>
        /// <param name="printCopies">印刷部数</param>
        /// <returns></returns>
		public ErrorNo PrintOut(string documentName, string pageInfo, int printCopies)
		{
			ErrorNo error = this.DocumentStatus();
			if (error != ErrorNo.Ok)
			{
				this.SetError(error);
				return ErrorNo;
			}

			// Waits for layout and Excel work before printing; excelApplicationRun then stops page
			// reloads through Excel while printing runs.
			SyncOutputBefore();
			this.excelApplicationRun = true;
			IsEnabled = false;

			error = this.PrintOutExecute(documentName, pageInfo, printCopies);

			this.excelApplicationRun = false;
			IsEnabled = true;
			return error;
		}

		/// <summary>
		/// Runs the checks, then prints in one of two ways: through Excel, or by drawing each
		/// selected page as a DrawingVisual and sending batches through an XPS visuals collator on
		/// printQueue. In the second case the preview state is restored afterwards.
		/// </summary>
		private ErrorNo PrintOutExecute(string documentName, string pageInfo, int printCopies)
		{
			if (document.ExcelMode)
			{
				//帳票連動〔OL〕 
				//印刷中の場合は終了するまで Wait 
				if (excelAutomation != null || document.Automation.ExcelAutomation != null)
				{
					DoEvents();
				}
			}

			ErrorNo error = ErrorNo.Ok;
            isPrinted = false;

            // There is nothing to print when there is no document or no page has been laid out.
            if (this.document == null || allPage == 0)
			{
				error = ErrorNo.SpecDocument;
				SetError(error);
				return error;
			}

			if (document.ExcelMode && !ExcelAutomation.IsInstalled)
			{
				//帳票連動〔OL〕
				error = ErrorNo.NotFoundExcel;
				SetError(ErrorNo.NotFoundExcel);
				return error;
			}

			if (this.viewerStatus == ViewerStatus.Printing)
			{
				error = ErrorNo.Running;
				SetError(error);
				return error;
			}

			if (document.ExcelMode && ReportAutomation.GetExcelAppVersion() < 12 && document.ExcelFileType == ExcelFileType.xlsx)
			{
				error = ErrorNo.xlsxNotSupportedOldExcel;
				this.SetError(error);
				return error;
			}

			// An empty name falls back to the stored document name, and an empty range to all
			// pages.
			documentName = GetPrintDocumentName(documentName);
			if (string.IsNullOrEmpty(pageInfo))
				pageInfo = "1-99999999";
			// Counts the pages the range selects: for 12 pages and range 3-5, printMax is 3. A
			// range that selects no page returns SpecDocument without raising Error.
			this.fromTo = new FromTo(pageInfo);
			this.printMax = 0;
			for (int count1 = 0; count1 < this.allPage; count1++)
			{
				if (this.fromTo.Check(count1 + 1))
				{
					this.printMax++;
				}
			}
			if (this.printMax == 0)
			{
				return ErrorNo.SpecDocument;
			}

			// From here to the end the viewer is Printing, which makes SetInternalPage,
			// SetInternalZoom and ReCalcZoom swap in the preview state kept in the save* fields.
			this.viewerStatus = ViewerStatus.Printing;
			this.document.IsProcessing = true;
			printPageInfo = pageInfo;

			// When Excel prints, pages and copies are passed to it and the
			// XPS path below is skipped.
			if (document.ExcelMode && ExcelAutomation.IsInstalled)
			{
				//帳票連動〔OL〕
				this.InitialProgressDialog(Properties.Resources.PrintingMessage);

				// Excel prints the pages itself. It receives the total page count and the selected
				// printer name, then goes through the same automation cycle used for saving.
				this.document.Automation.AllPage = this.allPage;
				this.document.Automation.PrinterName = this.printerName;
				if (this.document.ReportMode == ReportMode.Ol)
					this.document.Automation.Clear();
				if (this.excelAutomation != null && this.document.Automation.ExcelAutomation == null)
					this.document.Automation.ExcelAutomation = this.excelAutomation;
				this.document.Automation.Document = this.document;
				this.document.Automation.InitExcelAutomation();
				this.excelAutomation = this.document.Automation.ExcelAutomation;
				document.Automation.ExcelAutomation.AutomationProgress += new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);
				error = this.document.Automation.PrintOut(printPageInfo, printCopies);
				document.Automation.ExcelAutomation.AutomationProgress -= new ExcelAutomation.AutomationProgressEventHandler(this.AutomationProgress);

				this.document.Automation.CloseExcelAutomation();
				if (this.document.Automation.ExcelAutomation == null)
				{
					this.excelAutomation.Dispose();
					this.excelAutomation = null;
				}

				if (this.document.ReportMode == ReportMode.Ol)
					this.document.Automation.Clear();

				if (this.showProgressDialog)
					this.progressDialog.State = true;

				this.viewerStatus = ViewerStatus.Idling;
				this.document.IsProcessing = false;
				this.isPrinted = error == ErrorNo.Ok;
				SetError(error);
				return error;
			}

			// Pages are drawn into DrawingVisuals and held here until a job is sent, so one job
			// can carry several pages.
			List<DrawingVisual> printDataList = new List<DrawingVisual>();
			int printDataCount = 0;

			// The preview zoom and page are stored so the loop can change them freely; they are
			// restored after the loop.
			saveZoom = zoom;
			zoom = 100;
			saveCurrentPage = currentPage;

			//郵便はがき（A6）印刷できない現象の対応
			PageMediaSize saveSize = new PageMediaSize(PageMediaSizeName.ISOA4);
			// Starts from an A4 size and unknown orientation. The first page records its own size
			// and orientation before anything is compared against it.
			PageOrientation saveOrientation = PageOrientation.Unknown;

			// 描画
			int savePageNo = nowPage;
			// Resets the progress counter, and sets collation, copies and duplexing on the ticket
			// once for the whole print.
			this.printPage = 0;
			this.copyCount = printCopies;
			if (pageInfo.Length == 0) pageInfo = "1-999999";
			this.printTicket.Collation = this.collation;
			this.printTicket.CopyCount = copyCount;
			this.printTicket.Duplexing = this.duplexing;
			InitialProgressDialog(Properties.Resources.PrintingMessage);

			int count;
			fromTo = new FromTo(pageInfo);
			printMax = 0;
			for (count = 0; count < allPage; count++)
			{
				if (fromTo.Check(count + 1))
				{
					printMax++;
				}
			}
			fromTo.First();

			for (count = 0; count < allPage; count++)
			{
				if (fromTo.Check(count + 1))
				{
					printPage++;

					// A true result from SetProgress means stop. The loop ends with ErrorNo.Run,
					// and pages already buffered are not sent.
					if (SetProgress(ProgressType.Print, printPage, printMax))
					{
						error = ErrorNo.Run;
						break;
					}

					// pageArray maps the global page index to its sheet and to the page inside
					// that sheet. The sheet's own ViewData supplies paper, orientation and scale.
					nowPage = pageArray[count].pageNo;
					this.view.ViewPage = this.wpfView.ViewPage = nowPage;
					var printPageViewData = document.ViewData[pageArray[count].sheetNo];

					{
						// Before a page whose paper or orientation differs from the buffered
						// pages, the buffer is sent as its own job. printTicket still holds the
						// earlier pages' settings at this point, so those pages print on their own
						// paper.
						if (printDataCount > 0)
						{
							PageMediaSize tmpSize = GetPageMediaSize(printPageViewData.paperInfo);
							PageOrientation tmpOrientation =
								printPageViewData.orientation == 0 ? PageOrientation.Landscape : PageOrientation.Portrait;

							if (saveOrientation != tmpOrientation || saveSize.ToString() != tmpSize.ToString())

							{
								// Each job is named with the document name through the queue's
								// current job settings.
								printQueue.CurrentJobSettings.Description = documentName;
								VisualsToXpsDocument collator =
									(VisualsToXpsDocument)PrintQueue.CreateXpsDocumentWriter(printQueue).
									CreateVisualsCollator(printTicket, printTicket);
								collator.BeginBatchWrite();
								try
								{
									foreach (DrawingVisual drawingVisual in printDataList)
									{
										collator.Write(drawingVisual, printTicket);
										DoEvents();
										System.Threading.Thread.Sleep(1);
									}
								}
								catch
								{
									error = ErrorNo.Run;
									// This break leaves the page loop and abandons the remaining
									// pages; finally still ends the batch, so the job is finished.
									break;
								}
								finally
								{
									collator.EndBatchWrite();
								}
								printDataList.Clear();
								printDataCount = 0;
							}
						}

						SetPrinterInfo();
						// A zoom of 9600 / dpiX draws at 100 percent for the printer: at 600 dpi
						// that is 16, the same value SetInternalZoom stores for 100.
						this.wpfView.SetZoom(9600 / dpiX, printPageViewData.scale);
						wpfView.ReCalc = true;

						// 処理中で、かつ設定変更の場合のエラー回避
						// （Canceled="40" SystemError="10100" SizeTooLarge="10135" PropertyMismatch="10142"）
						printTicket.PageMediaSize = GetPageMediaSize(printPageViewData.paperInfo);
						// Orientation 0 means landscape; any other value prints portrait.
						printTicket.PageOrientation = printPageViewData.orientation == 0 ? PageOrientation.Landscape : PageOrientation.Portrait;

						// Records this page's paper and orientation, so the next page can be
						// compared against them.
						if (saveOrientation != printTicket.PageOrientation ||
							saveSize.ToString() != printTicket.PageMediaSize.ToString())
						{
							saveOrientation = (PageOrientation)printTicket.PageOrientation;
							saveSize = printTicket.PageMediaSize;
						}

						try
						{
							// Each page gets its own visual, and a drawing failure ends the loop
							// with ErrorNo.Run.
							DrawingVisual drawingVisual = new DrawingVisual();
							using (DrawingContext drawingContext = drawingVisual.RenderOpen())
							{
								this.wpfView.SetDpi(dpiX, dpiY);
								// OnPrint receives the global page number and the total, not the
								// page number inside the sheet.
								wpfView.OnPrint(drawingContext, printPageViewData, count + 1, allPage);
							}
							printDataList.Add(drawingVisual);
						}
						catch
						{
							error = ErrorNo.Run;
							break;
						}

						DoEvents();

						printDataCount++;
						// A job is sent when the buffer reaches internalJobPages or the last
						// selected page has been drawn. With internalJobPages 2, five pages go out
						// as jobs of 2, 2 and 1.
						if (printDataCount >= internalJobPages || printPage >= printMax)
						{
							printQueue.CurrentJobSettings.Description = documentName;
							VisualsToXpsDocument visualsToxpsDocument =
								(VisualsToXpsDocument)
								PrintQueue.CreateXpsDocumentWriter(printQueue).CreateVisualsCollator(
									printTicket, printTicket);
							visualsToxpsDocument.BeginBatchWrite();
							try
							{
								foreach (var drawingVisual in printDataList)
								{
									visualsToxpsDocument.Write(drawingVisual, printTicket);
									DoEvents();
									System.Threading.Thread.Sleep(1);
								}
							}
							catch
							{
								error = ErrorNo.Run;
								break;
							}
							finally
							{
								visualsToxpsDocument.EndBatchWrite();
							}
							printDataList.Clear();
							printDataCount = 0;
						}
						System.Threading.Thread.Sleep(1);
					}
				}
			}

			// A State that is already true here is read as a stop request and turns the result
			// into ErrorNo.Run. State is then set true, as at the end of every operation.
			if (this.showProgressDialog)
			{
				if (progressDialog.State) error = ErrorNo.Run;
				progressDialog.State = true;
			}

			// Restores the preview zoom, global page and sheet page, re-applies the zoom with the
			// scale of currentPage's sheet, and redraws.
			this.zoom = saveZoom;
			this.currentPage = saveCurrentPage;
			this.nowPage = savePageNo;
			this.view.ViewPage = this.wpfView.ViewPage = nowPage;

			this.wpfView.SetZoom(zoom, this.document.ViewData[pageArray[this.currentPage - 1].sheetNo].scale);
			this.SetPage(currentPage, false);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();

			this.viewerStatus = ViewerStatus.Idling;
			this.document.IsProcessing = false;
			this.isPrinted = error == ErrorNo.Ok;
			this.SetError(error);
			return error;
		}

		/// <summary>
		/// Steps fetchPageNo to the next page the range accepts, then prepares printTicket, the
		/// zoom and the FixedDocument page size for that page. Past the last page it returns
		/// ErrorNo.Auto.
		/// </summary>
		private ErrorNo FetchPrintPage(int i)
		{
			ErrorNo error = ErrorNo.Continue;
			// 印刷するページを探す
			do
			{
				fetchPageNo++;
				if (fetchPageNo >= allPage)
				{
					error = ErrorNo.Auto;
					return error;
				}
			}
			while (!fromTo.Check(fetchPageNo + 1));

			printPage++;
			nowPage = pageArray[fetchPageNo].pageNo;
			view.ViewPage = wpfView.ViewPage = nowPage;

			printPageViewData = document.ViewData[pageArray[fetchPageNo].sheetNo];
			SetPrinterInfo();
			wpfView.SetZoom(9600 / dpiX, printPageViewData.scale);
			wpfView.ReCalc = true;

			printTicket.PageMediaSize = GetPageMediaSize(printPageViewData.paperInfo);
			printTicket.PageOrientation = printPageViewData.orientation == 0 ?
				PageOrientation.Landscape : PageOrientation.Portrait;

			// Page size in 1/96 inch. paperWidth 4960 at zoom 100 and dpiX 600 gives 4960 * 100 /
			// 100 = 4960 in integers, then * 96 / 600 = 793.6.
			double pageWidth = printPageViewData.paperWidth * zoom / 100 * 96d / dpiX;
			double pageHeight = printPageViewData.paperHeight * zoom / 100 * 96d / dpiY;
			fixedDocument.DocumentPaginator.PageSize = new Size(pageWidth, pageHeight);

			PageContent pageContent = new PageContent();
			FixedPage fixedPage = new FixedPage();

			Canvas embeddedCanvas = new Canvas();
			embeddedCanvas.Name = "printCanvas";
			embeddedCanvas.Background = Brushes.Transparent;
			embeddedCanvas.Width = pageWidth;
			embeddedCanvas.Height = pageHeight;

			DrawingVisual drawingVisual = new DrawingVisual();
			DrawingContext drawingContext = drawingVisual.RenderOpen();
			this.wpfView.SetDpi(dpiX, dpiY);
			wpfView.OnPrint(drawingContext, printPageViewData, nowPage, allPage);
			drawingContext.Close();
			error = ErrorNo.Ok;

			return error;
		}

		/// <summary>
		/// ターゲットプリンターをセットします。
		/// </summary>
		/// <param name="dialogMode">プリンターセット用ダイアログを使用するかどうか</param>
		/// <param name="setPrinterName">ターゲットプリンター名</param>
		public bool SetPrinter(bool dialogMode, string setPrinterName)
		{
			return SetPrinter(dialogMode, setPrinterName, false);
		}

		/// <summary>
		/// Selects a printer by name, optionally lets the user change it in PrintDialogEx, and
		/// copies the chosen settings into the cached fields. It restarts layout when pages exist,
		/// and returns false when there are no printers, the queue is offline or the dialog is
		/// cancelled.
		/// </summary>
		internal bool SetPrinter(bool dialogMode, string setPrinterName, bool isEnableProperty)
		{
			if (printerCount == 0)
				return false;

			// An empty name means the current printer; when no printer is known yet, the default
			// is loaded first.
			if (setPrinterName.Length == 0)
			{
				if (printerName.Length == 0)
					GetDefaultPrinterInfo();
				setPrinterName = printerName;
			}

			try
			{
				string serverName = null;
				string queueName = null;
				// A name starting with two backslashes is split at the next backslash, so
				// \\srv\Laser gives server \\srv and queue Laser. Any failure here keeps the
				// current printer name.
				if (string.Compare(setPrinterName, 0, "\\\\", 0, 2) == 0)
				{
					int index = setPrinterName.IndexOf(@"\", 2);
					serverName = setPrinterName.Substring(0, index);
					queueName = setPrinterName.Substring(index + 1);
				}
				else
				{
					queueName = setPrinterName;
				}

				// The chosen queue is stored as the local server's default queue, which the
				// offline test and the name comparison below read.
				PrintServer printServer = string.IsNullOrEmpty(serverName) ? localPrintServer : new PrintServer(serverName);
				localPrintServer.DefaultPrintQueue = printServer.GetPrintQueue(queueName);
			}
			catch
			{
				// ここに来たらプリンターが存在しない
				// あるいは、処理中（PrintJob 実行中）は終了できない
				setPrinterName = printerName;
			}

			// プリンターはオフライン？
			if (localPrintServer.DefaultPrintQueue.IsOffline)
			{
				return false;
			}

			// 現在のプリンター情報
			if (string.Compare(setPrinterName, printerName, true) != 0)
			{
				// On a name change, the queue, its user ticket, the device context and the
				// Graphics are all replaced, so later DPI and margin queries go to the new
				// printer.
				printQueue = this.localPrintServer.DefaultPrintQueue;
				printTicket = printQueue.UserPrintTicket;
				printerName = setPrinterName;
				if (graphics != null)
					graphics.Dispose();
				if (this.hdc != null)
					this.hdc.Release();
				GC.Collect();
				hdc = new Hdc(printerName);
				graphics = System.Drawing.Graphics.FromHdc(this.hdc.HDC);
			}

			// Cached settings and paper are pushed into the ticket only when pages exist to take
			// the paper from.
			if (allPage != 0)
			{
				SetPrinterInfo();
			}

			// 印刷ダイアログでの変更を受け付ける
			if (dialogMode)
			{
				// The dialog works on the current queue and ticket and returns the queue and
				// ticket as possibly changed by the user.
				PrintDialogEx dialog = new PrintDialogEx();
				dialog.PrintQueue = printQueue;
				dialog.PrintTicket = printTicket;
				dialog.Owner = this.Owner;
				dialog.isEnableProperty = true;

				dialog.ShowDialog();

				if (!dialog.Result)
				{
					return false;
				}

				printQueue = dialog.PrintQueue;
				printTicket = dialog.PrintTicket;

				// A different printer picked in the dialog rebuilds the device context and
				// Graphics and reloads that printer's paper list.
				if (string.Compare(printerName, dialog.PrintQueue.FullName, true) != 0)
				{
					printerName = dialog.PrintQueue.FullName;
					if (graphics != null)
						graphics.Dispose();
					if (this.hdc != null)
						this.hdc.Release();
					GC.Collect();
					hdc = new Hdc(printerName);
					graphics = System.Drawing.Graphics.FromHdc(hdc.HDC);
					GetPaperInfo();
				}

				if (viewData != null)
                {
					if (dialogMode)
					{
						// The shown sheet takes the paper picked in the dialog; a kind above
						// Tools.MaxPaper is treated as user-defined paper.
						this.viewData.paperInfo = GetPaperInfo(printTicket.PageMediaSize);
						this.viewData.paperKind = this.viewData.paperInfo.Kind;
						this.viewData.paperName = this.viewData.paperInfo.PaperName;
						this.viewData.paperWidthOrg = this.viewData.paperInfo.Width;
						this.viewData.paperHeightOrg = this.viewData.paperInfo.Height;
						this.viewData.userPaper = this.viewData.paperKind > Tools.MaxPaper;
					}
					// Landscape is stored as 0 and portrait as 2.
					this.viewData.orientation = printTicket.PageOrientation == System.Printing.PageOrientation.Landscape ? 0 : 2;
				}

				duplexing = printTicket.Duplexing;
				copyCount = (int)printTicket.CopyCount;
				pageResolution = printTicket.PageResolution;
				// DPI comes from the ticket when it gives both axes, otherwise from a printer
				// device context. A zero vertical value copies the horizontal one.
				if (pageResolution == null ||
					pageResolution.X == null ||
					pageResolution.Y == null)
				{
					Hdc printerHdc = new Hdc(printerName);
					dpiX = GetDeviceCaps(printerHdc.HDC, LOGPIXELSX);
					dpiY = GetDeviceCaps(printerHdc.HDC, LOGPIXELSY);
					printerHdc.Release();
				}
				else
				{
					this.dpiX = (int)pageResolution.X;
					this.dpiY = (int)pageResolution.Y;
				}
				if (dpiY == 0)
					dpiY = dpiX;

				collation = printTicket.Collation;
				outputColor = printTicket.OutputColor;
				inputBin = printTicket.InputBin;
			}

			// With pages already laid out, the new device invalidates them, so the device is read
			// again and a fresh Run lays the document out. Run's generation number makes any older
			// Run stop adding pages.
			if (allPage != 0 && document != null && document.IsValid)
			{
				this.rePaint = true;
				this.ChangeDevice(true,true);
				this.viewerStatus = ViewerStatus.Running;
				Thread exeThread = new Thread(new ThreadStart(this.Run));
				exeThread.Start();
				timer.Start();
			}
			return true;
		}

		/// <summary>
		/// プレビューをクリアします。
		/// </summary>
		public void Clear()
		{
			// Releases the document for other viewers, resets flags, page and copies, stops the
			// timer and disables the control.
			if (document != null)
				document.IsViewing = false;
			if (viewData != null)
				viewData.isComplete = false;
            this.isPrinted = this.isSaved = this.isPdfSaved = false;

			timer.Stop();
			timerLock = false;
			viewPage = 1;
			toolStripStatusLabelStatus.Content = "";
			toolStripStatusLabelPaperName.Content = "";
			copyCount = 1;
			progressDescription = null;
			viewData = null;
			this.IsEnabled = false;
			this.SetInternalJobPages();
			// The handler is detached while the text is set, so the reset does not trigger
			// navigation.
			toolStripPageTextBox.TextChanged -= new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);
			toolStripPageTextBox.Text = "0";
			toolStripPageTextBox.TextChanged += new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);

			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
        }
		#endregion

		#region 内部で使用するプロパティ／メソッド

		internal Duplexing Duplexing
		{
			get
			{
				// Casting the nullable throws when the ticket gave no duplex value.
				return (Duplexing)duplexing;
			}
			set
			{
				duplexing = value;
				this.SetInternalJobPages();
			}
		}

		internal int CopyCount
		{
			get
			{
				return copyCount;
			}
			set
			{
				// Zero or negative copy counts become 1.
				copyCount = value > 0 ? value : 1;
			}
		}

		internal PageResolution PageResolution
		{
			get
			{
				return pageResolution;
			}
			set
			{
				pageResolution = value;
			}
		}

		internal InputBin InputBin
		{
			get
			{
				return (InputBin)inputBin;
			}
			set
			{
				inputBin = value;
			}
		}

		/// <summary>
		/// 一部数を返します
		/// </summary>
		internal int JobPages
		{
			set
			{
				// 指定チェック 0:制限なし
				if (value < 0)
				{
					// A negative value is treated as 0, which means no per-job page limit.
					jobPages = 0;
				}
				else
				{
					jobPages = value;
				}

				this.SetInternalJobPages();
			}
			get
			{
				return jobPages;
			}
		}

		/// <summary>
		/// 総ページ数を取得します。
		/// </summary>
		internal int AllPage
		{
			get
			{
				return allPage;
			}
		}

		/// <summary>
		/// Reads resolution and printable margins from the selected printer, or from the empty-name
		/// device context when no printer is usable. It then hands Graphics, DPI and invalidArea to
		/// view, wpfView and the preview control.
		/// </summary>
		internal void ChangeDevice(bool setPage, bool isPrinter)
		{
			if (printerName.Length == 0)
			{
				this.GetDefaultPrinterInfo();
			}

			// A printer is used only when one exists and its default queue is online.
			if (printerCount != 0 && false == this.localPrintServer.DefaultPrintQueue.IsOffline)
			{
				if (printerName.Length != 0)
					SetPrinterInfo();

				if (printTicket.PageResolution == null ||
					printTicket.PageResolution.X == null ||
					printTicket.PageResolution.Y == null)
				{
					Hdc printerHdc = new Hdc(printerName);
					dpiX = GetDeviceCaps(printerHdc.HDC, LOGPIXELSX);
					dpiY = GetDeviceCaps(printerHdc.HDC, LOGPIXELSY);
					printerHdc.Release();
				}
				else
				{
					this.dpiX = (int)printTicket.PageResolution.X;
					this.dpiY = (int)printTicket.PageResolution.Y;
				}
				if (dpiY <= 0)
					dpiY = dpiX;

				// The context is rebuilt when none exists or when the held printer name differs
				// from the queue's full name.
				if (this.graphics == null || printerName.CompareTo(printQueue.FullName) != 0)
				{
					if (graphics != null)
					{
						graphics.Dispose();
						GC.Collect();
					}
					if (this.hdc != null)
						this.hdc.Release();

					this.hdc = new Hdc(printerName);
					this.graphics = System.Drawing.Graphics.FromHdc(this.hdc.HDC);
				}
			}
			else
			{
				if (graphics != null)
				{
					graphics.Dispose();
					GC.Collect();
				}
				if (this.hdc != null)
					this.hdc.Release();

				// Fallback device context, of the same kind the constructor read display DPI from.
				this.hdc = new Hdc("");
				this.graphics = System.Drawing.Graphics.FromHdc(this.hdc.HDC);
			}

			// A failed resolution read leaves dpiX at 0 or below, so the current device context
			// fills it in.
			if (dpiX <= 0)
			{
				dpiX = GetDeviceCaps(this.hdc.HDC, LOGPIXELSX);
				dpiY = GetDeviceCaps(this.hdc.HDC, LOGPIXELSY);
			}

			// resolX and resolY are the context's own resolution, used to scale its margins into
			// dpi units.
			int resolX = GetDeviceCaps(this.hdc.HDC, LOGPIXELSX);
			int resolY = GetDeviceCaps(this.hdc.HDC, LOGPIXELSY);

			// Outside printing both axes use the horizontal value, so preview pixels are square.
			if (viewerStatus != ViewerStatus.Printing)
			{
				dpiY = dpiX;
				resolY = resolX;
			}

			// With no printers, a document PdfQuality other than 0 replaces every resolution
			// value, so PDF output uses that DPI.
			if (printerCount == 0 && this.document.PdfQuality != 0)
			{
				this.dpiX = this.dpiY = resolY = resolX = this.document.PdfQuality;
			}

			// Margins are scaled from device pixels to dpi: an offset of 100 at resolX 600 and
			// dpiX 300 gives 50. Width is PHYSICALWIDTH - HORZRES - PHYSICALOFFSETX, the right
			// margin, for example 5100 - 4800 - 150 = 150.
			invalidArea = new System.Drawing.Rectangle(
				GetDeviceCaps(this.hdc.HDC, PHYSICALOFFSETX) * dpiX / resolX,
				GetDeviceCaps(this.hdc.HDC, PHYSICALOFFSETY) * dpiY / resolY,
				(GetDeviceCaps(this.hdc.HDC, PHYSICALWIDTH) - GetDeviceCaps(this.hdc.HDC, HORZRES) - GetDeviceCaps(this.hdc.HDC, PHYSICALOFFSETX)) * dpiX / resolX,
				(GetDeviceCaps(this.hdc.HDC, PHYSICALHEIGHT) - GetDeviceCaps(this.hdc.HDC, VERTRES) - GetDeviceCaps(this.hdc.HDC, PHYSICALOFFSETY)) * dpiY / resolY);

			// With isPrinter false, the vertical DPI is made equal to the horizontal one after the
			// margins are computed.
			if (!isPrinter)
				dpiY = dpiX;

			this.view.InvalidArea = this.wpfView.InvalidArea = this.previewControl.InvalidArea = invalidArea;

			// The view measures through a preview-mode wrapper around the same Graphics that
			// wpfView draws with.
			view.ViewGraphics = new ViewGraphics(this.graphics, GraphicsMode.Preview);
			view.SetDpi(dpiX, dpiY);

			wpfView.Graphics = graphics;
			wpfView.SetDpi(dpiX, dpiY);
			this.previewControl.SetDpi(dpiX, dpiY);
		}

		/// <summary>
		/// Works on sheet count1, whose pages follow total earlier pages. It finds the first global
		/// page from count2 on that printPageInfo selects and that still lies in this sheet, then
		/// maps it to a page of the sheet's own pageInfo range. refCopies receives copyCount.
		/// </summary>
		internal bool GetPrintPage(int count1, ref int count2, ref int startNo, ref int from, ref int to, ref int refCopies, int total)
		{
			refCopies = this.copyCount;

			bool isFound = false;
			while (count2 <= this.allPage
				 && this.document.ReportInfo[count1].realPageCount + total >= count2)
			{
				// The range text is parsed again for every test.
				isFound = new FromTo(printPageInfo).Check(count2);
				if (isFound)
					break;
				count2++;
			}

			if (isFound)
			{
				// Maps to the start-th page that the sheet's pageInfo accepts. With total 10,
				// count2 13 and pageInfo 2-9, start is 3 and pages 2, 3 and 4 are accepted. count3
				// therefore ends at 4, from and to are 4, and startNo is 13 - 3 = 10.
				var start = count2;
				start -= total;
				var pageInfo = new FromTo(this.document.ReportInfo[count1].pageInfo);
				var work = 0;
				var count3 = 1;
				while (true)
				{
					if (pageInfo.Check(count3))
						work++;
					if (work == start)
						break;
					count3++;
				}
				startNo = count2 - (count3 - 1);
				from = count3;
				to = count3;
			}

			return isFound;
		}

		/// <summary>
		/// Returns true when the operation should stop. With the dialog off, the answer is a
		/// Progress handler's Stop; with the dialog shown, it is the dialog's State, and messages
		/// are pumped so the dialog stays responsive.
		/// </summary>
		internal bool SetProgress(ProgressType progressType, int count, int total)
		{
			bool stop = false;

			if (!this.showProgressDialog)
			{
				var progressEvent = new ReportProgressEventArgs(progressType, count, total, stop);
				this.OnProgress(progressEvent);
				stop = progressEvent.Stop;
			}
			else
			{
				progressDialog.SetPage(total, count);
				stop = progressDialog.State;
				DoEvents();
			}

			return stop;
		}

		/// <summary>
		/// Forwards Excel automation progress, returning the stop request.
		/// </summary>
		private bool AutomationProgress(object sender, AutomationProgressEventArgs e)
		{
			return SetProgress(e.Type, e.Count, e.Total);
		}

		private void PreviewControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Sets a plain PDF filter unless SetFilter has already built one.
			if (!this.setFilter)
				this.saveFileDialog.Filter = Properties.Resources.PDFFilter;
			SetToolStripMessage();
		}

		private void PreviewControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
			bounds = e.NewSize;
			// Toolbar row 32 plus 8 per icon step, and 24 for the status bar; hidden rows (height 0,
			// still IsVisible) are subtracted so the page area stays right.
			var offsetFooter = 56 + (int)this.toolbarIcon * 8;

			// Example at icon step 1: offsetFooter is 64, or 24 with the toolbar hidden. With the
			// status bar hidden as well it is 0.
			if (this.showToolBar == false)
				offsetFooter -= 32 + (int)this.toolbarIcon * 8;
			if (this.showStatusBar == false)
				offsetFooter -= 24;

			bounds.Height = Math.Max(0, bounds.Height - offsetFooter);

			// Re-runs the last zoom request against the new size, so a fit mode refits while a
			// fixed percent stays.
			SetInternalZoom(GetInternalZoom2());
			if (viewData != null)
			{
				// Then settles the scrollbars for the shown page and sizes the scroll area to the
				// page at the new zoom.
				this.ReCalcZoom(viewData.paperWidth * zoom / 100 + scrollMargin, viewData.paperHeight * zoom / 100 + scrollMargin, GetInternalZoom2());

				this.previewControl.SetScrollInfo(viewData.paperWidth * zoom / 100, viewData.paperHeight * zoom / 100);
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (this.timerLock)
				return;

			this.timerLock = true;

			if (document != null && document.ViewData.Count > 0)
			{
				// The timer stops itself once layout is over and the shown sheet is complete; this
				// tick still does its updates.
				if (viewerStatus != ViewerStatus.Running && viewData != null && viewData.isComplete == true)
					timer.Stop();

				// Without printers nothing is laid out, so nothing is updated.
				if (this.printerCount != 0)
				{
					// Reloads the wanted page from pageArray, which may have grown since the last
					// tick.
					SetInternalPage(viewPage);

					if (viewData != null)
					{
						this.ReCalcZoom(viewData.paperWidth * zoom / 100 + scrollMargin, viewData.paperHeight * zoom / 100 + scrollMargin, this.viewZoom);
						this.previewControl.SetScrollInfo(viewData.paperWidth * zoom / 100, viewData.paperHeight * zoom / 100);
					}

					// While layout runs, the total is shown with a trailing +, and a page past the
					// current total stays requested.
					SetPage(viewPage, viewerStatus == ViewerStatus.Running);
					SetZoom(viewZoom);

					// Save and print stay disabled until layout ends, and are enabled then only
					// when the host left them enabled; save also needs a filter.
					if (this.enableSaveButton == true && this.saveFileDialog.Filter != "")
						toolStripSaveButton.IsEnabled = viewerStatus != ViewerStatus.Running;
					if (this.enablePrintButton == true)
						this.toolStripPrintButton.IsEnabled = viewerStatus != ViewerStatus.Running;
					// Repaints fully once the shown sheet is complete; DataMacro documents also
					// rebuild the save filter at that point.
					if (rePaint == true && this.viewData != null && this.viewData.isComplete == true)
					{
						this.InvalidateVisual();
						this.previewControl.InvalidateVisual();
						rePaint = false;
						if (this.document != null && this.document.ViewMode == ViewMode.DataMacro)
						{
							this.SetFilter();
						}
					}
				}
			}

			this.timerLock = false;
		}


		/// <summary>
		/// Ignored when no sheet is shown or while printing.
		/// </summary>
		private void toolStripSaveButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			if (this.viewerStatus == ViewerStatus.Printing)
				return;

			// A preset SaveFileName seeds the dialog's folder and file name; a name without a
			// folder clears the folder.
			if (this.saveFileName.Length != 0)
			{
				string workDir = "";
				string workName = "";

				workDir = Path.GetDirectoryName(this.saveFileName);
				workName = Path.GetFileName(this.saveFileName);

				if (workDir != "")
				{
					saveFileDialog.InitialDirectory = workDir;
				}
				else
				{
					saveFileDialog.InitialDirectory = "";
				}

				saveFileDialog.FileName = workName;

			}


			if (saveFileDialog.ShowDialog() == true)
			{
				string extension = Path.GetExtension(saveFileDialog.FileName).ToLowerInvariant();
				// The Excel format is used when Excel is installed, PDF is not
				// forced, and the name is not .pdf or only Excel saving is allowed.
				if (ExcelAutomation.IsInstalled == true && saveKind != SaveKind.PdfOnly &&
					(extension.Equals(".pdf") == false || saveKind == SaveKind.ExcelOnly))
				{
					// Ol documents keep their own format. Ip documents use xls or xlsx according
					// to their file type, and xlsx with Excel older than 12 saves nothing.
					if (document.ReportMode == ReportMode.Ol)
						SaveAs(saveFileDialog.FileName);
					else if (document.ExcelFileType == ExcelFileType.xls)
						SaveAs(saveFileDialog.FileName, ExcelVersion.Excel2003);
					else if (ReportAutomation.GetExcelAppVersion() < 12)
					{
						return;
					}
					else
						SaveAs(saveFileDialog.FileName, ExcelVersion.Excel2007);
					return;
				}
				else
				{
					SavePdf(saveFileDialog.FileName);
					this.InvalidateVisual();
					this.previewControl.InvalidateVisual();
				}
			}
		}

		private void toolStripPrintButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			if (this.viewerStatus == ViewerStatus.Printing)
				return;

			// The dialog starts from the current copies, Excel mode, print type and Excel option.
			// Its Excel choice is written back to the document before printing.
			PrintSetDialog dialog = new PrintSetDialog(this);
			dialog.Owner = this.Owner;

			dialog.CopyCount = this.copyCount;
			dialog.ExcelMode = this.document.ExcelMode;
			dialog.PrintType = this.printType;
			dialog.ShowUseExcelPrint = this.showUseExcelPrint;

			if (dialog.ShowDialog() == true)
			{
				this.copyCount = dialog.CopyCount;
				this.document.ExcelMode = dialog.ExcelMode;
				// An empty page field prints only the page currently shown.
				string pageInfo = dialog.PrintPage.Length != 0 ? dialog.PrintPage : this.currentPage.ToString();
				this.PrintOut(printDocumentName, pageInfo, dialog.CopyCount);
			}
		}

		private void toolStripFirstButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			SetPage(1, false);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripPrevButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			// SetPage clamps 0 to 1 and, after layout, a page past the end to the last page.
			SetPage(viewPage - 1, false);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripNextButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			SetPage(viewPage + 1, false);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripLastButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			SetPage(allPage, false);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripZoomInButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			// Steps by 10 from the screen percent in effect, so after a fit mode that chose 47
			// percent, zoom in gives 57; SetZoom caps the result at 600.
			int zoom = GetInternalZoom() >= 0 ? GetInternalZoom() : 100;
			SetZoom(zoom + 10);
			if (viewData != null)
			{
				// The scroll extent becomes the page size at the new internal zoom.
				this.previewControl.SetScrollInfo(viewData.paperWidth * this.zoom / 100d, viewData.paperHeight * this.zoom / 100d);
			}
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripZoomOutButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			int zoom = GetInternalZoom() >= 0 ? GetInternalZoom() : 100;
			SetZoom(zoom - 10);
			if (viewData != null)
			{
				this.previewControl.SetScrollInfo(viewData.paperWidth * this.zoom / 100d, viewData.paperHeight * this.zoom / 100d);
			}
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();

		}

		private void toolStripAllButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			// -1 fits the whole page; -2 and -3 in the handlers below fit width and height.
			SetZoom(-1);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripAsideButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			SetZoom(-2);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripLengthButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.viewData == null)
				return;

			SetZoom(-3);
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}


		private void toolStripPageTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (this.viewData == null)
				return;

			if (toolStripPageTextBox.Text.Length == 0)
				return;

			string tmpText = toolStripPageTextBox.Text;
			int tmpPage = 1;
			try
			{
				tmpPage = Convert.ToInt32(tmpText);
			}
			catch
			{
				return;
			}

			// Only numbers inside 1..allPage navigate. Anything else, including text that does not
			// parse, is ignored while typing.
			if (tmpPage >= 1 && tmpPage <= allPage)
			{
				SetPage(tmpPage, (viewerStatus == ViewerStatus.Running));
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
		}

		private void toolStripZoomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.viewData == null)
				return;

			// Combo entries 0 to 2 are the fit modes -1 to -3, and entries 3 to 7 are fixed
			// percents. SetZoom writes the index back as -viewZoom - 1.
			switch (toolStripZoomComboBox.SelectedIndex)
			{
				case 0:
					SetZoom(-1);
					break;
				case 1:
					SetZoom(-2);
					break;
				case 2:
					SetZoom(-3);
					break;
				case 3:
					SetZoom(50);
					break;
				case 4:
					SetZoom(100);
					break;
				case 5:
					SetZoom(200);
					break;
				case 6:
					SetZoom(300);
					break;
				case 7:
					SetZoom(600);
					break;
			}
			if (viewData != null)
			{
				this.previewControl.SetScrollInfo(viewData.paperWidth * this.zoom / 100d, viewData.paperHeight * this.zoom / 100d);
			}
			this.InvalidateVisual();
			this.previewControl.InvalidateVisual();
		}

		private void toolStripZoomComboBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (this.viewData == null)
				return;

			if (toolStripZoomComboBox.Text.Length == 0)
				return;

			// Strips a trailing % and then trailing white space, because TrimEnd with no
			// characters trims white space: "150 %" becomes "150".
			string tmpText = toolStripZoomComboBox.Text.TrimEnd(new char[] { '%' });
			tmpText = tmpText.TrimEnd(new char[] { });
			int tmpZoom = 100;

			try
			{
				tmpZoom = Convert.ToInt32(tmpText);
			}
			catch
			{
				return;
			}

			// Only values from 20 to 600 are applied while typing; LostFocus restores the shown
			// zoom for values outside that range.
			if (tmpZoom >= 20 && tmpZoom <= 600)
			{
				SetZoom(tmpZoom);
				if (viewData != null)
				{
					this.previewControl.SetScrollInfo(viewData.paperWidth * this.zoom / 100d, viewData.paperHeight * this.zoom / 100d);
				}
				this.InvalidateVisual();
				this.previewControl.InvalidateVisual();
			}
		}

		private void toolStripZoomComboBox_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolStripZoomComboBox.Text.Length == 0)
				return;

			string tmpText = toolStripZoomComboBox.Text.TrimEnd(new char[] { '%' });
			tmpText = tmpText.TrimEnd(new char[] { });
			int tmpZoom = 100;
			try
			{
				tmpZoom = Convert.ToInt32(tmpText);
			}
			catch
			{
				return;
			}

			if (tmpZoom < 20 || tmpZoom > 600)
				toolStripZoomComboBox.Text = viewZoom.ToString();
		}

		/// <summary>
		/// Paints nothing itself. With no complete sheet the canvas turns dark grey, and an invalid
		/// document also resets the page state. Otherwise each scrollbar is toggled to Hidden and
		/// back to Auto, which makes the scroll viewer re-evaluate them.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// 帳票が存在しない場合はページサイズを変えられないようにする
			if (viewData == null || viewData.isComplete == false || document.IsValid == false)
			{
				paperCanvas.Background = Brushes.DarkGray;
				if (document != null && document.IsValid == false)
				{
					viewData = null;
					viewPage = 1;
					toolStripStatusLabelStatus.Content = "";
					toolStripStatusLabelPaperName.Content = "";
					toolStripPageTextBox.TextChanged -= new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);
					toolStripPageTextBox.Text = "0/0";
					toolStripPageTextBox.TextChanged += new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);
				}
				return;
			}

			// 一度スクロールを消す
			scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
			scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
			scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
			scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
		}

		private void toolStripPageTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Return and Tab navigate; digits, Backspace and the slash keys pass through; every
			// other key is swallowed.
			if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Tab)
			{
				int tmpPage = 1;
				try
				{
					tmpPage = Convert.ToInt32(((TextBox)sender).Text);
				}
				catch
				{
					// 数字を設定してください
					return;
				}

				if (tmpPage >= 1 && tmpPage <= allPage)
				{
					SetPage(tmpPage, viewerStatus == ViewerStatus.Running);
					this.InvalidateVisual();
					this.previewControl.InvalidateVisual();
				}
			}
			else if ((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) || (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||
					 e.Key == System.Windows.Input.Key.Back || e.Key == System.Windows.Input.Key.Divide || e.Key == System.Windows.Input.Key.Oem2)
			{
				// どちらも処理しない
			}
			else
			{
				// それ以外は無効
				e.Handled = true;
			}
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Set Save Filter
		/// </summary>
		private void SetFilter()
		{
			// The PDF filter is the default. With Excel installed, an Excel filter comes first
			// (xls, or xlsx when Excel 12 or later is present), followed by PDF unless ExcelOnly
			// is set. PdfOnly keeps PDF alone, and ExcelOnly with xlsx and older Excel empties the
			// filter and disables saving.
			var filter = Properties.Resources.PDFFilter;
			this.saveFileDialog.Filter = filter;

			if (this.document == null)
				return;

			// PDF becomes the second filter entry after the Excel filter.
			filter = "|" + filter;

			if (ExcelAutomation.IsInstalled)
			{
				if (this.saveKind == SaveKind.ExcelOnly)
					filter = "";
				else if (this.saveKind == SaveKind.PdfOnly)
					return;

				if (document.ExcelFileType == ExcelFileType.xls)
				{
					this.saveFileDialog.Filter = Properties.Resources.XlsFilter + filter;
				}
				else if (ReportAutomation.GetExcelAppVersion() >= 12)
				{
					this.saveFileDialog.Filter = Properties.Resources.XlsxFilter + filter;
				}
				else
				{
					if (this.saveKind == SaveKind.ExcelOnly)
					{
						this.saveFileDialog.Filter = "";
						this.toolStripSaveButton.IsEnabled = false;
					}
				}
			}
			// Reached only on the Excel path or without Excel; the null-document and PdfOnly
			// returns leave the flag unset.
			setFilter = true;
		}

		/// <summary>
		/// Excel ツールストリップメッセージ
		/// </summary>
		private void SetToolStripMessage()
		{
			// All shows the Excel-or-PDF tip, PdfOnly the PDF tip, and ExcelOnly the Excel tip.
			if (this.saveKind == SaveKind.All)
				toolStripSaveButton.ToolTip = Properties.Resources.ExcelPDFToolTip;
			else if (this.saveKind == SaveKind.PdfOnly)
				toolStripSaveButton.ToolTip = Properties.Resources.PDFToolTip;
			else
				toolStripSaveButton.ToolTip = Properties.Resources.ExcelToolTip;
		}

		/// <summary>
		/// Excel アプリケーションのバージョンを取得
		/// </summary>
		/// <returns>Excel アプリケーションのバージョン</returns>
		private int GetExcelAppVersion()
		{
			// The default value of CurVer names the current version, read as the third
			// dot-separated part: Excel.Application.16 gives 16.
			string subKey = @"Excel.Application\CurVer";
			string value = "";
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKey);
				string CurVer = (string)regKey.GetValue(value);
				regKey.Close();

				return Convert.ToInt32(CurVer.Split('.')[2]);
			}
			catch
			{
				;
			}

			// Without CurVer, versioned keys from 16 down to 8 are probed and the first one
			// present wins; 0 means none was found.
			for (int i = 16; i >= 8; i--)
			{
				try
				{
					subKey = "Excel.Application" + "." + i;
					if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(subKey) != null)
						return i;
				}
				catch
				{
					;
				}
			}

			return 0;
		}

		/// <summary>
		/// デフォルトプリンターの情報を取得
		/// </summary>
		private void GetDefaultPrinterInfo()
		{
			// Opens a new local print server each time and counts its queues. No queues, or an
			// error while counting, reports NotFoundPrinter and skips the ticket read.
			try
			{
				localPrintServer = new LocalPrintServer();
				printerCount = 0;

				foreach (PrintQueue _ in localPrintServer.GetPrintQueues())
					printerCount++;

				if (printerCount == 0)
				{
					SetError(ErrorNo.NotFoundPrinter);
					return;
				}
			}
			catch
			{
				SetError(ErrorNo.NotFoundPrinter);
				return;
			}

			// Copies the default queue's name and user ticket settings into the cached fields. An
			// error while reading them is ignored, leaving the earlier values.
			this.printQueue = this.localPrintServer.DefaultPrintQueue;

			if (printQueue != null)
			{
				try
				{
					printerName = printQueue.FullName;
					printTicket = printQueue.UserPrintTicket;
					duplexing = printTicket.Duplexing;
					// A ticket with no copy count gives 1.
					copyCount = printTicket.CopyCount == null ? 1 : (short)printTicket.CopyCount;
					collation = printTicket.Collation;
					outputColor = printTicket.OutputColor;
					inputBin = printTicket.InputBin;

					pageResolution = printTicket.PageResolution;
					if (pageResolution == null ||
						pageResolution.X == null ||
						pageResolution.Y == null)
					{
						Hdc hdc = new Hdc(printerName);
						dpiX = GetDeviceCaps(hdc.HDC, LOGPIXELSX);
						dpiY = GetDeviceCaps(hdc.HDC, LOGPIXELSY);
						hdc.Release();
					}
					else
					{
						this.dpiX = (int)pageResolution.X;
						this.dpiY = (int)pageResolution.Y;
					}
					if (dpiY == 0)
						dpiY = dpiX;

				}
				catch
				{
					;
				}
			}
		}

		/// <summary>
		/// プリンター情報を取得
		/// </summary>
		private void SetPrinterInfo()
		{
			// Pushes the cached settings into printTicket and reloads the printer's paper list.
			// With a sheet shown, it then picks that sheet's paper from the list and puts it into
			// the ticket.
			printTicket.Duplexing = this.duplexing;
			printTicket.Collation = this.collation;
			printTicket.CopyCount = this.copyCount;
			if (viewData != null)
				printTicket.PageOrientation = viewData.orientation == 0 ? PageOrientation.Landscape : PageOrientation.Portrait;
			printTicket.InputBin = this.inputBin;
			printTicket.PageResolution = this.pageResolution;
			this.GetPaperInfo();

			if (this.viewData == null)
				return;

			// The search starts at the end nearer the paper kind. With 10 entries and kind 9
			// (above 10 / 2) the indexes run 9, 8, ... 0; with kind 3 they run 0, 1, ... 9.
			int index = 0;
			int paperInfoLength = paperInfos.Length;

			// 上半分ならA1が最初に探索するべきindex
			// 下半分ならA6が最初に探索するべきindexにかけ算を避けるための最適化です
			int defaultIndex = this.viewData.paperKind > paperInfoLength / 2 ? paperInfoLength - 1 : 0;

			// User paper without a name is matched by kind and by the ticket's current size, and
			// takes its name from the list; user paper with a name is matched by kind and name.
			// Standard paper is matched by kind alone.
			if (this.viewData.userPaper)
			{
				for (int count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];
					if (this.viewData.paperName.Length == 0)
					{
						if (this.viewData.paperKind == paperInfo.Kind)
						{
							if (paperInfo.Width == (int)printTicket.PageMediaSize.Width.Value)
							{
								if (paperInfo.Height == (int)printTicket.PageMediaSize.Height.Value)
								{
									this.viewData.paperName = paperInfo.PaperName;
									printTicket.PageMediaSize = GetPageMediaSize(paperInfo);
									this.viewData.paperInfo = paperInfo;
								}
							}
						}
					}
					else
					{
						if (this.viewData.paperKind == paperInfo.Kind)
						{
							if (paperInfo.PaperName.CompareTo(this.viewData.paperName) == 0)
							{
								printTicket.PageMediaSize = GetPageMediaSize(paperInfo);
								this.viewData.paperInfo = paperInfo;
								return;
							}
						}
					}
				}
			}
			else
			{
				for (int count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];
					if (this.viewData.paperKind == paperInfo.Kind)
					{
						printTicket.PageMediaSize = GetPageMediaSize(paperInfo);
						this.viewData.paperInfo = paperInfo;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Set page
		/// </summary>
		/// <param name="pageNumber"></param>
		private void SetPage(int pageNumber, bool over)
		{
			// Clamps the page to 1..allPage, applying the upper clamp only once layout is over,
			// and keeps the navigation buttons in step while honouring the host's enable* choices.
			if (this.isPdfSaving)
				return;

			if (pageNumber <= 1)
			{
				toolStripPrevButton.IsEnabled = false;
				toolStripFirstButton.IsEnabled = false;
				pageNumber = 1;
			}
			else
			{
				if (this.enablePrevButton)
					toolStripPrevButton.IsEnabled = true;
				if (this.enableFirstButton)
					toolStripFirstButton.IsEnabled = true;
			}

			if (allPage != 0 && pageNumber >= allPage && this.viewerStatus != ViewerStatus.Running)
			{
				toolStripNextButton.IsEnabled = false;
				toolStripLastButton.IsEnabled = false;
				pageNumber = allPage;
			}
			else
			{
				if (this.enableNextButton)
					toolStripNextButton.IsEnabled = true;
				if (this.enableLastButton)
					toolStripLastButton.IsEnabled = true;
			}

			// Only a changed page reloads sheet data and resizes the scroll area; the labels below
			// are refreshed every time.
			if (pageNumber != viewPage)
			{
				SetInternalPage(pageNumber);
				if (viewData != null)
				{
					this.ReCalcZoom(viewData.paperWidth * zoom / 100 + scrollMargin, viewData.paperHeight * zoom / 100 + scrollMargin, this.GetInternalZoom2());
					this.previewControl.SetScrollInfo(viewData.paperWidth * zoom / 100, viewData.paperHeight * zoom / 100);
				}
				viewPage = pageNumber;
			}

			// With allPage 12 and layout still running, the label reads " / 12+".
			string strPage = " / " + allPage.ToString();
			if (over)
				strPage += "+";
			this.labelTotalPage.Content = strPage;

			// Detaching the handler keeps the programmatic text change from navigating again.
			toolStripPageTextBox.TextChanged -= new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);
			this.toolStripPageTextBox.Text = allPage == 0 ? allPage.ToString() : viewPage.ToString();
			toolStripPageTextBox.TextChanged += new TextChangedEventHandler(this.toolStripPageTextBox_TextChanged);

			if (this.viewData != null)
            {
				this.toolStripStatusLabelStatus.Content = this.viewData.sheetName;
				this.toolStripStatusLabelPaperName.Content = this.GetPaperName();
			}
		}

		private string GetPaperName()
		{
			// Builds the status bar name: the list name, matched by name for user paper or by kind
			// otherwise, else A4 or User W × H, followed by an orientation suffix.
			string paperName = "";
			if (viewData == null)
				return paperName;

			bool isUserPaper = false;

			if (paperInfos == null)
				return paperName;

			int index = 0;
			int paperInfoLength = paperInfos.Length;

			// 上半分ならA1が最初に探索するべきindex
			// 下半分ならA6が最初に探索するべきindexにかけ算を避けるための最適化です
			int defaultIndex = viewData.paperKind > paperInfoLength / 2 ? paperInfoLength - 1 : 0;

			if (viewData.userPaper)
			{
				for (int count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];

					if (paperInfo.PaperName.CompareTo(viewData.paperName) == 0)
					{
						isUserPaper = true;
						paperName = paperInfo.PaperName;
						break;
					}
				}
			}
			else
			{
				for (int count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];

					if (paperInfo.Kind == viewData.paperKind)
					{
						paperName = paperInfo.PaperName;
						break;
					}
				}
			}

			// Paper sizes are in tenths of a millimetre, so paperWidthOrg 2100 and paperHeightOrg
			// 2970 show as User 210 × 297.
			if (paperName == null || paperName.Length == 0)
			{
				if (isUserPaper == false)
					paperName = "A4";
				else
					paperName = string.Format("User {0:#} × {1:#}", viewData.paperWidthOrg / 10, viewData.paperHeightOrg / 10);
			}

			if (viewData.orientation == 0)
			{
				paperName += Properties.Resources.PaperInfoH;
			}
			else
			{
				paperName += Properties.Resources.PaperInfoV;
			}

			return paperName;
		}

		/// <summary>
		/// Set zoom
		/// </summary>
		/// <param name="pageZoom"></param>
		private void SetZoom(int pageZoom)
		{
			// Positive zooms are clamped to 20..600 and the matching zoom button is disabled at
			// each limit; negative fit codes pass through unchanged.
			if (this.isPdfSaving)
				return;

			if (pageZoom > 0)
			{
				if (pageZoom <= 20)
				{
					this.toolStripZoomOutButton.IsEnabled = false;
					pageZoom = 20;
				}
				else if (enableZoomButton)
				{
					this.toolStripZoomOutButton.IsEnabled = true;
				}

				if (pageZoom >= 600)
				{
					this.toolStripZoomInButton.IsEnabled = false;
					pageZoom = 600;
				}
				else if (enableZoomButton)
				{
					this.toolStripZoomInButton.IsEnabled = true;
				}
			}

			// Only a changed value re-applies the zoom; the combo box is updated every time.
			if (viewZoom != pageZoom)
			{
				this.SetInternalZoom(pageZoom);
				if (viewData != null)
				{
					ReCalcZoom(viewData.paperWidth * zoom / 100 + scrollMargin, viewData.paperHeight * zoom / 100 + scrollMargin, pageZoom);
					this.previewControl.SetScrollInfo(viewData.paperWidth * zoom / 100, viewData.paperHeight * zoom / 100);
				}
				viewZoom = pageZoom;
			}

			// -1, -2 and -3 select entries 0, 1 and 2; a percent is written as text such as "150
			// %".
			if (viewZoom < 0)
			{
				toolStripZoomComboBox.SelectedIndex = -viewZoom - 1;
			}
			else
			{
				toolStripZoomComboBox.Text = string.Format("{0} %", pageZoom);
			}
		}

		/// <summary>
		/// Makes internalPage the current page. It clamps the number, looks up the page's sheet and
		/// sheet page in pageArray, feeds both to the renderers and rebuilds the zoom. In Excel
		/// mode it also reloads that sheet through Excel once.
		/// </summary>
		private void SetInternalPage(int internalPage)
		{
			if (this.isPdfSaving)
				return;

			int pageValue = internalPage;

			// When nothing is laid out yet, or the page lies past the current total while layout
			// runs, the number is only stored for a later tick.
			if (allPage == 0 || (viewerStatus == ViewerStatus.Running && pageValue > allPage))
			{
				currentPage = pageValue;
				return;
			}

			if (this.document.ViewData.Count == 0)
				return;

			// 印刷中の場合は印刷の設定をバックに退避
			int saveCurrentPage2 = currentPage;
			int savePage2 = nowPage;
			int saveZoom2 = zoom;
			ViewData saveViewData2 = viewData;

			// During printing the print loop owns the plain fields, so the preview state is
			// swapped in here and swapped back out at the end.
			if (viewerStatus == ViewerStatus.Printing)
			{
				currentPage = saveCurrentPage;
				nowPage = savePage;
				zoom = saveZoom;
				viewData = saveViewData;
			}

			if (pageValue > allPage)
				pageValue = allPage;
			else if (pageValue < 1)
				pageValue = 1;

			currentPage = pageValue;

			int sheetNo;
			// pageArray is read under the same lock Run writes it with. A page not yet added
			// returns without changing the view.
			lock (pageArray)
			{
				if (this.pageArray.Count < currentPage)
					return;

				nowPage = pageArray[currentPage - 1].pageNo;
				sheetNo = pageArray[currentPage - 1].sheetNo;
			}
			// The page's sheet becomes viewData, and the preview control receives it together with
			// the global page number.
			viewData = document.ViewData[sheetNo];
			this.previewControl.ViewData = viewData;
			this.previewControl.CurrentPage = currentPage;
			// The renderers take the page number inside the sheet and are told to lay out again.
			view.ViewPage = wpfView.ViewPage = nowPage;
			view.ReCalc = wpfView.ReCalc = true;

			// Re-applies the last zoom request, since the new sheet may have a different paper
			// size and scale.
			SetInternalZoom(zoom2);

			if(viewerStatus == ViewerStatus.Printing)
			{
				saveCurrentPage = currentPage;
				currentPage = saveCurrentPage2;
				savePage = nowPage;
				nowPage = savePage2;
				saveZoom = zoom;
				zoom = saveZoom2;
				saveViewData = viewData;
				viewData = saveViewData2;
			}

			//■帳票連動〔OL〕
			if (document.ExcelMode && ExcelAutomation.IsInstalled && !excelApplicationRun)
			{
				// The flag stops a nested call from reloading again while Excel is working.
				excelApplicationRun = true;
				if (ReportAutomation.GetExcelAppVersion() < 12 && document.ExcelFileType == ExcelFileType.xlsx)
				{
					excelApplicationRun = false;
					SetError(ErrorNo.xlsxNotSupportedOldExcel);
					return;
				}

				// An Ip sheet not yet saved is saved first. A sheet not yet reloaded is written
				// through Excel, read back and laid out again.
				ReportInfo reportInfo = document.ReportInfo[sheetNo];
				if (reportInfo.isSaved == false && document.ReportMode == ReportMode.Ip)
					document.Save(sheetNo);
				if (reportInfo.isReload == false)
				{
					reportInfo = document.ReportInfo[sheetNo];
					if (this.excelAutomation != null && this.document.Automation.ExcelAutomation == null)
						this.document.Automation.ExcelAutomation = this.excelAutomation;
					this.document.Automation.Document = this.document;
					this.document.Automation.InitExcelAutomation();
					this.excelAutomation = this.document.Automation.ExcelAutomation;
					if (ReportAutomation.GetExcelAppVersion() < 12 && document.ExcelFileType == ExcelFileType.xlsx)
					{
						try
						{
							if (reportInfo.fileName != "")
							{
								File.Delete(reportInfo.fileName);
								reportInfo.fileName = "";
								reportInfo.isSaved = false;
							}
						}
						catch
						{
							;
						}
						this.SetError(ErrorNo.xlsxNotSupportedOldExcel);
					}
					else
					{
						ErrorNo error = document.Automation.Save(
							reportInfo.fileName, viewData);
						// A result equal to the stored error is not stored again, so a repeated
						// failure raises Error only once.
						if (error != this.ErrorNo)
							this.SetError(error);
						document.ReadData(sheetNo);
						view.ReCalc = wpfView.ReCalc = true;
					}
					document.Automation.CloseExcelAutomation();
					if (document.Automation.ExcelAutomation == null)
					{
						this.excelAutomation.Dispose();
						this.excelAutomation = null;
					}
				}
				excelApplicationRun = false;
			}
		}

		/// <summary>
		/// Turns a zoom request into the internal zoom. -1 fits the whole page, -2 the width and -3
		/// the height of bounds; each fit is floored at 3 and recorded in zoom3 as a screen
		/// percent. A fixed percent is scaled to dpiX.
		/// </summary>
		private void SetInternalZoom(int internalZoom)
		{
			if (this.isPdfSaving)
				return;

			int zoomValue = internalZoom;

			// All three fields start as the request, and zoom3 is capped at 600 for display.
			zoom4 = zoom3 = zoom2 = zoomValue;

			if (zoom3 > 600)
				zoom3 = 600;

			// Without a completely laid-out sheet, only the request is recorded.
			if (viewData == null)
				return;

			if (viewData.isComplete == false)
				return;

			if (allPage == 0)
				return;

			// 印刷中の場合は印刷の設定をバックに退避
			int saveCurrentPage2 = currentPage;
			int savePage2 = nowPage;
			int saveZoom2 = zoom;
			ViewData saveViewData2 = viewData;

			if (viewerStatus == ViewerStatus.Printing)
			{
				currentPage = saveCurrentPage;
				nowPage = savePage;
				zoom = saveZoom;
				if (saveViewData != null)
					viewData = saveViewData;
			}

			Rect scrollRect = new Rect(bounds);

			switch (zoomValue)
			{
				case -1:
					// Example: bounds 800 × 600 and paper 4960 × 7016 give zoomX = 784 * 100 /
					// 4960 = 15 and zoomY = 584 * 100 / 7016 = 8. The smaller value 8 is used, and
					// zoom3 = 8 * 600 / 96 = 50 at dpiX 600.
					int zoomX = ((int)scrollRect.Width - scrollMargin) * 100 / viewData.paperWidth;
					int zoomY = ((int)scrollRect.Height - scrollMargin) * 100 / viewData.paperHeight;
					if (zoomX < zoomY)
						zoomValue = zoomX;
					else
						zoomValue = zoomY;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 全体
					break;
				case -2:
					zoomValue = ((int)scrollRect.Width - scrollMargin) * 100 / viewData.paperWidth;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 横に合わせる
					break;
				case -3:
					zoomValue = ((int)scrollRect.Height - scrollMargin) * 100 / viewData.paperHeight;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 縦に合わせる
					break;
				default:
					// 100 percent at dpiX 600 becomes 96 * 100 / 600 = 16. zoom4 keeps that
					// positive value, which GetInternalZoom2 reads as a fixed zoom.
					zoom4 = zoomValue = 96 * zoomValue / dpiX;
					break;
			}

			// 倍率が小さすぎる場合の対応
			if (zoomValue < 3)
				zoomValue = 3;
			// Only a changed zoom forces a new layout.
			if (zoom != zoomValue)
			{
				this.view.ReCalc = wpfView.ReCalc = true;
            }
			zoom = zoomValue;

			System.Drawing.Point offset = new System.Drawing.Point(0, 0);

			if (offset.X < 0) offset.X = 0;
			if (offset.Y < 0) offset.Y = 0;

			// The sheet's own scale is passed along with the zoom, and the preview control gets
			// the same zoom.
			wpfView.SetZoom(zoom, viewData.scale);
			previewControl.Zoom = zoom;

			view.Offset = wpfView.Offset = offset;

			if (viewerStatus == ViewerStatus.Printing)
			{
				saveCurrentPage = currentPage;
				currentPage = saveCurrentPage2;
				savePage = nowPage;
				nowPage = savePage2;
				saveZoom = zoom;
				zoom = saveZoom2;
				saveViewData = viewData;
				viewData = saveViewData2;
			}
		}

		/// <summary>
		/// Works like SetInternalZoom, but first determines which scrollbars a page of the given
		/// width and height would need. It shrinks the area by scrollMargin for each such
		/// scrollbar, then resolves fit modes against the smaller area.
		/// </summary>
		private void ReCalcZoom(int width, int height, int internalZoom)
		{
			if (this.isPdfSaving)
				return;

			int zoomValue = internalZoom;

			zoom4 = zoom3 = zoom2 = zoomValue;

			if (zoom3 > 600)
				zoom3 = 600;

			if (viewData == null)
				return;

			if (viewData.isComplete == false)
				return;

			if (allPage == 0)
				return;

			// 印刷中の場合は印刷の設定をバックに退避
			int saveCurrentPage2 = currentPage;
			int savePage2 = nowPage;
			int saveZoom2 = zoom;
			ViewData saveViewData2 = viewData;

			if (viewerStatus == ViewerStatus.Printing)
			{
				currentPage = saveCurrentPage;
				nowPage = savePage;
				zoom = saveZoom;
				if (saveViewData != null)
					viewData = saveViewData;
			}

			bool horizontal = false;
			bool vertical = false;

			// A scrollbar in one direction can force one in the other: a page too wide takes
			// scrollMargin off the height, and a page too tall takes it off the width.
			horizontal = (int)bounds.Width >= width ? false : true;
			vertical = (int)bounds.Height >= height ? false : true;

			if (horizontal)
			{
				vertical = (int)bounds.Height - scrollMargin >= height ? false : true;
			}

			if (vertical)
			{
				horizontal = (int)bounds.Width - scrollMargin >= width ? false : true;
			}

			int tmpHorizontalWidth = (int)bounds.Width;
			if (vertical && tmpHorizontalWidth != 0)
			{
				tmpHorizontalWidth -= scrollMargin;
			}

			int tmpVerticalHeight = (int)bounds.Height;
			if (horizontal && tmpVerticalHeight != 0)
			{
				tmpVerticalHeight -= scrollMargin;
			}

			Rect scrollRect = new Rect(0, 0, tmpHorizontalWidth, tmpVerticalHeight);

			switch (internalZoom)
			{
				case -1:
					int zoomX = ((int)scrollRect.Width - scrollMargin) * 100 / viewData.paperWidth;
					int zoomY = ((int)scrollRect.Height - scrollMargin) * 100 / viewData.paperHeight;
					if (zoomX < zoomY)
						zoomValue = zoomX;
					else
						zoomValue = zoomY;
					// An exact fit is taken down one step, so the page stays strictly inside the
					// area.
					if ((scrollRect.Width - scrollMargin) * 100d == viewData.paperWidth * zoomValue ||
						(scrollRect.Height - scrollMargin) * 100d == viewData.paperHeight * zoomValue)
						zoomValue--;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 全体
					break;
				case -2:
					zoomValue = ((int)scrollRect.Width - scrollMargin) * 100 / viewData.paperWidth;
					if ((scrollRect.Width - scrollMargin) * 100d == viewData.paperWidth * zoomValue)
						zoomValue--;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 横に合わせる
					break;
				case -3:
					zoomValue = ((int)scrollRect.Height - scrollMargin) * 100 / viewData.paperHeight;
					if ((scrollRect.Height - scrollMargin) * 100d == viewData.paperHeight * zoomValue)
						zoomValue--;
					if (zoomValue < 3)
						zoomValue = 3;
					zoom3 = zoomValue * dpiX / 96;
					// 縦に合わせる
					break;
				default:
					zoom4 = zoomValue = 96 * zoomValue / dpiX;
					break;
			}

			// A result equal to the request keeps the current zoom.
			if (internalZoom == zoomValue)
				zoomValue = zoom;
			// 倍率が小さすぎる場合の対応
			if (zoomValue < 3)
				zoomValue = 3;

			if (zoom != zoomValue)
			{
				horizontal = (int)bounds.Width >= viewData.paperWidth * zoomValue / 100 + scrollMargin ? false : true;
				vertical = (int)bounds.Height >= viewData.paperHeight * zoomValue / 100 + scrollMargin ? false : true;

				if (horizontal)
				{
					vertical = (int)bounds.Height - scrollMargin >= viewData.paperHeight * zoomValue / 100 + scrollMargin
								? false : true;
				}

				if (vertical)
				{
					horizontal = (int)bounds.Width - scrollMargin >= viewData.paperWidth * zoomValue / 100 + scrollMargin
								? false : true;
				}

				tmpHorizontalWidth = (int)bounds.Width;
				if (vertical && tmpHorizontalWidth != 0)
				{
					tmpHorizontalWidth -= scrollMargin;
				}

				tmpVerticalHeight = (int)bounds.Height;
				if (horizontal && tmpVerticalHeight != 0)
				{
					tmpVerticalHeight -= scrollMargin;
				}

				scrollRect = new Rect(0, 0, tmpHorizontalWidth, tmpVerticalHeight);
			}

			zoom = zoomValue;

			System.Drawing.Point offset = new System.Drawing.Point(0, 0);

			if (offset.X < 0) offset.X = 0;
			if (offset.Y < 0) offset.Y = 0;

			// The same hand-off as in SetInternalZoom: zoom and sheet scale go to wpfView, and the
			// zoom goes to the preview control.
			wpfView.SetZoom(zoom, viewData.scale);
			previewControl.Zoom = zoom;

			view.Offset = wpfView.Offset = offset;

			if (viewerStatus == ViewerStatus.Printing)
			{
				saveCurrentPage = currentPage;
				currentPage = saveCurrentPage2;
				savePage = nowPage;
				nowPage = savePage2;
				saveZoom = zoom;
				zoom = saveZoom2;
				saveViewData = viewData;
				viewData = saveViewData2;
			}
		}

		private int GetInternalZoom()
		{
			return zoom3;
		}

		/// <summary>
		/// Returns the fit code (-1, -2 or -3) while a fit mode is active, otherwise the screen
		/// percent, so a resize refits or keeps the percent.
		/// </summary>
		private int GetInternalZoom2()
		{
			if (zoom4 >= 0)
				return zoom3;
			return zoom4;
		}

		/// <summary>
		/// プリンター用紙情報を取得
		/// </summary>
		private void GetPaperInfo()
		{
			// 用紙名一覧を取得
			int size = DeviceCapabilities(printerName, "", DC_PAPERNAMES, IntPtr.Zero, IntPtr.Zero);
			// A printer that reports no papers leaves the previous list in place.
			if (size <= 0)
				return;

			paperInfos = new PaperInfo[size];
			// Names come in 64-byte ANSI slots, one per paper, so entry 2 starts at byte 128.
			var paperNameHandle = Marshal.AllocHGlobal(size * 64);
			DeviceCapabilities(printerName, "", DC_PAPERNAMES, paperNameHandle, IntPtr.Zero);

			long address = paperNameHandle.ToInt64();
			for (int count1 = 0; count1 < size; count1++)
			{
				paperInfos[count1] = new PaperInfo();
				paperInfos[count1].PaperName = Marshal.PtrToStringAnsi(new IntPtr(address + count1 * 64));
			}

			Marshal.FreeHGlobal(paperNameHandle);

			// 用紙の型を取得
			var paperKindsHandle = Marshal.AllocHGlobal(size * 2);
			// Paper kinds come as 16-bit values, in the same order as the names.
			DeviceCapabilities(printerName, "", DC_PAPERS, paperKindsHandle, IntPtr.Zero);

			address = paperKindsHandle.ToInt64();
			for (int count1 = 0; count1 < size; count1++)
			{
				paperInfos[count1].Kind = Marshal.ReadInt16(new IntPtr(address + (count1 * 2)));
			}
			Marshal.FreeHGlobal(paperKindsHandle);

			// 用紙のサイズを取得
			var paperSizesHandle = Marshal.AllocHGlobal(size * 8);
			// Sizes come as two 32-bit values per paper, width then height, in tenths of a
			// millimetre.
			DeviceCapabilities(printerName, "", DC_PAPERSIZE, paperSizesHandle, IntPtr.Zero);
			address = paperSizesHandle.ToInt64();
			for (int count1 = 0; count1 < size; count1++)
			{
				paperInfos[count1].Width = Marshal.ReadInt32(new IntPtr(address + (count1 * 8)));
				paperInfos[count1].Height = Marshal.ReadInt32(new IntPtr(address + (count1 * 8) + 4));
			}

			Marshal.FreeHGlobal(paperSizesHandle);
		}

		/// <summary>
		/// Finds the list entry for a ticket paper. It matches by kind when GetRawKind knows the
		/// name, and otherwise by size within 0.1 after converting 1/96 inch to tenths of a
		/// millimetre. With no match it returns a kind-0 entry of that size.
		/// </summary>
		private PaperInfo GetPaperInfo(PageMediaSize pageMediaSize)
		{
			int rawKind = pageMediaSize.PageMediaSizeName.HasValue ? GetRawKind(pageMediaSize.PageMediaSizeName.Value) : 0;

			if (rawKind != 0)
            {
				foreach (PaperInfo pi in paperInfos)
                {
					if (pi.Kind == rawKind)
						return pi;
                }
            }
            else
            {
				foreach (PaperInfo pi in paperInfos)
				{
					// Example: an A4 width of 793.7 in 1/96 inch becomes 793.7 * 254 / 96 ≈ 2100.
					if (Math.Abs(pi.Height - pageMediaSize.Height.Value * 254d / 96d) <= 0.1)
                    {
						if (Math.Abs(pi.Width - pageMediaSize.Width.Value * 254d / 96d) <= 0.1)
							return pi;
					}
				}
			}
			return new PaperInfo()
			{
				Kind = 0,
				PaperName = "",
				Width = (int)(pageMediaSize.Width.Value * 254d / 96d),
				Height = (int)(pageMediaSize.Height.Value * 254d / 96d)
			};
		}

		/// <summary>
		/// Maps ticket paper names to the numeric kinds the driver reports with DC_PAPERS, so
		/// GetPaperInfo can match them; GetPageMediaSizeName maps them back.
		/// </summary>
		private int GetRawKind(System.Printing.PageMediaSizeName pageMediaSizeName)
		{
			int returnRawKind = 0;
			switch (pageMediaSizeName)
			{
				#region pageMediaSizeName のセット

				case PageMediaSizeName.ISOA2:
					returnRawKind = 66;
					break;
				case PageMediaSizeName.ISOA3:
					returnRawKind = 8;
					break;
				case PageMediaSizeName.ISOA3Rotated:
					returnRawKind = 76;
					break;
				case PageMediaSizeName.ISOA3Extra:
					returnRawKind = 63;
					break;
				case PageMediaSizeName.ISOA4:
					returnRawKind = 9;
					break;
				case PageMediaSizeName.ISOA4Rotated:
					returnRawKind = 77;
					break;
				case PageMediaSizeName.ISOA4Extra:
					returnRawKind = 53;
					break;
				case PageMediaSizeName.ISOA5:
					returnRawKind = 11;
					break;
				case PageMediaSizeName.ISOA5Rotated:
					returnRawKind = 78;
					break;
				case PageMediaSizeName.ISOA5Extra:
					returnRawKind = 64;
					break;
				case PageMediaSizeName.ISOA6:
					returnRawKind = 70;
					break;
				case PageMediaSizeName.ISOA6Rotated:
					returnRawKind = 83;
					break;
				case PageMediaSizeName.ISOB4:
					returnRawKind = 42;
					break;
				case PageMediaSizeName.ISOB4Envelope:
					returnRawKind = 33;
					break;
				case PageMediaSizeName.ISOB5Envelope:
					returnRawKind = 34;
					break;
				case PageMediaSizeName.ISOB5Extra:
					returnRawKind = 65;
					break;
				case PageMediaSizeName.ISOC3Envelope:
					returnRawKind = 29;
					break;
				case PageMediaSizeName.ISOC4Envelope:
					returnRawKind = 30;
					break;
				case PageMediaSizeName.ISOC5Envelope:
					returnRawKind = 28;
					break;
				case PageMediaSizeName.ISOC6Envelope:
					returnRawKind = 31;
					break;
				case PageMediaSizeName.ISOC6C5Envelope:
					returnRawKind = 32;
					break;
				case PageMediaSizeName.ISODLEnvelope:
					returnRawKind = 27;
					break;
				case PageMediaSizeName.JISB4:
					returnRawKind = 12;
					break;
				case PageMediaSizeName.JISB4Rotated:
					returnRawKind = 79;
					break;
				case PageMediaSizeName.JISB5:
					returnRawKind = 13;
					break;
				case PageMediaSizeName.JISB5Rotated:
					returnRawKind = 80;
					break;
				case PageMediaSizeName.JISB6:
					returnRawKind = 88;
					break;
				case PageMediaSizeName.JISB6Rotated:
					returnRawKind = 89;
					break;
				case PageMediaSizeName.JapanChou3Envelope:
					returnRawKind = 73;
					break;
				case PageMediaSizeName.JapanChou3EnvelopeRotated:
					returnRawKind = 86;
					break;
				case PageMediaSizeName.JapanChou4Envelope:
					returnRawKind = 74;
					break;
				case PageMediaSizeName.JapanChou4EnvelopeRotated:
					returnRawKind = 87;
					break;
				case PageMediaSizeName.JapanHagakiPostcard:
					returnRawKind = 43;
					break;
				case PageMediaSizeName.JapanHagakiPostcardRotated:
					returnRawKind = 81;
					break;
				case PageMediaSizeName.JapanKaku2Envelope:
					returnRawKind = 71;
					break;
				case PageMediaSizeName.JapanKaku2EnvelopeRotated:
					returnRawKind = 84;
					break;
				case PageMediaSizeName.JapanKaku3Envelope:
					returnRawKind = 72;
					break;
				case PageMediaSizeName.JapanKaku3EnvelopeRotated:
					returnRawKind = 85;
					break;
				case PageMediaSizeName.JapanYou4Envelope:
					returnRawKind = 91;
					break;
				case PageMediaSizeName.NorthAmerica10x11:
					returnRawKind = 45;
					break;
				case PageMediaSizeName.NorthAmerica10x14:
					returnRawKind = 16;
					break;
				case PageMediaSizeName.NorthAmerica11x17:
					returnRawKind = 17;
					break;
				case PageMediaSizeName.NorthAmerica9x11:
					returnRawKind = 44;
					break;
				case PageMediaSizeName.NorthAmericaCSheet:
					returnRawKind = 24;
					break;
				case PageMediaSizeName.NorthAmericaDSheet:
					returnRawKind = 25;
					break;
				case PageMediaSizeName.NorthAmericaESheet:
					returnRawKind = 26;
					break;
				case PageMediaSizeName.NorthAmericaExecutive:
					returnRawKind = 7;
					break;
				case PageMediaSizeName.NorthAmericaGermanLegalFanfold:
					returnRawKind = 41;
					break;
				case PageMediaSizeName.NorthAmericaGermanStandardFanfold:
					returnRawKind = 40;
					break;
				case PageMediaSizeName.NorthAmericaLegal:
					returnRawKind = 5;
					break;
				case PageMediaSizeName.NorthAmericaLegalExtra:
					returnRawKind = 51;
					break;
				case PageMediaSizeName.NorthAmericaLetter:
					returnRawKind = 1;
					break;
				case PageMediaSizeName.NorthAmericaLetterRotated:
					returnRawKind = 75;
					break;
				case PageMediaSizeName.NorthAmericaLetterExtra:
					returnRawKind = 50;
					break;
				case PageMediaSizeName.NorthAmericaLetterPlus:
					returnRawKind = 59;
					break;
				case PageMediaSizeName.NorthAmericaMonarchEnvelope:
					returnRawKind = 37;
					break;
				case PageMediaSizeName.NorthAmericaNote:
					returnRawKind = 18;
					break;
				case PageMediaSizeName.NorthAmericaNumber10Envelope:
					returnRawKind = 20;
					break;
				case PageMediaSizeName.NorthAmericaNumber9Envelope:
					returnRawKind = 19;
					break;
				case PageMediaSizeName.NorthAmericaNumber11Envelope:
					returnRawKind = 21;
					break;
				case PageMediaSizeName.NorthAmericaNumber12Envelope:
					returnRawKind = 22;
					break;
				case PageMediaSizeName.NorthAmericaNumber14Envelope:
					returnRawKind = 23;
					break;
				case PageMediaSizeName.NorthAmericaPersonalEnvelope:
					returnRawKind = 38;
					break;
				case PageMediaSizeName.NorthAmericaQuarto:
					returnRawKind = 15;
					break;
				case PageMediaSizeName.NorthAmericaStatement:
					returnRawKind = 6;
					break;
				case PageMediaSizeName.NorthAmericaSuperA:
					returnRawKind = 57;
					break;
				case PageMediaSizeName.NorthAmericaSuperB:
					returnRawKind = 58;
					break;
				case PageMediaSizeName.NorthAmericaTabloid:
					returnRawKind = 3;
					break;
				case PageMediaSizeName.NorthAmericaTabloidExtra:
					returnRawKind = 52;
					break;
				case PageMediaSizeName.OtherMetricA4Plus:
					returnRawKind = 60;
					break;
				case PageMediaSizeName.OtherMetricFolio:
					returnRawKind = 14;
					break;
				case PageMediaSizeName.OtherMetricInviteEnvelope:
					returnRawKind = 47;
					break;
				case PageMediaSizeName.OtherMetricItalianEnvelope:
					returnRawKind = 36;
					break;
				case PageMediaSizeName.PRC1Envelope:
					returnRawKind = 96;
					break;
				case PageMediaSizeName.PRC1EnvelopeRotated:
					returnRawKind = 109;
					break;
				case PageMediaSizeName.PRC10Envelope:
					returnRawKind = 105;
					break;
				case PageMediaSizeName.PRC10EnvelopeRotated:
					returnRawKind = 118;
					break;
				case PageMediaSizeName.PRC16K:
					returnRawKind = 93;
					break;
				case PageMediaSizeName.PRC16KRotated:
					returnRawKind = 106;
					break;
				case PageMediaSizeName.PRC2Envelope:
					returnRawKind = 97;
					break;
				case PageMediaSizeName.PRC2EnvelopeRotated:
					returnRawKind = 110;
					break;
				case PageMediaSizeName.PRC32K:
					returnRawKind = 94;
					break;
				case PageMediaSizeName.PRC32KRotated:
					returnRawKind = 107;
					break;
				case PageMediaSizeName.PRC32KBig:
					returnRawKind = 95;
					break;
				case PageMediaSizeName.PRC3Envelope:
					returnRawKind = 98;
					break;
				case PageMediaSizeName.PRC3EnvelopeRotated:
					returnRawKind = 111;
					break;
				case PageMediaSizeName.PRC4Envelope:
					returnRawKind = 99;
					break;
				case PageMediaSizeName.PRC4EnvelopeRotated:
					returnRawKind = 112;
					break;
				case PageMediaSizeName.PRC5Envelope:
					returnRawKind = 100;
					break;
				case PageMediaSizeName.PRC5EnvelopeRotated:
					returnRawKind = 113;
					break;
				case PageMediaSizeName.PRC6Envelope:
					returnRawKind = 101;
					break;
				case PageMediaSizeName.PRC6EnvelopeRotated:
					returnRawKind = 114;
					break;
				case PageMediaSizeName.PRC7Envelope:
					returnRawKind = 102;
					break;
				case PageMediaSizeName.PRC7EnvelopeRotated:
					returnRawKind = 115;
					break;
				case PageMediaSizeName.PRC8Envelope:
					returnRawKind = 103;
					break;
				case PageMediaSizeName.PRC8EnvelopeRotated:
					returnRawKind = 116;
					break;
				case PageMediaSizeName.PRC9Envelope:
					returnRawKind = 104;
					break;
				case PageMediaSizeName.PRC9EnvelopeRotated:
					returnRawKind = 117;
					break;
				case PageMediaSizeName.JapanDoubleHagakiPostcard:
					returnRawKind = 69;
					break;
				case PageMediaSizeName.JapanDoubleHagakiPostcardRotated:
					returnRawKind = 82;
					break;
				#endregion

				default:		// PageMediaSizeName.Unknown (null) を含む
					returnRawKind = 0;
					break;
			}

			return returnRawKind;
		}

		/// <summary>
		/// Builds a ticket paper from a list entry: by name when the kind maps to one, otherwise by
		/// size, so 2100 × 2970 becomes about 793.7 × 1122.5. A kind with no size gives A4.
		/// </summary>
		private System.Printing.PageMediaSize GetPageMediaSize(PaperInfo paperInfo)
		{
			PageMediaSizeName pageMediaSizeName = GetPageMediaSizeName(paperInfo.Kind);
			if (pageMediaSizeName == PageMediaSizeName.Unknown)
			{
				if (paperInfo.Width == 0 || paperInfo.Height == 0)
					return new PageMediaSize(PageMediaSizeName.ISOA4);
				return new PageMediaSize(PageMediaSizeName.Unknown, paperInfo.Width * 96 / 254d, paperInfo.Height * 96 / 254d);
			}

			return new PageMediaSize(pageMediaSizeName);
		}

		/// <summary>
		/// Reverse of GetRawKind. Codes left out, as the comments mark, fall to Unknown and are
		/// matched by size instead.
		/// </summary>
		private PageMediaSizeName GetPageMediaSizeName(int rawKind)
		{
			PageMediaSizeName paperKind = PageMediaSizeName.Unknown;
			switch (rawKind)
			{
				case 1:
					paperKind = PageMediaSizeName.NorthAmericaLetter;
					break;
				case 3:
					paperKind = PageMediaSizeName.NorthAmericaTabloid;
					break;
				case 5:
					paperKind = PageMediaSizeName.NorthAmericaLegal;
					break;
				case 6:
					paperKind = PageMediaSizeName.NorthAmericaStatement;
					break;
				case 7:
					paperKind = PageMediaSizeName.NorthAmericaExecutive;
					break;
				case 8:
					paperKind = PageMediaSizeName.ISOA3;
					break;
				case 9:
					paperKind = PageMediaSizeName.ISOA4;
					break;
				case 11:
					paperKind = PageMediaSizeName.ISOA5;
					break;
				case 12:
					paperKind = PageMediaSizeName.JISB4;
					break;
				case 13:
					paperKind = PageMediaSizeName.JISB5;
					break;
				case 14:
					paperKind = PageMediaSizeName.OtherMetricFolio;
					break;
				case 15:
					paperKind = PageMediaSizeName.NorthAmericaQuarto;
					break;
				case 16:
					paperKind = PageMediaSizeName.NorthAmerica10x14;
					break;
				case 17:
					paperKind = PageMediaSizeName.NorthAmerica11x17;
					break;
				case 18:
					paperKind = PageMediaSizeName.NorthAmericaNote;
					break;
				case 19:
					paperKind = PageMediaSizeName.NorthAmericaNumber9Envelope;
					break;
				case 20:
					paperKind = PageMediaSizeName.NorthAmericaNumber10Envelope;
					break;
				case 21:
					paperKind = PageMediaSizeName.NorthAmericaNumber11Envelope;
					break;
				case 22:
					paperKind = PageMediaSizeName.NorthAmericaNumber12Envelope;
					break;
				case 23:
					paperKind = PageMediaSizeName.NorthAmericaNumber14Envelope;
					break;
				case 24:
					paperKind = PageMediaSizeName.NorthAmericaCSheet;
					break;
				case 25:
					paperKind = PageMediaSizeName.NorthAmericaDSheet;
					break;
				case 26:
					paperKind = PageMediaSizeName.NorthAmericaESheet;
					break;
				case 27:
					paperKind = PageMediaSizeName.ISODLEnvelope;
					break;
				case 28:
					paperKind = PageMediaSizeName.ISOC5Envelope;
					break;
				case 29:
					paperKind = PageMediaSizeName.ISOC3Envelope;
					break;
				case 30:
					paperKind = PageMediaSizeName.ISOC4Envelope;
					break;
				case 31:
					paperKind = PageMediaSizeName.ISOC6Envelope;
					break;
				case 32:
					paperKind = PageMediaSizeName.ISOC6C5Envelope;
					break;
				case 33:
					paperKind = PageMediaSizeName.ISOB4Envelope;
					break;
				case 34:
					paperKind = PageMediaSizeName.ISOB5Envelope;
					break;
				case 36:
					paperKind = PageMediaSizeName.OtherMetricItalianEnvelope;
					break;
				case 37:
					paperKind = PageMediaSizeName.NorthAmericaMonarchEnvelope;
					break;
				case 38:
					paperKind = PageMediaSizeName.NorthAmericaPersonalEnvelope;
					break;
				// case 39 : NorthAmericaNumber10Envelope と同じなので switch 文から外す（2012.7.11）
				case 40:
					paperKind = PageMediaSizeName.NorthAmericaGermanStandardFanfold;
					break;
				case 41:
					paperKind = PageMediaSizeName.NorthAmericaGermanLegalFanfold;
					break;
				case 42:
					paperKind = PageMediaSizeName.ISOB4;
					break;
				case 43:
					paperKind = PageMediaSizeName.JapanHagakiPostcard;
					break;
				case 44:
					paperKind = PageMediaSizeName.NorthAmerica9x11;
					break;
				case 45:
					paperKind = PageMediaSizeName.NorthAmerica10x11;
					break;
				// case 46 : Chou4Envelopeがあるため、switch 文から外す（2012.7.4）
				case 47:
					paperKind = PageMediaSizeName.OtherMetricInviteEnvelope;
					break;
				case 50:
					paperKind = PageMediaSizeName.NorthAmericaLetterExtra;
					break;
				case 51:
					paperKind = PageMediaSizeName.NorthAmericaLegalExtra;
					break;
				case 52:
					paperKind = PageMediaSizeName.NorthAmericaTabloidExtra;
					break;
				case 53:
					paperKind = PageMediaSizeName.ISOA4Extra;
					break;
				case 57:
					paperKind = PageMediaSizeName.NorthAmericaSuperA;
					break;
				case 58:
					paperKind = PageMediaSizeName.NorthAmericaSuperB;
					break;
				case 59:
					paperKind = PageMediaSizeName.NorthAmericaLetterPlus;
					break;
				case 60:
					paperKind = PageMediaSizeName.OtherMetricA4Plus;
					break;
				// case 61 : Architecture A sheet のため、switch文から外す（2010/10/01)
				// case 62 : Architecture B sheet のため、switch文から外す（2010/10/01)
				case 63:
					paperKind = PageMediaSizeName.ISOA3Extra;
					break;
				case 64:
					paperKind = PageMediaSizeName.ISOA5Extra;
					break;
				case 65:
					paperKind = PageMediaSizeName.ISOB5Extra;
					break;
				case 66:
					paperKind = PageMediaSizeName.ISOA2;
					break;
				case 69:
					paperKind = PageMediaSizeName.JapanDoubleHagakiPostcard;
					break;
				case 70:
					paperKind = PageMediaSizeName.ISOA6;
					break;
				case 71:
					paperKind = PageMediaSizeName.JapanKaku2Envelope;
					break;
				case 72:
					paperKind = PageMediaSizeName.JapanKaku3Envelope;
					break;
				case 73:
					paperKind = PageMediaSizeName.JapanChou3Envelope;
					break;
				case 74:
					paperKind = PageMediaSizeName.JapanChou4Envelope;
					break;
				case 75:
					paperKind = PageMediaSizeName.NorthAmericaLetterRotated;
					break;
				case 76:
					paperKind = PageMediaSizeName.ISOA3Rotated;
					break;
				case 77:
					paperKind = PageMediaSizeName.ISOA4Rotated;
					break;
				case 78:
					paperKind = PageMediaSizeName.ISOA5Rotated;
					break;
				case 79:
					paperKind = PageMediaSizeName.JISB4Rotated;
					break;
				case 80:
					paperKind = PageMediaSizeName.JISB5Rotated;
					break;
				case 81:
					paperKind = PageMediaSizeName.JapanHagakiPostcardRotated;
					break;
				case 82:
					paperKind = PageMediaSizeName.JapanDoubleHagakiPostcardRotated;
					break;
				// case 83 : this paper sizes might be overlaped at ISOA6Rotated. ... (2010.08.28)
				case 83:
					paperKind = PageMediaSizeName.ISOA6Rotated;
					break;
				case 84:
					paperKind = PageMediaSizeName.JapanKaku2EnvelopeRotated;
					break;
				case 85:
					paperKind = PageMediaSizeName.JapanKaku3EnvelopeRotated;
					break;
				case 86:
					paperKind = PageMediaSizeName.JapanChou3EnvelopeRotated;
					break;
				case 87:
					paperKind = PageMediaSizeName.JapanChou4EnvelopeRotated;
					break;
				case 88:
					paperKind = PageMediaSizeName.JISB6;
					break;
				case 89:
					paperKind = PageMediaSizeName.JISB6Rotated;
					break;
				// case 90 : JapanesePostcardRotated があるため、switch 文から外す（2012.7.4）
				case 91:
					paperKind = PageMediaSizeName.JapanYou4Envelope;
					break;
				// case 92 : PaperKindA6 のため、switch 文から外す（2010.08.28)
				case 93:
					paperKind = PageMediaSizeName.PRC16K;
					break;
				case 94:
					paperKind = PageMediaSizeName.PRC32K;
					break;
				case 95:
					paperKind = PageMediaSizeName.PRC32KBig;
					break;
				case 96:
					paperKind = PageMediaSizeName.PRC1Envelope;
					break;
				case 97:
					paperKind = PageMediaSizeName.PRC2Envelope;
					break;
				case 98:
					paperKind = PageMediaSizeName.PRC3Envelope;
					break;
				case 99:
					paperKind = PageMediaSizeName.PRC4Envelope;
					break;
				case 100:
					paperKind = PageMediaSizeName.PRC5Envelope;
					break;
				case 101:
					paperKind = PageMediaSizeName.PRC6Envelope;
					break;
				case 102:
					paperKind = PageMediaSizeName.PRC7Envelope;
					break;
				case 103:
					paperKind = PageMediaSizeName.PRC8Envelope;
					break;
				case 104:
					paperKind = PageMediaSizeName.PRC9Envelope;
					break;
				case 105:
					paperKind = PageMediaSizeName.PRC10Envelope;
					break;
				case 106:
					paperKind = PageMediaSizeName.PRC16KRotated;
					break;
				case 107:
					paperKind = PageMediaSizeName.PRC32KRotated;
					break;
				case 109:
					paperKind = PageMediaSizeName.PRC1EnvelopeRotated;
					break;
				case 110:
					paperKind = PageMediaSizeName.PRC2EnvelopeRotated;
					break;
				case 111:
					paperKind = PageMediaSizeName.PRC3EnvelopeRotated;
					break;
				case 112:
					paperKind = PageMediaSizeName.PRC4EnvelopeRotated;
					break;
				case 113:
					paperKind = PageMediaSizeName.PRC5EnvelopeRotated;
					break;
				case 114:
					paperKind = PageMediaSizeName.PRC6EnvelopeRotated;
					break;
				case 115:
					paperKind = PageMediaSizeName.PRC7EnvelopeRotated;
					break;
				case 116:
					paperKind = PageMediaSizeName.PRC8EnvelopeRotated;
					break;
				case 117:
					paperKind = PageMediaSizeName.PRC9EnvelopeRotated;
					break;
				case 118:
					paperKind = PageMediaSizeName.PRC10EnvelopeRotated;
					break;
				default:
					paperKind = PageMediaSizeName.Unknown;
					break;
			}

			return paperKind;
		}

		/// <summary>
		/// Picks the list entry for a sheet's paper. It starts from an A4 entry of 2100 × 2970 and
		/// kind 9, which remains when the list is missing or nothing matches.
		/// </summary>
		private void SetPaperSize(ViewData vd)
		{
			vd.paperInfo = new PaperInfo();
			vd.paperInfo.Height = 2970;
			vd.paperInfo.Width = 2100;
			vd.paperInfo.Kind = 9;
			vd.paperInfo.PaperName = "A4";

			if (paperInfos == null)
				return;

			int index = 0;
			int paperInfoLength = paperInfos.Length;
			int defaultIndex = vd.paperKind > paperInfoLength / 2 ? paperInfoLength - 1 : 0;

			if (vd.userPaper)
			{
				int count = 0;
				bool isNameError = false;
				bool isSizeError = false;
				int dataIndex = -1;

				// Name and size count as given only when they differ from the A4 defaults.
				if (vd.paperName.Length != 0 && vd.paperName != "A4")
					isNameError = true;

				if (vd.paperWidthOrg != 0)
				{
					if (vd.paperWidthOrg != 2100 ||
						vd.paperHeightOrg != 2970)
						isSizeError = true;
				}

				// First runs the nearest-end search by kind; that candidate is used when neither a
				// name nor a size is given.
				for (count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];
					if (paperInfo.Kind == vd.paperKind)
					{
						dataIndex = index;
						break;
					}
				}

				// When a size is given, the kind match stands only if its name and size both
				// match. Otherwise the search tries name and size, then name alone, then size
				// alone, and a failed size search drops the match.
				if (isSizeError == true)
				{
					bool isNameMatch = false;
					bool isSizeMatch = false;
					bool isFound = false;
					if (dataIndex != -1)
					{
						isNameMatch = paperInfos[dataIndex].PaperName == vd.paperName;
						isSizeMatch = paperInfos[dataIndex].Height == vd.paperHeightOrg &&
									   paperInfos[dataIndex].Width == vd.paperWidthOrg;
						isFound = isNameMatch && isSizeMatch;
					}

					// 用紙名とサイズ
					if (!isFound && isNameError == true)
					{
						for (count = 0; count < paperInfoLength; count++)
						{
							index = Math.Abs(defaultIndex - count);
							if (paperInfos[index].Height == vd.paperHeightOrg &&
								paperInfos[index].Width == vd.paperWidthOrg &&
								paperInfos[index].PaperName == vd.paperName)
							{
								dataIndex = index;
								isFound = true;
								break;
							}
						}
					}

					if (!isFound && !isNameMatch)
					{
						if (isNameError == true)
						{
							// 用紙名のみ
							for (count = 0; count < paperInfoLength; count++)
							{
								index = Math.Abs(defaultIndex - count);
								if (paperInfos[index].PaperName == vd.paperName)
								{
									dataIndex = index;
									isFound = true;
									break;
								}
							}
						}
						if (!isFound && !isSizeMatch)
						{
							// サイズのみ
							for (count = 0; count < paperInfoLength; count++)
							{
								index = Math.Abs(defaultIndex - count);
								if (paperInfos[index].Height == vd.paperHeightOrg &&
									paperInfos[index].Width == vd.paperWidthOrg)
								{
									dataIndex = index;
									isFound = true;
									break;
								}
							}
							// 該当なし
							if (!isFound)
								dataIndex = -1;
						}
					}
				}
				else if (isNameError == true)
				{
					// When only a name is given, the first entry with that name wins, and finding
					// none drops the match.
					for (count = 0; count < paperInfoLength; count++)
					{
						index = Math.Abs(defaultIndex - count);
						if (paperInfos[index].PaperName == vd.paperName)
						{
							dataIndex = index;
							break;
						}
					}
					if (count >= paperInfoLength)
						dataIndex = -1;
				}

				if (dataIndex != -1)
				{
					vd.paperInfo = paperInfos[dataIndex];
					return;
				}
			}
			else
			{
				// Standard paper takes the first entry of its kind, searched from the nearer end.
				for (int count = 0; count < paperInfoLength; count++)
				{
					index = Math.Abs(defaultIndex - count);
					PaperInfo paperInfo = paperInfos[index];
					if (paperInfo.Kind == vd.paperKind)
					{
						vd.paperInfo = paperInfo;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Page size in dpi pixels at the current internal zoom, or 0 × 0 when no sheet is shown.
		/// </summary>
		private System.Drawing.Size GetPaperSize()
		{
			if (this.viewData == null)
				return new System.Drawing.Size(0, 0);
			return new System.Drawing.Size(viewData.paperWidth * zoom / 100, viewData.paperHeight * zoom / 100);
		}

		/// <summary>
		/// Worker-thread layout. It fetches sheets one by one through GetViewData, lays each out
		/// into its own list and appends that list to pageArray. It stops when the document ends or
		/// becomes invalid, or when a newer Run replaces this one.
		/// </summary>
		private void Run()
		{
			int generation;
			lock (pageArray)
			{
				generation = ++runGeneration;
				allPage = 0;
				pageArray.Clear();
			}
			int count = 0;
			ViewData pageViewData = null;
			bool isValid = false;

			// The generation test ends an old Run as soon as a newer one starts.
			while (generation == runGeneration && GetViewData(count, ref pageViewData, ref isValid))
			{
				// An invalid document or no printers ends layout; viewerStatus is still set to
				// Idling below.
				if (isValid == false || printerCount == 0)
					break;

				// While the preview is drawing, the next sheet waits.
				if (previewControl.IsDrawing == false)
				{
					// A null sheet means the document is still open but has no new sheet yet, so
					// the loop waits without advancing.
					if (pageViewData != null)
					{
						try
						{
							pageViewData.PageRectClear();
							// The sheet's paper entry is chosen before layout, because layout
							// measures against it.
							SetPaperSize(pageViewData);
							// The sheet is laid out into its own list, so the UI thread is not
							// held while it lays out, and its pages are added under the lock.
							List<PageData> sheetPages = new List<PageData>();
							int sheetPageCount = view.MakeItem(pageViewData, count, ref sheetPages);
							lock (pageArray)
							{
								if (generation != runGeneration)
									return;
								pageArray.AddRange(sheetPages);
								allPage += sheetPageCount;
							}
							wpfView.SetDefaultFont(
								pageViewData.defFontName,
								pageViewData.defFontPoint,
								pageViewData.defFontStyle,
								pageViewData.defFontULine,
								view.CharWidth);
							// Marks the sheet complete, so ticks and OnRender start showing it,
							// and stores its page count in its ReportInfo.
							pageViewData.isComplete = true;

							document.ReportInfo[count].realPageCount = pageViewData.pageRectCount;
						}
						catch
						{
							// A failing sheet is skipped and layout moves on; its pages are not
							// added.
							count++;
							continue;
						}
						count++;
					}
					Thread.Sleep(1);
				}
			}
			// Only the current generation publishes the total to the preview and sets Idling, so a
			// replaced Run cannot end the newer Run's Running state.
			lock (pageArray)
			{
				if (generation != runGeneration)
					return;
				this.previewControl.AllPage = allPage;
				this.viewerStatus = ViewerStatus.Idling;
			}
		}

		/// <summary>
		/// Returns false to end layout. It returns true with the next sheet to lay out, or true
		/// with null while an open document has no sheet at count yet.
		/// </summary>
		private bool GetViewData(int count, ref ViewData getViewData, ref bool isValid)
		{
			getViewData = null;
			isValid = false;
			// A document that is neither open nor valid, or one that is closed with no sheets,
			// ends layout at once.
			if(document.IsOpen == false && document.IsValid == false)
				return false;
			if (document.ViewData.Count == 0 && document.IsOpen == false)
				return false;

			isValid = true;
			// Past the last sheet, an open document keeps the loop alive waiting for more sheets,
			// and a closed one ends it.
			if (count >= document.ViewData.Count)
			{
				if (document.IsOpen)
					return true;
				return false;
			}

			getViewData = document.ViewData[count];
			// The sheet is marked incomplete until Run finishes laying it out.
			getViewData.isComplete = false;
			return true;
		}

		/// <summary>
		/// 文字幅を求める
		/// </summary>
		/// <param name="fontName"></param>
		/// <param name="fontPoint"></param>
		/// <param name="cWidth"></param>
		/// <param name="cHeight"></param>
		/// <returns></returns>
		private double GetCharSize(string fontName, double fontPoint, ref int cWidth, ref int cHeight)
		{
			// The font is sized in pixels from the point size at dpiY. The width and height of "9"
			// are returned through the refs, and the result is the ratio of the font's height to
			// its em size.
			System.Drawing.Font font = new System.Drawing.Font(fontName, (float)Tools.Round5(dpiY * fontPoint, 72d),
								 System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, 0);
			System.Drawing.Size textSize = View.MeasureText(graphics, "9", font);

			cWidth = textSize.Width;
			cHeight = textSize.Height;

			double charHeight = font.Height / font.Size;
			font.Dispose();

			return charHeight;
		}

		private void PreviewControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Shift plus a letter triggers the matching button, only when it is visible and
			// enabled. S saves, R prints, F, P, N and L go to the first, previous, next and last
			// page, B and M zoom in and out, and A, H and V fit page, width and height.
			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				switch (e.Key)
				{
					case Key.S:
						if (this.toolStripSaveButton.IsVisible == true && this.toolStripSaveButton.IsEnabled == true)
							toolStripSaveButton_Click(sender, null);
						break;
					case Key.R:
						if (this.toolStripPrintButton.IsVisible == true && this.toolStripPrintButton.IsEnabled == true)
							toolStripPrintButton_Click(sender, null);
						break;
					case Key.F:
						if (this.toolStripFirstButton.IsVisible == true && this.toolStripFirstButton.IsEnabled == true)
							toolStripFirstButton_Click(sender, null);
						break;
					case Key.P:
						if (this.toolStripPrevButton.IsVisible == true && this.toolStripPrevButton.IsEnabled == true)
							toolStripPrevButton_Click(sender, null);
						break;
					case Key.N:
						if (this.toolStripNextButton.IsVisible == true && this.toolStripNextButton.IsEnabled == true)
							toolStripNextButton_Click(sender, null);
						break;
					case Key.L:
						if (this.toolStripLastButton.IsVisible == true && this.toolStripLastButton.IsEnabled == true)
							toolStripLastButton_Click(sender, null);
						break;
					case Key.B:
						if (this.toolStripZoomInButton.IsVisible == true && this.toolStripZoomInButton.IsEnabled == true)
							toolStripZoomInButton_Click(sender, null);
						break;
					case Key.M:
						if (this.toolStripZoomOutButton.IsVisible == true && this.toolStripZoomOutButton.IsEnabled == true)
							toolStripZoomOutButton_Click(sender, null);
						break;
					case Key.A:
						if (this.toolStripAllButton.IsVisible == true && this.toolStripAllButton.IsEnabled == true)
							toolStripAllButton_Click(sender, null);
						break;
					case Key.H:
						if (this.toolStripAsideButton.IsVisible == true && this.toolStripAsideButton.IsEnabled == true)
							toolStripAsideButton_Click(sender, null);
						break;
					case Key.V:
						if (this.toolStripLengthButton.IsVisible == true && this.toolStripLengthButton.IsEnabled == true)
							toolStripLengthButton_Click(sender, null);
						break;
				}
			}
		}

		private void view_PDFPageSaved(Object sender, PDFPageSavedEventArgs e)
		{
			// A stop request from SetProgress is passed back to View through e.Stop.
			if (SetProgress(ProgressType.SavePdf, e.PageNumber, e.TotalPage))
				e.Stop = true;
		}

		/// <summary>
		/// エラー番号を設定し、エラーの場合は OnError を呼び起こす
		/// </summary>
		/// <param name="err"></param>
		private void SetError(ErrorNo err)
		{
			// Every call replaces the stored number, but Error is raised only for a result other
			// than Ok.
			errorNo = err;
			if (errorNo != ErrorNo.Ok)
			{
				ReportErrorEventArgs errorEvent = new ReportErrorEventArgs(errorNo);
				OnError(errorEvent);
			}
		}

		/// <summary>
		/// JobPages 0 becomes one job for all pages (9999999). JobPages 1 becomes 2 when duplexing
		/// is two-sided, so both sides share a job. Any other value is used as is.
		/// </summary>
		private void SetInternalJobPages()
		{
			switch (jobPages)
			{
				case 0:
					internalJobPages = 9999999;
					break;
				case 1:
					if (duplexing == System.Printing.Duplexing.TwoSidedLongEdge ||
						duplexing == System.Printing.Duplexing.TwoSidedShortEdge)
						internalJobPages = 2;
					else
						internalJobPages = 1;
					break;
				default:
					internalJobPages = jobPages;
					break;
			}
		}

		/// <summary>
		/// An open document is still being filled, so output is refused with ViewerRunning.
		/// </summary>
		private ErrorNo DocumentStatus()
		{
			if (this.document == null)
				return ErrorNo.SpecDocument;
			if (this.document.IsOpen)
				return ErrorNo.ViewerRunning;

			return ErrorNo.Ok;
		}

		/// <summary>
		/// Spins with 1 ms sleeps and no message pumping. Called on the UI thread, it holds that
		/// thread until Run sets Idling on its worker thread and excelApplicationRun is clear.
		/// </summary>
		private bool SyncOutputBefore()
		{
			// Blocks the calling thread until layout and Excel work end.
			while (viewerStatus == ViewerStatus.Running || excelApplicationRun)
			{
				System.Threading.Thread.Sleep(1);
			}

			return true;
		}

		/// <summary>
		/// Opens a new modeless progress dialog for each operation, showing the host's description
		/// lines. It is centred over the owner only when Owner was set explicitly and has a size;
		/// otherwise it is owned by Owner and placed by default.
		/// </summary>
		private void InitialProgressDialog(string title)
		{
			if (!showProgressDialog)
				return;

			progressDialog = new ProgressDialog();

			progressDialog.ShowDescription(progressDescription);
			progressDialog.State = false;
			progressDialog.Title = title;

			double width = progressDialog.Width;
			double height = progressDialog.Height;
			Point point = new Point();
			if (this.owner != null)
			{
				Window window = Owner;
				if (window.Width != 0 && window.Height != 0)
				{
					point.X = (window.Width - width) / 2 + window.Left;
					point.Y = (window.Height - height) / 2 + window.Top;
					progressDialog.WindowStartupLocation = WindowStartupLocation.Manual;
					progressDialog.Left = point.X;
					progressDialog.Top = point.Y;
					progressDialog.Show();
					return;
				}
			}

			progressDialog.Owner = this.Owner;
			progressDialog.Show();
		}

		private string GetPrintDocumentName(string value)
		{
			if (string.IsNullOrEmpty(value))
				return printDocumentName;
			return value;
		}

		/// <summary>
		/// Pumps pending Windows messages, which lets timer ticks, clicks and dialog input run in
		/// the middle of the calling operation.
		/// </summary>
		private void DoEvents()
		{
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Setting Continue to false ends a DispatcherFrame that was pushed with
		/// Dispatcher.PushFrame.
		/// </summary>
		private object ExitFrames(object f)
		{
			((System.Windows.Threading.DispatcherFrame)f).Continue = false;
			return null;
		}

		#endregion
	}
}
