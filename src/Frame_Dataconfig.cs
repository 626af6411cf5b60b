/*
 * Eight short public fields forming a mutable record; all default to zero and nothing validates
 * them.
 */
namespace EBOX
{
    public class Frame_Dataconfig
    {
        public short Datatype;
        public short Datastartoffset;
        public short Datanum;
        public short Datafomat;
        public short Dataoptor;
        public short Datavalue;
        public short DI16Flag;
        public short DaXiaoFlag;
    }
}
