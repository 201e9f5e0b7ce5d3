/*
 * Converts one NPOI sheet, from an .xls or .xlsx workbook, into a ViewData: page setup, default
 * font, row heights, column widths, merged ranges, shapes, and CellData for cells that have text
 * or a visible frame. ReadSheet drives the work and resets the per-sheet caches first, because
 * Style and FontInfo memoise by style and font index and Bgr reads the workbook theme. Cell values
 * become arrays of TextInfo runs, each a clone of a cached font. Numbers go through FormatNumber,
 * which turns fill, space and colour codes into UVSCode tag characters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace JalvoRia.VBReport
{
	// ブックのシートを ViewData に読み込む部分
	public partial class Document
	{
		// 用紙の種類、名前、幅、高さ（0.1 mm）
		private static readonly object[][] papers =
		{
			new object[] { 1, "Letter", 2159, 2794 }, new object[] { 3, "Tabloid", 2794, 4318 },
			new object[] { 4, "Ledger", 4318, 2794 }, new object[] { 5, "Legal", 2159, 3556 },
			new object[] { 6, "Statement", 1397, 2159 }, new object[] { 7, "Executive", 1842, 2667 },
			new object[] { 8, "A3", 2970, 4200 }, new object[] { 9, "A4", 2100, 2970 },
			new object[] { 10, "A4 Small", 2100, 2970 }, new object[] { 11, "A5", 1480, 2100 },
			new object[] { 12, "B4 (JIS)", 2570, 3640 }, new object[] { 13, "B5 (JIS)", 1820, 2570 },
			new object[] { 14, "Folio", 2159, 3302 }, new object[] { 17, "11x17", 2794, 4318 },
			new object[] { 20, "Envelope #10", 1048, 2413 }, new object[] { 27, "Envelope DL", 1100, 2200 },
			new object[] { 28, "Envelope C5", 1620, 2290 }, new object[] { 34, "Envelope B5", 1760, 2500 },
			new object[] { 43, "はがき", 1000, 1480 }, new object[] { 66, "A2", 4200, 5940 },
			new object[] { 69, "往復はがき", 2000, 1480 }, new object[] { 70, "A6", 1050, 1480 },
		};

		// Excel の標準パレット（8～63、RGB）
		private static readonly int[] standardPalette =
		{
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
		};

		/// <summary>
		/// Lower-cased names for bracketed colour codes in number formats; FormatNumber maps
		/// position i to palette index 8 + i, so [Red] becomes 10.
		/// </summary>
		private static readonly string[] colorNames = { "black", "white", "red", "green", "blue", "yellow", "magenta", "cyan" };

		/// <summary>
		/// Private-use characters put into the format as quoted literals in place of * and _ codes,
		/// so they pass through DataFormatter and can be found in its output.
		/// </summary>
		private const char FillMark = '\uF8F0', SpaceMark = '\uF8F1';

		// 書式ごとに読み取った値（セルに共有されます）
		private class StyleData
		{
			/// <summary>
			/// Template holding the style's alignment, fill and borders; ReadCell copies it instead
			/// of handing it out, because every cell with this style shares the StyleData.
			/// </summary>
			public CellData cell;
			/// <summary>
			/// Cached font of the style, which is cloned before any text is set on it.
			/// </summary>
			public TextInfo font;
			public short formatIndex;
			public string format;
			/// <summary>
			/// True when the style has a fill pattern or any border, so a cell with no text is
			/// still kept.
			/// </summary>
			public bool hasFrame;
		}

		/// <summary>
		/// Created once and reused across sheets, while the dictionaries below are replaced for
		/// each sheet.
		/// </summary>
		private DataFormatter formatter;
		/// <summary>
		/// Keyed by ICellStyle.Index and filled by Style.
		/// </summary>
		private Dictionary<int, StyleData> styles;
		/// <summary>
		/// Keyed by workbook font index and filled by FontInfo(book, index); xlsx rich-text run
		/// fonts do not go through it.
		/// </summary>
		private Dictionary<int, TextInfo> fonts;
		/// <summary>
		/// Theme of an xlsx workbook, used by Bgr to resolve theme colours; null for xls.
		/// </summary>
		private NPOI.XSSF.Model.ThemesTable themes;
		private bool isXlsx;

		// シートを読み込み、読み手の項目を入れ替えます
		private void ReadSheet(IWorkbook book, ISheet sheet, ViewData vd)
		{
			if (formatter == null)
				formatter = new DataFormatter();
			// The caches are new for each call, since style and font indexes only mean something
			// within one workbook.
			styles = new Dictionary<int, StyleData>();
			fonts = new Dictionary<int, TextInfo>();
			isXlsx = book is XSSFWorkbook;
			themes = isXlsx ? ((XSSFWorkbook)book).GetStylesSource().GetTheme() : null;
			vd.sheetName = sheet.SheetName;

			// ページ設定
			IPrintSetup ps = sheet.PrintSetup;
			int kind = ps.PaperSize;
			// An unknown paper kind falls back to papers[7], the A4 entry, for name and size,
			// while paperKind keeps the original number.
			object[] paper = Array.Find(papers, p => (int)p[0] == kind) ?? papers[7];
			vd.paperKind = kind;
			vd.paperName = (string)paper[1];
			vd.paperWidthOrg = (int)paper[2];
			vd.paperHeightOrg = (int)paper[3];
			vd.userPaper = kind > Tools.MaxPaper;
			vd.orientation = ps.Landscape ? 0 : 2;
			// A scale of 0 or less is treated as 100 percent.
			vd.scale = ps.Scale > 0 ? ps.Scale : 100;
			vd.fitToPage = sheet.FitToPage;
			vd.fitWidth = ps.FitWidth;
			vd.fitHeight = ps.FitHeight;
			vd.marginLeft = sheet.GetMargin(MarginType.LeftMargin);
			vd.marginRight = sheet.GetMargin(MarginType.RightMargin);
			vd.marginTop = sheet.GetMargin(MarginType.TopMargin);
			vd.marginBottom = sheet.GetMargin(MarginType.BottomMargin);
			vd.marginHeader = ps.HeaderMargin;
			vd.marginFooter = ps.FooterMargin;
			vd.centerHorizontally = sheet.HorizontallyCenter;
			vd.centerVertically = sheet.VerticallyCenter;
			vd.header = HeaderText(sheet.Header);
			vd.footer = HeaderText(sheet.Footer);
			// Only the first range of a multi-range print area is kept; see PrintArea.
			vd.printArea = PrintArea(book.GetPrintArea(book.GetSheetIndex(sheet)));
			// Each break index from NPOI is stored one greater here.
			vd.rowBreaks = new List<int>(Array.ConvertAll(sheet.RowBreaks, r => r + 1));
			vd.columnBreaks = new List<int>(Array.ConvertAll(sheet.ColumnBreaks, c => c + 1));

			// 標準のフォント
			TextInfo def = FontInfo(book, 0);
			// Font index 0 supplies the default font settings and also puts that font into the
			// cache.
			vd.defFontName = def.fontName;
			vd.defFontPoint = def.fontPoint;
			vd.defFontStyle = def.fontStyle;
			vd.defFontULine = def.fontULine;

			// 行の高さとセル
			double defHeight = sheet.DefaultRowHeightInPoints;
			vd.defaultRowHeight = defHeight;
			var rowHeights = new Dictionary<int, double>();
			var hiddenRows = new HashSet<int>();
			var cells = new List<CellData>();
			int lastColumn = 0;
			// Only rows present in the sheet are visited; rows absent from it keep the default
			// height.
			foreach (IRow row in sheet)
			{
				// A hidden row is recorded only as hidden, and a visible row only when its height
				// differs from the default, so both collections stay sparse.
				if (row.ZeroHeight)
					hiddenRows.Add(row.RowNum);
				else if (row.HeightInPoints != defHeight)
					rowHeights[row.RowNum] = row.HeightInPoints;
				foreach (ICell cell in row)
				{
					CellData cd = ReadCell(book, cell);
					// ReadCell returns null for a cell with neither text nor a frame; such a cell
					// is dropped and does not widen lastColumn.
					if (cd == null)
						continue;
					cells.Add(cd);
					lastColumn = Math.Max(lastColumn, cd.column);
				}
			}

			// Merged regions and the print area also extend lastColumn, so the width loop covers
			// them.
			var merged = new List<CellRange>();
			for (int i = 0; i < sheet.NumMergedRegions; i++)
			{
				CellRangeAddress a = sheet.GetMergedRegion(i);
				merged.Add(new CellRange { firstRow = a.FirstRow, firstColumn = a.FirstColumn, lastRow = a.LastRow, lastColumn = a.LastColumn });
				lastColumn = Math.Max(lastColumn, a.LastColumn);
			}
			if (vd.printArea != null)
				lastColumn = Math.Max(lastColumn, vd.printArea.lastColumn);

			// 列幅（既定の幅は Excel と同じく 8 ピクセル単位に切り上げます）
			double defWidth = isXlsx && ((XSSFSheet)sheet).GetCTWorksheet().sheetFormatPr?.defaultColWidth > 0
				? ((XSSFSheet)sheet).GetCTWorksheet().sheetFormatPr.defaultColWidth
				: Math.Ceiling((sheet.DefaultColumnWidth * 7 + 5) / 8.0) * 8 / 7;
			// For xls, or xlsx without defaultColWidth, a DefaultColumnWidth of 8 gives ceil((8 ×
			// 7 + 5) / 8) × 8 / 7 = ceil(7.625) × 8 / 7 = 64 / 7 ≈ 9.14.
			vd.defaultColumnWidth = defWidth;
			var columnWidths = new Dictionary<int, double>();
			var hiddenColumns = new HashSet<int>();
			// ReadShapes gets lastColumn by ref before the width loop runs, so the loop uses
			// whatever value ReadShapes leaves.
			var shapes = ReadShapes(book, sheet, vd, ref lastColumn);
			// Reads one column past lastColumn, capped at 16384, the xlsx column limit.
			for (int c = 0; c <= lastColumn + 1 && c < 16384; c++)
			{
				// Widths are in 1/256 character units, so 2560 is stored as 10.0; hidden columns
				// and columns at the default width are left out of the width map.
				if (sheet.IsColumnHidden(c))
					hiddenColumns.Add(c);
				else if (sheet.GetColumnWidth(c) != sheet.DefaultColumnWidth * 256)
					columnWidths[c] = sheet.GetColumnWidth(c) / 256.0;
			}
			vd.rowHeights = rowHeights;
			vd.hiddenRows = hiddenRows;
			vd.columnWidths = columnWidths;
			vd.hiddenColumns = hiddenColumns;
			vd.cells = cells;
			vd.mergedRanges = merged;
			vd.shapes = shapes;
		}

		/// <summary>
		/// Rebuilds an Excel header/footer code string by giving each non-empty section its &amp;L,
		/// &amp;C or &amp;R prefix in that order; when all sections are empty the result is "".
		/// </summary>
		private static string HeaderText(IHeaderFooter hf)
		{
			string text = "";
			if (!string.IsNullOrEmpty(hf.Left)) text += "&L" + hf.Left;
			if (!string.IsNullOrEmpty(hf.Center)) text += "&C" + hf.Center;
			if (!string.IsNullOrEmpty(hf.Right)) text += "&R" + hf.Right;
			return text;
		}

		// "Sheet1!$A$1:$D$10" の最初の範囲
		private static CellRange PrintArea(string area)
		{
			if (string.IsNullOrEmpty(area))
				return null;
			// Keeps only the text before the first comma, then drops the sheet prefix up to the
			// last '!'.
			area = area.Split(',')[0];
			string[] refs = area.Substring(area.LastIndexOf('!') + 1).Split(':');
			var first = new CellReference(refs[0]);
			// A single-cell reference has one part, so first and last are the same cell;
			// $A$1:$D$10 gives rows 0–9 and columns 0–3, zero-based.
			var last = new CellReference(refs[refs.Length - 1]);
			return new CellRange { firstRow = first.Row, firstColumn = first.Col, lastRow = last.Row, lastColumn = last.Col };
		}

		// フォント番号の文字情報（複製して使います）
		private TextInfo FontInfo(IWorkbook book, int index)
		{
			TextInfo ti;
			// The cached instance is shared by every style and run that uses the font, so callers
			// clone it before setting text.
			if (!fonts.TryGetValue(index, out ti))
				fonts[index] = ti = FontInfo(book.GetFontAt((short)index), null);
			return ti;
		}

		// フォントの文字情報（rich text の区切りで空の項目は baseFont から）
		private TextInfo FontInfo(IFont f, TextInfo baseFont)
		{
			// For xlsx rich-text runs, an empty font name or a size of 0 falls back to baseFont;
			// with no baseFont the font's own values are used even when empty.
			var ti = new TextInfo
			{
				fontName = string.IsNullOrEmpty(f.FontName) && baseFont != null ? baseFont.fontName : f.FontName ?? "",
				fontPoint = f.FontHeightInPoints > 0 || baseFont == null ? f.FontHeightInPoints : baseFont.fontPoint,
				fontStyle = (int)((f.IsBold ? Define.FontStyle.Bold : 0) | (f.IsItalic ? Define.FontStyle.Italic : 0)
					| (f.IsStrikeout ? Define.FontStyle.StrikeOut : 0) | (f.TypeOffset == FontSuperScript.Super ? Define.FontStyle.Superscript
					: f.TypeOffset == FontSuperScript.Sub ? Define.FontStyle.Subscript : 0)),
				fontULine = f.Underline == FontUnderlineType.Double || f.Underline == FontUnderlineType.DoubleAccounting ? (int)Define.UnderLine.DoubleUnderLine
					: f.Underline == FontUnderlineType.None ? 0 : 1,
				fontColor = f.Color,
			};
			// An xlsx font with an RGB or theme colour sets textColor; if it has only an indexed
			// colour, that index replaces fontColor.
			XSSFColor xc = (f as XSSFFont)?.GetXSSFColor();
			if (xc != null)
			{
				// Bgr puts red in the low byte, so 0x563412 becomes Color.FromArgb(0x12, 0x34,
				// 0x56).
				int bgr = Bgr(xc);
				if (bgr >= 0)
					ti.textColor = Color.FromArgb(bgr & 0xFF, (bgr >> 8) & 0xFF, bgr >> 16);
				else if (xc.IsIndexed)
					ti.fontColor = xc.Indexed;
			}
			return ti;
		}

		// xlsx の色を 0x00BBGGRR に（RGB がなければ -1）
		private int Bgr(XSSFColor c)
		{
			// Automatic colours, and colours that are neither RGB nor themed, return -1 so callers
			// fall back to a palette index.
			if (c == null || c.IsAuto || (!c.IsRGB && !c.IsThemed))
				return -1;
			// A themed colour without RGB is filled in from the workbook theme when there is one.
			if (c.RGB == null)
				themes?.InheritFromThemeAsRequired(c);
			// The tinted value is used in preference to the raw RGB.
			byte[] rgb = c.GetRgbWithTint() ?? c.RGB;
			if (rgb == null)
				return -1;
			// A 4-byte value is ARGB, so the alpha byte is skipped; {0xFF, 0x12, 0x34, 0x56} gives
			// 0x563412.
			int o = rgb.Length == 4 ? 1 : 0;
			return rgb[o] | (rgb[o + 1] << 8) | (rgb[o + 2] << 16);
		}

		// xlsx は 0x00BBGGRR、xls はパレット番号
		private int CellColor(XSSFColor xc, short index)
		{
			// For xls the palette index is returned unchanged, so what the value means depends on
			// the workbook type.
			if (!isXlsx)
				return index;
			int bgr = Bgr(xc);
			if (bgr >= 0)
				return bgr;
			// With no RGB, the xlsx colour's own index is used before the style's index, and the
			// palette colour is packed into the same 0x00BBGGRR form.
			Color p = GetPalette(xc != null && xc.IsIndexed ? xc.Indexed : index);
			return p.R | (p.G << 8) | (p.B << 16);
		}

		private BorderData Border(BorderStyle style, XSSFColor xc, short index)
		{
			// BorderStyle.None gives null, which Style treats as no border when it computes
			// hasFrame.
			return style == BorderStyle.None ? null : new BorderData { style = (int)style, color = CellColor(xc, index) };
		}

		private StyleData Style(IWorkbook book, ICellStyle cs)
		{
			StyleData sd;
			// Style data is built once per style index for each sheet.
			if (styles.TryGetValue(cs.Index, out sd))
				return sd;
			var x = cs as XSSFCellStyle;
			// Negative rotations are moved above 90, so -45 becomes 135 and -90 becomes 180, while
			// 0 to 90 stay as they are.
			var cd = new CellData
			{
				hAlign = (int)cs.Alignment,
				vAlign = (int)cs.VerticalAlignment,
				rotation = cs.Rotation < 0 ? 90 - cs.Rotation : cs.Rotation,
				wrap = cs.WrapText,
				shrinkToFit = cs.ShrinkToFit,
				indent = cs.Indention,
				fillPattern = (short)cs.FillPattern,
				fillForeColor = CellColor(x?.FillForegroundXSSFColor, cs.FillForegroundColor),
				fillBackColor = CellColor(x?.FillBackgroundXSSFColor, cs.FillBackgroundColor),
				left = Border(cs.BorderLeft, x?.LeftBorderXSSFColor, cs.LeftBorderColor),
				top = Border(cs.BorderTop, x?.TopBorderXSSFColor, cs.TopBorderColor),
				right = Border(cs.BorderRight, x?.RightBorderXSSFColor, cs.RightBorderColor),
				bottom = Border(cs.BorderBottom, x?.BottomBorderXSSFColor, cs.BottomBorderColor),
			};
			// Forward sets only diagonalUp, Backward only diagonalDown, and Both sets both to the
			// same BorderData instance.
			if (cs.BorderDiagonal != BorderDiagonal.None)
			{
				BorderData d = Border(cs.BorderDiagonalLineStyle, x?.DiagonalBorderXSSFColor, cs.BorderDiagonalColor);
				if (cs.BorderDiagonal != BorderDiagonal.Forward)
					cd.diagonalDown = d;
				if (cs.BorderDiagonal != BorderDiagonal.Backward)
					cd.diagonalUp = d;
			}
			sd = new StyleData
			{
				cell = cd,
				font = FontInfo(book, cs.FontIndex),
				formatIndex = cs.DataFormat,
				format = cs.GetDataFormatString(),
				hasFrame = cd.fillPattern != 0 || cd.left != null || cd.top != null || cd.right != null || cd.bottom != null
					|| cd.diagonalDown != null || cd.diagonalUp != null,
			};
			styles[cs.Index] = sd;
			return sd;
		}

		private CellData ReadCell(IWorkbook book, ICell cell)
		{
			StyleData sd = Style(book, cell.CellStyle);
			// A formula is shown by its cached result; nothing is recalculated here.
			CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
			TextInfo[] text = null;
			int hAlign = sd.cell.hAlign;
			// Blank cells match no case and keep text null.
			switch (type)
			{
				case CellType.String:
					text = RichText(book, cell.RichStringCellValue, sd.font);
					break;
				case CellType.Numeric:
					TextInfo ti = sd.font.Clone();
					// Numbers keep the style's alignment; only booleans and errors change it.
					ti.text = FormatNumber(cell.NumericCellValue, sd.formatIndex, sd.format);
					ti.type = 1;
					text = new[] { ti };
					break;
				case CellType.Boolean:
				case CellType.Error:
					ti = sd.font.Clone();
					ti.text = type == CellType.Boolean ? (cell.BooleanCellValue ? "TRUE" : "FALSE")
						: FormulaError.ForInt(cell.ErrorCellValue).String;
					text = new[] { ti };
					// General alignment (0) becomes 2, the value of HorizontalAlignment.Center, so
					// booleans and errors are centred as Excel does.
					if (hAlign == 0)
						hAlign = 2;
					break;
			}
			// An empty run array counts as no text.
			if (text != null && text.Length == 0)
				text = null;
			if (text == null && !sd.hasFrame)
				return null;
			CellData s = sd.cell;
			// A new CellData is made for each cell because sd.cell belongs to the style; the
			// BorderData objects are still shared references.
			var cd = new CellData
			{
				vAlign = s.vAlign, rotation = s.rotation, wrap = s.wrap, shrinkToFit = s.shrinkToFit, indent = s.indent,
				fillPattern = s.fillPattern, fillForeColor = s.fillForeColor, fillBackColor = s.fillBackColor,
				left = s.left, top = s.top, right = s.right, bottom = s.bottom, diagonalDown = s.diagonalDown, diagonalUp = s.diagonalUp,
			};
			cd.row = cell.RowIndex;
			cd.column = cell.ColumnIndex;
			cd.text = text;
			cd.hAlign = hAlign;
			return cd;
		}

		// 文字列を書式の区切りごとの文字情報に分けます
		private TextInfo[] RichText(IWorkbook book, IRichTextString rs, TextInfo cellFont)
		{
			// An empty string returns null, which ReadCell treats as no text.
			string s = rs.String ?? "";
			if (s.Length == 0)
				return null;
			var runs = new List<TextInfo>();
			int n = rs.NumFormattingRuns;
			int start = 0;
			TextInfo font = cellFont;
			// For "abcdef" with runs at 2 and 4: "ab" uses the cell font, "cd" uses run 0's font,
			// and "ef" uses run 1's font through the final pass where end is the string length.
			for (int i = 0; i <= n; i++)
			{
				int end = i < n ? rs.GetIndexOfFormattingRun(i) : s.Length;
				end = Math.Min(end, s.Length);
				// Zero-length segments are skipped and run positions past the end are clipped, so
				// start only moves forward.
				if (end > start)
				{
					TextInfo ti = font.Clone();
					ti.text = s.Substring(start, end - start);
					runs.Add(ti);
					start = end;
				}
				// A run with no usable font goes back to the cell font, not the previous run's
				// font.
				if (i < n)
					font = RunFont(book, rs, i, cellFont) ?? cellFont;
			}
			return runs.ToArray();
		}

		private TextInfo RunFont(IWorkbook book, IRichTextString rs, int run, TextInfo cellFont)
		{
			// xls runs refer to a workbook font index and use the shared cache; xlsx runs carry
			// their own font, built fresh with the cell font filling its empty fields.
			var hs = rs as HSSFRichTextString;
			if (hs != null)
			{
				short f = hs.GetFontOfFormattingRun(run);
				return f == HSSFRichTextString.NO_FONT ? null : FontInfo(book, f);
			}
			IFont xf = ((XSSFRichTextString)rs).GetFontOfFormattingRun(run);
			return xf == null ? null : FontInfo(xf, cellFont);
		}

		// 表示形式で数値を文字にします。*x は TAG_LINE x、_x は TAG_SBCS x、色は TAG_ALPB とパレット番号
		private string FormatNumber(double value, short index, string format)
		{
			// A format without *, _ or [ needs no rewriting and goes straight to DataFormatter.
			if (string.IsNullOrEmpty(format) || format.IndexOfAny(new[] { '*', '_', '[' }) < 0)
				return formatter.FormatRawCellContents(value, index, format);
			var sections = new List<string>();
			int start = 0;
			// Splits on semicolons outside quoted text and backslash escapes; for an unclosed
			// quote IndexOf returns -1, Math.Max keeps i, and the scan goes on.
			for (int i = 0; i <= format.Length; i++)
			{
				if (i == format.Length || format[i] == ';')
				{
					sections.Add(format.Substring(start, i - start));
					start = i + 1;
				}
				else if (format[i] == '"')
					i = Math.Max(i, format.IndexOf('"', i + 1));
				else if (format[i] == '\\')
					i++;
			}
			// Sections with conditions such as [<0] are handed whole to DataFormatter, because the
			// zero/negative section choice below does not apply to them.
			if (sections.Exists(x => x.Contains("[<") || x.Contains("[>") || x.Contains("[=")))
				return formatter.FormatRawCellContents(value, index, format);
			// With three or more sections, zero uses the third; with two or more, a negative value
			// uses the second. For "#,##0;[Red]-#,##0" and -5 the second section is rewritten.
			int sec = sections.Count >= 3 && value == 0 ? 2 : sections.Count >= 2 && value < 0 ? 1 : 0;
			string part = sections[sec];
			var sb = new StringBuilder();
			var marks = new StringBuilder();
			int color = -1;
			for (int i = 0; i < part.Length; i++)
			{
				char c = part[i];
				// e is the last index of the current token: a quoted string, a bracket group, an
				// escaped character or a single character; an unmatched token runs to the end of
				// the section.
				int e = c == '"' ? part.IndexOf('"', i + 1) : c == '[' ? part.IndexOf(']', i) : c == '\\' ? i + 1 : i;
				if (e < i || e >= part.Length)
					e = part.Length - 1;
				int n;
				string name = c == '[' ? part.Substring(i + 1, Math.Max(0, e - i - 1)).ToLowerInvariant() : "";
				// Colour codes are removed from the format and kept as a palette index: [Red]
				// gives 8 + 2 = 10 and [Color1] gives 7 + 1 = 8.
				if (c == '[' && Array.IndexOf(colorNames, name) >= 0)
					color = 8 + Array.IndexOf(colorNames, name);
				else if (c == '[' && name.StartsWith("color") && int.TryParse(name.Substring(5), out n))
					color = 7 + n;
				else if ((c == '*' || c == '_') && i + 1 < part.Length)
				{
					// The code becomes a quoted mark and the following character is saved in
					// marks, so DataFormatter treats the mark as literal text.
					sb.Append('"').Append(c == '*' ? FillMark : SpaceMark).Append('"');
					marks.Append(part[++i]);
					continue;
				}
				else
					sb.Append(part, i, e - i + 1);
				i = e;
			}
			// Only the chosen section is rewritten; the other sections are joined back unchanged.
			sections[sec] = sb.ToString();
			string text = formatter.FormatRawCellContents(value, index, string.Join(";", sections));
			sb.Clear();
			// A colour, when present, becomes a leading TAG_ALPB followed by the palette index as
			// a char.
			if (color >= 0)
				sb.Append((char)UVSCode.TAG_ALPB).Append((char)color);
			int k = 0;
			// Marks are replaced in order by TAG_LINE or TAG_SBCS plus the saved character; for
			// #,##0_) and 1234 the output is 1,234 followed by TAG_SBCS and ')'.
			foreach (char c in text)
			{
				if ((c == FillMark || c == SpaceMark) && k < marks.Length)
					sb.Append((char)(c == FillMark ? UVSCode.TAG_LINE : UVSCode.TAG_SBCS)).Append(marks[k++]);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
