using System;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 共通の計算処理です。
	/// </summary>
	public static class Tools
	{
		/// <summary>
		/// 標準の用紙種類（DMPAPER）の最大値です。これより大きい種類はユーザ定義の用紙です。
		/// </summary>
		public const int MaxPaper = 118;

		/// <summary>
		/// value / divisor を四捨五入します（小数部 0.5 以上を切り上げ）。
		/// </summary>
		public static int Round5(double value, double divisor)
		{
			return Round(value / divisor, 0.5);
		}

		/// <summary>
		/// value / divisor を八捨九入します（小数部 0.9 以上を切り上げ）。
		/// </summary>
		public static int Round9(double value, double divisor)
		{
			return Round(value / divisor, 0.1);
		}

		// 絶対値に add を足して切り捨て、符号を戻す
		private static int Round(double value, double add)
		{
			double result = Math.Floor(Math.Abs(value) + add + 1e-9);
			return (int)(value < 0 ? -result : result);
		}
	}
}
