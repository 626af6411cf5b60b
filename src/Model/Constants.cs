/*
 * Gives the serial standard protocols fixed integer numbers and defines the three serial port
 * modes. Each protocol number is compared against a combo box index, so changing a value changes
 * which list entry it matches.
 */
namespace EBOX.Model
{
    /// <summary>
    /// 串口标准协议的协议号和串口模式。协议号就是 comboxProtocol 的索引（EBoxMainWindow.m_sProtocol 的顺序），
    /// 每个协议取 comboxProtocol_SelectionChanged 中其分支所设的默认值（站号、偏移、个数）。
    /// </summary>
    public static class Constants
    {
        public const int PRO_EBOX_TYPE = 0;         //三菱编程口协议：无站号
        public const int PRO_CJT_TYPE = 1;          //三菱计算机链接协议：站号0
        public const int PRO_SIEMENSPPI_TYPE = 2;   //西门子PPI协议(smart)：站号1
        public const int PRO_XINJE = 3;             //MODBUS RTU协议：源、目标偏移都从1起始，站号1
        public const int PRO_OMRON_TYPE = 4;        //欧姆龙 Hostlink协议
        public const int PRO_XINJE_232 = 5;         //松下 Mewtocol协议：站号1
        public const int PRO_MIT_TYPE = 6;          //三菱MC协议ASCII
        public const int PRO_FATEK_TYPE = 7;        //永宏Fatek协议
        public const int PRO_MODBUS_TYPE = 8;       //MEMODBUS协议：偏移从0起始，站号1
        public const int PRO_WEIHUNTER = 9;         //欧姆龙CompowayF协议：双字元素，个数1
        public const int PRO_SIMENS_TYPE = 10;      //西门子PPI协议(S200)：与(smart)同为站号1
        public const int PRO_DLT_TYPE = 11;         //西门子MPI协议：站号2
        public const int PRO_CODESYS = 12;          //ES660协议：只读主站/写从站，个数1

        /// <summary>
        /// 串口模式 COMItem.nMode：0 主站，1 从站，2 监听。
        /// </summary>
        public enum MODE_TYPE
        {
            /// <summary>
            /// The modes are stored as plain integers in the mode field, so these values must stay
            /// 0, 1 and 2 in this order.
            /// </summary>
            MODE_MASTER = 0,
            MODE_SALVE = 1,
            MODE_FREE = 2
        }
    }
}
