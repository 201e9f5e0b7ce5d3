using System;

namespace JalvoRia.VBReport
{
	/// <summary>
	/// エラー発生時のイベントハンドラです。
	/// </summary>
	public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);

	/// <summary>
	/// 進捗通知のイベントハンドラです。
	/// </summary>
	public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);

	/// <summary>
	/// エラー発生時のイベントデータです。
	/// </summary>
	public class ReportErrorEventArgs : EventArgs
	{
		public ReportErrorEventArgs(ErrorNo errorNo)
		{
			ErrorNo = errorNo;
		}

		/// <summary>エラー番号</summary>
		public ErrorNo ErrorNo { get; private set; }
	}

	/// <summary>
	/// 進捗通知のイベントデータです。Stop を true にすると処理を中断します。
	/// </summary>
	public class ReportProgressEventArgs : EventArgs
	{
		public ReportProgressEventArgs(ProgressType type, int count, int total, bool stop)
		{
			Type = type;
			Count = count;
			Total = total;
			Stop = stop;
		}

		/// <summary>処理の種類</summary>
		public ProgressType Type { get; private set; }
		/// <summary>処理済みのページ数</summary>
		public int Count { get; private set; }
		/// <summary>全ページ数</summary>
		public int Total { get; private set; }
		/// <summary>true で処理を中断します</summary>
		public bool Stop { get; set; }
	}

	/// <summary>
	/// PDF の 1 ページを保存した後のイベントデータです。Stop を true にすると保存を中断します。
	/// </summary>
	public class PDFPageSavedEventArgs : EventArgs
	{
		public PDFPageSavedEventArgs(int pageNumber, int totalPage)
		{
			PageNumber = pageNumber;
			TotalPage = totalPage;
		}

		/// <summary>保存したページ番号（1 から）</summary>
		public int PageNumber { get; private set; }
		/// <summary>全ページ数</summary>
		public int TotalPage { get; private set; }
		/// <summary>true で保存を中断します</summary>
		public bool Stop { get; set; }
	}

	/// <summary>
	/// Excel 連動処理の進捗のイベントデータです。
	/// </summary>
	public class AutomationProgressEventArgs : EventArgs
	{
		public AutomationProgressEventArgs(ProgressType type, int count, int total)
		{
			Type = type;
			Count = count;
			Total = total;
		}

		/// <summary>処理の種類</summary>
		public ProgressType Type { get; private set; }
		/// <summary>処理済みのページ数</summary>
		public int Count { get; private set; }
		/// <summary>全ページ数</summary>
		public int Total { get; private set; }
	}
}
