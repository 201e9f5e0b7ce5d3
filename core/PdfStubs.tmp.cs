// 一時的な仮定義（branch draw / view が main に入ったら消す）
namespace JalvoRia.VBReport
{
	public enum xlsShapeType { Line = 20, ValueCurve = 100, Rectangle = 1, Rounded = 101, FlowChartMagneticTape = 2, Parallelogram = 7, Trapezoid = 8, Diamond = 4, Octagon = 10, IsoscelesTriangle = 5, RightTriangle = 6, Ellipse = 3, Hexagon = 9, Cross = 11, FivePointedStar = 56, MoonShaped = 22, Can = 16, Frame = 84, Edge = 65, LeftRightBrackets = 185, LeftRightBraces = 186, LineArrow = 21, LeftBracket = 85, RightBracket = 86 }
	public enum xlsxShapeType { Line, ValueCurve, Rectangle, FoldedCorner, Parallelogram, Trapezoid, Diamond, Octagon, IsoscelesTriangle, RightTriangle, Ellipse, Hexagon, PentagonArrow, Cylinder, Can, Frame, Edge, LineArrow, Cross, LeftRightBrackets, LeftRightBraces, LeftBracket, RightBracket }
	public enum ArrowType { Triangle = 1, Arrow = 2, Notch = 3, Diamond = 4, Oval = 5, Dart = 6, Arrow1 = 0x10, Arrow2 = 0x20, Arrow8 = 0x40, Arrow16 = 0x80 }
	public enum UVSCode { TAG_SBCS = 0x84, TAG_LINE = 0x85, TAG_ALPB = 0x86 }
	public partial class View
	{
		public static string HeaderFooterText(string text, int page, int total, string sheetName) { return text.Replace("&P", page.ToString()).Replace("&N", total.ToString()); }
	}
}
