/*
 * Holds one serial port's settings as integer properties. The constants give the mode values 0, 1
 * and 2 for master, slave and listen.
 */
namespace EBOX
{
    /// <summary>
    /// 串口配置属性
    /// </summary>
    public class COMItem
    {
        public const int COM_MODE_MASTER = 0;
        public const int COM_MODE_SLAVE = 1;
        public const int COM_MODE_LISTEN = 2;
        public int nMode { get; set; }

        public int nNum { get; set; }
        public int nProtocol { get; set; }
        public int nBps { get; set; }
        public int nParity { get; set; }
        public int nStop { get; set; }
        public int nData { get; set; }
        public int nByteTimeout { get; set; }
        public int nListenMode { get; set; }
        public int nComMode { get; set; }
    }
}
