/*
 * Draws the preview of the current page inside a ScrollViewer. It paints a grey background and a
 * shadowed white sheet, then calls WpfView.Draw with a translate transform and a clip so drawing
 * stays on the paper. Optional overlays shade the unprintable edges and mark the sheet margins.
 * The total page count can be set from a worker thread, which then queues a redraw; IsDrawing lets
 * that thread see when rendering is under way.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// プレビューの用紙を表示する要素です。ScrollViewer の中に置かれ、現在のページを WpfView で描きます。
	/// </summary>
	public class PreviewControl : FrameworkElement
	{
		// 用紙のまわりの余白（WPF の単位）
		private const double margin = 8;
		private int dpiX = 600, dpiY = 600;
		private volatile bool isDrawing;
		/// <summary>
		/// Volatile because AllPage is written from a worker thread and read while rendering.
		/// </summary>
		private volatile int allPage;

		/// <summary>ページを描く WpfView</summary>
		public WpfView WPFView { get; set; }
		/// <summary>表示するドキュメント</summary>
		public Document Document { get; set; }
		/// <summary>表示するページのシート</summary>
		public ViewData ViewData { get; set; }
		/// <summary>表示するページ（全体での 1 からの番号）</summary>
		public int CurrentPage { get; set; }
		/// <summary>総ページ数（作業スレッドから設定されます）。変わるとヘッダー・フッターの &amp;N のために描き直します</summary>
		public int AllPage
		{
			get { return allPage; }
			set
			{
				if (allPage == value)
					return;
				allPage = value;
				// The redraw is queued on the UI thread, since the setter may run on another
				// thread.
				Dispatcher.BeginInvoke(new Action(InvalidateVisual));
			}
		}
		/// <summary>倍率（割付のピクセルから WPF の単位への百分率）</summary>
		public int Zoom { get; set; }
		/// <summary>デバイスの印刷できない余白（左、上、右、下、割付のピクセル）</summary>
		public System.Drawing.Rectangle InvalidArea { get; set; }
		/// <summary>印刷できない範囲を表示する</summary>
		public bool ShowInvalidArea { get; set; }
		/// <summary>シートの余白を表示する</summary>
		public bool ShowMarginArea { get; set; }
		/// <summary>描画中（作業スレッドから読まれます）</summary>
		public bool IsDrawing { get { return isDrawing; } }

		/// <summary>割付の解像度を設定します。</summary>
		public void SetDpi(int dpiX, int dpiY)
		{
			this.dpiX = dpiX;
			this.dpiY = dpiY;
		}

		/// <summary>用紙の大きさ（WPF の単位）に余白を加えて要素の大きさにし、ScrollViewer のスクロール範囲にします。</summary>
		public void SetScrollInfo(double width, double height)
		{
			Width = width + margin * 2;
			Height = height + margin * 2;
		}

		/// <summary>背景と用紙を描き、現在のページを WpfView で描きます。</summary>
		protected override void OnRender(DrawingContext dc)
		{
			isDrawing = true;
			try
			{
				dc.DrawRectangle(Brushes.DarkGray, null, new Rect(RenderSize));
				ViewData vd = ViewData;
				// Nothing but the background is drawn until the sheet layout is complete, the
				// document is valid and Zoom is positive.
				if (WPFView == null || vd == null || !vd.isComplete || Document == null || !Document.IsValid || Zoom <= 0)
					return;
				// Layout pixels are scaled by Zoom percent; at Zoom 50 a paper 2000 pixels wide is
				// 1000 units wide.
				double z = Zoom / 100d, w = vd.paperWidth * z, h = vd.paperHeight * z;
				// The paper is centred when the element is larger and kept at the margin when it
				// is smaller.
				double x = Math.Max(margin, (RenderSize.Width - w) / 2), y = Math.Max(margin, (RenderSize.Height - h) / 2);
				dc.DrawRectangle(Brushes.DimGray, null, new Rect(x + 3, y + 3, w, h));
				dc.DrawRectangle(Brushes.White, null, new Rect(x, y, w, h));
				dc.PushTransform(new TranslateTransform(x, y));
				dc.PushClip(new RectangleGeometry(new Rect(0, 0, w, h)));
				WPFView.Draw(dc, vd, CurrentPage, AllPage);
				if (ShowInvalidArea)
				{
					System.Drawing.Rectangle a = InvalidArea;
					// The printable rectangle starts at the left and top insets; with Zoom 50, w =
					// 500 and all insets 100, it starts at 50 and is 400 wide. Everything outside
					// it is shaded.
					Rect ok = new Rect(a.X * z, a.Y * z, Math.Max(0, w - (a.X + a.Width) * z), Math.Max(0, h - (a.Y + a.Height) * z));
					dc.DrawGeometry(new SolidColorBrush(Color.FromArgb(0x60, 0x80, 0x80, 0x80)), null,
						new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(0, 0, w, h)), new RectangleGeometry(ok)));
				}
				if (ShowMarginArea)
				{
					Pen pen = new Pen(Brushes.RoyalBlue, 1) { DashStyle = DashStyles.Dash };
					// Sheet margins are in inches, so multiplying by dpi gives layout pixels and
					// then z gives WPF units.
					double l = vd.marginLeft * dpiX * z, r = w - vd.marginRight * dpiX * z;
					foreach (double ly in new[] { vd.marginHeader * dpiY * z, vd.marginTop * dpiY * z, h - vd.marginBottom * dpiY * z, h - vd.marginFooter * dpiY * z })
						dc.DrawLine(pen, new Point(0, ly), new Point(w, ly));
					dc.DrawLine(pen, new Point(l, 0), new Point(l, h));
					dc.DrawLine(pen, new Point(r, 0), new Point(r, h));
				}
				// The two Pops undo the clip and the transform, so the black outline is drawn
				// after them, unclipped.
				dc.Pop();
				dc.Pop();
				dc.DrawRectangle(null, new Pen(Brushes.Black, 1), new Rect(x, y, w, h));
			}
			finally
			{
				isDrawing = false;
			}
		}
	}
}
