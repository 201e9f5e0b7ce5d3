using System;
using System.Collections.Generic;
using System.Drawing;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 帳票の割付を行います。シートを印刷ページに分け、ページの内容の位置を割付の解像度のピクセルで返します。
	/// プレビュー・印刷（WpfView）と PDF 出力はこの位置から描きます。
	/// </summary>
	public partial class View
	{
		private int dpiX = 600;
		private int dpiY = 600;

		/// <summary>割り付けるドキュメント</summary>
		public Document Document { get; set; }
		/// <summary>true で割付のキャッシュを捨てます</summary>
		public bool ReCalc { get; set; }
		/// <summary>帳票の枠（罫線・塗りつぶし・図形）を表示する：1 表示、0 非表示</summary>
		public int ShowReportFrame { get; set; } = 1;
		/// <summary>true で印刷可能範囲を超えた内容も表示します</summary>
		public bool OverFit { get; set; }
		/// <summary>割り付けるシート内のページ番号（1 から）</summary>
		public int ViewPage { get; set; } = 1;
		/// <summary>スクロールのずれ</summary>
		public Point Offset { get; set; }
		/// <summary>デバイスの印刷できない余白（左、上、右、下）</summary>
		public Rectangle InvalidArea { get; set; }
		/// <summary>文字を測る GDI+ の描画先</summary>
		public ViewGraphics ViewGraphics { get; set; }
		/// <summary>標準フォントの数字 1 文字の幅（割付の解像度のピクセル）</summary>
		public int CharWidth { get; private set; }
		public int DpiX { get { return dpiX; } }
		public int DpiY { get { return dpiY; } }

		/// <summary>割付の解像度を設定します。</summary>
		public void SetDpi(int dpiX, int dpiY)
		{
			this.dpiX = dpiX;
			this.dpiY = dpiY;
		}

		/// <summary>
		/// シートをページに割り付け、ページごとに PageData を追加して、追加したページ数を返します。
		/// </summary>
		public int MakeItem(ViewData viewData, int sheetNo, ref List<PageData> pageArray)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// ViewPage のページの内容の位置を返します。
		/// </summary>
		public PageLayout GetPageLayout(ViewData viewData)
		{
			throw new NotImplementedException();
		}

		/// <summary>文字の大きさ（ピクセル）を返します。</summary>
		public static Size MeasureText(Graphics g, string text, Font font)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// 割付で文字を測る GDI+ の描画先です。
	/// </summary>
	public class ViewGraphics
	{
		public ViewGraphics(Graphics graphics, GraphicsMode mode)
		{
			Graphics = graphics;
			Mode = mode;
		}

		public Graphics Graphics { get; private set; }
		public GraphicsMode Mode { get; private set; }
	}

	/// <summary>
	/// 1 ページ分の内容の位置です。位置はすべて用紙上の割付の解像度のピクセル（余白・中央揃え・拡大縮小を反映）です。
	/// </summary>
	public class PageLayout
	{
		/// <summary>シート番号とシート内のページ番号</summary>
		public int sheetNo;
		public int pageNo;
		/// <summary>用紙の大きさ</summary>
		public int paperWidth;
		public int paperHeight;
		/// <summary>セルを並べる範囲（余白の内側）</summary>
		public Rectangle printArea;
		/// <summary>拡大縮小率（%）：文字の大きさと線の太さにも掛けます</summary>
		public int scale = 100;
		/// <summary>セル（結合セルは 1 つ）</summary>
		public List<CellBox> cells = new List<CellBox>();
		/// <summary>罫線</summary>
		public List<BorderLine> borders = new List<BorderLine>();
		/// <summary>図形</summary>
		public List<ShapeBox> shapes = new List<ShapeBox>();
		/// <summary>ヘッダー・フッター</summary>
		public List<HeaderFooterBox> headerFooters = new List<HeaderFooterBox>();
	}

	/// <summary>
	/// セルの箱です。rect はセル（結合範囲）の箱、textRect は文字を描ける範囲（はみ出しを含む）です。
	/// </summary>
	public class CellBox
	{
		public CellData cell;
		public Rectangle rect;
		public Rectangle textRect;
	}

	/// <summary>
	/// 罫線 1 本の両端です。
	/// </summary>
	public class BorderLine
	{
		public int x1;
		public int y1;
		public int x2;
		public int y2;
		public BorderData border;
	}

	/// <summary>
	/// 図形の箱です。
	/// </summary>
	public class ShapeBox
	{
		public ShapeData shape;
		public Rectangle rect;
	}

	/// <summary>
	/// ヘッダー・フッターの 1 区画です。align は 0 左、1 中央、2 右です。
	/// </summary>
	public class HeaderFooterBox
	{
		public Rectangle rect;
		public int align;
		/// <summary>文字（&amp;P ページ番号、&amp;N 総ページ数などの書式を含みます）</summary>
		public string text;
		public string fontName;
		public double fontPoint;
		public int fontStyle;
	}
}
