/*
 * Two plain property holders. JsonDataItem describes one variable with integer layout fields and
 * name, key, type and value strings. JSON_COMFIG groups a numbered list of such items with the
 * integers nRetain and nQos and three JSON text forms: source, current and modified.
 */
using System.Collections.ObjectModel;

namespace EBOX
{
	public class JsonDataItem
	{
		public int Number { get; set; }
	
		public int nPosition { get; set; }

		public int nStrOffset { get; set; }

        public int nType { get; set; }

        public int nLength { get; set; }

        public int nAddr { get; set; }

        public int nDataSet { get; set; }

        public int nkeyType { get; set; }

        public string sName { get; set; }

        public string sKey { get; set; }

        public string sType { get; set; }

        public string sValue { get; set; }      //有效数据
				
	}

	public class JSON_COMFIG
	{
		public  int        Number          { get; set; }
		public int         nRetain         { get; set; }
		public int         nQos            { get; set; }
		public string      jsonDataSrc     { get; set; }        //源数据
		public string      jsonData        { get; set; }		//JSON数据
		public string      jsonModData     { get; set; }        //修改的数据   JSON格式
        /// <summary>
        /// ObservableCollection raises add and remove notifications, so WPF bindings to json_var
        /// refresh. No instance is created here, so it stays null until assigned.
        /// </summary>
        public ObservableCollection<JsonDataItem> json_var { get; set; }
	}
}
