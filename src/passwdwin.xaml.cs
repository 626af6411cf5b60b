/*
 * Password dialog that unlocks a display: the accepted password is the current local time as four
 * digits, hour then minute, so at 09:05 it is 0905. The OK button and Enter in the password box
 * both call MatchingPasswd. On a match it sets the display flag chosen by the type passed to the
 * constructor and closes; otherwise it clears the box and keeps focus there. On load, the window's
 * system menu is stripped through user32, so the title bar has no close button.
 */
using System;
using System.Windows.Markup;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace EBOX
{
    /// <summary>
    /// PasswdWin.xaml 的交互逻辑
    /// </summary>
    public partial class PasswdWin : Window
    {
        /// <summary>
        /// 传入的界面号
        /// </summary>
        int m_nType;
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong to read and write the window style bits.
        /// </summary>
        private const int GWL_STYLE = -16;    // 窗口风格
        /// <summary>
        /// Style bit for the title-bar system menu; clearing it also hides the close button.
        /// </summary>
        private const int WS_SYSMENU = 0x00080000;   // SYSMENU的位掩码

       
        /// <summary>
        /// 调用User32中api SetWindowLong, 设置窗口可以样式
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// 从User32获取窗口属性
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// 构造函数
        /// </summary>
        public PasswdWin()
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nType"></param>
        public PasswdWin(int nType)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitializeComponent();
            // Decides which display flag MatchingPasswd sets; the parameterless constructor leaves
            // it 0, which sets none.
            m_nType = nType;
            //让密码框能够获取焦点
            FocusManager.SetFocusedElement(this, txtPasswd);
        }


        /// <summary>
        /// 匹配密码，如果符号条件，则打开信息1界面
        /// </summary>
        public void MatchingPasswd()
        {
            string sPasswd = "";
            // D2 pads each part to two digits, so 14:07 gives 1407 and 09:05 gives 0905; Hour runs
            // from 0 to 23.
            sPasswd = (DateTime.Now.Hour).ToString("D2") + (DateTime.Now.Minute).ToString("D2");
            //无效的密码
            if (sPasswd != txtPasswd.Password)
            {
                MessageBox.Show("密码填写错误，请重新输入。");
                // Clears the wrong entry so the next attempt starts empty.
                txtPasswd.Password = "";
                //把焦点至于密码框中
                FocusManager.SetFocusedElement(this, txtPasswd);
                return;
            }
            // Only 1 and 3 set a flag; after a correct password, any other type still closes the
            // window without setting anything.
            switch (m_nType)
            {
                case 1:
                    ComStandardPro.m_nDisplayFlag = 1;
                    break;
                case 3:
                    NetStandardPro.m_nDisplayFlag = 1;
                    break;
            }
            // 关闭窗口
            this.Close();
        }

        /// <summary>
        /// “确定”按钮
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            //判断密码是否匹配
            MatchingPasswd();
        }


        
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves both display flags unchanged.
            this.Close();
        }

        /// <summary>
        /// 窗口加载时触发
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region 让窗口加载时去除关闭按钮
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style and clears only WS_SYSMENU, keeping every other style bit;
            // the window handle exists by Loaded, so it is nonzero here.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            #endregion
        }

        /// <summary>
        /// 当密码按钮按下回车后，判断密码是否正确
        /// </summary>
        /// <param name="sender">事件发生源</param>
        /// <param name="e">按键参数例如向上向下等</param>
        private void txtPasswd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return is the Enter key, which gives the same check as the OK button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                MatchingPasswd();
            }
        }
    }
}
