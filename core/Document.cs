using System;
using System.Collections.Generic;
using System.Drawing;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// 帳票のドキュメントです。ブック（xls / xlsx）の各ワークシートを 1 シートの帳票として読み込みます。
	/// </summary>
	public partial class Document
	{
		private readonly List<ViewData> viewData = new List<ViewData>();
		private readonly List<ReportInfo> reportInfo = new List<ReportInfo>();

		/// <summary>帳票の作成中（Open から Close まで）</summary>
		public bool IsOpen { get; private set; }
		/// <summary>ブックを読み込めた</summary>
		public bool IsValid { get; private set; }
		/// <summary>ビューアが表示中</summary>
		public bool IsViewing { get; set; }
		/// <summary>保存または印刷の処理中</summary>
		public bool IsProcessing { get; set; }
		/// <summary>Excel を使って出力する</summary>
		public bool ExcelMode { get; set; }
		/// <summary>出力モード</summary>
		public ReportMode ReportMode { get; set; }
		/// <summary>表示モード</summary>
		public ViewMode ViewMode { get; private set; }
		/// <summary>帳票ファイルの種類</summary>
		public ExcelFileType ExcelFileType { get; private set; }
		/// <summary>プリンタがないときの割付と PDF の解像度（dpi、0 は指定なし）</summary>
		public int PdfQuality { get; set; }
		/// <summary>最後に起きたエラー</summary>
		public ErrorNo ErrorNo { get; private set; }

		/// <summary>シートごとの帳票データ（ビューアの作業スレッドからも読まれます）</summary>
		public IList<ViewData> ViewData { get { return viewData; } }
		/// <summary>シートごとの帳票の状態</summary>
		public IList<ReportInfo> ReportInfo { get { return reportInfo; } }

		/// <summary>ブックを開き、各ワークシートを読み込みます。</summary>
		public void Open(string fileName)
		{
			throw new NotImplementedException();
		}

		/// <summary>帳票の作成を終えます。</summary>
		public void Close()
		{
			IsOpen = false;
		}

		/// <summary>帳票をブックとして保存します。失敗すると例外を投げます。</summary>
		public void Save(string fileName)
		{
			throw new NotImplementedException();
		}

		/// <summary>シートの作業ファイルを書き出します。</summary>
		public void Save(int sheetNo)
		{
			throw new NotImplementedException();
		}

		/// <summary>シートの作業ファイルから値を読み直します。</summary>
		public void ReadData(int sheetNo)
		{
			throw new NotImplementedException();
		}

		/// <summary>パレット番号の色を返します。</summary>
		public Color GetPalette(int index)
		{
			throw new NotImplementedException();
		}

		/// <summary>エラー番号のメッセージを返します。</summary>
		public static string GetErrorMessage(ErrorNo errorNo)
		{
			throw new NotImplementedException();
		}
	}
}
