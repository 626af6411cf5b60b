/*
 * A flat record of Int16 and char settings plus an Int16 array, with no logic, filled and read
 * directly through public auto-properties.
 */
using System;

namespace EBOX
{
    public class ComSolidifyInfo
    {
        public Int16 nLen { get; set; }
        public char nFrameopt { get; set; }
        public char nComNum { get; set; }
        public Int16 nAcktimeout { get; set; }
        public Int16 nSenddelaytime { get; set; }
        public Int16 nBytetimeout { get; set; }
        public Int16 nErrstep { get; set; }
        public Int16 nSucessstep { get; set; }
        public Int16 nCurstep { get; set; }
        /// <summary>
        /// Not allocated here; it stays null until a caller assigns an array.
        /// </summary>
        public Int16[] nFramackmask { get; set; }
        HTCConfig SendCfg { get; set; }
        HTCConfig AckCfg { get; set; }
        Frame_Dataconfig frameData { get; set; } 
        public Int16 nCrc { get; set; }
        public Int16 nCrc2 { get; set; }
    }
}
