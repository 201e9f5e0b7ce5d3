/*
 * Shows printing progress with a page counter and optional description lines, and lets the user
 * cancel. The caller reports progress through SetPage and reads State to learn whether the user
 * cancelled. Both the cancel button and closing the window ask for confirmation before setting the
 * cancel flag. Once the last page is reached, cancelling is disabled and a user close is refused,
 * so the caller ends the dialog by setting State to true. DoEvents processes pending dispatcher
 * work so the window can redraw while the caller is busy.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// 印刷エビュア進捗表示(Wpf)
	/// </summary>
	public partial class ProgressDialog : Window
	{
		private bool isCancel = false;
		private string title;
		private string cancelMessage;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ProgressDialog()
		{
			this.InitializeComponent();
			title = Properties.Resources.MessageTitle;
			cancelMessage = Properties.Resources.CancelMessage;
		}

		/// <summary>
		/// 中断ボタンが押されているか
		/// </summary>
		internal bool State
		{
			get { return isCancel; }
			// Setting true closes the window, and because isCancel is already true the Closing
			// handler lets the close through without a prompt.
			set
			{
				isCancel = value;
				if (isCancel)
				{
					Close();
				}
			}
		}

		/// <summary>
		/// プログレスバー設定
		/// </summary>
		/// <param name="max">総ページ数</param>
		/// <param name="now">現在のページ数</param>
		internal void SetPage(int max, int now)
		{
			progressBar.Maximum = max;
			// Values above max are clamped. For example, max 10 and now 12 give a bar at 10, the
			// text "10/10", and a disabled cancel button.
			progressBar.Value = (now > max) ? max : now;
			if (now > max) now = max;
			textPageNumber.Text = string.Format("{0}/{1}", now, max);
			if (now >= max)
			{
				buttonCancel.IsEnabled = false;
			}
			else
			{
				buttonCancel.IsEnabled = true;
			}
		}

		/// <summary>
		/// 処理説明表示
		/// </summary>
		/// <param name="progressMessage">表示文字列</param>
		internal void ShowDescription(string[] progressMessage)
		{
			if (progressMessage == null) return;
			int max = progressMessage.Length;
			int now = 0;
			int fontHeight = 15;
			// Null or empty entries are skipped and take no space. Each shown line sits 16 units
			// below the one before it, so three lines get top margins 20, 36 and 52, and the
			// window grows by 48.
			for (int i = 0; i < max; i++)
			{
				if (string.IsNullOrEmpty(progressMessage[i]) == false)
				{
					Label label = new Label();
					label.Margin = new Thickness(20, 20 + now, 20, 0);
					label.Padding = new Thickness(1);
					label.Height = fontHeight;
					now += (fontHeight + 1);
					label.VerticalAlignment = VerticalAlignment.Top;
					TextBlock tb = new TextBlock();
					tb.TextAlignment = TextAlignment.Center;
					tb.HorizontalAlignment = HorizontalAlignment.Center;
					tb.VerticalAlignment = VerticalAlignment.Center;
					tb.Width = 247;
					tb.Text = progressMessage[i];
					((IAddChild)label).AddChild(tb);
					((IAddChild)LayoutRoot).AddChild(label);
				}
			}
			this.Height += now;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Handles queued dispatcher work once, when the window loads.
			DoEvents();
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			if (!buttonCancel.IsEnabled) return;
			if (System.Windows.MessageBox.Show(this, cancelMessage, title, MessageBoxButton.YesNo)
				== MessageBoxResult.Yes)
			{
				isCancel = true;
				Close();
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A close after a confirmed cancel is allowed. With the cancel button disabled the
			// close is refused. Otherwise the user must confirm.
			if (isCancel == false)
			{
				if (!buttonCancel.IsEnabled)
				{
					e.Cancel = true;
				}
				else
				{
					if (System.Windows.MessageBox.Show(this, cancelMessage, title, MessageBoxButton.YesNo)
						== MessageBoxResult.Yes)
					{
                        isCancel = true;
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// メッセージキュー強制処理
		/// </summary>
		public void DoEvents()
		{
			// Queues ExitFrames at Background priority, then PushFrame runs a nested message loop.
			// Work queued at higher priority runs first, until the callback sets Continue to false
			// and the loop returns.
			DispatcherFrame f = new DispatcherFrame();
			Dispatcher.CurrentDispatcher.BeginInvoke(
				DispatcherPriority.Background,
				new DispatcherOperationCallback(this.ExitFrames), f);
			Dispatcher.PushFrame(f);
		}
		/// <summary>
		/// Ends the nested frame pushed by DoEvents; it returns null because the callback delegate
		/// must return an object.
		/// </summary>
		public object ExitFrames(object f)
		{
			((DispatcherFrame)f).Continue = false;
			return null;
		}		
	}
}
