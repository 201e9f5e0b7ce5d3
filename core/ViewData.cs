using System.Collections.Generic;
using JalvoRia.VBReport.Drawing;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 1 シート分の帳票データです。Document が読み込み、View がページに割り付け、描画側が読みます。
	/// 色の int 値は、xlsx では 0x00BBGGRR、xls ではパレット番号（Document.GetPalette）です。
	/// </summary>
	public class ViewData
	{
		/// <summary>シート名</summary>
		public string sheetName = "";

		// ---- 用紙 ----
		/// <summary>ページ設定の用紙の種類（DMPAPER）</summary>
		public int paperKind = 9;
		/// <summary>用紙名</summary>
		public string paperName = "A4";
		/// <summary>ページ設定の用紙の大きさ（0.1 mm、縦置き）</summary>
		public int paperWidthOrg = 2100;
		public int paperHeightOrg = 2970;
		/// <summary>ユーザ定義の用紙（paperKind &gt; Tools.MaxPaper）</summary>
		public bool userPaper;
		/// <summary>用紙の向き：0 横、2 縦</summary>
		public int orientation = 2;
		/// <summary>拡大縮小率（%）</summary>
		public int scale = 100;
		/// <summary>次のページ数に合わせて印刷（fitWidth × fitHeight ページ、0 は指定なし）</summary>
		public bool fitToPage;
		public int fitWidth = 1;
		public int fitHeight = 1;
		/// <summary>ビューアが合わせたプリンタの用紙</summary>
		public PaperInfo paperInfo;
		/// <summary>用紙の大きさ（割付の解像度のピクセル、向きを反映）</summary>
		public int paperWidth;
		public int paperHeight;

		// ---- 余白（インチ）と中央揃え ----
		public double marginLeft = 0.7;
		public double marginRight = 0.7;
		public double marginTop = 0.75;
		public double marginBottom = 0.75;
		public double marginHeader = 0.3;
		public double marginFooter = 0.3;
		public bool centerHorizontally;
		public bool centerVertically;

		// ---- ヘッダー・フッター（Excel の書式文字列: &amp;L &amp;C &amp;R &amp;P &amp;N ...） ----
		public string header = "";
		public string footer = "";

		// ---- 印刷範囲と改ページ（行・列は 0 から） ----
		/// <summary>印刷範囲（なければ null）</summary>
		public CellRange printArea;
		/// <summary>この行の上で改ページします</summary>
		public List<int> rowBreaks = new List<int>();
		/// <summary>この列の左で改ページします</summary>
		public List<int> columnBreaks = new List<int>();

		// ---- 標準のフォント ----
		public string defFontName = "ＭＳ Ｐゴシック";
		public double defFontPoint = 11;
		public int defFontStyle;
		public int defFontULine;

		// ---- 列幅（文字数）と行の高さ（ポイント） ----
		public double defaultColumnWidth = 8.43;
		public double defaultRowHeight = 15;
		public Dictionary<int, double> columnWidths = new Dictionary<int, double>();
		public HashSet<int> hiddenColumns = new HashSet<int>();
		public Dictionary<int, double> rowHeights = new Dictionary<int, double>();
		public HashSet<int> hiddenRows = new HashSet<int>();

		// ---- セル・結合・図形 ----
		/// <summary>表示する内容（文字・塗りつぶし・罫線）のあるセル</summary>
		public List<CellData> cells = new List<CellData>();
		/// <summary>結合セルの範囲</summary>
		public List<CellRange> mergedRanges = new List<CellRange>();
		/// <summary>図形</summary>
		public List<ShapeData> shapes = new List<ShapeData>();

		// ---- 割付の結果 ----
		/// <summary>ページの範囲（割付で作られます）</summary>
		public List<PageRect> pageRects = new List<PageRect>();
		/// <summary>割付後のページ数</summary>
		public int pageRectCount;
		/// <summary>割付が終わった</summary>
		public bool isComplete;

		/// <summary>
		/// 割付の結果を消します。
		/// </summary>
		public void PageRectClear()
		{
			pageRects.Clear();
			pageRectCount = 0;
		}
	}

	/// <summary>
	/// セルの範囲です（行・列は 0 から、終わりを含みます）。
	/// </summary>
	public class CellRange
	{
		public int firstRow;
		public int firstColumn;
		public int lastRow;
		public int lastColumn;
	}

	/// <summary>
	/// 罫線 1 本です。style は Excel の罫線の種類 1～13（0 はなし）、color は色（ViewData の規則）です。
	/// </summary>
	public class BorderData
	{
		public int style;
		public int color;
	}

	/// <summary>
	/// 1 セル分の表示データです。
	/// </summary>
	public class CellData
	{
		public int row;
		public int column;
		/// <summary>表示する文字（フォントごとの区切り）。文字がなければ null</summary>
		public TextInfo[] text;
		/// <summary>Excel の横位置：0 標準 1 左 2 中央 3 右 4 繰り返し 5 両端揃え 6 選択範囲内で中央 7 均等割り付け</summary>
		public int hAlign;
		/// <summary>Excel の縦位置：0 上 1 中央 2 下 3 両端揃え 4 均等割り付け</summary>
		public int vAlign = 2;
		/// <summary>回転：0 なし、1～90 左回り、91～180 右回り（90 + 角度）、255 縦書き</summary>
		public int rotation;
		public bool wrap;
		public bool shrinkToFit;
		public int indent;
		/// <summary>塗りつぶしのパターン（Excel のパターン番号、0 はなし、1 は塗りつぶし）</summary>
		public short fillPattern;
		public int fillForeColor;
		public int fillBackColor;
		public BorderData left;
		public BorderData top;
		public BorderData right;
		public BorderData bottom;
		/// <summary>左上から右下への斜線</summary>
		public BorderData diagonalDown;
		/// <summary>左下から右上への斜線</summary>
		public BorderData diagonalUp;
	}

	/// <summary>
	/// 図形とその位置です。位置はセル（0 から）とそのセル内のずれ（EMU）です。
	/// </summary>
	public class ShapeData
	{
		public ShapeInfo shapeInfo;
		public int column1;
		public int dx1;
		public int row1;
		public int dy1;
		public int column2;
		public int dx2;
		public int row2;
		public int dy2;
	}

	/// <summary>
	/// 割付の 1 ページ分の範囲です（行・列は 0 から、終わりを含みます）。
	/// </summary>
	public class PageRect
	{
		public int firstRow;
		public int firstColumn;
		public int lastRow;
		public int lastColumn;
	}
}
