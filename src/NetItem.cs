namespace EBOX
{
    /// <summary>
    /// 以太网配置属性
    /// </summary>
    public class NetItem
    {
        public int nMode { get; set; }      // 从机模式

        /// <summary>
        /// Each address and the mask is held as one 32-bit unsigned value.
        /// </summary>
        public uint nIPAddr { get; set; }      // IP
        public uint nMask { get; set; }      // 子网掩码

        public uint nGateway { get; set; }   //  网关

        public int nListenMode { get; set; }    // 监听模式
      
    }
}
