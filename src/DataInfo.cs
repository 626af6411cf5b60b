/*
 * Holds the settings for one data frame as plain settable properties: frame and cloud type,
 * function, attribute numbering, data offset, count, format, mode, byte length and check settings,
 * plus a text value and notes. The constants give shared flag values, and no logic here connects
 * them to the properties.
 */
namespace EBOX
{
    public class DataInfo
    {
        public const int STA_IN = 1;            //写帧
        /// <summary>
        /// STA_IN, DI_EVENT, FLAG_RECV_ATTR and FLAG_TYPE_SELECT all equal 1, so a stored int by
        /// itself cannot show which of these constants set it.
        /// </summary>
        public const int DI_EVENT = 1;
        public const int LIST_SLAVE = 2;
        public const int FLAG_SEND_ATTR = 0;    //AddAttrList：发送属性
        public const int FLAG_RECV_ATTR = 1;    //AddAttrList：接收属性
        public const int FLAG_TYPE_SELECT = 1;
        /// <summary>
        /// 帧类型
        /// </summary>
        public int nFrameType { get; set; }
        /// <summary>
        /// 采集云类型
        /// </summary>
        public int nCloudType { get; set; }
        public int nFrameNum { get; set; }
        public int nFunc { get; set; }
        public int nFrameSource { get; set; }
        public int nAttrNum { get; set; }
        public int nCMPflag { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public int nDataType { get; set; }
        /// <summary>
        /// 数据属性起始编号
        /// </summary>
        public int nStartAttrNum { get; set; }
        /// <summary>
        /// 数据偏移
        /// </summary>
        public int nDataOff { get; set; }
        /// <summary>
        /// 数据数量
        /// </summary>
        public int nNumber { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        public int nDataFormat { get; set; }
        public int nDataMode { get; set; }
        /// <summary>
        /// 数据字节数组长度
        /// </summary>
        public int nByteLen { get; set; }
        /// <summary>
        /// 校验方式
        /// </summary>
        public int nECCType { get; set; }
        /// <summary>
        /// 开始字节数组
        /// </summary>
        public int nECCStart { get; set; }
        /// <summary>
        /// Nothing here ties this to nECCStart or checks their order.
        /// </summary>
        public int nECCEnd { get; set; }
        /// <summary>
        /// Kept as a string; this class does no parsing or formatting.
        /// </summary>
        public string sDataValue { get; set; }
        public string sNote { get; set; }
        public string sDataNote { get; set; }
    }
}
