/*
 * Edits the serial settings of the two ports in EBoxMainWindow.m_AllCOMItem, one port at a time.
 * Each combo box stores its selected index, so the order of the Items.Add calls defines the stored
 * codes. Switching comboxCOMType first writes the shown values back through SaveComItem and then
 * loads the newly selected port. Saving does the same write and closes the dialog. SaveComItem
 * also copies the port selection and the third mode to the other port, and calls ClearComData for
 * any port whose mode changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class ComSetting : Window
    {
        /// <summary>
        /// Index, 0 or 1, into m_AllCOMItem of the port being edited; 1 - m_ComType is the other
        /// port.
        /// </summary>
        private int m_ComType;
        private COMItem m_COMItem = new COMItem();
        /// <summary>
        /// Mode before the latest write, compared with the new mode to decide whether ClearComData
        /// runs.
        /// </summary>
        private int m_nOldMode;

        public ComSetting()
        {
            //设置对话框位置
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            label9.Content = "远程下载端口";
            comboxCOMType.Items.Add("COM2");
            comboxCOMType.Items.Add("COM1");

            comboxMod.Items.Add("主");
            comboxMod.Items.Add("从");
            comboxMod.Items.Add("监听");

            // Stored values are positions, not rates: nBps 3 selects "9600" and 10 selects
            // "115200".
            cbBaudRate.Items.Add("1200");
            cbBaudRate.Items.Add("2400");
            cbBaudRate.Items.Add("4800");
            cbBaudRate.Items.Add("9600");
            cbBaudRate.Items.Add("19200");
            cbBaudRate.Items.Add("28800");
            cbBaudRate.Items.Add("38400");
            cbBaudRate.Items.Add("43000");
            cbBaudRate.Items.Add("56000");
            cbBaudRate.Items.Add("57600");
            cbBaudRate.Items.Add("115200");
            cbBaudRate.Items.Add("128000");
            cbBaudRate.Items.Add("256000");

            cbParity.Items.Add("EVEN");
            cbParity.Items.Add("ODD");
            cbParity.Items.Add("NONE");
            cbStopBit.Items.Add("0.5");
            cbStopBit.Items.Add("1");
            cbStopBit.Items.Add("1.5");
            cbStopBit.Items.Add("2");
            cbDataBit.Items.Add("8");
            cbDataBit.Items.Add("7");
            comboxCOM.Items.Add("COM2");
            comboxCOM.Items.Add("COM1");
            m_COMItem = EBoxMainWindow.m_AllCOMItem[0];//COM1参数
            txtByteTimeout.Text = m_COMItem.nByteTimeout.ToString();
            comboxMod.SelectedIndex = m_COMItem.nMode;
            comboxCOM.SelectedIndex = m_COMItem.nComMode;
            cbBaudRate.SelectedIndex = m_COMItem.nBps;
            cbParity.SelectedIndex = m_COMItem.nParity;
            cbStopBit.SelectedIndex = m_COMItem.nStop;
            cbDataBit.SelectedIndex = m_COMItem.nData;

            // m_ComType is still 0 here, so item 0 stays the port being edited.
            comboxCOMType.SelectedIndex = 0;
            m_nOldMode = m_COMItem.nMode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //不显示放大缩小按钮
            ResizeMode = ResizeMode.NoResize;
        }

        //选择端口
        private void comboxCOMType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and that value would be an invalid
            // index into m_AllCOMItem.
            if (comboxCOMType.SelectedIndex < 0)
                return;

            //将一端的设置应用到另一端
            SaveComItem();
            // The save above ran while m_ComType still named the previous port, so its edits were
            // stored there before the new port's values replace the controls.
            m_ComType = comboxCOMType.SelectedIndex;
            m_COMItem = EBoxMainWindow.m_AllCOMItem[m_ComType];
            comboxCOM.SelectedIndex = m_COMItem.nComMode;
            comboxMod.SelectedIndex = m_COMItem.nMode;
            cbBaudRate.SelectedIndex = m_COMItem.nBps;
            cbParity.SelectedIndex = m_COMItem.nParity;
            cbStopBit.SelectedIndex = m_COMItem.nStop;
            cbDataBit.SelectedIndex = m_COMItem.nData;
            txtByteTimeout.Text = m_COMItem.nByteTimeout.ToString();
        }

        /// <summary>
        /// Returns false after showing the exception message when the timeout text does not
        /// convert; otherwise returns true.
        /// </summary>
        private bool SaveComItem()
        {
            try
            {
                int nNewMode = 0;//连接两个端口的模式，主主，主从，无效 从从
                // This throws on empty, non-numeric or out-of-range text, before any field is
                // written.
                int nByteTimeout = Convert.ToInt32(txtByteTimeout.Text);
                // Recorded before nMode is overwritten, so a change can be detected.
                m_nOldMode = m_COMItem.nMode;
                m_COMItem.nMode = comboxMod.SelectedIndex;
                m_COMItem.nComMode = comboxCOM.SelectedIndex;
                m_COMItem.nBps = cbBaudRate.SelectedIndex;
                m_COMItem.nParity = cbParity.SelectedIndex;
                m_COMItem.nStop = cbStopBit.SelectedIndex;
                m_COMItem.nData = cbDataBit.SelectedIndex;
                m_COMItem.nByteTimeout = nByteTimeout;
                if(m_nOldMode != m_COMItem.nMode)
                {
                    // Only a changed mode clears that port's data; saving unchanged settings keeps
                    // it.
                    EBoxMainWindow.ClearComData(m_ComType);
                }
                nNewMode = m_COMItem.nMode;
                m_nOldMode = m_COMItem.nMode;
           
                // From here m_COMItem refers to the other port's item, which also gets the same
                // comboxCOM selection.
                m_COMItem = EBoxMainWindow.m_AllCOMItem[1 - m_ComType];                
                m_COMItem.nComMode = comboxCOM.SelectedIndex;
                // Mode 2 (third entry of comboxMod) is held by both ports or by neither. New 2
                // with other 0 makes the other 2; new 0 with other 2 makes the other 0; new 1 with
                // other 0 leaves the other at 0.
                if ((m_COMItem.nMode == 2 && nNewMode != 2) || nNewMode == 2)
                {
                    m_nOldMode = m_COMItem.nMode;
                    m_COMItem.nMode = nNewMode;
                    if (m_nOldMode != m_COMItem.nMode)
                    {
                        EBoxMainWindow.ClearComData(1 - m_ComType);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        //点击保存
        private void btSaveCom_Click(object sender, RoutedEventArgs e)
        {
            // On a failed save the dialog stays open so the timeout can be corrected.
            if (SaveComItem())
            {
                MessageBox.Show("网关串口通讯参数配置保存成功。");
                Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        //点击取消
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
