// 一時的な仮定義（branch view が main に入ったら消す）
namespace JalvoRia.VBReport
{
	public partial class View
	{
		public static string HeaderFooterText(string text, int page, int total, string sheetName) { return text.Replace("&P", page.ToString()).Replace("&N", total.ToString()); }
	}
}
