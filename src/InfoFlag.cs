/*
 * Process-wide static integer flags, each starting at zero and shared by every caller.
 */
namespace EBOX
{
    public class InfoFlag
    {
        public static int m_nDataInfoFlag = 0;//数据
        public static int m_nCloseFlag = 0;//关闭
        public static int m_nmqttDetailFlag = 0;//消息
    }
}
