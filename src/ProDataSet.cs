using System.Collections.ObjectModel;

namespace EBOX
{
    /// <summary>
    /// Function holds an array that stays null until assigned, so readers must check it before
    /// indexing.
    /// </summary>
    public class ProDataSet
    {
        /// <summary>
        /// 数据显示格式
        /// </summary>
        public int DisFormat { get; set; }
        /// <summary>
        /// 起始地址
        /// </summary>
        public int StartAddr { get; set; }
        /// <summary>
        /// 数据长度bit
        /// </summary>
        public int DataBit { get; set; }
        /// <summary>
        /// 功能码
        /// </summary>
        public int[] Function { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }
    }

    public class ProDataInfo
    {
        /// <summary>
        /// ObservableCollection raises change notifications, so WPF bindings update on add or
        /// remove. It is null until assigned.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProDataSet> proDataSet { get; set; }
    }
}
