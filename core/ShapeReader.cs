/*
 * Reads the drawing shapes of one sheet into ShapeData records, for both xls and xlsx workbooks.
 * For an HSSF sheet it walks the patriarch's simple shapes and reads line, arrow, adjust and fill
 * values from the Escher option record, which it gets through reflection. It also converts the
 * anchor offsets into EMU using the sheet's column widths and row heights and the ViewData
 * defaults. For an XSSF sheet it takes shapes and connectors, and XlsxShape maps their DrawingML
 * properties and style references into a ShapeInfo through the lookup tables, with DmlColor
 * resolving RGB or theme colors. Both paths add to one list, and lastColumn is then widened to the
 * rightmost anchor column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using JalvoRia.VBReport.Drawing;
using NPOI.DDF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Dml = NPOI.OpenXmlFormats.Dml;

namespace JalvoRia.VBReport
{
	// シートの図形を ShapeData に読み込む部分
	public partial class Document
	{
		/// <summary>
		/// lastColumn is only ever raised, so a caller can pass in the last column already found
		/// from cells and get back the larger of that and the shapes' right edges.
		/// </summary>
		private List<ShapeData> ReadShapes(IWorkbook book, ISheet sheet, ViewData vd, ref int lastColumn)
		{
			var shapes = new List<ShapeData>();
			var hs = sheet as HSSFSheet;
			// The HSSF branch runs only for an xls sheet that has a drawing patriarch; any other
			// sheet adds nothing here.
			if (hs != null && hs.DrawingPatriarch is HSSFPatriarch patriarch)
			{
				foreach (HSSFShape s in patriarch.Children)
				{
					var ss = s as HSSFSimpleShape;
					var a = s.Anchor as HSSFClientAnchor;
					// Shapes that are not simple shapes or lack a client anchor are skipped, and
					// so are comments and pictures.
					if (ss == null || a == null || s is HSSFComment || s is HSSFPicture)
						continue;
					var si = new ShapeInfo { shapeType = ss.ShapeType, angle = s.RotationDegree, flipH = s.IsFlipHorizontal, flipV = s.IsFlipVertical };
					// LineStyle None gives style 0, and that later makes the line color Empty. Any
					// other NPOI LineStyle value indexes xlsDashes, clamped to 10, so out-of-range
					// values reuse the last entry; index 0 (solid) gives 1.
					si.shapeLine.style = s.LineStyle == NPOI.SS.UserModel.LineStyle.None ? 0u : xlsDashes[Math.Min((int)s.LineStyle, 10)];
					// If the option record is null, Escher returns 0 for every property and the
					// first adjust falls back to DefaultAdjust.
					var opt = (NPOI.DDF.EscherOptRecord)getOptRecord.Invoke(s, null);
					si.shapeLine.arrowStyleS = (byte)Escher(opt, EscherProperties.LINESTYLE__LINESTARTARROWHEAD);
					si.shapeLine.arrowStyleE = (byte)Escher(opt, EscherProperties.LINESTYLE__LINEENDARROWHEAD);
					// The width goes in bits 4-5 and the length in bits 6-7, the same layout Arrow
					// builds for xlsx, so drawing code can read both formats with masks 0x30 and
					// 0xC0; width 2 and length 1 give 0x20 | 0x40 = 0x60.
					si.shapeLine.arrowSizeS = (byte)(Escher(opt, EscherProperties.LINESTYLE__LINESTARTARROWWIDTH) << 4 | Escher(opt, EscherProperties.LINESTYLE__LINESTARTARROWLENGTH) << 6);
					si.shapeLine.arrowSizeE = (byte)(Escher(opt, EscherProperties.LINESTYLE__LINEENDARROWWIDTH) << 4 | Escher(opt, EscherProperties.LINESTYLE__LINEENDARROWLength) << 6);
					si.shapeLine.width = (int)s.LineWidth;
					// When the record has no first adjust value, the default for the shape's
					// MSOSPT number is used; the second adjust falls back to 0.
					si.yellowPoint1 = opt?.Lookup(EscherProperties.GEOMETRY__ADJUSTVALUE) == null ? DefaultAdjust(ss.ShapeType) : Escher(opt, EscherProperties.GEOMETRY__ADJUSTVALUE);
					si.yellowPoint2 = Escher(opt, EscherProperties.GEOMETRY__ADJUST2VALUE);
					// A line with style 0 gets Color.Empty, so no pen is built for it later.
					si.shapeLine.foreColor = si.shapeLine.style == 0 ? Color.Empty : EscherColor(s.LineStyleColor);
					si.shapeFill.style = s.IsNoFill ? 0u : 1u;
					si.shapeFill.foreColor = s.IsNoFill ? Color.Empty : EscherColor(s.FillColor);
					shapes.Add(new ShapeData
					{
						shapeInfo = si,
						column1 = a.Col1, row1 = a.Row1, column2 = a.Col2, row2 = a.Row2,
						dx1 = (int)(a.Dx1 / 1024.0 * ColumnEmu(sheet, vd, a.Col1)), dy1 = (int)(a.Dy1 / 256.0 * RowEmu(sheet, vd, a.Row1)),
						dx2 = (int)(a.Dx2 / 1024.0 * ColumnEmu(sheet, vd, a.Col2)), dy2 = (int)(a.Dy2 / 256.0 * RowEmu(sheet, vd, a.Row2)),
					});
				}
			}
			var xs = sheet as XSSFSheet;
			// Null when the sheet is not XSSF or has no drawing, and then the branch is skipped.
			XSSFDrawing drawing = xs?.GetDrawingPatriarch();
			if (drawing != null)
			{
				foreach (XSSFShape s in drawing.GetShapes())
				{
					var a = s.GetAnchor() as XSSFClientAnchor;
					Dml.Spreadsheet.CT_ShapeProperties sp;
					Dml.Spreadsheet.CT_ShapeStyle st;
					// Only plain shapes and connectors carry spPr here; every other XSSFShape kind
					// reaches continue.
					if (s is XSSFSimpleShape ss)
					{
						sp = ss.GetCTShape().spPr;
						st = ss.GetCTShape().style;
					}
					else if (s is XSSFConnector cn)
					{
						sp = cn.GetCTConnector().spPr;
						st = cn.GetCTConnector().style;
					}
					else
						continue;
					if (a == null || sp == null)
						continue;
					shapes.Add(new ShapeData
					{
						shapeInfo = XlsxShape((XSSFWorkbook)book, sp, st, s is XSSFConnector),
						column1 = a.Col1, row1 = a.Row1, column2 = a.Col2, row2 = a.Row2,
						dx1 = a.Dx1, dy1 = a.Dy1, dx2 = a.Dx2, dy2 = a.Dy2,
					});
				}
			}
			// Runs over the shapes from both branches.
			foreach (ShapeData sd in shapes)
				lastColumn = Math.Max(lastColumn, sd.column2);
			return shapes;
		}

		// NPOI の LineStyle（実線、DashSys … LongDashDotDotGel）の線種
		private static readonly uint[] xlsDashes =
		{
			1, (uint)LineStyle.SW_DASH2, (uint)LineStyle.SW_DASH, (uint)LineStyle.SW_DASHDOT, (uint)LineStyle.SW_TWODASHDOT2,
			(uint)LineStyle.SW_DASH, (uint)LineStyle.SW_DASHDOT, (uint)LineStyle.SW_TWODASH, (uint)LineStyle.SW_DASHDOTDASH,
			(uint)LineStyle.SW_TWODASHDOT, (uint)LineStyle.SW_TWODASHDOT2,
		};

		// DrawingML の prstDash の線種
		private static readonly Dictionary<string, uint> xlsxDashes = new Dictionary<string, uint>
		{
			{ "sysDot", (uint)LineStyle.SW_DASH }, { "dot", (uint)LineStyle.SW_DASH }, { "sysDash", (uint)LineStyle.SW_DASH2 },
			{ "dash", (uint)LineStyle.SW_DASHDOT }, { "dashDot", (uint)LineStyle.SW_DASHDOTDASH }, { "sysDashDot", (uint)LineStyle.SW_DASHDOTDASH },
			{ "lgDash", (uint)LineStyle.SW_TWODASH }, { "lgDashDot", (uint)LineStyle.SW_TWODASHDOT },
			{ "lgDashDotDot", (uint)LineStyle.SW_TWODASHDOT2 }, { "sysDashDotDot", (uint)LineStyle.SW_TWODASHDOT2 },
		};

		// DrawingML の prstGeom の図形の種類
		private static readonly Dictionary<string, xlsxShapeType> xlsxShapes = new Dictionary<string, xlsxShapeType>
		{
			{ "line", xlsxShapeType.Line }, { "straightConnector1", xlsxShapeType.Line }, { "rect", xlsxShapeType.Rectangle },
			{ "roundRect", xlsxShapeType.FoldedCorner }, { "parallelogram", xlsxShapeType.Parallelogram },
			{ "trapezoid", xlsxShapeType.Trapezoid }, { "diamond", xlsxShapeType.Diamond }, { "octagon", xlsxShapeType.Octagon },
			{ "triangle", xlsxShapeType.IsoscelesTriangle }, { "rtTriangle", xlsxShapeType.RightTriangle },
			{ "ellipse", xlsxShapeType.Ellipse }, { "hexagon", xlsxShapeType.Hexagon }, { "pentagon", xlsxShapeType.PentagonArrow },
			{ "can", xlsxShapeType.Cylinder }, { "cube", xlsxShapeType.Can }, { "bevel", xlsxShapeType.Frame },
			{ "foldedCorner", xlsxShapeType.Edge }, { "plaque", xlsxShapeType.LineArrow }, { "plus", xlsxShapeType.Cross },
			{ "bracketPair", xlsxShapeType.LeftRightBrackets }, { "bracePair", xlsxShapeType.LeftRightBraces },
			{ "leftBracket", xlsxShapeType.LeftBracket }, { "rightBracket", xlsxShapeType.RightBracket },
		};

		// 調整値がないときの Office の既定値（21600 を全体とする値）。xls は MSOSPT の番号、xlsx は prstGeom の名前
		private static readonly Dictionary<object, int> defaultAdjusts = new Dictionary<object, int>
		{
			{ 2, 3600 }, { "roundRect", 3600 }, { 5, 10800 }, { "triangle", 10800 }, { 7, 5400 }, { "parallelogram", 5400 },
			{ 8, 5400 }, { "trapezoid", 5400 }, { 9, 5400 }, { "hexagon", 5400 }, { 10, 6326 }, { "octagon", 6326 },
			{ 11, 5400 }, { "plus", 5400 }, { 16, 5400 }, { "cube", 5400 }, { 21, 3600 }, { "plaque", 3600 },
			{ 22, 5400 }, { "can", 5400 }, { 65, 18900 }, { "foldedCorner", 18000 }, { 84, 2700 }, { "bevel", 2700 },
			{ 85, 1800 }, { "leftBracket", 1800 }, { 86, 1800 }, { "rightBracket", 1800 },
			{ 185, 3600 }, { "bracketPair", 3600 }, { 186, 1800 }, { "bracePair", 1800 },
		};

		/// <summary>
		/// The key is either a boxed MSOSPT number for xls or a prstGeom name for xlsx; int and
		/// string keys never match each other, so one table serves both. Unknown keys give 0. For
		/// example, 5 and "triangle" both give 10800.
		/// </summary>
		private static int DefaultAdjust(object shape)
		{
			int value;
			return defaultAdjusts.TryGetValue(shape, out value) ? value : 0;
		}

		/// <summary>
		/// Resolved once and shared by every xls shape; the binding flags find the method whether
		/// it is public or not.
		/// </summary>
		private static readonly System.Reflection.MethodInfo getOptRecord = typeof(HSSFShape).GetMethod("GetOptRecord",
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

		// xls の図形の属性の値（なければ 0）
		private static int Escher(NPOI.DDF.EscherOptRecord opt, int id)
		{
			// Gives 0 when opt is null, when the id is absent, or when the property is not a
			// simple property.
			return (opt?.Lookup(id) as NPOI.DDF.EscherSimpleProperty)?.PropertyValue ?? 0;
		}

		// DrawingML の線端（形は ArrowType、大きさは幅 0x30・長さ 0xC0）
		private static void Arrow(Dml.CT_LineEndProperties end, out byte style, out byte size)
		{
			// Both outputs start at 0, so a missing end or type none means no arrow.
			style = size = 0;
			if (end == null || end.type == Dml.ST_LineEndType.none)
				return;
			// The style is the index of the type name in this list; "triangle" gives 1 and "arrow"
			// gives 5.
			style = (byte)Array.IndexOf(new[] { "none", "triangle", "stealth", "diamond", "oval", "arrow" }, end.type.ToString());
			// The w index is shifted into bits 4-5 and the len index into bits 6-7; w "lg" (2)
			// with len "sm" (0) gives 0x20.
			size = (byte)(Array.IndexOf(new[] { "sm", "med", "lg" }, end.w.ToString()) << 4 | Array.IndexOf(new[] { "sm", "med", "lg" }, end.len.ToString()) << 6);
		}

		// 列の幅（EMU、1 文字 7 ピクセル）
		private static double ColumnEmu(ISheet sheet, ViewData vd, int column)
		{
			// A hidden column has zero width, so offsets into it become 0.
			if (sheet.IsColumnHidden(column))
				return 0;
			double w = sheet.GetColumnWidth(column);
			// GetColumnWidth is in 1/256 of a character. When it equals the sheet default, the
			// ViewData default width in characters is used instead. Characters × 7 pixels × 9525
			// EMU per pixel: a width of 2560 gives 10 × 7 × 9525 = 666750.
			return (w == sheet.DefaultColumnWidth * 256 ? vd.defaultColumnWidth : w / 256.0) * 7 * 9525;
		}

		// 行の高さ（EMU）
		private static double RowEmu(ISheet sheet, ViewData vd, int row)
		{
			IRow r = sheet.GetRow(row);
			// Missing rows use the ViewData default height in points and hidden rows give 0;
			// points × 12700 gives EMU, so 15 pt gives 190500.
			return (r == null ? vd.defaultRowHeight : r.ZeroHeight ? 0 : r.HeightInPoints) * 12700;
		}

		// xls の図形の色（0x08000000 はパレット番号付き）
		private Color EscherColor(int value)
		{
			// With the palette flag set, the low byte is a palette index.
			if ((value & 0x08000000) != 0)
				return GetPalette(value & 0xFF);
			// Otherwise red is in the low byte, green in the next and blue in the third; 0x0000FF
			// is pure red.
			return Color.FromArgb(value & 0xFF, (value >> 8) & 0xFF, (value >> 16) & 0xFF);
		}

		private static ShapeInfo XlsxShape(XSSFWorkbook book, Dml.Spreadsheet.CT_ShapeProperties sp, Dml.Spreadsheet.CT_ShapeStyle st, bool connector)
		{
			// Connectors start as Line and others as Rectangle. The Rectangle default stays when
			// prstGeom is absent or its name is not in xlsxShapes.
			var si = new ShapeInfo { shapeType = (int)(connector ? xlsxShapeType.Line : xlsxShapeType.Rectangle) };
			xlsxShapeType type;
			if (sp.prstGeom != null)
			{
				if (!connector && xlsxShapes.TryGetValue(sp.prstGeom.prst.ToString(), out type))
					si.shapeType = (int)type;
				// The default adjust for the preset name is set first; explicit guide values below
				// override it.
				si.yellowPoint1 = DefaultAdjust(sp.prstGeom.prst.ToString());
				var gd = sp.prstGeom.avLst?.gd;
				// Only the first two guides are read, as yellowPoint1 and yellowPoint2.
				for (int i = 0; gd != null && i < gd.Count && i < 2; i++)
				{
					int v;
					// Only "val N" formulas count. N is on a 100000 scale and is rescaled to
					// 21600: val 50000 gives 10800, and val 25000 gives 5400, or 16200 for Edge
					// because Edge measures from the opposite side.
					if (gd[i].fmla != null && gd[i].fmla.StartsWith("val ") && int.TryParse(gd[i].fmla.Substring(4), out v))
					{
						// 折り返しの位置は、Excel の値（折り返しの大きさ）の反対側から測ります
						if (i == 0) si.yellowPoint1 = si.shapeType == (int)xlsxShapeType.Edge ? 21600 - (int)(v * 21600L / 100000) : (int)(v * 21600L / 100000);
						else si.yellowPoint2 = (int)(v * 21600L / 100000);
					}
				}
			}
			if (sp.xfrm != null)
			{
				// rot is in 60000ths of a degree and is truncated to whole degrees; 5400000 gives
				// 90.
				si.angle = sp.xfrm.rot / 60000;
				si.flipH = sp.xfrm.flipH;
				si.flipV = sp.xfrm.flipV;
			}
			Dml.CT_LineProperties ln = sp.ln;
			// Line color precedence: explicit noFill, then solidFill, then the theme style's lnRef
			// when its idx is above 0, otherwise Empty.
			Color line = ln?.noFill != null ? Color.Empty
				: ln?.solidFill != null ? DmlColor(book, ln.solidFill.srgbClr, ln.solidFill.schemeClr)
				: st?.lnRef != null && st.lnRef.idx > 0 ? DmlColor(book, st.lnRef.srgbClr, st.lnRef.schemeClr) : Color.Empty;
			uint dash;
			// An Empty line gives style 0. Otherwise a known prstDash name gives its dash, and an
			// absent or unknown one gives 1 (solid).
			si.shapeLine.style = line.IsEmpty ? 0u : ln?.prstDash != null && xlsxDashes.TryGetValue(ln.prstDash.val.ToString(), out dash) ? dash : 1u;
			Arrow(ln?.headEnd, out si.shapeLine.arrowStyleS, out si.shapeLine.arrowSizeS);
			Arrow(ln?.tailEnd, out si.shapeLine.arrowStyleE, out si.shapeLine.arrowSizeE);
			si.shapeLine.foreColor = line;
			// ln.w is in EMU; when it is absent or 0, 9525 EMU (one pixel at 96 dpi) is used.
			si.shapeLine.width = ln != null && ln.w > 0 ? ln.w : 9525;
			// Fill color uses the same precedence as the line: noFill, solidFill, then fillRef
			// with idx above 0.
			Color fill = sp.noFill != null ? Color.Empty
				: sp.solidFill != null ? DmlColor(book, sp.solidFill.srgbClr, sp.solidFill.schemeClr)
				: st?.fillRef != null && st.fillRef.idx > 0 ? DmlColor(book, st.fillRef.srgbClr, st.fillRef.schemeClr) : Color.Empty;
			si.shapeFill.style = fill.IsEmpty ? 0u : 1u;
			si.shapeFill.foreColor = fill;
			return si;
		}

		// srgbClr または schemeClr（テーマの色、shade は半分の明るさで近似）
		private static Color DmlColor(XSSFWorkbook book, Dml.CT_SRgbColor rgb, Dml.CT_SchemeColor scheme)
		{
			// An srgbClr value uses its first three bytes as R, G and B.
			if (rgb?.val != null && rgb.val.Length >= 3)
				return Color.FromArgb(rgb.val[0], rgb.val[1], rgb.val[2]);
			if (scheme == null)
				return Color.Empty;
			string[] names = { "lt1", "dk1", "lt2", "dk2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
			// bg1, tx1, bg2 and tx2 are renamed to lt1, dk1, lt2 and dk2, so the index follows the
			// theme's color order.
			string name = scheme.val.ToString().Replace("bg1", "lt1").Replace("tx1", "dk1").Replace("bg2", "lt2").Replace("tx2", "dk2");
			int idx = Array.IndexOf(names, name);
			// An unknown name or a missing theme leaves tc null, and the result is black.
			XSSFColor tc = idx < 0 ? null : book.GetStylesSource().GetTheme()?.GetThemeColor(idx);
			byte[] v = tc?.RGB;
			if (v == null)
				return Color.Black;
			// Any shade transform halves each channel whatever its amount; for example 0x80, 0x40,
			// 0x20 becomes 0x40, 0x20, 0x10.
			int d = scheme.ItemsElementName != null && scheme.ItemsElementName.Contains(Dml.EG_ColorTransform.shade) ? 2 : 1;
			// The last three bytes are taken, so a four-byte array with a leading alpha byte still
			// yields R, G and B.
			return Color.FromArgb(v[v.Length - 3] / d, v[v.Length - 2] / d, v[v.Length - 1] / d);
		}
	}
}
