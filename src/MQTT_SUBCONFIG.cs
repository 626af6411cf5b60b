/*
 * Plain record of integer settings and a JsonDataItem collection; SubJsonSetWin reads and writes
 * u16_RegBaseAddr, u16_keyType and sub_var, which stays null unless assigned.
 */
using System.Collections.ObjectModel;

namespace EBOX
{
    public class MQTT_SUBCONFIG
    {
        public int u16_RegBaseAddr;
        public int u16_mode { get; set; }
        public int u16_subtpoicstart { get; set; }
        public int u16_subtpoicend { get; set; }
        public int u16_subtpoicstart2 { get; set; }
        public int u16_subtpoicend2 { get; set; }
        public int u16_keyType { get; set; }
        public ObservableCollection<JsonDataItem>  sub_var { get; set; }


    }

}
