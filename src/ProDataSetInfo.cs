namespace EBOX
{
    /// <summary>
    /// Layout of one frame type. Each part has a Flag that is 1 when the part is present, per its
    /// own comment, plus an offset and, for some parts, a length. The parts are start, station,
    /// function, data type, data offset, data number, data byte length, data area, checksum, end
    /// and retain. In a new instance every Flag is 0, so every part reads as absent until set.
    /// Strings and sNote start null. Offsets and lengths are not checked against each other here,
    /// so whoever fills them must keep parts from overlapping. ProInfo uses this same type for the
    /// send and ack frames of read, write and single write.
    /// </summary>
    public class ProDataSetInfo
    {
        public int FrameNum { get; set; }
        /// <summary>
        /// 起始字符标记符 1有效
        /// </summary>
        public int StartFlag { get; set; }
        /// <summary>
        /// 协议起始字符
        /// </summary>
        public string Start { get; set; }
        /// <summary>
        /// 协议起始字符偏移
        /// </summary>
        public int StartOff { get; set; }
        /// <summary>
        /// 站地址标记符 1有效
        /// </summary>
        public int StationFlag { get; set; }
        /// <summary>
        /// 站地址字符
        /// </summary>
        public int Station { get; set; }
        /// <summary>
        /// 站地址字符长度
        /// </summary>
        public int StationLen { get; set; }
        /// <summary>
        /// 站地址字符偏移
        /// </summary>
        public int StationOff { get; set; }
        /// <summary>
        /// 功能码标记符 1有效
        /// </summary>
        public int FuncFlag { get; set; }
        /// <summary>
        /// 功能码长度
        /// </summary>
        public int FuncLen { get; set; }
        /// <summary>
        /// 功能码位置偏移
        /// </summary>
        public int FuncOff { get; set; }
        /// <summary>
        /// 数据类型标记符 1有效
        /// </summary>
        public int DataTypeFlag { get; set; }
        /// <summary>
        /// 数据类型偏移
        /// </summary>
        public int DataTypeOff { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 数据格式长度
        /// </summary>
        public int DataTypeLen { get; set; }
        /// <summary>
        /// 数据偏移标记符 1有效
        /// </summary>
        public int DataOffFlag { get; set; }
        /// <summary>
        /// 数据偏移偏移
        /// </summary>
        public int DataOffOff { get; set; }
        /// <summary>
        /// 数据偏移长度
        /// </summary>
        public int DataOffLen { get; set; }
        /// <summary>
        /// 数据数量标记符 1有效
        /// </summary>
        public int DataNumberFlag { get; set; }
        /// <summary>
        /// 数据数量偏移
        /// </summary>
        public int DataNumberOff { get; set; }
        /// <summary>
        /// 数据数量长度
        /// </summary>
        public int DataNumberLen { get; set; }
        /// <summary>
        /// 数据字节数组长度标记符 1有效
        /// </summary>
        public int DataByteFlag { get; set; }
        /// <summary>
        /// 数据字节数组长度偏移
        /// </summary>
        public int DataByteOff { get; set; }
        /// <summary>
        /// 数据字节数组长度
        /// </summary>
        public int DataByteLen { get; set; }
        /// <summary>
        /// 数据区标记符 1有效
        /// </summary>
        public int DataFlag { get; set; }
        /// <summary>
        /// 数据区偏移
        /// </summary>
        public int DataOff { get; set; }
        /// <summary>
        /// 校验方式标记符 1有效
        /// </summary>
        public int CrcFlag { get; set; }
        /// <summary>
        /// 校验方式类型
        /// </summary>
        public int CrcType { get; set; }
        /// <summary>
        /// 校验起始字节
        /// </summary>
        public int CrcStart { get; set; }
        /// <summary>
        /// 校验偏移
        /// </summary>
        public int CrcOff { get; set; }
        /// <summary>
        /// 协议尾字符标记符1有效
        /// </summary>
        public int EndFlag { get; set; }
        /// <summary>
        /// 协议尾字符
        /// </summary>
        public string End { get; set; }
        /// <summary>
        /// 协议尾字符偏移
        /// </summary>
        public int EndOff { get; set; }
        /// <summary>
        /// 保留区标记符 1有效
        /// </summary>
        public int RetainFlag { get; set; }
        /// <summary>
        /// 保留区
        /// </summary>
        public string Retain { get; set; }
        /// <summary>
        /// 保留区偏移
        /// </summary>
        public int RetainOff { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string[] sNote { get; set; }
    }
}
