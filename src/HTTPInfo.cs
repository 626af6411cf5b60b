/*
 * Holds the HTTP publish settings: connection values as plain properties, plus observable
 * collections of publish configurations and publish topics that raise change notifications.
 */
using System.Collections.ObjectModel;

namespace EBOX
{
    public class HTTPInfo
    {
        public string realmname { get; set; }
        public string sm2key { get; set; }
        public string clientID { get; set; }
        public int hostport { get; set; }
        public int heartbeat { get; set; }
        public int PubMode { get; set; }
        //HTTP发布参数配置
        public ObservableCollection<JSON_COMFIG> pubCfg { get; set; }
        //pub发布主题
        public ObservableCollection<TopicItem> puburl { get; set; }

        public HTTPInfo()
        {

        }
    }
}
