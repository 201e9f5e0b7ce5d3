namespace JalvoRia.VBReport
{
	/// <summary>
	/// TextInfo.text に埋め込むタグです（C1 制御文字）。
	/// </summary>
	public enum UVSCode
	{
		/// <summary>以降の '\' を全角フォントで描く</summary>
		TAG_IGNORE = 0x81,
		/// <summary>下線の目印（描画に影響しません）</summary>
		TAG_UNDERLINE = 0x82,
		/// <summary>取消線の目印（描画に影響しません）</summary>
		TAG_STRIKE = 0x83,
		/// <summary>次の文字を描きません</summary>
		TAG_SBCS = 0x84,
		/// <summary>次の文字で行末まで埋めます</summary>
		TAG_LINE = 0x85,
		/// <summary>次の 1 文字が文字色のパレット番号です</summary>
		TAG_ALPB = 0x86,
		/// <summary>フォント区切り</summary>
		TAG_HTS = 0x88,
	}

	/// <summary>
	/// 縦書き（TextOutR）の文字列の目印です。
	/// </summary>
	public enum CharDefine
	{
		/// <summary>フォントサイズ指定の始め</summary>
		FONT_SIZE_START_MARK = 0x8E,
		/// <summary>フォントサイズ指定の終わり</summary>
		FONT_SIZE_END_MARK = 0x8F,
		/// <summary>下線の目印</summary>
		UNDER_LINE_MARK = UVSCode.TAG_UNDERLINE,
		/// <summary>次の 1 文字を縦向きにします</summary>
		VERICAL_MARK = 0x8A,
		/// <summary>標準の横位置を右揃えにします</summary>
		NORMAL_CHAR_MODE = UVSCode.TAG_SBCS,
	}

	/// <summary>
	/// 文字列の制御文字です。
	/// </summary>
	public enum ControlChar
	{
		/// <summary>次の 1 文字が文字色のパレット番号です</summary>
		ESCAPE_SYMBOL = UVSCode.TAG_ALPB,
		/// <summary>フォント区切り</summary>
		FONT_CHANGE = UVSCode.TAG_HTS,
	}

	/// <summary>
	/// フォントの定数です。
	/// </summary>
	public static class Define
	{
		/// <summary>
		/// フォントスタイルのビットです。
		/// </summary>
		public enum FontStyle
		{
			Bold = 1,
			Italic = 2,
			StrikeOut = 4,
			/// <summary>上付き</summary>
			Superscript = 8,
			/// <summary>下付き</summary>
			Subscript = 0x10,
		}

		/// <summary>
		/// 下線の種類です（0 なし、1 一重）。
		/// </summary>
		public enum UnderLine
		{
			DoubleUnderLine = 2,
		}
	}

	/// <summary>
	/// 下線・取消線の線種です。
	/// </summary>
	public enum PenStyle
	{
		/// <summary>実線</summary>
		PsSolid = 1,
		/// <summary>二重線</summary>
		PsDouble = 33,
	}

	/// <summary>
	/// 横位置（Excel の番号）です。
	/// </summary>
	public enum HAlign
	{
		/// <summary>標準</summary>
		Basis = 0,
		LeftAlign = 1,
		CenteringH = 2,
		RightAlign = 3,
		/// <summary>両端揃え</summary>
		FitFixed = 5,
		/// <summary>選択範囲内で中央</summary>
		FitParent = 6,
	}

	/// <summary>
	/// 縦位置（Excel の番号、0 は上詰め）です。
	/// </summary>
	public enum VAlign
	{
		CenteringV = 1,
		DownAlign = 2,
		/// <summary>両端揃え</summary>
		Scatter = 3,
		/// <summary>均等割り付け</summary>
		Fixed = 4,
	}

	/// <summary>
	/// 折り返しの指定です。Basis 以外は幅で折り返します。
	/// </summary>
	public enum KLevel
	{
		Basis = 0,
	}

	/// <summary>
	/// グラデーションの形（ビット 5-7）、向き（ビット 20-21）とプリセットの番号です。
	/// </summary>
	public enum GradationType
	{
		/// <summary>横（左右）</summary>
		GRADATION_HORIZONTAL = 0x20,
		/// <summary>縦（上下）</summary>
		GRADATION_VERTICAL = 0x40,
		/// <summary>左上から右下</summary>
		GRADATION_ULTOLR = 0x60,
		/// <summary>右上から左下</summary>
		GRADATION_ULTOLL = 0x80,
		/// <summary>角から</summary>
		GRADATION_CENTER = 0xA0,
		/// <summary>中央から</summary>
		GRADATION_ON_THE_END_CIRCLE = 0xC0,
		FLAG_GRADATION_DIRECTION_NORMAL = 0,
		FLAG_GRADATION_INVERSE = 0x100000,
		FLAG_GRADATION_SURROUND = 0x200000,
		FLAG_GRADATION_CENTER = 0x300000,
		GR_FL_TYPE01 = 1, GR_FL_TYPE02, GR_FL_TYPE03, GR_FL_TYPE04, GR_FL_TYPE05, GR_FL_TYPE06,
		GR_FL_TYPE07, GR_FL_TYPE08, GR_FL_TYPE09, GR_FL_TYPE10, GR_FL_TYPE11, GR_FL_TYPE12,
		GR_FL_TYPE13, GR_FL_TYPE14, GR_FL_TYPE15, GR_FL_TYPE16, GR_FL_TYPE17, GR_FL_TYPE18,
		GR_FL_TYPE19, GR_FL_TYPE20, GR_FL_TYPE21, GR_FL_TYPE22, GR_FL_TYPE23, GR_FL_TYPE24,
	}

	/// <summary>
	/// グラデーションの種類（塗りつぶしのビット 3-4）です。
	/// </summary>
	public enum GradationExType
	{
		/// <summary>1 色（第 2 色の ARGB 値は明るさ 0-510）</summary>
		GR_EX_FLAT = 0x08,
		/// <summary>2 色</summary>
		GR_EX_SHADE = 0x10,
		/// <summary>プリセット（第 2 色の ARGB 値は GR_FL_TYPE の番号）</summary>
		GR_EX_PRESET = 0x18,
		/// <summary>1 色の明るさの中央（元の色）</summary>
		GR_EX_FLAT_TOPPOINT = 255,
	}

	/// <summary>
	/// 矢印の形（下位 4 ビット、MS-ODRAW の線端の番号）と大きさ（幅 0x30・長さ 0xC0、0 は小）です。
	/// </summary>
	public enum ArrowType
	{
		Triangle = 1,
		/// <summary>切り欠き付き</summary>
		Notch = 2,
		Diamond = 3,
		Oval = 4,
		/// <summary>開いた矢印</summary>
		Arrow = 5,
		Dart = 6,
		/// <summary>幅 中</summary>
		Arrow1 = 0x10,
		/// <summary>幅 大</summary>
		Arrow2 = 0x20,
		/// <summary>長さ 中</summary>
		Arrow8 = 0x40,
		/// <summary>長さ 大</summary>
		Arrow16 = 0x80,
	}

	/// <summary>
	/// 線種のビットです。下位 4 ビットが破線（0 なし、1 と 9 は実線）、ビット 4-7 が多重線、ビット 8-13 が模様（1-48）です。
	/// </summary>
	public enum LineStyle
	{
		/// <summary>点線（w:w）</summary>
		SW_DASH = 2,
		/// <summary>破線（3w:w）</summary>
		SW_DASH2 = 3,
		/// <summary>破線（4w:3w）</summary>
		SW_DASHDOT = 4,
		/// <summary>一点鎖線</summary>
		SW_DASHDOTDASH = 5,
		/// <summary>長破線</summary>
		SW_TWODASH = 6,
		/// <summary>長一点鎖線</summary>
		SW_TWODASHDOT = 7,
		/// <summary>長二点鎖線</summary>
		SW_TWODASHDOT2 = 8,
		/// <summary>丸点</summary>
		SW_LEADERDOT = 10,
		/// <summary>丸点（長）</summary>
		SW_LEADERDOTLONG = 11,
		/// <summary>二重線（同じ太さ）</summary>
		SW_DOUBLE_OUTER = 0x20,
		/// <summary>二重線（細線・太線）</summary>
		SW_DOUBLE_INNER = 0x30,
		/// <summary>二重線（太線・細線）</summary>
		SW_DOUBLE_INNER_OUTER = 0x40,
		/// <summary>三重線</summary>
		SW_DOUBLE_WIDTH = 0x50,
	}

	/// <summary>
	/// xls の図形の種類（MS-ODRAW の MSOSPT、描かれる図形で対応させた番号）です。
	/// </summary>
	public enum xlsShapeType
	{
		/// <summary>フリーフォーム（塗りなしの四角で描きます）</summary>
		ValueCurve = 0,
		Rectangle = 1,
		/// <summary>角丸四角</summary>
		FlowChartMagneticTape = 2,
		Ellipse = 3,
		Diamond = 4,
		IsoscelesTriangle = 5,
		RightTriangle = 6,
		Parallelogram = 7,
		Trapezoid = 8,
		Hexagon = 9,
		Octagon = 10,
		Cross = 11,
		/// <summary>直方体</summary>
		Can = 16,
		Line = 20,
		/// <summary>ブローチ</summary>
		LineArrow = 21,
		/// <summary>円柱</summary>
		MoonShaped = 22,
		/// <summary>正五角形</summary>
		FivePointedStar = 56,
		/// <summary>メモ（角を折った四角）</summary>
		Edge = 65,
		/// <summary>額縁</summary>
		Frame = 84,
		LeftBracket = 85,
		RightBracket = 86,
		/// <summary>大かっこ（両側）</summary>
		LeftRightBrackets = 185,
		/// <summary>中かっこ（両側）</summary>
		LeftRightBraces = 186,
		/// <summary>テキストボックス（四角で描きます）</summary>
		Rounded = 202,
	}

	/// <summary>
	/// xlsx の図形の種類です（ブックの読み込みが DrawingML の prstGeom をこの番号にします）。
	/// </summary>
	public enum xlsxShapeType
	{
		Line = 1,
		/// <summary>フリーフォーム（塗りなしの四角で描きます）</summary>
		ValueCurve,
		Rectangle,
		/// <summary>角丸四角</summary>
		FoldedCorner,
		Parallelogram,
		Trapezoid,
		Diamond,
		Octagon,
		IsoscelesTriangle,
		RightTriangle,
		Ellipse,
		Hexagon,
		/// <summary>正五角形</summary>
		PentagonArrow,
		Cylinder,
		/// <summary>直方体</summary>
		Can,
		/// <summary>額縁</summary>
		Frame,
		/// <summary>メモ（角を折った四角）</summary>
		Edge,
		/// <summary>ブローチ</summary>
		LineArrow,
		Cross,
		/// <summary>大かっこ（両側）</summary>
		LeftRightBrackets,
		/// <summary>中かっこ（両側）</summary>
		LeftRightBraces,
		LeftBracket,
		RightBracket,
	}
}
