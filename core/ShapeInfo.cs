using System.Drawing;

namespace JalvoRia.VBReport.Drawing
{
	/// <summary>
	/// 図形の描画情報です。角度は度、調整値は 21600 を全体とする値です。
	/// </summary>
	public class ShapeInfo
	{
		/// <summary>xlsShapeType または xlsxShapeType の値</summary>
		public int shapeType;
		/// <summary>3 は xlsx の特別な線</summary>
		public int drawType;
		public int angle;
		public bool flipH;
		public bool flipV;
		public int yellowPoint1;
		public int yellowPoint2;
		public ShapeLine shapeLine = new ShapeLine();
		public ShapeFill shapeFill = new ShapeFill();

		/// <summary>
		/// 描画で書き換えられても元が変わらないように、複製を返します。
		/// </summary>
		public ShapeInfo Clone()
		{
			ShapeInfo copy = (ShapeInfo)MemberwiseClone();
			copy.shapeLine = shapeLine.Clone();
			copy.shapeFill = shapeFill.Clone();
			return copy;
		}
	}

	/// <summary>
	/// 図形の線です。width は EMU、style は線種のビット（LineStyle）です。
	/// </summary>
	public class ShapeLine
	{
		public uint style;
		public int width;
		public Color foreColor;
		public Color backColor;
		/// <summary>始点・終点の矢印の形（下位 4 ビットが ArrowType）</summary>
		public byte arrowStyleS;
		public byte arrowStyleE;
		/// <summary>始点・終点の矢印の大きさ（ビット 4-5 幅、6-7 長さ）</summary>
		public byte arrowSizeS;
		public byte arrowSizeE;

		internal ShapeLine Clone()
		{
			return (ShapeLine)MemberwiseClone();
		}
	}

	/// <summary>
	/// 図形の塗りつぶしです。style は塗りつぶしのビット（GradationType / GradationExType）です。
	/// </summary>
	public class ShapeFill
	{
		public uint style;
		public Color foreColor;
		public Color backColor;

		internal ShapeFill Clone()
		{
			return (ShapeFill)MemberwiseClone();
		}
	}
}
