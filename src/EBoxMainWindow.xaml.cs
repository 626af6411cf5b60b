/*
 * Runs the main window of the configuration program and holds much of the project state as static
 * members. The constructor fills text tables for protocols, modes, register types and byte orders.
 * It also lays out a default local address map and seeds the MQTT and HTTP settings.
 * InitProjectData and the Init* helpers reset that shared state so a new project starts from the
 * same defaults. Buttons and menu items open settings windows through Dispatcher.BeginInvoke: some
 * as dialogs owned by this window, others after hiding it. The static HomeWindow and *WinShow
 * helpers let those windows return to mainWin or hand over to each other. GetAttrData and
 * DelAttrDataCfg find and remove attribute entries in a frame's send or ack list.
 */
using Microsoft.VisualBasic.Logging;
using System;
using System.Collections.ObjectModel;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EBOX
{
	/// <summary>
	/// EBoxMainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class EBoxMainWindow : Window
	{
		/// <summary>
		/// socket通讯
		/// </summary>
		public static Socket m_ClientSocket;
		/// <summary>
		/// 新开线程接收服务端数据
		/// </summary>
		public static Thread m_threadTCPRev;

		/// <summary>
		/// 主窗口
		/// </summary>
		public static Window mainWin;
		/// <summary>
		/// Fills the static lookup tables, resets the form flags, lays out the default local
		/// address map and sets MQTT and HTTP up as a new project does. The tables are written by
		/// index, so each array initializer must keep at least as many slots as are assigned here.
		/// Both protocol tables have 21 slots, indices 0 to 20, and slots never assigned stay null.
		/// </summary>
		public EBoxMainWindow()
		{
			//--------------------COM-----------------------
			m_sProtocol[0] = "三菱编程口协议";
			// Each protocol is identified by its array index, not by its place in this listing:
			// the serial table fills 0 to 12 and 20, so 13 to 19 stay null. Any stored protocol
			// number depends on these index and text pairs staying fixed.
			m_sProtocol[1] = "三菱计算机链接协议";

			m_sProtocol[2] = "西门子PPI协议(smart)";
			m_sProtocol[10] = "西门子PPI协议(S200)";
			m_sProtocol[11] = "西门子MPI协议";

			m_sProtocol[3] = "MODBUS RTU协议";

			m_sProtocol[4] = "欧姆龙 Hostlink协议";

			m_sProtocol[5] = "松下 Mewtocol协议";

			m_sProtocol[6] = "三菱MC协议ASCII";

			m_sProtocol[12] = "ES660协议";

			m_sProtocol[7] = "永宏Fatek协议";

			m_sProtocol[8] = "MEMODBUS协议";

			m_sProtocol[9] = "欧姆龙CompowayF协议";

			m_sProtocol[20] = "自由通讯协议";
			//-------------------网口-----------------------
			m_sNetProtocol[0] = "MODBUS TCP协议";
			// The network table fills 0 to 16 and 20, leaving 17 to 19 null, and related protocols
			// sit at scattered indices, such as the two Fins entries at 1 and 13.
			m_sNetProtocol[1] = "欧姆龙 Fins协议";
			m_sNetProtocol[13] = "欧姆龙 FinsUDP协议";

			m_sNetProtocol[2] = "西门子S7-200协议";
			m_sNetProtocol[3] = "西门子S7-300协议";
			m_sNetProtocol[4] = "西门子S7-400协议";
			m_sNetProtocol[5] = "西门子S7-1200协议";
			m_sNetProtocol[6] = "西门子S7-1500协议";
			m_sNetProtocol[15] = "西门子数控协议";

			m_sNetProtocol[14] = "FANUC协议";

			m_sNetProtocol[7] = "Q系列三菱MC协议ASCII";
			m_sNetProtocol[10] = "Q系列三菱MC协议Binary";
			m_sNetProtocol[8] = "FX3U三菱MC协议ASCII";
			m_sNetProtocol[12] = "FX3U三菱MC协议Binary";

			m_sNetProtocol[9] = "松下 Mewtocol协议";

			m_sNetProtocol[11] = "永宏Fatek协议";

			m_sNetProtocol[16] = "OPCUA协议";

			m_sNetProtocol[20] = "自由通讯协议";
			//----------------------------------------------------

			//串口工作模式
			sComMode[0] = "主模式";
			// sComMode and m_sMode list the same three modes in the same index order, one in long
			// form and one in short form.
			sComMode[1] = "从模式";
			sComMode[2] = "监听模式";

			//测点工作模式
			m_sStatus[0] = "读";
			m_sStatus[1] = "写";
			//数据单元工作模式
			m_sMode[0] = "主";
			m_sMode[1] = "从";
			m_sMode[2] = "监听";
			//网口数据单元的TCP,UDP模式
			m_sTCPType[0] = "TCP";
			m_sTCPType[1] = "UDP";
			//客户端数据类型
			m_sSourceType[0] = "DI";
			m_sSourceType[1] = "DO";
			m_sSourceType[2] = "AI";
			m_sSourceType[3] = "AO";
			m_sSourceType[4] = "32AI";
			m_sSourceType[5] = "4XXXX";
			m_sSourceType[6] = "MDO";
			m_sSourceType[7] = "MAO";
			//客户端S数据类型
			//三菱S
			m_s30SType[0]	= "X";
			m_s30SType[1]	= "Y";
			m_s30SType[2]	= "M";
			m_s30SType[3]	= "D";
			m_s30SType[4]	= "T";
			m_s30SType[5]	= "C";
			m_s30SType[6]	= "C";
            m_s30SType[7] = "R";
            m_s30SType[8] = "";
            m_s30SType[9] = "";

			//三菱MC协议S
			m_sMCSType[0] = "X";
			m_sMCSType[1] = "Y";
			m_sMCSType[2] = "S";
			m_sMCSType[3] = "L";
			m_sMCSType[4] = "M";
			m_sMCSType[5] = "R";
			m_sMCSType[6] = "D";
			m_sMCSType[7] = "T";
			m_sMCSType[8] = "C";
			m_sMCSType[9] = "C";
			m_sMCSType[10] = "W";

			//PPI协议S
			m_sPPISType[0] = "I";
			m_sPPISType[1] = "Q";
			m_sPPISType[2] = "M";
			m_sPPISType[3] = "V";
			m_sPPISType[4] = "DB";
			m_sPPISType[5] = "4XXXX";
			m_sPPISType[6] = "MDO";
			m_sPPISType[7] = "MAO";

			//OMRON FINSS类型
			m_sFinsSType[0] = "CIO";
			m_sFinsSType[1] = "H";
			m_sFinsSType[2] = "W";
			m_sFinsSType[3] = "D";
			m_sFinsSType[4] = "EDS0_";
			m_sFinsSType[5] = "EDS1_";
			m_sFinsSType[6] = "EDS2_";
			m_sFinsSType[7] = "EDS3_";
			m_sFinsSType[8] = "EDS4_";
			m_sFinsSType[9] = "EDS5_";
			m_sFinsSType[10] = "EDS6_";
			m_sFinsSType[11] = "EDS7_";
			m_sFinsSType[12] = "EDC";
			m_sFinsSType[13] = "4XXXX";
			m_sFinsSType[14] = "MDO";
			m_sFinsSType[15] = "MAO";

			//倍福LSource类型
			m_sLSourceType[0] = "DO";
			m_sLSourceType[1] = "AO";
			m_sLSourceType[2] = "MDO";
			m_sLSourceType[3] = "MAO";

			//客户端D数据类型
			//三菱计算机链接协议
			m_s30DType[0] = "Y";
			m_s30DType[1] = "M";
			m_s30DType[2] = "D";
            //PPI协议D类型
            m_sPPIDType[0] = "Q";
            m_sPPIDType[1] = "M";
            m_sPPIDType[2] = "V";
            m_sPPIDType[3] = "DB";
            //客户端数据类型
			sDataType[0] = "DI";
			sDataType[1] = "AI";
			sDataType[2] = "AI32";
			sDataType[3] = "4XXXX";
			sDataType[4] = "MDO";
			sDataType[5] = "MAO";
			//松下S类型
			m_sMewtocolType[0] = "X";
			m_sMewtocolType[1] = "Y";
			m_sMewtocolType[2] = "R";
			m_sMewtocolType[3] = "L";
			m_sMewtocolType[4] = "D";
			m_sMewtocolType[5] = "LD";
			//松下D类型
			m_sMewtocolDType[0] = "Y";
			m_sMewtocolDType[1] = "R";
			m_sMewtocolDType[2] = "L";
			m_sMewtocolDType[3] = "D";
			m_sMewtocolDType[4] = "LD";
			//CompoWay/F类型
			m_sCWFSType[0] = "C0_"; m_sCWFSType[1] = "C1_"; m_sCWFSType[2] = "C3_";//索引寄存器,S
            m_sCWFDType[0] = "C1_"; m_sCWFDType[1] = "C3_";                        //索引寄存器,D
            //ES660
            m_sES660Type[0] = "_s_exttim"; 
            m_sES660Type[1] = "_s_extcnt";
            m_sES660Type[2] = "_s_pos"; 
            m_sES660Type[3] = "_s_alog";
            m_sES660Type[4] = "_s_dac"; 
            m_sES660Type[5] = "_s_tmp";
            m_sES660Type[6] = "_umo_timerS";
            m_sES660Type[7] = "_umo_cnterS";
            m_sES660Type[8] = "_umo_tempS";
            //永宏S
            m_sFatekType[0] = "X";
			m_sFatekType[1] = "Y";
			m_sFatekType[2] = "M";
			m_sFatekType[3] = "R";
			m_sFatekType[4] = "D";
			m_sFatekType[5] = "T";
			m_sFatekType[6] = "C";
			//永宏D
			m_sFatekDType[0] = "Y";
			m_sFatekDType[1] = "M";
			m_sFatekDType[2] = "R";
			m_sFatekDType[3] = "D";
			//字节排列方式
			sDataMode[0] = "ABCD";
			sDataMode[1] = "CDAB";
			sDataMode[2] = "DCBA";
			sDataMode[3] = "BADC";
            sDataMode[4] = "AB";
            sDataMode[5] = "BA";
            sDataMode[6] = "A";
			//关闭具体内容界面（设置界面）保护变量置0
			InfoFlag.m_nCloseFlag = 0;
			InfoFlag.m_nDataInfoFlag = 0;
			InfoFlag.m_nmqttDetailFlag = 0;
            //默认数据开放
            m_AllCfgItem.nDINum = 8;
            m_AllCfgItem.nAINum = 3;
            m_AllCfgItem.nAI32Num = 0;
            m_AllCfgItem.nDONum = 8;
            m_AllCfgItem.nAONum = 2;
            m_AllCfgItem.nMDONum = 64;
            m_AllCfgItem.nMAONum = 96;
            //更新起始地址
            int nID = 0;
			int nOff = 0;
			int nSize = 0;
			// Blocks are laid out in the order DI, AI, AI32, DO, AO, MDO, MAO. Each block gets
			// (count+15)/16 leading slots, then its data slots, and its start is its first data
			// slot. Data slots are one per AI, AO or MAO, two per AI32, and one per 16 DI, DO or
			// MDO. nID is the running position relative to 47200, and m_AddrStartOff ends just
			// past the last slot.
			m_AddrStartOff = 47200;
			nOff = (m_AllCfgItem.nDINum + 15) / 16;
			nSize = nOff;
			// Traced with the defaults: DI 8 takes 1+1 slots, start 47201; AI 3 takes 1+3, start
			// 47203; AI32 0 takes none, start 47206; DO 8 takes 1+1, start 47207; AO 2 takes 1+2,
			// start 47209; MDO 64 takes 4, start 47211; MAO 96 takes 96, start 47215. This leaves
			// m_AddrStartOff at 47311.
			m_AllCfgItem.nDIStart = 47200 + nID + nOff;
			nID = nID + nOff + nSize;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			nOff = (m_AllCfgItem.nAINum + 15) / 16;
			nSize = m_AllCfgItem.nAINum;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			m_AllCfgItem.nAIStart = 47200 + nID + nOff;
			nID = nID + nOff + nSize;
			// A count of 0 gives (0+15)/16 = 0 leading slots and 0 data slots, so that block's
			// start is just the current position.
			nOff = (m_AllCfgItem.nAI32Num + 15) / 16;
			nSize = m_AllCfgItem.nAI32Num * 2;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			m_AllCfgItem.nAI32Start = 47200 + nID + nOff;
			nID = nID + nOff + nSize;
			nOff = (m_AllCfgItem.nDONum + 15) / 16;
			nSize = (m_AllCfgItem.nDONum + 15) / 16;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			m_AllCfgItem.nDOStart = 47200 + nID + nOff;
			nID = nID + nOff + nSize;
			nOff = (m_AllCfgItem.nAONum + 15) / 16;
			nSize = m_AllCfgItem.nAONum;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			m_AllCfgItem.nAOStart = 47200 + nID + nOff;
			nID = nID + nOff + nSize;
			nOff = 0;
			nSize = (m_AllCfgItem.nMDONum + 15) / 16;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			// MDO and MAO get no leading slot, so their starts are the running position itself.
			// After MAO only m_AddrStartOff is advanced, since no later block reads nID.
			m_AllCfgItem.nMDOStart = 47200 + nID;
			nID = nID + nSize;
			nOff = 0;
			nSize = m_AllCfgItem.nMAONum;
			m_AddrStartOff = m_AddrStartOff + nOff + nSize;
			m_AllCfgItem.nMAOStart = 47200 + nID;
			//------------------MQTT-----------------------
			// m_JsonSubCfg and m_JsonCfgData are the same objects as m_mqttNet.subCfg and pubCfg,
			// so edits through either name are shared.
			InitMQTTData();
			//------------------HTTP-----------------------
			InitHTTPData();

            // Window_Loaded later sets Left and Top to 0 and sizes the window to the screen, so
            // this centering only holds until the window has loaded.
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
			InitializeComponent();
			// The static HomeWindow shows whatever window is stored here, so it must be set before
			// any child window tries to return.
			mainWin = this;
		}

		/// <summary>
		/// 初始化各数据列表
		/// </summary>
		public static void InitProjectData()
		{
			// Resets the current network item and empties every frame, remote and report list
			// before rebuilding COM, MQTT and HTTP defaults. The Init* helpers allocate new
			// collections, so any reference kept to the old ones no longer reaches project state.
			m_CurNetItem.nMode = 0;
            // The host part here ends in 199, while UpdateMainGUI writes 111 when no project is
            // open.
            m_CurNetItem.nIPAddr = ((((192u * 256 + 168) * 256 + 1) * 256 + 199));
            // Each address packs four octets with the first in the high byte. For the mask,
            // ((255*256+255)*256+255)*256+0 = 4294967040, or 0xFFFFFF00. The u suffix keeps the
            // arithmetic in uint, because the result exceeds int.MaxValue.
            m_CurNetItem.nMask = ((((255u * 256 + 255) * 256 + 255) * 256 + 0));
            m_CurNetItem.nGateway = ((((192u * 256 + 168) * 256 + 1) * 256 + 1));
			m_ComFrameData.Clear();
			m_FreeComFrameData.Clear();
			m_NetFrameData.Clear();
			m_FreeNetFrameData.Clear();
			m_LocatFrameData.Clear();
			m_RmoteData.Clear();
			m_ReportCfgData.Clear();
			//通讯数据单元
			InitComData();
			//------------------------ClientMqtt数据--------------------------
			InitMQTTData();
			InitHTTPData();
		}
		/// <summary>
		/// 初始化com口设置
		/// </summary>
		public static void InitComData()
		{
			m_AllCOMItem.Clear();
			// The list is cleared and refilled with exactly two ports sharing the same defaults.
			// m_CurCOMItem is taken from index 0 only after the adds, when that index exists.
			for (int i = 0; i < 2; i++)
			{
				COMItem comItem = new COMItem();
				comItem.nMode = 0;
				// UpdateMainGUI writes nBps = 4 into m_CurCOMItem when no project is open, while a
				// reset here starts each port at 3.
				comItem.nBps = 3;
				comItem.nStop = 1;
				comItem.nByteTimeout = 20;
				comItem.nData = 0;
				comItem.nParity = 0;
				m_AllCOMItem.Add(comItem);
			}
			m_CurCOMItem = m_AllCOMItem[0];
		}

		/// <summary>
		///初始化数据服务器 
		/// </summary>
		public static void InitMQTTData()
		{
			int nSeek = 0;
			// Both subject arrays are rebuilt with five slots, and the loop below sets each slot
			// to an empty string so no element is null.
			m_mqttNet.subject = new string[5];
			m_mqttNet.subject2 = new string[5];
			m_mqttNet.heartbeat = 60;
			m_mqttNet.realmname = "localhost";
			m_mqttNet.identity = "";
			m_mqttNet.password = "";
			// clientID is reset to empty before the loop appends to it, so repeated calls build a
			// new ID instead of growing the old one.
			m_mqttNet.clientID = "";
			m_mqttNet.sSubjects = "";
			m_mqttNet.sMessages = "";
			// 端口固定
			m_mqttNet.hostport = 1883;
			for (int i = 0; i < 5; i++)
			{
				m_mqttNet.subject[i] = "";
				m_mqttNet.subject2[i] = "";
			}
			// Builds an 18-character ID from a Random seeded with the current millisecond. Next(0,
			// 61) returns 0 to 60: values 0 to 9 become one digit through ToString("X1"), 10 to 35
			// become 'A' to 'Z', and 36 to 60 become 'a' to 'y'. For example, 12 gives 'C' and 40
			// gives 'e'.
			Random rd = new Random(DateTime.Now.Millisecond);
			for (int i = 0; i < 18; i++)
			{
				nSeek = rd.Next(0, 61);
				if (nSeek < 10)
				{
					m_mqttNet.clientID += nSeek.ToString("X1");
				}
				else if (nSeek < 36)
				{
					m_mqttNet.clientID +=  (char)('A' + nSeek - 10);
				}
				else
				{
					m_mqttNet.clientID +=  (char)('a' + nSeek - 36);
				}
			}
			// Each call replaces subCfg, pubCfg and sub_var with new empty objects, discarding any
			// loaded subscription or publish setup.
			m_mqttNet.subCfg = new MQTT_SUBCONFIG();
			m_mqttNet.pubCfg = new ObservableCollection<JSON_COMFIG>();
			m_mqttNet.subCfg.sub_var = new ObservableCollection<JsonDataItem>();
            m_mqttNet.subCfg.u16_RegBaseAddr = 40100;
            m_JsonSubCfg = m_mqttNet.subCfg;
			m_JsonCfgData = m_mqttNet.pubCfg;
		}
        ///初始化http数据
        public static void InitHTTPData()
        {
            int nSeek = 0;
            m_httpNet.heartbeat = 60;
            m_httpNet.realmname = "localhost";
            m_httpNet.sm2key = "";
            m_httpNet.clientID = "";
            // 端口固定
            m_httpNet.hostport = 1883;
            // The HTTP ID uses the same 18-character scheme with its own Random, after clientID is
            // reset to empty above.
            Random rd = new Random(DateTime.Now.Millisecond);
            for (int i = 0; i < 18; i++)
            {
                nSeek = rd.Next(0, 61);
                if (nSeek < 10)
                {
                    m_httpNet.clientID += nSeek.ToString("X1");
                }
                else if (nSeek < 36)
                {
                    m_httpNet.clientID += (char)('A' + nSeek - 10);
                }
                else
                {
                    m_httpNet.clientID += (char)('a' + nSeek - 36);
                }
            }
            // pubCfg and puburl are replaced with empty collections on every call.
            m_httpNet.pubCfg = new ObservableCollection<JSON_COMFIG>();
            m_httpNet.puburl = new ObservableCollection<TopicItem>();
        }




		/// <summary>
		/// 主窗口点击通讯设置按钮
		/// </summary>
		private void btCom_Click(object sender, RoutedEventArgs e)
		{
			// BeginInvoke queues the work on the UI dispatcher, so the click handler returns
			// before the dialog appears. ShowDialog then blocks inside the queued action until the
			// dialog closes, and Owner keeps the dialog tied to this window.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComSetting cfgWin = new ComSetting();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
			}));
		}
		/// <summary>
		/// 请求固化到flash
		/// </summary>
		private void btSolidify_Click(object sender, RoutedEventArgs e)
		{
			// This window is hidden, not closed. The child window brings it back through
			// HomeWindow, which shows mainWin and closes the child.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				SolidifyWin cfgWin = new SolidifyWin();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 主窗口点击以太网设置按钮
		/// </summary>
		private void btNet_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				NetSetting cfgWin = new NetSetting();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
			}));
		}
		/// <summary>
		/// 主窗口点击本地数据设定按钮
		/// </summary>
		private void btLocat_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				LocatWin cfgWin = new LocatWin();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 主窗口点击新建按钮
		/// </summary>
		private void btCreateWin_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				CreateProject cfgWin = new CreateProject();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
				// UpdateMainGUI runs only after the dialog closes, so the enabled state of buttons
				// and menus follows whether m_sFileName is now set.
				UpdateMainGUI();
			}));
		}
		/// <summary>
		/// 主窗口点击打开按钮
		/// </summary>
		private void btOpenWin_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				OpenProject cfgWin = new OpenProject();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
				UpdateMainGUI();
			}));
		}
		/// <summary>
		/// 主窗口点击报表设置按钮
		/// </summary>
		private void btReport_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ReportWindow cfgWin = new ReportWindow();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 返回主窗口
		/// </summary>
		public static void HomeWindow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// mainWin is shown before thisWin is closed, so the main window is visible again
				// before the caller disappears.
				mainWin.Show();
				thisWin.Close();
			}));
		}

		/// <summary>
		/// 新建工程窗口
		/// </summary>
		public static void CreateWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				CreateProject cfgWin = new CreateProject();
				cfgWin.Owner = thisWin;
				cfgWin.ShowDialog();
				// After the dialog closes, the close-guard flag is cleared, but unlike the main
				// window's own handler this path does not call UpdateMainGUI.
				InfoFlag.m_nCloseFlag = 0;
			}));
		}
		/// <summary>
		/// 打开工程窗口
		/// </summary>
		public static void OpenWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				OpenProject cfgWin = new OpenProject();
				cfgWin.Owner = thisWin;
				cfgWin.ShowDialog();
				InfoFlag.m_nCloseFlag = 0;
			}));
		}

		/// <summary>
		/// COM口窗口
		/// </summary>
		public static void ComWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComSetting cfgWin = new ComSetting();
				cfgWin.Owner = thisWin;
				cfgWin.ShowDialog();
				InfoFlag.m_nCloseFlag = 0;
			}));
		}
		/// <summary>
		/// com口自由协议界面
		/// </summary>
		public static void ComFreeWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Navigation between modeless windows replaces the caller: the new window opens
				// and thisWin closes, while mainWin stays hidden until HomeWindow runs.
				ComFreePro cfgWin = new ComFreePro();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		//com标准协议大类窗口
		public static void ComStandardProWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComStandardPro cfgWin = new ComStandardPro();
				cfgWin.Show();
				thisWin.Close();
			}));
		}


		/// <summary>
		/// 以太网窗口
		/// </summary>
		public static void NetWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Unlike the modeless helpers, this one keeps thisWin open and makes it the
				// dialog's owner.
				NetSetting cfgWin = new NetSetting();
				cfgWin.Owner = thisWin;
				cfgWin.ShowDialog();
				InfoFlag.m_nCloseFlag = 0;
			}));
		}
		/// <summary>
		/// 网口自由协议
		/// </summary>
		public static void NetFreeWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Like the other modeless helpers, the network free-protocol window takes the
				// place of the caller.
				NetFreePro cfgWin = new NetFreePro();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		//网口标准协议大类窗口
		public static void NetStandardProWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				NetStandardPro cfgWin = new NetStandardPro();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// 本地数据字典
		/// </summary>
		public static void LocatWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				LocatWin cfgWin = new LocatWin();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// 报表设置，加载界面
		/// </summary>
		public static void ReportWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ReportWindow cfgWin = new ReportWindow();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// 固化flash窗口
		/// </summary>
		public static void SolidifyWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				SolidifyWin cfgWin = new SolidifyWin();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// 数据服务器设置，加载界面
		/// </summary>
		public static void MQTTWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// MQTTNet and HTTPNet are opened the same way as the other modeless settings
				// windows, replacing the calling window.
				MQTTNet cfgWin = new MQTTNet();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// HTTP数据转发设置
		/// </summary>
		public static void HTTPWinShow(Window thisWin)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				HTTPNet cfgWin = new HTTPNet();
				cfgWin.Show();
				thisWin.Close();
			}));
		}
		/// <summary>
		/// 关闭主窗口
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//如果还没有打开工程,退出
			if ((Convert.ToString(m_sFileName)) == "")
			{
				// With no project open, the window closes without asking CloseWindow.
				return;
			}
			// CloseWindow decides the outcome: true lets the close proceed, and false sets
			// e.Cancel so the window stays open.
			if (CloseWindow() == true)
			{
				
			}
			else
			{
				e.Cancel = true;
			}
		}
		/// <summary>
		/// 保存工程
		/// </summary>
		private void btSaveWin_Click(object sender, RoutedEventArgs e)
		{
			// The toolbar button and the Save menu item both call the same save routine.
			App.SaveAllFrameData();
		}
		/// <summary>
		/// 菜单项：保存工程
		/// </summary>
		private void menuSave_Click(object sender, RoutedEventArgs e)
		{
			App.SaveAllFrameData();
		}
		/// <summary>
		/// 菜单项：打开工程
		/// </summary>
		private void menuOpen_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				OpenProject cfgWin = new OpenProject();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
				UpdateMainGUI();
			}));
		}
		/// <summary>
		/// 菜单项：新建工程
		/// </summary>
		private void menuCreate_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				CreateProject cfgWin = new CreateProject();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
				UpdateMainGUI();
			}));
		}
		/// <summary>
		/// 菜单项：Com口参数设置
		/// </summary>
		private void menuComSet_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComSetting cfgWin = new ComSetting();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
			}));
		}
		/// <summary>
		/// 菜单项：设置com口标准协议
		/// </summary>
		private void menuComStandard_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComStandardPro cfgWin = new ComStandardPro();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：设置com口自由协议
		/// </summary>
		private void menuComFree_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ComFreePro cfgWin = new ComFreePro();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：网口参数设置
		/// </summary>
		private void menuNetSet_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				NetSetting cfgWin = new NetSetting();
				cfgWin.Owner = this;
				cfgWin.ShowDialog();
			}));
		}
		/// <summary>
		/// 菜单项：网口标准协议设置
		/// </summary>
		private void menuNetStandard_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				NetStandardPro cfgWin = new NetStandardPro();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：网口自由协议设置
		/// </summary>
		private void menuNetFree_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				NetFreePro cfgWin = new NetFreePro();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：本地数据设定
		/// </summary>
		private void menuLocal_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				LocatWin cfgWin = new LocatWin();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：MQTT配置
		/// </summary>
		private void menuMQTT_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				MQTTNet cfgWin = new MQTTNet();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：HTTP数据转发
		/// </summary>
		private void menuHTTP_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				HTTPNet cfgWin = new HTTPNet();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：固化设置
		/// </summary>
		private void menuSoldify_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				SolidifyWin cfgWin = new SolidifyWin();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 菜单项：报表设置
		/// </summary>
		private void menuReport_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ReportWindow cfgWin = new ReportWindow();
				cfgWin.Show();
				Hide();
			}));
		}
		/// <summary>
		/// 目录界面主窗口GUI更新
		/// </summary>
		public void UpdateMainGUI()
		{
			// Whether a project is open is judged only by m_sFileName converting to an empty
			// string.
			if ((Convert.ToString(m_sFileName)) == "")
			{
				//界面按钮禁止点击
				btSaveWin.IsEnabled = false;
				btCom.IsEnabled = false;
				btNet.IsEnabled = false;
				btLocat.IsEnabled = false;
				btReport.IsEnabled = false;
				btSolidify.IsEnabled = false;
				//菜单禁止点击
				menuCom.IsEnabled = false;
				menuNet.IsEnabled = false;
				menuLocal.IsEnabled = false;
				menuMQTT.IsEnabled = false;
				menuHTTP.IsEnabled = false;
				menuSoldify.IsEnabled = false;
				menuReport.IsEnabled = false;
				menuSave.IsEnabled = false;
				//主窗口com口界面默认显示
				m_CurCOMItem.nMode = 0;
				m_CurCOMItem.nBps = 4;
				m_CurCOMItem.nStop = 1;
				m_CurCOMItem.nByteTimeout = 20;
				//主窗口以太网界面默认显示
				m_CurNetItem.nMode = 0;
                m_CurNetItem.nIPAddr = ((((192u * 256 + 168) * 256 + 1) * 256 + 111));
                m_CurNetItem.nMask = ((((255u * 256 + 255) * 256 + 255) * 256 + 0));
                m_CurNetItem.nGateway = ((((192u * 256 + 168) * 256 + 1) * 256 + 1));
				
			}
			else
			{
				//界面按钮可点击
				btSaveWin.IsEnabled = true;
				btCom.IsEnabled = true;
				btNet.IsEnabled = true;
				btLocat.IsEnabled = true;
				btReport.IsEnabled = true;
				btSolidify.IsEnabled = true;
				//菜单可点击
				menuCom.IsEnabled = true;
				menuNet.IsEnabled = true;
				menuLocal.IsEnabled = true;
				menuMQTT.IsEnabled = true;
				menuHTTP.IsEnabled = true;
				menuSoldify.IsEnabled = true;
				menuReport.IsEnabled = true;
				menuSave.IsEnabled = true;
			}
			//主窗口通信数据清空
			label1.Content = "";
			label2.Content = "";
			mainWin.Title = "超级网关配置软件 V1.5.11";
		}
		/// <summary>
		/// 窗口大小自动适配
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Left = 0;
			Top = 0;
			// These values replace the centered startup placement and fill the primary screen's
			// width, with the height 30 less than the screen's.
			Width = System.Windows.SystemParameters.PrimaryScreenWidth;
			Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;
			// Running UpdateMainGUI after load sets the first enabled state, so with no project
			// only the create and open actions stay usable.
			UpdateMainGUI();

		}
		
		/// <summary>
		///通过数组序号来获取属性数据 
		/// </summary>
		public static DataInfo GetAttrData( FrameDataItem dataItem, int nAttrNum, int nFunc)
		{
			// nFunc picks the list: 0 for lSendAttr, 1 for lAckAttr, and any other value returns
			// null. The search is linear and returns the first entry whose nAttrNum matches; for
			// example, entries numbered 2, 5, 5 with nAttrNum 5 yield the one at index 1. If
			// nothing matches, it returns null.
			ObservableCollection<DataInfo> dataList = new ObservableCollection<DataInfo>();
			int i;
			switch (nFunc)
			{
				case 0:
					dataList = dataItem.lSendAttr;
					break;
				case 1:
					dataList = dataItem.lAckAttr;
					break;
				default:
					return null;
			}
			for (i = 0; i < dataList.Count; i++)
			{
				DataInfo datainfo = dataList[i];
				if (datainfo.nAttrNum == nAttrNum)
				{
					return datainfo;
				}
			}
			return null;
		}
		/// <summary>
		/// 删除寄存器属性
		/// </summary>
		public static void DelAttrDataCfg( FrameDataItem item, DataInfo info)
		{
			int nCnt = 0;
			int i;
			int nOff = 0;
			ObservableCollection<DataInfo> oiDataList = new ObservableCollection<DataInfo>();
			// info.nFunc selects the list the same way as in GetAttrData: 0 for send, 1 for ack,
			// and any other value returns without changes.
			switch (info.nFunc)
			{
				case 0:
					oiDataList = item.lSendAttr;
					break;
				case 1:
					oiDataList = item.lAckAttr;
					break;
				default:
					return;
			}
			nCnt = oiDataList.Count;
			// The scan runs from the end and stops at the first hit, so it acts on the last entry
			// in list order whose nAttrNum matches.
			for (i = nCnt - 1; i >= 0; i--)
			{
				DataInfo oiDataInfo = oiDataList[i];
				if (oiDataInfo.nAttrNum == info.nAttrNum)//删除寄存器类型定义
				{
					// nOff is the renumbering step: an entry with nByteLen 4 gives nOff 3.
					nOff = oiDataInfo.nByteLen - 1;
					switch (oiDataInfo.nFrameType)
					{
						case 0:
						case 1:
						case 2:
							//循环引用，删除掉，重新生成
							for (int j = nCnt - 1; j >= 0; j--)
							{
								DataInfo refInfo = oiDataList[j];
								if (oiDataInfo.nStartAttrNum == refInfo.nStartAttrNum)
								{
									oiDataList.RemoveAt(j);
								}
							}
							break;
						// For other frame types nothing is removed, but the renumbering below
						// still uses the nOff taken from the found entry.
						default:
							break;
					}
					break;
				}
			}

			// Entries whose nAttrNum is above info.nStartAttrNum move both numbers down by nOff.
			// For example, with nOff 3, nAttrNum 10 and nStartAttrNum 8 become 7 and 5. If no
			// entry matched, nOff is 0 and nothing changes.
			for (i = 0; i < oiDataList.Count; i++)
			{
				DataInfo oiDataInfo = oiDataList[i];
				if (oiDataInfo.nAttrNum > info.nStartAttrNum)
				{
					oiDataInfo.nAttrNum -= nOff;
					oiDataInfo.nStartAttrNum -= nOff;
				}
			}
		}
	}
}
