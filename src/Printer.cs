using System.Printing;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// ビューアの印刷設定を取得/設定します。
	/// </summary>
	public class Printer
	{
		private readonly ViewerControl viewer;

		/// <summary>
		/// Printer クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="viewer">設定の対象のビューア</param>
		public Printer(ViewerControl viewer)
		{
			this.viewer = viewer;
		}

		/// <summary>
		/// 両面印刷の設定を取得/設定します。
		/// </summary>
		public Duplexing Duplexing
		{
			get { return viewer.Duplexing; }
			set { viewer.Duplexing = value; }
		}

		/// <summary>
		/// 印刷部数を取得/設定します。1 未満は 1 になります。
		/// </summary>
		public int CopyCount
		{
			get { return viewer.CopyCount; }
			set { viewer.CopyCount = value; }
		}

		/// <summary>
		/// 印刷の解像度を取得/設定します。
		/// </summary>
		public PageResolution PageResolution
		{
			get { return viewer.PageResolution; }
			set { viewer.PageResolution = value; }
		}

		/// <summary>
		/// 給紙方法を取得/設定します。
		/// </summary>
		public InputBin InputBin
		{
			get { return viewer.InputBin; }
			set { viewer.InputBin = value; }
		}

		/// <summary>
		/// 1 回の印刷ジョブで送るページ数を取得/設定します。0 は制限なしです。
		/// </summary>
		public int JobPages
		{
			get { return viewer.JobPages; }
			set { viewer.JobPages = value; }
		}

		/// <summary>
		/// 総ページ数を取得します。
		/// </summary>
		public int AllPage
		{
			get { return viewer.AllPage; }
		}
	}
}
