/*
 * Provides a WPF window that edits the HTTP upload settings held in EBoxMainWindow.m_httpNet and
 * sends them to a device over either a serial port or a TCP socket. The constructor copies the
 * shared settings into the private working copy m_httpNetInfo and fills the form. SaveHTTPData
 * validates the form and copies the scalar fields back, while the suffix grid edits the shared
 * puburl list directly. Sending opens the link chosen by the tab control, then pushes a request
 * frame, the server frame, the template frames and a finish frame through SendData, which turns
 * hex text into bytes and busy-waits on SolidifyWin.m_nSendFlag for each reply. Incoming bytes
 * arrive through Com_DataReceived or the TCPReceive thread and are handed to SolidifyWin, which
 * shares those flags and buffers with the wait loops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using Microsoft.VisualBasic;

namespace EBOX
{
    /// <summary>
    /// Interaction logic for HTTPNet.xaml
    /// </summary>
    public partial class HTTPNet : Window
    {
        // Local IPAddr
        private string m_IPAddr = "";
        /// <summary>
        /// Filled by InitTCPNet with the last IPv4 address found for this host, and never cleared
        /// afterwards.
        /// </summary>
        private string m_LocalIPAddr = "";
        /// <summary>
        /// True only while a connection opened by InitTCPNet is live. InitTCPNet and CloseCOMStatus
        /// clear it, and TCPReceive stops looping once it reads false after a receive.
        /// </summary>
        private bool m_bTCPStart = false;
        // Serial Port
        private SerialPort ComDevice = new SerialPort();
        /// <summary>
        /// Created anew by each successful InitTCPNet and closed by InitTCPNet or CloseCOMStatus.
        /// TCPReceive reads from it and TCP_Communication writes to it.
        /// </summary>
        public Socket m_Socket;
        /// <summary>
        /// Runs TCPReceive. It is aborted before the socket is closed, both in InitTCPNet and in
        /// CloseCOMStatus.
        /// </summary>
        public Thread m_threadTCPRev;
        // User set info
        private int m_SelectFormat = 0;     //0=serial,1=tcp
        private int m_nDesPort = 0;
        /// <summary>
        /// Working copy of the scalar HTTP settings. The constructor and the project dialogs
        /// refresh it from EBoxMainWindow.m_httpNet, and SaveHTTPData writes it back.
        /// btSendHTTP_Click replaces it with a reference to the shared object itself.
        /// </summary>
        private HTTPInfo m_httpNetInfo = new HTTPInfo();
        /// <summary>
        /// Limits set in the constructor: at most 10 suffixes, each shorter than 100 characters,
        /// and at most 20 publish templates sent by btSendHTTP_Click.
        /// </summary>
        private int m_nMaxTopic = 0;
        private int m_nMaxTopicLen = 0;
        private int m_nMaxPub = 0;
        /// <summary>
        /// The shared settings are copied in before UpdateHTTPDataGUI runs, because that method
        /// reads the working copy.
        /// </summary>
        public HTTPNet()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            CopyHTTPNetInfo(m_httpNetInfo, EBoxMainWindow.m_httpNet);
            UpdateHTTPDataGUI(m_httpNetInfo);
            // Sets the shared m_pubType value to 2 whenever this window is built.
            EBoxMainWindow.m_pubType = 2;
            m_nMaxTopic = 10;
            m_nMaxTopicLen = 100;
            m_nMaxPub = 20;
            // Port names are read only here, so a port attached later shows only when the window
            // is built again.
            foreach (string s in SerialPort.GetPortNames())
            {
                cbComPort.Items.Add(s);
            }

            if (cbComPort.Items.Count > 0)
            {
                cbComPort.SelectedIndex = 0;
            }
            else
            {
                // With no ports the combo shows placeholder text, and InitCOM refuses to open
                // because the item count stays 0.
                cbComPort.Text = "未检测到串口";
            }
            cbBaudRate.Items.Add("1200");
            cbBaudRate.Items.Add("2400");
            cbBaudRate.Items.Add("4800");
            cbBaudRate.Items.Add("9600");
            cbBaudRate.Items.Add("14400");
            cbBaudRate.Items.Add("19200");
            cbBaudRate.Items.Add("28800");
            cbBaudRate.Items.Add("33600");
            cbBaudRate.Items.Add("38400");
            cbBaudRate.Items.Add("57600");
            cbBaudRate.Items.Add("115200");
            cbBaudRate.Items.Add("230400");
            cbBaudRate.Items.Add("460800");
            // Index 5 selects 19200 baud.
            cbBaudRate.SelectedIndex = 5;

            cbParity.Items.Add("NONE");	//Enum.parity.NONE = 0
            cbParity.Items.Add("ODD");	//Enum.paity.ODD = 1
            cbParity.Items.Add("EVEN");
            // Index 2 is EVEN. InitCOM casts the selected index straight to
            // System.IO.Ports.Parity, whose None, Odd and Even are 0, 1 and 2, so the item order
            // here must follow that enum.
            cbParity.SelectedIndex = 2;

            cbDataBit.Items.Add("7");
            cbDataBit.Items.Add("8");
            // With 8 data bits here and 1 stop bit below, a fresh window opens at 19200 8E1.
            cbDataBit.SelectedIndex = 1;

            cbStopBit.Items.Add("1");	//Enum.stopBit.one = 1
            // InitCOM parses the chosen text, so "1" and "2" map to StopBits.One and StopBits.Two.
            cbStopBit.Items.Add("2");
            cbStopBit.SelectedIndex = 0;

            //----------
            tabCSolidify.SelectedIndex = m_SelectFormat;
        }

        /// <summary>
        /// Fills the form from the settings. Realm name and port come from the argument, while
        /// mode, key and client ID come from m_httpNetInfo; every caller passes m_httpNetInfo, so
        /// both are the same object. Any exception is swallowed and leaves the form partly filled.
        /// </summary>
        public void UpdateHTTPDataGUI(HTTPInfo NetInfo)
        {
            try
            {
                TextBox comboBox = new TextBox();
                List<City> sources = new List<City>();
                // The mode combos hold City items. SaveHTTPData stores cbSubMode's selected index
                // as PubMode, not the item's Value, so PubMode 0 means the first entry.
                sources.Add(new City() { Name = "预置Json", Value = 1 });
                sources.Add(new City() { Name = "直接发送", Value = 2 });
                cbSubMode.ItemsSource = sources;
                cbSubMode.SelectedIndex = m_httpNetInfo.PubMode;

                List<City> sources2 = new List<City>();
                sources2.Add(new City() { Name = "预置Json", Value = 1 });
                sources2.Add(new City() { Name = "直接存储", Value = 2 });
                cbSub2Mode.ItemsSource = sources2;
                // The second mode combo always starts on its first entry, and nothing in this
                // window saves its choice.
                cbSub2Mode.SelectedIndex = 0;

                txtRealmname.Text = NetInfo.realmname;
                txtHostPort.Text = NetInfo.hostport.ToString();
                // The grid binds straight to the shared puburl list, so suffix edits take effect
                // without SaveHTTPData.
                TopicDG.ItemsSource = EBoxMainWindow.m_httpNet.puburl;
                TopicDG.CanUserAddRows = false;
                // Sorting is disabled so that the grid's SelectedIndex always matches the list
                // index used by the delete, modify and selection handlers.
                TopicDG.CanUserSortColumns = false;
                TopicDG.Items.Refresh();
                // A null key or client ID becomes an empty string, so the text boxes always
                // receive a string.
                if (m_httpNetInfo.sm2key == null)
                    m_httpNetInfo.sm2key = "";
                if (m_httpNetInfo.clientID == null)
                    m_httpNetInfo.clientID = "";

                txtIdentity.Text = m_httpNetInfo.sm2key;
                txtClientID.Text = m_httpNetInfo.clientID;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Validates the form and, only when every check passes, stores it in m_httpNetInfo and
        /// copies it into EBoxMainWindow.m_httpNet, returning true. Each failed check shows a
        /// message and returns false. The realm name is written into the working copy before the
        /// key and ID checks, so a later failure leaves that one field updated locally but not in
        /// the shared settings.
        /// </summary>
        private bool SaveHTTPData()
        {
            try
            {
                bool isFoundIPAddr = true;
                int nFlag = 0;

                // Limits: realm name and client ID up to 48 characters, and an SM2 key of exactly
                // 128 hex characters, which is the 64 bytes the message names.
                int nMaxRealmLen = 0;
                int nMaxClientIDLen = 0;
                int nMaxSm2Len = 0;
                string strIP = "";
                Regex regx = null;
                TextBox comboBox = new TextBox();
                //------------------------------------------
                nMaxRealmLen = 48;
                nMaxClientIDLen = 48;
                nMaxSm2Len = 128;
                strIP = txtRealmname.Text;
                if ((strIP.Split('.').Length >= 4) && (EBoxMainWindow.isNumberic(strIP, 2) == true))
                {
                    nFlag = 1;
                    regx = new Regex(@"^(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|[1-9])\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)$");
                }
                else
                {
                    regx = new Regex(@"(?:[A-Z0-9_](?:[A-Z0-9-_]{0,247}[A-Z0-9])?\.)+(?:[A-Z]{2,6}|[A-Z0-9-]{2,}(?<!-))\Z");
                }
                isFoundIPAddr = regx.IsMatch(strIP);
                if ((isFoundIPAddr == true) && (nFlag == 0))
                {
                    MessageBox.Show("HTTP数据配置错误，域名填写错误！");
                    return false;
                }
                else if ((isFoundIPAddr == false) && (nFlag == 1))
                {
                    MessageBox.Show("HTTP数据配置错误，域名填写错误！");
                    return false;
                }
                // The length limit is checked after the format check, so an over-long but
                // well-formed name reports the length error.
                if (strIP.Length > nMaxRealmLen)
                {
                    MessageBox.Show("HTTP数据配置错误，域名填写长度超出范围！");
                    return false;
                }
                m_httpNetInfo.realmname = txtRealmname.Text;
                //-------------------------------
                if (txtIdentity.Text.Length != nMaxSm2Len)
                {
                    MessageBox.Show("SM2公钥长度固定64个字节(十六进制，即0~9和a~f范围数值)！");
                    return false;
                }
                if (txtClientID.Text.Length > nMaxClientIDLen)
                {
                    MessageBox.Show("客户端ID填写长度超出范围！");
                    return false;
                }
                if (EBoxMainWindow.isNumberic(txtIdentity.Text, 3) == false)
                {
                    MessageBox.Show("SM2公钥必须是十六进制值数据(即0~9和a~f范围数值)！");
                    return false;
                }
                // A client ID containing a space is refused even when the user agrees to strip the
                // spaces. The stripped text stays in the box, and the user has to save again.
                if (txtClientID.Text.Length > 0)
                {
                    if (txtClientID.Text.Split(' ').Length > 1)
                    {
                        MessageBoxResult result;
                        result = MessageBox.Show("客户端ID填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
                        if (result == MessageBoxResult.Yes)
                        {
                            string sSour = " ";
                            string sDest = "";
                            txtClientID.Text = txtClientID.Text.Replace(sSour, sDest);
                        }
                        return false;
                    }
                }
                m_httpNetInfo.sm2key = txtIdentity.Text;
                m_httpNetInfo.clientID = txtClientID.Text;
                // Convert.ToInt32 throws on a non-numeric port, and the catch below reports it.
                // The port's numeric range is not checked.
                m_httpNetInfo.hostport = Convert.ToInt32(txtHostPort.Text);
                m_httpNetInfo.PubMode = cbSubMode.SelectedIndex;
                // Only at this point do the validated values reach the shared settings.
                CopyHTTPNetInfo(EBoxMainWindow.m_httpNet, m_httpNetInfo);
                return true;
            }
            catch (Exception err)
            {
                MessageBox.Show("HTTP数据配置错误，" + err.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the scalar fields from InfoSrc into InfoDes. The puburl and pubCfg lists are not
        /// copied.
        /// </summary>
        private void CopyHTTPNetInfo(HTTPInfo InfoDes, HTTPInfo InfoSrc)
        {
            InfoDes.hostport = InfoSrc.hostport;
            InfoDes.PubMode = InfoSrc.PubMode;
            InfoDes.realmname = InfoSrc.realmname;
            InfoDes.sm2key = InfoSrc.sm2key;
            InfoDes.clientID = InfoSrc.clientID;
            InfoDes.heartbeat = InfoSrc.heartbeat;
        }

        /// <summary>
        /// Accepts a whole number from 40001 to 49999 inclusive, so 40000 fails and 49999 passes.
        /// Text that is not a 32-bit integer makes Convert.ToInt32 throw, and its message is shown.
        /// Null converts to 0 and fails the range check.
        /// </summary>
        public static bool IsDataValue(string sValue)
        {
            int nVal = 0;
            try
            {
                nVal = Convert.ToInt32(sValue);
                if (nVal > 40000 && nVal <= 49999)
                    return true;
                else
                {
                    MessageBox.Show("后缀或内容的偏移不在范围40001~49999内。。。");
                    return false;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return false;
            }
        }

        /// <summary>
        /// Validates and stores the form without writing any project file.
        /// </summary>
        private void btHTTPSave_Click(object sender, RoutedEventArgs e)
        {
            if (SaveHTTPData() == true)
            {
                MessageBox.Show("HTTP数据配置保存成功");
            }
        }

        /// <summary>
        /// BeginInvoke defers opening the modal PubJsonSetWin until this click handler has
        /// returned.
        /// </summary>
        private void btPubJson_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  PubJsonSetWin pubJsonSet = new PubJsonSetWin();
                  pubJsonSet.Owner = this;
                  pubJsonSet.ShowDialog();
              }
              ));
        }
        /// <summary>
        /// Opens the same PubJsonSetWin dialog as btPubJson_Click.
        /// </summary>
        private void btPubCus_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  PubJsonSetWin pubJsonSet = new PubJsonSetWin();
                  pubJsonSet.Owner = this;
                  pubJsonSet.ShowDialog();
              }
              ));
        }

        private void btSubJson_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btSubCus_Click(object sender, RoutedEventArgs e)
        {

        }

        //---------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the primary screen's width and leaves 30 units free at the bottom of its
            // height, in WPF device-independent units.
            this.Left = 0;
            this.Top = 0;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth - 0;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;
        }
        /// <summary>
        /// Navigation handlers set InfoFlag.m_nCloseFlag to 1 before handing this window to
        /// EBoxMainWindow. A close while the flag is 1 goes ahead without asking and resets the
        /// flag. Any other close asks EBoxMainWindow.CloseWindow and is cancelled when that returns
        /// false.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            if (!EBoxMainWindow.CloseWindow())
                e.Cancel = true;
        }

        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            // Setting the flag first lets the Closing handler skip the CloseWindow check if this
            // window closes during the switch. The navigation and menu handlers below follow the
            // same pattern.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        /// <summary>
        /// After the modal project dialog closes, the shared settings are copied back into the
        /// working copy and the form is refilled. The form then shows whatever the dialog left in
        /// EBoxMainWindow.m_httpNet.
        /// </summary>
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  CreateProject CreateWin = new CreateProject();
                  CreateWin.Owner = this;
                  CreateWin.ShowDialog();
                  CopyHTTPNetInfo(m_httpNetInfo, EBoxMainWindow.m_httpNet);
                  UpdateHTTPDataGUI(m_httpNetInfo);
              }
              ));
        }

        /// <summary>
        /// Applies the same refresh as btCreateWin_Click, after the open-project dialog instead.
        /// </summary>
        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  OpenProject OpenWin = new OpenProject();
                  OpenWin.Owner = this;
                  OpenWin.ShowDialog();
                  CopyHTTPNetInfo(m_httpNetInfo, EBoxMainWindow.m_httpNet);
                  UpdateHTTPDataGUI(m_httpNetInfo);
              }
              ));

        }

        /// <summary>
        /// App.SaveAllFrameData runs only when SaveHTTPData has accepted and stored the form.
        /// </summary>
        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            if (SaveHTTPData() == true)
            {
                App.SaveAllFrameData();
            }
        }

        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
        }

        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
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

        //菜单功能
        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            // Behaves the same as btSaveWin_Click.
            if (SaveHTTPData() == true)
            {
                App.SaveAllFrameData();
            }
        }

        /// <summary>
        /// Behaves the same as btOpenWin_Click.
        /// </summary>
        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  OpenProject OpenWin = new OpenProject();
                  OpenWin.Owner = this;
                  OpenWin.ShowDialog();
                  CopyHTTPNetInfo(m_httpNetInfo, EBoxMainWindow.m_httpNet);
                  UpdateHTTPDataGUI(m_httpNetInfo);
              }
              ));
        }

        /// <summary>
        /// Behaves the same as btCreateWin_Click.
        /// </summary>
        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(
              () =>
              {
                  CreateProject CreateWin = new CreateProject();
                  CreateWin.Owner = this;
                  CreateWin.ShowDialog();
                  CopyHTTPNetInfo(m_httpNetInfo, EBoxMainWindow.m_httpNet);
                  UpdateHTTPDataGUI(m_httpNetInfo);
              }
              ));
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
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

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {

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

        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        //----------------------
        private void btStart_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions that escape ReStartCommunication are swallowed here without a message.
            try
            {
                ReStartCommunication();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Toggles the link chosen by m_SelectFormat. It returns 1 only when the link was just
        /// opened, and 0 when it was closed instead, when opening failed, or when the format is
        /// neither 0 nor 1. Callers stop on 0, so a click while the link is already open closes it
        /// and sends nothing.
        /// </summary>
        public int ReStartCommunication()
        {
            int nRet = 0;
            switch (m_SelectFormat)
            {
                case 0:     //COM
                    nRet = InitCOM();
                    break;
                case 1:     //TCP
                    nRet = InitTCPNet();
                    break;
                default: break;
            }
            return nRet;
        }
        //--COM-------------------------
        public int InitCOM()
        {
            // When the port is closed, opens it with the chosen settings and returns 1. When it is
            // already open, closes it and returns 0. With no ports listed it only shows a message.
            if (cbComPort.Items.Count <= 0)
            {
                MessageBox.Show("没有发现串口,请检查线路！");
                return 0;
            }
            if (!ComDevice.IsOpen)
            {
                // The progress window is closed on both the success path and the failure path of
                // Open.
                ProgressBarWin progressBar = new ProgressBarWin(1);
                progressBar.Show();
                //设置串口各种参数
                ComDevice.PortName = cbComPort.SelectedItem.ToString();
                ComDevice.BaudRate = Convert.ToInt32(cbBaudRate.SelectedItem.ToString());
                // Parity uses the combo's index, not its text, which is why the item order set in
                // the constructor matters.
                ComDevice.Parity = (Parity)Convert.ToInt32(cbParity.SelectedIndex.ToString());
                ComDevice.DataBits = Convert.ToInt32(cbDataBit.SelectedItem.ToString());
                ComDevice.StopBits = (StopBits)Convert.ToInt32(cbStopBit.SelectedItem.ToString());
                //打开串口
                try
                {
                    ComDevice.Open();
                }
                catch (Exception err)
                {
                    progressBar.Close();
                    MessageBox.Show(err.Message, "错误");
                    return 0;
                }
                // The handler is attached after each successful Open. SerialPort raises
                // DataReceived on a worker thread, not on the UI thread.
                ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);
                progressBar.Close();
            }
            else
            {
                try
                {
                    // Closing an open port is the toggle's off branch, and it returns 0 even when
                    // Close succeeds.
                    ComDevice.Close();
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message, "错误");
                }
                return 0;
            }
            return 1;
        }

        //------------tcp------------------
        public int InitTCPNet()
        {

            // Opens a connection and returns 1 when none is live. Otherwise it aborts the receive
            // thread, closes the socket and returns 0.
            if (!m_bTCPStart)
            {
                ProgressBarWin progressBar = new ProgressBarWin(1);
                progressBar.Show();
                try
                {
                    String HostName = Dns.GetHostName();
                    IPHostEntry localhost = Dns.GetHostEntry(HostName);
                    // Each IPv4 entry overwrites the previous one, so the last IPv4 address in the
                    // host's list is kept; IPv6 entries are skipped.
                    for (int i = 0; i < localhost.AddressList.Length; i++)
                    {
                        if (localhost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            m_LocalIPAddr = localhost.AddressList[i].ToString();
                        }
                    }
                    if (m_LocalIPAddr == "")
                    {
                        progressBar.Close();
                        MessageBox.Show("未获取到本地IP地址.");
                        return 0;
                    }
                    m_IPAddr = txtAddr.Text.Trim();
                    m_nDesPort = Convert.ToInt32(txtPort.Text);
                    m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // IPAddress.Parse accepts only a literal address, so a host name in txtAddr
                    // throws and lands in the catch below. Connect blocks until it connects or
                    // fails.
                    m_Socket.Connect(IPAddress.Parse(m_IPAddr), m_nDesPort);
                    //通过线程异步的方式接收数据
                    m_threadTCPRev = new Thread(new ThreadStart(TCPReceive));
                    m_threadTCPRev.Start();
                    progressBar.Close();
                }
                catch (Exception err)
                {
                    progressBar.Close();
                    MessageBox.Show(err.Message);
                    return 0;
                }
            }
            else
            {
                m_bTCPStart = false;
                m_threadTCPRev.Abort();
                m_Socket.Close();
                return 0;
            }
            // This line is reached only after a successful connect, so it sets the flag to true.
            m_bTCPStart = !m_bTCPStart;
            return 1;
        }
        //关闭服务器端口，网络端口
        private void CloseCOMStatus()
        {
            // Closes only the link that m_SelectFormat currently names, and only if that link is
            // open. Errors are shown, not thrown. Every send path calls this after a failure or at
            // the end.
            try
            {
                switch (m_SelectFormat)
                {
                    case 0:     //COM
                        if (ComDevice.IsOpen)
                        {
                            ComDevice.Close();
                            m_bTCPStart = false;
                        }
                        break;
                    case 1:     //TCP
                        if (m_bTCPStart)
                        {
                            m_bTCPStart = false;
                            // The flag is cleared before the thread and socket are stopped, the
                            // same order InitTCPNet uses.
                            m_threadTCPRev.Abort();
                            m_Socket.Close();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "错误");
            }
        }
        /// <summary>
        /// Started by InitTCPNet once Connect has succeeded.
        /// </summary>
        public void TCPReceive()
        {
            try
            {
                int nSize = 0;
                do
                {
                    // Runs on its own thread. It writes up to 1024 bytes at a time into the shared
                    // SolidifyWin.m_rcvdata buffer and hands the count to SolidifyWin.GetTcpData.
                    // The loop ends when m_bTCPStart is false after a receive, when the box closes
                    // the connection (Receive returns 0), or when Receive throws, as it does once
                    // the socket is closed or the thread is aborted. All ways end silently.
                    nSize = m_Socket.Receive(SolidifyWin.m_rcvdata, 1024, SocketFlags.None);
                    if (nSize == 0)
                        break;
                    SolidifyWin.GetTcpData(nSize);
                } while (m_bTCPStart);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reads every byte the port reports as waiting and forwards them with the current start
        /// tick and timeout, so SolidifyWin can judge the reply against the send in progress.
        /// BytesToRead can be smaller than a full reply, so one reply may arrive over several
        /// calls.
        /// </summary>
        public void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] rcvdata;

            rcvdata = new byte[ComDevice.BytesToRead];
            ComDevice.Read(rcvdata, 0, rcvdata.Length);
            SolidifyWin.GetComData(rcvdata, SolidifyWin.m_nStartTimes, SolidifyWin.m_nTimeOut);
        }

        //-------------MQTT处理----------------------------------------
        public bool SendData(string sData)
        {
            // Converts hex text to bytes and sends it, trying at most twice, and returns true on
            // the first acknowledged attempt. Spaces are removed first, so "01 66" and "0166" both
            // give the bytes 0x01 0x66. An odd final character is dropped by the integer division.
            byte[] sendbytes;
            int i = 0;
            sData = sData.Replace(" ", "");
            sendbytes = new byte[sData.Length / 2];
            for (i = 0; i < sData.Length / 2; i++)
            {
                // Convert.ToByte with base 16 throws FormatException on a pair that is not hex,
                // and nothing in this method catches it.
                sendbytes[i] = Convert.ToByte(sData.Substring(i * 2, 2), 16);
            }
            // There are two attempts, with j running 2 then 1, and each uses the link that
            // m_SelectFormat selects. The COM path returns false at once when the port is closed,
            // so both attempts then fail quickly.
            for (int j = 2; j > 0; j--)
            {
                if (m_SelectFormat == 0)
                {
                    if (COM_Communication(sendbytes))
                    {
                        return true;
                    }
                }
                else
                {
                    if (TCP_Communication(sendbytes))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //COM
        public bool COM_Communication(byte[] data)
        {
            // Writes the frame, then spins on the calling thread until SolidifyWin.m_nSendFlag
            // reads 1 (returns true) or 3 (returns false). If the elapsed time passes
            // SolidifyWin.m_nTimeOut milliseconds first, it stores 2 and returns false. The reply
            // text is emptied and the flag reset to 0 around the write, so an earlier reply cannot
            // end this wait.
            int nMillsec = 0;
            if (ComDevice.IsOpen)
            {
                try
                {
                    SolidifyWin.m_RcvData = "";
                    ComDevice.Write(data, 0, data.Length);
                    SolidifyWin.m_nSendFlag = 0;
                    SolidifyWin.m_nStartTimes = System.Environment.TickCount;
                    do
                    {
                        // The else branch covers TickCount having wrapped since the start. With
                        // start 2147483000 and now -2147483000 it gives 2147484296 + 2147484295 =
                        // 4294968591, which truncates to 1295 ms. When both ticks are equal it
                        // yields -1, which keeps the loop running.
                        if (SolidifyWin.m_nStartTimes < System.Environment.TickCount)
                            nMillsec = (System.Environment.TickCount - SolidifyWin.m_nStartTimes);
                        else
                            nMillsec = (int)((uint)System.Environment.TickCount + (0xffffffff - SolidifyWin.m_nStartTimes));
                        if (SolidifyWin.m_nSendFlag == 1)
                            return true;
                        if (SolidifyWin.m_nSendFlag == 3)
                            return false;
                    } while (nMillsec <= SolidifyWin.m_nTimeOut);
                    SolidifyWin.m_nSendFlag = 2;
                    return false;
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message, "错误");
                    return false;
                }
            }
            else
                return false;
        }
        //TCP
        public bool TCP_Communication(byte[] data)
        {
            // Uses the same wait as COM_Communication, but the frame is sent before the reply text
            // and flag are reset, and the flag is read before the elapsed time is worked out. A
            // socket error shows its message and returns false.
            int nMillsec = 0;
            try
            {
                m_Socket.Send(data);
                SolidifyWin.m_RcvData = "";
                SolidifyWin.m_nSendFlag = 0;
                SolidifyWin.m_nStartTimes = System.Environment.TickCount;
                do
                {
                    if (SolidifyWin.m_nSendFlag == 1)
                        return true;
                    if (SolidifyWin.m_nSendFlag == 3)
                        return false;
                    if (SolidifyWin.m_nStartTimes < System.Environment.TickCount)
                        nMillsec = (System.Environment.TickCount - SolidifyWin.m_nStartTimes);
                    else
                        nMillsec = (int)((uint)System.Environment.TickCount + (0xffffffff - SolidifyWin.m_nStartTimes));
                } while (nMillsec <= SolidifyWin.m_nTimeOut);
                //设置超时标志，超时
                SolidifyWin.m_nSendFlag = 2;
                return false;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "错误");
                return false;
            }
        }

        /// <summary>
        /// Sends only the type-7 request frame and the finish frame, with nothing between them. The
        /// link is opened first, and a 0 from ReStartCommunication ends the click, including when
        /// it has just closed an open link.
        /// </summary>
        private void btClearHTTP_Click(object sender, RoutedEventArgs e)
        {
            string sData = "";
            if (ReStartCommunication() == 0)
                return;
            if (m_SelectFormat == 0)
            {//COM
                if (ComDevice.IsOpen == false)
                {
                    MessageBox.Show("串口未打开", "错误");
                    return;
                }
            }
            else
            {//TCP
                if (m_bTCPStart == false)
                {
                    MessageBox.Show("以太网未连接", "错误");
                    return;
                }
            }
            ProgressBarWin progr = new ProgressBarWin(2);
            progr.Show();
            //配置请求
            sData = SolidifyWin.SendRequest(7, m_SelectFormat);
            // Every failure closes the progress window and the link before reporting, so the next
            // click starts from a closed link.
            if (SendData(sData) == false)
            {
                progr.Close();
                CloseCOMStatus();
                MessageBox.Show("发送配置请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }

            sData = SolidifyWin.GetFinishData(7, m_SelectFormat);
            if (SendData(sData) == false)
            {
                progr.Close();
                CloseCOMStatus();
                MessageBox.Show("发送串口数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            progr.Close();
            MessageBox.Show("清空HTTP配置结束。。。");
            CloseCOMStatus();
        }

        /// <summary>
        /// Upload order: validate and store the form, open the link, then send the type-7 request
        /// frame, the server frame from GetHTTPData, one frame per template in pubCfg up to
        /// m_nMaxPub, and the finish frame. SendData must get an acknowledgement for each step, and
        /// the first failure closes the link and stops.
        /// </summary>
        private void btSendHTTP_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int nCurSize = 0, nSendNum = 1;
            string sData = "";
            string sSubData = "";
            if (SaveHTTPData() == true)
            {
                if (ReStartCommunication() == 0)
                    return;
                if (m_SelectFormat == 0)
                {//COM
                    if (ComDevice.IsOpen == false)
                    {
                        MessageBox.Show("串口未打开", "错误");
                        return;
                    }
                }
                else
                {//TCP
                    if (m_bTCPStart == false)
                    {
                        MessageBox.Show("以太网未连接", "错误");
                        return;
                    }
                }
                // From here m_httpNetInfo refers to the shared object itself, not a copy, so later
                // writes to it, as in SaveHTTPData, go straight to the shared settings.
                m_httpNetInfo = EBoxMainWindow.m_httpNet;
                ProgressBarWin progr = new ProgressBarWin(2);
                progr.Show();
                //配置请求
                sData = SolidifyWin.SendRequest(7, m_SelectFormat);
                if (SendData(sData) == false)
                {
                    progr.Close();
                    CloseCOMStatus();
                    MessageBox.Show("发送本地数据请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                //HTTP服务器信息
                sData = SolidifyWin.GetHTTPData(m_httpNetInfo, m_SelectFormat);
                // Frames are hex text, two characters per byte. Text beyond the first 8 characters
                // is cut into pieces of at most 2560 characters (1280 bytes), and the first piece
                // keeps the frame's own first 8 characters. For a 6000-character frame, nSendNum
                // is (5992 + 2559) / 2560 = 3, giving characters 0–2567, then 2568–5127, then the
                // last 872 characters.
                if (sData.Length > 2560)
                {//超过最大帧分段处理
                    nCurSize = 0;
                    nSendNum = (sData.Length - 8 + 2559) / 2560;
                    for (i = 0; i < nSendNum; i++)
                    {
                        // nCurSize counts the characters still unsent past the first 8, measured
                        // from this piece's start: 5992, 3432 and 872 in the example above.
                        nCurSize = sData.Length - (i * 2 * 1280 + 8);
                        if ((nCurSize >= 2560) && (i == 0))
                        {
                            sSubData = sData.Substring(0, (2560 + 8));
                        }
                        else if (nCurSize >= 2560)
                        {
                            // Later pieces carry the fixed header "01660207" in front of their
                            // slice.
                            sSubData = "01660207" + sData.Substring((2560 * i + 8), 2560);
                        }
                        else
                        {
                            sSubData = "01660207" + sData.Substring((2560 * i + 8), nCurSize);
                        }
                        // Each piece waits for its own acknowledgement before the next piece is
                        // sent.
                        if (SendData(sSubData) == false)
                        {
                            progr.Close();
                            CloseCOMStatus();
                            MessageBox.Show("发送MQTT服务器信息应答失败，应答帧错误或者超时连接不到PLC。");
                            return;
                        }
                    }
                }
                else
                {
                    if (SendData(sData) == false)
                    {
                        progr.Close();
                        CloseCOMStatus();
                        MessageBox.Show("发送MQTT服务器信息应答失败，应答帧错误或者超时连接不到PLC。");
                        return;
                    }
                }
                // Templates beyond the first m_nMaxPub (20) in pubCfg are not sent.
                for (i = 0; i < m_httpNetInfo.pubCfg.Count; i++)
                {
                    if (i >= m_nMaxPub)
                        break;
                    sData = SolidifyWin.GetHTTPPubData(m_httpNetInfo, i, m_SelectFormat);
                    // Splits the template frame the same way as the server frame above.
                    if (sData.Length > 2560)
                    {//超过最大帧分段处理
                        nCurSize = 0;
                        nSendNum = (sData.Length - 8 + 2559) / 2560;
                        for (int j = 0; j < nSendNum; j++)
                        {
                            nCurSize = sData.Length - (j * 2 * 1280 + 8);
                            if ((nCurSize >= 2560) && (j == 0))
                            {
                                sSubData = sData.Substring(0, (2560 + 8));
                            }
                            else if (nCurSize >= 2560)
                            {
                                sSubData = "01660207" + sData.Substring((2560 * j + 8), 2560);
                            }
                            else
                            {
                                sSubData = "01660207" + sData.Substring((2560 * j + 8), nCurSize);
                            }
                            if (SendData(sSubData) == false)
                            {
                                progr.Close();
                                CloseCOMStatus();
                                MessageBox.Show("发送HTTP发送模板信息应答失败，应答帧错误或者超时连接不到PLC。");
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (SendData(sData) == false)
                        {
                            progr.Close();
                            CloseCOMStatus();
                            MessageBox.Show("发送HTTP发送模板信息应答失败，应答帧错误或者超时连接不到PLC。");
                            return;
                        }
                    }


                }
                // The finish frame closes the sequence opened by the request frame, and the link
                // is closed after the success message.
                sData = SolidifyWin.GetFinishData(7, m_SelectFormat);
                if (SendData(sData) == false)
                {
                    progr.Close();
                    CloseCOMStatus();
                    MessageBox.Show("发送串口数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                progr.Close();
                MessageBox.Show("发送HTTP配置结束。。。");
                CloseCOMStatus();
            }
        }

        /// <summary>
        /// SelectedIndex is -1 while the tab control has no selection, and that case is ignored.
        /// Because the handler reads the tab control's own index rather than the event args, a
        /// bubbled SelectionChanged from a ComboBox inside a tab leaves the value unchanged.
        /// </summary>
        private void tabCSolidify_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabCSolidify.SelectedIndex < 0)
                return;
            m_SelectFormat = tabCSolidify.SelectedIndex;
        }

        /// <summary>
        /// Renumbers every suffix 1, 2, 3 and so on in list order and redraws the grid, so nNumber
        /// stays in step after adds, deletes and edits.
        /// </summary>
        private void updateTopic()
        {
            for (int i = 0; i < EBoxMainWindow.m_httpNet.puburl.Count; i++)
            {
                TopicItem item = EBoxMainWindow.m_httpNet.puburl[i];
                item.nNumber = i + 1;
            }
            TopicDG.Items.Refresh();
        }
        private void btAddTopic_Click(object sender, RoutedEventArgs e)
        {
            // A new suffix may not push the list past m_nMaxTopic (10) entries. It must be 1 to 99
            // characters long and differ from every existing suffix under a culture-sensitive
            // CompareTo.
            if (EBoxMainWindow.m_httpNet.puburl.Count >= m_nMaxTopic)
            {
                MessageBox.Show("后缀数量超出范围！");
                return;
            }
            if ((txtSubject1.Text.Length >= m_nMaxTopicLen) || (txtSubject1.Text.Length == 0))
            {
                MessageBox.Show("后缀填写长度不在范围内！");
                return;
            }
            for (int i = 0; i < EBoxMainWindow.m_httpNet.puburl.Count; i++)
            {
                TopicItem titem = EBoxMainWindow.m_httpNet.puburl[i];
                if (0 == txtSubject1.Text.ToString().CompareTo(titem.sTopic.ToString()))
                {
                    MessageBox.Show("已添加相同后缀！");
                    return;
                }
            }
            TopicItem item = new TopicItem();
            item.sTopic = txtSubject1.Text;
            EBoxMainWindow.m_httpNet.puburl.Add(item);
            updateTopic();
        }

        private void btDelTopic_Click(object sender, RoutedEventArgs e)
        {
            // The grid's SelectedIndex serves as the list index, which holds because the grid is
            // bound to puburl and cannot be sorted.
            if (TopicDG.SelectedIndex < 0)
            {
                MessageBox.Show("未选中删除项。。。");
                return;
            }
            MessageBoxResult result;
            result = MessageBox.Show("是否要删除当前选中后缀？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                EBoxMainWindow.m_httpNet.puburl.RemoveAt(TopicDG.SelectedIndex);
                updateTopic();
            }
        }

        private void TopicDG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TopicDG.SelectedIndex < 0)
                return;
            // Selecting a row copies its suffix into the edit box, where the add and modify
            // handlers read it.
            TopicItem item = EBoxMainWindow.m_httpNet.puburl[TopicDG.SelectedIndex];
            txtSubject1.Text = item.sTopic;
        }

        private void btClearTop_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            result = MessageBox.Show("是否要清空当前后缀列表？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                // The list is emptied in place, so the grid stays bound to the same list, and an
                // empty list needs no renumbering.
                EBoxMainWindow.m_httpNet.puburl.Clear();
                TopicDG.Items.Refresh();
            }
        }

        private void btmodTopic_Click(object sender, RoutedEventArgs e)
        {
            if (TopicDG.SelectedIndex < 0)
            {
                MessageBox.Show("未选中修改项。。。");
                return;
            }
            MessageBoxResult result;
            result = MessageBox.Show("是否要修改当前选中后缀？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                // The duplicate check includes the selected row itself, so saving a suffix
                // unchanged is refused as a duplicate. The length limits used when adding are not
                // applied here.
                for (int i = 0; i < EBoxMainWindow.m_httpNet.puburl.Count; i++)
                {
                    TopicItem titem = EBoxMainWindow.m_httpNet.puburl[i];
                    if (0 == txtSubject1.Text.ToString().CompareTo(titem.sTopic.ToString()))
                    {
                        MessageBox.Show("已添加相同后缀！");
                        return;
                    }
                }
                // The existing TopicItem is edited in place, so the grid shows the new text once
                // updateTopic refreshes it.
                TopicItem item = EBoxMainWindow.m_httpNet.puburl[TopicDG.SelectedIndex];
                item.sTopic = txtSubject1.Text;
                updateTopic();
            }
        }
    }
}
