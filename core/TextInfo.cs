using System.Drawing;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 同じフォントで描く文字の区切りです。text は UVSCode のタグを含むことがあります。
	/// 値が 0 や空のフォント項目はシートの標準フォントを使います。
	/// </summary>
	public class TextInfo
	{
		public string text = "";
		public string fontName = "";
		/// <summary>ポイント</summary>
		public double fontPoint;
		/// <summary>Define.FontStyle のビット</summary>
		public int fontStyle;
		/// <summary>下線：0 なし、1 一重、2 二重</summary>
		public int fontULine;
		/// <summary>1 は数値（標準の横位置で右揃え）</summary>
		public int type;
		/// <summary>文字色（Empty でなければ fontColor より優先）</summary>
		public Color textColor = Color.Empty;
		/// <summary>文字色のパレット番号</summary>
		public int fontColor;

		/// <summary>
		/// 描画で書き換えられても元が変わらないように、複製を返します。
		/// </summary>
		public TextInfo Clone()
		{
			return (TextInfo)MemberwiseClone();
		}
	}
}
