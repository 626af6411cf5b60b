/*
 * Holds the window's shared state as public static fields, so every instance of the window and any
 * other code in the assembly reads and writes the same objects. Lists are ObservableCollection
 * instances, which raise change notifications when items are added, removed or replaced. Beside
 * them sit single configuration objects, one serial port, integer flags, and string arrays created
 * with fixed lengths whose elements stay null until assigned. The initializers run once, when the
 * type is first initialized, so opening another window does not create fresh objects.
 */
using System.Collections.ObjectModel;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EBOX
{
    /// <summary>
    /// EBoxMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EBoxMainWindow : System.Windows.Window
    {
        //各种协议的各种参数
        public static ObservableCollection<FrameDataItem> m_ComFrameData = new ObservableCollection<FrameDataItem>();
        /// <summary>
        /// The serial, free serial, network and free network frame lists are separate collections,
        /// so an item added to one does not appear in the others.
        /// </summary>
        public static ObservableCollection<FrameDataItem> m_FreeComFrameData = new ObservableCollection<FrameDataItem>();
        public static ObservableCollection<FrameDataItem> m_NetFrameData = new ObservableCollection<FrameDataItem>();
        public static ObservableCollection<FrameDataItem> m_FreeNetFrameData = new ObservableCollection<FrameDataItem>();
        public static ObservableCollection<FrameDataItem> m_LocatFrameData = new ObservableCollection<FrameDataItem>();
        public static ObservableCollection<RmoteItem> m_RmoteData = new ObservableCollection<RmoteItem>();
        public static ObservableCollection<ReprotConfig> m_ReportCfgData = new ObservableCollection<ReprotConfig>();
        public static ObservableCollection<HandProtocolInfo> m_HandProtocols = new ObservableCollection<HandProtocolInfo>();
        public static ObservableCollection<ProInfo> m_ComProInfo = new ObservableCollection<ProInfo>();
        public static ObservableCollection<ProInfo> m_NetProInfo = new ObservableCollection<ProInfo>();

        /// <summary>
        /// Send and receive attribute lists are distinct instances of the same element type.
        /// ObservableCollection is not thread-safe, so changes made from several threads at once
        /// need outside synchronization.
        /// </summary>
        public static ObservableCollection<DataInfo> m_SendAttrList = new ObservableCollection<DataInfo>();
        public static ObservableCollection<DataInfo> m_RcvAttrList = new ObservableCollection<DataInfo>();
        
        /// <summary>
        /// MQTT and HTTP settings are single objects rather than collections, each built with its
        /// parameterless constructor.
        /// </summary>
        public static MQTTInfo m_mqttNet = new MQTTInfo();
        public static ObservableCollection<JSON_COMFIG> m_JsonCfgData = new ObservableCollection<JSON_COMFIG>();
        public static MQTT_SUBCONFIG m_JsonSubCfg = new MQTT_SUBCONFIG();
        public static HTTPInfo m_httpNet = new HTTPInfo();
        public static ObservableCollection<COMItem> m_AllCOMItem = new ObservableCollection<COMItem>();
        public static COMItem m_CurCOMItem = new COMItem();
        public static NetItem m_CurNetItem = new NetItem();
        public static ConfigItem m_configItem = new ConfigItem();
        public static AllDataConfigItem m_AllCfgItem = new AllDataConfigItem();
        /// <summary>
        /// One SerialPort object serves all code, because the field is static. It is created with
        /// default settings and stays closed until something opens it.
        /// </summary>
        public static System.IO.Ports.SerialPort m_ComDevice = new System.IO.Ports.SerialPort();
        /// <summary>
        /// These value fields start at zero or false, and nothing here synchronizes reads and
        /// writes to them from different threads.
        /// </summary>
        public static int m_AddrStartOff = 0;
        public static bool m_bTCPStart = false;
        public static int m_SeleteFormat = 0;
        public static int m_nLinkFlag = 0;
        public static int m_nListenFlag = 0;
        public static int m_nOPCUAID = 0;
        public static int m_TokenID = 0;
        public static int m_nNodeIDLen = 0;
        public static int m_nAllSortFlag = 0;
        public static int m_pubType = 0;
        /// <summary>
        /// Both strings start empty rather than null.
        /// </summary>
        public static string m_sPasswd = "";
        public static string m_sFileName = "";
        /// <summary>
        /// Each array has a fixed length, its elements are null until filled, and any index at or
        /// beyond that length throws IndexOutOfRangeException. For example, m_sProtocol holds 21
        /// entries, so its valid indexes run from 0 to 20.
        /// </summary>
        public static string[] sDataType = new string[6];
        public static string[] m_sProtocol = new string[21];
        public static string[] m_sNetProtocol = new string[21];
        public static string[] m_sStatus = new string[2];
        public static string[] m_sSourceType = new string[8];
        public static string[] m_s30SType = new string[10];
        public static string[] m_sMCSType = new string[11];
        public static string[] m_sPPISType = new string[10];
        public static string[] m_s30DType = new string[9];
        public static string[] m_sPPIDType = new string[10];
        public static string[] m_sFinsSType = new string[16];
        public static string[] m_sLSourceType = new string[4];
        public static string[] m_sMewtocolType = new string[10];
        public static string[] m_sMewtocolDType = new string[10];
        public static string[] m_sFatekType = new string[10];
        public static string[] m_sFatekDType = new string[10];
        public static string[] m_sES660Type = new string[10];
        public static string[] m_sCWFSType = new string[10];
        public static string[] m_sCWFDType = new string[10];
        /// <summary>
        /// m_sMode and sComMode each hold three entries, while m_sTCPType holds two.
        /// </summary>
        public static string[] m_sMode = new string[3];
        public static string[] m_sTCPType = new string[2];
        public static string[] sComMode = new string[3];
        public static string[] sDataMode = new string[7];

        /// <summary>
        /// Starts at -1, a value that no zero-based list index can take.
        /// </summary>
        public static int m_nCurItem = -1;

        /// <summary>
        /// Of these seven integer fields, only PAIBOX128BIT starts at 1, and the other six start at
        /// 0.
        /// </summary>
        public static int PAIBOX70BIT = 0;
        public static int PAIBOX102BIT = 0;
        public static int PAIBOX66BIT = 0;
        public static int PAIBOX90BIT = 0;
        public static int PAIBOX100BIT = 0;
        public static int PAITOP100BIT = 0;
        public static int PAIBOX128BIT = 1;
    }
}
