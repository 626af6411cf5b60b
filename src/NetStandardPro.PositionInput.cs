/*
 * Part of a WPF window that turns the target data offset typed into txtSourcePos into stored
 * fields of m_nCurDataItem (nDesOff plus a sub-offset in nDesOff2). The text format depends on the
 * selected protocol index and the item's types, and the text is parsed when the user presses Enter
 * or leaves the box. Bad input shows a message and rewrites the box from the stored values. The
 * same window toggles between the frame grid and the report grid, keeps the report selection in
 * step with the current item, exports frame data to a chosen file and forwards an OPC node request
 * to ListenSet.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EBOX
{
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        #region//协议转换
        /// <summary>
        /// 修改目标数据偏移
        /// </summary>
        void UpdateSourcePos()
        {
            // nValue collects the main offset and is copied to nDesOff only after every check
            // passes, so each early return leaves nDesOff as it was.
            int nValue = 0;
            string[] strArray = new string[2] { "", "" };
            //目标数据偏移
            try
            {
                // Parsing runs only for nStatus 1 with nMode 0, or nStatus 0 with nMode 1; any
                // other pair leaves the item untouched. The && operators bind tighter than ||, so
                // the first pair needs no parentheses.
                if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 0 || (m_nCurDataItem.nStatus == 0 && m_NetItem.nMode == 1))
                {
                    switch (comboxProtocol.SelectedIndex)
                    {
                        case 0:
                            // Zero and negative values are rejected here; text that is not a
                            // number throws and goes to the catch block.
                            nValue = Convert.ToInt32(txtSourcePos.Text);
                            if (nValue <= 0)
                            {
                                MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            break;
                        case 1:
                        case 13:
                            // This case accepts "offset" or "offset.bit" with a bit from 0 to 15.
                            // For example, "12.3" gives nValue 12 and nDesOff2 3, and "12" leaves
                            // nDesOff2 at the 0 set just below.
                            strArray = txtSourcePos.Text.Split('.');                          
                            m_nCurDataItem.nDesOff2 = 0;                            
                            if (strArray.Length > 2 || (strArray.Length == 2 && Convert.ToInt32(strArray[1]) > 15))
                            {
                                MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            nValue = Convert.ToInt32(strArray[0]);                            
                            if (strArray.Length == 2)
                            {
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(strArray[1]);
                            }
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 15:
                            strArray = txtSourcePos.Text.Split('.');
                            // With nDesType 3 the text must be "block.offset" or
                            // "block.offset.byte". Only the second and third parts are stored
                            // here: "5.20.1" gives nValue 20 and nDesOff2 1.
                            if (m_nCurDataItem.nDesType == 3)
                            {
                                if (strArray.Length > 3 || strArray.Length == 1)
                                {
                                    MessageBox.Show("目标数据偏移填写错误");
                                    // The restore rebuilds "block.offset" from nDataDBNo and
                                    // nDesOff and adds ".sub-offset" only when nDesOff2 is
                                    // positive.
                                    txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDesOff.ToString();
                                    if (m_nCurDataItem.nDesOff2 > 0)
                                    {
                                        txtSourcePos.Text = txtSourcePos.Text + "." + m_nCurDataItem.nDesOff2.ToString();
                                    }
                                    return;
                                }
                                nValue = Convert.ToInt32(strArray[1]);
                                if (strArray.Length == 3)//长度为3，有字节标识
                                {
                                    m_nCurDataItem.nDesOff2  = Convert.ToInt32(strArray[2]);
                                }                                
                            }
                            else
                            {
                                // Other types use "offset" or "offset.sub", so "8.4" gives nValue
                                // 8 and nDesOff2 4.
                                if (strArray.Length > 2)
                                {
                                    MessageBox.Show("目标数据偏移填写错误");
                                    // This restore always shows the sub-offset, even when it is 0,
                                    // for example "8.0".
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + "." + m_nCurDataItem.nDesOff2.ToString();
                                    return;
                                }
                                nValue = Convert.ToInt32(strArray[0]);
                                if (strArray.Length == 2)
                                {
                                    m_nCurDataItem.nDesOff2= Convert.ToInt32(strArray[1]);
                                }
                            }
                            break;

                        case 11:
                            #region//写多个保持寄存器
                            // Unlike case 0, this case accepts an offset of 0.
                            nValue = Convert.ToInt32(txtSourcePos.Text);
                            if (nValue < 0)
                            {
                                MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            #endregion
                            break;
                        case 7:
                        case 10:
                            #region//采集/发布多客户端
                            // When nDesType is 0 the text is read as hex, so "1A" gives 26. The
                            // restore below formats with "X" so the box keeps the same base.
                            if (m_nCurDataItem.nDesType == 0)//16进制
                            {
                                nValue = Convert.ToInt32(txtSourcePos.Text, 16);
                            }
                            else
                            {
                                nValue = Convert.ToInt32(txtSourcePos.Text);
                            }
                            if (nValue < 0)
                            {
                                MessageBox.Show("目标数据偏移填写错误");
                                if (m_nCurDataItem.nDesType == 0)//16进制
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                                }
                                else
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                }
                                return;
                            }
                            #endregion
                            break;
                        case 8:
                        case 12:
                            #region//采集/发布单自由协议
                            nValue = Convert.ToInt32(txtSourcePos.Text);
                            if (nValue < 0)
                            {
                                MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            #endregion
                            break;
                        case 9:
                            #region//自由格式
                            // When nDataType is 3 or less, the last character is a hex digit
                            // stored in nDesOff2 and the characters before it are the decimal
                            // offset. "12A" gives nValue 12 and nDesOff2 10, while "7" gives
                            // nValue 0 and nDesOff2 7. Empty text makes Substring throw, and the
                            // catch block handles it.
                            if (m_nCurDataItem.nDataType <= 3)
                            {
                                int nLen = txtSourcePos.Text.Length;
                                nValue = 0;
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(nLen - 1, 1), 16);
                                if (nLen > 1)
                                {
                                    nValue = Convert.ToInt32(txtSourcePos.Text.Substring(0, nLen - 1));
                                }
                            }
                            else
                            {
                                nValue = Convert.ToInt32(txtSourcePos.Text);
                            }
                            if (nValue < 0)
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                // When nDesType is 2 or less, the restore rebuilds the same joined
                                // form and drops the offset when it is 0, so offset 0 with
                                // sub-offset 10 shows as "A".
                                if (m_nCurDataItem.nDesType <= 2)//位格式
                                {
                                    if (m_nCurDataItem.nDesOff > 0)
                                    {
                                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                                    }
                                    else
                                    {
                                        txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                                    }
                                }
                                else
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                }
                                return;
                            }
                            #endregion
                            break;
                    }

                    // This is the only place nDesOff changes, and it is reached only after the
                    // selected case has accepted the text.
                    m_nCurDataItem.nDesOff = nValue;
                }
            }
            catch (Exception err)
            {
                // Parse and format errors land here. The box is restored only when nMode is below
                // 2, but the exception message is shown in every case.
                if (m_NetItem.nMode < 2)               
                {
                    bool bRestored = false;
                    // For protocol indexes 2 to 6 and 15 with frame type index 1, the dotted form
                    // is rebuilt. The block prefix depends on comboxDataType index 3, not on
                    // nDesType.
                    if ((comboxProtocol.SelectedIndex >= 2 && comboxProtocol.SelectedIndex <= 6) || comboxProtocol.SelectedIndex == 15)
                    {
                        if (comboxFrameType.SelectedIndex == 1)
                        {
                            if (comboxDataType.SelectedIndex==3)
                            {
                                txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDesOff.ToString();
                            }
                            else
                            {
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            }
                            
                            if (m_nCurDataItem.nDesOff2 > 0)
                            {
                                txtSourcePos.Text = txtSourcePos.Text + "." + m_nCurDataItem.nDesOff2.ToString();
                            }
                            bRestored = true;
                        }
                    }
                    // bRestored makes sure exactly one restore branch writes the box. The hex form
                    // is used only for protocols 7 and 10 when nDesType is below 1, and plain
                    // decimal is used otherwise.
                    if (!bRestored && m_nCurDataItem.nDesType < 1)//16进制
                    {
                        if (comboxProtocol.SelectedIndex == 7 || comboxProtocol.SelectedIndex == 10)
                        {
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                            bRestored = true;
                        }
                    }
                    if (!bRestored)
                    {
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                    }
                }

                MessageBox.Show(err.Message);
            }
            
        }

     #endregion

        
        /// <summary>
        /// 导出采集到的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            // num is passed to the export as 1 by default and becomes 0 when the user answers Yes
            // to including comment text.
            int num = 1;
            string strNewFile = "";
            // A Windows Forms SaveFileDialog is used from WPF. If it is cancelled, the method
            // returns before the question or the export.
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Title = "请选择保存文件";
            dlg.Filter = "所有文件(*.*)|*.*";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                strNewFile = dlg.FileName;
            }
            else
            {
                strNewFile = "";
                return; //如果用户点击取消，直接退出
            }
            MessageBoxResult rst = MessageBox.Show("是否在导出数据中显示注释信息！", "确定", MessageBoxButton.YesNo);//弹出Yes 和 No 选项
            if(MessageBoxResult.Yes == rst)
            {
                num = 0;
            }
            // The export receives both m_FrameData and m_DisPlayData along with the chosen path,
            // the mode and the comment flag.
            App.ExportNetFrameData(m_FrameData, m_DisPlayData, strNewFile, m_NetItem.nMode, num);

         }




        #region//数据格式页面
        /// <summary>
        /// Pressing Enter parses the text at once, and losing focus later parses the same text
        /// again with the same result.
        /// </summary>
        private void txtSourcePos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateSourcePos();
            }
        }


        private void txtSourcePos_LostFocus(object sender, RoutedEventArgs e)
        {
           
            UpdateSourcePos();
        }

        private void txtDataPos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateDataPos();
            }
        }

        /// <summary>
        /// The data offset box follows the same Enter-or-focus-loss pattern but is handed to
        /// UpdateDataPos.
        /// </summary>
        private void txtDataPos_LostFocus(object sender, RoutedEventArgs e)
        {
           
            UpdateDataPos();
        }





        #endregion


        #region//报表页面
        private void DGReport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FrameDataItem frameDataItem;
            // A cleared selection gives index -1 and returns early, which keeps m_FrameData from
            // being indexed with -1.
            if (DGReport.SelectedIndex < 0)
            {
                return;
            }
            // Clearing the main grid selection and m_nCurDisplay makes the report row the only
            // current selection. m_nCurItem is set before SetReportCurItem runs and before
            // m_FrameData is indexed with it.
            mainDataGrid.SelectedIndex = -1;
            m_nCurDisplay = -1;
            m_nCurReport = DGReport.SelectedIndex;
            m_nCurItem = m_nCurReport;
            SetReportCurItem();
            frameDataItem = m_FrameData[m_nCurItem];
            SetFrameDataPara(frameDataItem);
        }
        #endregion

        /// <summary>
        /// 收集报表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDisplay_Click(object sender, RoutedEventArgs e)
        {
            // When the flag is 0, a modal PasswdWin opens, and the flag is read again after it
            // closes, so data is shown only if it is 1 by then. When the flag is already set, the
            // click resets it to 0 and the data is hidden.
            if (m_nDisplayFlag == 0)
            {
                PasswdWin dlg = new PasswdWin(m_nType);
                dlg.Owner = this;
                dlg.ShowDialog();
            }
            else
            {
                m_nDisplayFlag = 0;
            }

            if (m_nDisplayFlag == 1)
            {
                btDisplay.Content = "隐藏数据信息";
                // The frame and report data are refreshed before mainDataGrid is made visible, and
                // export is enabled only in this shown state.
                UpdateFrameData();
                UpdateReportData();
                label19.Content = "以太网标准协议数据帧";
                mainDataGrid.Visibility = System.Windows.Visibility.Visible;
                DGReport.Visibility = System.Windows.Visibility.Hidden;
                btExport.IsEnabled = true;
            }
            else
            {
                btDisplay.Content = "显示数据信息";
                // Hiding clears m_DisPlayData and disables export, so export can only be reached
                // while data is shown.
                m_DisPlayData.Clear();
                label19.Content = "以太网标准协议报表";
                mainDataGrid.Visibility = System.Windows.Visibility.Hidden;
                DGReport.Visibility = System.Windows.Visibility.Visible;
                btExport.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// 获取opc节点信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btGETOPC_Click(object sender, RoutedEventArgs e)
        {
            // The OPC node request is passed straight to ListenSet.GetOpcUaNode.
            ListenSet.GetOpcUaNode();
        }
    }
}
