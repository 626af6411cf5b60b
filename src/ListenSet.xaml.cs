/*
 * Lets the user choose and open a serial or TCP link to the PLC, and holds the static routines
 * that send frames over that link and wait for the replies. Each frame is built as a hex string,
 * turned into bytes by SendData, and written by COM_Communication or TCP_Communication, which spin
 * until m_nSendFlag becomes 1 (success) or 2 (failure) or m_nTimeOut passes. Com_DataReceived or
 * TCPReceive set that flag from another thread: they append every received byte to m_RcvData and
 * compare it with m_AckData, or, when m_nType is 3, apply per-step checks chosen by m_nSendTimes.
 * SendToPLC runs the download of four sections, while SendHandOPCUA and SendHandOPCUANode run a
 * fixed TCP frame sequence whose replies store IDs in EBoxMainWindow. Link objects and settings
 * live in EBoxMainWindow statics and are copied into this class or written back, and
 * m_SeleteFormat (0 serial, 1 TCP, -1 none) picks the path.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace EBOX
{
    /// <summary>
    /// ListenSet.xaml 的交互逻辑
    /// </summary>
    public partial class ListenSet : Window
    {
        /// <summary>
        /// Shared serial port for all the static send routines. Each constructor replaces it with
        /// EBoxMainWindow.m_ComDevice, and InitCOM writes it back there after opening or closing
        /// it.
        /// </summary>
        public static SerialPort ComDevice = new SerialPort();
        /// <summary>
        /// Copied from EBoxMainWindow.m_ClientSocket in the constructors. The send and receive code
        /// below reads EBoxMainWindow.m_ClientSocket directly.
        /// </summary>
        public static Socket m_Socket;    //网口通讯套接字
        /// <summary>
        /// Attempt counter for SendData. It is reset to 2 for every frame and counted down, so a
        /// frame is written at most twice.
        /// </summary>
        public static int m_nReSendTime = 1;
        /// <summary>
        /// Environment.TickCount taken right after a frame is written. Both wait loops and
        /// Com_DataReceived measure m_nTimeOut from this value.
        /// </summary>
        public static int m_nStartTimes = 0;
        /// <summary>
        /// Reply timeout in milliseconds. SendHandOPCUANode raises it to 20000 for its long frame
        /// and sets it back to 5000 after that frame succeeds.
        /// </summary>
        public static int m_nTimeOut = 5000;
        public static int m_nDesPort = 0;       //目标端口 
        /// <summary>
        /// Handshake between sender and receiver: 0 means waiting, 1 means the reply was accepted,
        /// 2 means failure (error reply, late data, timeout, or the receive loop ended). Only
        /// COM_Communication and TCP_Communication reset it to 0.
        /// </summary>
        public static int m_nSendFlag = 0;
        /// <summary>
        /// The receivers use the handshake rules when this is 3. For any other value they accept a
        /// reply only when it equals m_AckData exactly.
        /// </summary>
        public static int m_nType = 0;          //串口道网口操作类型（0：对码，1远程本机数据发送）
        /// <summary>
        /// Number (1 to 5) of the handshake frame in flight, set just before each SendData. It
        /// tells the type-3 receive logic which reply layout to expect, and the receivers raise it
        /// from 3 to 4 after parsing the third reply.
        /// </summary>
        public static int m_nSendTimes = 0;     //发送次数
        /// <summary>
        /// Total reply length in bytes, read from the header of a step-5 reply. That reply counts
        /// as complete once m_RcvData holds exactly this many bytes (twice as many hex characters).
        /// </summary>
        public static int m_nMsgLen = 0;        //侦长度
        public static string m_IPAddr = "";
        /// <summary>
        /// Last IPv4 address of this host found by InitTCPNet. It is only tested for being
        /// non-empty and is not cleared between calls.
        /// </summary>
        public static string m_LocalIPAddr = "";
        /// <summary>
        /// Received bytes as uppercase hex text, two characters per byte. It is cleared just before
        /// or after each frame is written, so it grows over the reply to one frame only.
        /// </summary>
        public static string m_RcvData = "";
        /// <summary>
        /// Reply expected for the current frame. The frame builders set it to the frame's 4-byte
        /// header, plus that header's CRC on the serial link, so the PLC must echo the header.
        /// </summary>
        public static string m_AckData = "";
        /// <summary>
        /// Receive buffer for TCPReceive. Each Receive call reads at most its 1024 bytes.
        /// </summary>
        public static byte[] m_rcvdata = new byte[1024];
        public static Thread m_threadTCPRev;     //开启一个用的线程
        /// <summary>
        /// First header byte for each link type, indexed by m_SeleteFormat (0 serial, 1 TCP), so
        /// m_SeleteFormat must be 0 or 1 whenever a frame is built. Both entries are "01".
        /// </summary>
        public static string[] m_sMsgTop = new string[2];

        /// <summary>
        /// These four fields are reassigned from EBoxMainWindow in the constructors and again at
        /// the start of SendToPLC, so the frames are built from the main window's current
        /// configuration, serial, network and remote-module settings.
        /// </summary>
        public static ConfigItem m_configItem = new ConfigItem();
        public static COMItem m_ComItem = new COMItem();
        public static NetItem m_NetItem = new NetItem();
        public static ObservableCollection<RmoteItem> m_RmoteData = new ObservableCollection<RmoteItem>();
        /// <summary>
        /// Scratch holder reused by SendCOMData, SendNetData and SendLocalData for the item list
        /// they are walking.
        /// </summary>
        public static ObservableCollection<FrameDataItem> m_arrData = new ObservableCollection<FrameDataItem>();

        /// <summary>
        /// 与PLC通讯数据初始化
        /// </summary>
        public ListenSet()
        {
            // Both header entries are written again on every construction, before any frame can be
            // built.
            m_sMsgTop[0] = "01";
            m_sMsgTop[1] = "01";

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Takes over the main window's live socket, receive thread and serial port so that the
            // static routines work on the same link objects.
            m_Socket = EBoxMainWindow.m_ClientSocket;
            m_threadTCPRev = EBoxMainWindow.m_threadTCPRev;
            ComDevice = EBoxMainWindow.m_ComDevice;
            InitializeComponent();

            m_configItem = EBoxMainWindow.m_configItem;
            m_ComItem = EBoxMainWindow.m_CurCOMItem;
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            m_RmoteData = EBoxMainWindow.m_RmoteData;
        }

        /// <summary>
        /// 操作类型（0：对码，1远程本机数据发送）
        /// </summary>
        /// <param name="nType">操作类型（0：对码，1远程本机数据发送）</param>
        public ListenSet(int nType)
        {
            m_sMsgTop[0] = "01";
            m_sMsgTop[1] = "01";

            // Stored statically because InitTCPNet (reached from btListen_Click) and the receive
            // thread read it later, after this constructor has returned.
            m_nType = nType;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            m_Socket = EBoxMainWindow.m_ClientSocket;
            m_threadTCPRev = EBoxMainWindow.m_threadTCPRev;
            ComDevice = EBoxMainWindow.m_ComDevice;
            InitializeComponent();

            m_configItem = EBoxMainWindow.m_configItem;
            m_ComItem = EBoxMainWindow.m_CurCOMItem;
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            m_RmoteData = EBoxMainWindow.m_RmoteData;
        }
        /// <summary>
        /// 说明所有端口的参数已经更新，串口可以重新打开了
        /// </summary>
        /// <param name="SeleteFormat">操作类型（0：串口，1网口）</param>
        public static void CloseCOMStatus(int SeleteFormat)
        {
            // Tears down one link type. 0 closes the serial port if it is open; 1 aborts the TCP
            // receive thread and closes the socket if a connection is marked started. Errors are
            // shown in a message box, not thrown.
            try
            {
                switch (SeleteFormat)
                {
                    case 0:    //串口打开状态验证
                        if (ComDevice.IsOpen)
                        {
                            ComDevice.Close();
                            // Closing the serial port also clears the TCP-started flag.
                            EBoxMainWindow.m_bTCPStart = false;
                        }
                        break;
                    case 1:    //网口打开状态验证
                        if (EBoxMainWindow.m_bTCPStart)
                        {
                            // The receive thread is stopped before its socket is closed. Clearing
                            // m_bTCPStart afterwards makes the next InitTCPNet call connect rather
                            // than disconnect.
                            EBoxMainWindow.m_threadTCPRev.Abort();
                            EBoxMainWindow.m_ClientSocket.Close();//socket关闭
                            EBoxMainWindow.m_bTCPStart = false;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误");
            }

        }



        /// <summary>
        /// 窗口初始化加载
        /// </summary>
        /// <param name="sender">win</param>
        /// <param name="e">win</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Fills the port list with the names the system reports. If the list is empty, InitCOM
            // later refuses to open a port.
            string[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
                cbComPort.Items.Add(port);

            //加载串口参数
            if (cbComPort.Items.Count > 0)
                cbComPort.SelectedIndex = 0;
            else
                cbComPort.Text = "未检测到串口";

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
            // Index 5 selects "19200" as the default baud rate.
            cbBaudRate.SelectedIndex = 5;

            cbParity.Items.Add("NONE");
            cbParity.Items.Add("ODD");
            cbParity.Items.Add("EVEN");
            // The index order NONE, ODD, EVEN matches Parity.None, Parity.Odd and Parity.Even (0,
            // 1, 2), which is why InitCOM casts SelectedIndex straight to Parity.
            cbParity.SelectedIndex = 0;

            cbDataBit.Items.Add("7");
            cbDataBit.Items.Add("8");
            // Index 1 selects 8 data bits.
            cbDataBit.SelectedIndex = 1;

            cbStopBit.Items.Add("1");
            cbStopBit.Items.Add("2");
            // The texts "1" and "2" equal the numeric values of StopBits.One and StopBits.Two,
            // which InitCOM relies on when it casts the parsed text.
            cbStopBit.SelectedIndex = 0;

            // Opens on the tab for the link type chosen last. Setting the index raises
            // SelectionChanged, which writes the same value back.
            tabCSolidify.SelectedIndex = EBoxMainWindow.m_SeleteFormat;
        }

        /// <summary>
        /// 选择不同的通信方式
        /// </summary>
        /// <param name="sender">TabControl</param>
        /// <param name="e">TabControl</param>
        private void tabCSolidify_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 while the tab control changes is ignored, so the UI never sets
            // m_SeleteFormat to -1; only btCancel_Click does that.
            if (tabCSolidify.SelectedIndex < 0)
                return;

            // The tab index doubles as the link type: 0 for serial, 1 for TCP.
            EBoxMainWindow.m_SeleteFormat = tabCSolidify.SelectedIndex;
        }

        /// <summary>
        /// 初始化Com口连接
        /// </summary>
        public void InitCOM()
        {
            // Works as a toggle: it opens the port if it is closed and closes it if it is open.
            // Any failure sets m_nLinkFlag to 0 so that btListen_Click keeps the window open.
            if (cbComPort.Items.Count <= 0)
            {
                MessageBox.Show("没有发现串口,请检查线路！");
                EBoxMainWindow.m_nLinkFlag = 0;
                return;
            }

            if (!ComDevice.IsOpen)
            {
                ComDevice.PortName = cbComPort.SelectedItem.ToString();
                ComDevice.BaudRate = Convert.ToInt32(cbBaudRate.SelectedItem.ToString());
                // Parity is cast from the list position and StopBits from the parsed text. For
                // example, index 2 becomes Parity.Even and the text "2" becomes StopBits.Two.
                ComDevice.Parity = (Parity)Convert.ToInt32(cbParity.SelectedIndex.ToString());
                ComDevice.DataBits = Convert.ToInt32(cbDataBit.SelectedItem.ToString());
                ComDevice.StopBits = (StopBits)Convert.ToInt32(cbStopBit.SelectedItem.ToString());
                try
                {
                    // If Open throws, the port stays closed, the error is shown, and the link flag
                    // drops to 0 before returning.
                    ComDevice.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "错误");
                    EBoxMainWindow.m_nLinkFlag = 0;
                    return;
                }

                btListen.Content = "停止";
                //监听
                EBoxMainWindow.m_SeleteFormat = 0;
                // From here on, bytes arriving on the port run Com_DataReceived on a SerialPort
                // worker thread, and that handler feeds m_RcvData.
                ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);
            }
            else
            {
                //PC与PLC通讯时 关掉串口
                try
                {
                    ComDevice.Close();
                    EBoxMainWindow.m_nLinkFlag = 0;
                }
                catch (Exception ex)
                {
                    EBoxMainWindow.m_nLinkFlag = 0;
                    MessageBox.Show(ex.Message, "错误");
                }
                btListen.Content = "启动";
            }

            // Publishes the port back to the main window so that later senders see its open or
            // closed state.
            EBoxMainWindow.m_ComDevice = ComDevice;//更新串口
            // While the port is open, the tab control and the start button are disabled.
            tabCSolidify.IsEnabled = !ComDevice.IsOpen;
            btListen.IsEnabled = !ComDevice.IsOpen;
        }

        /// <summary>
        /// 初始化网口连接
        /// </summary>
        /// <param name="sIpAddr">IP地址</param>
        /// <param name="sPort">端口地址</param>
        /// <param name="nType">操作状态（0：对码，1远程本机数据发送）</param>
        public static bool InitTCPNet(string sIpAddr, string sPort, int nType)
        {
            // Works as a toggle on m_bTCPStart. When it is false this connects and starts the
            // receive thread; when it is true this stops the thread and closes the socket. The
            // flag is flipped only after either branch has succeeded.
            if (!EBoxMainWindow.m_bTCPStart)
            {
                try
                {
                    // Set before the receive thread starts, so that the thread applies the correct
                    // reply rules from its first Receive.
                    m_nType = nType;
                    string hostname = Dns.GetHostName();               //得到本机的主机名  
                    IPHostEntry localhost = Dns.GetHostEntry(hostname); //取得本机IP   


                    //   列出IP地址
                    for (int i = 0; i < localhost.AddressList.Length; i++)
                    {
                        if (localhost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            m_LocalIPAddr = localhost.AddressList[i].ToString();
                        }
                    }

                    // Fails if this host has no IPv4 address. Because the field is static and
                    // never cleared, this can only trigger if no earlier call found an address.
                    if (m_LocalIPAddr == "")
                    {
                        MessageBox.Show("未获取到本地IP地址.");
                        EBoxMainWindow.m_nLinkFlag = 0;
                        return false;
                    }

                    m_IPAddr = sIpAddr;
                    // A port text that is not numeric throws here. The catch below reports it and
                    // sets m_nLinkFlag to 0.
                    m_nDesPort = Convert.ToInt32(sPort);

                    EBoxMainWindow.m_ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // IPAddress.Parse accepts only a literal address, not a host name; a bad
                    // string throws FormatException, which the catch below handles.
                    EBoxMainWindow.m_ClientSocket.Connect(IPAddress.Parse(m_IPAddr), m_nDesPort);

                    //开启TCP接收数据接收子线程  开启
                    EBoxMainWindow.m_threadTCPRev = new Thread(new ThreadStart(TCPReceive));
                    // The receive thread starts only after Connect has succeeded, because
                    // TCPReceive begins reading the socket at once.
                    EBoxMainWindow.m_threadTCPRev.Start();
                    // Sends SendData down the TCP path from now on.
                    EBoxMainWindow.m_SeleteFormat = 1;

                }
                catch (Exception ex)
                {
                    // Returning here skips the toggle at the end, so m_bTCPStart stays false after
                    // a failed connect.
                    EBoxMainWindow.m_nLinkFlag = 0;
                    MessageBox.Show(ex.Message);
                    return false;
                }
            }
            else///已连接 关闭连接 
            {
                //开启TCP接收数据接收子线程  关闭
                EBoxMainWindow.m_threadTCPRev.Abort();  //TCP数据接收线程
                // Disconnect path: the thread is aborted first and then the socket is closed, as
                // in CloseCOMStatus(1).
                EBoxMainWindow.m_ClientSocket.Close();//socket关闭
            }

            // The flag is true only after both Connect and the thread start have succeeded, and
            // false after a disconnect.
            EBoxMainWindow.m_bTCPStart = !EBoxMainWindow.m_bTCPStart;

            return true;
        }


        //接收回调
        public static void TCPReceive()
        {
            // Runs on its own thread for the whole connection. It blocks in Receive, appends the
            // bytes to m_RcvData, and sets m_nSendFlag for whichever sender is waiting. Any
            // exception, such as a closed socket or an abort, ends the thread without a message.
            try
            {//开启接收线程轮询 
                int rdata = 0;
                string strTime = "";

                while (true)  //轮询
                {
                    //这里是接收线程使用的套接字 不会影响发送数据方法中使用的套接字
                    rdata = EBoxMainWindow.m_ClientSocket.Receive(m_rcvdata, 1024, SocketFlags.None);
                    // Receive returns 0 when the peer closes the connection. The loop then ends,
                    // and the code after it reports failure to a waiting sender.
                    if (rdata == 0)
                        break;
                    for (int i = 0; i < rdata; i++)
                    {
                        // Each byte becomes two uppercase hex digits. For example, bytes 0x01 0x66
                        // append "0166", so the string length is always twice the number of bytes
                        // received.
                        m_RcvData = m_RcvData + m_rcvdata[i].ToString("X2");
                    }

                    if (m_nType == 3)//监听
                    {
                        // The lengths are in hex characters, not bytes. Step 1 accepts 28 or more
                        // (14 bytes), step 2 accepts 119 or more, and 56 or more passes at any
                        // step.
                        if ((m_RcvData.Length >= 28 && m_nSendTimes == 1) || (m_RcvData.Length >= 119 && m_nSendTimes == 2) || (m_RcvData.Length >= 56))
                        {
                            // Step-2 reply with the expected prefix and more than 118 bytes. It
                            // yields two little-endian 32-bit values: one at byte offset 8 and one
                            // at byte offset 115.
                            if (m_RcvData.Substring(0, 6).ToLower() == "4f504e".ToLower()
                                && m_nSendTimes == 2
                                && m_RcvData.Length / 2 > 118)
                            {
                                strTime = setStringValue(m_RcvData, 8, 4, 1);
                                // Convert.ToInt32 with base 16 reads the reordered hex, so
                                // "00000105" becomes 261. Eight digits starting with 8 to F
                                // produce a negative int.
                                EBoxMainWindow.m_nOPCUAID = Convert.ToInt32(strTime, 16);
                                strTime = setStringValue(m_RcvData, 115, 4, 1);
                                EBoxMainWindow.m_TokenID = Convert.ToInt32(strTime, 16);

                                m_nSendFlag = 1;
                            }
                            else if (m_nSendTimes == 3)
                            {
                                strTime = setStringValue(m_RcvData, 52, 1, 1);
                                EBoxMainWindow.m_nNodeIDLen = Convert.ToInt32(strTime, 16);
                                m_nSendTimes++;
                                m_nSendFlag = 1;
                            }
                            else if (m_nSendTimes == 5)
                            {
                                if (m_RcvData.Substring(0, 6).ToLower() == "4d5347".ToLower())
                                {
                                    strTime = setStringValue(m_RcvData, 4, 4, 1);
                                    m_nMsgLen = Convert.ToInt32(strTime, 16);
                                }

                                // If the prefix did not match, m_nMsgLen still holds its earlier
                                // value, which starts at 0.
                                if (m_RcvData.Length / 2 == m_nMsgLen)
                                {
                                    m_nSendFlag = 1;
                                    NetStandardPro.m_sOPCNodeData = m_RcvData;
                                }
                            }
                            else if (m_nSendTimes != 2)
                            {
                                m_nSendFlag = 1;
                            }
                        }

                        // An error prefix at the start of the reply marks failure and ends the
                        // thread. A later send needs a new connection.
                        if (m_RcvData.Substring(0, 6) == "455252")
                        {
                            m_nSendFlag = 2;
                            break;
                        }
                        // In type-3 mode the loop restarts here and never reaches the m_bTCPStart
                        // check. It ends only on an error reply, a zero-byte receive, or an
                        // exception.
                        continue;
                    }
                    else
                    {
                        // Requires the whole reply collected so far to equal the expected text.
                        // Both sides are built with "X2", so the letters match in case.
                        if (m_RcvData == m_AckData)
                        {
                            m_nSendFlag = 1;
                        }
                    }                   

                    // Checked only after a Receive returns, so clearing m_bTCPStart does not wake
                    // a thread that is blocked in Receive.
                    if (!EBoxMainWindow.m_bTCPStart)///如果客户端和服务器断开连接
                        break;
                }
                // Any normal exit from the loop signals failure, so that a sender still waiting
                // stops instead of running to its timeout.
                m_nSendFlag = 2;
            }
            catch
            {
            }
        }

        //数据监听
        public void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Reads only the bytes available now. A reply can arrive over several events, which is
            // why the text keeps growing in m_RcvData between checks.
            byte[] buff = new byte[ComDevice.BytesToRead];
            ComDevice.Read(buff, 0, buff.Length);
            for (int i = 0; i < buff.Length; i++)
            {
                m_RcvData = m_RcvData + buff[i].ToString("X2");
            }

            // Bytes arriving more than m_nTimeOut ms after the last write set failure at once,
            // instead of being checked.
            if (Math.Abs(Environment.TickCount - m_nStartTimes) < m_nTimeOut)
            {
                if (m_nType == 3)
                {
                    if ((m_RcvData.Length >= 28 && m_nSendTimes == 1) || (m_RcvData.Length >= 119 && m_nSendTimes == 2) || (m_RcvData.Length >= 56))
                    {
                        // Unlike the TCP path, this does not require more than 118 bytes before
                        // reading offset 115.
                        if (m_RcvData.Substring(0, 6).ToLower() == "4f504e".ToLower() && m_nSendTimes == 2)
                        {
                            EBoxMainWindow.m_nOPCUAID = Convert.ToInt32(setStringValue(m_RcvData, 8, 4, 1), 16);
                            EBoxMainWindow.m_TokenID = Convert.ToInt32(setStringValue(m_RcvData, 115, 4, 1), 16);
                            m_nSendFlag = 1;
                        }
                        else if (m_nSendTimes == 3)
                        {
                            // Same step-3 handling as TCPReceive: it reads the single byte at
                            // offset 52 and moves the step to 4.
                            EBoxMainWindow.m_nNodeIDLen = Convert.ToInt32(setStringValue(m_RcvData, 52, 1, 1), 16);
                            m_nSendTimes++;
                            m_nSendFlag = 1;
                        }
                        else if (m_nSendTimes == 5)
                        {
                            if (m_RcvData.Substring(0,6).ToLower()=="4d5347".ToLower())
                            {
                                m_nMsgLen = Convert.ToInt32(setStringValue(m_RcvData, 4, 4, 1), 16);
                            }
                            // Here a complete step-5 reply only sets the flag; it is not copied to
                            // NetStandardPro.m_sOPCNodeData.
                            if (m_RcvData.Length / 2 == m_nMsgLen)
                            {
                                m_nSendFlag = 1;
                            }

                        }
                        else
                        {
                            // This else also covers step 2 when the prefix did not match, so on
                            // the serial path such a reply counts as success once the length
                            // threshold is met.
                            m_nSendFlag = 1;
                        }

                    }

                    // An error prefix marks failure for the waiting sender.
                    if (m_RcvData.Substring(0, 6) == "455252")
                    {
                        m_nSendFlag = 2;
                        return;
                    }
                }
                else
                {
                    // For types other than 3, only an exact match with m_AckData marks success.
                    // Shorter partial replies leave the flag at 0 until more bytes come.
                    if (m_RcvData == m_AckData)
                    {
                        m_nSendFlag = 1;
                        return;
                    }
                }
            }
            else
            {
                m_nSendFlag = 2;
            }
        }

        /// <summary>
        /// 发送数据给PLC
        /// </summary>
        /// <param name="sData">发送的字符串</param>
        public static bool SendData(string sData)
        {
            // Turns hex text into bytes and sends them over the selected link, retrying once. For
            // example, "01 66 01 04" loses its spaces and becomes 4 bytes. A trailing odd
            // character is dropped by the integer division, and a non-hex pair makes
            // Convert.ToByte throw out of this method.
            byte[] data;
            int i = 0;

            sData = sData.Replace(" ", "");
            data = new byte[sData.Length / 2];
            for (i = 0; i < sData.Length / 2; i++)
            {
                data[i] = Convert.ToByte(sData.Substring(i * 2, 2).Replace(" ", ""), 16);
            }

            // Two attempts, each waiting up to m_nTimeOut. With the default of 5000 ms, an
            // unanswered frame blocks the caller for about 10 seconds before this returns false.
            m_nReSendTime = 2;
            while (m_nReSendTime > 0)
            {
                //串口
                if (EBoxMainWindow.m_SeleteFormat == 0)
                {
                    if (COM_Communication(data))
                        return true;
                }
                else
                {//网口
                    if (TCP_Communication(data))
                        return true;
                }
                m_nReSendTime--;
            }

            return false;
        }

        public static bool COM_Communication(byte[] data)
        {
            // A closed port returns false at once, so both attempts in SendData fail without
            // waiting.
            if (ComDevice.IsOpen)
            {
                try
                {
                    // The text is cleared before the write, so the receive handler compares only
                    // bytes that arrive for this frame.
                    m_RcvData = "";
                    ComDevice.Write(data, 0, data.Length);
                    m_nSendFlag = 0;
                    m_nStartTimes = Environment.TickCount;
                    // Busy-waits on the caller's thread with no sleep, polling the flag that
                    // Com_DataReceived sets. It returns true on 1 and false on 2.
                    do
                    {
                        if (m_nSendFlag == 1)
                        {
                            return true;
                        }
                        else if (m_nSendFlag == 2)
                        {
                            return false;
                        }

                    } while (Math.Abs(Environment.TickCount - m_nStartTimes) <= m_nTimeOut);

                    // After a timeout the flag is set to 2, so the state looks the same as a
                    // failure reported by the receiver.
                    m_nSendFlag = 2;
                    return false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "错误");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same wait loop as COM_Communication, but it sends on EBoxMainWindow.m_ClientSocket, and
        /// TCPReceive sets the flag. A send exception is shown, false is returned, and SendData
        /// makes one more attempt.
        /// </summary>
        public static bool TCP_Communication(byte[] data)
        {
            try
            {
                EBoxMainWindow.m_ClientSocket.Send(data);
                m_RcvData = "";
                m_nSendFlag = 0;
                m_nStartTimes = Environment.TickCount;
                do
                {
                    if (m_nSendFlag == 1)
                    {
                        return true;
                    }
                    else if (m_nSendFlag == 2)
                    {
                        return false;
                    }
                } while (Math.Abs(Environment.TickCount - m_nStartTimes) <= m_nTimeOut);

                m_nSendFlag = 2;
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误");
                return false;
            }
        }

        /// <summary>
        /// 按小端转换 字符串内容  str[0] &lt;&lt;8最大数据都是四个字节 前面必定两个零
        /// </summary>
        /// <param name="sData">字符串内容</param>
        /// <param name="startAddr">开始位置一个字节位8</param>
        /// <param name="Datalen">转换的字节长度</param>
        /// <param name="Modes">1:小端转换 2大端转换</param>
        /// <returns>返回转换后的内容</returns>
        public static string setStringValue(string sData, int startAddr, int Datalen, int Modes)
        {
            // Copies Datalen bytes (two hex characters each), starting at byte offset startAddr of
            // the hex text. Mode 2 keeps their order; mode 1 reverses it, turning a little-endian
            // field into big-endian hex for Convert.ToInt32. For example, from "0A0B0C0D0E" with
            // start 1 and length 2, mode 1 gives "0C0B" and mode 2 gives "0B0C". Any other mode
            // gives "", and a range past the end throws.
            int i = 0;
            string valueData = "";

            switch (Modes)
            {
                case 2:  //高位转换
                    for (i = 0; i < Datalen; i++)
                    {
                        valueData += sData.Substring((startAddr * 2) + 2 * i, 2);
                    }
                    break;
                case 1:  //低位转换
                    for (i = Datalen - 1; i >= 0; i--)
                    {
                        valueData += sData.Substring((startAddr * 2) + 2 * i, 2);
                    }
                    break;
            }

            return valueData;
        }

        /// <summary>
        /// 按大小端转换成字符串
        /// </summary>
        /// <param name="nData">要转换的整数</param>
        /// <param name="Datalen">转换后的长度</param>
        /// <param name="Modes">1:小端转换 2大端转换</param>
        /// <returns>转换后的结果</returns>
        public static string setValueString(int nData, int Datalen, int Modes)
        {
            // Writes the low Datalen bytes of nData as hex. Mode 1 puts the least significant byte
            // first and mode 2 the most significant byte first. For example, 0x1234 with length 4
            // gives "34120000" in mode 1 and "00001234" in mode 2. Because of the arithmetic
            // shift, -1 gives "FFFFFFFF".
            int i = 0;
            string data = "";

            switch (Modes)
            {
                case 1:
                    for (i = 0; i < Datalen; i++)
                    {
                        data += ((nData >> (i * 8)) & 0xFF).ToString("X2");
                    }
                    break;
                case 2:
                    for (i = Datalen - 1; i >= 0; i--)
                    {
                        data += ((nData >> (i * 8)) & 0xFF).ToString("X2");
                    }
                    break;
            }

            return data;
        }

        /// <summary>
        /// 握手OPCUA协议
        /// </summary>
        /// <param name="sIpAddr">IP地址</param>
        /// <param name="sPort">端口地址</param>
        /// <returns></returns>
        public static bool SendHandOPCUA(string sIpAddr, string sPort)
        {
            // Sends five frames over a fresh TCP link in type-3 mode, reading the IDs from replies
            // 2 and 3 into EBoxMainWindow. It closes the link when the sequence ends. Any failure
            // in frames 1 to 4 closes the link and returns false.
            int i = 0;
            int nlength = 0;
            int nDataLen = 0;
            byte[] sendData = new byte[0];
            byte[] sIpAddrByte = new byte[0];
            byte[] sPortByte = new byte[0];

            ProgressBarWin pb = new ProgressBarWin(1);
            pb.Show();

            // Connecting here with type 3 selects the handshake reply rules in TCPReceive.
            // Progress window 1 covers the connect and window 2 covers the frame exchange.
            if (!InitTCPNet(sIpAddr, sPort, 3))
            {
                pb.Close();
                return false;
            }
            pb.Close();
            pb = new ProgressBarWin(2);
            pb.Show();

            sIpAddrByte = ASCIIEncoding.ASCII.GetBytes(sIpAddr);
            sPortByte = ASCIIEncoding.ASCII.GetBytes(sPort);
            // Frame 1 is the 42-byte template from opcuaHead1, followed by "ip:port" in ASCII. For
            // example, an 11-character address and a 4-character port give nDataLen 16 and nlength
            // 58.
            nlength = 14 + 28 + sIpAddrByte.Length + sPortByte.Length + 1;
            nDataLen = sIpAddrByte.Length + sPortByte.Length + 1;
            sendData = new byte[nlength];
            Array.Copy(NetStandardPro.opcuaHead1, 0, sendData, 0, 28 + 14);
            // Bytes 4 to 7 hold the total frame length, least significant byte first, so 58 is
            // written as 3A 00 00 00.
            sendData[4] = (byte)(nlength & 0xff);
            sendData[5] = (byte)((nlength >> 8) & 0xff);
            sendData[6] = (byte)((nlength >> 16) & 0xff);
            sendData[7] = (byte)((nlength >> 24) & 0xff);
            // Bytes 27 to 30 hold nDataLen plus 10 in little-endian order; with the example above
            // that is 26.
            sendData[27] = (byte)(10 + nDataLen);
            sendData[28] = (byte)((10 + nDataLen >> 8) & 0xff);
            sendData[29] = (byte)((10 + nDataLen >> 16) & 0xff);
            sendData[30] = (byte)((10 + nDataLen >> 24) & 0xff);

            for (i = 0; i < sIpAddrByte.Length; i++)
            {
                sendData[28 + 14 + i] = sIpAddrByte[i];
            }
            // After the loop, i equals the address length, so the colon goes right after the
            // address and the port starts one byte later.
            sendData[28 + 14 + i] = (byte)(':');
            for (i = 0; i < sPortByte.Length; i++)
            {
                sendData[29 + 14 + sIpAddrByte.Length + i] = sPortByte[i];
            }
            string sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            // m_nSendTimes is set before each send so that the receive thread parses that frame's
            // reply with the right rule.
            m_nSendTimes = 1;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("发送第1次握手帧失败,数据帧添加失败。。。");
                // On failure the socket and the receive thread are torn down, so a retry of the
                // handshake starts with a new connection.
                CloseCOMStatus(1);
                return false;
            }

            // Frame 2 is the opcuaHead2 template unchanged. Its reply supplies m_nOPCUAID and
            // m_TokenID for frames 3 to 5.
            sendData = new byte[NetStandardPro.opcuaHead2.Length];
            Array.Copy(NetStandardPro.opcuaHead2, 0, sendData, 0, NetStandardPro.opcuaHead2.Length);

            sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            m_nSendTimes = 2;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("发送第2次握手帧失败,数据帧添加失败。。。");
                CloseCOMStatus(1);
                return false;
            }

            // Frame 3 takes the first 172 template bytes and the 83 bytes from template offset
            // 190, with the "ip:port" text in between in place of template bytes 172 to 189. The
            // total is 255 + nDataLen, which equals 256 + address + port. For example, 11 and 4
            // give 271 bytes.
            nlength = 273 + sIpAddrByte.Length + sPortByte.Length - 17;
            sendData = new byte[nlength];
            for (i = 0; i < 172; i++)  //包头
            {
                sendData[i] = NetStandardPro.opcuaHead3[i];
            }

            for (i = 0; i < 83; i++)    //包头
            {
                sendData[172 + nDataLen + i] = NetStandardPro.opcuaHead3[i + 190];
            }
            // The same length is written little-endian into bytes 4 to 7.
            sendData[4] = (byte)((273 + sIpAddrByte.Length + sPortByte.Length - 17) & 0xff);
            sendData[5] = (byte)(((273 + sIpAddrByte.Length + sPortByte.Length - 17) >> 8) & 0xff);
            sendData[6] = (byte)(((273 + sIpAddrByte.Length + sPortByte.Length - 17) >> 16) & 0xff);
            sendData[7] = (byte)(((273 + sIpAddrByte.Length + sPortByte.Length - 17) >> 24) & 0xff);
            // Bytes 8 to 11 carry the ID from the step-2 reply and bytes 12 to 15 carry the token,
            // both least significant byte first.
            sendData[8] = (byte)(EBoxMainWindow.m_nOPCUAID & 0xff);
            sendData[9] = (byte)(EBoxMainWindow.m_nOPCUAID >> 8 & 0xff);
            sendData[10] = (byte)(EBoxMainWindow.m_nOPCUAID >> 16 & 0xff);
            sendData[11] = (byte)(EBoxMainWindow.m_nOPCUAID >> 24 & 0xff);
            sendData[12] = (byte)(EBoxMainWindow.m_TokenID & 0xff);
            sendData[13] = (byte)(EBoxMainWindow.m_TokenID >> 8 & 0xff);
            sendData[14] = (byte)(EBoxMainWindow.m_TokenID >> 16 & 0xff);
            sendData[15] = (byte)(EBoxMainWindow.m_TokenID >> 24 & 0xff);
            // Byte 158 gets 11 + address + port bytes (nDataLen + 10); for the example, 26.
            sendData[158] = (byte)(28 + sIpAddrByte.Length + sPortByte.Length - 17);

            for (i = 0; i < sIpAddrByte.Length; i++)
            {
                sendData[172 + i] = sIpAddrByte[i];
            }
            // i again equals the address length here, so the colon sits at 172 + that length and
            // the port follows it.
            sendData[172 + i] = (byte)(':');
            for (i = 0; i < sPortByte.Length; i++)
            {
                sendData[173 + sIpAddrByte.Length + i] = sPortByte[i];
            }

            sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            m_nSendTimes = 3;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("发送第3次握手帧失败,数据帧添加失败。。。");
                CloseCOMStatus(1);
                return false;
            }

            int nNodeIDLen = 0;
            // Frame 4 keeps template bytes 0 to 29 and moves the template from byte 46 onward by
            // nNodeIDLen - 16. The 16 template bytes at 30 to 45 become nNodeIDLen zero bytes, and
            // the byte value read from reply 3 goes into byte 28.
            nNodeIDLen = NetStandardPro.GetNodeIDLen(2,EBoxMainWindow.m_nNodeIDLen);
            sendData = new byte[NetStandardPro.opcuaHead4.Length + nNodeIDLen - 16];
            for (i = 0; i < 30; i++)  //包头
            {
                sendData[i] = NetStandardPro.opcuaHead4[i];
            }
            for (i = 46; i < NetStandardPro.opcuaHead4.Length; i++)
            {
                sendData[i + nNodeIDLen - 16] = NetStandardPro.opcuaHead4[i];
            }

            // The total length goes into bytes 4 to 7, and the ID and token go into bytes 8 to 15,
            // laid out as in frame 3.
            sendData[4] = (byte)((NetStandardPro.opcuaHead4.Length + nNodeIDLen - 16) & 0xff);
            sendData[5] = (byte)(((NetStandardPro.opcuaHead4.Length + nNodeIDLen - 16) >> 8) & 0xff);
            sendData[6] = (byte)(((NetStandardPro.opcuaHead4.Length + nNodeIDLen - 16) >> 16) & 0xff);
            sendData[7] = (byte)(((NetStandardPro.opcuaHead4.Length + nNodeIDLen - 16) >> 24) & 0xff);
            sendData[8] = (byte)(EBoxMainWindow.m_nOPCUAID & 0xff);
            sendData[9] = (byte)(EBoxMainWindow.m_nOPCUAID >> 8 & 0xff);
            sendData[10] = (byte)(EBoxMainWindow.m_nOPCUAID >> 16 & 0xff);
            sendData[11] = (byte)(EBoxMainWindow.m_nOPCUAID >> 24 & 0xff);
            sendData[12] = (byte)(EBoxMainWindow.m_TokenID & 0xff);
            sendData[13] = (byte)(EBoxMainWindow.m_TokenID >> 8 & 0xff);
            sendData[14] = (byte)(EBoxMainWindow.m_TokenID >> 16 & 0xff);
            sendData[15] = (byte)(EBoxMainWindow.m_TokenID >> 24 & 0xff);
            sendData[28] = (byte)(EBoxMainWindow.m_nNodeIDLen & 0xff);

            sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            m_nSendTimes = 4;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("读取数据帧失败。。。");
                CloseCOMStatus(1);
                return false;
            }

            // Frame 5 is a fixed prefix, the ID and token in little-endian lowercase hex, and a
            // fixed tail. SendData accepts either letter case. Its result is not checked: the link
            // is closed and the method returns true once frame 4 has succeeded.
            sValue = "434c4f4639000000";
            sValue += ((EBoxMainWindow.m_nOPCUAID) & 0xff).ToString("x2");
            sValue += (((EBoxMainWindow.m_nOPCUAID) >> 8) & 0xff).ToString("x2");
            sValue += (((EBoxMainWindow.m_nOPCUAID) >> 16) & 0xff).ToString("x2");
            sValue += (((EBoxMainWindow.m_nOPCUAID) >> 24) & 0xff).ToString("x2");
            sValue += (EBoxMainWindow.m_TokenID & 0xff).ToString("x2");
            sValue += ((EBoxMainWindow.m_TokenID >> 8) & 0xff).ToString("x2");
            sValue += ((EBoxMainWindow.m_TokenID >> 16) & 0xff).ToString("x2");
            sValue += ((EBoxMainWindow.m_TokenID >> 24) & 0xff).ToString("x2");
            sValue += "35000000030000000100c401000052f30eb5cb21d5010000000000000000ffffffff00000000000000";

            m_nSendTimes = 5;
            SendData(sValue);

            CloseCOMStatus(1);  //关闭Socket端口
            pb.Close();

            return true;
        }

        /// <summary>
        /// 握手OPCUA协议并发送节点信息
        /// </summary>
        /// <param name="sIpAddr">IP地址</param>
        /// <param name="sPort">端口地址</param>
        public static bool SendHandOPCUANode(string sIpAddr, string sPort)
        {
            // Same link setup and first two frames as SendHandOPCUA. It then sends one long step-5
            // frame whose reply TCPReceive stores in NetStandardPro.m_sOPCNodeData, sends a
            // closing frame, and closes the link.
            int i = 0;
            int nlength = 0;
            int nDataLen = 0;
            byte[] sendData = new byte[0];
            byte[] sIpAddrByte = new byte[0];
            byte[] sPortByte = new byte[0];

            ProgressBarWin pb = new ProgressBarWin(1);
            pb.Show();

            if (!InitTCPNet(sIpAddr, sPort, 3))
            {
                pb.Close();
                return false;
            }
            pb.Close();

            pb = new ProgressBarWin(2);
            pb.Show();

            sIpAddrByte = ASCIIEncoding.ASCII.GetBytes(sIpAddr);
            sPortByte = ASCIIEncoding.ASCII.GetBytes(sPort);

            // Frame 1 is built exactly as in SendHandOPCUA: a 42-byte template plus "ip:port",
            // with the length in bytes 4 to 7 and nDataLen + 10 in bytes 27 to 30.
            nlength = 14 + 28 + sIpAddrByte.Length + sPortByte.Length + 1;  //Ip地址加端口号 地址加':'号
            nDataLen = sIpAddrByte.Length + sPortByte.Length + 1;

            sendData = new byte[nlength];
            Array.Copy(NetStandardPro.opcuaHead1, 0, sendData, 0, 28 + 14);
            sendData[4] = (byte)(nlength & 0xff);
            sendData[5] = (byte)((nlength >> 8) & 0xff);
            sendData[6] = (byte)((nlength >> 16) & 0xff);
            sendData[7] = (byte)((nlength >> 24) & 0xff);
            sendData[27] = (byte)(10 + nDataLen);
            sendData[28] = (byte)((10 + nDataLen >> 8) & 0xff);
            sendData[29] = (byte)((10 + nDataLen >> 16) & 0xff);
            sendData[30] = (byte)((10 + nDataLen >> 24) & 0xff);

            for (i = 0; i < sIpAddrByte.Length; i++)
            {
                sendData[28 + 14 + i] = sIpAddrByte[i];
            }
            // i equals the address length after the loop, so the colon comes straight after the
            // address.
            sendData[28 + 14 + i] = (byte)(':');
            for (i = 0; i < sPortByte.Length; i++)
            {
                sendData[29 + 14 + sIpAddrByte.Length + i] = sPortByte[i];
            }

            string sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            // A failed frame 1 or frame 2 closes the link and returns false before any IDs are
            // used.
            m_nSendTimes = 1;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("发送第1次握手帧失败,数据帧添加失败。。。");
                CloseCOMStatus(1);
                return false;
            }

            sendData = new byte[NetStandardPro.opcuaHead2.Length];
            Array.Copy(NetStandardPro.opcuaHead2, 0, sendData, 0, NetStandardPro.opcuaHead2.Length);
            sValue = "";
            for (i = 0; i < sendData.Length; i++)
            {
                sValue += sendData[i].ToString("X2");
            }

            m_nSendTimes = 2;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("发送第2次握手帧失败,数据帧添加失败。。。");
                CloseCOMStatus(1);
                return false;
            }


            // This frame is built directly as hex text: prefix, total length, ID and token, each 4
            // bytes little-endian, then a fixed block, then a length-prefixed string. The length
            // field is 80 + address + port; for an 11-character address and a 4-character port
            // that is 95.
            sValue = "4d534746";
            sValue += setValueString(97 + sIpAddrByte.Length + sPortByte.Length - 17, 4, 1);
            sValue += setValueString(EBoxMainWindow.m_nOPCUAID, 4, 1);
            sValue += setValueString(EBoxMainWindow.m_TokenID, 4, 1);
            sValue += "34000000020000000100ac0100002cf80d924826d5010100000000000000ffffffff10270000000000";
            // The string length is 11 + address + port, which counts the 10 fixed bytes appended
            // next, the address, the colon and the port. For the example above it is 26.
            sValue += setValueString(sIpAddrByte.Length + sPortByte.Length + 11, 4, 1);
            sValue += "6f70632e7463703a2f2f";
            for (i = 0; i < sIpAddrByte.Length; i++)
            {
                sValue += sIpAddrByte[i].ToString("x2");
            }
            sValue += "3a";
            for (i = 0; i < sPortByte.Length; i++)
            {
                sValue += sPortByte[i].ToString("x2");
            }
            // Eight zero bytes end the frame after the port text.
            sValue += "0000000000000000";

            m_nSendTimes = 5;
            // The step-5 rule waits until the whole message announced in the reply header has
            // arrived, so this frame gets a 20-second timeout per attempt. The timeout goes back
            // to 5000 after success.
            m_nTimeOut = 20000;
            if (!SendData(sValue))
            {
                pb.Close();
                MessageBox.Show("读取数据帧失败。。。");
                CloseCOMStatus(1);
                return false;
            }
            m_nTimeOut = 5000;

            // Closing frame, the same bytes as the last frame of SendHandOPCUA, built with
            // setValueString in mode 1. Its result is not checked before the link is closed.
            sValue = "434c4f4639000000";
            sValue += setValueString(EBoxMainWindow.m_nOPCUAID, 4, 1);
            sValue += setValueString(EBoxMainWindow.m_TokenID, 4, 1);
            sValue += "35000000030000000100c401000052f30eb5cb21d5010000000000000000ffffffff00000000000000";

            m_nSendTimes = 5;
            SendData(sValue);

            CloseCOMStatus(1);
            pb.Close();
            return true;
        }

        public static void GetOpcUaNode()
        {

        }

        /// <summary>
        /// modbus协议16位结果校验
        /// </summary>
        /// <param name="sData">需要校验的内容</param>
        /// <returns>返回校验国后的内容</returns>
        public static int GetCRC16_Modbus(string sData)
        {
            // Modbus CRC-16 over hex text, two characters per byte, with any odd trailing
            // character ignored. It runs the MSB-first shift with polynomial 0x8005 on
            // bit-reversed input bytes and bit-reverses the result, which matches the usual
            // reflected form: start 0xFFFF, no final XOR. Callers append the low byte first. The
            // well-known check is the ASCII text "123456789", whose CRC is 0x4B37.
            int j, k;
            int wPolynom = 0x8005;
            int wCRCWord = 0xFFFF;
            byte temp = 0x00;
            byte Value;
            byte[] sCRCByte = new byte[sData.Length / 2];

            for (k = 0; k < sCRCByte.Length; k++)
            {
                sCRCByte[k] = Convert.ToByte(sData.Substring(k * 2, 2).Replace(" ", ""), 16);
            }

            for (k = 0; k < sCRCByte.Length; k++)
            {
                Value = sCRCByte[k];
                temp = Value;
                temp = InvertUint8(temp);

                // The reversed byte is XORed into bits 8 to 15 so that the 8 shifts below process
                // it from bit 15 downward.
                wCRCWord ^= (temp & 0xFF) << 8;

                for (j = 0; j < 8; j++)
                {
                    if ((wCRCWord & 0x8000) == 0x8000)
                    {
                        wCRCWord = (wCRCWord << 1) ^ wPolynom;
                    }
                    else
                    {
                        wCRCWord <<= 1;
                    }
                }

                // The int register grows past 16 bits as it shifts, so it is masked back to 16
                // bits after each byte.
                wCRCWord &= 0xFFFF;
            }
            // Reversing the register gives the reflected result. Its low byte is the first CRC
            // byte on the wire.
            wCRCWord = InvertUint16(wCRCWord);

            return wCRCWord;
        }

        /// <summary>
        /// 实现按位颠倒
        /// </summary>
        /// <param name="srcBuf">要进行反置操作操作的字符</param>
        /// <returns>返回颠倒后的字符串</returns>
        public static byte InvertUint8(byte srcBuf)
        {
            // Mirrors the bits of one byte: bit i moves to bit 7 - i. For example, 0x0B (00001011)
            // becomes 0xD0 (11010000), and 0x01 becomes 0x80.
            int i;
            int destBuf = 0x00;
            for (i = 0; i < 8; i++)
            {
                if ((srcBuf & (1 << i)) == (1 << i))
                {
                    destBuf |= (1 << (7 - i));
                }
            }

            return (byte)destBuf;
        }

        /// <summary>
        /// 用于配置CRC 可以置换
        /// </summary>
        /// <param name="srcBuf">要置换的内容</param>
        /// <returns>交换后的结果</returns>
        public static int InvertUint16(int srcBuf)
        {
            // Mirrors the low 16 bits: bit i moves to bit 15 - i, and higher input bits are
            // ignored. For example, 0x0001 becomes 0x8000.
            int i;
            int destBuf = 0x00;
            for (i = 0; i < 16; i++)
            {
                if ((srcBuf & (1 << i)) == (1 << i))
                {
                    destBuf |= (1 << (15 - i));
                }
            }
            return destBuf;
        }

        /// <summary>
        /// 串口/网口启动
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">button</param>
        private void btListen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is set to 1 first, and InitCOM or InitTCPNet drop it to 0 on failure.
                // The window closes only if it is still 1. A serial click that closes an open port
                // sets it to 0, while a TCP click that disconnects leaves it at 1.
                EBoxMainWindow.m_nLinkFlag = 1;
                switch (EBoxMainWindow.m_SeleteFormat)
                {
                    case 0://串口
                        InitCOM();
                        break;
                    case 1://网口
                        // The return value is ignored because the outcome is carried in
                        // m_nLinkFlag. m_nType comes from the constructor that opened this window.
                        InitTCPNet(txtAddr.Text, txtPort.Text, m_nType);
                        break;
                }
                if (EBoxMainWindow.m_nLinkFlag == 1)
                {
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown by the open calls, for example when no port item is selected,
                // leave the window open with the link flag at 0.
                EBoxMainWindow.m_nLinkFlag = 0;
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 取消设置串网口参数
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">button</param>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Sets the link type to -1 ("none"), so SendToPLC refuses to send until a link is
            // chosen again.
            EBoxMainWindow.m_nLinkFlag = 0;
            EBoxMainWindow.m_SeleteFormat = -1;
            this.Close();
        }

        /// <summary>
        /// 发送数据给PLC（其余的类调用）
        /// </summary>
        public static void SendToPLC()
        {
            // Downloads the whole configuration in a fixed order. The request frames for sections
            // 4, 1, 2 and 3 come first. Then sections 1, 2 and 3 each send their data frames
            // followed by a finish frame, and the configuration frame and finish 4 come last. The
            // first frame that gets no reply stops the sequence with a message, and every step
            // blocks the calling thread while SendData waits.
            if (EBoxMainWindow.m_SeleteFormat < 0)
            {
                MessageBox.Show("未选择通讯方式", "错误");
                return;
            }
            // The link must be open for the chosen type, which means the port is open for serial
            // or the started flag is set for TCP.
            if (EBoxMainWindow.m_SeleteFormat == 0 && !ComDevice.IsOpen)
            {
                MessageBox.Show("串口未打开", "错误");
                return;
            }
            else if (EBoxMainWindow.m_SeleteFormat == 1 && !EBoxMainWindow.m_bTCPStart)
            {
                MessageBox.Show("以太网未连接", "错误");
                return;
            }

            if (!EBoxMainWindow.CheckFreeFrameData())
            {
                return;
            }

            EBoxMainWindow.UpdateFreeData(2);  //将空帧加到Arraylist集合
            EBoxMainWindow.UpdateFreeData(4);
            EBoxMainWindow.UpdataReadDataOff();
            EBoxMainWindow.UpdataDataStep();

            // Settings are read again after the main window's updates, so the frames below use the
            // latest values.
            m_configItem = EBoxMainWindow.m_configItem;
            m_ComItem = EBoxMainWindow.m_CurCOMItem;
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            m_RmoteData = EBoxMainWindow.m_RmoteData;

            if (!SendRequest(4))
            {
                MessageBox.Show("发送配置请求帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendRequest(1))
            {
                MessageBox.Show("发送串口数据请求帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendRequest(2))
            {
                MessageBox.Show("发送以太网数据请求帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendRequest(3))
            {
                MessageBox.Show("发送本地数据请求帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendCOMData())
            {
                MessageBox.Show("发送串口数据帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendFinish(1))
            {
                MessageBox.Show("发送串口数据结束帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendNetData())
            {
                MessageBox.Show("发送以太网数据帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendFinish(2))
            {
                MessageBox.Show("发送以太网数据结束帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendLocalData())
            {
                MessageBox.Show("发送本地数据帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendFinish(3))
            {
                MessageBox.Show("发送本地数据结束帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendLocalPara())
            {
                MessageBox.Show("发送配置帧应答超时，连接不到PLC。");
                return;
            }

            if (!SendFinish(4))
            {
                MessageBox.Show("发送配置结束帧应答超时，连接不到PLC。");
                return;
            }

            MessageBox.Show("发送结束。。。");
        }

        /// <summary>
        /// 构造帧头添加
        /// </summary>
        /// <param name="nType">1：串口数据   2：网口数据   3：本地数据  4：配置数据</param>
        public static bool SendRequest(int nType)
        {
            // Builds a 4-byte request frame: header byte, 0x66, 0x01, then the section number. On
            // serial a CRC is added, low byte first. For example, TCP section 4 sends "01660104".
            // The PLC must echo the whole frame, since m_AckData is set to it.
            string sValue = "";
            string sFrameData = "";
            int nValue = 0;

            sFrameData += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
            sFrameData += "66";
            sFrameData += "01";
            sFrameData += nType.ToString("X2");

            if (EBoxMainWindow.m_SeleteFormat == 0)
            {
                nValue = GetCRC16_Modbus(sFrameData);
                sFrameData += ((nValue) & 0xff).ToString("X2");
                sFrameData += ((nValue >> 8) & 0xff).ToString("X2");
            }

            // sValue stays empty, so the frame sent is exactly what is expected back.
            m_AckData = sFrameData;

            return SendData(sFrameData + sValue);
        }

        /// <summary>
        /// 构造帧尾添加
        /// </summary>
        /// <param name="nType"> 1：串口数据   2：网口数据   3：本地数据  4：配置数据</param>
        public static bool SendFinish(int nType)
        {
            // Same layout as SendRequest with function byte 0x03, which closes a section. The
            // expected reply is the frame itself, with its CRC on serial.
            string sValue = "";
            string sFrameData = "";
            int nValue = 0;

            sFrameData += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
            sFrameData += "66";
            sFrameData += "03";
            sFrameData += nType.ToString("X2");

            if (EBoxMainWindow.m_SeleteFormat == 0)
            {
                nValue = GetCRC16_Modbus(sFrameData);
                sFrameData += ((nValue) & 0xff).ToString("X2");
                sFrameData += ((nValue >> 8) & 0xff).ToString("X2");
            }
            m_AckData = sFrameData;

            return SendData(sFrameData + sValue);
        }

        /// <summary>
        /// 配置数据拼装处理 已完全测试
        /// </summary>
        /// <returns>是否成功发送配置数据</returns>
        public static bool SendLocalPara()
        {
            // Builds the configuration frame: header 01 66 02 04 and a payload of counts, 17
            // module blocks, link settings, an inner CRC and two zero bytes. When every value fits
            // its field, the payload is 250 bytes, so the frame is 254 bytes on TCP and 256 bytes
            // with the outer CRC on serial.
            string sValue = "";
            string sFrameData = "";
            int nValue = 0;
            int nLen = 0;

            //帧头构造  
            sFrameData += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
            sFrameData += "66";
            sFrameData += "02";
            sFrameData += "04";

            // The module count is sent as 2 bytes, low byte first. It appears again after the 17
            // zero blocks below.
            sValue += ((m_RmoteData.Count) & 0xff).ToString("X2");
            sValue += ((m_RmoteData.Count >> 8) & 0xff).ToString("X2");

            sValue += "0000";

            // 17 blocks of 6 zero bytes, one per possible module slot, placed ahead of the real
            // module blocks.
            for (nLen = 0; nLen < 17; nLen++)
            {
                sValue += "0000";
                sValue += "0000";
                sValue += "0000";
            }
            sValue += ((m_RmoteData.Count) & 0xff).ToString("X2");
            sValue += ((m_RmoteData.Count >> 8) & 0xff).ToString("X2");

            // More than 17 modules fails before anything is sent, since only 17 slots exist in the
            // frame.
            if (m_RmoteData.Count > 17)
            {
                MessageBox.Show("远程扩展模块配置超出模块最大数量。");
                return false;
            }

            for (nLen = 0; nLen < m_RmoteData.Count; nLen++)
            {
                RmoteItem tempItem = m_RmoteData[nLen];
                // Each module uses 6 bytes: DI count and AI count at one byte each, two zero
                // bytes, then a 2-byte little-endian AI32 count.
                sValue += ((tempItem.nDINum) & 0xff).ToString("X2");
                sValue += ((tempItem.nAINum) & 0xff).ToString("X2");
                sValue += "0000";
                sValue += ((tempItem.nAI32Num) & 0xff).ToString("X2");
                sValue += ((tempItem.nAI32Num >> 8) & 0xff).ToString("X2");
            }

            // nLen continues from the module count, so the real blocks plus the padding always
            // make 17 blocks. For example, 3 modules get 14 zero blocks.
            for (; nLen < 17; nLen++)  //补充模块数据 模块最大有十七个
            {
                sValue += "0000";
                sValue += "0000";
                sValue += "0000";
            }



            // Unmasked "X2" gives one byte only for values from 0 to 255. A larger count would
            // write more digits and shift every later field.
            sValue += m_configItem.nWCOMNum.ToString("X2");
            sValue += m_configItem.nRCOMNum.ToString("X2");
            sValue += m_configItem.nWNetNum.ToString("X2");
            sValue += m_configItem.nRNetNum.ToString("X2");
            sValue += m_configItem.nWLocalNum.ToString("X2");
            sValue += m_configItem.nRLocalNum.ToString("X2");

            sValue += "0000";

            sValue += "0100";
            // Six 2-byte little-endian serial settings follow, written from the low 16 bits of
            // each value. Stop bits and data bits are sent plus one, so an nStop of 0 is sent as
            // 01 00.
            sValue += ((m_ComItem.nMode) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nMode >> 8) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nBps) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nBps >> 8) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nParity) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nParity >> 8) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nStop + 1) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nStop + 1 >> 8) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nData + 1) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nData + 1 >> 8) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nByteTimeout) & 0xff).ToString("X2");
            sValue += ((m_ComItem.nByteTimeout >> 8) & 0xff).ToString("X2");

            sValue += ((m_NetItem.nMode) & 0xff).ToString("X2");
            sValue += ((m_NetItem.nMode >> 8) & 0xff).ToString("X2");

            // The address, mask and gateway are written as 8 hex digits with the most significant
            // byte first, unlike the little-endian fields above. Negative values still give
            // exactly 8 digits.
            sValue += m_NetItem.nIPAddr.ToString("X8");
            sValue += m_NetItem.nMask.ToString("X8");
            sValue += m_NetItem.nGateway.ToString("X8");

            // The inner CRC covers the payload only, not the header, and is followed by two zero
            // bytes.
            nValue = GetCRC16_Modbus(sValue);
            sValue += ((nValue) & 0xff).ToString("X2");
            sValue += ((nValue >> 8) & 0xff).ToString("X2");
            sValue += "0000";


            // Over TCP the PLC must echo the 4-byte header. On serial the header's own CRC is
            // appended to the expected reply.
            m_AckData = sFrameData;

            if (EBoxMainWindow.m_SeleteFormat == 0)
            {
                // The outer CRC covers the header plus the whole payload, including the inner CRC
                // and its zero bytes.
                nValue = GetCRC16_Modbus(sFrameData + sValue);
                sValue += ((nValue) & 0xff).ToString("X2");
                sValue += ((nValue >> 8) & 0xff).ToString("X2");
                nValue = GetCRC16_Modbus(sFrameData);
                m_AckData += ((nValue) & 0xff).ToString("X2") + ((nValue >> 8) & 0xff).ToString("X2");
            }

            return SendData(sFrameData + sValue);
        }

        /// <summary>
        /// 发送串口数据
        /// </summary>
        /// <returns>是否成功发送串口数据帧</returns>
        public static bool SendCOMData()
        {
            // Sends one frame for each item of data sections 1 and 2 (from GetDataItem), in step
            // order. Each frame carries the item's timing, step links, match flags, send and
            // receive frame descriptions, and copy target. A failed frame stops the loop and
            // returns false; if no step number matches, nothing is sent and the method returns
            // true.
            bool Result = false;
            int i = 0, j = 0, Linenumber = 0, Handnumber = 0, nValue = 0;
            string sValue = "";
            string sFrameData = "";
            int nCmdLenth = 0;
            int nCrcLen = 0;
            int[] nFlagData = new int[32];
            int[] nHTCData = new int[50];

            FrameDataItem tempItem;
            StepInfo stepInfo = new StepInfo();

            ObservableCollection<FrameDataItem> arrTemp = new ObservableCollection<FrameDataItem>();
            arrTemp.Clear();

            for (int k = 1; k <= 2; k++)
            {
                // Handnumber counts the frames that take part in stepping. In serial mode 0 those
                // are send items, items with hand flags, and receive items of data type 0; in any
                // other mode every item counts. The continue stops mode-0 items from being counted
                // twice.
                m_arrData = EBoxMainWindow.GetDataItem(k);
                for (j = 0; j < m_arrData.Count; j++)
                {
                    tempItem = m_arrData[j];
                    arrTemp.Add(tempItem);
                    //计算拔码的帧的数量
                    if (tempItem.nStatus == 0 || tempItem.nHandFlags > 0 || (tempItem.nStatus == 1 && tempItem.nDataType == 0))
                    {
                        //计算对串口操作的帧的数量
                        if (m_ComItem.nMode == 0)
                        {
                            Handnumber++;
                            continue;
                        }
                    }
                    if (m_ComItem.nMode != 0)
                    {
                        Handnumber++;
                    }
                }
            }

            // For each position i, the inner search finds the first item whose nStep is i + 1. If
            // no item has that step the position is skipped; if two items share a step, only the
            // first one found is sent.
            for (i = 0; i < arrTemp.Count; i++)
            {
                tempItem = arrTemp[i];
                for (j = 0; j < arrTemp.Count; j++)
                {
                    tempItem = arrTemp[j];
                    if (tempItem.nStep == i + 1)
                    {
                        break;
                    }
                }

                // j still being below Count means the search found a match.
                if (j < arrTemp.Count)
                {
                    sFrameData = "";
                    sValue = "";
                    // Linenumber uses the same counting rule as Handnumber but follows step order,
                    // so it is the current frame's 1-based place among the counted frames.
                    // GetStepInfo receives both numbers.
                    if (tempItem.nStatus == 0 || tempItem.nHandFlags > 0 || (tempItem.nStatus == 1 && tempItem.nDataType == 0))
                    {
                        if (m_ComItem.nMode == 0)
                        {
                            Linenumber++;
                        }
                    }
                    if (m_ComItem.nMode != 0)
                    {
                        Linenumber++;
                    }

                    //循环：求出帧的状态信息
                    stepInfo = EBoxMainWindow.GetStepInfo(tempItem, 1, stepInfo, Handnumber, Linenumber, m_ComItem.nMode);

                    //定帧号头部拼接 
                    sValue += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
                    // Header 01 66 02 01: a data frame for section 1. It goes into sValue and
                    // becomes the expected reply.
                    sValue += "66";
                    sValue += "02";
                    sValue += "01";
                    //返回状态位判断
                    sFrameData += (tempItem.nStatus + 1).ToString("X2");
                    sFrameData += (tempItem.nHandFlags & 0xff).ToString("X2");
                    sFrameData += (tempItem.nFrameTimeout & 0xff).ToString("X2");
                    sFrameData += ((tempItem.nFrameTimeout >> 8) & 0xff).ToString("X2");
                    sFrameData += (tempItem.nDelayTime & 0xff).ToString("X2");
                    sFrameData += ((tempItem.nDelayTime >> 8) & 0xff).ToString("X2");
                    sFrameData += (m_ComItem.nByteTimeout & 0xff).ToString("X2");
                    sFrameData += ((m_ComItem.nByteTimeout >> 8) & 0xff).ToString("X2");
                    sFrameData += (stepInfo.nErrStep & 0xff).ToString("X2");
                    sFrameData += ((stepInfo.nErrStep >> 8) & 0xff).ToString("X2");
                    sFrameData += (stepInfo.nNextStep & 0xff).ToString("X2");
                    sFrameData += ((stepInfo.nNextStep >> 8) & 0xff).ToString("X2");
                    sFrameData += (stepInfo.nCurStep & 0xff).ToString("X2");
                    sFrameData += ((stepInfo.nCurStep >> 8) & 0xff).ToString("X2");

                    // The 32 comparison flag bytes come from the main window, one byte each, each
                    // masked to its low 8 bits.
                    nFlagData = EBoxMainWindow.GetFrameCMPFlag(tempItem, m_ComItem.nMode);
                    for (j = 0; j < 32; j++)
                    {
                        sFrameData += (nFlagData[j] & 0xff).ToString("X2");
                    }

                    // The tail length sent is the item's tail plus the length GetFrameCrcLen
                    // returns for the send side (0). The receive side (1) is handled the same way
                    // further down. Positions are sent plus one.
                    nCrcLen = EBoxMainWindow.GetFrameCrcLen(tempItem, 0);
                    sFrameData += tempItem.nDataTopLen.ToString("X2");
                    sFrameData += (tempItem.nDataEndLen + nCrcLen).ToString("X2");
                    sFrameData += tempItem.nECCType.ToString("X2");
                    sFrameData += (tempItem.nECCPos + 1).ToString("X2");
                    sFrameData += (tempItem.nECCStart + 1).ToString("X2");
                    sFrameData += (tempItem.nECCEnd + 1).ToString("X2");

                    // 50 bytes of frame data for the send side. They are written unmasked, so each
                    // value must be between 0 and 255 to stay one byte.
                    nHTCData = EBoxMainWindow.GetFrameHTCData(tempItem, 0);
                    for (j = 0; j < 50; j++)
                    {
                        sFrameData += nHTCData[j].ToString("X2");
                    }

                    nCrcLen = EBoxMainWindow.GetFrameCrcLen(tempItem, 1);
                    sFrameData += tempItem.nRcvDataTopLen.ToString("X2");
                    sFrameData += (tempItem.nRcvDataEndLen + nCrcLen).ToString("X2");
                    sFrameData += tempItem.nRcvECCType.ToString("X2");
                    sFrameData += (tempItem.nRcvECCPos + 1).ToString("X2");
                    sFrameData += (tempItem.nRcvECCStart + 1).ToString("X2");
                    sFrameData += (tempItem.nRcvECCEnd + 1).ToString("X2");

                    nHTCData = EBoxMainWindow.GetFrameHTCData(tempItem, 1);

                    for (j = 0; j < 50; j++)
                    {
                        sFrameData += nHTCData[j].ToString("X2");
                    }

                    // Send items (status 0) give the target type + 1 and nModeOff; receive items
                    // give data type + 4 and nDataOff - 1. When the copy flag is 0 or the type is
                    // 3, the type field is 00 00. For example, a receive item with data type 1
                    // gets 05 00.
                    if (tempItem.nStatus == 0)   // 发
                    {
                        if (tempItem.nCopyFlags == 0 || tempItem.nDesType == 3)
                        {
                            sFrameData += "0000";
                        }
                        else
                        {
                            sFrameData += ((tempItem.nDesType + 1) & 0xff).ToString("X2");
                            sFrameData += (((tempItem.nDesType + 1) >> 8) & 0xff).ToString("X2");
                        }

                        sFrameData += ((tempItem.nModeOff) & 0xff).ToString("X2");
                        sFrameData += (((tempItem.nModeOff) >> 8) & 0xff).ToString("X2");
                    }
                    else    //接收
                    {
                        if (tempItem.nCopyFlags == 0 || tempItem.nDataType == 3)
                        {
                            sFrameData += "0000";
                        }
                        else
                        {
                            sFrameData += ((tempItem.nDataType + 4) & 0xff).ToString("X2");
                            sFrameData += (((tempItem.nDataType + 4) >> 8) & 0xff).ToString("X2");
                        }

                        sFrameData += ((tempItem.nDataOff - 1) & 0xff).ToString("X2");
                        sFrameData += (((tempItem.nDataOff - 1) >> 8) & 0xff).ToString("X2");
                    }

                    sFrameData += ((tempItem.nNumber) & 0xff).ToString("X2");
                    sFrameData += (((tempItem.nNumber) >> 8) & 0xff).ToString("X2");
                    sFrameData += ((tempItem.nDataFormat + 1) & 0xff).ToString("X2");
                    sFrameData += (((tempItem.nDataFormat + 1) >> 8) & 0xff).ToString("X2");

                    sFrameData += ("0000");
                    sFrameData += ("0000");

                    sFrameData += tempItem.nDIDataFlag.ToString("X2");
                    sFrameData += tempItem.nDIOffFlag.ToString("X2");

                    sFrameData += ((tempItem.nDataMode + 1) & 0xff).ToString("X2");
                    sFrameData += (((tempItem.nDataMode + 1) >> 8) & 0xff).ToString("X2");

                    // The length counts the payload plus 6 bytes: the length field itself, the CRC
                    // and the two zero bytes. With every field one or two bytes as written, the
                    // payload is 174 bytes, so the length is 180 (B4 00).
                    nCmdLenth = sFrameData.Length / 2 + 6;
                    sFrameData = ((nCmdLenth) & 0xff).ToString("X2") + ((nCmdLenth >> 8) & 0xff).ToString("X2") + sFrameData;
                    // The inner CRC covers the length field and the payload.
                    nValue = GetCRC16_Modbus(sFrameData);
                    sFrameData += ((nValue) & 0xff).ToString("X2");
                    sFrameData += ((nValue >> 8) & 0xff).ToString("X2");
                    sFrameData += ("0000");

                    // The expected reply is the 4-byte header, with its CRC on serial, as in
                    // SendLocalPara.
                    m_AckData = sValue;

                    if (EBoxMainWindow.m_SeleteFormat == 0)
                    {
                        // The outer CRC covers the header plus everything after it and is added
                        // only on the serial link.
                        nValue = GetCRC16_Modbus(sValue + sFrameData);
                        sFrameData += ((nValue) & 0xff).ToString("X2");
                        sFrameData += ((nValue >> 8) & 0xff).ToString("X2");

                        nValue = GetCRC16_Modbus(sValue);
                        m_AckData += ((nValue) & 0xff).ToString("X2") + ((nValue >> 8) & 0xff).ToString("X2");
                    }

                    // The first frame without a reply stops the section, and SendToPLC reports a
                    // failure.
                    Result = SendData(sValue + sFrameData);
                    if (!Result)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 发送网口数据
        /// </summary>
        /// <returns>发送网口数据帧是否成功</returns>
        public static bool SendNetData()
        {
            // Same walk and counting as SendCOMData, for data sections 3 and 4 and using the
            // network settings' mode. The frame has header function 02 02 and a payload that
            // starts with link and address fields instead of the serial byte timeout.
            int i = 0, j = 0, Linenumber = 0, Handnumber = 0, nValue = 0;
            string sMsgData;
            string sValue = "";
            bool Result = false;
            int nCmdLenth = 0;
            int nCrcLen = 0;
            int[] nFlagData = new int[32];
            int[] nHTCData = new int[50];

            FrameDataItem tempItem;
            StepInfo stepInfo = new StepInfo();
            ObservableCollection<FrameDataItem> arrTemp = new ObservableCollection<FrameDataItem>();
            arrTemp.Clear();
            // Handnumber follows the same rule as in SendCOMData, keyed on m_NetItem.nMode instead
            // of the serial mode.
            for (int k = 3; k <= 4; k++)
            {
                m_arrData = EBoxMainWindow.GetDataItem(k);
                for (j = 0; j < m_arrData.Count; j++)
                {
                    tempItem = m_arrData[j];
                    arrTemp.Add(tempItem);
                    if (tempItem.nStatus == 0 || tempItem.nHandFlags > 0 || (tempItem.nStatus == 1 && tempItem.nDataType == 0))
                    {
                        if (m_NetItem.nMode == 0)
                        {
                            Handnumber++;
                            continue;
                        }
                    }
                    if (m_NetItem.nMode != 0)
                    {
                        Handnumber++;
                    }
                }
            }

            // Each position i sends the first item with nStep equal to i + 1 and skips positions
            // with no match.
            for (i = 0; i < arrTemp.Count; i++)
            {
                tempItem = arrTemp[i];
                for (j = 0; j < arrTemp.Count; j++)
                {
                    tempItem = arrTemp[j];
                    if (tempItem.nStep == i + 1)
                    {
                        break;
                    }
                }

                if (j < arrTemp.Count)
                {
                    // Linenumber gives the 1-based place of this frame among the counted frames in
                    // step order. It is passed to GetStepInfo with section code 3.
                    if (tempItem.nStatus == 0 || tempItem.nHandFlags > 0 || (tempItem.nStatus == 1 && tempItem.nDataType == 0))
                    {
                        if (m_NetItem.nMode == 0)
                        {
                            Linenumber++;
                        }
                    }
                    if (m_NetItem.nMode != 0)
                    {
                        Linenumber++;
                    }

                    //循环：求出帧的状态信息
                    stepInfo = EBoxMainWindow.GetStepInfo(tempItem, 3, stepInfo, Handnumber, Linenumber, m_NetItem.nMode);

                    sValue = "";
                    sMsgData = "";
                    sMsgData += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
                    // Header 01 66 02 02 marks a data frame for section 2. It also becomes the
                    // expected reply.
                    sMsgData += "66";
                    sMsgData += "02";
                    sMsgData += "02";

                    sValue += (tempItem.nStatus + 1).ToString("X2");
                    sValue += (tempItem.nHandFlags & 0xff).ToString("X2");
                    // The connection type is sent plus one, followed by a zero byte. When nCOMType
                    // is 2, the host port field is sent as zero.
                    sValue += (tempItem.nCOMType + 1).ToString("X2");
                    sValue += "00";

                    if (tempItem.nCOMType == 2)
                    {
                        sValue += "0000";
                    }
                    else
                    {
                        sValue += (tempItem.nHostPort & 0xff).ToString("X2");
                        sValue += ((tempItem.nHostPort >> 8) & 0xff).ToString("X2");
                    }

                    sValue += (tempItem.nDesPort & 0xff).ToString("X2");
                    sValue += ((tempItem.nDesPort >> 8) & 0xff).ToString("X2");
                    // The slave IP is 8 hex digits with the most significant byte first, unlike
                    // the little-endian ports around it.
                    sValue += tempItem.nSlaveIP.ToString("X8");

                    sValue += (tempItem.nFrameTimeout & 0xff).ToString("X2");
                    sValue += ((tempItem.nFrameTimeout >> 8) & 0xff).ToString("X2");
                    sValue += (tempItem.nDelayTime & 0xff).ToString("X2");
                    sValue += ((tempItem.nDelayTime >> 8) & 0xff).ToString("X2");
                    // The error, next and current steps come from GetStepInfo. This frame has no
                    // byte-timeout field, unlike the serial one.
                    sValue += (stepInfo.nErrStep & 0xff).ToString("X2");
                    sValue += ((stepInfo.nErrStep >> 8) & 0xff).ToString("X2");
                    sValue += (stepInfo.nNextStep & 0xff).ToString("X2");
                    sValue += ((stepInfo.nNextStep >> 8) & 0xff).ToString("X2");
                    sValue += (stepInfo.nCurStep & 0xff).ToString("X2");
                    sValue += ((stepInfo.nCurStep >> 8) & 0xff).ToString("X2");

                    // The 32 flag bytes are computed with the network mode, and both 50-byte frame
                    // data blocks follow as in SendCOMData.
                    nFlagData = EBoxMainWindow.GetFrameCMPFlag(tempItem, m_NetItem.nMode);
                    for (j = 0; j < 32; j++)
                    {
                        sValue += (nFlagData[j] & 0xff).ToString("X2");
                    }

                    nCrcLen = EBoxMainWindow.GetFrameCrcLen(tempItem, 0);
                    sValue += tempItem.nDataTopLen.ToString("X2");
                    sValue += (tempItem.nDataEndLen + nCrcLen).ToString("X2");
                    sValue += (tempItem.nECCType).ToString("X2");
                    sValue += ((tempItem.nECCPos + 1)).ToString("X2");
                    sValue += ((tempItem.nECCStart + 1)).ToString("X2");
                    sValue += ((tempItem.nECCEnd + 1)).ToString("X2");

                    nHTCData = EBoxMainWindow.GetFrameHTCData(tempItem, 0);
                    for (j = 0; j < 50; j++)
                    {
                        sValue += nHTCData[j].ToString("X2");
                    }

                    nCrcLen = EBoxMainWindow.GetFrameCrcLen(tempItem, 1);
                    sValue += tempItem.nRcvDataTopLen.ToString("X2");
                    sValue += (tempItem.nRcvDataEndLen + nCrcLen).ToString("X2");
                    sValue += tempItem.nRcvECCType.ToString("X2");
                    sValue += ((tempItem.nRcvECCPos + 1)).ToString("X2");
                    sValue += ((tempItem.nRcvECCStart + 1)).ToString("X2");
                    sValue += ((tempItem.nRcvECCEnd + 1)).ToString("X2");

                    nHTCData = EBoxMainWindow.GetFrameHTCData(tempItem, 1);
                    for (j = 0; j < 50; j++)
                    {
                        sValue += nHTCData[j].ToString("X2");
                    }

                    // Same target encoding as SendCOMData: send items give target type + 1 and
                    // nModeOff; receive items give data type + 4 and nDataOff - 1.
                    if (tempItem.nStatus == 0)    //发
                    {
                        if (tempItem.nCopyFlags == 0 || tempItem.nDesType == 3)
                        {
                            sValue += "0000";
                        }
                        else
                        {
                            sValue += ((tempItem.nDesType + 1) & 0xff).ToString("X2");
                            sValue += (((tempItem.nDesType + 1) >> 8) & 0xff).ToString("X2");
                        }

                        sValue += ((tempItem.nModeOff) & 0xff).ToString("X2");
                        sValue += (((tempItem.nModeOff) >> 8) & 0xff).ToString("X2");
                    }
                    else  //收
                    {
                        if (tempItem.nCopyFlags == 0 || tempItem.nDataType == 3)
                        {
                            sValue += "0000";
                        }
                        else
                        {
                            sValue += ((tempItem.nDataType + 4) & 0xff).ToString("X2");
                            sValue += (((tempItem.nDataType + 4) >> 8) & 0xff).ToString("X2");
                        }

                        sValue += ((tempItem.nDataOff - 1) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDataOff - 1) >> 8) & 0xff).ToString("X2");
                    }

                    sValue += ((tempItem.nNumber) & 0xff).ToString("X2");
                    sValue += (((tempItem.nNumber) >> 8) & 0xff).ToString("X2");
                    sValue += ((tempItem.nDataFormat + 1) & 0xff).ToString("X2");
                    sValue += (((tempItem.nDataFormat + 1) >> 8) & 0xff).ToString("X2");

                    sValue += ("0000");
                    sValue += ("0000");

                    sValue += tempItem.nDIDataFlag.ToString("X2");
                    sValue += tempItem.nDIOffFlag.ToString("X2");

                    sValue += ((tempItem.nDataMode + 1) & 0xff).ToString("X2");
                    sValue += (((tempItem.nDataMode + 1) >> 8) & 0xff).ToString("X2");

                    // Length = payload + 6, as in SendCOMData. Here the payload is 182 bytes, so
                    // the length is 188 (BC 00).
                    nCmdLenth = sValue.Length / 2 + 6;
                    sValue = ((nCmdLenth) & 0xff).ToString("X2") + ((nCmdLenth >> 8) & 0xff).ToString("X2") + sValue;
                    nValue = GetCRC16_Modbus(sValue);
                    sValue += ((nValue) & 0xff).ToString("X2");
                    sValue += ((nValue >> 8) & 0xff).ToString("X2");
                    sValue += ("0000");

                    // Over TCP only the header is expected back. On serial the frame also gets an
                    // outer CRC, and the expected reply gets the header's CRC.
                    m_AckData = sMsgData;
                    if (EBoxMainWindow.m_SeleteFormat == 0)
                    {
                        nValue = GetCRC16_Modbus(sMsgData + sValue);
                        sValue += ((nValue) & 0xff).ToString("X2");
                        sValue += ((nValue >> 8) & 0xff).ToString("X2");

                        nValue = GetCRC16_Modbus(sMsgData);
                        m_AckData += ((nValue) & 0xff).ToString("X2") + ((nValue >> 8) & 0xff).ToString("X2");
                    }

                    // Stops at the first unanswered frame.
                    Result = SendData(sMsgData + sValue);
                    if (!Result)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 发送本地数据
        /// </summary>
        /// <returns>发送本地数据帧是否成功</returns>
        public static bool SendLocalData()
        {
            // Sends one short frame for each local item in m_LocatFrameData, in step order. Each
            // frame is header 01 66 02 03 plus an 18-byte payload: 14 bytes of fields, a CRC and
            // two zero bytes. Unlike the other data frames it has no length prefix.
            bool Result = false;
            int i = 0, j = 0, nValue = 0;
            string sValue = "";
            string sFrameData = "";

            m_arrData = EBoxMainWindow.m_LocatFrameData;
            // An empty list sends nothing and counts as success, so SendToPLC goes straight on to
            // the section-3 finish frame.
            if (m_arrData.Count == 0)
            {
                return true;
            }

            for (i = 0; i < m_arrData.Count; i++)
            {
                FrameDataItem tempItem = m_arrData[i];
                // Finds the first item whose nStep is i + 1. Positions with no matching item are
                // skipped.
                for (j = 0; j < m_arrData.Count; j++)
                {
                    tempItem = m_arrData[j];
                    if (tempItem.nStep == i + 1)
                    {
                        break;
                    }
                }

                if (j < m_arrData.Count)
                {
                    sValue = "";
                    sFrameData = "";
                    // Data function 0x02 for section 3, local data, which SendRequest(3) opened.
                    sFrameData += m_sMsgTop[EBoxMainWindow.m_SeleteFormat];
                    sFrameData += "66";
                    sFrameData += "02";
                    sFrameData += "03";

                    // Status + 1 as 2 bytes. Send items then write data type + 1, nModeOff, target
                    // type + 1 and nDesOff. Receive items write data type + 3, nDataOff (without
                    // the - 1 used by the other sections), target type + 4 and nDesOff.
                    sValue += ((tempItem.nStatus + 1) & 0xff).ToString("X2");
                    sValue += (((tempItem.nStatus + 1) >> 8) & 0xff).ToString("X2");
                    if (tempItem.nStatus == 0)   //发
                    {
                        sValue += ((tempItem.nDataType + 1) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDataType + 1) >> 8) & 0xff).ToString("X2");
                        sValue += ((tempItem.nModeOff) & 0xff).ToString("X2");
                        sValue += (((tempItem.nModeOff) >> 8) & 0xff).ToString("X2");
                        sValue += ((tempItem.nDesType + 1) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDesType + 1) >> 8) & 0xff).ToString("X2");
                        sValue += (tempItem.nDesOff & 0xff).ToString("X2");
                        sValue += ((tempItem.nDesOff >> 8) & 0xff).ToString("X2");
                    }
                    else     //收
                    {
                        sValue += ((tempItem.nDataType + 3) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDataType + 3) >> 8) & 0xff).ToString("X2");
                        sValue += ((tempItem.nDataOff) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDataOff) >> 8) & 0xff).ToString("X2");
                        sValue += ((tempItem.nDesType + 4) & 0xff).ToString("X2");
                        sValue += (((tempItem.nDesType + 4) >> 8) & 0xff).ToString("X2");
                        sValue += (tempItem.nDesOff & 0xff).ToString("X2");
                        sValue += ((tempItem.nDesOff >> 8) & 0xff).ToString("X2");
                    }

                    // The item count is 2 bytes, and the two DI flags are one byte each, so each
                    // flag must stay between 0 and 255.
                    sValue += ((tempItem.nNumber) & 0xff).ToString("X2");
                    sValue += (((tempItem.nNumber) >> 8) & 0xff).ToString("X2");

                    sValue += tempItem.nDIDataFlag.ToString("X2");
                    sValue += tempItem.nDIOffFlag.ToString("X2");

                    // The inner CRC covers the 14 field bytes, and two zero bytes follow it.
                    nValue = GetCRC16_Modbus(sValue);
                    sValue += ((nValue) & 0xff).ToString("X2");
                    sValue += ((nValue >> 8) & 0xff).ToString("X2");
                    sValue += ("0000");

                    // The expected reply is the header, with its CRC on serial. On serial an outer
                    // CRC over header and payload is also appended.
                    m_AckData = sFrameData;

                    if (EBoxMainWindow.m_SeleteFormat == 0)
                    {
                        nValue = GetCRC16_Modbus(sFrameData + sValue);
                        sValue += ((nValue) & 0xff).ToString("X2");
                        sValue += ((nValue >> 8) & 0xff).ToString("X2");
                        nValue = GetCRC16_Modbus(sFrameData);
                        m_AckData += ((nValue) & 0xff).ToString("X2") + ((nValue >> 8) & 0xff).ToString("X2");
                    }

                    // A failed frame stops the loop and returns false. SendToPLC then reports that
                    // local data got no reply.
                    Result = SendData(sFrameData + sValue);
                    if (!Result)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
