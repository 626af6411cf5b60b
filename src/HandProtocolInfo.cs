/*
 * Plain settable record of seven int values and one unsigned 32-bit value, with no logic or
 * checks.
 */
using System;

namespace EBOX
{
    public class HandProtocolInfo
    {
        public int nHandProtocol { get; set; }
        public int nHandFlags { get; set; }
        public int nHandTimes { get; set; }
        public int nFrameCount { get; set; }
        public int nCurStep { get; set; }
        public int nComType { get; set; }
        public int nDesPort { get; set; }
        public UInt32 nSlaveIP { get; set; }
    }
}
