namespace EBOX
{
    /// <summary>
    /// 这个类，用来保存点位的长度和数值
    /// </summary>
    public class DataValueInfo
    {
        /// <summary>
        /// 点位的寄存器长度
        /// </summary>
        public int nLen { get; set; }
        /// <summary>
        /// 点位中包含的数值，字符串类型的
        /// </summary>
        public string sValue { get; set; }
    }
}
