/*
 * Downloads the configuration held by EBoxMainWindow to the connected unit over a serial port or a
 * TCP socket, chosen by the tab index kept in m_SelectFormat. Frames are built as hex text: a
 * header byte from m_sMsgTop, 0x66, a command byte (01 request, 02 data, 03 finish) and a type
 * byte, with a Modbus CRC-16 added low byte first only on serial. Each builder stores the expected
 * reply in m_AckData. SendData sends the frame and polls m_nSendFlag, which the serial
 * DataReceived handler or the TCPReceive thread sets after comparing received bytes with that
 * reply. btSend_Click runs the whole sequence in a fixed order and then closes the link.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;

namespace EBOX
{
    /// <summary>
    /// SolidifyWin.xaml 的交互逻辑
    /// </summary>
    public partial class SolidifyWin : Window
    {
        //串口发送
        static public int m_nVersion = 0x01;
        /// <summary>
        /// Shared between the sending thread and the receiving side. COM_Communication and
        /// TCP_Communication reset it to 0 after each send and poll it, while Com_DataReceived,
        /// TCPReceive, GetTcpData and GetComData set it to 1, 3 or 2. SendData retries whenever a
        /// wait ends with a value other than 1. btSend_Click reads the value left by the last
        /// attempt to tell a timeout (2) from a wrong reply (3).
        /// </summary>
        static public int m_nSendFlag = 0;        //发送之后结果返回状态位，1-成功，0-未发送，2-超时失败，3-应答错误
        /// <summary>
        /// Environment.TickCount taken right after a frame goes out; the waiting loops and
        /// Com_DataReceived both measure the timeout from it.
        /// </summary>
        static public int m_nStartTimes = 0;       //发送起始时间
        /// <summary>
        /// Milliseconds to wait for a reply on each attempt. With the two attempts made by
        /// SendData, a frame that never gets an answer holds the caller for about 10 s.
        /// </summary>
        static public int m_nTimeOut = 5000;        //发送延时
        /// <summary>
        /// Hex text, two upper-case digits per byte, of everything received since the last send;
        /// for example, bytes 0x01 0x66 arrive as "0166". It is static, so every SolidifyWin
        /// instance and the static builders share it. COM_Communication and TCP_Communication clear
        /// it for each attempt.
        /// </summary>
        static public string m_RcvData = "";
        /// <summary>
        /// Expected reply as hex text, written by each frame builder before its frame is sent. A
        /// reply is accepted once m_RcvData starts with it, and extra trailing bytes are ignored.
        /// For a type 4 request over TCP it is "01660104", so the unit must echo the header.
        /// </summary>
        static public string m_AckData = "";
        /// <summary>
        /// Header byte per link, indexed by m_SelectFormat (0 serial, 1 TCP). Both entries are
        /// "01", and both SendRequest overloads set them again before use.
        /// </summary>
        static public string[] m_sMsgTop = new string[2];
        /// <summary>
        /// A single SerialPort reused for every open and close; InitCOM applies the combo box
        /// settings to it each time it opens.
        /// </summary>
        SerialPort ComDevice = new SerialPort(); //新建SerialPort对象
        /// <summary>
        /// Attempts left in SendData. SendData sets it to 2 before each frame, so this initial
        /// value does not limit sending.
        /// </summary>
        private int m_nReSendTime = 1;           //发送超时重发次数
        //TCP通信设置
        private bool m_bTCPStart = false;
        /// <summary>
        /// 0 for serial and 1 for TCP, always equal to the selected tab index. It picks the branch
        /// in CloseCOMStatus, ReStartCommunication and SendData, and decides whether every frame
        /// builder adds the serial CRC.
        /// </summary>
        private int m_SelectFormat = 0;
        /// <summary>
        /// Static 1024-byte buffer that TCPReceive passes to Socket.Receive; GetTcpData reads its
        /// first Length bytes.
        /// </summary>
        static public byte[] m_rcvdata = new Byte[1024];
        /// <summary>
        /// Remote address and port are read from txtAddr and txtPort each time InitTCPNet connects.
        /// </summary>
        private string m_IPAddr = "";
        /// <summary>
        /// Local IPv4 address found by InitTCPNet. Only its emptiness is checked, and it keeps its
        /// value between connects.
        /// </summary>
        private string m_LocalIPAddr = "";
        private int m_nDesPort = 0;
        /// <summary>
        /// Client socket, created anew by each successful connect in InitTCPNet and closed by
        /// CloseCOMStatus or by the next InitTCPNet call.
        /// </summary>
        public Socket m_Socket = null;
        /// <summary>
        /// Thread running TCPReceive for the current socket; it is stopped with Thread.Abort before
        /// the socket is closed.
        /// </summary>
        public Thread m_threadTCPRev;
        /// <summary>
        /// These settings are copied from EBoxMainWindow in the constructor. btSend_Click reads
        /// them again just before sending, so the frames use the values current at send time.
        /// </summary>
        private ConfigItem m_configItem = new ConfigItem();
        private COMItem m_ComItem = new COMItem();   //串口参数
        private NetItem m_NetItem = new NetItem();    //以太网参数
        /// <summary>
        /// Only copied in the constructor; the MQTT builders below take their MQTTInfo as a
        /// parameter instead.
        /// </summary>
        private MQTTInfo m_mqttNetInfo = new MQTTInfo();
        private ObservableCollection<RmoteItem> m_RmoteData = new ObservableCollection<RmoteItem>();
        /// <summary>
        /// Scratch list that is reassigned to whatever EBoxMainWindow.GetDataItem or
        /// m_LocatFrameData returns while frames are built.
        /// </summary>
        private ObservableCollection<FrameDataItem> m_arrData = new ObservableCollection<FrameDataItem>();
        /// <summary>
        /// EBoxMainWindow state is copied after InitializeComponent, so the combo boxes exist
        /// before they are filled. The defaults chosen below are 19200 baud (index 5), even parity,
        /// 8 data bits and 1 stop bit.
        /// </summary>
        public SolidifyWin()
        {
            // Both link types start their frames with 0x01.
            m_sMsgTop[0] = "01";
            m_sMsgTop[1] = "01";
            InitializeComponent();
            m_configItem = EBoxMainWindow.m_configItem;
            m_ComItem = EBoxMainWindow.m_CurCOMItem;   //串口参数
            m_NetItem = EBoxMainWindow.m_CurNetItem;    //以太网参数
            m_RmoteData = EBoxMainWindow.m_RmoteData;  //扩展模块配置
            m_mqttNetInfo = EBoxMainWindow.m_mqttNet;
            // 搜索并添加当前可用的串口到下拉框中
            foreach (string sName in SerialPort.GetPortNames())
            {
                // Port names are read once, here; a port attached later is not offered until a new
                // window is built.
                cbComPort.Items.Add(sName);
            }
            if (cbComPort.Items.Count > 0)
            {
                cbComPort.SelectedIndex = 0;
            }
            else
            {
                // With no ports, only the text changes; InitCOM then finds Items.Count at 0 and
                // refuses to open.
                cbComPort.Text = "未检测到串口";
            }
            // 添加波特率数据到下拉框
            cbBaudRate.Items.Add("1200");   //0
            cbBaudRate.Items.Add("2400");   //1
            cbBaudRate.Items.Add("4800");   //2
            cbBaudRate.Items.Add("9600");   //3
            cbBaudRate.Items.Add("14400");  //4
            cbBaudRate.Items.Add("19200");  //5
            cbBaudRate.Items.Add("28800");  //6
            cbBaudRate.Items.Add("33600");  //7
            cbBaudRate.Items.Add("38400");  //8
            cbBaudRate.Items.Add("57600");  //9
            cbBaudRate.Items.Add("115200"); //10
            cbBaudRate.Items.Add("230400"); //11
            cbBaudRate.Items.Add("460800"); //12
            // Index 5 is 19200 in the list above. InitCOM parses the selected text, so the
            // position of an entry matters only for this default.
            cbBaudRate.SelectedIndex = 5;
            //奇偶校验
            cbParity.Items.Add("NONE"); //0
            cbParity.Items.Add("ODD");  //1
            cbParity.Items.Add("EVEN"); //2
            // InitCOM casts this index straight to System.IO.Ports.Parity, whose None, Odd and
            // Even are 0, 1 and 2. The items must therefore stay in the order NONE, ODD, EVEN.
            cbParity.SelectedIndex = 2;
            //数据位
            cbDataBit.Items.Add("7");   //0
            cbDataBit.Items.Add("8");   //1
            // Selects "8"; InitCOM parses the text and passes 7 or 8 to DataBits unchanged.
            cbDataBit.SelectedIndex = 1;
            //停止位
            cbStopBit.Items.Add("1");   //0
            cbStopBit.Items.Add("2");   //1
            // InitCOM parses "1" or "2" and casts it to StopBits, where One is 1 and Two is 2.
            cbStopBit.SelectedIndex = 0;
            // Starts on the serial tab, matching the initial m_SelectFormat of 0.
            tabCSolidify.SelectedIndex = m_SelectFormat;
        }
        //关闭串口或tcp通讯
        private void CloseCOMStatus()
        {
            // Closes only the link that matches m_SelectFormat; closing a link that is not open
            // does nothing. Errors are shown in a message box and not rethrown, so callers such as
            // the navigation handlers always go on.
            try
            {
                switch (m_SelectFormat)
                {
                    // The serial case clears m_bTCPStart as well, although only InitTCPNet sets it
                    // true.
                    case 0:
                        if (ComDevice.IsOpen)
                        {
                            ComDevice.Close();
                            m_bTCPStart = false;
                        }
                        break;
                    case 1:
                        if (m_bTCPStart)
                        {
                            // Abort raises ThreadAbortException inside TCPReceive, which its empty
                            // catch ends. Closing the socket next also ends a Receive that is
                            // still blocked.
                            m_threadTCPRev.Abort();
                            m_Socket.Close();
                            m_bTCPStart = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "错误");
            }

        }
        //说明：按设定的参数初始化串口或tcp，返回：0-初始化失败，1-初始化成功，其他-失败
        public int ReStartCommunication()
        {
            // Both Init methods toggle: called while the link is open, they close it. InitCOM then
            // returns 0, while InitTCPNet returns 1 for both opening and closing. Callers
            // therefore test the link state, not only this value.
            int nRet = 0;
            switch (m_SelectFormat)
            {
                case 0:
                    nRet = InitCOM();
                    break;
                case 1:
                    nRet = InitTCPNet();
                    break;
            }
            return nRet;
        }
        //启动串口或TCP通讯
        private void btStart_Click(object sender, RoutedEventArgs e)
        {
            // Works as a connect/disconnect toggle through ReStartCommunication. The state checks
            // after it end the handler either way, and the empty catch drops any exception that
            // escapes.
            try
            {
                ReStartCommunication();
                if ((m_SelectFormat == 0) && (!ComDevice.IsOpen)) return;
                if ((m_SelectFormat == 1) && (!m_bTCPStart)) return;
            }
            catch
            {

            }
        }
        //固化数据
        private void btSend_Click(object sender, RoutedEventArgs e)
        {
            int nTemp = 0;
            // ProgressBarWin(2) is the window shown during the transfer; every return after Show
            // closes it first.
            ProgressBarWin  progressBarWin = new ProgressBarWin(2);
            try
            {
                // Each send opens the link unless 启动 has opened it already, as InitCOM and
                // InitTCPNet toggle it. Every success and failure path below calls
                // CloseCOMStatus, so the next click finds the link closed.
                if (((m_SelectFormat == 0 && !ComDevice.IsOpen) || (m_SelectFormat == 1 && !m_bTCPStart)) && ReStartCommunication() == 0) return;
                // Makes sure the link is open before anything is validated or built.
                if ((m_SelectFormat == 0) && (!ComDevice.IsOpen))
                {
                    System.Windows.MessageBox.Show("串口未打开", "错误");
                    return;
                }
                if ((m_SelectFormat == 1) && (!m_bTCPStart))
                {
                    System.Windows.MessageBox.Show("以太网未连接", "错误");
                    return;
                }
                // Validation runs only after the link is open, so a configuration error closes the
                // link again before returning.
                if (!EBoxMainWindow.CheckFreeFrameData())
                {
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("自由通讯协议帧存在错误配置。。。");
                    return;
                }
                //更新自由协议数据偏移
                EBoxMainWindow.UpdateFreeData(2);
                EBoxMainWindow.UpdateFreeData(4);
                //获取所有读帧数据偏移
                EBoxMainWindow.UpdataReadDataOff();
                //更新报文帧步骤
                EBoxMainWindow.UpdataDataStep();
                //检测握手数量规则
                nTemp = EBoxMainWindow.UpdateHandNum(3);
                // UpdateHandNum(3) returns a count; any value above 6 stops the send before the
                // first frame goes out.
                if (nTemp > 6)
                {
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("握手协议数据帧超出5组。。。");
                    return;
                }
                EBoxMainWindow.UpdateHandDataPro(3);

                //更新相应数据
                m_configItem = EBoxMainWindow.m_configItem;    //配置信息
                m_ComItem = EBoxMainWindow.m_CurCOMItem;   //串口参数
                m_NetItem = EBoxMainWindow.m_CurNetItem;    //以太网参数
                m_RmoteData = EBoxMainWindow.m_RmoteData;  //扩展模块配置
                // The order below is fixed. First the version request (type 5), then the
                // configuration request (4), then requests for the serial (1), Ethernet (2) and
                // local (3) sets. Each data set follows with a finish frame of the same type, and
                // the parameter block (command 02, type 04) comes last with its finish. Any
                // failure closes the progress window and the link and stops.
                progressBarWin.Show();
                //发送版本请求帧
                if (!SendRequest(5))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    // m_nSendFlag still holds the outcome of the last attempt. A value of 2 means
                    // no complete reply arrived in time. Otherwise the reply started differently
                    // from the echoed version request, and that case is reported as a version
                    // mismatch.
                    if (m_nSendFlag == 2)
                        System.Windows.MessageBox.Show("发送版本请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    else
                        System.Windows.MessageBox.Show("软件版本和固件版本不兼容。");
                    return;
                }
                //发送请求帧
                if (!SendRequest(4))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送配置请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                //发送配置数据请求帧
                if (!SendRequest(1))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送串口数据请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                if (!SendRequest(2))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送以太网数据请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                if (!SendRequest(3))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送本地数据请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                //发送串口数据
                if (!SendCOMData())
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送串口数据帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                // Finish frames use command 03 with the same type byte as the data before them,
                // here 01 for the serial set.
                if (!SendFinish(1))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送串口数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                //发送以太网数据
                if (!SendNetData())
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送以太网数据帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                if (!SendFinish(2))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送以太网数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                //发送本地数据
                if (!SendLocalData())
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送本地数据帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                if (!SendFinish(3))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送本地数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }

                //发送本地参数
                if (!SendLocalPara())
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送配置帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                // The type 4 finish closes the parameter block that SendLocalPara sent with
                // command 02, type 04.
                if (!SendFinish(4))
                {
                    progressBarWin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送配置结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
                // The success path also closes the link, so the next send opens it again.
                progressBarWin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送数据帧结束。。。");
            }
            catch (Exception ex)
            {
                // An exception thrown by a builder or by EBoxMainWindow lands here. Only the
                // progress window is closed and the message shown; the link keeps its state until
                // tabCSolidify_SelectionChanged, a navigation handler or Window_Closing closes it.
                progressBarWin.Close();
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        //发送MQTT配置
        private void btSendMQTT_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("发送MQTT配置结束。。。");
        }
        //清除MQTT配置
        private void btClearMQTT_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("清空MQTT配置结束。。。");
        }
        //窗口初始化
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //窗口环境设置
            this.Left = 0;
            this.Top = 0;
            // The window covers the full primary screen width and leaves 30 pixels free at the
            // bottom of the height.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight - 30;
        }
        //切换发送方式串口或TCP
        private void tabCSolidify_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the tab control has no selection, and ignoring that case
            // keeps m_SelectFormat at 0 or 1. SelectionChanged is a bubbling routed event, so a
            // nested selector's change can arrive here too. Because the handler reads the tab
            // control's own index, such calls change nothing.
            if (tabCSolidify.SelectedIndex < 0) return;
            // CloseCOMStatus closes only the selected tab's link, so the one left behind is
            // closed here.
            if (tabCSolidify.SelectedIndex != m_SelectFormat) CloseCOMStatus();
            m_SelectFormat = tabCSolidify.SelectedIndex;
        }
        //初始化串口
        public int InitCOM()
        {
            // Toggles the serial port: it opens the port with the combo box settings when closed
            // and closes it when open. It returns 1 only after a successful open; a missing port,
            // a failed open or a close all return 0.
            if (cbComPort.Items.Count <= 0)
            {
                System.Windows.MessageBox.Show("没有发现串口,请检查线路！");
                return 0;
            }
            //如果串口没有打开
            if (!ComDevice.IsOpen)
            {
                // ProgressBarWin(1) covers the open and is closed on both outcomes.
                ProgressBarWin progressBarWin = new ProgressBarWin(1);
                progressBarWin.Show();
                // Settings are applied only in this closed branch; SerialPort does not accept a
                // new PortName while the port is open.
                ComDevice.PortName = cbComPort.SelectedItem.ToString();
                ComDevice.BaudRate = Convert.ToInt32(cbBaudRate.SelectedItem.ToString());
                // The index, not the text, is cast here; for example, EVEN at index 2 becomes
                // Parity.Even.
                ComDevice.Parity = (Parity)Convert.ToInt32(cbParity.SelectedIndex.ToString());
                ComDevice.DataBits = Convert.ToInt32(cbDataBit.SelectedItem.ToString());
                ComDevice.StopBits = (StopBits)Convert.ToInt32(cbStopBit.SelectedItem.ToString());
                try
                {
                    ComDevice.Open();//打开串口
                }
                catch (Exception ex)
                {
                    progressBarWin.Close();
                    System.Windows.MessageBox.Show(ex.Message, "错误");
                    return 0;
                }
                // DataReceived is raised on a secondary thread. Com_DataReceived therefore works
                // only with the static receive fields and never touches the UI.
                ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);
                progressBarWin.Close();
            }
            else
            {
                //如果串口被打开了，则关闭串口
                try
                {
                    ComDevice.Close();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "错误");
                }
                return 0;
            }
            return 1;
        }
        //初始化TCP通讯
        public int InitTCPNet()
        {
            // Toggles the TCP link, using m_bTCPStart as the state.
            if (!m_bTCPStart)
            {
                ProgressBarWin progressBarWin = new ProgressBarWin(1);
                progressBarWin.Show();
                try
                {
                    // The host's addresses are searched only to confirm that an IPv4 address
                    // exists. The last InterNetwork entry in the list is kept, and Connect never
                    // uses it.
                    string hostName = Dns.GetHostName();
                    IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(hostName);
                    for (int i = 0; i < ipEntry.AddressList.Length; i++)
                    {
                        if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            m_LocalIPAddr = ipEntry.AddressList[i].ToString();
                        }
                    }
                    // m_LocalIPAddr keeps any address found earlier, so this check can fail only
                    // while no IPv4 address has ever been found.
                    if (m_LocalIPAddr == "")
                    {
                        progressBarWin.Close();
                        System.Windows.MessageBox.Show("未获取到本地IP地址.");
                        return 0;
                    }
                    //0，客户端才进行连接，服务器只准备监听
                    m_IPAddr = txtAddr.Text.Trim();
                    // IPAddress.Parse and Convert.ToInt32 throw on bad text, and Connect blocks
                    // the UI thread until it succeeds or fails. Any exception closes the progress
                    // window, shows the message and returns 0 without changing m_bTCPStart.
                    m_nDesPort = Convert.ToInt32(txtPort.Text);
                    m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    m_Socket.Connect(IPAddress.Parse(m_IPAddr), m_nDesPort);
                    // A new receiver thread is started for each connection; CloseCOMStatus or the
                    // next InitTCPNet call aborts it.
                    m_threadTCPRev = new Thread(TCPReceive);
                    m_threadTCPRev.Start();
                    progressBarWin.Close();
                }
                catch (Exception ex)
                {
                    progressBarWin.Close();
                    System.Windows.MessageBox.Show(ex.Message);
                    return 0;//以太网连接失败
                }
            }
            else
            {
                // On the closing path, the thread is aborted before the socket is closed, and the
                // flip below then sets m_bTCPStart to false.
                m_threadTCPRev.Abort();
                m_Socket.Close();
            }
            // Reached only after a successful connect or a close, so the flag turns true on
            // connect and false on close. Both cases return 1.
            m_bTCPStart = !m_bTCPStart;
            return 1;
        }
        //获取TCP数据
        static public void GetTcpData(int Length)
        {
            //接收从外部数据
            for (int i = 0; i < Length; i++)
            {
                // Appends the first Length bytes of m_rcvdata as hex and judges them against
                // m_AckData the same way TCPReceive does, with no timeout; Length must not exceed
                // 1024. While m_RcvData is still shorter than m_AckData the flag is left
                // unchanged, so a reply split across reads is judged when its last part arrives.
                m_RcvData += (m_rcvdata[i].ToString("X2"));
            }
            //数据是否达到预期值
            if (m_RcvData.Length >= m_AckData.Length)
            {
                // Only the prefix is compared. With m_AckData "01660104", receiving "0166010400"
                // sets 1, while "0266010400" sets 3.
                if (m_RcvData.Substring(0, m_AckData.Length) == m_AckData)
                {
                    m_nSendFlag = 1;//数据应答正确
                }
                else
                {
                    m_nSendFlag = 3;//数据应答错误
                }
            }
        }
        //获取COM数据
        static public void GetComData(byte[] ReDatas, int nStartTimes, int nTimeOut)
        {
            //接收从外部数据
            for (int i = 0; i < ReDatas.Length; i++)
            {
                // Uses the same matching as GetTcpData, for a byte array passed in, with the
                // timeout measured from nStartTimes. Math.Abs of the tick difference keeps a
                // wrapped TickCount from looking like a large negative age. Once nTimeOut
                // milliseconds have passed, any data sets the flag to 2 even if it matches.
                m_RcvData += (ReDatas[i].ToString("X2"));
            }
            //如果超时就退出,没有超时
            if (Math.Abs(Environment.TickCount - nStartTimes) < nTimeOut)
            {
                if (m_RcvData.Length >= m_AckData.Length)
                {
                    if (m_RcvData.Substring(0, m_AckData.Length) == m_AckData)
                    {
                        m_nSendFlag = 1;//数据应答正确
                    }
                    else
                    {
                        m_nSendFlag = 3;//数据应答错误
                    }
                }
            }
            else
            {
                m_nSendFlag = 2;//数据应答错误
            }
        }
        //通过tcp异步方式接收数据
        public void TCPReceive()
        {
            try
            {
                int nLength = 0;
                // A do-while, so the first Receive runs even though m_bTCPStart is set true only
                // after InitTCPNet has started this thread. Receive blocks; the loop ends through
                // Abort or a closed socket, and the empty catch takes both, or when the box closes
                // the connection and Receive returns 0.
                do
                {
                    // Receive waits for at least one byte and returns up to 1024 per call. A reply
                    // may arrive in several pieces, and m_RcvData keeps growing across them until
                    // the next send clears it. No timeout is judged here, because
                    // TCP_Communication sets 2 itself.
                    nLength = m_Socket.Receive(m_rcvdata, 1024, SocketFlags.None);
                    if (nLength == 0)
                        break;
                    //接收从外部数据
                    for (int i = 0; i < nLength; i++)
                    {
                        m_RcvData += (m_rcvdata[i].ToString("X2"));
                    }
                    //数据是否达到预期值
                    if (m_RcvData.Length >= m_AckData.Length)
                    {
                        // The verdict is recomputed after every piece. Once m_RcvData is long
                        // enough, its prefix no longer changes, so the first 1 or 3 stays until
                        // the next send clears the text.
                        if (m_RcvData.Substring(0, m_AckData.Length) == m_AckData)
                        {
                            m_nSendFlag = 1;//数据应答正确
                        }
                        else
                        {
                            m_nSendFlag = 3;//数据应答错误
                        }
                    }
                }
                while (m_bTCPStart);
            }
            catch
            {
            }
        }
        // 接收到串口传回来的数据
        public void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //读取所有数据
            byte[] rcvdata = new byte[ComDevice.BytesToRead];
            //从串口读取数据
            ComDevice.Read(rcvdata, 0, rcvdata.Length);
            //接收从外部数据
            for (int i = 0; i < rcvdata.Length; i++)
            {
                // Reads whatever is buffered when the event fires; if a reply arrives in pieces,
                // the event fires again and the hex text keeps growing.
                m_RcvData += (rcvdata[i].ToString("X2"));
            }
            //如果超时就退出,没有超时
            if (Math.Abs(Environment.TickCount - m_nStartTimes) < m_nTimeOut)
            {
                // A reply finishing later than m_nTimeOut milliseconds after m_nStartTimes sets
                // the flag to 2, whatever its content.
                if (m_RcvData.Length >= m_AckData.Length)
                {
                    if (m_RcvData.Substring(0, m_AckData.Length) == m_AckData)
                    {
                        m_nSendFlag = 1;//数据应答正确
                    }
                    else
                    {
                        m_nSendFlag = 3;//数据应答错误
                    }
                }
            }
            else
            {
                m_nSendFlag = 2;//数据应答错误
            }
        }
        //发送数据
        public bool SendData(string sData)
        {
            byte[] data;
            int i = 0;

            // The input is hex text, and spaces are removed first, so "01 66" and "0166" give the
            // same bytes. An odd trailing digit is dropped by the integer division, and a non-hex
            // pair throws FormatException to the caller. For example, "01660104" becomes {0x01,
            // 0x66, 0x01, 0x04}.
            sData = sData.Replace(" ", "");
            data = new byte[sData.Length / 2];
            //取数据
            for (i = 0; i < sData.Length / 2; i++)
            {
                data[i] = Convert.ToByte((sData.Substring(i * 2, 2)), 16);
            }
            // Each frame gets two attempts, and the whole byte array is sent again for each one.
            // Both timeout and mismatch lead to the second attempt.
            m_nReSendTime = 2;
            while (m_nReSendTime > 0)
            {
                //发送请求
                if (m_SelectFormat == 0)
                {
                    if (COM_Communication(data)) return true;
                }
                else
                {
                    if (TCP_Communication(data)) return true;
                }
                m_nReSendTime--;
            }
            return false;
        }
        //串口数据发送接收帧
        public bool COM_Communication(byte[] data)
        {
            // Returns false at once when the port is closed.
            if (ComDevice.IsOpen)
            {
                try
                {
                    int intCheck;
                    // The receive text is cleared before writing, so only bytes that arrive after
                    // this frame count.
                    m_RcvData = "";
                    ComDevice.Write(data, 0, data.Length);
                    // The flag is reset after Write, and the start time is taken after that. The
                    // loop then spins on the calling thread, which stays busy for up to m_nTimeOut
                    // milliseconds.
                    m_nSendFlag = 0;//数据未返回状态
                    m_nStartTimes = Environment.TickCount;//起始时间
                    do
                    {
                        // Elapsed time across a TickCount wrap: with a start of 2147483637 and
                        // TickCount wrapped to -2147483643, the else branch gives -2147483643 +
                        // (4294967295 - 2147483637) = 15. Right after the send, while TickCount
                        // still equals the start, the same branch gives -1 after the int cast,
                        // which keeps the loop going.
                        if (m_nStartTimes < Environment.TickCount)
                        {
                            intCheck = Environment.TickCount - m_nStartTimes;
                        }
                        else
                        {
                            intCheck = (int)(Environment.TickCount + (0xFFFFFFFF - m_nStartTimes));
                        }
                        // A flag of 1 or 3 ends the wait early. The flag is checked after the
                        // elapsed time is computed, so a reply that lands during the last pass
                        // still counts.
                        if (m_nSendFlag == 1) return true;
                        if (m_nSendFlag == 3) return false;
                    } while ((intCheck) <= m_nTimeOut);
                    // On timeout the flag is set to 2 here too, so btSend_Click can report a
                    // timeout even when no byte arrived.
                    m_nSendFlag = 2;
                    return false;        //无数据应答
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "错误");
                    return false;        //无数据应答
                }
            }
            return false;
        }
        //TCP数据发送接收帧
        public bool TCP_Communication(byte[] data)
        {
            try
            {
                int intCheck;
                // Sends first, then clears m_RcvData and the flag and starts the clock. The loop
                // checks the flag before the elapsed time but otherwise works like
                // COM_Communication, including the wrap handling. A null or closed socket ends up
                // in the catch and returns false.
                m_Socket.Send(data);
                m_RcvData = "";
                m_nSendFlag = 0;//数据未返回状态
                m_nStartTimes = Environment.TickCount;//起始时间
                do
                {
                    if (m_nSendFlag == 1) return true;
                    if (m_nSendFlag == 3) return false;//数据应答错误
                    if (m_nStartTimes < Environment.TickCount)
                    {
                        intCheck = Environment.TickCount - m_nStartTimes;
                    }
                    else
                    {
                        intCheck = (int)(Environment.TickCount + (0xFFFFFFFF - m_nStartTimes));
                    }
                } while ((intCheck) <= m_nTimeOut);
                m_nSendFlag = 2;
                return false;        //无数据应答
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "错误");
                return false;        //无数据应答
            }
        }
        //Modbus_CRC校验
        public static int GetCRC16_Modbus(string sData)
        {
            // Modbus CRC-16 over hex text: reflected input and output, polynomial 0x8005, initial
            // value 0xFFFF, no final XOR. Bit-reversing each byte with InvertUint8 and the result
            // with InvertUint16 lets the loop shift left. Empty text returns 0xFFFF. Callers
            // append the low byte first; for "313233343536373839" (ASCII 123456789) it returns
            // 0x4B37, sent as "374B". The text must hold contiguous pairs, because only spaces
            // inside each two-character slice are removed.
            int i, j;
            int wPolynomial = 0x8005; //多项式
            int wCrcIn = 0xFFFF;  //CRC初值
            byte DataByte = 0;
            //取数据
            byte[] data = new byte[sData.Length / 2];
            for (j = 0; j < sData.Length / 2; j++)
            {
                data[j] = Convert.ToByte((sData.Substring(j * 2, 2).Replace(" ", "")), 16);
            }
            for (j = 0; j < sData.Length / 2; j++)
            {
                DataByte = data[j];
                DataByte = InvertUint8(DataByte);
                // The byte enters the top 8 bits of the 16-bit register, as in a left-shifting
                // CRC.
                wCrcIn ^= ((DataByte & 0xff) << 8); // 高8位和低8位先异或  
                for (i = 0; i < 8; i++) //左移8次  
                {
                    if ((wCrcIn & 0x8000) == 0x8000)
                    {
                        wCrcIn = wCrcIn << 1;
                        wCrcIn = wCrcIn ^ wPolynomial;
                    }
                    else
                        wCrcIn = wCrcIn << 1;
                }
                // Left shifts push bits above bit 15; masking after each byte keeps the register
                // at 16 bits.
                wCrcIn &= 0xffff; // 和0xffff相与，防止越界（改与0x000000ff对于16位crc无影响）  
            }
            wCrcIn = InvertUint16(wCrcIn); //将输出数据反转  
            return wCrcIn;
        }
        //CRC中数据反转
        public static byte InvertUint8(byte srcBuf)
        {
            int i;
            int bkBuf = 0;
            // Mirrors the 8 bits, moving bit i to bit 7 - i, so 0x01 becomes 0x80 and 0x03 becomes
            // 0xC0.
            for (i = 0; i < 8; i++)
            {
                if ((srcBuf & (1 << i)) == (1 << i))
                    bkBuf |= (1 << (7 - i));
            }
            return (byte)(bkBuf);
        }
        //CRC中数据反转
        public static int InvertUint16(int srcBuf)
        {
            int i;
            int bkBuf = 0;
            // Mirrors the low 16 bits and ignores any bits above them, so 0x0001 becomes 0x8000
            // and 0x00FF becomes 0xFF00.
            for (i = 0; i < 16; i++)
            {
                if ((srcBuf & (1 << i)) == (1 << i))
                    bkBuf |= (1 << (15 - i));
            }
            return (bkBuf);
        }
        //字符串求校验和用等于左移7位再异或后的值
        public static void Get_FCSForString(string sData, byte[] pFCS)
        {
            // Folds the bytes of hex text with XOR, rotating the running byte left by one bit
            // after each byte. The result goes into pFCS[0] and pFCS[1] as two ASCII hex digits.
            // For "0103": 0x01 rotates to 0x02, then 0x02 ^ 0x03 = 0x01 rotates to 0x02, so pFCS
            // gets 0x30, 0x32. Empty text throws IndexOutOfRangeException at pStr[0], and pFCS
            // needs at least two elements.
            byte[] RuleTemp = new byte[2];
            sData = sData.Replace(" ", "");
            byte[] pStr = new byte[sData.Length / 2];
            int j;
            //取数据
            for (j = 0; j < sData.Length / 2; j++)
            {
                pStr[j] = Convert.ToByte(sData.Replace(" ", "").Substring(j * 2, 2).Replace(" ", ""), 16);
            }
            if (pStr == null || pFCS == null) return;
            Byte bFCS = pStr[0];
            bFCS = (byte)(bFCS << 1 | bFCS >> 7); //等于左移1位再与高位相或
            for (int i = 1; i < pStr.Length; i++)
            {
                bFCS = (byte)(bFCS ^ pStr[i]);
                bFCS = (byte)(bFCS << 1 | bFCS >> 7); //等于左移1位再与高位相或
            }
            // X2 gives upper-case digits, so 0xAB is stored as 0x41, 0x42.
            RuleTemp = Encoding.ASCII.GetBytes(bFCS.ToString("X2"));
            pFCS[0] = RuleTemp[0];
            pFCS[1] = RuleTemp[1];
        }
        //帧检验和用异或后值
        private void Get_FCS(byte[] pStr, byte[] pFCS)
        {
            // Plain XOR of all bytes with no rotation, written as two ASCII hex digits. For
            // example, {0x01, 0x02, 0x04} gives 0x07, stored as 0x30, 0x37. An empty array throws
            // at pStr[0].
            byte[] RuleTemp = new byte[2];
            if (pStr == null || pFCS == null) return;
            Byte bFCS = pStr[0];
            for (int i = 1; i < pStr.Length; i++)
            {
                bFCS = (byte)(bFCS ^ pStr[i]);
            }
            RuleTemp = Encoding.ASCII.GetBytes(bFCS.ToString("X2"));
            pFCS[0] = RuleTemp[0];
            pFCS[1] = RuleTemp[1];
        }
        //发送软件结束帧数据
        static public string GetFinishData(int nType, int SeleteFormat)
        {
            // Static counterpart of SendFinish for the link given by SeleteFormat. It returns the
            // frame without sending it, but still sets m_AckData for whichever code sends the
            // result. Unlike the SendRequest overloads, it does not reset m_sMsgTop.
            string SendBuff = "";
            int uCRC16 = 0;
            SendBuff += m_sMsgTop[SeleteFormat];
            SendBuff += "66";
            SendBuff += "03";
            SendBuff += (nType).ToString("X2");
            // The expected reply equals the frame itself: the header, plus the same CRC on serial,
            // so the unit must echo it.
            m_AckData = SendBuff;
            if (SeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff);
                SendBuff += (uCRC16 & 0xFF).ToString("X2");
                SendBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(m_AckData);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff;
        }
        //发送请求帧
        public bool SendRequest(int nType)
        {
            // Request frames use command 01, and the type names the part that follows.
            // btSend_Click uses 5 for version, 4 for configuration, 1 for serial, 2 for Ethernet
            // and 3 for local. Over TCP, type 5 with m_nVersion 0x01 gives "0166010501", and
            // m_AckData is the same text.
            string SendBuff = "";
            int uCRC16 = 0;
            m_sMsgTop[0] = "01";
            m_sMsgTop[1] = "01";
            SendBuff += m_sMsgTop[m_SelectFormat];
            SendBuff += "66";
            SendBuff += "01";
            SendBuff += (nType).ToString("X2");
            // Only the version request carries a payload byte, m_nVersion. The expected reply
            // includes it, so the echo must repeat the version.
            if (nType == 5)
                SendBuff += m_nVersion.ToString("X2");
            m_AckData = SendBuff;
            // On serial the header's CRC is added to both strings; since they are equal, both get
            // the same two bytes.
            if (m_SelectFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff);
                SendBuff += (uCRC16 & 0xFF).ToString("X2");
                SendBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(m_AckData);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendData(SendBuff);
        }
        //发送请求帧带选择协议
        static public string SendRequest(int nType, int nSelect)
        {
            // Builds the same frame as the instance SendRequest for the link nSelect and returns
            // it as text instead of sending it. It overwrites m_AckData and m_sMsgTop just as the
            // instance method does.
            string SendBuff = "";
            int uCRC16 = 0;
            m_sMsgTop[0] = "01";
            m_sMsgTop[1] = "01";
            SendBuff += m_sMsgTop[nSelect];
            SendBuff += "66";
            SendBuff += "01";
            SendBuff += (nType).ToString("X2");
            if (nType == 5)
                SendBuff += m_nVersion.ToString("X2");
            m_AckData = SendBuff;
            if (nSelect == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff);
                SendBuff += (uCRC16 & 0xFF).ToString("X2");
                SendBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(m_AckData);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff;
        }
        //发送结束帧
        public bool SendFinish(int nType)
        {
            // Finish frames use command 03 with the type of the set just sent, and the expected
            // reply is the frame itself. For example, SendFinish(2) over TCP sends "01660302" and
            // waits for a reply starting with it.
            string SendBuff = "";
            int uCRC16 = 0;
            SendBuff += m_sMsgTop[m_SelectFormat];
            SendBuff += "66";
            SendBuff += "03";
            SendBuff += (nType).ToString("X2");
            m_AckData = SendBuff;
            if (m_SelectFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff);
                SendBuff += (uCRC16 & 0xFF).ToString("X2");
                SendBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(m_AckData);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendData(SendBuff);
        }
        //发送本地配置 24Byte
        public bool SendLocalPara()
        {
            // Builds one command 02, type 04 frame holding the module table, six counts, both
            // serial port records and the network block. Multi-byte numbers go low byte first,
            // except the three 32-bit address fields, which X8 writes most significant digit
            // first.
            string DataBuff = "";
            string OperatorBuff = "";
            int i = 0, j = 0, uCRC16 = 0;
            OperatorBuff += m_sMsgTop[m_SelectFormat];
            OperatorBuff += "66";
            OperatorBuff += "02";
            OperatorBuff += "04";
            //扩展模块数量56
            DataBuff += ((m_RmoteData.Count) & 0xFF).ToString("X2"); //扩展模块数量
            DataBuff += ((m_RmoteData.Count >> 8) & 0xFF).ToString("X2");
            //主机口配置
            COMItem comIteam = EBoxMainWindow.m_AllCOMItem[0];
            DataBuff += ((comIteam.nComMode + 1) & 0xFF).ToString("X2");
            DataBuff += (((comIteam.nComMode + 1) >> 8) & 0xFF).ToString("X2");
            //12字节
            for (i = 0; i < 17; i++)//主机660+扩展模块17个     
            {
                // Writes 17 slots of 6 zero bytes, 102 bytes in all.
                DataBuff += "0000";
                DataBuff += "0000";
                DataBuff += "0000";
            }
            DataBuff += ((m_RmoteData.Count) & 0xFF).ToString("X2"); //扩展模块数量
            DataBuff += ((m_RmoteData.Count >> 8) & 0xFF).ToString("X2");
            // More than 17 modules makes SendLocalPara return false before this frame is sent, and
            // btSend_Click then closes the link.
            if (m_RmoteData.Count > 17)
            {
                System.Windows.MessageBox.Show("远程扩展模块配置超出模块最大数量。");
                return false;
            }

            for (i = 0; i < m_RmoteData.Count; i++)//主机+扩展模块17个 
            {
                RmoteItem AuxItem = m_RmoteData[i];
                // Each module slot is 6 bytes: DI count and AI count (low byte only), two zero
                // bytes, then the AI32 count low byte first. For example, nDINum 8, nAINum 4 and
                // nAI32Num 2 give 08 04 00 00 02 00.
                DataBuff += ((AuxItem.nDINum) & 0xFF).ToString("X2");
                DataBuff += ((AuxItem.nAINum) & 0xFF).ToString("X2");
                DataBuff += "0000";
                DataBuff += ((AuxItem.nAI32Num) & 0xFF).ToString("X2");
                DataBuff += ((AuxItem.nAI32Num >> 8) & 0xFF).ToString("X2");
            }
            // Continues from i, filling the slots after the last module with zeros, so the table
            // is always 17 x 6 = 102 bytes.
            for (; i < 17; i++)//主机+扩展模块17个 
            {
                DataBuff += "0000";
                DataBuff += "0000";
                DataBuff += "0000";
            }
            // Six counts from m_configItem, one byte each; a value above 255 keeps only its low
            // byte.
            DataBuff += ((m_configItem.nWCOMNum) & 0xFF).ToString("X2");
            DataBuff += ((m_configItem.nRCOMNum) & 0xFF).ToString("X2");
            DataBuff += ((m_configItem.nWNetNum) & 0xFF).ToString("X2");
            DataBuff += ((m_configItem.nRNetNum) & 0xFF).ToString("X2");
            DataBuff += ((m_configItem.nWLocalNum) & 0xFF).ToString("X2");
            DataBuff += ((m_configItem.nRLocalNum) & 0xFF).ToString("X2");
            // Two bytes that read 01 00 when m_NetItem.nMode is 2 and 00 00 otherwise.
            if (m_NetItem.nMode == 2)
            {
                DataBuff += ("0100");
            }
            else
            {
                DataBuff += ("0000");
            }
            //2组串口参数
            for (i = 0; i < 2; i++)
            {
                // Two port records of 14 bytes each, from m_AllCOMItem[0] and [1]. Each holds the
                // port number 1 or 2, a zero byte, then mode, nBps, parity, stop, data and byte
                // timeout, two bytes each, low byte first. Stop and data are sent 1-based.
                comIteam = EBoxMainWindow.m_AllCOMItem[i];
                DataBuff += ((i + 1)).ToString("X2");
                DataBuff += ((0)).ToString("X2");
                DataBuff += ((comIteam.nMode) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nMode >> 8) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nBps) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nBps >> 8) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nParity) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nParity >> 8) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nStop + 1) & 0xFF).ToString("X2");
                // This parses as (nStop + 1) >> 8, because + binds tighter than >>.
                DataBuff += ((comIteam.nStop + 1 >> 8) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nData + 1) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nData + 1 >> 8) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nByteTimeout) & 0xFF).ToString("X2");
                DataBuff += ((comIteam.nByteTimeout >> 8) & 0xFF).ToString("X2");
            }
            DataBuff += ((m_NetItem.nMode) & 0xFF).ToString("X2");
            DataBuff += ((m_NetItem.nMode >> 8) & 0xFF).ToString("X2");
            // X8 writes the int as 8 hex digits, most significant first; a negative value gives
            // its two's-complement digits.
            DataBuff += ((m_NetItem.nIPAddr).ToString("X8"));
            DataBuff += ((m_NetItem.nMask).ToString("X8"));
            DataBuff += ((m_NetItem.nGateway).ToString("X8"));
            // The data so far is 2 + 2 + 102 + 2 + 102 + 6 + 2 + 28 + 2 + 12 = 260 bytes. The
            // inner CRC covers only these bytes, and two zero bytes follow it.
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            DataBuff += "0000";

            // The expected reply is the 4-byte header alone, plus its CRC on serial, not an echo
            // of the data.
            m_AckData = OperatorBuff;
            if (m_SelectFormat == 0)
            {
                // On serial the outer CRC covers the header and the data, including the inner CRC
                // and the two zero bytes.
                uCRC16 = GetCRC16_Modbus(OperatorBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(OperatorBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendData(OperatorBuff + DataBuff);
        }
        //赋值清除MQTT配置信息
        static public string GetClearMQTTPubData(int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            string DataBuff = "";
            string SendBuff = "";
            // Builds without sending a command 02, type 06 frame whose payload is 1210 bytes of
            // 0xFF: 800, then 10, then 50 x 8 = 400. GetMQTTPubData builds a payload of the same
            // 1210 bytes (800 + 10 + 400). m_AckData is set to the header as in the other
            // builders.
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            //发布个数50个，MQTT报文信息800字节
            for (i = 0; i < 200; i++)  //800个字节到000800
            {
                DataBuff += "FFFFFFFF";
            }
            DataBuff += "FFFFFFFFFFFFFFFFFFFF";
            //订阅个数16个，MQTT订阅信息question//8字节
            for (i = 0; i < 50; i++)   //400个字节到000b40
            {
                DataBuff += "FFFFFFFFFFFFFFFF";
            }
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }
        //获取清空MQTT报文数据
        static public string GetClearMQTTData(int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            string DataBuff = "";
            string SendBuff = "";
            // Returns the frame as text and sets m_AckData, like the other static builders; the
            // inner CRC covers the 0xFF fill only.
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            // The fill size depends on the model flags, checked in this order so an earlier flag
            // wins. PAIBOX70BIT gives 311 x 4 = 1244 bytes. PAIBOX102BIT gives 306 x 4 + 2 =
            // 1226 with PAIBOX66BIT, or 297 x 4 + 2 = 1190 without it. PAIBOX100BIT gives 307
            // x 4 + 2 = 1230. Otherwise the fill is 243 x 4 + 2 = 974.
            if (EBoxMainWindow.PAIBOX70BIT == 1)
            {
                for (i = 0; i < 311; i++)
                {
                    DataBuff += "FFFFFFFF";
                }
            }
            else if (EBoxMainWindow.PAIBOX102BIT == 1)
            {
                if (EBoxMainWindow.PAIBOX66BIT == 1)
                {
                    for (i = 0; i < 306; i++)
                    {
                        DataBuff += "FFFFFFFF";
                    }
                    DataBuff += "FFFF";
                }
                else
                {
                    for (i = 0; i < 297; i++)
                    {
                        DataBuff += "FFFFFFFF";
                    }
                    DataBuff += "FFFF";
                }
            }
            else if (EBoxMainWindow.PAIBOX100BIT == 1)
            {
                for (i = 0; i < 306 + 1; i++)
                {
                    DataBuff += "FFFFFFFF";
                }
                DataBuff += "FFFF";
            }
            else
            {
                for (i = 0; i < 243; i++)
                {
                    DataBuff += "FFFFFFFF";
                }
                DataBuff += "FFFF";
            }

            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }
        //获取清空MQTT订阅数据
        static public string GetClearMQTTSubData(int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            string DataBuff = "";
            string SendBuff = "";
            // Fills a command 02, type 06 payload of 980 bytes with 0xFF: 40 x 20 + 12 = 812, then
            // 40 x 4 + 8 = 168. GetMQTTSubData builds a payload of the same 980 bytes.
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            //800字节
            for (i = 0; i < 40; i++)
            {
                DataBuff += "FFFFFFFFFFFFFFFFFFFF";
                DataBuff += "FFFFFFFFFFFFFFFFFFFF";
            }
            DataBuff += "FFFFFFFFFFFFFFFFFFFFFFFF";//24byte
            //400字节
            for (i = 0; i < 40; i++)
            {
                DataBuff += "FFFFFFFF";
            }
            DataBuff += "FFFFFFFFFFFFFFFF";//8byte
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }
        //获取MQTT 网络报文数据
        static public string GetMQTTData(MQTTInfo mqttNetInfo, int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            int j = 0;
            int nLength = 0;
            int nLength2 = 0;
            int nLength3 = 0;
            int nLength4 = 0;
            int nLength5 = 0;
            int nStrLen = 0;
            string DataBuff = "";
            string SendBuff = "";
            byte[] RuleTemp = new byte[0];
            // Field widths in bytes, default 48: realm nLength2, identity nLength5, password
            // nLength, client ID nLength4, topics nLength3. Later checks override earlier ones;
            // for example, with both PAIBOX100BIT and PAIBOX128BIT set, the password field is
            // 128. With no flag set the payload is 48 x 5 + 250 + 4 + 10 x 48 = 974 bytes. With
            // only PAIBOX100BIT set it is 48 + 100 + 100 + 200 + 48 + 250 + 4 + 480 = 1230.
            // These are the same sizes GetClearMQTTData fills for those cases.
            if (EBoxMainWindow.PAIBOX70BIT == 1)
            {
                nLength2 = 66;
                nLength4 = 66;
                nLength3 = 66;
                nLength5 = 48;
                nLength = 48;
            }
            else
            {
                nLength2 = 48;
                nLength4 = 48;
                nLength3 = 48;
                nLength5 = 48;
                nLength = 48;
            }
            if (EBoxMainWindow.PAIBOX90BIT == 1)
            {
                nLength4 = 90;
            }
            if (EBoxMainWindow.PAIBOX66BIT == 1)
            {
                nLength5 = 66;
                nLength = 66;
            }
            if (EBoxMainWindow.PAIBOX100BIT == 1)
            {
                nLength3 = 48;
                nLength2 = 48;
                nLength5 = 100;
                nLength = 100;
                nLength4 = 200;
            }
            if (EBoxMainWindow.PAIBOX128BIT == 1)
            {
                nLength3 = 256;
                nLength = 128;
            }

            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            // Each string is written as ASCII, where characters outside ASCII become '?', then
            // zero-padded to its field width. A string longer than its field is written whole and
            // gets no padding, so the frame grows and all later fields shift.
            nStrLen = mqttNetInfo.realmname.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.realmname);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength2; i++)
            {
                DataBuff += ("00");
            }
            nStrLen = mqttNetInfo.identity.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.identity);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength5; i++)
            {
                DataBuff += ("00");
            }
            nStrLen = mqttNetInfo.password.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.password);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength; i++)
            {
                DataBuff += ("00");
            }
            nStrLen = mqttNetInfo.clientID.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.clientID);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength4; i++)
            {
                DataBuff += ("00");
            }
            // The subscription topic field is always 48 bytes and the message field 250, whatever
            // the flags.
            nStrLen = mqttNetInfo.sSubjects.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.sSubjects);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < 48; i++)//订阅主题
            {
                DataBuff += ("00");
            }
            nStrLen = mqttNetInfo.sMessages.Length;
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.sMessages);
            for (i = 0; i < nStrLen; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < 250; i++)
            {
                DataBuff += ("00");
            }
            // Port and heartbeat go low byte first. The high byte is not masked, so these values
            // must fit in 16 bits to stay two digits each.
            DataBuff += ((mqttNetInfo.hostport) & 0xFF).ToString("X2");//16bit
            DataBuff += ((mqttNetInfo.hostport >> 8)).ToString("X2");
            DataBuff += ((mqttNetInfo.heartbeat) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.heartbeat >> 8)).ToString("X2");

            // Five pairs of publish topics, subject[j] then subject2[j], each nLength3 bytes wide;
            // both arrays need at least five entries.
            for (j = 0; j < 5; j++)//5个发布主题
            {
                nStrLen = mqttNetInfo.subject[j].Length;
                RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.subject[j]);
                for (i = 0; i < nStrLen; i++)
                {
                    DataBuff += (RuleTemp[i].ToString("X2"));
                }
                for (; i < nLength3; i++)
                {
                    DataBuff += ("00");
                }
                nStrLen = mqttNetInfo.subject2[j].Length;
                RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.subject2[j]);
                for (i = 0; i < nStrLen; i++)
                {
                    DataBuff += (RuleTemp[i].ToString("X2"));
                }
                for (; i < nLength3; i++)
                {
                    DataBuff += ("00");
                }
            }
            // The inner CRC covers the payload only, not the header.
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }
        //获取MQTT订阅数据
        static public string GetMQTTSubData(MQTTInfo mqttNetInfo, int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            int j = 0;
            int nLength = 0;
            string SendBuff = "";
            string DataBuff = "";
            byte[] RuleTemp = new byte[0];
            // nMaxNum is the number of subscription slots; both the name table and the address
            // table are padded to 40 entries.
            int nMaxNum = 40;
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            nLength = mqttNetInfo.subCfg.sub_var.Count;
            //订阅主题
            for (j = 0; j < nLength; j++)
            {
                // Each name is written as ASCII padded to 20 bytes, and a longer name is written
                // whole. With more than 40 entries the padding loops are skipped and the frame
                // grows.
                RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.subCfg.sub_var[j].sName);
                for (i = 0; i < RuleTemp.Length; i++)
                {
                    DataBuff += (RuleTemp[i].ToString("X2"));
                }
                for (; i < 20; i++)
                {
                    DataBuff += ("00");
                }
            }
            //订阅主题剩余
            for (; j < nMaxNum; j++)
            {
                // An empty slot is 20 zero bytes, made of two 10-byte strings.
                DataBuff += "00000000000000000000";
                DataBuff += "00000000000000000000";
            }
            // One byte packs four 2-bit QoS values, written as two hex digits. The high nibble is
            // SubQos2 + (SubQos3 << 2), the low nibble SubQos0 + (SubQos1 << 2). For example,
            // SubQos0 1, SubQos1 0, SubQos2 2 and SubQos3 0 give "21".
            DataBuff += ((((mqttNetInfo.SubQos2 & 0x03) + ((mqttNetInfo.SubQos3 & 0x03) << 2)).ToString("X1")));
            DataBuff += ((((mqttNetInfo.SubQos0 & 0x03) + ((mqttNetInfo.SubQos1 & 0x03) << 2)).ToString("X1")));
            DataBuff += "00";
            DataBuff += "000000000000";
            // The mode is sent 1-based. The base address is sent relative to 40001, so 40001 goes
            // out as 00 00 and 40010 as 09 00.
            DataBuff += ((mqttNetInfo.subCfg.u16_mode + 1) & 0xFF).ToString("X2");
            DataBuff += (((mqttNetInfo.subCfg.u16_mode + 1) >> 8) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_RegBaseAddr - 40001) & 0xFF).ToString("X2");
            DataBuff += (((mqttNetInfo.subCfg.u16_RegBaseAddr - 40001) >> 8) & 0xFF).ToString("X2");
            //订阅信息配置            
            for (j = 0; j < nLength; j++)
            {
                // Each entry is 4 bytes: the position relative to 40001, then nType's low byte and
                // nType >> 8 unmasked. The entry stays 4 bytes only while nType is below 0x10000.
                DataBuff += ((mqttNetInfo.subCfg.sub_var[j].nPosition - 40001) & 0xFF).ToString("X2");
                DataBuff += (((mqttNetInfo.subCfg.sub_var[j].nPosition - 40001) >> 8) & 0xFF).ToString("X2");
                DataBuff += ((mqttNetInfo.subCfg.sub_var[j].nType) & 0xFF).ToString("X2");
                DataBuff += ((mqttNetInfo.subCfg.sub_var[j].nType) >> 8).ToString("X2");
            }
            for (; j < nMaxNum; j++)
            {
                DataBuff += "00000000";
            }
            // Two topic ranges as start/end pairs, low byte first, which close the 980-byte
            // payload: 812 + 160 + 8.
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicstart) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicstart >> 8) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicend) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicend >> 8) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicstart2) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicstart2 >> 8) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicend2) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.subCfg.u16_subtpoicend2 >> 8) & 0xFF).ToString("X2");
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }
        //获取MQTT发布数据帧
        static public string GetMQTTPubData(MQTTInfo mqttNetInfo, int pubNum, int nSeleteFormat)
        {
            int uCRC16 = 0;
            int k = 0;
            int i = 0;
            string DataBuff = "";
            string SendBuff = "";
            byte[] RuleTemp = new byte[0];
            // The payload for publish block pubNum is the JSON text zero-padded to 800 bytes, 10
            // bytes of counts and modes, and 50 variable entries of 8 bytes: 1210 bytes in all.
            // JSON longer than 800 bytes is written whole.
            int nNum = 800;//800个字节
            int nTotal = 50;//50个结构体
            DataBuff = "";
            SendBuff = "";
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "06";
            RuleTemp = Encoding.ASCII.GetBytes(mqttNetInfo.pubCfg[pubNum].jsonData);
            for (i = 0; i < RuleTemp.Length; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nNum; i++)//发布报文
            {
                DataBuff += ("00");
            }
            // The variable count goes low byte first, then nRetain and nQos one byte each, four
            // zero bytes, and PubMode + 1 in two bytes.
            DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var.Count) & 0xFF).ToString("X2");//发布个数
            DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var.Count >> 8) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.pubCfg[pubNum].nRetain) & 0xFF).ToString("X2");
            DataBuff += ((mqttNetInfo.pubCfg[pubNum].nQos) & 0xFF).ToString("X2");
            DataBuff += ("00000000");//4byte            
            DataBuff += ((mqttNetInfo.PubMode + 1) & 0xFF).ToString("X2");
            DataBuff += (((mqttNetInfo.PubMode + 1) >> 8) & 0xFF).ToString("X2");
            for (k = 0; k < mqttNetInfo.pubCfg[pubNum].json_var.Count; k++) //发布变量+字符串配置信息
            {
                DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var[k].nPosition) & 0xFF).ToString("X2");
                DataBuff += (((mqttNetInfo.pubCfg[pubNum].json_var[k].nPosition) >> 8) & 0xFF).ToString("X2");
                // The register address is sent relative to 40001 only when nDataSet is 0, and is
                // zero otherwise; nAddr 40005 gives 04 00.
                if (mqttNetInfo.pubCfg[pubNum].json_var[k].nDataSet == 0)
                {
                    DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var[k].nAddr - 40001) & 0xFF).ToString("X2");
                    DataBuff += (((mqttNetInfo.pubCfg[pubNum].json_var[k].nAddr - 40001) >> 8) & 0xFF).ToString("X2");
                }
                else
                {
                    DataBuff += ("0000");
                }
                DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var[k].nDataSet) & 0xFF).ToString("X2");
                DataBuff += (((mqttNetInfo.pubCfg[pubNum].json_var[k].nDataSet) >> 8) & 0xFF).ToString("X2");
                // nType and nLength are written without a mask and take one byte each while below
                // 256.
                DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var[k].nType).ToString("X2"));
                DataBuff += ((mqttNetInfo.pubCfg[pubNum].json_var[k].nLength).ToString("X2"));
            }
            // Pads the table to 50 entries of 8 zero bytes; a longer list is written whole.
            for (; k < nTotal; k++) //发布变量+字符串配置信息
            {
                DataBuff += ("0000000000000000");//400byte
            }
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }


        //获取MQTT HTTP配置数据帧
        static public string GetHTTPData(HTTPInfo httpNetInfo, int nSeleteFormat)
        {
            int uCRC16 = 0;
            int i = 0;
            int j = 0;
            int nLength = 0;
            int nLength2 = 0;
            int nLength3 = 0;
            int nLength4 = 0;
            int nLength5 = 0;
            int nLength6 = 0;
            string DataBuff = "";
            string SendBuff = "";
            byte[] RuleTemp = new byte[0];
            // Field widths: realm 48 bytes, client ID 48, each URL 100, with 10 URL slots. The
            // frame uses command 02, type 07.
            nLength5 = 48;
            nLength = 48;
            nLength6 = 10;
            nLength4 = 100;
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "07";
            nLength2 = httpNetInfo.realmname.Length;
            RuleTemp = Encoding.ASCII.GetBytes(httpNetInfo.realmname);
            for (i = 0; i < nLength2; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength5; i++)
            {
                DataBuff += ("00");
            }
            nLength3 = httpNetInfo.sm2key.Length;
            // sm2key goes into the hex text unchanged, so it must already be hex digits of even
            // count. The 32 zero bytes after it are always added, whatever its length.
            DataBuff += (httpNetInfo.sm2key);
            for (i = 0; i < 32; i++)
            {
                DataBuff += ("00");
            }
            nLength3 = httpNetInfo.clientID.Length;
            RuleTemp = Encoding.ASCII.GetBytes(httpNetInfo.clientID);
            for (i = 0; i < nLength3; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nLength; i++)
            {
                DataBuff += ("00");
            }
            DataBuff += ((httpNetInfo.hostport) & 0xFF).ToString("X2");//16bit
            DataBuff += ((httpNetInfo.hostport >> 8)).ToString("X2");
            DataBuff += ((httpNetInfo.heartbeat) & 0xFF).ToString("X2");
            DataBuff += ((httpNetInfo.heartbeat >> 8)).ToString("X2");
            // URLs longer than 100 bytes are cut to 100. Slots from puburl.Count up to 10 get 100
            // zero bytes each, and a list of more than 10 is written whole.
            for (j = 0; j < httpNetInfo.puburl.Count; j++)//5个发布主题
            {
                TopicItem DataItem = httpNetInfo.puburl[j];
                nLength3 = DataItem.sTopic.Length;
                if (nLength3 > nLength4)
                    nLength3 = nLength4;
                RuleTemp = Encoding.ASCII.GetBytes(DataItem.sTopic);
                for (i = 0; i < nLength3; i++)
                {
                    DataBuff += (RuleTemp[i].ToString("X2"));
                }
                for (; i < nLength4; i++)
                {
                    DataBuff += ("00");
                }
            }
            for (; j < nLength6; j++)//5个发布主题
            {
                for (i = 0; i < nLength4; i++)
                {
                    DataBuff += ("00");
                }
            }
            // With an empty sm2key the payload before the CRC is 48 + 32 + 48 + 4 + 10 x 100 =
            // 1132 bytes.
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }

        //获取HTTP发布数据帧
        static public string GetHTTPPubData(HTTPInfo httpNetInfo, int pubNum, int nSeleteFormat)
        {
            int uCRC16 = 0;
            int k = 0;
            int i = 0;
            string DataBuff = "";
            string SendBuff = "";
            byte[] RuleTemp = new byte[0];
            // Same layout as GetMQTTPubData with type 07, except that nRetain is followed by five
            // zero bytes instead of nQos and four zeros, which keeps the size at 1210 bytes.
            int nNum = 800;//800个字节
            int nTotal = 50;//50个结构体
            DataBuff = "";
            SendBuff = "";
            SendBuff += m_sMsgTop[nSeleteFormat];
            SendBuff += "66";
            SendBuff += "02";
            SendBuff += "07";
            RuleTemp = Encoding.ASCII.GetBytes(httpNetInfo.pubCfg[pubNum].jsonData);
            for (i = 0; i < RuleTemp.Length; i++)
            {
                DataBuff += (RuleTemp[i].ToString("X2"));
            }
            for (; i < nNum; i++)//发布报文
            {
                DataBuff += ("00");
            }
            DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var.Count) & 0xFF).ToString("X2");//发布个数
            DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var.Count >> 8) & 0xFF).ToString("X2");
            DataBuff += ((httpNetInfo.pubCfg[pubNum].nRetain) & 0xFF).ToString("X2");
            DataBuff += ("0000000000");//5路byte
            DataBuff += ((httpNetInfo.PubMode + 1) & 0xFF).ToString("X2");
            DataBuff += (((httpNetInfo.PubMode + 1) >> 8) & 0xFF).ToString("X2");
            for (k = 0; k < httpNetInfo.pubCfg[pubNum].json_var.Count; k++) //发布变量+字符串配置信息
            {
                DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var[k].nPosition) & 0xFF).ToString("X2");
                DataBuff += (((httpNetInfo.pubCfg[pubNum].json_var[k].nPosition) >> 8) & 0xFF).ToString("X2");
                if (httpNetInfo.pubCfg[pubNum].json_var[k].nDataSet == 0)
                {
                    DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var[k].nAddr - 40001) & 0xFF).ToString("X2");
                    DataBuff += (((httpNetInfo.pubCfg[pubNum].json_var[k].nAddr - 40001) >> 8) & 0xFF).ToString("X2");
                }
                else
                {
                    DataBuff += ("0000");
                }
                DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var[k].nDataSet) & 0xFF).ToString("X2");
                DataBuff += (((httpNetInfo.pubCfg[pubNum].json_var[k].nDataSet) >> 8) & 0xFF).ToString("X2");
                DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var[k].nType).ToString("X2"));
                DataBuff += ((httpNetInfo.pubCfg[pubNum].json_var[k].nLength).ToString("X2"));
            }
            for (; k < nTotal; k++) //发布变量+字符串配置信息
            {
                DataBuff += ("0000000000000000");//400byte
            }
            uCRC16 = GetCRC16_Modbus(DataBuff);
            DataBuff += ((uCRC16) & 0xFF).ToString("X2");
            DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");

            m_AckData = SendBuff;
            if (nSeleteFormat == 0)
            {
                uCRC16 = GetCRC16_Modbus(SendBuff + DataBuff);
                DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                uCRC16 = GetCRC16_Modbus(SendBuff);
                m_AckData += (uCRC16 & 0xFF).ToString("X2");
                m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
            }
            return SendBuff + DataBuff;
        }

        //发送串口数据
        public bool SendCOMData()
        {
            bool bRet = false;
            int i = 0;
            int j = 0;
            int k = 0;
            int nLength = 0;
            int nLength2 = 0;
            int nLength3 = 0;
            string DataBuff = "";
            string OperatorBuff = "";
            int nDataLength = 118;
            int uCRC16 = 0;
            int nNumber = 0;
            int nNumber2 = 0;
            int nNumTemp = 0;
            int nDataTemp = 0;
            int[] nDIFlag = new int[32];
            int[] nECCFlag = new int[50];
            FrameDataItem DataItem;
            StepInfo stepInfo = new StepInfo();
            ObservableCollection<FrameDataItem> DataArray = new ObservableCollection<FrameDataItem>();
            // Sends one command 02, type 01 frame per serial step. The first pass gathers the
            // items of lists 1 and 2 and counts in nNumber those that take part in stepping. The
            // second pass walks step numbers 1 to Count, sends the item whose nStep matches, and
            // keeps in nNumber2 its rank among the counted items. GetStepInfo gets both counts and
            // returns the stepInfo whose three step fields are written.
            DataArray.Clear();
            //i回路数量
            for (i = 1; i <= 2; i++)
            {
                // m_ComItem follows each item's port, picked by nCOMType, so the mode tested below
                // belongs to that port.
                m_arrData = EBoxMainWindow.GetDataItem(i);
                for (j = 0; j < m_arrData.Count; j++)
                {
                    DataItem = m_arrData[j];
                    m_ComItem = EBoxMainWindow.m_AllCOMItem[DataItem.nCOMType];
                    DataArray.Add(DataItem);
                    // An item counts when its port mode is not 0. On mode 0 it counts only if it
                    // has status 0, a positive nHandFlags, or status 1 with data type 0. For
                    // example, on mode 0 with three items of which two pass this test, nNumber is
                    // 2.
                    if ((DataItem.nStatus == 0) || (DataItem.nHandFlags > 0) || ((DataItem.nStatus == 1) && (DataItem.nDataType == 0)))
                    {
                        if (m_ComItem.nMode == 0)
                        {
                            nNumber++;
                            continue;
                        }
                    }
                    if (m_ComItem.nMode != 0)
                    {
                        nNumber++;
                    }
                }
            }
            for (i = 0; i < DataArray.Count; i++)
            {
                DataItem = DataArray[i];
                // Finds the first item whose nStep equals i + 1. A step number with no item is
                // skipped, and an item whose nStep lies outside 1..Count is never sent.
                for (j = 0; j < DataArray.Count; j++)
                {
                    DataItem = DataArray[j];
                    if (DataItem.nStep == (i + 1))
                    {
                        break;
                    }
                }
                if (j < DataArray.Count)
                {
                    DataBuff = "";
                    OperatorBuff = "";
                    nDataLength = 175;
                    m_ComItem = EBoxMainWindow.m_AllCOMItem[DataItem.nCOMType];
                    // Uses the same test as the first pass, so nNumber2 counts the same items in
                    // step order. If steps 1 and 3 of three pass it, nNumber2 reads 1, 1 and 2.
                    if ((DataItem.nStatus == 0) || (DataItem.nHandFlags > 0) || ((DataItem.nStatus == 1) && (DataItem.nDataType == 0)))
                    {
                        if (m_ComItem.nMode == 0)
                        {
                            nNumber2++;
                        }
                        else if (m_ComItem.nMode != 0)
                        {
                            nNumber2++;
                        }
                    }
                    else
                    {
                        if (m_ComItem.nMode != 0)
                        {
                            nNumber2++;
                        }
                    }
                    stepInfo = EBoxMainWindow.GetStepInfo(DataItem, 1, stepInfo, nNumber, nNumber2, m_ComItem.nMode);

                    OperatorBuff += m_sMsgTop[m_SelectFormat];
                    OperatorBuff += "66";
                    OperatorBuff += "02";
                    OperatorBuff += "01";
                    // Protocols 2 and 10 set the top bit of the status byte, so status 0 goes out
                    // as 0x81 instead of 0x01.
                    if ((DataItem.nProtocol == 2) || (DataItem.nProtocol == 10))
                    {
                        DataBuff += (DataItem.nStatus + 1 + 128).ToString("X2");
                    }
                    else
                    {
                        DataBuff += (DataItem.nStatus + 1).ToString("X2");
                    }
                    // The port type is sent offset by 2, in one byte.
                    DataBuff += ((DataItem.nCOMType + 2) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nFrameTimeout) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nFrameTimeout >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nDelayTime) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nDelayTime >> 8) & 0xFF).ToString("X2");
                    //字节延时10ms
                    DataBuff += ((m_ComItem.nByteTimeout) & 0xFF).ToString("X2");
                    DataBuff += ((m_ComItem.nByteTimeout >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nErrStep) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nErrStep >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nNextStep) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nNextStep >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nCurStep) & 0xFF).ToString("X2"); ;
                    DataBuff += ((stepInfo.nCurStep >> 8) & 0xFF).ToString("X2"); ;
                    //判定数据
                    nDIFlag = EBoxMainWindow.GetFrameCMPFlag(DataItem, m_ComItem.nMode); //获取判定标识
                    // Writes 32 flag bytes, the low byte of each value; the array from
                    // GetFrameCMPFlag needs at least 32 entries.
                    for (j = 0; j < 32; j++)
                    {
                        DataBuff += ((nDIFlag[j]) & 0xFF).ToString("X2");
                    }
                    //高低字节
                    for (k = 0; k < 2; k++)
                    {
                        // Writes two 56-byte descriptors, the send side (nData, nECC fields) and
                        // the receive side (nRcv fields), each 6 bytes plus 50 from
                        // GetFrameHTCData. Mode 0, or mode 2 with nListenMode 2, puts the send
                        // side first, and mode 1 the receive side. Mode 2 with nListenMode 1 puts
                        // the receive side first for status 1 and the send side first for status
                        // 0. Other combinations write neither.
                        if (((m_ComItem.nMode == 0) || ((m_ComItem.nMode == 2) && (DataItem.nListenMode == 2))) && (k == 0)
                            || ((m_ComItem.nMode == 1) && (k == 1)
                            || (m_ComItem.nMode == 2) && (DataItem.nListenMode == 1) && (((DataItem.nStatus == 1) && (k == 1)) || ((DataItem.nStatus == 0) && (k == 0)))))
                        {
                            // The end length grows by the count GetFrameCrcLen returns. ECC
                            // position, start and end go 1-based, so 0 is sent as 01.
                            nLength3 = EBoxMainWindow.GetFrameCrcLen(DataItem, 0);//检验多出字符数量
                            DataBuff += (DataItem.nDataTopLen).ToString("X2");
                            DataBuff += ((DataItem.nDataEndLen + nLength3)).ToString("X2");
                            DataBuff += (DataItem.nECCType).ToString("X2");
                            DataBuff += ((DataItem.nECCPos + 1)).ToString("X2");
                            DataBuff += ((DataItem.nECCStart + 1)).ToString("X2");
                            DataBuff += ((DataItem.nECCEnd + 1)).ToString("X2");
                            nECCFlag = EBoxMainWindow.GetFrameHTCData(DataItem, 0); //获取判定与握手标识
                            for (j = 0; j < 50; j++)
                            {
                                DataBuff += (nECCFlag[j]).ToString("X2");
                            }
                        }
                        if (((m_ComItem.nMode == 0) || ((m_ComItem.nMode == 2) && (DataItem.nListenMode == 2))) && (k == 1)
                            || ((m_ComItem.nMode == 1) && (k == 0)
                            || (m_ComItem.nMode == 2) && (DataItem.nListenMode == 1) && (((DataItem.nStatus == 1) && (k == 0)) || ((DataItem.nStatus == 0) && (k == 1)))))
                        {
                            nLength3 = EBoxMainWindow.GetFrameCrcLen(DataItem, 1);//检验多出字符数量
                            DataBuff += (DataItem.nRcvDataTopLen).ToString("X2");
                            DataBuff += ((DataItem.nRcvDataEndLen + nLength3)).ToString("X2");
                            DataBuff += (DataItem.nRcvECCType).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCPos + 1)).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCStart + 1)).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCEnd + 1)).ToString("X2");
                            nECCFlag = EBoxMainWindow.GetFrameHTCData(DataItem, 1); //获取判定与握手标识
                            for (j = 0; j < 50; j++)
                            {
                                DataBuff += (nECCFlag[j]).ToString("X2");
                            }
                        }
                    }
                    //拷贝数据
                    if (((DataItem.nStatus == 0) && (m_ComItem.nMode == 0)) || ((DataItem.nStatus == 1) && (m_ComItem.nMode == 1)) || (m_ComItem.nMode == 2))
                    {
                        // Status 0 on mode 0, status 1 on mode 1, and any item on mode 2 use the
                        // destination type and offset; all other items use the source type and
                        // offset.
                        nDataTemp = DataItem.nDesType;
                        nNumTemp = DataItem.nDesOff;
                    }
                    else
                    {
                        nDataTemp = DataItem.nDataType;
                        nNumTemp = DataItem.nDataOff;
                    }
                    // Four copy bytes, all zero when copying is off. Otherwise, the first case
                    // above with nCloudType 0 sends type + 1 and nModeOff, and every other case
                    // sends type + 4 and the offset minus 1. For example, type 1 with offset 10
                    // gives 05 00 09 00.
                    if (DataItem.nCopyFlags == 0)
                    {
                        DataBuff += "00000000";
                    }
                    else
                    {
                        if (((DataItem.nStatus == 0) && (m_ComItem.nMode == 0)) || ((DataItem.nStatus == 1) && (m_ComItem.nMode == 1)) || (m_ComItem.nMode == 2))
                        {
                            if (DataItem.nCloudType == 0)
                            {
                                DataBuff += ((nDataTemp + 1) & 0xFF).ToString("X2");
                                DataBuff += (((nDataTemp + 1) >> 8) & 0xFF).ToString("X2");
                                DataBuff += ((DataItem.nModeOff) & 0xFF).ToString("X2");
                                DataBuff += (((DataItem.nModeOff) >> 8) & 0xFF).ToString("X2");
                            }
                            else
                            {
                                DataBuff += ((nDataTemp + 4) & 0xFF).ToString("X2");
                                DataBuff += (((nDataTemp + 4) >> 8) & 0xFF).ToString("X2");
                                DataBuff += ((nNumTemp - 1) & 0xFF).ToString("X2");
                                DataBuff += (((nNumTemp - 1) >> 8) & 0xFF).ToString("X2");
                            }
                        }
                        else
                        {
                            DataBuff += ((nDataTemp + 4) & 0xFF).ToString("X2");
                            DataBuff += (((nDataTemp + 4) >> 8) & 0xFF).ToString("X2");
                            DataBuff += ((nNumTemp - 1) & 0xFF).ToString("X2");
                            DataBuff += (((nNumTemp - 1) >> 8) & 0xFF).ToString("X2");
                        }
                    }
                    //数量/格式
                    DataBuff += ((DataItem.nNumber) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nNumber >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nDataFormat + 1) & 0xFF).ToString("X2");
                    DataBuff += (((DataItem.nDataFormat + 1) >> 8) & 0xFF).ToString("X2");
                    // Two exact combinations of protocol, status, data type, count, destination
                    // type and port mode get fixed words; every other item gets four zero bytes.
                    if ((DataItem.nProtocol == 0) && (DataItem.nStatus == 1)
                    && (DataItem.nDataType == 1) && (DataItem.nNumber == 1)
                    && (DataItem.nDesType <= 1) && (m_ComItem.nMode == 0))
                    {
                        DataBuff += "0001";
                        DataBuff += "0038";
                    }
                    else if ((DataItem.nProtocol == 3) && (DataItem.nStatus == 1)
                   && (DataItem.nDataType == 1) && (DataItem.nNumber == 1)
                     && (DataItem.nDesType == 0) && (m_ComItem.nMode == 0))
                    {
                        DataBuff += "0002";
                        DataBuff += "00FF";
                    }
                    else
                    {
                        DataBuff += "0000";
                        DataBuff += "0000";
                    }
                    // nDIDataFlag and nDIOffFlag take one byte each while below 256, and nDataMode
                    // goes 1-based in two bytes.
                    DataBuff += (DataItem.nDIDataFlag).ToString("X2");
                    DataBuff += (DataItem.nDIOffFlag).ToString("X2");
                    DataBuff += ((DataItem.nDataMode + 1) & 0xFF).ToString("X2");
                    DataBuff += (((DataItem.nDataMode + 1) >> 8) & 0xFF).ToString("X2");
                    // The length prefix goes low byte first and counts the whole block once the
                    // 2-byte prefix, the CRC and the two zero bytes are added. With both
                    // descriptors the body is 174 bytes, so the length is 180, written B4 00.
                    nDataLength = DataBuff.Length / 2 + 6;
                    DataBuff = (((nDataLength) & 0xFF)).ToString("X2") + ((nDataLength >> 8) & 0xFF).ToString("X2") + DataBuff;

                    // The inner CRC covers the prefix and the body. The two zero bytes after it
                    // count toward the length but not toward this CRC.
                    uCRC16 = GetCRC16_Modbus(DataBuff);
                    DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                    DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                    DataBuff += "0000";

                    // As in SendLocalPara, the unit only has to echo the header, plus its CRC on
                    // serial.
                    m_AckData = OperatorBuff;
                    if (m_SelectFormat == 0)
                    {
                        uCRC16 = GetCRC16_Modbus(OperatorBuff + DataBuff);
                        DataBuff += (uCRC16 & 0xFF).ToString("X2");
                        DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                        uCRC16 = GetCRC16_Modbus(OperatorBuff);
                        m_AckData += (uCRC16 & 0xFF).ToString("X2");
                        m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");

                    }
                    bRet = SendData(OperatorBuff + DataBuff);
                    // The first frame that fails ends the whole set; frames already sent are not
                    // taken back.
                    if (!bRet) return false;
                }
            }
            return true;
        }

        //发送以太网数据
        public bool SendNetData()
        {
            bool bRet = false;
            int i = 0;
            int j = 0;
            int k = 0;
            int nLength = 0;
            int nLength2 = 0;
            int nLength3 = 0;
            string DataBuff = "";
            string OperatorBuff = "";
            int nDataLength = 118;
            int uCRC16 = 0;
            int nNumber = 0;
            int nNumber2 = 0;
            int nNumTemp = 0;
            int nDataTemp = 0;
            int[] nDIFlag = new int[32];
            int[] nECCFlag = new int[50];
            FrameDataItem DataItem = new FrameDataItem();
            StepInfo stepInfo = new StepInfo();
            ObservableCollection<FrameDataItem> DataArray = new ObservableCollection<FrameDataItem>();
            // Same two-pass scheme as SendCOMData over lists 3 and 4, with command 02, type 02.
            // Here every item is judged by the single m_NetItem.nMode, and GetStepInfo gets type
            // 3.
            DataArray.Clear();
            for (i = 3; i <= 4; i++)
            {
                m_arrData = EBoxMainWindow.GetDataItem(i);
                for (j = 0; j < m_arrData.Count; j++)
                {
                    DataItem = m_arrData[j];
                    DataArray.Add(DataItem);
                    if ((DataItem.nStatus == 0) || (DataItem.nHandFlags > 0) || ((DataItem.nStatus == 1) && (DataItem.nDataType == 0)))
                    {
                        if (m_NetItem.nMode == 0)
                        {
                            nNumber++;
                            continue;
                        }
                    }
                    if (m_NetItem.nMode != 0)
                    {
                        nNumber++;
                    }
                }
            }
            for (i = 0; i < DataArray.Count; i++)
            {
                DataItem = DataArray[i];
                for (j = 0; j < DataArray.Count; j++)
                {
                    DataItem = DataArray[j];
                    if (DataItem.nStep == (i + 1)) break;
                }
                if (j < DataArray.Count)
                {
                    if ((DataItem.nStatus == 0) || (DataItem.nHandFlags > 0) || ((DataItem.nStatus == 1) && (DataItem.nDataType == 0)))
                    {
                        if (m_NetItem.nMode == 0)
                        {
                            nNumber2++;
                        }
                        else if (m_NetItem.nMode != 0)
                        {
                            nNumber2++;
                        }
                    }
                    else
                    {
                        if (m_NetItem.nMode != 0)
                        {
                            nNumber2++;
                        }
                    }
                    stepInfo = EBoxMainWindow.GetStepInfo(DataItem, 3, stepInfo, nNumber, nNumber2, m_NetItem.nMode);
                    DataBuff = "";
                    OperatorBuff = "";
                    nDataLength = 178;
                    OperatorBuff += m_sMsgTop[m_SelectFormat];
                    OperatorBuff += "66";
                    OperatorBuff += "02";
                    OperatorBuff += "02";
                    // Body fields in order: status + 1, nHandNum, nCOMType + 1, the low nibble of
                    // nHandSrc, the host port (zero when nCOMType is 2), the destination port,
                    // nSlaveIP as 8 hex digits most significant first, the two timeouts and the
                    // three step fields.
                    DataBuff += (DataItem.nStatus + 1).ToString("X2");
                   //握手寻址方式
                    DataBuff += (DataItem.nHandNum).ToString("X2");
                    DataBuff += (DataItem.nCOMType + 1).ToString("X2");
                    DataBuff += ((DataItem.nHandSrc & 0x0F)).ToString("X2");
                    if (DataItem.nCOMType == 2)
                    {
                        DataBuff += (0).ToString("X2");
                        DataBuff += (0).ToString("X2");
                    }
                    else
                    {
                        //本机端口是2路的偏移
                        DataBuff += ((DataItem.nHostPort) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nHostPort >> 8) & 0xFF).ToString("X2");
                    }
                    DataBuff += (DataItem.nDesPort & 0xFF).ToString("X2");
                    // Parses as (nDesPort >> 8) & 0xFF, since >> binds tighter than &.
                    DataBuff += (DataItem.nDesPort >> 8 & 0xFF).ToString("X2");
                    DataBuff += (DataItem.nSlaveIP).ToString("X8");
                    DataBuff += (DataItem.nFrameTimeout & 0xFF).ToString("X2");
                    DataBuff += (DataItem.nFrameTimeout >> 8 & 0xFF).ToString("X2");
                    DataBuff += (DataItem.nDelayTime & 0xFF).ToString("X2");
                    DataBuff += (DataItem.nDelayTime >> 8 & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nErrStep) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nErrStep >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nNextStep) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nNextStep >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((stepInfo.nCurStep) & 0xFF).ToString("X2"); ;
                    DataBuff += ((stepInfo.nCurStep >> 8) & 0xFF).ToString("X2"); ;
                    //判定数据
                    nDIFlag = EBoxMainWindow.GetFrameCMPFlag(DataItem, m_NetItem.nMode); //获取判定标识
                    for (j = 0; j < 32; j++) DataBuff += ((nDIFlag[j]) & 0xFF).ToString("X2");

                    // The descriptor order follows the same rules as in SendCOMData, using
                    // m_NetItem.nMode.
                    for (k = 0; k < 2; k++)
                    {
                        //高低字节
                        if (((m_NetItem.nMode == 0) || ((m_NetItem.nMode == 2) && (DataItem.nListenMode == 2))) && (k == 0)
                       || ((m_NetItem.nMode == 1) && (k == 1)
                       || (m_NetItem.nMode == 2) && (DataItem.nListenMode == 1) && (((DataItem.nStatus == 1) && (k == 1)) || ((DataItem.nStatus == 0) && (k == 0)))))
                        {
                            nLength3 = EBoxMainWindow.GetFrameCrcLen(DataItem, 0);//检验多出字符数量
                            DataBuff += ((DataItem.nDataTopLen) & 0xFF).ToString("X2");
                            DataBuff += ((DataItem.nDataEndLen + nLength3)).ToString("X2");
                            DataBuff += (DataItem.nECCType).ToString("X2");
                            DataBuff += ((DataItem.nECCPos + 1)).ToString("X2");
                            DataBuff += ((DataItem.nECCStart + 1)).ToString("X2");
                            DataBuff += ((DataItem.nECCEnd + 1)).ToString("X2");
                            nECCFlag = EBoxMainWindow.GetFrameHTCData(DataItem, 0); //获取判定与握手标识
                            for (j = 0; j < 50; j++)
                            {
                                DataBuff += (nECCFlag[j]).ToString("X2");
                            }
                        }
                        if (((m_NetItem.nMode == 0) || ((m_NetItem.nMode == 2) && (DataItem.nListenMode == 2))) && (k == 1)
                         || ((m_NetItem.nMode == 1) && (k == 0)
                          || (m_NetItem.nMode == 2) && (DataItem.nListenMode == 1) && (((DataItem.nStatus == 1) && (k == 0)) || ((DataItem.nStatus == 0) && (k == 1)))))

                        {
                            nLength3 = EBoxMainWindow.GetFrameCrcLen(DataItem, 1);//检验多出字符数量
                            DataBuff += (DataItem.nRcvDataTopLen & 0xFF).ToString("X2");
                            DataBuff += ((DataItem.nRcvDataEndLen + nLength3)).ToString("X2");
                            DataBuff += (DataItem.nRcvECCType).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCPos + 1)).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCStart + 1)).ToString("X2");
                            DataBuff += ((DataItem.nRcvECCEnd + 1)).ToString("X2");
                            nECCFlag = EBoxMainWindow.GetFrameHTCData(DataItem, 1); //获取判定与握手标识
                            for (j = 0; j < 50; j++)
                            {
                                DataBuff += (nECCFlag[j]).ToString("X2");
                            }
                        }
                    }
                    //拷贝数据
                    if (((DataItem.nStatus == 0) && (m_NetItem.nMode == 0)) || ((DataItem.nStatus == 1) && (m_NetItem.nMode == 1)) || (m_NetItem.nMode == 2))
                    {
                        nDataTemp = DataItem.nDesType;
                        nNumTemp = DataItem.nDesOff;
                    }
                    else
                    {
                        nDataTemp = DataItem.nDataType;
                        nNumTemp = DataItem.nDataOff;
                    }
                    if (DataItem.nCopyFlags == 0)
                    {
                        DataBuff += "00000000";
                    }
                    else
                    {
                        if (((DataItem.nStatus == 0) && (m_NetItem.nMode == 0)) || ((DataItem.nStatus == 1) && (m_NetItem.nMode == 1)) || (m_NetItem.nMode == 2))
                        {
                            if (DataItem.nCloudType == 0)
                            {
                                DataBuff += ((nDataTemp + 1) & 0xFF).ToString("X2");
                                DataBuff += (((nDataTemp + 1) >> 8) & 0xFF).ToString("X2");
                                DataBuff += ((DataItem.nModeOff) & 0xFF).ToString("X2");
                                DataBuff += (((DataItem.nModeOff) >> 8) & 0xFF).ToString("X2");
                            }
                            else
                            {
                                DataBuff += ((nDataTemp + 4) & 0xFF).ToString("X2");
                                DataBuff += (((nDataTemp + 4) >> 8) & 0xFF).ToString("X2");
                                DataBuff += ((nNumTemp - 1) & 0xFF).ToString("X2");
                                DataBuff += (((nNumTemp - 1) >> 8) & 0xFF).ToString("X2");
                            }
                        }
                        else
                        {
                            DataBuff += ((nDataTemp + 4) & 0xFF).ToString("X2");
                            DataBuff += (((nDataTemp + 4) >> 8) & 0xFF).ToString("X2");
                            DataBuff += ((nNumTemp - 1) & 0xFF).ToString("X2");
                            DataBuff += (((nNumTemp - 1) >> 8) & 0xFF).ToString("X2");
                        }
                    }
                    //数量/格式
                    DataBuff += ((DataItem.nNumber) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nNumber >> 8) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nDataFormat + 1) & 0xFF).ToString("X2");
                    DataBuff += (((DataItem.nDataFormat + 1) >> 8) & 0xFF).ToString("X2");
                    //特殊功能
                    if ((DataItem.nProtocol == 0) && (DataItem.nStatus == 1) && (DataItem.nDataType == 1)
                     && (DataItem.nNumber == 1) && (DataItem.nDesType == 0) && (m_NetItem.nMode == 0))
                    {

                        // The special words differ from the serial set. Protocol 0 with
                        // destination type 0 gets 00 02 00 FF; protocols 10 and 12 with
                        // destination type 0 or 1 get 00 03 00 00.
                        DataBuff += "0002";
                        DataBuff += "00FF";

                    }
                    else if (((DataItem.nProtocol == 10) || (DataItem.nProtocol == 12)) && (DataItem.nStatus == 1) && (DataItem.nDataType == 1)
                     && (DataItem.nNumber == 1) && (DataItem.nDesType <= 1) && (m_NetItem.nMode == 0))
                    {
                        DataBuff += "0003";
                        DataBuff += "0000";
                    }
                    else
                    {
                        DataBuff += "0000";
                        DataBuff += "0000";
                    }

                    DataBuff += (DataItem.nDIDataFlag).ToString("X2");
                    DataBuff += (DataItem.nDIOffFlag).ToString("X2");
                    DataBuff += ((DataItem.nDataMode + 1) & 0xFF).ToString("X2");
                    DataBuff += (((DataItem.nDataMode + 1) >> 8) & 0xFF).ToString("X2");

                    // With both descriptors the body is 182 bytes, 8 more header bytes than the
                    // serial frame, so the length field reads 188, written BC 00.
                    nDataLength = DataBuff.Length / 2 + 6;
                    DataBuff = (((nDataLength) & 0xFF)).ToString("X2") + ((nDataLength >> 8) & 0xFF).ToString("X2") + DataBuff;

                    uCRC16 = GetCRC16_Modbus(DataBuff);
                    DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                    DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                    DataBuff += "0000";

                    m_AckData = OperatorBuff;
                    if (m_SelectFormat == 0)
                    {
                        uCRC16 = GetCRC16_Modbus(OperatorBuff + DataBuff);
                        DataBuff += (uCRC16 & 0xFF).ToString("X2");
                        DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                        uCRC16 = GetCRC16_Modbus(OperatorBuff);
                        m_AckData += (uCRC16 & 0xFF).ToString("X2");
                        m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                    }
                    bRet = SendData(OperatorBuff + DataBuff);
                    if (!bRet) return false;
                }
            }
            return true;
        }
        //发送本机数据
        public bool SendLocalData()
        {
            bool bRet = false;
            int i = 0;
            int j = 0;
            string DataBuff = "";
            string OperatorBuff = "";
            int uCRC16 = 0;
            FrameDataItem DataItem = new FrameDataItem();
            // Reads EBoxMainWindow.m_LocatFrameData directly. With no items it sends nothing and
            // returns true, and btSend_Click still sends SendFinish(3).
            m_arrData = EBoxMainWindow.m_LocatFrameData;
            if (m_arrData.Count == 0) return true;
            for (i = 0; i < m_arrData.Count; i++)
            {
                DataItem = m_arrData[i];
                // Uses the same step lookup as SendCOMData: step i + 1 is sent only if some item
                // carries it.
                for (j = 0; j < m_arrData.Count; j++)
                {
                    DataItem = m_arrData[j];
                    if (DataItem.nStep == (i + 1))
                    {
                        break;
                    }
                }
                if (j < m_arrData.Count)
                {
                    DataBuff = "";
                    OperatorBuff = "";
                    OperatorBuff += m_sMsgTop[m_SelectFormat];
                    OperatorBuff += "66";
                    OperatorBuff += "02";
                    OperatorBuff += "03";
                    // A 14-byte body with no length prefix: status + 1 in two bytes, four 2-byte
                    // words, the count, and the two flag bytes. Status 0 sends source type + 1,
                    // source offset - 1, destination type + 1 and nModeOff. Any other status sends
                    // type + 3, offset - 1, destination type + 4 and destination offset - 1.
                    DataBuff += ((DataItem.nStatus + 1) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nStatus + 1) >> 8 & 0xFF).ToString("X2");
                    if (DataItem.nStatus == 0)
                    {
                        DataBuff += ((DataItem.nDataType + 1) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDataType + 1) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nDataOff - 1) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDataOff - 1) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nDesType + 1) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDesType + 1) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nModeOff) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nModeOff) >> 8) & 0xFF).ToString("X2");
                    }
                    else
                    {
                        // For status 1 with data type 0, offset 1, destination type 0 and
                        // destination offset 5, the words are 03 00 00 00 04 00 04 00.
                        DataBuff += ((DataItem.nDataType + 3) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDataType + 3) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nDataOff - 1) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDataOff - 1) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nDesType + 4) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDesType + 4) >> 8) & 0xFF).ToString("X2");
                        DataBuff += ((DataItem.nDesOff - 1) & 0xFF).ToString("X2");
                        DataBuff += (((DataItem.nDesOff - 1) >> 8) & 0xFF).ToString("X2");
                    }
                    DataBuff += ((DataItem.nNumber) & 0xFF).ToString("X2");
                    DataBuff += ((DataItem.nNumber >> 8) & 0xFF).ToString("X2");
                    //判定数据
                    DataBuff += (DataItem.nDIDataFlag).ToString("X2");
                    DataBuff += (DataItem.nDIOffFlag).ToString("X2");

                    uCRC16 = GetCRC16_Modbus(DataBuff); //加上CRC 算法
                    DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                    DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                    DataBuff += "0000";

                    m_AckData = OperatorBuff;
                    if (m_SelectFormat == 0)
                    {
                        uCRC16 = GetCRC16_Modbus(OperatorBuff + DataBuff);
                        DataBuff += ((uCRC16) & 0xFF).ToString("X2");
                        DataBuff += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                        uCRC16 = GetCRC16_Modbus(OperatorBuff);
                        m_AckData += (uCRC16 & 0xFF).ToString("X2");
                        m_AckData += ((uCRC16 >> 8) & 0xFF).ToString("X2");
                    }
                    bRet = SendData(OperatorBuff + DataBuff);
                    if (!bRet) return false;
                }
            }
            return true;
        }

        //打开本机页面
        private void btLocat_Click(object sender, RoutedEventArgs e)
        {
            // Each navigation handler closes the active link and sets InfoFlag.m_nCloseFlag to 1
            // before passing this window to EBoxMainWindow. When this window then closes,
            // Window_Closing sees the flag and skips EBoxMainWindow.CloseWindow.
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }
        //打开以太网页面
        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        //打开Com页面
        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }
        //打开新建文档界面
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.CreateWinShow(this);
        }
        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.OpenWinShow(this);
        }

        //保存数据
        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            // Saving leaves the link and the close flag as they are.
            App.SaveAllFrameData();
        }
        //打开主界面
        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
        }
        //退出保存数据
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //串口发送环境退出
            CloseCOMStatus();
            // The link is closed on every close, before the flag test. With the flag set, the flag
            // is cleared and the close goes ahead; otherwise EBoxMainWindow.CloseWindow decides,
            // and a false result cancels the close.
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            if (!EBoxMainWindow.CloseWindow()) e.Cancel = true;
        }

        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }
        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.OpenWinShow(this);
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.CreateWinShow(this);
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }

        private void menuComStandard_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComStandardProWinShow(this);
        }

        private void menuComFree_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComFreeWinShow(this);
        }

        private void menuNetSet_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void menuNetStandard_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetStandardProWinShow(this);
        }

        private void menuNetFree_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetFreeWinShow(this);
        }

        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }

        private void menuMQTT_Click(object sender, RoutedEventArgs e)
        {
            // The MQTT page opens without calling CloseCOMStatus here; Window_Closing still closes
            // the link if this window closes.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.MQTTWinShow(this);
        }

        private void menuSoldify_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            CloseCOMStatus();
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {
            // As with the MQTT page, the link is left to Window_Closing.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HTTPWinShow(this);
        }


    }
}
