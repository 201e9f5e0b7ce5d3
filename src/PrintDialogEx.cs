using System.Printing;
using System.Windows;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// プリンターの設定ダイアログです (WPF の PrintDialog を使います)。
	/// </summary>
	public class PrintDialogEx
	{
		private readonly System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();

		/// <summary>
		/// プロパティボタンを使えるようにするかどうか。WPF の PrintDialog では常に使えます。
		/// </summary>
		public bool isEnableProperty;

		/// <summary>
		/// 印刷キューを取得/設定します。
		/// </summary>
		public PrintQueue PrintQueue
		{
			get { return dialog.PrintQueue; }
			set { dialog.PrintQueue = value; }
		}

		/// <summary>
		/// 印刷チケットを取得/設定します。
		/// </summary>
		public PrintTicket PrintTicket
		{
			get { return dialog.PrintTicket; }
			set { dialog.PrintTicket = value; }
		}

		/// <summary>
		/// 親ウィンドウを取得/設定します。WPF の PrintDialog はアプリケーションのメインウィンドウを親にします。
		/// </summary>
		public Window Owner { get; set; }

		/// <summary>
		/// OK または印刷が押されたかどうかを取得します。
		/// </summary>
		public bool Result { get; private set; }

		/// <summary>
		/// ダイアログをモーダルで表示します。
		/// </summary>
		/// <returns>OK または印刷が押されたとき true</returns>
		public bool ShowDialog()
		{
			return Result = dialog.ShowDialog() == true;
		}
	}
}
