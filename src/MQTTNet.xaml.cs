/*
 * WPF window that edits the device's MQTT settings and downloads them to a PLC over a serial port
 * or a TCP connection. It keeps its own MQTTInfo working copy. That copy is filled from the shared
 * EBoxMainWindow.m_mqttNet at start and after a project is created or opened, and is written back
 * there only when SaveMQTTData passes all its checks. The send and clear buttons open the link
 * chosen on the tab control and send a request frame, then the configuration frames built by
 * SolidifyWin (split into 2560-character pieces when long), then a finish frame, and close the
 * link again. Each frame is sent as hex bytes and polled until SolidifyWin.m_nSendFlag reports an
 * answer or the timeout passes, while received bytes reach SolidifyWin from the serial event or a
 * TCP receive thread. Navigation buttons and menu items set InfoFlag.m_nCloseFlag before switching
 * windows, so closing this window skips the exit check.
 */
namespace EBOX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Threading;
    using System.Net;
    using System.Net.Sockets;
    using System.Windows.Threading;
    using Microsoft.VisualBasic;
    using System.IO;
    using System.IO.Ports;
    using System.Text.RegularExpressions;

    /// <summary>
    /// MQTTNet.xaml 的交互逻辑
    /// </summary>
    public partial class MQTTNet : Window
    {
        /// <summary>
        /// Destination IP address text, read trimmed from txtAddr when InitTCPNet connects;
        /// IPAddress.Parse throws on text that is not an address, and InitTCPNet catches that.
        /// </summary>
        private string m_IPAddr = "";
        /// <summary>
        /// Set by InitTCPNet to the last IPv4 address of this host; it is only checked for being
        /// non-empty, and once set it keeps its value for later connects.
        /// </summary>
        private string m_LocalIPAddr = "";
        /// <summary>
        /// Serial link used when the serial tab is selected; InitCOM opens or closes it,
        /// CloseCOMStatus closes it, and Com_DataReceived reads from it.
        /// </summary>
        private SerialPort ComDevice = new SerialPort();
        /// <summary>
        /// TCP socket created on each successful InitTCPNet; TCPReceive reads from it and
        /// TCP_Communication writes to it.
        /// </summary>
        public Socket m_Socket = null;
        /// <summary>
        /// Thread running TCPReceive; it is aborted when InitTCPNet or CloseCOMStatus closes the
        /// TCP link.
        /// </summary>
        public Thread m_threadTCPRev = null;
        /*判断当前连接状态*/
        private bool m_bTCPStart = false;
        /*通信方式 组态不同请求*/
        private int m_SelectFormat = 0;
        /*目的端口*/
        private int m_nDesPort = 0;
        /// <summary>
        /// Working copy of the MQTT settings shown in this window; SaveMQTTData fills it from the
        /// controls before copying it into EBoxMainWindow.m_mqttNet, and the constructor and
        /// project dialogs copy the other way.
        /// </summary>
        private MQTTInfo m_mqttNetInfo = new MQTTInfo();//创建MQTT配置结构体 并初始化数据
        /*构造函数*/
        public MQTTNet()
        {
            // The two topic arrays need five slots before CopyMQTTNetInfo writes indices 0 to 4
            // into them; with null arrays that copy would throw.
            this.m_mqttNetInfo.subject = new string[5];
            this.m_mqttNetInfo.subject2 = new string[5];
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            // The copy and refresh come after InitializeComponent, because UpdateMQTTDataGUI needs
            // the named controls to exist.
            CopyMQTTNetInfo(m_mqttNetInfo, EBoxMainWindow.m_mqttNet);
            UpdateMQTTDataGUI(m_mqttNetInfo);
            /*MQTT功能ListView下拉初始化*/
            EBoxMainWindow.m_pubType = 1;
            /*配置串口下拉框*/
            foreach (string sPort in SerialPort.GetPortNames())
            {
                cbComPort.Items.Add(sPort);
            }
            // With no port found the box keeps no selection and shows a notice text; InitCOM later
            // refuses to open when this list is empty.
            if (cbComPort.Items.Count > 0)
            {
                cbComPort.SelectedIndex = 0;
            }
            else
            {
                cbComPort.Text = "未检测到串口";
            }
            // Baud rates are stored as text; InitCOM converts the selected item with
            // Convert.ToInt32.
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
            // Index 5 selects 19200 as the default baud rate.
            cbBaudRate.SelectedIndex = 5;
            cbParity.Items.Add("NONE");
            cbParity.Items.Add("ODD");
            cbParity.Items.Add("EVEN");
            // Parity is later taken from the selected index, not the text, so the order NONE, ODD,
            // EVEN must stay matched to System.IO.Ports.Parity values 0, 1, 2; index 2 makes EVEN
            // the default.
            cbParity.SelectedIndex = 2;
            cbDataBit.Items.Add("7");
            cbDataBit.Items.Add("8");
            // Index 1 selects 8 data bits.
            cbDataBit.SelectedIndex = 1;
            // The stop-bit text is cast straight to System.IO.Ports.StopBits, where 1 is One and 2
            // is Two.
            cbStopBit.Items.Add("1");
            cbStopBit.Items.Add("2");
            cbStopBit.SelectedIndex = 0;
            // m_SelectFormat starts at 0, so the serial tab is shown first;
            // tabCSolidify_SelectionChanged keeps the field in step afterwards.
            tabCSolidify.SelectedIndex = m_SelectFormat;

        }
        /// <summary>
        /// 更新MQTT配置数据
        /// </summary>
        /// <param name="mqttNetInfo"></param>
        public void UpdateMQTTDataGUI(MQTTInfo mqttNetInfo)
        {
            // Host, port and topic arrays come from the mqttNetInfo parameter, while the mode,
            // QoS, account and message fields come from m_mqttNetInfo; every caller in this file
            // passes m_mqttNetInfo itself.
            int iIndex = 0;
            // Any exception, such as a control name that FindName cannot resolve, ends the refresh
            // silently and leaves the remaining controls as they were.
            try
            {
                TextBox Flame = new TextBox();
                List<City> List = new List<City>();
                List.Add(new City { Name = "预置Json", Value = 1 });
                List.Add(new City { Name = "直接发送", Value = 2 });
                // The mode lists are rebuilt on each call; the stored PubMode is used as an index,
                // so 0 selects the first entry, not the entry whose Value is 1.
                cbSubMode.ItemsSource = List;
                cbSubMode.SelectedIndex = m_mqttNetInfo.PubMode;
                List<City> List1 = new List<City>();
                List1.Add(new City { Name = "预置Json", Value = 1 });
                List1.Add(new City { Name = "直接存储", Value = 2 });
                cbSub2Mode.ItemsSource = List1;
                // The subscribe mode is read from the shared configuration's subCfg rather than
                // from the working copy, because CopyMQTTNetInfo does not carry subCfg.
                cbSub2Mode.SelectedIndex = EBoxMainWindow.m_mqttNet.subCfg.u16_mode;
                // Each QoS box is cleared first so repeated refreshes do not pile up duplicate 0
                // and 1 entries; the stored QoS value is used as the selected index.
                qos1.Items.Clear();
                qos1.Items.Add("0");
                qos1.Items.Add("1");
                qos1.SelectedIndex = m_mqttNetInfo.SubQos0;
                qos2.Items.Clear();
                qos2.Items.Add("0");
                qos2.Items.Add("1");
                qos2.SelectedIndex = m_mqttNetInfo.SubQos1;
                qos3.Items.Clear();
                qos3.Items.Add("0");
                qos3.Items.Add("1");
                qos3.SelectedIndex = m_mqttNetInfo.SubQos2;
                qos4.Items.Clear();
                qos4.Items.Add("0");
                qos4.Items.Add("1");
                qos4.SelectedIndex = m_mqttNetInfo.SubQos3;
                txtRealmname.Text = mqttNetInfo.realmname;
                txtHostPort.Text = mqttNetInfo.hostport.ToString();

                // Controls are found by generated names: txtSubject1 to txtSubject5 hold the
                // publish topics and txtSubject21 to txtSubject25 hold the subscribe topics.
                for (iIndex = 0; iIndex < 5; iIndex++)
                {
                    Flame = (TextBox)this.FindName("txtSubject" + (iIndex + 1).ToString());
                    Flame.Text = mqttNetInfo.subject[iIndex];
                    Flame = (TextBox)this.FindName("txtSubject2" + (iIndex + 1).ToString());
                    Flame.Text = mqttNetInfo.subject2[iIndex];
                }
                // Null strings are written back as empty strings into the working copy before they
                // reach the text boxes, so after a refresh these stored values are not null.
                if (m_mqttNetInfo.identity == null)
                    m_mqttNetInfo.identity = "";
                if (m_mqttNetInfo.password == null)
                    m_mqttNetInfo.password = "";
                if (m_mqttNetInfo.clientID == null)
                    m_mqttNetInfo.clientID = "";
                if (m_mqttNetInfo.sSubjects == null)
                    m_mqttNetInfo.sSubjects = "";
                if (m_mqttNetInfo.sMessages == null)
                    m_mqttNetInfo.sMessages = "";
                txtIdentity.Text = m_mqttNetInfo.identity;
                txtPassword.Password = m_mqttNetInfo.password;
                txtClientID.Text = m_mqttNetInfo.clientID;
                txtHeartbeat.Text = m_mqttNetInfo.heartbeat.ToString();
                txtSubjects.Text = m_mqttNetInfo.sSubjects;
                txtMsgs.Text = m_mqttNetInfo.sMessages;
            }
            catch
            {

            }
        }

        /// <summary>
        /// 保存MQTT配置数据
        /// </summary>
        /// <returns></returns>
        private bool SaveMQTTData()
        {
            // Checks every field before touching EBoxMainWindow.m_mqttNet and returns false after
            // a message for the first rule that fails. The shared configuration is overwritten
            // only at the end, so a rejected save leaves it unchanged, though the working copy may
            // already hold some new values such as the domain.
            try{
            bool isDomain = true;
            int domainFlag = 0;
            int sizeSubject = 0;
            int sizeSubject2 = 0;
            int sizeClientID = 0;
            int sizeIdentify = 0;
            int sizepassword = 0;
            string serverurl = txtRealmname.Text;
            Regex reg = null;
            TextBox Flame = new TextBox();
            // Length limits depend on the device model flags, and each later block overrides the
            // earlier ones; with PAIBOX70BIT and PAIBOX100BIT both 1 the result is 48 for topics
            // and domain, 100 for account and password and 200 for the client ID.
            if (EBoxMainWindow.PAIBOX70BIT == 1)
            {
                sizeSubject = 66;
                sizeSubject2 = 66;
                sizeClientID = 66;
                sizeIdentify = 48;
                sizepassword = 48;
            }
            else
            {
                sizeSubject = 48;
                sizeSubject2 = 48;
                sizeClientID = 48;
                sizeIdentify = 48;
                sizepassword = 48;
            }
            if (EBoxMainWindow.PAIBOX90BIT == 1)
            {
                sizeClientID = 90;
            }
            if (EBoxMainWindow.PAIBOX66BIT == 1)
            {
                sizeIdentify = 66;
                sizepassword = 66;
            }
            if (EBoxMainWindow.PAIBOX100BIT == 1)
            {
                sizeSubject2 = 48;
                sizeSubject = 48;
                sizeIdentify = 100;
                sizepassword = 100;
                sizeClientID = 200;
            }
            // PAIBOX128BIT is applied last, so its 256-character subscribe-topic limit and
            // 128-character password limit win over every flag above.
            if (EBoxMainWindow.PAIBOX128BIT == 1)
            {
                sizeSubject2 = 256;
                sizepassword = 128;
            }
            // Text with at least four dot-separated parts that EBoxMainWindow.isNumberic accepts
            // is checked with the dotted-number pattern, whose first octet must be 1 to 255 and
            // the others 0 to 255; anything else gets the hostname pattern.
            if ((serverurl.Split('.').Length >= 4) && EBoxMainWindow.isNumberic(serverurl, 2))
            {
                domainFlag = 1;
                reg = new Regex(@"^(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|[1-9])\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)$");
            }
            else
            {
                // The pattern has no IgnoreCase option, so its letter classes match only
                // upper-case letters.
                reg = new Regex(@"(?:[A-Z0-9_](?:[A-Z0-9-_]{0,247}[A-Z0-9])?\.)+(?:[A-Z]{2,6}|[A-Z0-9-]{2,}(?<!-))\Z");
            }
            isDomain = reg.IsMatch(serverurl);
            if(((isDomain) && (domainFlag == 0))||((!isDomain) && (domainFlag == 1)))
            {
                MessageBox.Show("MQTT数据配置错误，域名填写错误！");
                return false;
            }
            // The domain length is held to the topic limit sizeSubject; there is no separate
            // domain limit.
            if (serverurl.Length > sizeSubject)
            {
                MessageBox.Show("MQTT数据配置错误，域名填写长度超出范围！");
                return false;
            }
            m_mqttNetInfo.realmname = txtRealmname.Text;
            // The topics text shares sizeSubject with the domain, while the message text has a
            // fixed 250-character limit that does not depend on the model flags.
            if ((txtIdentity.Text.Length > sizeIdentify) ||
                (txtPassword.Password.Length > sizepassword) ||
                (txtClientID.Text.Length > sizeClientID) ||
                (txtSubjects.Text.Length > sizeSubject) ||
                (txtMsgs.Text.Length > 250))
            {
                MessageBox.Show("账号、密码或者客户端ID填写长度超出范围！");
                return false;
            }
            if (txtIdentity.Text.Length > 0)
            {
                // Splitting on a space yields more than one part exactly when the text contains a
                // space. Answering Yes strips the spaces in the box, but the save still returns
                // false, so the user must save again to store the cleaned value.
                if (txtIdentity.Text.Split(' ').Length > 1)//终端用户名 
                {
                    MessageBoxResult msgrsl = MessageBox.Show("账号填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
                    if (msgrsl == MessageBoxResult.Yes)
                    {
                        txtIdentity.Text = txtIdentity.Text.Replace(" ", "");
                    }
                    return false;
                }
            }
            if (txtPassword.Password.Length > 0)
            {
                // The password follows the same space rule: it is cleaned on Yes and the save
                // stops either way.
                if (txtPassword.Password.Split(' ').Length > 1)
                {
                    MessageBoxResult msgrsl = MessageBox.Show("密码填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
                    if (msgrsl == MessageBoxResult.Yes)
                    {
                        txtPassword.Password = txtPassword.Password.Replace(" ", "");
                    }
                    return false;
                }
            }
            if (txtClientID.Text.Length > 0)
            {
                // The client ID follows the same space rule as the account and password.
                if (txtClientID.Text.Split(' ').Length > 1)
                {
                    MessageBoxResult msgrsl = MessageBox.Show("客户端ID填写错误！存有空格符，是否清除。。。", "警告", MessageBoxButton.YesNo);
                    if (msgrsl == MessageBoxResult.Yes)
                    {
                        txtClientID.Text = txtClientID.Text.Replace(" ", "");
                    }
                    return false;
                }
            }
            // Convert.ToInt32 throws on empty or non-numeric heartbeat or port text; the catch
            // below turns that into a message and a false result.
            m_mqttNetInfo.heartbeat = Convert.ToInt32(txtHeartbeat.Text);
            m_mqttNetInfo.identity = txtIdentity.Text;
            m_mqttNetInfo.password = txtPassword.Password;
            m_mqttNetInfo.clientID = txtClientID.Text;
            m_mqttNetInfo.sSubjects = txtSubjects.Text;
            m_mqttNetInfo.sMessages = txtMsgs.Text;
            m_mqttNetInfo.hostport = Convert.ToInt32(txtHostPort.Text);
            // Both the publish and the subscribe topic boxes are held to sizeSubject2; a topic
            // that is too long stops the save after the earlier topics were already written into
            // the working copy.
            for (int i = 0; i < 5; i++)
            {
                Flame = (TextBox)this.FindName("txtSubject" + (i + 1).ToString());
                if (Flame.Text.Length > sizeSubject2)
                {
                    MessageBox.Show("第" + (i + 1).ToString() + "个发布主题填写长度超出范围！");
                    return false;
                }
                m_mqttNetInfo.subject[i] = Flame.Text;
                Flame = (TextBox)this.FindName("txtSubject2" + (i + 1).ToString());
                if (Flame.Text.Length > sizeSubject2)
                {
                    MessageBox.Show("第" + (i + 1).ToString() + "个订阅主题填写长度超出范围！");
                    return false;
                }
                m_mqttNetInfo.subject2[i] = Flame.Text;
            }
            // Mode and QoS values are stored as the selected combo-box indexes, matching how
            // UpdateMQTTDataGUI reads them back.
            m_mqttNetInfo.PubMode = this.cbSubMode.SelectedIndex;//发布模式
            m_mqttNetInfo.SubQos0 = this.qos1.SelectedIndex;
            m_mqttNetInfo.SubQos1 = this.qos2.SelectedIndex;
            m_mqttNetInfo.SubQos2 = this.qos3.SelectedIndex;
            m_mqttNetInfo.SubQos3 = this.qos4.SelectedIndex;
            // The subscribe mode goes straight into the shared subCfg, because CopyMQTTNetInfo
            // does not copy subCfg.
            EBoxMainWindow.m_mqttNet.subCfg.u16_mode = this.cbSub2Mode.SelectedIndex;
            // The shared configuration is overwritten from the working copy only here, once every
            // check has passed.
            CopyMQTTNetInfo(EBoxMainWindow.m_mqttNet, m_mqttNetInfo);
            return true;
            }
                 catch(Exception err)
            {
                MessageBox.Show("MQTT数据配置错误，" + err.Message);
                return false;
            }
        }

        /// <summary>
        /// 赋值MQTT结构体数据
        /// </summary>
        /// <param name="mqttInfoDes"></param>
        /// <param name="mqttInfoSrc"></param>
        private void CopyMQTTNetInfo(MQTTInfo mqttInfoDes, MQTTInfo mqttInfoSrc)
        {
            // Copies the five topics element by element into the destination's existing arrays, so
            // both objects need arrays of at least five entries. pubCfg and subCfg are not among
            // the copied members, and SubQos4 is copied although no control in this window edits
            // it.
            for (int m_iIndex = 0; m_iIndex < 5; m_iIndex++)
            {
                mqttInfoDes.subject[m_iIndex] = mqttInfoSrc.subject[m_iIndex];
                mqttInfoDes.subject2[m_iIndex] = mqttInfoSrc.subject2[m_iIndex];
            }
            mqttInfoDes.hostport = mqttInfoSrc.hostport;
            mqttInfoDes.PubMode = mqttInfoSrc.PubMode;
            mqttInfoDes.SubQos0 = mqttInfoSrc.SubQos0;
            mqttInfoDes.SubQos1 = mqttInfoSrc.SubQos1;
            mqttInfoDes.SubQos2 = mqttInfoSrc.SubQos2;
            mqttInfoDes.SubQos3 = mqttInfoSrc.SubQos3;
            mqttInfoDes.SubQos4 = mqttInfoSrc.SubQos4;
            mqttInfoDes.realmname = mqttInfoSrc.realmname;
            mqttInfoDes.identity = mqttInfoSrc.identity;
            mqttInfoDes.password = mqttInfoSrc.password;
            mqttInfoDes.clientID = mqttInfoSrc.clientID;
            mqttInfoDes.sSubjects = mqttInfoSrc.sSubjects;
            mqttInfoDes.sMessages = mqttInfoSrc.sMessages;
            mqttInfoDes.heartbeat = mqttInfoSrc.heartbeat;
        }

        /// <summary>
        /// 判断初始地址位是否在范围内
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static bool IsDataValue(string sValue)
        {
            // Accepts 40001 to 49999 inclusive, so 40000 and 50000 get the range message. Text
            // that Convert.ToInt32 cannot parse shows the exception message instead, and either
            // failure returns false.
            int nDataByte = 0;
            try
            {
                nDataByte = Convert.ToInt32(sValue);
                if (nDataByte <= 40000 || nDataByte > 49999)
                {
                    MessageBox.Show("主题或内容的偏移不在范围40001~49999内。。。");
                    return false;
                }
                return true;
            }
            catch(Exception error)
            {
                MessageBox.Show(error.Message);
                return false;
            }
        }
        /// <summary>
        /// 保存配置信息按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // SaveMQTTData shows its own error messages, so only success needs a message here.
            if (SaveMQTTData())
            {
                MessageBox.Show("MQTT数据配置保存成功");
            }

        }
        /// <summary>
        /// 输入状态设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDetails_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the dialog on the dispatcher so it opens after this click handler
            // returns. The modal dialog receives the working copy, and once it closes the controls
            // are refreshed from m_mqttNetInfo.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                MQTTDetailSet tr = new MQTTDetailSet(m_mqttNetInfo);		//创建窗体tr，并传入MQTT配置
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
                UpdateMQTTDataGUI(m_mqttNetInfo);
            }));
        }

        /// <summary>
        /// 发布 预制Json 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btPubJson_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PubJsonSetWin tr = new PubJsonSetWin();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
            }));
        }

        /// <summary>
        /// 发布 直接发送 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btPubCus_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same PubJsonSetWin as the preset-JSON publish button.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PubJsonSetWin tr = new PubJsonSetWin();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
            }));
        }

        /// <summary>
        /// 订阅 预制Json 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSubJson_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                SubJsonSetWin tr = new SubJsonSetWin();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
            }));
        }

        /// <summary>
        /// 订阅 直接存储 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSubCus_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // This editor receives the shared configuration's subCfg directly, not anything
                // from the working copy.
                SelfJsonSetWin tr = new SelfJsonSetWin(EBoxMainWindow.m_mqttNet.subCfg);		//创建窗体tr，并传入订阅配置
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
            }));
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the primary screen's width and its height less 30 units from the top-left
            // corner, replacing the centred start position set in the constructor.
            this.Left = 0.0;                                            /*左边坐标*/
            this.Top = 0;                                               /*上边坐标*/
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth; /*窗体宽度*/
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30; /*窗体高度 临时按照分辨率1366X768垂直高度获取-30*/
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Navigation handlers set m_nCloseFlag to 1 before switching windows; a close during
            // that switch just clears the flag and proceeds. Any other close asks
            // EBoxMainWindow.CloseWindow and is cancelled when that returns false.
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
            }
            else
            {
                if (false == EBoxMainWindow.CloseWindow())
                    e.Cancel = true;
            }
        }

        //按钮事件//
        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set first so that, if ReportWinShow closes this window, Window_Closing
            // lets it go without the exit check.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                CreateProject tr = new CreateProject();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
                // After the dialog closes, the working copy is reloaded from
                // EBoxMainWindow.m_mqttNet so the controls show what the shared configuration
                // holds for the new project.
                CopyMQTTNetInfo(m_mqttNetInfo, EBoxMainWindow.m_mqttNet);
                UpdateMQTTDataGUI(m_mqttNetInfo);
            }));
        }

        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                OpenProject tr = new OpenProject();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
                // The same reload runs after opening a project, so the controls match the loaded
                // configuration.
                CopyMQTTNetInfo(m_mqttNetInfo, EBoxMainWindow.m_mqttNet);
                UpdateMQTTDataGUI(m_mqttNetInfo);
            }));
        }

        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            // Project data is written only when the MQTT settings pass validation, so one rejected
            // field stops the whole save.
            if (SaveMQTTData())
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
            // The navigation buttons all follow the same pattern: set the close flag, then let
            // EBoxMainWindow switch to the target window.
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
        //菜单点击事件//
        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            // The menu save follows the same rule as the save button: nothing is written unless
            // SaveMQTTData succeeds.
            if (SaveMQTTData())
            {
                App.SaveAllFrameData();
            }
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                OpenProject tr = new OpenProject();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
                CopyMQTTNetInfo(m_mqttNetInfo, EBoxMainWindow.m_mqttNet);
                UpdateMQTTDataGUI(m_mqttNetInfo);
            }));
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                CreateProject tr = new CreateProject();		//创建窗体tr
                tr.Owner = this;									//设置本页面为tr的父类
                tr.ShowDialog();									//以对话框的形式打开窗体
                CopyMQTTNetInfo(m_mqttNetInfo, EBoxMainWindow.m_mqttNet);
                UpdateMQTTDataGUI(m_mqttNetInfo);
            }));
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            // The menu items below repeat the button pattern of setting the close flag and then
            // switching windows.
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
        /// 重新启动按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btStart_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from opening the link is discarded here; the helpers show their own
            // messages for the failures they catch.
            try
            {
                ReStartCommunication();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 开始通信
        /// </summary>
        /// <returns></returns>
        public int ReStartCommunication()
        {
            // Returns 1 when the chosen link was opened and 0 otherwise. InitCOM and InitTCPNet
            // both toggle: when the link is already open they close it and return 0, so a second
            // call closes what the first one opened. A tab index other than 0 or 1 does nothing
            // and returns 0.
            int nRlt = 0;
            switch (m_SelectFormat)
            {
                case 0:
                    nRlt = InitCOM();
                    break;
                case 1:
                    nRlt = InitTCPNet();
                    break;
            }
            return nRlt;
        }

        /// <summary>
        /// 串口初始化
        /// </summary>
        /// <returns></returns>
        public int InitCOM()
        {
           

            // Opening is refused when no port was found at startup; the port list is not rescanned
            // here.
            if (cbComPort.Items.Count <= 0)
            {
                System.Windows.MessageBox.Show("没有发现串口,请检查线路！");
                return 0;
            }
            if (!ComDevice.IsOpen)
            {
                // The progress window is closed both after a successful open and when Open throws.
                ProgressBarWin BarWin = new ProgressBarWin(1);
                BarWin.Show();
                ComDevice.PortName = cbComPort.SelectedItem.ToString();
                ComDevice.BaudRate = Convert.ToInt32(cbBaudRate.SelectedItem.ToString());
                ComDevice.Parity = (System.IO.Ports.Parity)Convert.ToInt32(cbParity.SelectedIndex.ToString());
                ComDevice.DataBits = Convert.ToInt32(cbDataBit.SelectedItem.ToString());
                ComDevice.StopBits = (System.IO.Ports.StopBits)Convert.ToInt32(cbStopBit.SelectedItem.ToString());
                try
                {
                    ComDevice.Open();
                }
                catch (Exception error)
                {
                    BarWin.Close();
                    System.Windows.MessageBox.Show(error.Message, "错误");
                    return 0;
                }
                // Removing the handler before adding it keeps a single subscription across
                // repeated opens of the same SerialPort object.
                ComDevice.DataReceived -= new SerialDataReceivedEventHandler(Com_DataReceived);
                ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);
                BarWin.Close();
            }
            else
            {
                try
                {
                    // With the port already open, this branch closes it and reports 0, the same
                    // value as a failure.
                    ComDevice.Close();
                }
                catch (Exception error)
                {
                    System.Windows.MessageBox.Show(error.Message, "错误");
                }
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// TCP/IP初始化
        /// </summary>
        /// <returns></returns>
        public int InitTCPNet()
        {
            if (!m_bTCPStart)
            {
                ProgressBarWin BarWin = new ProgressBarWin(1);
                BarWin.Show();
                try
                {
                    // Scans this host's addresses and keeps the last IPv4 one; if none is found,
                    // the connect is refused.
                    string hostName = Dns.GetHostName();
                    IPHostEntry host = Dns.GetHostEntry(hostName);
                    for (int i = 0; i < host.AddressList.Length; i++)
                    {
                        if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            m_LocalIPAddr = host.AddressList[i].ToString();
                        }
                    }
                    if (m_LocalIPAddr == "")
                    {
                        BarWin.Close();
                        System.Windows.MessageBox.Show("未获取到本地IP地址.");
                        return 0;
                    }
                    m_IPAddr = txtAddr.Text.Trim();
                    m_nDesPort = Convert.ToInt32(txtPort.Text);
                    // Connect blocks the calling thread until it succeeds or throws; failures,
                    // including bad address or port text, are caught below and shown.
                    m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    m_Socket.Connect(System.Net.IPAddress.Parse(m_IPAddr), m_nDesPort);
                    // TCPReceive tests m_bTCPStart only after each Receive returns, and the flag
                    // is set to true below, after the thread has started.
                    m_threadTCPRev = new Thread(TCPReceive);
                    m_threadTCPRev.Start();
                    BarWin.Close();
                }
                catch (Exception error)
                {
                    BarWin.Close();
                    System.Windows.MessageBox.Show(error.Message);
                    return 0;
                }
            }
            else
            {
                // When already connected, the call disconnects instead: it clears the flag, aborts
                // the receive thread, closes the socket and returns 0.
                m_bTCPStart = false;
                m_threadTCPRev.Abort();
                m_Socket.Close();
                return 0;
            }
            // This line is reached only after a successful connect from the stopped state, so the
            // toggle sets the flag to true.
            m_bTCPStart = !m_bTCPStart;
            return 1;
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        private void CloseCOMStatus()
        {
            try
            {
                // Acts only on the link that matches the current tab index, and shows errors
                // instead of throwing because callers use it on their failure paths.
                switch (m_SelectFormat)
                {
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
                            m_bTCPStart = false;
                            m_threadTCPRev.Abort();
                            m_Socket.Close();
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                System.Windows.MessageBox.Show(error.Message, "错误");
            }
        }



        /// <summary>
        /// TCP/IP 接收
        /// </summary>
        public void TCPReceive()
        {
            try
            {
                // Each Receive reads at most 1024 bytes into the shared SolidifyWin.m_rcvdata
                // buffer and passes the count to SolidifyWin.GetTcpData. A 0 return means the peer
                // closed the connection and ends the loop, and any exception, such as one raised
                // by closing the socket or aborting the thread, ends the thread silently.
                int nRevBytes = 0;
                do
                {
                    nRevBytes = m_Socket.Receive(SolidifyWin.m_rcvdata, 1024, SocketFlags.None);
                    if (nRevBytes == 0)
                        break;
                    SolidifyWin.GetTcpData(nRevBytes);
                } while (m_bTCPStart);
            }
            catch { }
        }

        public void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises DataReceived on a worker thread, not the UI thread. The handler
            // reads the bytes available at that moment and hands them to SolidifyWin.GetComData
            // along with the start time and timeout of the current exchange.
            byte[] rcvdata = new byte[ComDevice.BytesToRead];
            ComDevice.Read(rcvdata, 0, rcvdata.Length);
            SolidifyWin.GetComData(rcvdata, SolidifyWin.m_nStartTimes, SolidifyWin.m_nTimeOut);
        }

        /// <summary>
        /// 根据选择的模式发送数据
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        public bool SendData(string sData)
        {
            byte[] data;
            int i = 0;
            bool bSendOK = false;
            // The frame is hex text: spaces are removed and each pair of characters becomes one
            // byte, so "01 66" becomes 0x01 and 0x66. An odd trailing character is dropped by the
            // integer division, and a non-hex pair makes Convert.ToByte throw, which is not caught
            // here.
            sData = sData.Replace(" ", "");
            data = new byte[sData.Length / 2];
            for (i = 0; i < sData.Length / 2; i++)
            {
                data[i] = Convert.ToByte(sData.Substring(2 * i, 2), 16);
            }
            // Each frame gets at most two attempts on the link chosen by m_SelectFormat; true is
            // returned on the first acknowledged attempt and false after both fail.
            for (int nSendLoop = 2; nSendLoop > 0; nSendLoop--)
            {

                if (m_SelectFormat == 0)
                {
                    bSendOK = COM_Communication(data);
                    if (bSendOK == true)
                    {
                        return true;
                    }
                }
                else
                {
                    bSendOK = TCP_Communication(data);
                    if (bSendOK == true)
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// 串口数据发收
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool COM_Communication(byte[] data)
        {

            // Returns false at once when the port is not open.
            if (ComDevice.IsOpen)
            {
                try
                {
                    /*超时时间*/
                    int nClockCount = 0;
                    // The shared receive text and the status flag are reset for this exchange, and
                    // the start tick is taken after the write; Com_DataReceived passes that tick
                    // on with each chunk.
                    SolidifyWin.m_RcvData = "";
                    ComDevice.Write(data, 0, data.Length);
                    SolidifyWin.m_nSendFlag = 0;
                    SolidifyWin.m_nStartTimes = Environment.TickCount;
                    // Busy-waits on the calling thread; the timeout is compared with TickCount
                    // differences, so it is in milliseconds. Only m_nSendFlag values 1 (returns
                    // true) and 3 (returns false) end the wait early, and this method writes 0
                    // before the wait and 2 after a timeout.
                    do
                    {
                        if (SolidifyWin.m_nStartTimes < Environment.TickCount)
                        {
                            nClockCount = Environment.TickCount - SolidifyWin.m_nStartTimes;
                        }
                        else
                        {
                            // When the start tick is not below the current tick, elapsed time is
                            // computed as current + (0xFFFFFFFF − start) in 64-bit arithmetic and
                            // cast to int. On a pass where both ticks are equal this gives
                            // 4294967295, which the cast turns into −1, so the loop keeps waiting.
                            nClockCount = (int)(Environment.TickCount + (0xFFFFFFFF - SolidifyWin.m_nStartTimes));
                        }
                        if (SolidifyWin.m_nSendFlag == 1)
                        {
                            return true;
                        }
                        else if (SolidifyWin.m_nSendFlag == 3)
                        {
                            return false;
                        }
                    } while (nClockCount <= SolidifyWin.m_nTimeOut);
                    // Flag value 2 records that the wait timed out.
                    SolidifyWin.m_nSendFlag = 2;
                    return false;
                }
                catch (Exception error)
                {
                    System.Windows.MessageBox.Show(error.Message, "错误");
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// TCP/IP收发数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool TCP_Communication(byte[] data)
        {
            // Any socket error, including m_Socket being null when no connection was made, is
            // shown and returns false.
            try
            {
                int nClockCount = 0;
                // Here the frame is sent before the receive text and flag are cleared, and the
                // flag is tested before the elapsed time on each pass; the wait and timeout rules
                // are the same as in COM_Communication.
                m_Socket.Send(data);
                SolidifyWin.m_RcvData = "";
                SolidifyWin.m_nSendFlag = 0;
                SolidifyWin.m_nStartTimes = Environment.TickCount;
                do
                {
                    if (SolidifyWin.m_nSendFlag == 1)
                    {
                        return true;
                    }
                    else if (SolidifyWin.m_nSendFlag == 3)
                    {
                        return false;
                    }

                    if (SolidifyWin.m_nStartTimes < Environment.TickCount)
                    {
                        nClockCount = Environment.TickCount - SolidifyWin.m_nStartTimes;
                    }
                    else
                    {
                        nClockCount = (int)(Environment.TickCount + (0xFFFFFFFF - SolidifyWin.m_nStartTimes));
                    }
                } while (nClockCount <= SolidifyWin.m_nTimeOut);
                SolidifyWin.m_nSendFlag = 2;
                return false;
            }
            catch (Exception error)
            {
                System.Windows.MessageBox.Show(error.Message, "错误");
                return false;
            }
        }

        /// <summary>
        /// 发送清空配置请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btClearMQTT_Click(object sender, RoutedEventArgs e)
        {
            string revString = "";
            // Opens the link first; if it was already open, ReStartCommunication closes it and
            // returns 0, and the clear stops there.
            if (ReStartCommunication() == 0)
                return;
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
            // The exchange is a request frame for code 6 followed by the finish frame for code 6,
            // each acknowledged through SendData; any failure closes the progress window and the
            // link before reporting.
            ProgressBarWin barwin = new ProgressBarWin(2);
            barwin.Show();
            revString = SolidifyWin.SendRequest(6, m_SelectFormat);
            if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送配置请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            revString = SolidifyWin.GetFinishData(6, m_SelectFormat);
            if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送串口数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            barwin.Close();
            System.Windows.MessageBox.Show("清空MQTT配置结束。。。");
            // The link is closed after every run, so each clear or send opens and closes its own
            // connection.
            CloseCOMStatus();
        }

        /// <summary>
        /// 发送MQTT配置请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSendMQTT_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int lenth = 0;
            int Num = 1;
            string revString = "";
            string sSendData = "";
            // Settings are validated and written to the shared configuration before any link is
            // opened, so input that fails the checks is not sent.
            if (!SaveMQTTData())
            {
                return;
            }
            if (ReStartCommunication() == 0)
                return;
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
            // The window's m_mqttNetInfo field is set to the shared configuration that
            // SaveMQTTData has just updated, and all frames below are built from it.
            m_mqttNetInfo = EBoxMainWindow.m_mqttNet; 
            ProgressBarWin barwin = new ProgressBarWin(2);
            barwin.Show();
            // The order is fixed: request frame, server parameters, subscribe parameters, one
            // block per pubCfg entry, then the finish frame.
            revString = SolidifyWin.SendRequest(6, m_SelectFormat);
            if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送本地数据请求帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            //发送MQTT服务器参数
            revString = SolidifyWin.GetMQTTData(m_mqttNetInfo, m_SelectFormat);
            // Frames longer than 2560 hex characters (1280 bytes) are sent in pieces. A first
            // piece with at least 2560 data characters left keeps the frame's own first 8
            // characters plus 2560 data characters. Later pieces put the fixed 8-character prefix
            // in front of the next 2560 characters or the rest. For a 6000-character frame, Num =
            // (5992 + 2559) / 2560 = 3, and the pieces carry 2560, 2560 and 872 data characters.
            if (revString.Length > 2560)
            {
                lenth = 0;
                Num = (revString.Length - 8 + 2559) / 2560;
                for (i = 0; i < Num; i++)
                {
                    // lenth is the number of data characters left before piece i: total length
                    // minus the 8 leading characters minus 2560 for each piece already sent. It
                    // stays between 1 and 2560 on the last piece, so the Substring there ends
                    // exactly at the end of the frame.
                    lenth = revString.Length - (i * 2 * 1280 + 8);
                    if ((lenth >= 2560) && (i == 0))
                    {
                        sSendData = revString.Substring(0, 2560 + 8);
                    }
                    else if (lenth >= 2560)
                    {
                        sSendData = "01660206" + revString.Substring(2560 * i + 8, 2560);
                    }
                    else
                    {
                        sSendData = "01660206" + revString.Substring(2560 * i + 8, lenth);
                    }
                    if (!SendData(sSendData))
                    {
                        barwin.Close();
                        CloseCOMStatus();
                        System.Windows.MessageBox.Show("发送MQTT服务器信息应答失败，应答帧错误或者超时连接不到PLC。");
                        return;
                    }
                }
            }
            else if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送MQTT服务器信息应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }

            //发送MQTT订阅参数
            revString = SolidifyWin.GetMQTTSubData(m_mqttNetInfo, m_SelectFormat);
            // Subscribe parameters use the same splitting rule as the server parameters.
            if (revString.Length > 2560)
            {
                lenth = 0;
                Num = (revString.Length - 8 + 2559) / 2560;
                for (i = 0; i < Num; i++)
                {
                    lenth = revString.Length - (i * 2 * 1280 + 8);
                    if ((lenth >= 2560) && (i == 0))
                    {
                        sSendData = revString.Substring(0, 2560 + 8);
                    }
                    else if (lenth >= 2560)
                    {
                        sSendData = "01660206" + revString.Substring(2560 * i + 8, 2560);
                    }
                    else
                    {
                        sSendData = "01660206" + revString.Substring(2560 * i + 8, lenth);
                    }
                    if (!SendData(sSendData))
                    {
                        barwin.Close();
                        CloseCOMStatus();
                        System.Windows.MessageBox.Show("送MQTT订阅信息应答失败，应答帧错误或者超时连接不到PLC。");
                        return;
                    }
                }
            }
            else if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送MQTT订阅信息应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            //发送MQTT发布参数
            for (i = 0; i < m_mqttNetInfo.pubCfg.Count; i++)
            {
                revString = SolidifyWin.GetMQTTPubData(m_mqttNetInfo, i, m_SelectFormat);
                if (revString.Length > 2560)
                {
                    lenth = 0;
                    Num = (revString.Length - 8 + 2559) / 2560;
                    for (int j = 0; j < Num; j++)
                    {
                        lenth = revString.Length - (j * 2 * 1280 + 8);
                        if ((lenth >= 2560) && (j == 0))
                        {
                            sSendData = revString.Substring(0, 2560 + 8);
                        }
                        else if (lenth >= 2560)
                        {
                            sSendData = "01660206" + revString.Substring(2560 * j + 8, 2560);
                        }
                        else
                        {
                            sSendData = "01660206" + revString.Substring(2560 * j + 8, lenth);
                        }
                        if (!SendData(sSendData))
                        {
                            barwin.Close();
                            CloseCOMStatus();
                            System.Windows.MessageBox.Show("发送MQTT发布信息应答失败，应答帧错误或者超时连接不到PLC。");
                            return;
                        }
                    }
                }
                else if (!SendData(revString))
                {
                    barwin.Close();
                    CloseCOMStatus();
                    System.Windows.MessageBox.Show("发送MQTT发布信息应答失败，应答帧错误或者超时连接不到PLC。");
                    return;
                }
            }
            // The finish frame is sent only after every block before it was acknowledged.
            revString = SolidifyWin.GetFinishData(6, m_SelectFormat);
            if (!SendData(revString))
            {
                barwin.Close();
                CloseCOMStatus();
                System.Windows.MessageBox.Show("发送串口数据结束帧应答失败，应答帧错误或者超时连接不到PLC。");
                return;
            }
            barwin.Close();
            System.Windows.MessageBox.Show("发送MQTT配置结束。。。");
            CloseCOMStatus();
        }

        private void tabCSolidify_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is −1 while nothing is selected; that value is ignored, so
            // m_SelectFormat keeps the last valid tab: 0 for serial, 1 for TCP.
            if (tabCSolidify.SelectedIndex >= 0)
            {
                m_SelectFormat = tabCSolidify.SelectedIndex;
            }
        }
    }
}
