namespace JalvoRia.VBReport
{
	/// <summary>
	/// 1 シート分の帳票の状態です。
	/// </summary>
	public class ReportInfo
	{
		/// <summary>Excel 連動に使うシートの作業ファイル（"" はなし）</summary>
		public string fileName = "";
		/// <summary>作業ファイルを書き出した</summary>
		public bool isSaved;
		/// <summary>Excel が再計算した値を読み直した</summary>
		public bool isReload;
		/// <summary>割付後のページ数（ビューアが書き込みます）</summary>
		public int realPageCount;
		/// <summary>シートのページの選択（FromTo の書式、すべてのページを選びます）</summary>
		public string pageInfo = "1-99999999";
	}
}
