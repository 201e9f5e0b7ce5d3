namespace JalvoRia.VBReport
{
	/// <summary>
	/// プレビューの 1 ページです。View.MakeItem がページごとに作ります。
	/// </summary>
	public class PageData
	{
		/// <summary>シート番号（0 から）</summary>
		public int sheetNo;
		/// <summary>シート内のページ番号（1 から）</summary>
		public int pageNo;
	}

	/// <summary>
	/// 用紙の情報です。大きさは 0.1 mm 単位です。
	/// </summary>
	public class PaperInfo
	{
		/// <summary>用紙名</summary>
		public string PaperName { get; set; }
		/// <summary>用紙の種類（DMPAPER）</summary>
		public int Kind { get; set; }
		/// <summary>幅（0.1 mm）</summary>
		public int Width { get; set; }
		/// <summary>高さ（0.1 mm）</summary>
		public int Height { get; set; }
	}
}
