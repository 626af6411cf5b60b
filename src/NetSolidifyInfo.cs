/*
 * A flat record of Int16 and char settings plus two arrays, with no logic, read and written
 * directly through public auto-properties.
 */
using System;

namespace EBOX
{
    public class NetSolidifyInfo
    {
        public Int16 Len { get; set; }
        public char Frameopt { get; set; }
        public char HandFlag { get; set; }
        public char Protocol { get; set; }
        public char Save2 { get; set; }
        public Int16 Lport { get; set; }
        public Int16 Rport { get; set; }
        /// <summary>
        /// Neither this nor nFramackmask is allocated here; both stay null until a caller assigns
        /// them.
        /// </summary>
        public char[] rip { get; set; }
        public Int16 nAcktimeout { get; set; }
        public Int16 nSenddelaytime { get; set; }
        public Int16 nErrstep { get; set; }
        public Int16 nSucessstep { get; set; }
        public Int16 nCurstep { get; set; }
        public Int16[] nFramackmask { get; set; }
        HTCConfig SendCfg { get; set; }
        HTCConfig AckCfg { get; set; }
        Frame_Dataconfig frameData { get; set; } 
        public Int16 nCrc { get; set; }
        public Int16 nCrc2 { get; set; }
    }
}
