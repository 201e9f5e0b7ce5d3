namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// ビューアの状態です。
	/// </summary>
	public enum ViewerStatus
	{
		/// <summary>待機中</summary>
		Idling,
		/// <summary>ページを作成中</summary>
		Running,
		/// <summary>印刷中</summary>
		Printing,
		/// <summary>保存中</summary>
		Saving,
	}

	/// <summary>
	/// ツールバーのアイコンのサイズです。
	/// </summary>
	public enum ToolBarIcon
	{
		/// <summary>小さいアイコン (16 ピクセル)</summary>
		SmallIcon = 0,
		/// <summary>中くらいのアイコン (24 ピクセル)</summary>
		MiddleIcon = 1,
		/// <summary>大きいアイコン (32 ピクセル)</summary>
		LargeIcon = 2,
	}

	/// <summary>
	/// ツールバーのアイコンのタイプです。
	/// </summary>
	public enum ToolBarIconType
	{
		/// <summary>タイプ 1</summary>
		Type1 = 0,
		/// <summary>タイプ 2</summary>
		Type2,
	}

	/// <summary>
	/// 保存ボタンで保存できるファイルの種類です。
	/// </summary>
	public enum SaveKind
	{
		/// <summary>Excel と PDF</summary>
		All,
		/// <summary>PDF のみ</summary>
		PdfOnly,
		/// <summary>Excel のみ</summary>
		ExcelOnly,
	}

	/// <summary>
	/// 印刷設定ダイアログで選ぶ印刷範囲です。
	/// </summary>
	public enum PrintType
	{
		/// <summary>すべてのページ</summary>
		All = 0,
		/// <summary>標準 (すべてのページ)</summary>
		Normal = All,
		/// <summary>表示中のページ</summary>
		View,
		/// <summary>指定したページ</summary>
		Set,
	}
}
