/*
 * Shows a progress window whose label is set by the constructor's type: 1 and 2 get their own
 * text, and other values keep the default. On load it removes the system menu through Win32 and
 * fills the bar to 90.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace EBOX
{
	public partial class ProgressBarWin : Window
	{
		private const int GWL_STYLE = -16;
		private const int WS_SYSMENU = 524288;

		private int m_nType;

		[DllImport("user32.dll", SetLastError = true)]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		public ProgressBarWin()
		{
			base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.InitializeComponent();
		}

		/// <summary>nType=1 建立连接。。。 nType=2 发送数据。。。</summary>
		public ProgressBarWin(int nType)
		{
			base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.InitializeComponent();
			this.m_nType = nType;
			switch (this.m_nType)
			{
			case 1:
				this.lbProgress.Content = "建立连接。。。";
				break;
			case 2:
				this.lbProgress.Content = "发送数据。。。";
				break;
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
			// -524289 is ~WS_SYSMENU, so this clears only that style bit. The handle is taken here
			// because it exists once the window has loaded.
			SetWindowLong(hwnd, -16, GetWindowLong(hwnd, -16) & -524289);
			this.progressBar1.Value = 90.0;
		}
	}
}
