/*
 * Holds one MQTT connection and topic configuration as plain public properties: broker host and
 * port, credentials, client ID, keep-alive interval, publish mode, five int subscription settings,
 * topic and message format strings, two topic arrays, the selective-subscription settings in
 * subCfg and the publish entries in pubCfg. The class does no validation or conversion, so
 * whatever code fills it decides the values and their ranges. pubCfg is an ObservableCollection,
 * so a UI bound to it sees items as they are added or removed.
 */
using System.Collections.ObjectModel;

namespace EBOX
{
    /// <summary>
    /// 这个类，用来保存MQTT协议的连接信息，由此类，生成下载的JSON文件
    /// </summary>
    public class MQTTInfo
    {
        /// <summary>
        /// mqtt服务器域名
        /// </summary>
        public string realmname { get; set; }

        /// <summary>
        /// mqtt的用户名
        /// </summary>
        public string identity { get; set; }

        /// <summary>
        /// mqtt的密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// mqtt的客户端ID号
        /// </summary>
        public string clientID { get; set; }

        /// <summary>
        /// 用来规范JSON的订阅主题的格式，其中包括表头格式信息
        /// </summary>
        public string sSubjects { get; set; }

        /// <summary>
        /// 用来规范JSON的消息正文格式，其中包括表头格式信息
        /// </summary>
        public string sMessages { get; set; }

        /// <summary>
        /// mqtt的端口号
        /// </summary>
        public int hostport { get; set; }

        /// <summary>
        /// mqtt发PING的时间间隔
        /// </summary>
        public int heartbeat { get; set; }

        /// <summary>
        /// mqtt发布消息的方式
        /// </summary>
        public int PubMode { get; set; }
        /// <summary>
        /// mqtt订阅0服务质量等级
        /// </summary>
        public int SubQos0 { get; set; }

        /// <summary>
        /// mqtt订阅1服务质量等级
        /// </summary>
        public int SubQos1 { get; set; }

        /// <summary>
        /// mqtt订阅2服务质量等级
        /// </summary>
        public int SubQos2 { get; set; }

        /// <summary>
        /// mqtt订阅3位置：可以适应寄存器取下1000个字
        /// </summary>
        public int SubQos3 { get; set; }

        /// <summary>
        /// mqtt订阅4位置：可以适应寄存器取下2000个字
        /// </summary>
        public int SubQos4 { get; set; }
        /// <summary>
        /// 运行时的订阅主题，是用来生成JSON文件
        /// </summary>
        public string[] subject { get; set; }
        /// <summary>
        /// 运行时的订阅缺省主题，是用来生成JSON文件
        /// </summary>
        public string[] subject2 { get; set; }
        /// <summary>
        /// 选择性订阅主题
        /// </summary>
        public MQTT_SUBCONFIG subCfg { get; set; }
        /// <summary>
        /// 发布列表框中的内容
        /// </summary>
        public ObservableCollection<JSON_COMFIG> pubCfg { get; set; }
        /// <summary>
        /// Sets nothing, so ints start at 0 and strings, both arrays and pubCfg start null; code
        /// that adds to pubCfg or indexes subject must assign them first. A public parameterless
        /// constructor lets serializers create the object and then fill its properties.
        /// </summary>
        public MQTTInfo()
        {
        }
    }
}
