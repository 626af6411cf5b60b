/*
 * Six char settings and a char array as properties; the array stays null until assigned.
 */
namespace EBOX
{
    public class HTCConfig
    {
        public char Frameheadlen { get; set; }
        public char Frametaillen { get; set; }
        public char Crctype { get; set; }
        public char Crcoffset { get; set; }
        public char Crcstart { get; set; }
        public char Crcend { get; set; }
        public char[] Data { get; set; }
    }
}
