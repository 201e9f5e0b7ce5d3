namespace JalvoRia.VBReport
{
	/// <summary>
	/// 処理結果のエラー番号です。
	/// </summary>
	public enum ErrorNo
	{
		/// <summary>正常終了</summary>
		Ok = 0,
		/// <summary>ビューアにドキュメントが指定されていません</summary>
		ViewerSpecDocument,
		/// <summary>ビューアが処理中です</summary>
		ViewerRunning,
		/// <summary>ドキュメントが指定されていません</summary>
		SpecDocument,
		/// <summary>印刷または保存の処理中です</summary>
		Running,
		/// <summary>帳票のシートがありません</summary>
		ReportDefLessthan,
		/// <summary>処理が中断されたか、失敗しました</summary>
		Run,
		/// <summary>処理を続けます（内部用）</summary>
		Continue,
		/// <summary>自動処理（内部用）</summary>
		Auto,
		/// <summary>ファイルが見つからないか、書き込めません</summary>
		NotFoundFile,
		/// <summary>Excel がインストールされていません</summary>
		NotFoundExcel,
		/// <summary>古い Excel は xlsx 形式に対応していません</summary>
		xlsxNotSupportedOldExcel,
		/// <summary>プリンタが見つかりません</summary>
		NotFoundPrinter,
	}

	/// <summary>
	/// Excel で保存するときのファイル形式です。
	/// </summary>
	public enum ExcelVersion
	{
		/// <summary>Excel 97-2003 ブック (xls)</summary>
		Excel2003,
		/// <summary>Excel ブック (xlsx)</summary>
		Excel2007,
	}

	/// <summary>
	/// 帳票ファイルの種類です。
	/// </summary>
	public enum ExcelFileType
	{
		xls,
		xlsx,
	}

	/// <summary>
	/// 帳票の出力モードです。0 は Ol として扱われます。
	/// </summary>
	public enum ReportMode
	{
		Ol = 0,
		Ip,
	}

	/// <summary>
	/// ドキュメントの表示モードです。
	/// </summary>
	public enum ViewMode
	{
		Normal = 0,
		DataMacro,
	}

	/// <summary>
	/// 進捗を通知する処理の種類です。
	/// </summary>
	public enum ProgressType
	{
		Print,
		SavePdf,
	}

	/// <summary>
	/// 帳票の枠（罫線・塗りつぶし・図形）の表示です。
	/// </summary>
	public enum ReportFrame
	{
		/// <summary>枠を表示しません（文字だけを出力します）</summary>
		Hide = 0,
		/// <summary>枠を表示します</summary>
		Show = 1,
	}

	/// <summary>
	/// ViewGraphics の用途です。
	/// </summary>
	public enum GraphicsMode
	{
		Preview,
	}
}
