/*
 * Builds the byte frames for OPC UA in the network standard protocol window, and holds fixed
 * handshake templates for FINS/TCP and S7 connections. UpdateOPCUAHandProtocol builds one of four
 * connection frames, chosen by the low byte of nFrameFlags. UpdateOPCUAProtocol builds a read
 * request for consecutive string node IDs. Both copy a static template, patch in lengths, the
 * endpoint and the channel and token ids, then pass the result to SetOPCUAAttrList.
 * SetOPCUAAttrList turns each frame into one DataInfo per byte in the send and receive lists and
 * stores the hex text on the FrameDataItem. The constructor fills the combo boxes and defaults
 * from EBoxMainWindow state, and the toolbar handlers open dialogs or switch windows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        #region DataMember
        //PasswdWin验证通过后置1，显示数据帧
        public static int m_nDisplayFlag = 0;
        /// <summary>
        /// Frame source tag, set to NETSTANDARDFRAME in the constructor. It goes into nFrameSource
        /// of every DataInfo built here and is passed to GetDataItem.
        /// </summary>
        private int m_nType = 0;
        private int m_MaxColumn = 8;
        /// <summary>
        /// Working copy of the frame being edited. The constructor seeds its defaults and
        /// UpdateDataPos writes parsed offsets into it.
        /// </summary>
        private FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Replaced in the constructor by EBoxMainWindow.m_CurNetItem. Its nMode decides which
        /// offset a read frame uses and how the source offset is parsed.
        /// </summary>
        private NetItem m_NetItem = new NetItem();
        /// <summary>
        /// Per-byte views of the send frame and the expected reply. Every Update*Protocol call
        /// clears both before refilling them, so they only hold the last frame built.
        /// </summary>
        private ObservableCollection<DataInfo> m_SendAttrList = new ObservableCollection<DataInfo>();
        private ObservableCollection<DataInfo> m_RcvAttrList = new ObservableCollection<DataInfo>();
        /// <summary>
        /// Replaced in the constructor by the collection GetDataItem returns for m_nType, and
        /// indexed by m_nCurItem.
        /// </summary>
        private ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();
        private ObservableCollection<FrameDataItem> m_CopyData = new ObservableCollection<FrameDataItem>();
        private ObservableCollection<DisplayAllItem> m_DisPlayData = new ObservableCollection<DisplayAllItem>();
        private ObservableCollection<DisplayReportItem> m_DisPlayReportData = new ObservableCollection<DisplayReportItem>();
        private List<City> lDataType = new List<City>();
        private List<City> lDesType = new List<City>();
        /// <summary>
        /// These selection indexes use -1 for nothing selected. The frame list, the display grid
        /// and the report grid each keep their own index.
        /// </summary>
        private int m_nCurItem = -1;
        private int m_nCurDisplay = -1;
        private int m_nCurReport = -1;
        private int m_nCopyFlag = 0;
        private int m_nSelectFlag = 0;
        private int m_nSationFlag = 0;
        private DataGrid m_oldgrid = null;

        /// <summary>
        /// The constructor replaces this 21-slot array with EBoxMainWindow.m_sNetProtocol, so the
        /// length here does not limit the protocol list.
        /// </summary>
        private string[] sProtocol = new string[21];
        private string[] sStatus = new string[2];
        private string[] sCOMType = new string[2];
        private string[] sFuncType = new string[2];
        private string[] sMewDataType = new string[7];
        #endregion

        #region 握手及报文头模板
        //欧姆龙FINS/TCP握手：请求节点地址，19字节为本地节点号
        private byte[] handSingle = new byte[]
        {
            0x46, 0x49, 0x4E, 0x53,  // "FINS"
            0x00, 0x00, 0x00, 0x0C,  // 长度
            0x00, 0x00, 0x00, 0x00,  // 命令：请求节点地址
            0x00, 0x00, 0x00, 0x00,  // 错误码
            0x00, 0x00, 0x00, 0x00   // 本地节点号
        };
        //FINS/TCP握手应答，19字节为本地节点号，23字节为目标节点号
        private byte[] AckhandSingle = new byte[]
        {
            0x46, 0x49, 0x4E, 0x53,  // "FINS"
            0x00, 0x00, 0x00, 0x10,  // 长度
            0x00, 0x00, 0x00, 0x01,  // 命令：节点地址应答
            0x00, 0x00, 0x00, 0x00,  // 错误码
            0x00, 0x00, 0x00, 0x00,  // 本地节点号
            0x00, 0x00, 0x00, 0x00   // 目标节点号
        };

        //西门子第1次握手：ISO-on-TCP连接请求(COTP CR)，21字节为目标TSAP的机架/槽号
        private byte[] plcHead1 = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,  // TPKT，长度22
            0x11, 0xE0,              // COTP长度，CR
            0x00, 0x00, 0x00, 0x01,  // 目标参考，源参考
            0x00,                    // 类别
            0xC0, 0x01, 0x0A,        // TPDU长度1024
            0xC1, 0x02, 0x01, 0x00,  // 源TSAP
            0xC2, 0x02, 0x01, 0x02   // 目标TSAP：机架0槽2
        };
        //第1次握手应答：连接确认(COTP CC)
        private byte[] plcAckHead1 = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,
            0x11, 0xD0,
            0x00, 0x00, 0x00, 0x01,
            0x00,
            0xC0, 0x01, 0x0A,
            0xC1, 0x02, 0x01, 0x00,
            0xC2, 0x02, 0x01, 0x02
        };
        //西门子第2次握手：S7建立通讯(Setup Communication)
        private static readonly byte[] s7SetupHead = new byte[]
        {
            0x03, 0x00, 0x00, 0x19,  // TPKT，长度25
            0x02, 0xF0, 0x80,        // COTP数据
            0x32, 0x01, 0x00, 0x00,  // S7协议号，Job
            0x00, 0x00,              // 标识序列号
            0x00, 0x08, 0x00, 0x00,  // 参数长度，数据长度
            0xF0, 0x00,              // 建立通讯
            0x00, 0x01, 0x00, 0x01,  // 最大并行作业数
            0x01, 0xE0               // PDU长度480
        };
        //第2次握手应答：Ack_Data
        private static readonly byte[] s7SetupAckHead = new byte[]
        {
            0x03, 0x00, 0x00, 0x1B,  // TPKT，长度27
            0x02, 0xF0, 0x80,
            0x32, 0x03, 0x00, 0x00,  // S7协议号，Ack_Data
            0x00, 0x00,
            0x00, 0x08, 0x00, 0x00,
            0x00, 0x00,              // 错误类别，错误码
            0xF0, 0x00,
            0x00, 0x01, 0x00, 0x01,
            0x01, 0xE0
        };
        /// <summary>
        /// Clone gives each connection variant its own byte array. Patching one setup frame
        /// therefore never changes the shared static template or the other variants.
        /// </summary>
        private byte[] plcHead2 = (byte[])s7SetupHead.Clone();
        private byte[] plcAckHead2 = (byte[])s7SetupAckHead.Clone();
        //S7-200SMART：源TSAP 0x1000，目标TSAP 0x0300
        private byte[] plcHead1_200smart = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,
            0x11, 0xE0,
            0x00, 0x00, 0x00, 0x01,
            0x00,
            0xC0, 0x01, 0x0A,
            0xC1, 0x02, 0x10, 0x00,
            0xC2, 0x02, 0x03, 0x00
        };
        private byte[] plcAckHead1_200smart = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,
            0x11, 0xD0,
            0x00, 0x00, 0x00, 0x01,
            0x00,
            0xC0, 0x01, 0x0A,
            0xC1, 0x02, 0x10, 0x00,
            0xC2, 0x02, 0x03, 0x00
        };
        /// <summary>
        /// A separate copy for S7-200SMART, for the same reason as plcHead2.
        /// </summary>
        private byte[] plcHead2_200smart = (byte[])s7SetupHead.Clone();
        private byte[] plcAckHead2_200smart = (byte[])s7SetupAckHead.Clone();
        //西门子数控：目标TSAP 0x0302(S7基本连接，机架0槽2)
        private byte[] plcHead1_NumCtr = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,
            0x11, 0xE0,
            0x00, 0x00, 0x00, 0x01,
            0x00,
            0xC0, 0x01, 0x0A,
            0xC1, 0x02, 0x01, 0x00,
            0xC2, 0x02, 0x03, 0x02
        };
        private byte[] plcAckHead1_NumCtr = new byte[]
        {
            0x03, 0x00, 0x00, 0x16,
            0x11, 0xD0,
            0x00, 0x00, 0x00, 0x01,
            0x00,
            0xC0, 0x01, 0x0A,
            0xC1, 0x02, 0x01, 0x00,
            0xC2, 0x02, 0x03, 0x02
        };
        /// <summary>
        /// A separate copy for the numeric-control connection as well.
        /// </summary>
        private byte[] plcHead2_NumCtr = (byte[])s7SetupHead.Clone();
        private byte[] plcAckHead2_NumCtr = (byte[])s7SetupAckHead.Clone();
        //S7读请求报文头(31字节)，数量、DB块、区域与地址由UpdateS7Protocol填写
        private byte[] sSendTop = new byte[]
        {
            0x03, 0x00, 0x00, 0x1F,  // TPKT，长度31
            0x02, 0xF0, 0x80,        // COTP数据
            0x32, 0x01, 0x00, 0x00,  // S7协议号，Job
            0x00, 0x00,              // 标识序列号
            0x00, 0x0E, 0x00, 0x00,  // 参数长度14，数据长度
            0x04, 0x01,              // 读，数据块个数1
            0x12, 0x0A, 0x10,        // 变量规格，地址长度，语法标记S7ANY
            0x02,                    // 数据单位：字节
            0x00, 0x01,              // 数据个数
            0x00, 0x00,              // DB块编号
            0x84,                    // 数据类型：DB
            0x00, 0x00, 0x00         // 偏移位置(位地址)
        };
        #endregion

        #region OPCUA
        //ListenSet收到的节点信息
        public static string m_sOPCNodeData = "";
        //Hello：42字节之后为IP:端口
        public static byte[] opcuaHead1 = new byte[]
        {
            0x48, 0x45, 0x4C, 0x46,  // HEL报文
            0x3C, 0x00, 0x00, 0x00,  // 报文长度
            0x00, 0x00, 0x00, 0x00,  // 协议版本
            0x00, 0x00, 0x01, 0x00,  // 接收缓冲区
            0x00, 0x00, 0x01, 0x00,  // 发送缓冲区
            0x00, 0x00, 0x00, 0x00,  // 最大报文长度(不限)
            0x00, 0x00, 0x00, 0x00,  // 最大分块数(不限)
            0x1C, 0x00, 0x00, 0x00,  // 端点URL长度
            0x6F, 0x70, 0x63, 0x2E, 0x74, 0x63, 0x70, 0x3A, 0x2F, 0x2F,  // "opc.tcp://"
            0x31, 0x39, 0x32, 0x2E, 0x31, 0x36, 0x38, 0x2E, 0x31, 0x2E, 0x31, 0x30, 0x3A, 0x34, 0x38, 0x30,  // IP:端口
            0x32, 0x30
        };
        //打开安全通道(安全策略None)
        public static byte[] opcuaHead2 = new byte[]
        {
            0x4F, 0x50, 0x4E, 0x46,  // OPN报文
            0x84, 0x00, 0x00, 0x00,  // 报文长度
            0x00, 0x00, 0x00, 0x00,  // 安全通道号
            0x2F, 0x00, 0x00, 0x00,  // 安全策略URI长度
            0x68, 0x74, 0x74, 0x70, 0x3A, 0x2F, 0x2F, 0x6F, 0x70, 0x63, 0x66, 0x6F, 0x75, 0x6E, 0x64, 0x61,  // http://opcfoundation.org/UA/SecurityPolicy#None
            0x74, 0x69, 0x6F, 0x6E, 0x2E, 0x6F, 0x72, 0x67, 0x2F, 0x55, 0x41, 0x2F, 0x53, 0x65, 0x63, 0x75,
            0x72, 0x69, 0x74, 0x79, 0x50, 0x6F, 0x6C, 0x69, 0x63, 0x79, 0x23, 0x4E, 0x6F, 0x6E, 0x65,
            0xFF, 0xFF, 0xFF, 0xFF,  // 发送方证书(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 接收方证书指纹(空)
            0x33, 0x00, 0x00, 0x00,  // 序列号
            0x01, 0x00, 0x00, 0x00,  // 请求号
            0x01, 0x00, 0xBE, 0x01,  // OpenSecureChannelRequest
            0x00, 0x00,  // 认证令牌(空)
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 时间戳
            0x00, 0x00, 0x00, 0x00,  // 请求句柄
            0x00, 0x00, 0x00, 0x00,  // 返回诊断
            0xFF, 0xFF, 0xFF, 0xFF,  // 审计ID(空)
            0x00, 0x00, 0x00, 0x00,  // 超时提示
            0x00, 0x00, 0x00,  // 附加头(空)
            0x00, 0x00, 0x00, 0x00,  // 客户端协议版本
            0x00, 0x00, 0x00, 0x00,  // 请求类型：新建
            0x01, 0x00, 0x00, 0x00,  // 安全模式：None
            0x00, 0x00, 0x00, 0x00,  // 客户端随机数(空)
            0x80, 0xEE, 0x36, 0x00  // 请求的生存期(ms)
        };
        //创建会话：158字节为端点URL长度，172至189字节为IP:端口
        public static byte[] opcuaHead3 = new byte[]
        {
            0x4D, 0x53, 0x47, 0x46,  // MSG报文
            0x11, 0x01, 0x00, 0x00,  // 报文长度
            0x00, 0x00, 0x00, 0x00,  // 安全通道号
            0x00, 0x00, 0x00, 0x00,  // 令牌号
            0x34, 0x00, 0x00, 0x00,  // 序列号
            0x02, 0x00, 0x00, 0x00,  // 请求号
            0x01, 0x00, 0xCD, 0x01,  // CreateSessionRequest
            0x00, 0x00,  // 认证令牌(空)
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 时间戳
            0x01, 0x00, 0x00, 0x00,  // 请求句柄
            0x00, 0x00, 0x00, 0x00,  // 返回诊断
            0xFF, 0xFF, 0xFF, 0xFF,  // 审计ID(空)
            0x10, 0x27, 0x00, 0x00,  // 超时提示
            0x00, 0x00, 0x00,  // 附加头(空)
            0x1E, 0x00, 0x00, 0x00,  // 应用URI长度
            0x75, 0x72, 0x6E, 0x3A, 0x6C, 0x6F, 0x63, 0x61, 0x6C, 0x68, 0x6F, 0x73, 0x74, 0x3A, 0x45, 0x42,  // 应用URI
            0x4F, 0x58, 0x3A, 0x4F, 0x50, 0x43, 0x55, 0x41, 0x43, 0x6C, 0x69, 0x65, 0x6E, 0x74,
            0x14, 0x00, 0x00, 0x00,  // 产品URI长度
            0x75, 0x72, 0x6E, 0x3A, 0x45, 0x42, 0x4F, 0x58, 0x3A, 0x4F, 0x50, 0x43, 0x55, 0x41, 0x43, 0x6C,  // 产品URI
            0x69, 0x65, 0x6E, 0x74,
            0x02, 0x12, 0x00, 0x00, 0x00,  // 应用名称(仅文本)及长度
            0x45, 0x42, 0x4F, 0x58, 0x20, 0x4F, 0x50, 0x43, 0x20, 0x55, 0x41, 0x20, 0x43, 0x6C, 0x69, 0x65,  // 应用名称
            0x6E, 0x74,
            0x01, 0x00, 0x00, 0x00,  // 应用类型：客户端
            0xFF, 0xFF, 0xFF, 0xFF,  // 网关服务器URI(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 发现配置URI(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 发现URL(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 服务器URI(空)
            0x1C, 0x00, 0x00, 0x00,  // 端点URL长度
            0x6F, 0x70, 0x63, 0x2E, 0x74, 0x63, 0x70, 0x3A, 0x2F, 0x2F,  // "opc.tcp://"
            0x31, 0x39, 0x32, 0x2E, 0x31, 0x36, 0x38, 0x2E, 0x31, 0x2E, 0x31, 0x30, 0x3A, 0x34, 0x38, 0x30,  // IP:端口(18字节)
            0x32, 0x30,
            0x1B, 0x00, 0x00, 0x00,  // 会话名称长度
            0x45, 0x42, 0x4F, 0x58, 0x20, 0x4F, 0x50, 0x43, 0x55, 0x41, 0x20, 0x43, 0x6C, 0x69, 0x65, 0x6E,  // 会话名称
            0x74, 0x20, 0x53, 0x65, 0x73, 0x73, 0x69, 0x6F, 0x6E, 0x20, 0x31,
            0x20, 0x00, 0x00, 0x00,  // 客户端随机数长度
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 客户端随机数
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0xFF, 0xFF, 0xFF, 0xFF,  // 客户端证书(空)
            0x00, 0x00, 0x00, 0x00, 0x80, 0x4F, 0x32, 0x41,  // 请求的会话超时(ms)
            0x00, 0x00, 0x00, 0x00  // 最大响应长度(不限)
        };
        //激活会话：28字节起为认证令牌，按会话NodeId的编码类型调整
        public static byte[] opcuaHead4 = new byte[]
        {
            0x4D, 0x53, 0x47, 0x46,  // MSG报文
            0x78, 0x00, 0x00, 0x00,  // 报文长度
            0x00, 0x00, 0x00, 0x00,  // 安全通道号
            0x00, 0x00, 0x00, 0x00,  // 令牌号
            0x35, 0x00, 0x00, 0x00,  // 序列号
            0x03, 0x00, 0x00, 0x00,  // 请求号
            0x01, 0x00, 0xD3, 0x01,  // ActivateSessionRequest
            0x04, 0x00, 0x00,  // 认证令牌：GUID型NodeId,命名空间
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // GUID
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 时间戳
            0x02, 0x00, 0x00, 0x00,  // 请求句柄
            0x00, 0x00, 0x00, 0x00,  // 返回诊断
            0xFF, 0xFF, 0xFF, 0xFF,  // 审计ID(空)
            0x10, 0x27, 0x00, 0x00,  // 超时提示
            0x00, 0x00, 0x00,  // 附加头(空)
            0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,  // 客户端签名(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 软件证书(空)
            0xFF, 0xFF, 0xFF, 0xFF,  // 区域ID(空)
            0x01, 0x00, 0x41, 0x01,  // AnonymousIdentityToken
            0x01, 0x0D, 0x00, 0x00, 0x00,  // 二进制体及长度
            0x09, 0x00, 0x00, 0x00,  // 策略ID长度
            0x41, 0x6E, 0x6F, 0x6E, 0x79, 0x6D, 0x6F, 0x75, 0x73,  // 策略ID
            0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF  // 用户令牌签名(空)
        };
        //读数据：末尾为一个读取节点，节点ID占24字节，其后14字节为属性、索引范围与数据编码
        public static byte[] opcuaRDMsg = new byte[]
        {
            0x4D, 0x53, 0x47, 0x46,  // MSG报文
            0x87, 0x00, 0x00, 0x00,  // 报文长度
            0x00, 0x00, 0x00, 0x00,  // 安全通道号
            0x00, 0x00, 0x00, 0x00,  // 令牌号
            0x36, 0x00, 0x00, 0x00,  // 序列号
            0x04, 0x00, 0x00, 0x00,  // 请求号
            0x01, 0x00, 0x77, 0x02,  // ReadRequest
            0x04, 0x00, 0x00,  // 认证令牌：GUID型NodeId,命名空间
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // GUID
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 时间戳
            0x03, 0x00, 0x00, 0x00,  // 请求句柄
            0x00, 0x00, 0x00, 0x00,  // 返回诊断
            0xFF, 0xFF, 0xFF, 0xFF,  // 审计ID(空)
            0x10, 0x27, 0x00, 0x00,  // 超时提示
            0x00, 0x00, 0x00,  // 附加头(空)
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,  // 最大时效
            0x03, 0x00, 0x00, 0x00,  // 时间戳：不返回
            0x01, 0x00, 0x00, 0x00,  // 读取节点个数
            0x03, 0x02, 0x00,  // 字符串型NodeId,命名空间2
            0x18, 0x00, 0x00, 0x00,  // 节点ID长度
            0x44, 0x65, 0x76, 0x69, 0x63, 0x65, 0x31, 0x2E, 0x47, 0x72, 0x6F, 0x75, 0x70, 0x31, 0x2E, 0x4E,  // 节点ID(24字节)
            0x6F, 0x64, 0x65, 0x30, 0x30, 0x30, 0x30, 0x31,
            0x0D, 0x00, 0x00, 0x00,  // 属性：Value
            0xFF, 0xFF, 0xFF, 0xFF,  // 索引范围(空)
            0x00, 0x00, 0xFF, 0xFF, 0xFF, 0xFF  // 数据编码(空)
        };

        /// <summary>
        /// NodeId编码后去掉编码字节和nNsLen字节命名空间所余的字节数。nEncoding为NodeId的编码字节：
        /// 0两字节型，1四字节型，2数值型，3字符串型，4GUID型，5字节串型；字符串型与字节串型只计长度字段。
        /// 例如nNsLen为2时GUID型为16，数值型为4。
        /// </summary>
        public static int GetNodeIDLen(int nNsLen, int nEncoding)
        {
            // Each table entry counts the encoding byte, a two-byte namespace and the identifier.
            // Numeric, string and byte string all fall to the default of 1 + 2 + 4, where the last
            // four bytes are the numeric id or the length field.
            int nLen = 0;
            switch (nEncoding)
            {
                case 0:
                    nLen = 2;
                    break;
                case 1:
                    nLen = 4;
                    break;
                case 4:
                    // GUID: 1 encoding byte + 2 namespace bytes + 16 identifier bytes.
                    nLen = 19;
                    break;
                default:
                    nLen = 7;
                    break;
            }
            // Removing the encoding byte and nNsLen leaves only the identifier part.
            // UpdateOPCUAHandProtocol uses this count to resize the token slot in the
            // activate-session frame.
            return nLen - 1 - nNsLen;
        }

        /// <summary>
        /// OPCUA握手帧，nFrameFlags低字节1至4依次为Hello、打开安全通道、创建会话、激活会话。
        /// 应答只比较报文类型。
        /// </summary>
        public void UpdateOPCUAHandProtocol(FrameDataItem item)
        {
            // The frames start empty. A low byte of nFrameFlags outside 1 to 4 therefore yields
            // zero-length frames, and SetOPCUAAttrList leaves both lists empty.
            int nNodeIDLen = 0;
            byte[] sIpPort;
            byte[] sFrameData = new byte[0];
            byte[] sReceiveFrameData = new byte[0];
            // Cleared here so that SetOPCUAAttrList appends to empty lists.
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            //端点地址 IP:端口
            sIpPort = Encoding.ASCII.GetBytes(((item.nSlaveIP >> 24) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 16) & 0xFF).ToString() + "."
                + ((item.nSlaveIP >> 8) & 0xFF).ToString() + "." + (item.nSlaveIP & 0xFF).ToString() + ":" + item.nDesPort.ToString());
            switch (item.nFrameFlags & 0xFF)
            {
                case 1:
                    // Hello keeps the template's first 42 bytes: the 32-byte fixed header plus the
                    // 10-byte scheme text. It drops the template address and appends sIpPort, so
                    // the 12-byte example gives a 54-byte frame.
                    sFrameData = new byte[42 + sIpPort.Length];
                    Array.Copy(opcuaHead1, 0, sFrameData, 0, 42);
                    sIpPort.CopyTo(sFrameData, 42);
                    // Offset 4 gets the whole message length and offset 28 the URL length. Both
                    // are written as Int32 in host byte order, little-endian on usual Windows
                    // machines. The example gives 54 and 22.
                    BitConverter.GetBytes(sFrameData.Length).CopyTo(sFrameData, 4);
                    //端点URL长度："opc.tcp://"加IP:端口
                    BitConverter.GetBytes(10 + sIpPort.Length).CopyTo(sFrameData, 28);
                    // Only the 4-byte message type of the reply is kept for comparison, so any
                    // reply of that type matches.
                    sReceiveFrameData = Encoding.ASCII.GetBytes("ACKF");
                    break;
                case 2:
                    // The open-channel request is sent exactly as the template stands; no address,
                    // channel id or token id is patched in.
                    sFrameData = new byte[opcuaHead2.Length];
                    opcuaHead2.CopyTo(sFrameData, 0);
                    sReceiveFrameData = Encoding.ASCII.GetBytes("OPNF");
                    break;
                case 3:
                    // The template's 18-byte address at 172 is replaced by sIpPort. Bytes before
                    // 172 are copied unchanged, and the tail from 190 moves to follow the new
                    // address. The frame changes size by sIpPort.Length − 18, which is 6 bytes
                    // smaller for the 12-byte example.
                    sFrameData = new byte[opcuaHead3.Length - 18 + sIpPort.Length];
                    Array.Copy(opcuaHead3, 0, sFrameData, 0, 172);
                    sIpPort.CopyTo(sFrameData, 172);
                    Array.Copy(opcuaHead3, 190, sFrameData, 172 + sIpPort.Length, opcuaHead3.Length - 190);
                    // Patched after the copy because the length depends on sIpPort. Offsets 8 and
                    // 12 take the channel and token ids from the item, and 158 takes the endpoint
                    // URL length.
                    BitConverter.GetBytes(sFrameData.Length).CopyTo(sFrameData, 4);
                    BitConverter.GetBytes(item.nOpcUaId).CopyTo(sFrameData, 8);
                    BitConverter.GetBytes(item.nTokenId).CopyTo(sFrameData, 12);
                    BitConverter.GetBytes(10 + sIpPort.Length).CopyTo(sFrameData, 158);
                    sReceiveFrameData = Encoding.ASCII.GetBytes("MSGF");
                    break;
                case 4:
                    //模板令牌为GUID型(28编码，29至30命名空间，31至46标识)，按nNodeIdLen记的编码类型留出标识位置
                    nNodeIDLen = GetNodeIDLen(2, item.nNodeIdLen);
                    // The template token slot holds a 16-byte GUID. It is rebuilt with nNodeIDLen
                    // bytes, for example 4 for a numeric NodeId, which makes the frame 12 bytes
                    // shorter. The new slot bytes from 31 onward stay zero because the array is
                    // freshly allocated.
                    sFrameData = new byte[opcuaHead4.Length - 16 + nNodeIDLen];
                    Array.Copy(opcuaHead4, 0, sFrameData, 0, 31);
                    // Everything after the template GUID, from byte 47 on, moves to sit directly
                    // after the resized slot.
                    Array.Copy(opcuaHead4, 47, sFrameData, 31 + nNodeIDLen, opcuaHead4.Length - 47);
                    // The encoding byte is nNodeIdLen itself, the same value that sized the slot
                    // through GetNodeIDLen.
                    sFrameData[28] = (byte)item.nNodeIdLen;
                    BitConverter.GetBytes(sFrameData.Length).CopyTo(sFrameData, 4);
                    BitConverter.GetBytes(item.nOpcUaId).CopyTo(sFrameData, 8);
                    BitConverter.GetBytes(item.nTokenId).CopyTo(sFrameData, 12);
                    sReceiveFrameData = Encoding.ASCII.GetBytes("MSGF");
                    break;
            }
            // Handshake frames set nCopyFlags to 0, while the read frame sets it to 1.
            item.nCopyFlags = 0;
            SetOPCUAAttrList(item, sFrameData, sReceiveFrameData);
        }

        /// <summary>
        /// OPCUA读数据帧：按opcuaRDMsg组帧，nNumber个字符串型节点，节点ID为sUADataID加偏移(偏移起始同报表)。
        /// 应答只比较报文类型。
        /// </summary>
        public void UpdateOPCUAProtocol(FrameDataItem item)
        {
            int nDataOff = 0;
            //模板中节点ID的起始位置
            int nIDPos = opcuaRDMsg.Length - 14 - 24;
            byte[] sNodeID;
            byte[] sFrameData;
            byte[] sReceiveFrameData;
            // sHead stops just before the node's encoding byte, so it ends with the node count
            // field at nIDPos − 11.
            byte[] sHead = new byte[nIDPos - 7];
            List<byte> lFrame = new List<byte>();
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            // nDesOff is used when status 1 meets mode 0, or status 0 meets mode 1. This is the
            // opposite of the PLC-source test in UpdateDataPos. Every other pair, including mode
            // 2, uses nDataOff.
            if (((item.nStatus == 1) && (m_NetItem.nMode == 0)) || ((item.nStatus == 0) && (m_NetItem.nMode == 1)))
            {
                nDataOff = item.nDesOff;
            }
            else
            {
                nDataOff = item.nDataOff;
            }
            //报文头至读取节点个数
            Array.Copy(opcuaRDMsg, 0, sHead, 0, sHead.Length);
            lFrame.AddRange(sHead);
            // Each node adds 3 + 4 + ID length + 14 bytes. With sUADataID "Tag", offset 5 and
            // nNumber 3, the IDs are Tag5, Tag6 and Tag7. If nNumber is 0 or less, no node is
            // added and the count field becomes that value.
            for (int i = 0; i < item.nNumber; i++)
            {
                sNodeID = Encoding.UTF8.GetBytes(item.sUADataID + (nDataOff + i).ToString());
                //编码与命名空间
                lFrame.Add(opcuaRDMsg[nIDPos - 7]);
                lFrame.Add(opcuaRDMsg[nIDPos - 6]);
                lFrame.Add(opcuaRDMsg[nIDPos - 5]);
                // The length prefix is the UTF-8 byte count, which can differ from the character
                // count.
                lFrame.AddRange(BitConverter.GetBytes(sNodeID.Length));
                lFrame.AddRange(sNodeID);
                //属性、索引范围、数据编码
                for (int k = opcuaRDMsg.Length - 14; k < opcuaRDMsg.Length; k++)
                {
                    lFrame.Add(opcuaRDMsg[k]);
                }
            }
            sFrameData = lFrame.ToArray();
            // The length, the ids and the node count are written last because the frame size is
            // only known after the loop.
            BitConverter.GetBytes(sFrameData.Length).CopyTo(sFrameData, 4);
            BitConverter.GetBytes(item.nOpcUaId).CopyTo(sFrameData, 8);
            BitConverter.GetBytes(item.nTokenId).CopyTo(sFrameData, 12);
            // The real node count overwrites the template's count of one.
            BitConverter.GetBytes(item.nNumber).CopyTo(sFrameData, nIDPos - 11);
            sReceiveFrameData = Encoding.ASCII.GetBytes("MSGF");
            item.nCopyFlags = 1;
            SetOPCUAAttrList(item, sFrameData, sReceiveFrameData);
        }

        /// <summary>
        /// OPCUA帧按字节填入发送、接收属性列表，无校验和结束符
        /// </summary>
        private void SetOPCUAAttrList(FrameDataItem item, byte[] sFrameData, byte[] sReceiveFrameData)
        {
            string[] sString;
            DataInfo attr = null;
            DataInfo Rcvattr = null;
            // Notes are set only for the first 8 bytes, and later entries stay null. The i <
            // sString.Length bound keeps an empty or short frame from overrunning.
            sString = new string[sFrameData.Length];
            for (int i = 0; i < sString.Length && i < 8; i++)
            {
                sString[i] = (i < 4) ? "报文头" : "帧长度";
            }
            item.sDataTop = "";
            // The whole frame is stored as the head part, two hex characters per byte. nDataTopLen
            // counts bytes, while sDataTop is twice as long.
            item.nDataTopLen = sFrameData.Length;
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                attr = new DataInfo();
                attr.nFrameSource = m_nType;
                attr.nFrameNum = item.nFrameNum;
                attr.nFrameType = 0;
                attr.nFunc = 0;
                attr.nAttrNum = i;
                // Every byte is marked for comparison.
                attr.nCMPflag = 1;
                attr.sDataValue = sFrameData[i].ToString("X2");
                item.sDataTop = item.sDataTop + attr.sDataValue;
                attr.sNote = sString[i];
                m_SendAttrList.Add(attr);
            }
            item.sRcvDataTop = "";
            // The expected reply is just the 4 type bytes, all noted as header.
            item.nRcvDataTopLen = sReceiveFrameData.Length;
            for (int j = 0; j < item.nRcvDataTopLen; j++)
            {
                Rcvattr = new DataInfo();
                Rcvattr.nFrameSource = m_nType;
                Rcvattr.nFrameNum = item.nFrameNum;
                Rcvattr.nFunc = 1;
                Rcvattr.nFrameType = 0;
                Rcvattr.nAttrNum = j;
                Rcvattr.nCMPflag = 1;
                Rcvattr.sDataValue = sReceiveFrameData[j].ToString("X2");
                item.sRcvDataTop = item.sRcvDataTop + Rcvattr.sDataValue;
                Rcvattr.sNote = "报文头";
                m_RcvAttrList.Add(Rcvattr);
            }
            // These frames carry no checksum or tail, so every check and end field is zeroed. This
            // also clears whatever the item held before.
            item.nECCType = 0;
            item.nECCStart = 0;
            item.nRcvECCType = 0;
            item.nRcvECCStart = 0;
            item.nECCEnd = 0;
            item.nRcvECCEnd = 0;
            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            item.nDataEndLen = 0;
            item.nRcvDataEndLen = 0;
        }
        #endregion

        public NetStandardPro()
        {
            // Taken from EBoxMainWindow. The protocol combo lists its entries 0 through
            // PlcProtocal.NET_REX.
            this.sProtocol = EBoxMainWindow.m_sNetProtocol;
            sStatus[0] = "读";
            sStatus[1] = "写";
            sCOMType[0] = "TCP";
            sCOMType[1] = "UDP";
            //松下Mewtocol软元件代码：0至3为触点，4至6为数据
            sMewDataType[0] = "X";
            sMewDataType[1] = "Y";
            sMewDataType[2] = "R";
            sMewDataType[3] = "L";
            sMewDataType[4] = "D";
            sMewDataType[5] = "L";
            sMewDataType[6] = "F";
            // Reset on every open, so data frames stay hidden until PasswdWin sets the flag again.
            m_nDisplayFlag = 0;
            m_nType = (int)eFrameSource.NETSTANDARDFRAME;
            // m_NetItem takes the current network item; its nMode steers offset parsing and the
            // read offset choice.
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The controls exist only after InitializeComponent, so the text box writes below must
            // follow this call.
            InitializeComponent();
            // Default frame: station 1, target station 0, offsets 1, 16 items, delay 20, timeout
            // 500, target port 502 and host port 0.
            m_nCurDataItem.nStation = 1;
            m_nCurDataItem.nDesStation = 0;
            m_nCurDataItem.nDataOff = 1;
            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nNumber = 16;
            m_nCurDataItem.nDelayTime = 20;
            m_nCurDataItem.nFrameTimeout = 500;
            m_nCurDataItem.nDesPort = 502;
            m_nCurDataItem.nHostPort = 0;
            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
            this.txtDelayTime.Text = m_nCurDataItem.nDelayTime.ToString();
            this.txtFrameTimeout.Text = m_nCurDataItem.nFrameTimeout.ToString();
            this.txtDesPort.Text = m_nCurDataItem.nDesPort.ToString();
            this.txtHostPort.Text = m_nCurDataItem.nHostPort.ToString();
            this.txtDesStation.Text = m_nCurDataItem.nDesStation.ToString();

            //协议下拉框按协议编号排列，序号即协议号
            List<City> lProType = new List<City>();
            // The loop includes NET_REX itself, and each Value is index + 1, so a selected index
            // and its Value differ by one.
            for (int indexP = 0; indexP <= (int)PlcProtocal.NET_REX; indexP++)
            {
                lProType.Add(new City { Name = sProtocol[indexP], Value = indexP + 1 });
            }
            this.comboxProtocol.ItemsSource = lProType;

            List<City> lFunc = new List<City>();
            // The read/write and TCP/UDP entries follow the same pattern: Value 1 and 2 for
            // indexes 0 and 1.
            lFunc.Add(new City { Name = sStatus[0], Value = 1 });
            lFunc.Add(new City { Name = sStatus[1], Value = 2 });
            this.comboxFrameType.ItemsSource = lFunc;

            List<City> lCOMType = new List<City>();
            lCOMType.Add(new City { Name = sCOMType[0], Value = 1 });
            lCOMType.Add(new City { Name = sCOMType[1], Value = 2 });
            this.comboxCOMType.ItemsSource = lCOMType;
            // The COM type combo index is taken directly from nCOMType.
            this.comboxCOMType.SelectedIndex = m_nCurDataItem.nCOMType;

            this.comboxDataType.ItemsSource = lDataType;
            this.comboxSource.ItemsSource = lDesType;
            // The byte order entries keep Values 1 to 7 in list order, so each Value equals its
            // index + 1.
            this.comboBoxDFrame.Items.Add(new City { Name = "ABCD(按0xAB 0xCD存储)", Value = 1 });
            this.comboBoxDFrame.Items.Add(new City { Name = "CDAB(按0xCD 0xAB存储)", Value = 2 });
            this.comboBoxDFrame.Items.Add(new City { Name = "DCBA(按0xDC 0xBA存储)", Value = 3 });
            this.comboBoxDFrame.Items.Add(new City { Name = "BADC(按0xBA 0xDC存储)", Value = 4 });
            this.comboBoxDFrame.Items.Add(new City { Name = "AB(按0xA 0xB存储)", Value = 5 });
            this.comboBoxDFrame.Items.Add(new City { Name = "BA(按0xB 0xA存储)", Value = 6 });
            this.comboBoxDFrame.Items.Add(new City { Name = "A", Value = 7 });
            this.comboBoxCloud.Items.Add(new City { Name = "上云", Value = 1 });
            this.comboBoxCloud.Items.Add(new City { Name = "本地存储", Value = 2 });

            //先定读写方向，再由协议选择填写各项默认值并刷新数据类型。读写方向的处理会把nProtocol改为协议框未选时的-1，故两处直接选0
            this.comboxFrameType.SelectedIndex = 0;
            this.comboxProtocol.SelectedIndex = 0;

            // Both grids are bound to collections this window holds, and both start empty.
            m_DisPlayData.Clear();
            mainDataGrid.ItemsSource = m_DisPlayData;
            m_DisPlayReportData.Clear();
            DGReport.ItemsSource = m_DisPlayReportData;
            mainDataGrid.CanUserAddRows = false;
            mainDataGrid.CanUserSortColumns = false;
            DGReport.CanUserAddRows = false;
            DGReport.CanUserSortColumns = false;

            // Every frame of this source gets the current select flag, which is 0 when the window
            // opens.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];
                iter.nSelectFlag = m_nSelectFlag;
            }
            //打开时显示报表，数据帧需密码查看
            mainDataGrid.Visibility = Visibility.Hidden;
            this.btExport.IsEnabled = false;
        }

        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index below 0 comes from a cleared selection and is ignored.
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            // Clearing the report grid keeps a row active in only one grid at a time.
            DGReport.SelectedIndex = -1;
            m_nCurReport = -1;
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            // m_nCurDisplay is set before SetCurItem, and m_nCurItem is read right after it, so
            // this order must stay.
            SetCurItem();
            SetFrameDataPara(m_FrameData[m_nCurItem]);
        }

        /// <summary>
        /// 修改源数据偏移
        /// </summary>
        void UpdateDataPos()
        {
            // Parses txtDataPos into m_nCurDataItem according to the protocol index. On any
            // rejection or exception, the box is restored from the stored offset and nDataOff
            // keeps its old value.
            int nValue = 0;
            int nSource = 0;
            string[] strArray = new string[2] { "", "" };
            try
            {
                //源数据取自PLC时按协议解析，否则为网关数据偏移
                if ((m_nCurDataItem.nStatus == 0 && m_NetItem.nMode == 0) || (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2)
                {
                    switch (comboxProtocol.SelectedIndex)
                    {
                        case 1:
                        case 13:
                            //"字.位"，位为0~15
                            strArray = txtDataPos.Text.Split('.');
                            m_nCurDataItem.nDataOff2 = 0;
                            if (strArray.Length > 2 || (strArray.Length == 2 && Convert.ToInt32(strArray[1]) > 15))
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                                return;
                            }
                            // A non-numeric part makes Convert throw, and the catch below handles
                            // it.
                            nValue = Convert.ToInt32(strArray[0]);
                            if (strArray.Length == 2)
                            {
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(strArray[1]);
                            }
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 15:
                            //DB类型为"DB块.偏移[.位]"，其余为"偏移[.位]"
                            if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                // nSource is the data type index that needs a DB number: 3 when
                                // mode is 2 and status is 1, otherwise 4.
                                nSource = 3;
                            }
                            else
                            {
                                nSource = 4;
                            }
                            strArray = txtDataPos.Text.Split('.');
                            m_nCurDataItem.nDataOff2 = 0;
                            if (m_nCurDataItem.nDataType == nSource)
                            {
                                // The DB form needs two or three parts. "5.20.1" gives DB 5,
                                // offset 20 and bit 1, while "20" alone is rejected.
                                if (strArray.Length > 3 || strArray.Length == 1)
                                {
                                    MessageBox.Show("源数据偏移填写错误");
                                    txtDataPos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDataOff.ToString();
                                    return;
                                }
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(strArray[0]);
                                nValue = Convert.ToInt32(strArray[1]);
                                if (strArray.Length == 3)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(strArray[2]);
                                }
                            }
                            else
                            {
                                if (strArray.Length > 2)
                                {
                                    MessageBox.Show("源数据偏移填写错误");
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                                    return;
                                }
                                nValue = Convert.ToInt32(strArray[0]);
                                if (strArray.Length == 2)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(strArray[1]);
                                }
                            }
                            break;
                        case 7:
                        case 10:
                            //位类型及W类型按16进制填写
                            if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nSource = 0;
                            }
                            else
                            {
                                nSource = 1;
                            }
                            // Types up to nSource, and type 10, are read as hex, so "1A" gives 26.
                            // All other types are read as decimal.
                            if (m_nCurDataItem.nDataType <= nSource || m_nCurDataItem.nDataType == 10)
                            {
                                nValue = Convert.ToInt32(txtDataPos.Text, 16);
                            }
                            else
                            {
                                nValue = Convert.ToInt32(txtDataPos.Text);
                            }
                            break;
                        case 9:
                            //位类型末位为16进制位号，其前为10进制偏移，如"12A"
                            if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nSource = 2;
                            }
                            else
                            {
                                nSource = 3;
                            }
                            if (m_nCurDataItem.nDataType <= nSource)
                            {
                                // The split is by position. "12A" gives offset 12 and bit 10, and
                                // "A" gives offset 0 and bit 10. An empty box makes Substring
                                // throw, which the catch handles.
                                int nLen = txtDataPos.Text.Length;
                                nValue = 0;
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(nLen - 1, 1), 16);
                                if (nLen > 1)
                                {
                                    nValue = Convert.ToInt32(txtDataPos.Text.Substring(0, nLen - 1));
                                }
                            }
                            else
                            {
                                nValue = Convert.ToInt32(txtDataPos.Text);
                            }
                            break;
                        default:
                            nValue = Convert.ToInt32(txtDataPos.Text);
                            break;
                    }
                }
                else
                {
                    nValue = Convert.ToInt32(txtDataPos.Text);
                }
                // Negative results are refused after parsing, and nDataOff is written only once
                // every check has passed.
                if (nValue < 0)
                {
                    MessageBox.Show("源数据偏移填写错误");
                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                    return;
                }
                m_nCurDataItem.nDataOff = nValue;
            }
            catch (Exception err)
            {
                // A format or overflow error from Convert restores the box to the stored offset
                // before the message is shown.
                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                MessageBox.Show(err.Message);
            }
        }

        #region 工具栏及菜单
        //新建、打开及网口设置：对话框关闭后按当前工程刷新本界面
        private void ShowDialogAndRefresh(Window win)
        {
            // BeginInvoke lets the click handler return before the modal dialog opens. ShowDialog
            // blocks until the dialog closes, and only then is the window refreshed from the
            // current project.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogAndRefresh(new CreateProject());
        }
        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogAndRefresh(new OpenProject());
        }
        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogAndRefresh(new NetSetting());
        }
        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            // Saves all frame data without switching windows, so the close flag is left as it is.
            App.SaveAllFrameData();
        }
        //切换界面前置关闭标志，Window_Closing不再询问退出
        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }
        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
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
        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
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
        #endregion
    }
}
