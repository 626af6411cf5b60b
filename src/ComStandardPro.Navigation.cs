/*
 * Drives a full-screen window for the serial standard-protocol view. On load it fills the screen
 * and shows the mode of both COM items. Most toolbar and menu handlers either queue a modal dialog
 * through the dispatcher and rebuild the GUI data once it closes, or set InfoFlag.m_nCloseFlag to
 * 1 and let EBoxMainWindow switch to another window; Window_Closing reads and clears that flag.
 * The listen button moves through link and listen states kept in static EBoxMainWindow flags. It
 * also starts ListenRev on a worker thread, which polls ListenSet once a second and hands received
 * data back to the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using System.Windows.Threading;

namespace EBOX
{
    public partial class ComStandardPro :Window
    {

        /// <summary>
        /// Static, so the attribute list and project info are shared by every instance of this
        /// window and survive switching between windows.
        /// </summary>
        public static ObservableCollection<DataInfo> m_AttrData = new ObservableCollection<DataInfo>();
        public static ProInfo m_proInfo = new ProInfo();
        
        /// <summary>
        /// 0 means the report grid is shown, 1 means the frame-data grid is shown; btDisplay_Click
        /// reads and toggles it.
        /// </summary>
        public static int  m_nDisplayFlag = 0;
        /// <summary>
        /// Passed to PasswdWin when data display is requested.
        /// </summary>
        public static int  m_nType = 1;
        public static int m_MaxColumn = 8;
        public static int m_nStartData = 7;
        public static int m_MaxProtocolNum = 11;

        /// <summary>
        /// Three rows of two strings, allocated with every element null.
        /// </summary>
        public static string[,] sFuncType = new string[3,2]; 
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {  
            // Pins the window to the top-left corner at full primary-screen width, leaving 30
            // pixels of height below it.
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight - 30;
            // COM item 0 is labelled COM2 and item 1 is labelled COM1. m_ComItem is left pointing
            // at item 1 once loading finishes.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
            lbMode.Content = "主从模式:COM2 " + EBoxMainWindow.sComMode[m_ComItem.nMode];
            m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
            lbMode.Content += ",COM1 " + EBoxMainWindow.sComMode[m_ComItem.nMode];
            UpdateReportData();
            UpdateFrameData();
        }

        /// <summary>
        /// Runs on every close, including closes caused by switching windows.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the listen flag ends the ListenRev loop at its next check, whichever branch
            // follows.
            EBoxMainWindow.m_nListenFlag = 0;
            // A flag of 1 marks a close requested by a navigation handler. The flag is reset and
            // the close goes ahead without asking EBoxMainWindow.
            if( InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;

            }
            // Any other close is allowed only when EBoxMainWindow.CloseWindow returns true; false
            // keeps the window open.
            if (!EBoxMainWindow.CloseWindow())
            {
                e.Cancel = true;
            }
        }

        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke lets the click handler return before the dialog opens. ShowDialog blocks
            // the queued action until the dialog closes, so InitGUIDataInfo then rebuilds the view
            // from whatever the dialog changed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CreateProject win = new CreateProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }

        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OpenProject win = new OpenProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }

        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }
        
        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
        }
        
        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ComSetting win = new ComSetting();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }

        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void btLocat_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }
        
        private void btSolidify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OpenProject win = new OpenProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CreateProject win = new CreateProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ComSetting win = new ComSetting();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));

        }

        private void menuComStandard_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComStandardProWinShow(this);
        }

        private void menuComFree_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComFreeWinShow(this);
        }

        private void menuNetSet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void menuNetStandard_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetStandardProWinShow(this);
        }

        private void menuNetFree_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetFreeWinShow(this);
        }

        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }

        private void menuMQTT_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.MQTTWinShow(this);
        }

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HTTPWinShow(this);
        }

        private void menuSoldify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        /// <summary>
        /// Three cases. Linked but not listening disconnects the port. Not linked opens the
        /// connection dialog and starts listening if it links. Linked and listening stops the
        /// worker thread and disconnects.
        /// </summary>
        private void btListen_Click(object sender, RoutedEventArgs e)
        {   if(EBoxMainWindow.m_nLinkFlag == 1 && EBoxMainWindow.m_nListenFlag == 0)
            {
                btListen.Content = "监听";
                EBoxMainWindow.m_nLinkFlag = 0;
                ListenSet.CloseCOMStatus(EBoxMainWindow.m_SeleteFormat);
                return;
            }
            // Frame addresses are refreshed before ListenSet(4) opens, so the dialog works with
            // current values.
            if(EBoxMainWindow.m_nLinkFlag == 0)
            {   
                EBoxMainWindow.UpdateFrameAddr();
                
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                { 
                    ListenSet win  = new ListenSet(4);
                    this.Focusable = false;
                    win.Owner = this;
                    win.ShowDialog();   
                    // The link flag is read after the dialog closes; only a successful link starts
                    // the receive thread and changes the button to its stop caption.
                    if(EBoxMainWindow.m_nLinkFlag == 1)
                    {
                        m_thrListenRev = new System.Threading.Thread(new System.Threading.ThreadStart(ListenRev));
                        m_thrListenRev.Start();
                        EBoxMainWindow.m_nListenFlag = 1;
                        btListen.Content = "停止监听";
                    }
                }));
            }
            else
            {   
                EBoxMainWindow.m_nListenFlag = 0;
                btListen.Content = "监听";
                EBoxMainWindow.m_nLinkFlag = 0;
                ListenSet.CloseCOMStatus(EBoxMainWindow.m_SeleteFormat);
                m_thrListenRev.Abort();
            }
        }

        /// <summary>
        /// Loops while m_nListenFlag is 1 and stops when the link flag drops to 0. Every 1000 ms or
        /// more it sends request 8 through ListenSet. Each time ListenSet.m_nSendFlag is 1, it
        /// copies ListenSet.m_rcvdata and queues a report refresh on the UI thread.
        /// </summary>
        public void ListenRev()
        {   int oldtime = 0;
            int newtime = 0;
            try
            {
                
                int curtime = 0;
                curtime = Environment.TickCount;
                newtime = Environment.TickCount;
                    oldtime = newtime;
                while(EBoxMainWindow.m_nListenFlag == 1)
                {   
                    if(EBoxMainWindow.m_nLinkFlag == 0) 
                    { 
                        EBoxMainWindow.m_nListenFlag = 0;
                        break;
                    }
                    newtime = Environment.TickCount;
                    // Example: oldtime 5000 and newtime 6003 gives a gap of 1003. The request is
                    // sent and oldtime becomes 6003, so the next send waits until TickCount
                    // reaches 7003 or more.
                    if(Math.Abs(newtime-oldtime) >= 1000)
                    {
                        oldtime = newtime;
                        // If the request fails, both flags are cleared, the button caption is
                        // reset through the dispatcher because this runs off the UI thread, the
                        // port is closed and the thread ends.
                        if(ListenSet.SendRequest(8) == false)
                        {
                            MessageBox.Show("发送状态请求帧应答超时，连接不到PLC。");   
                            EBoxMainWindow.m_nListenFlag = 0;
                            EBoxMainWindow.m_nLinkFlag = 0;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                btListen.Content = "监听";
                            }));
                            ListenSet.CloseCOMStatus(EBoxMainWindow.m_SeleteFormat);
                            return;
                        }
                    }
                    if( ListenSet.m_nSendFlag == 1)
                    {
                        // The received buffer is captured before the UI refresh is queued;
                        // resetting m_nSendFlag to 0 afterwards stops the same reply from being
                        // handled twice.
                        m_rcvListenData =  ListenSet.m_rcvdata;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateReportData();
                        }));
                        ListenSet.m_nSendFlag = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when the combo box is cleared, and that case is ignored. The chosen
        /// index selects both the current item's COM type and the matching entry in m_AllCOMItem.
        /// Example: index 1 uses m_AllCOMItem[1]. UpdateDataInfo runs only when the new COM item's
        /// mode differs from the old one.
        /// </summary>
        private void comboBoxComType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nMode = 0;
            if(comboBoxComType.SelectedIndex < 0) return;
            nMode = m_ComItem.nMode;
            m_nCurDataItem.nCOMType = comboBoxComType.SelectedIndex;
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
            if(m_ComItem.nMode != nMode)
            {
                UpdateDataInfo();
            }
        }

        private void btDisplay_Click(object sender, RoutedEventArgs e)
        {
            // When hidden, PasswdWin opens first. This method never sets the flag to 1 itself;
            // data is shown only if the flag is 1 once the dialog has closed. When already shown,
            // the flag is simply reset to 0 and the report view returns.
            if (m_nDisplayFlag == 0)
            {
                PasswdWin win = new PasswdWin(m_nType);
                win.Owner = this;
                win.ShowDialog();
            }
            else m_nDisplayFlag = 0;

            if(m_nDisplayFlag == 1)
            {
                btDisplay.Content = "隐藏数据信息";
                UpdateFrameData();
                UpdateReportData();
                label15.Content = "串口标准协议数据帧";
                mainDataGrid.Visibility = System.Windows.Visibility.Visible;
                DGReport.Visibility = System.Windows.Visibility.Hidden;
                btExport.IsEnabled = true;
            }
            else
            {
                btDisplay.Content = "显示数据信息";
                // Leaving data view empties the displayed collection and disables export.
                m_DisPlayData.Clear();
                label15.Content = "串口标准协议报表";
                DGReport.Visibility = System.Windows.Visibility.Visible;
                mainDataGrid.Visibility = System.Windows.Visibility.Hidden;
                btExport.IsEnabled = false;
            }
        }

        /// <summary>
        /// Report rows map by index onto m_FrameData, so the selected report row becomes the
        /// current frame item. Clearing the main grid's selection and m_nCurDisplay leaves the
        /// report as the only selection source.
        /// </summary>
        private void DGReport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {   if(DGReport.SelectedIndex < 0 ) return;
            mainDataGrid.SelectedIndex = -1;
            m_nCurDisplay = -1;
            m_nCurReport = DGReport.SelectedIndex;
            m_nCurItem = m_nCurReport;
            SetReportCurItem();
            FrameDataItem CurItem = m_FrameData[m_nCurItem];
            SetFrameDataPara(CurItem);
        }
    }
}
