/*
 * Supplies the viewer's Japanese interface strings and builds 8×8 black-and-white pattern bitmaps
 * for cell fills and for Office line and shape fills. Every pattern goes through Tile, which turns
 * a list of row bit masks into pixels. Some fill and line patterns share the same rows, so they
 * produce identical tiles.
 */
using System.Drawing;

namespace JalvoRia.VBReport.Wpf.Properties
{
	/// <summary>
	/// ビューアの文字列と、塗りつぶし・線の模様（8×8 の 2 色のタイル、黒が前景色、白が背景色）です。
	/// 模様は取り出すたびに新しい Bitmap を作ります。
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Strings are fixed Japanese text rather than looked up by culture; the filters follow the
		/// "description|pattern" form of file dialogs.
		/// </summary>
		internal static string PDFFilter => "PDF ファイル (*.pdf)|*.pdf";
		internal static string XlsFilter => "Excel 97-2003 ブック (*.xls)|*.xls";
		internal static string XlsxFilter => "Excel ブック (*.xlsx)|*.xlsx";
		internal static string ExcelPDFToolTip => "Excel / PDF で保存";
		internal static string PDFToolTip => "PDF で保存";
		internal static string ExcelToolTip => "Excel で保存";
		internal static string SavingMessage => "保存中";
		internal static string PrintingMessage => "印刷中";
		internal static string ExcelAutomation => "Excel で処理中";
		internal static string PaperInfoH => " 横";
		internal static string PaperInfoV => " 縦";
		internal static string MessageTitle => "確認";
		internal static string CancelMessage => "処理を中断しますか？";

		// セルの塗りつぶし（GetPattern が Excel の番号 3→1、2→2、4→3、17→4 と付け替えます）
		internal static Bitmap pat01 => Tile(0x77, 0xDD);                                   // 75% 灰色
		/// <summary>
		/// Each of these properties runs Tile on every access, so the returned Bitmap belongs to
		/// the caller and nothing here keeps a reference to it.
		/// </summary>
		internal static Bitmap pat02 => Tile(0xAA, 0x55);                                   // 50% 灰色
		internal static Bitmap pat03 => Tile(0x88, 0x22);                                   // 25% 灰色
		internal static Bitmap pat04 => Tile(0x88, 0x00, 0x22, 0x00);                       // 12.5% 灰色
		internal static Bitmap pat05 => Tile(0xFF, 0xFF, 0x00, 0x00);                       // 横縞
		internal static Bitmap pat06 => Tile(0xCC);                                         // 縦縞
		internal static Bitmap pat07 => Tile(0xCC, 0x66, 0x33, 0x99);                       // 右下がり斜線縞
		internal static Bitmap pat08 => Tile(0x33, 0x66, 0xCC, 0x99);                       // 左下がり斜線縞
		internal static Bitmap pat09 => Tile(0xCC, 0xCC, 0x33, 0x33);                       // 斜線格子
		internal static Bitmap pat10 => Tile(0xFF, 0x66, 0xFF, 0x99);                       // 太線斜線格子
		internal static Bitmap pat11 => Tile(0xFF, 0x00, 0x00, 0x00);                       // 実線 横 細線
		internal static Bitmap pat12 => Tile(0x88);                                         // 実線 縦 細線
		internal static Bitmap pat13 => Tile(0x88, 0x44, 0x22, 0x11);                       // 実線 右下がり斜線 細線
		internal static Bitmap pat14 => Tile(0x11, 0x22, 0x44, 0x88);                       // 実線 左下がり斜線 細線
		internal static Bitmap pat15 => Tile(0xFF, 0x88, 0x88, 0x88);                       // 実線 横 格子 細線
		internal static Bitmap pat16 => Tile(0x88, 0x55, 0x22, 0x55);                       // 実線 斜線 格子 細線
		internal static Bitmap pat17 => Tile(0x88, 0x00, 0x22, 0x00);                       // 12.5% 灰色（使われません）
		internal static Bitmap pat18 => Tile(0x88, 0x00, 0x00, 0x00, 0x22, 0x00, 0x00, 0x00); // 6.25% 灰色
		internal static Bitmap pat19 => Tile(0xFF);                                         // 前景色
		internal static Bitmap pat20 => Tile(0x00);                                         // 背景色

		// 線と図形の模様（Office の 48 種）
		internal static Bitmap Line01 => Tile(0x80, 0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x00); // 5%
		/// <summary>
		/// Rows given in pairs or fours repeat down the tile, so four values describe the whole 8×8
		/// pattern.
		/// </summary>
		internal static Bitmap Line02 => Tile(0x80, 0x00, 0x08, 0x00);                       // 10%
		internal static Bitmap Line03 => Tile(0x88, 0x02, 0x88, 0x20);                       // 20%
		internal static Bitmap Line04 => Tile(0x88, 0x22);                                   // 25%
		internal static Bitmap Line05 => Tile(0xAA, 0x44, 0xAA, 0x11);                       // 30%
		internal static Bitmap Line06 => Tile(0xAA, 0x44, 0xAA, 0x55);                       // 40%
		internal static Bitmap Line07 => Tile(0xAA, 0x55);                                   // 50%
		internal static Bitmap Line08 => Tile(0xEE, 0x55, 0xBB, 0x55);                       // 60%
		internal static Bitmap Line09 => Tile(0xEE, 0xBB, 0xEE, 0x55);                       // 70%
		internal static Bitmap Line10 => Tile(0xEE, 0xBB);                                   // 75%
		internal static Bitmap Line11 => Tile(0xEE, 0xFB, 0xBB, 0xBF);                       // 80%
		internal static Bitmap Line12 => Tile(0x77, 0xFF, 0xDD, 0xFF, 0xF7, 0xFF, 0xDF, 0xFF); // 90%
		internal static Bitmap Line13 => Tile(0x88, 0x44, 0x22, 0x11);                       // 右下がり対角線（細）
		internal static Bitmap Line14 => Tile(0x11, 0x22, 0x44, 0x88);                       // 右上がり対角線（細）
		internal static Bitmap Line15 => Tile(0xCC, 0x66, 0x33, 0x99);                       // 右下がり対角線（太）
		internal static Bitmap Line16 => Tile(0x33, 0x66, 0xCC, 0x99);                       // 右上がり対角線（太）
		internal static Bitmap Line17 => Tile(0xE0, 0x70, 0x38, 0x1C, 0x0E, 0x07, 0x83, 0xC1); // 右下がり対角線（幅広）
		internal static Bitmap Line18 => Tile(0x07, 0x0E, 0x1C, 0x38, 0x70, 0xE0, 0xC1, 0x83); // 右上がり対角線（幅広）
		/// <summary>
		/// A single row value repeats on all eight rows, which gives vertical lines.
		/// </summary>
		internal static Bitmap Line19 => Tile(0x88);                                         // 縦線（細）
		internal static Bitmap Line20 => Tile(0xFF, 0x00, 0x00, 0x00);                       // 横線（細）
		internal static Bitmap Line21 => Tile(0xAA);                                         // 縦線（狭）
		internal static Bitmap Line22 => Tile(0xFF, 0x00);                                   // 横線（狭）
		internal static Bitmap Line23 => Tile(0xCC);                                         // 縦線（太）
		internal static Bitmap Line24 => Tile(0xFF, 0xFF, 0x00, 0x00);                       // 横線（太）
		internal static Bitmap Line25 => Tile(0x00, 0x00, 0x88, 0x44, 0x22, 0x11, 0x00, 0x00); // 右下がり破線
		internal static Bitmap Line26 => Tile(0x00, 0x00, 0x11, 0x22, 0x44, 0x88, 0x00, 0x00); // 右上がり破線
		internal static Bitmap Line27 => Tile(0xF0, 0x00, 0x00, 0x00, 0x0F, 0x00, 0x00, 0x00); // 横破線
		internal static Bitmap Line28 => Tile(0x80, 0x80, 0x80, 0x80, 0x08, 0x08, 0x08, 0x08); // 縦破線
		internal static Bitmap Line29 => Tile(0x80, 0x10, 0x02, 0x40, 0x08, 0x01, 0x20, 0x04); // 紙吹雪（小）
		internal static Bitmap Line30 => Tile(0xB1, 0x30, 0x03, 0x1B, 0xD8, 0xC0, 0x0C, 0x8D); // 紙吹雪（大）
		internal static Bitmap Line31 => Tile(0x81, 0x42, 0x24, 0x18);                       // ジグザグ
		internal static Bitmap Line32 => Tile(0x00, 0x18, 0x25, 0xC0);                       // 波線
		internal static Bitmap Line33 => Tile(0x01, 0x02, 0x04, 0x08, 0x18, 0x24, 0x42, 0x81); // 斜めレンガ
		internal static Bitmap Line34 => Tile(0xFF, 0x80, 0x80, 0x80, 0xFF, 0x08, 0x08, 0x08); // 横レンガ
		internal static Bitmap Line35 => Tile(0x88, 0x54, 0x22, 0x45, 0x88, 0x14, 0x22, 0x51); // 織物
		internal static Bitmap Line36 => Tile(0xAA, 0x55, 0xAA, 0x55, 0xF0, 0xF0, 0xF0, 0xF0); // 格子柄
		internal static Bitmap Line37 => Tile(0x00, 0x10, 0x08, 0x10, 0x00, 0x01, 0x80, 0x01); // くぼみ
		internal static Bitmap Line38 => Tile(0xAA, 0x00, 0x80, 0x00, 0x80, 0x00, 0x80, 0x00); // 点線の格子
		internal static Bitmap Line39 => Tile(0x80, 0x00, 0x22, 0x00, 0x08, 0x00, 0x22, 0x00); // 点線のひし形
		internal static Bitmap Line40 => Tile(0x03, 0x84, 0x48, 0x30, 0x0C, 0x02, 0x01, 0x01); // 屋根板
		internal static Bitmap Line41 => Tile(0xFF, 0x66, 0xFF, 0x99);                       // トレリス
		internal static Bitmap Line42 => Tile(0x77, 0x89, 0x8F, 0x8F, 0x77, 0x98, 0xF8, 0xF8); // 球
		internal static Bitmap Line43 => Tile(0xFF, 0x88, 0x88, 0x88);                       // 格子（小）
		internal static Bitmap Line44 => Tile(0xFF, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80); // 格子（大）
		internal static Bitmap Line45 => Tile(0xCC, 0xCC, 0x33, 0x33);                       // 市松模様（小）
		internal static Bitmap Line46 => Tile(0xF0, 0xF0, 0xF0, 0xF0, 0x0F, 0x0F, 0x0F, 0x0F); // 市松模様（大）
		internal static Bitmap Line47 => Tile(0x41, 0x22, 0x14, 0x08, 0x14, 0x22, 0x41, 0x80); // ひし形（枠線）
		internal static Bitmap Line48 => Tile(0x10, 0x38, 0x7C, 0xFE, 0x7C, 0x38, 0x10, 0x00); // ひし形（塗りつぶし）

		// ビット行（上位ビットが左端）から 8×8 のタイルを作る。行が 8 より少なければ繰り返す
		private static Bitmap Tile(params byte[] rows)
		{
			// Pixel (x, y) is black when bit 7 - x of rows[y % rows.Length] is set; for example, a
			// row of 0xC0 sets x = 0 and x = 1 and leaves the other six white.
			Bitmap bmp = new Bitmap(8, 8);
			for (int y = 0; y < 8; y++)
				for (int x = 0; x < 8; x++)
					bmp.SetPixel(x, y, (rows[y % rows.Length] & (0x80 >> x)) != 0 ? Color.Black : Color.White);
			// The bitmap is returned undisposed for the caller to draw and then release.
			return bmp;
		}
	}
}
