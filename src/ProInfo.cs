/*
 * Describes one protocol: its name, communication type, data format, start offset and data
 * settings.
 */
namespace EBOX
{
    public class ProInfo
    {
        public string ProName { get; set; }
        public int COMTYPE { get; set; }
        public int DataFormat { get; set; }
        public int StartOff { get; set; }
        public ProDataInfo proDataInfo { get; set; }
        /// <summary>
        /// Six frame layouts pair a send with an ack for read, write and single write, and each
        /// stays null until assigned.
        /// </summary>
        public ProDataSetInfo proSendReadInfo { get; set; }
        public ProDataSetInfo proAckReadInfo { get; set; }
        public ProDataSetInfo proSendWriteInfo { get; set; }
        public ProDataSetInfo proAckWriteInfo { get; set; }
        public ProDataSetInfo proSendWriteSingleInfo { get; set; }
        public ProDataSetInfo proAckWriteSingleInfo { get; set; }
    }
}
