/*
 * Lets the user edit the remote address, host port, destination port and protocol index of a
 * FrameDataItem given to the constructor. The constructor fills the TCP/UDP combo and copies the
 * item's values into the controls. OK parses the controls back into that item, closes the window
 * and clears InfoFlag.m_nDataInfoFlag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime;
using System.Windows.Threading;

namespace EBOX
{
    /// <summary>
    /// 远程端口配置框
    /// </summary>
    public partial class NetRemoteSetWin : Window
    {

        /// <summary>
        /// The parameterless constructor keeps this default item and adds no combo entries.
        /// </summary>
        private FrameDataItem m_nCurDataItem = new FrameDataItem();    // 当前控件对话的窗口对象
        /// <summary>
        /// Source 3 disables groupBox1 and makes OK close without saving; source 4 enables it.
        /// </summary>
        private int m_nFrameSource = 0;   // 帧来源类型
        private DataInfo m_DataInfo = new DataInfo();

        public NetRemoteSetWin()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }

        public NetRemoteSetWin(FrameDataItem dataItem, int nSource)
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            this.m_nCurDataItem = dataItem;
            this.m_nFrameSource = nSource;
            // Item order matters: nCOMType is stored and restored as SelectedIndex, so 0 is TCP
            // and 1 is UDP, not the Value fields.
            comboxCOMType.Items.Add(new City() { Name = "TCP", Value = 1 });
            comboxCOMType.Items.Add(new City() { Name = "UDP", Value = 2 });
            UpdateDataGUI();
        }

        /// <summary>
        /// 设置对话框GUI
        /// </summary>
        public void SetDataGUI()
        {
            switch (m_nFrameSource)
            {
                case 3:  // CAN个帧
                    {
                        groupBox1.IsEnabled = false;
                    }
                    break;
                case 4:   // COM个帧
                    {
                        groupBox1.IsEnabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 根据对象信息设置信息框数据
        /// </summary>
        public void UpdateDataGUI()
        {
            // 远程IP地址
            this.txtIPAddr.Text = (((m_nCurDataItem.nSlaveIP >> 24) & 0xff).ToString())
                + "." + (((m_nCurDataItem.nSlaveIP >> 16) & 0xff).ToString())
                + "." + (((m_nCurDataItem.nSlaveIP >> 8) & 0xff).ToString())
                + "." + (((m_nCurDataItem.nSlaveIP >> 0) & 0xff).ToString());

            this.txtPort.Text = m_nCurDataItem.nHostPort.ToString();

            this.txtDesPort.Text = m_nCurDataItem.nDesPort.ToString();

            this.comboxCOMType.SelectedIndex = m_nCurDataItem.nCOMType;
        }

        private uint GetNetValue(string sValue)
        {
            uint nRet = 0;
            uint nTemp = 0;
            string[] strArray = new string[4];

            strArray = sValue.Split(new Char[] { '.' });

            // Exactly four dot-separated parts are needed, so "10.0.1" or "1.2.3.4.5" is rejected.
            if (strArray.Length != 4)
            {
                MessageBox.Show("远程IP地址填写格式错误！");
                return 0xFFFFFFFF;
            }

            nRet = 0;
            for (int i = 0; i < 4; i++)
            {
                // Text that is not a number throws here, and the exception goes up to btOk_Click's
                // handler.
                nTemp = Convert.ToUInt32(strArray[i]);
                if ((nTemp < 0) || (nTemp > 0xff))
                {
                    MessageBox.Show("远程IP信息配置出错！");
                    return 0xFFFFFFFF;

                }

                nRet = nRet + (nTemp << (24 - i * 8));
            }
            return nRet;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            uint nTemp = 0;

            try
            {
                // 参数写入
                if (this.m_nFrameSource == 3)
                {
                    // Nothing is written back for source 3.
                    this.Close();

                    return;
                }

                // IP 地址写入 转为整型
                nTemp = GetNetValue(txtIPAddr.Text);

                // On a parse error the window stays open so the user can correct the address.
                if (nTemp == 0xffffffff)
                {
                    return;
                }
                else
                {
                    // The IP is stored before the ports are parsed, so a bad port leaves the new
                    // IP in the item and the old ports in place.
                    m_nCurDataItem.nSlaveIP = nTemp;
                }

                // 主机端口写入
                m_nCurDataItem.nHostPort = Convert.ToInt32(txtPort.Text);

                // 目标端口写入
                m_nCurDataItem.nDesPort = Convert.ToInt32(txtDesPort.Text);

                m_nCurDataItem.nCOMType = this.comboxCOMType.SelectedIndex;

                this.Close();

                // Reached only after every field has been written.
                InfoFlag.m_nDataInfoFlag = 0;

            }
            catch (Exception ex)
            {

                // A field that fails to parse is reported here and the dialog stays open.
                MessageBox.Show(ex.Message);
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.ResizeMode = ResizeMode.NoResize;
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything to the item.
            this.Close();
        }

     

    }
}
