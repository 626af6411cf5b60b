/*
 * Runs a window that shows three read-only grids: rows for remote modules, rows for the main
 * module's PLC address blocks, and the report list held on EBoxMainWindow. The constructor binds
 * the grids and calls UpdateReport. UpdateReport rebuilds the master rows, calls
 * EBoxMainWindow.UpdateReportType, then rebuilds the remote rows, and every dialog opened here
 * calls it again once it closes. Navigation handlers set the shared InfoFlag.m_nCloseFlag before
 * passing this window to an EBoxMainWindow method, and Window_Closing consumes that flag to tell
 * such a close from one the user starts. The remaining classes are property bags with no logic.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using EBOX;


namespace EBOX
{
    /// <summary>
    /// Property bag with no behaviour; ReportWindow itself never creates or reads one.
    /// </summary>
    public class LocatDisplayAllItem
    {
		public int Number { get; set; }
		public int nLength { get; set; }
		public int nSelectFlag { get; set; }
		public String sStatus { get; set; }
		public String sSource { get; set; }
		public String sSourceOff { get; set; }
		public String sDesType{ get; set; }
		public String sDesOff { get; set; }
		public String sSourceAdd{ get; set; }
		public String sDesAddr{ get; set; }
        public String sPLCAddr{ get; set; }
        public String sAllPLCAddr { get; set; }
        public String sReport { get; set; }
    }

    /// <summary>
    /// 报文配置
    /// </summary>
    public partial class ReportWindow : Window
    {
        private ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();
        /// <summary>
        /// Backing list for DGModeCfg, cleared and refilled by UpdateRmoteCfg with one row per
        /// remote module.
        /// </summary>
        private ObservableCollection<ModeConfig> m_ModeCfgData = new ObservableCollection<ModeConfig>();
        /// <summary>
        /// Backing list for DGMaster, cleared and refilled by UpdateMasterCfg with exactly seven
        /// rows.
        /// </summary>
        private ObservableCollection<ModeConfig> m_MasterCfgData = new ObservableCollection<ModeConfig>();
        private ReprotConfig m_nCurReport = new ReprotConfig();
        private RmoteItem m_nCurRmote = new RmoteItem();
        private LocalConfigItem m_nCurConfig = new LocalConfigItem();

        /// <summary>
        /// Display-text tables indexed from zero and filled in the constructor; each array length
        /// must cover the highest index assigned there, or the constructor throws
        /// IndexOutOfRangeException.
        /// </summary>
        String[] sCOMProtocol = new String[6];
        String[] sTCPProtocol = new String[3];
        String[] m_sStatus = new String[2];
        String[] m_sDataType = new String[3];

        public ReportWindow()
        {
            this.sCOMProtocol[0] = "三菱计算机";
            this.sCOMProtocol[1] = "三菱计算机链接";
            this.sCOMProtocol[2] = "西门子PPI";
            this.sCOMProtocol[3] = "西门子MPI";
            this.sCOMProtocol[4] = "MODBUS RTU";
            this.sCOMProtocol[5] = "自由通讯";

            this.sTCPProtocol[0] = "MODBUS TCP";
            this.sTCPProtocol[1] = "欧姆龙 FINS";
            this.sTCPProtocol[2] = "自由通讯";

            this.m_sStatus[0] = "读";
            this.m_sStatus[1] = "写";

            this.m_sDataType[0] = "DI";
            this.m_sDataType[1] = "AI";
            this.m_sDataType[2] = "32AI";

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;   //窗体居中
            InitializeComponent();
            // Both UpdateFreeData calls run before any grid is bound or filled, so UpdateReport at
            // the end sees shared data after these calls.
            EBoxMainWindow.UpdateFreeData(2);
            EBoxMainWindow.UpdateFreeData(4);
            DGModeCfg.ItemsSource = m_ModeCfgData;
            // Unlike the other two grids, DGReport is bound straight to the shared
            // EBoxMainWindow.m_ReportCfgData, not to a list this window owns.
            DGReport.ItemsSource = EBoxMainWindow.m_ReportCfgData;
            DGMaster.ItemsSource = m_MasterCfgData;
            // All three grids reject user edits, added rows and sorting, so rows change only
            // through the rebuild methods and keep their nNumber order.
            DGModeCfg.CanUserAddRows = false;
            DGModeCfg.CanUserSortColumns = false;
            DGModeCfg.IsReadOnly = true;
            DGReport.CanUserAddRows = false;
            DGReport.CanUserSortColumns = false;
            DGReport.IsReadOnly = true;
            DGMaster.CanUserAddRows = false;
            DGMaster.CanUserSortColumns = false;
            DGMaster.IsReadOnly = true;
            // Filling runs after binding, so the grids show the first rows without rebinding.
            UpdateReport();
        }

        /// <summary>
        /// Overrides the CenterScreen placement set in the constructor: the window is moved to the
        /// top-left corner and sized to the primary screen, 30 units shorter than its full height.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = 0;
            Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight - 30;
            
        }

        /// <summary>
        /// Called from the constructor and after each dialog closes; it refreshes the master rows,
        /// then report types, then remote rows.
        /// </summary>
        public void UpdateReport()
		{
            UpdateMasterCfg();
            EBoxMainWindow.UpdateReportType();
            UpdateRmoteCfg();
			return;
        }

        /// <summary>
        /// Rebuilds one row per entry of EBoxMainWindow.m_RmoteData, numbered from 1. nType picks
        /// which count is shown; any other nType leaves sDataType null and nDataNum 0, but the row
        /// is still added, so the row count always equals m_RmoteData.Count. Example: a second
        /// entry with nType 2 and nAINum 8 gives nNumber 2, "AI", 8.
        /// </summary>
        public void UpdateRmoteCfg()
        {
            m_ModeCfgData.Clear();
            for (int i = 0; i < EBoxMainWindow.m_RmoteData.Count; i++)
            {
                RmoteItem item = EBoxMainWindow.m_RmoteData[i];
                ModeConfig newModeCfg = new ModeConfig();
                newModeCfg.nNumber = i + 1;
                newModeCfg.sModeName = "其他模块"+(i+1).ToString();
                switch (item.nType)
                {
                    case 1:
                        newModeCfg.sDataType = "DI";
                        newModeCfg.nDataNum = item.nDINum;
                        break;
                    case 2:
                        newModeCfg.sDataType = "AI";
                        newModeCfg.nDataNum = item.nAINum;
                        break;
                    case 3:
                        newModeCfg.sDataType = "AI32";
                        newModeCfg.nDataNum = item.nAI32Num;
                        break;
                }
                m_ModeCfgData.Add(newModeCfg);
            }
        }
        
        /// <summary>
        /// Builds seven fixed rows (DI, AI, 32AI, DO, AO, MDO, MAO) and lays their PLC address
        /// blocks one after another from base 47200. Each block's position depends on every earlier
        /// non-empty row, so reordering the cases moves all later addresses. A row with count zero
        /// shows "无" and does not advance the offset.
        /// </summary>
        public void UpdateMasterCfg()
        {
            // nPLCStart is the running offset added to 47200; nByteLen and nRedundancy are
            // recomputed per row and reset nowhere else.
            int nPLCStart = 0;
            int nByteLen = 0;
            int nRedundancy = 0;
            m_MasterCfgData.Clear();
            for (int i = 0; i < 7; i++)
            {
                ModeConfig newModeCfg = new ModeConfig();
                newModeCfg.nNumber = i + 1;
                // Starts every row's detail text as an empty string, so the loops below can append
                // with +=.
                newModeCfg.sAllPLCAddr = "";
                switch (newModeCfg.nNumber)
                {
                    case 1:
                        newModeCfg.sDataType = "DI";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nDINum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                            newModeCfg.sAllPLCAddr = null;
                        }
                        else
                        {
                            // The count is rounded up to multiples of 16: 20 DI give (20+15)/16 =
                            // 2. The shown range skips those 2 addresses, then spans 2 more. From
                            // offset 0 that is 47202-47203, and nPLCStart becomes 4.
                            nByteLen = (newModeCfg.nDataNum + 0xF) / 0x10;
                            nRedundancy = nByteLen;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart + nByteLen).ToString() + "-" + (47200 + nPLCStart + nByteLen + nRedundancy - 1).ToString();
                            newModeCfg.sAllPLCAddr = "<主模块DI1-DI" + newModeCfg.nDataNum.ToString() + " | " + (47200 + nPLCStart + nByteLen).ToString() + ">";
                            nPLCStart += (nByteLen + nRedundancy);
                        }
                        break;
                    case 2:
                        newModeCfg.sDataType = "AI";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nAINum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                        }
                        else
                        {
                            nByteLen = (newModeCfg.nDataNum + 0xF) / 0x10;
                            // AI takes one address per channel after a ceil(n/16) gap. Continuing
                            // the example, 3 AI at offset 4 give gap 1 and range 47205-47207, and
                            // nPLCStart becomes 8.
                            nRedundancy = newModeCfg.nDataNum;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart + nByteLen).ToString() + "-" + (47200 + nPLCStart + nByteLen + nRedundancy - 1).ToString();
							// Appends one "<主模块AIj | address>" entry per channel, walking the same
							// addresses as the range above.
							for(int j=0; j<nRedundancy; j++)
							{
								newModeCfg.sAllPLCAddr += "<主模块AI" + (j + 1).ToString() + " | " + (47200 + nPLCStart + nByteLen + j).ToString() + ">   ";
							}
                            nPLCStart += (nByteLen + nRedundancy);
                        }
                        break;
                    case 3:
                        newModeCfg.sDataType = "32AI";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nAI32Num;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                            // A zero 32AI count sets the detail to null. A non-zero count builds
                            // no per-channel text, so the detail stays the empty string from
                            // above.
                            newModeCfg.sAllPLCAddr = null;
                        }
                        else
                        {
                            nByteLen = (newModeCfg.nDataNum + 0xF) / 0x10;
                            // Two addresses per channel: 4 channels give a gap of 1 and a span of
                            // 8, so nPLCStart grows by 9.
                            nRedundancy = newModeCfg.nDataNum * 2;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart + nByteLen).ToString() + "-" + (47200 + nPLCStart + nByteLen + nRedundancy - 1).ToString();
                            nPLCStart += (nByteLen + nRedundancy);
                        }
                        break;
                    case 4:
                        newModeCfg.sDataType = "DO";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nDONum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                        }
                        else
                        {
                            nByteLen = (newModeCfg.nDataNum + 0xF) / 0x10;
                            // DO uses the same layout as DI: a ceil(n/16) gap followed by an
                            // equal-sized span.
                            nRedundancy = ((newModeCfg.nDataNum + 0xF) / 0x10);
                            newModeCfg.sPLCAddr = (47200 + nPLCStart + nByteLen).ToString() + "-" + (47200 + nPLCStart + nByteLen + nRedundancy - 1).ToString();
                            newModeCfg.sAllPLCAddr = "<主模块DO1-DO" + newModeCfg.nDataNum.ToString() + " | " + (47200 + nPLCStart + nByteLen).ToString() + ">";
                            nPLCStart += (nByteLen + nRedundancy);
                        }
                        break;
                    case 5:
                        newModeCfg.sDataType = "AO";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nAONum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                        }
                        else
                        {
                            nByteLen = (newModeCfg.nDataNum + 0xF) / 0x10;
                            // AO uses the same layout as AI: a ceil(n/16) gap, then one address
                            // per channel.
                            nRedundancy = newModeCfg.nDataNum;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart + nByteLen).ToString() + "-" + (47200 + nPLCStart + nByteLen + nRedundancy - 1).ToString();
							for(int j=0; j<nRedundancy; j++)
							{
								newModeCfg.sAllPLCAddr += "<主模块AO" + (j + 1).ToString() + " | " + (47200 + nPLCStart + nByteLen + j).ToString() + ">   ";
							}
                            nPLCStart += (nByteLen + nRedundancy);
                        }
                        break;
                    case 6:
                        newModeCfg.sDataType = "MDO";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nMDONum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                        }
                        else
                        {
                            // MDO has no gap: its ceil(n/16) addresses start right at the current
                            // offset. Labels run in full groups of 16, so 20 points give
                            // "MDO1-MDO16" and "MDO17-MDO32" on two consecutive addresses.
                            nRedundancy = (newModeCfg.nDataNum + 0xF) / 0x10;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart).ToString() + "-" + (47200 + nPLCStart + nRedundancy - 1).ToString();
							for(int j=0; j<nRedundancy; j++)
							{
								newModeCfg.sAllPLCAddr += "<主模块MDO" + (j * 0x10 + 1).ToString() + "-MDO" + ((j + 1) * 0x10).ToString() + " | " + (47200 + nPLCStart + j).ToString() + ">   ";
							}
                            nPLCStart += nRedundancy;
                        }
                        break;
                    case 7:
                        newModeCfg.sDataType = "MAO";
                        newModeCfg.nDataNum = EBoxMainWindow.m_AllCfgItem.nMAONum;
                        if (newModeCfg.nDataNum == 0)
                        {
                            newModeCfg.sPLCAddr = "无";
                        }
                        else
                        {
                            // MAO takes one address per point with no gap. After every fifth entry
                            // the detail text gets a newline, so it wraps in rows of five.
                            nRedundancy = newModeCfg.nDataNum;
                            newModeCfg.sPLCAddr = (47200 + nPLCStart).ToString() + "-" + (47200 + nPLCStart + nRedundancy - 1).ToString();
							for(int j=0; j<nRedundancy; j++)
							{
								newModeCfg.sAllPLCAddr += "<主模块MAO" + (j + 1).ToString() + " | " + (47200 + nPLCStart + j).ToString() + ">   ";
								if(((j+1)%5) == 0)
								{
									newModeCfg.sAllPLCAddr += "\n";
								}
							}
                            nPLCStart += nRedundancy;
                        }
                        break;
                    default:
                        break;
                }
                // Every row is added, including zero-count rows, so DGMaster always holds seven
                // rows.
                m_MasterCfgData.Add(newModeCfg);
            }
        }

        /// <summary>
        /// The flag is set before control passes to EBoxMainWindow. If that call closes this
        /// window, Window_Closing sees the flag and lets the close through without asking
        /// CloseWindow.
        /// </summary>
        private void btSolidify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            //固化数据
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void btLocat_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            //匹配地址
            EBoxMainWindow.LocatWinShow(this);
        }

        /// <summary>
        /// BeginInvoke queues the dialog to run after this click handler returns. ShowDialog then
        /// blocks until the dialog closes, so UpdateReport runs only afterwards and picks up
        /// whatever shared data the dialog changed.
        /// </summary>
        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                NetSetting NetSettingWindow = new NetSetting();
                NetSettingWindow.Owner = this;
                NetSettingWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                ComSetting ComSettingWindow = new ComSetting();
                ComSettingWindow.Owner = this;
                ComSettingWindow.ShowDialog();                
                this.UpdateReport();
            }));
        }

        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                CreateProject CreateProjectWindow = new CreateProject();
                CreateProjectWindow.Owner = this;
                CreateProjectWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                OpenProject OpenProjectWindow = new OpenProject();
                OpenProjectWindow.Owner = this;
                OpenProjectWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        /// <summary>
        /// Saves without touching the close flag or refreshing the grids.
        /// </summary>
        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            //保存工程
            App.SaveAllFrameData();
        }

        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            //回到主窗口
            EBoxMainWindow.HomeWindow(this);
        }

        /// <summary>
        /// A flag value of 1 marks a close started by a navigation handler. It is reset to 0 so
        /// that the next close, one the user starts, goes through CloseWindow again. Otherwise a
        /// false result from CloseWindow cancels the close and the window stays open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            if (EBoxMainWindow.CloseWindow() == false)
            {
                e.Cancel = true;
            }
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            //保存工程
            App.SaveAllFrameData();
        }

        /// <summary>
        /// Same flow as btOpenWin_Click: a queued modal dialog, then a refresh.
        /// </summary>
        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                OpenProject OpenProjectWindow = new OpenProject();
                OpenProjectWindow.Owner = this;
                OpenProjectWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                CreateProject CreateProjectWindow = new CreateProject();
                CreateProjectWindow.Owner = this;
                CreateProjectWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                ComSetting ComSettingWindow = new ComSetting();
                ComSettingWindow.Owner = this;
                ComSettingWindow.ShowDialog();
                this.UpdateReport();
            }));
        }

        /// <summary>
        /// Each navigation menu item follows the same two steps: set the close flag, then hand this
        /// window to the matching EBoxMainWindow method.
        /// </summary>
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
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                NetSetting NetSettingWindow = new NetSetting();
                NetSettingWindow.Owner = this;
                NetSettingWindow.ShowDialog();
                this.UpdateReport();
            }));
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

        private void menuSoldify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        /// <summary>
        /// Passes this window to ReportWinShow even though it is itself a ReportWindow; the close
        /// flag still protects any close that follows.
        /// </summary>
        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HTTPWinShow(this);
        }
    }

    /// <summary>
    /// nType picks which count UpdateRmoteCfg shows: 1 for nDINum, 2 for nAINum, 3 for nAI32Num.
    /// The other fields are not read by this window.
    /// </summary>
    public class RmoteItem
	{
		public int nType { get; set; }
        public int nStartOff { get; set; }
        public int nDINum { get; set; }
        public int nDONum { get; set; }
        public int nAINum { get; set; }
        public int nAONum { get; set; }
        public int nAI32Num { get; set; }
        public int nControlNum { get; set; }
        public int nControlBitNum { get; set; }
    }

    /// <summary>
    /// Type of m_nCurConfig; its counts are not read by ReportWindow.
    /// </summary>
    public class LocalConfigItem
    {
        public int nDINum { get; set; }
        public int nAINum { get; set; }
        public int nAI32Num { get; set; }
    }

    /// <summary>
    /// Pairs a count with a start value for each of the seven point types listed by
    /// UpdateMasterCfg.
    /// </summary>
    public class AllDataConfigItem
    {
        public int nDINum { get; set; }
        public int nDIStart { get; set; }
        public int nAINum { get; set; }
        public int nAIStart { get; set; }
        public int nAI32Num { get; set; }//DWORD
        public int nAI32Start { get; set; }
        public int nDONum { get; set; }
        public int nDOStart { get; set; }
        public int nAONum { get; set; }
        public int nAOStart { get; set; }
        public int nMDONum { get; set; }
        public int nMDOStart { get; set; }
        public int nMAONum { get; set; }
        public int nMAOStart { get; set; }
    }

    /// <summary>
    /// Row type shared by DGModeCfg and DGMaster. sModeName is set only for remote rows. sPLCAddr
    /// holds "first-last" or "无", and sAllPLCAddr holds the per-point "&lt;label | address&gt;"
    /// text, or an empty string or null.
    /// </summary>
    public class ModeConfig
    {
        public int nNumber { get; set; }
        public String sModeName { get; set; }
        public String sDataType { get; set; }
        public int nDataNum { get; set; }
        public String sPLCAddr { get; set; }
        public String sAllPLCAddr { get; set; }
    }

    /// <summary>
    /// Type of m_nCurReport; reportAddr holds its per-address entries as ReprotAddr items.
    /// </summary>
    public class ReprotConfig
    {
        public int nNumber { get; set; }
        public int nComType { get; set; }
        public int nFrameNum { get; set; }
        public String sComType { get; set; }
        public String sProtocol { get; set; }
        public String sStatus { get; set; }
        public String sSourceAdd { get; set; }
        public String sDesAddr { get; set; }
        public String sPLCAddr { get; set; }
        public String sSourceAddlist { get; set; }
        public String sAllPLCAddr { get; set; }
        public String sReport { get; set; }
        public String sIPAndStation { get; set; }
        public String sRemarks { get; set; }
        public ObservableCollection<ReprotAddr> reportAddr { get; set; }
    }

    /// <summary>
    /// One source, destination and PLC address triple within a ReprotConfig.
    /// </summary>
    public class ReprotAddr
    {
        public String sSourceAdd { get; set; }
        public String sDesAddr { get; set; }
        public String sPLCAddr { get; set; }
    }
}
