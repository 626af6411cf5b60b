/*
 * Turns a sample JSON message into a publish frame template and keeps a list of such templates.
 * The text is parsed with Newtonsoft.Json, and each usable scalar leaf becomes a JsonDataItem row
 * in m_jsonData. UpdateAllJsonData then builds a space-free template in which each variable value
 * is replaced by nLength blanks starting at nPosition, and gives each variable a running address
 * from 40001. m_JsonCfg holds the working strings, and its json_var holds the same item objects as
 * the grid. The add and modify buttons copy that state into JSON_COMFIG entries of m_pubCfg with a
 * header string in front of the sendable text, and selecting a saved template loads it back into
 * the editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EBOX
{
    /// <summary>
    /// PubJsonSetWin.xaml 的交互逻辑
    /// </summary>
    public partial class PubJsonSetWin : Window
    {
        /// <summary>
        /// Fills the label arrays, picks the template list, binds both grids and starts with an
        /// empty item grid. InitializeComponent must run before the named grids are touched,
        /// because they exist only after it.
        /// </summary>
        public PubJsonSetWin()
        {
            #region

            sStatus[0] = "读";
            sStatus[1] = "写";

            sDataType[0] = "DI";
            sDataType[1] = "AI";
            sDataType[2] = "AI32";
            sDataType[3] = "4XXXX";
            sDataType[4] = "MDO";
            sDataType[5] = "MAO";

            // A m_pubType of 2 edits the HTTP network object's template list, and any other value
            // edits the MQTT one. m_pubCfg then holds the collection that pubCfg yields, so every
            // add, modify, delete and clear in this window goes into that collection.
            if (EBoxMainWindow.m_pubType == 2)
            {
                m_pubCfg = EBoxMainWindow.m_httpNet.pubCfg;
            }
            else
            {
                m_pubCfg = EBoxMainWindow.m_mqttNet.pubCfg;
            }

            // json_var must exist before UpdateAllJsonData, DGJson_SelectionChanged or
            // btClear_Click clear or fill it.
            m_JsonCfg.json_var = new ObservableCollection<JsonDataItem>();

            
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();

            List<City> data = new List<City>();

            data.Add(new City() { Name = sStatus[0], Value = 1 });
            data.Add(new City() { Name = sStatus[1], Value = 2 });

            #endregion

            // The lower grid lists the leaves of the JSON being edited, and DGJson lists the saved
            // templates. Turning off user-added rows removes the blank new-item row, so each row
            // index maps to a real entry in the bound collection.
            mainDataGrid.ItemsSource = m_jsonData;
            mainDataGrid.CanUserAddRows = false;
            mainDataGrid.CanUserSortColumns = false;

            DGJson.ItemsSource = m_pubCfg;
            DGJson.CanUserAddRows = false;
            DGJson.CanUserSortColumns = false;

            #region 默认数据

            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nDataOff = 1;
            m_nCurDataItem.nStation = 1;

            m_nCurDataItem.nNumber = 1;

            // Leaves the item grid empty and m_nCurItem at -1 until the text is parsed or a
            // template is selected.
            UpdateFrameData();

            #endregion
        }

        #region 类成员

        /** 当前数据项*/
        private FrameDataItem m_nCurDataItem = new FrameDataItem();
        
        /** 数据帧表格数据*/
        private ObservableCollection<JsonDataItem> m_jsonData = new ObservableCollection<JsonDataItem>();
        /// <summary>
        /// Saved frame templates shown in DGJson; an index here is a DGJson row index and the value
        /// kept in m_nCurJsonItem.
        /// </summary>
        private ObservableCollection<JSON_COMFIG> m_pubCfg = new ObservableCollection<JSON_COMFIG>();
        
        private string[] sStatus = new string[2];
        private string[] sDataType = new string[6];
        private string[] sDesType = new string[6];
        private string[] sFuncType = new string[2];

        private JsonDataItem m_curJsonItem = new JsonDataItem();
        /// <summary>
        /// Working frame in the editor: jsonDataSrc is the text as shown, jsonData and jsonModData
        /// hold the header-free template, and json_var holds the row objects also listed in
        /// m_jsonData.
        /// </summary>
        private JSON_COMFIG m_JsonCfg = new JSON_COMFIG();
        private Dictionary<string, string> m_jsonDic = new Dictionary<string, string>();
        /// <summary>
        /// Current row in the item grid and current saved template; -1 means none. btModify_Click,
        /// ckSave_Click and txtQos_LostFocus act on m_nCurJsonItem.
        /// </summary>
        private int m_nCurItem = -1;
        private int m_nCurJsonItem = -1;
        #endregion

        #region 自定义函数


        /**
         * @brief 更新当前dataGrid的显示数据，同时清空表中的所有数据
         */
        public void UpdateFrameData()
        {
            m_jsonData.Clear();
            mainDataGrid.Items.Refresh();

            m_nCurItem = -1;
        }

        #endregion
        #region Dialog控件

        /// <summary>
        /// Highlights the selected row's value in the source text box. nStrOffset was measured in
        /// that same text, and for a string it points at the opening quote. sValue includes both
        /// quotes, so the highlight covers the quoted value.
        /// </summary>
        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            // Returns without highlighting when no cell is current or when the current cell is in
            // the column at display index 4.
            if ((mainDataGrid.CurrentColumn == null) || (mainDataGrid.CurrentColumn.DisplayIndex == 4))
            {
                return;
            }
            m_nCurItem = mainDataGrid.SelectedIndex;

            JsonDataItem jsonSrcItem = m_jsonData[m_nCurItem];

            // The text box is focused first so that the selection and its brush are visible.
            this.txtSrcJson.Focus();
            this.txtSrcJson.Select(jsonSrcItem.nStrOffset, jsonSrcItem.sValue.Length);
            this.txtSrcJson.SelectionBrush = System.Windows.Media.Brushes.Blue;
        }

        /// <summary>
        /// Loads the saved template at the selected row into the editor. The source text goes back
        /// into the text box, and the strings are copied into m_JsonCfg. Each stored item is copied
        /// into a new object, so edits do not reach the saved template until btModify_Click copies
        /// them back.
        /// </summary>
        private void DGJson_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DGJson.SelectedIndex < 0)
            {
                return;
            }
            m_nCurJsonItem = DGJson.SelectedIndex;

            JSON_COMFIG jsonTmp = m_pubCfg[m_nCurJsonItem];

            m_jsonData.Clear();
            m_JsonCfg.json_var.Clear();

            this.txtSrcJson.Text = jsonTmp.jsonDataSrc;

            m_JsonCfg.jsonData = jsonTmp.jsonData;
            m_JsonCfg.jsonDataSrc = jsonTmp.jsonDataSrc;
            // A template with empty jsonModData falls back to jsonData, which makes the shift
            // below zero. Otherwise a header J gives a shift of -1, e.g. a stored nPosition of 6
            // becomes 5.
            if ((jsonTmp.jsonModData == null)||(jsonTmp.jsonModData == ""))
            {
                m_JsonCfg.jsonModData = jsonTmp.jsonData;
            }
            else
            {
                m_JsonCfg.jsonModData = jsonTmp.jsonModData;
            }
            for (int i = 0; i < jsonTmp.json_var.Count; i++)
            {
                JsonDataItem jsonItem = new JsonDataItem();

                JsonDataItem tmpJson = jsonTmp.json_var[i];

                // The stored positions index jsonData; the header prefix is taken off so they
                // index jsonModData, as after 解析, and adding or modifying puts it back once.
                CopyJsonDataItem(tmpJson, jsonItem, m_JsonCfg.jsonModData.Length - m_JsonCfg.jsonData.Length, 0);
                // The same object is placed in both lists, so a grid edit is also seen in
                // m_JsonCfg.json_var.
                m_JsonCfg.json_var.Add(jsonItem);
                m_jsonData.Add(jsonItem);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fixes the window size once it is shown.
            ResizeMode = ResizeMode.NoResize;
        }
        
        /// <summary>
        /// Whether or not parsing succeeds, the saved-template selection is dropped afterwards. The
        /// editor then stands for no stored frame, and ckSave_Click and txtQos_LostFocus have no
        /// target.
        /// </summary>
        private void btResolve_Click(object sender, RoutedEventArgs e)
        {
            if (ResolveJsonData())
            {
                MessageBox.Show("解析完成。。。");
            }
            DGJson.SelectedIndex = -1;
            m_nCurJsonItem = -1;
        }

        #endregion

        #region Json相关
        /// <summary>
        /// Parses the text box, refills m_jsonData with the usable leaves and lays out the template
        /// with addresses from 40001. It returns false with a message when the text is empty, does
        /// not start with '{' or '[', or throws while parsing or converting; a throw also empties
        /// both item lists.
        /// </summary>
        private bool ResolveJsonData()
        {
            int nJsonType = -1;

            string srcStr = "";
            srcStr = this.txtSrcJson.Text.Replace("\n","");
            srcStr = srcStr.Replace("\r", "");

            try
            {
                // This check runs on the text with line breaks removed, so a leading space or tab
                // still makes it fail.
                if ((srcStr == "")||((srcStr.Substring(0, 1) != "{") && (srcStr.Substring(0, 1) != "[")))
                {
                    MessageBox.Show("JSON数据存在问题。");
                    return false;
                }

                // The cleaned text, with line breaks removed and capitalised booleans lowered, is
                // written back to the text box. Offsets measured later by UpdateAllJsonData then
                // match what the user sees.
                srcStr = this.txtSrcJson.Text;
                srcStr = srcStr.Replace("\n", "");
                srcStr = srcStr.Replace("\r", "");
                srcStr = srcStr.Replace("True", "true");
                srcStr = srcStr.Replace("TRUE", "true");
                srcStr = srcStr.Replace("FALSE", "false");
                srcStr = srcStr.Replace("False", "false");
                this.txtSrcJson.Text = srcStr;

                JToken jsonText = JsonConvert.DeserializeObject<JToken>(srcStr);
                
                // Rows are rebuilt from scratch in document order, so Number and the forward text
                // search in UpdateAllJsonData follow the order of the JSON.
                m_jsonData.Clear();
                nJsonType = JsonValueTraverse(jsonText);
                if (nJsonType != -1)
                {
                    MessageBox.Show("数据值填写错误，不能解析数据类型；或者字符串为空。。。");
                    return false;
                }

                // Mode 0 lays out every row and renumbers all variables from 40001.
                UpdateAllJsonData(0, 0);

            }
            catch
            {
                m_JsonCfg.json_var.Clear();
                m_jsonData.Clear();
                MessageBox.Show("JSON数据解析失败。。。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 遍历节点
        /// </summary>
        public int JsonValueTraverse(JToken json)
        {
            int nJsonType = -1;
            string sValue;
            JsonDataItem tmpItem;
            /** 递归结束循环条件*/
            if (!json.HasValues && json is JValue)
            {
                // Convert.ToString gives the leaf text; a boolean becomes True or False, which the
                // case-insensitive search in UpdateAllJsonData still finds. A JSON null has type
                // Null, which maps to type 0 and produces no row.
                sValue = Convert.ToString(json.Value<object>());
                if(!bJsonItemContainsKey(json.Path))
                {
                    tmpItem = new JsonDataItem();
                    tmpItem.sKey = json.Path;
                    tmpItem.sName = json.Path;
                    tmpItem.sValue = sValue;
                    tmpItem.sType = json.Type.ToString();

                    // GetJsonDataType may rewrite sValue (quotes around strings, .0 on whole
                    // floats), so the length is taken afterwards. nLength is the byte count in the
                    // system default encoding, plus one for types 1, 2, 3 and 6, e.g. 12 gives 3.
                    tmpItem.nType = GetJsonDataType(tmpItem);
                    tmpItem.nLength = Encoding.Default.GetBytes(tmpItem.sValue).Length;
                    if ((tmpItem.nType >= 1) && (tmpItem.nType <= 3)|| (tmpItem.nType == 6))
                    {
                        tmpItem.nLength += 1;
                    }
                    tmpItem.nDataSet = 0;
                    // Number is the 1-based position among the rows kept so far.
                    tmpItem.Number = m_jsonData.Count + 1;
                    // Only type codes 1 to 6 become rows; type 0 (empty string, null, other token
                    // types) is dropped.
                    if ((tmpItem.nType >= 1) && (tmpItem.nType <= 6))
                    {
                        m_jsonData.Add(tmpItem);
                    }
                    return -1;//退出
                }
            }
                JEnumerable<JToken> jChild= json.Children();
                foreach (JToken j in jChild)
                {
                    nJsonType = JsonValueTraverse(j);
                    if (nJsonType != -1)
                    {
                        return nJsonType;
                    }
                }

            return -1;
        }
        /// <summary>
        /// Lays the rows over the text box contents and rebuilds the template. nType 0 renumbers
        /// every variable from 40001. nType 1 uses row nOffset's own address as the start, and
        /// nType 2 starts after the nearest earlier variable. Rows are matched in order by
        /// searching forward for the last segment of each key and then for its value, so each value
        /// is looked for after its own key.
        /// </summary>
        private void UpdateAllJsonData(int nType, int nOffset)
        {
            int i = 0;
            int nPos = 0;
            int nOff = 0;
            int nSrcLen = 0;
            int nAddr = 0;

            int nLen = 0;
            int nPrePos = 0;

            string sSrcStr = "";
            string sTrgStr = "";
            string sKeyStr = "";

            string sFilterStr = "";
            string[] sKeySplit = new string[0]; 
            JsonDataItem tmpItem;

            #region
            // json_var is refilled below with only the rows whose value is found in the text.
            m_JsonCfg.json_var.Clear();


            // Two cursors move in step. sSrcStr walks the text as shown, to give nStrOffset for
            // highlighting, and sTrgStr walks the same text without line breaks and tabs, to build
            // the template.
            sSrcStr = this.txtSrcJson.Text;
            sTrgStr = sSrcStr.Replace("\n", "");
            sTrgStr = sTrgStr.Replace("\r", "");
            sTrgStr = sTrgStr.Replace("\t", "");

            nOff = nOffset;
            if (nType == 1)//单个数据更改
            {
                // Mode 1: the caller has already stored the new length or address on this row, and
                // that address becomes the running address.
                tmpItem = m_jsonData[nOff];
                nAddr = tmpItem.nAddr;
            }
            else if((nType == 2)&&(nOff > 0))//数据长度集合方式更改
            {
                // Mode 2 walks back to the nearest earlier variable and starts just past its span,
                // e.g. a type-3 row at 40002 gives 40004. If every earlier row is a constant, the
                // start is 40001.
                while (nOff > 0)
                {
                    nOff--;
                    tmpItem = m_jsonData[nOff];
                    if (tmpItem.nDataSet != 1)
                    {
                        // The same step by type as a full renumber below.
                        nAddr = tmpItem.nAddr + (tmpItem.nType == 1 ? 1 : (tmpItem.nType == 2 || tmpItem.nType == 3) ? 2
                            : tmpItem.nType == 6 ? 4 : tmpItem.nType == 4 ? tmpItem.nLength + 1 : tmpItem.nType == 5 ? 6 : 0);
                        break;
                    }
                    else
                    {
                        if (nOff == 0)
                        {
                            nAddr = 40001;
                            break;
                        }
                    }
                }
            }
            else//重头开始更新
            {
                // Mode 0, and mode 2 on the first row, start at 40001.
                nAddr = 40001;
            }

            m_JsonCfg.jsonDataSrc = sSrcStr;
            for (i = 0; i < m_jsonData.Count; i++)
            {
                tmpItem = m_jsonData[i];
                // Only the text after the last '.' of the path is searched, lowercased, e.g. a.b
                // searches for b. If it is found in both strings, the text up to the end of the
                // key moves into sFilterStr and both cursors advance past it; otherwise they stay
                // put.
                sKeySplit = tmpItem.sKey.Split('.');
                if (sKeySplit.Length >= 1)
                {
                    sKeyStr = sKeySplit[sKeySplit.Length - 1].ToLower();
                    nOff = sTrgStr.ToLower().IndexOf(sKeyStr);//查找key
                    nPrePos = sSrcStr.ToLower().IndexOf(sKeyStr);
                    if ((nOff >= 0) && (nPrePos >= 0))
                    {
                        nOff += sKeyStr.Length;
                        nPrePos += sKeyStr.Length;
                        sFilterStr += sTrgStr.Substring(0, nOff);
                        nSrcLen += nPrePos;
                        sTrgStr = sTrgStr.Substring(nOff, sTrgStr.Length - nOff);
                        sSrcStr = sSrcStr.Substring(nPrePos, sSrcStr.Length - nPrePos);
                    }
                }

                // The value is searched without quotes. For a string, the hit is then moved back
                // one character, so the span starts at the opening quote and sValue.Length covers
                // both quotes.
                sKeyStr = tmpItem.sValue.ToLower().Replace("\"", "");
                nOff = sTrgStr.ToLower().IndexOf(sKeyStr);//查找Value
                nPrePos = sSrcStr.ToLower().IndexOf(sKeyStr);

                // A value not found in the remaining text gets length 0 and is left out of both
                // json_var and the template.
                if (nOff == -1)
                {
                    tmpItem.nLength = 0;// 未找到当前key值，跳过去
                }
                else
                {
                    if (tmpItem.nType == 4)//字符格式有引号
                    {
                        nOff--;
                        nPrePos--;
                    }
                    // nSrcLen builds the absolute offset in the shown text: first to the value's
                    // start, which becomes nStrOffset, and then past the value.
                    nSrcLen += nPrePos;//原始字符的位置偏移
                    tmpItem.nStrOffset = nSrcLen;//另外的偏移，用来确定Json帧字符串的偏移

                    nSrcLen += tmpItem.sValue.Length;

                    nPrePos += tmpItem.sValue.Length;

                    sFilterStr += sTrgStr.Substring(0, nOff);//查找value
                    nOff += tmpItem.sValue.Length;

                    // This nPosition still counts spaces; the second pass below recomputes it
                    // after the spaces are removed.
                    tmpItem.nPosition = sFilterStr.Length;//所在的位置
                    sTrgStr = sTrgStr.Substring(nOff, sTrgStr.Length - nOff);
                    sSrcStr = sSrcStr.Substring(nPrePos, sSrcStr.Length - nPrePos);

                    // A constant keeps its literal text in the template. A variable gets nLength
                    // copies of the marker <>, each of which later becomes one blank.
                    if (tmpItem.nDataSet == 1)//常量
                    {
                        sFilterStr += tmpItem.sValue;//设置为常量
                    }
                    else
                    {
                        for (nLen = 0; nLen < tmpItem.nLength; nLen++)
                        {
                            sFilterStr += "<>";//设置为变量
                        }
                    }

                    // Constants always carry address 0.
                    if (tmpItem.nDataSet == 1)//配置为常量
                    {
                        tmpItem.nAddr = 0;
                    }
                    else
                    {
                        // Address step by type: 1 adds 1, 2 and 3 add 2, 6 adds 4, 4 adds
                        // nLength+1, and 5 adds 6. From 40001, rows of type 1, type 3 and a 4-byte
                        // string get 40001, 40002 and 40004, leaving 40009 next.
                        if (nType == 0)//重新开始
                        {
                            tmpItem.nAddr = nAddr;
                            switch (tmpItem.nType)
                            {
                                case 1://DI
                                    {
                                        nAddr += 1;
                                    }
                                    break;
                                case 2://AI16
                                case 3://AI
                                    {
                                        nAddr += 2;
                                    }
                                    break;
                                case 6://AI32
                                    {
                                        nAddr += 4;
                                    }
                                    break;
                                case 4://字符类型要特殊考虑
                                    {
                                        nAddr += tmpItem.nLength + 1;
                                    }
                                    break;
                                case 5://布尔
                                    {
                                        nAddr += 6;
                                    }
                                    break;
                            }
                        }
                        else if((nType == 1)||(nType == 2))
                        {
                            // In modes 1 and 2 only the edited row is given an address; later
                            // variables keep the addresses they already had.
                            if (nOffset == i)//当前设置项
                            {
                                tmpItem.nAddr = nAddr;
                                switch (tmpItem.nType)
                                {
                                    case 1://DI
                                        {
                                            nAddr += 1;
                                        }
                                        break;
                                    case 2://AI16
                                    case 3://AI
                                        {
                                            nAddr += 2;
                                        }
                                        break;
                                    case 6://AI32
                                        {
                                            nAddr += 4;
                                        }
                                        break;
                                    case 4://字符类型要特殊考虑
                                        {
                                            nAddr += tmpItem.nLength + 1;
                                        }
                                        break;
                                    case 5://布尔
                                        {
                                            nAddr += 6;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // The row object itself, not a copy, goes into json_var.
                    m_JsonCfg.json_var.Add(tmpItem);// 重新加入到配置中，防止有些数据修改
                }
            }
            // The text after the last matched value ends the template, and then all spaces are
            // removed from the whole string.
            sFilterStr += sTrgStr;

            sFilterStr = sFilterStr.Replace(" ", "");
            sTrgStr = sFilterStr;
            nLen = 0;
            #region

            // Second pass: recomputes each nPosition in the final string, where each <> will be a
            // single blank. nLen counts the characters consumed, measured in final-string terms.
            for (i = 0; i < m_jsonData.Count; i++)
            {
                tmpItem = m_jsonData[i];
                if (tmpItem.nDataSet == 0)//变量
                {
                    // A variable's own marker run is the next <> run. For a remainder {"a":<><><>}
                    // with nLength 3, the run starts at 5, so nPosition is nLen+5. The cut skips
                    // 5+6 characters, while nLen grows by 5+3, the width the run has after
                    // replacement.
                    nOff = sTrgStr.IndexOf("<>");
                    tmpItem.nPosition = nLen+nOff;

                    nOff += tmpItem.nLength;

                    sTrgStr = sTrgStr.Substring(nOff+ tmpItem.nLength, sTrgStr.Length - ( nOff + tmpItem.nLength));
                    nLen += nOff;

                }
                else//常量
                {
                    // A constant is found by its key segment and then by its literal value,
                    // case-insensitively, and nLength characters are skipped past the value. A key
                    // segment that is not found adds nothing to nLen.
                    sKeySplit = tmpItem.sKey.Split('.');
                    if (sKeySplit.Length >= 1)
                    {
                        sKeyStr = sKeySplit[sKeySplit.Length - 1].ToLower();
                        nOff = sTrgStr.ToLower().IndexOf(sKeyStr);//查找key

                        if (nOff >= 0)
                        {
                            nOff += sKeyStr.Length;
                            sTrgStr = sTrgStr.Substring(nOff, sTrgStr.Length - nOff);
                        }
                        else
                        {
                            nOff = 0;
                        }
                        nLen += nOff;

                        nOff = sTrgStr.ToLower().IndexOf(tmpItem.sValue.ToLower());
                        tmpItem.nPosition = nLen+nOff;

                        nOff += tmpItem.nLength;
                        sTrgStr = sTrgStr.Substring(nOff, sTrgStr.Length - nOff);
                        nLen += nOff;
                    }
                }
            }

            #endregion

            // Each <> becomes one blank, so a variable with nLength 3 reserves three blanks at
            // nPosition. Both template strings are stored without a header, which is only added
            // when a template is saved.
            sFilterStr = sFilterStr.Replace("<>", " ");
            m_JsonCfg.jsonModData = sFilterStr;
            m_JsonCfg.jsonData = sFilterStr;
            mainDataGrid.Items.Refresh();
            mainDataGrid.SelectedIndex = -1;
            #endregion
        }
        /// <summary>
        /// Maps the token type name to a type code and may change the item's text. The codes are 1
        /// for Int16 range, 2 for Int32 range, 6 beyond that, 3 for floats, 4 for non-empty
        /// strings, 5 for booleans and 0 otherwise. The names Int16, Int32 and Int64 map directly
        /// because the Integer branch rewrites sType to them.
        /// </summary>
        private int GetJsonDataType(JsonDataItem jsonItem)
        {
            int nType = 0;
            Int64 intVal = 0;
            double doubleVal = 0.0;

            switch (jsonItem.sType)
            {
                case "Integer":
                    {
                        // Texts of nine or more characters are parsed as Int64, so values beyond
                        // Int32 convert without overflow. For example, 123456789 lies above 32767
                        // and within Int32, giving type 2. A value too large for Int64 throws, and
                        // ResolveJsonData catches it.
                        if (jsonItem.sValue.Length >= 9)// INT32类型，JSON根据字符串长度区分
                        {
                            intVal = Convert.ToInt64(jsonItem.sValue);
                        }
                        else
                        {
                            intVal = Convert.ToInt32(jsonItem.sValue);
                        }

                        if ((intVal <= 32767) && (intVal >= -32768))
                        {
                            nType = 1;//INT16
                            jsonItem.sType = "Int16";
                        }
                        else if ((intVal <= 2147483647) && (intVal >= (-2147483647-1)))
                        {
                            nType = 2;//INT32
                            jsonItem.sType = "Int32";
                        }
                        else
                        {
                            nType = 6;//INT64
                            jsonItem.sType = "Int64";
                        }
                    }
                    break;
                case "Int16":
                    {
                        nType = 1;
                    }
                    break;
                case "Int32":
                    {
                        nType = 2;
                    }
                    break;
                case "Float":
                    {
                        // A whole-number float gets .0 appended, e.g. a value converted to 3
                        // becomes 3.0, and that is the text UpdateAllJsonData then searches for.
                        doubleVal = Convert.ToDouble(jsonItem.sValue);
                        if (doubleVal == (int)doubleVal)
                        {
                            jsonItem.sValue += ".0";
                        }
                        nType = 3;
                    }
                    break;
                case "String":
                    {
                        if (jsonItem.sValue == "")
                        {
                            nType = 0;// 无匹配，无效的
                        }
                        else
                        {
                            // Strings are stored with their quotes, so nLength and the template
                            // span include the quotes; an empty string is type 0 and gets no row.
                            jsonItem.sValue = '\"' + jsonItem.sValue + '\"';
                            nType = 4;
                        }
                    }
                    break;
                case "Boolean":
                    {
                        nType = 5;
                    }
                    break;
                case "Int64":
                    {
                        nType = 6;
                    }
                    break;
                default:
                    nType = 0;// 无匹配，无效的
                    break;
            }
            return nType;
        }
        /// <summary>
        /// Linear search of m_jsonData by exact path, used to keep the same path from being added
        /// twice.
        /// </summary>
        private bool bJsonItemContainsKey(string jsonKey)
        {
            JsonDataItem tmpItem;
            for (int i = 0; i < m_jsonData.Count; i++)
            {
                tmpItem = m_jsonData[i];
                if (tmpItem.sKey == jsonKey)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies each listed field into an existing object, shifting nPosition by npos and
        /// nStrOffset by nOff. This moves positions between a header-prefixed saved string and the
        /// header-free template. Fields not listed keep the destination's values.
        /// </summary>
        public static void CopyJsonDataItem(JsonDataItem jsonItemSrc,JsonDataItem jsonItemDes,int npos,int nOff)
        {
            jsonItemDes.nLength     = jsonItemSrc.nLength;
            jsonItemDes.nPosition   = jsonItemSrc.nPosition + npos; 
            jsonItemDes.nStrOffset  = jsonItemSrc.nStrOffset + nOff;
            jsonItemDes.nType       = jsonItemSrc.nType;
            jsonItemDes.nAddr       = jsonItemSrc.nAddr;
            jsonItemDes.nDataSet    = jsonItemSrc.nDataSet;
            jsonItemDes.Number      = jsonItemSrc.Number ;
            jsonItemDes.sName       = jsonItemSrc.sName;
            jsonItemDes.sKey        = jsonItemSrc.sKey;
            jsonItemDes.sType       = jsonItemSrc.sType;
            jsonItemDes.sValue      = jsonItemSrc.sValue;
            
        }
        #endregion

        #region 控件事件
        /// <summary>
        /// Empties the rows and the working template; with json_var empty, the add buttons refuse
        /// until the text is parsed again.
        /// </summary>
        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            this.m_jsonData.Clear();
            this.m_JsonCfg.jsonData = "";
            this.m_JsonCfg.json_var.Clear();
            mainDataGrid.Items.Refresh();
        }
        /// <summary>
        /// Saves the editor state as a new template. It allows at most 30 templates, 1 to 50 items,
        /// and at most 800 characters for header plus template. The header typed in the prompt
        /// (default J) goes in front of jsonData only, and each nPosition grows by its length, e.g.
        /// J moves 5 to 6.
        /// </summary>
        private void btAddJson_Click(object sender, RoutedEventArgs e)
        {
            const int JSON_KEY_MAX = 50;
            const int MQTT_PAYLOAD_MAX = 800;
            const int JSON_FRAM_MAX = 30;
            string sAddOff = "";

            if (m_pubCfg.Count >= JSON_FRAM_MAX)
            {
                MessageBox.Show("Json数据帧模板个数：" + JSON_FRAM_MAX.ToString());
                return;
            }
            if (m_JsonCfg.jsonData == null)
            {
                MessageBox.Show("Json数据错误。");
                return;
            }
            if ((m_JsonCfg.json_var.Count > JSON_KEY_MAX) || (m_JsonCfg.json_var.Count <= 0))
            {
                MessageBox.Show("Json数据帧配置key最大个数：" + JSON_KEY_MAX.ToString());
                return;
            }
            // The Visual Basic InputBox returns an empty string when it is cancelled, so
            // cancelling saves the template with no header.
            sAddOff = Microsoft.VisualBasic.Interaction.InputBox("在JSON帧前添加附加的头字符", "JSON帧头字符输入", "J");
            if (m_JsonCfg.jsonModData.Length + sAddOff.Length > MQTT_PAYLOAD_MAX)
            {
                MessageBox.Show("Json数据帧配置长度：" + MQTT_PAYLOAD_MAX.ToString());
                return;
            }

            JSON_COMFIG jsonCfg = new JSON_COMFIG();
            jsonCfg.json_var = new ObservableCollection<JsonDataItem>();

            jsonCfg.jsonModData = m_JsonCfg.jsonModData;    //修改后的数据格式，可解析
            jsonCfg.jsonData = sAddOff + m_JsonCfg.jsonModData;          //可发送的数据格式，不可解析
            jsonCfg.jsonDataSrc = m_JsonCfg.jsonDataSrc;    //原始模板格式，可解析

            // Items are copied into new objects, so the saved template shares no item objects with
            // the editor rows.
            for(int i = 0; i < m_JsonCfg.json_var.Count;i++)
            {
                JsonDataItem jsonItem = new JsonDataItem();
                JsonDataItem tmpJson = m_JsonCfg.json_var[i];
                CopyJsonDataItem(tmpJson, jsonItem, sAddOff.Length, 0);
                jsonCfg.json_var.Add(jsonItem);
            }

            // Number is the 1-based position in the list, kept in step by btDel_Click.
            jsonCfg.Number = m_pubCfg.Count + 1;
            m_pubCfg.Add(jsonCfg);
            DGJson.Items.Refresh();
            DGJson.SelectedIndex = -1;
            mainDataGrid.SelectedIndex = -1;
        }
        /// <summary>
        /// Works like btAddJson_Click, but with a fixed header J and no prompt. The 800 limit is
        /// checked on the template alone, and both nPosition and nStrOffset shift by 1.
        /// </summary>
        private void btAddTop_Click(object sender, RoutedEventArgs e)
        {
            const int JSON_KEY_MAX = 50;
            const int MQTT_PAYLOAD_MAX = 800;
            const int JSON_FRAM_MAX = 30;

            if (m_pubCfg.Count >= JSON_FRAM_MAX)
            {
                MessageBox.Show("Json数据帧模板个数：" + JSON_FRAM_MAX.ToString());
                return;
            }
            if (m_JsonCfg.jsonData == null)
            {
                MessageBox.Show("Json数据错误。");
                return;
            }
            if ((m_JsonCfg.json_var.Count > JSON_KEY_MAX) || (m_JsonCfg.json_var.Count <= 0))
            {
                MessageBox.Show("Json数据帧配置key最大个数：" + JSON_KEY_MAX.ToString());
                return;
            }
            if (m_JsonCfg.jsonModData.Length > MQTT_PAYLOAD_MAX)
            {
                MessageBox.Show("Json数据帧配置长度：" + MQTT_PAYLOAD_MAX.ToString());
                return;
            }

            JSON_COMFIG jsonCfg = new JSON_COMFIG();
            jsonCfg.json_var = new ObservableCollection<JsonDataItem>();

            jsonCfg.jsonData = "J" + m_JsonCfg.jsonModData;                //可发送的数据格式，不可解析
            jsonCfg.jsonDataSrc = m_JsonCfg.jsonDataSrc;    //原始模板格式，可解析
            jsonCfg.jsonModData = m_JsonCfg.jsonModData;    //修改后的数据格式，可解析

            for (int i = 0; i < m_JsonCfg.json_var.Count; i++)
            {
                JsonDataItem jsonItem = new JsonDataItem();
                JsonDataItem tmpJson = m_JsonCfg.json_var[i];
                CopyJsonDataItem(tmpJson, jsonItem, 1, 1);
                jsonCfg.json_var.Add(jsonItem);
            }

            jsonCfg.Number = m_pubCfg.Count + 1;
            m_pubCfg.Add(jsonCfg);
            DGJson.Items.Refresh();
            DGJson.SelectedIndex = -1;
            mainDataGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// Overwrites the template selected in DGJson after a confirmation and a header prompt. The
        /// three strings are replaced, and each editor item is copied by index into the saved item
        /// objects. The template's Number, nQos and nRetain stay as they were.
        /// </summary>
        private void btModify_Click(object sender, RoutedEventArgs e)
        {
            string sAddOff = "";

            const int MQTT_PAYLOAD_MAX = 800;
            if (DGJson.SelectedIndex < 0)
            {
                MessageBox.Show("未选中修改项。。。");
                return;
            }
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("是否要修改当前选中JSON数据帧？ 此操作不可逆！",
                                                                                    "警告", System.Windows.MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                if (m_JsonCfg.jsonData == null)
                {
                    MessageBox.Show("Json数据错误。");
                    return;
                }
                sAddOff =Microsoft.VisualBasic.Interaction.InputBox("在JSON帧前添加附加的头字符", "JSON帧头字符输入", "J");
                if (m_JsonCfg.jsonModData.Length + sAddOff.Length > MQTT_PAYLOAD_MAX)
                {
                    MessageBox.Show("Json数据帧配置最大长度：" + MQTT_PAYLOAD_MAX.ToString());
                    return;
                }

                // m_nCurJsonItem was set by DGJson_SelectionChanged for this same selection.
                JSON_COMFIG jsonCfg = m_pubCfg[m_nCurJsonItem];

                jsonCfg.jsonData = sAddOff + m_JsonCfg.jsonModData;            //可发送的数据格式，不可解析
                jsonCfg.jsonDataSrc = m_JsonCfg.jsonDataSrc;    //原始模板格式，可解析
                jsonCfg.jsonModData = m_JsonCfg.jsonModData;    //修改后的数据格式，可解析

                for (int i = 0; i < m_JsonCfg.json_var.Count; i++)
                {
                    JsonDataItem jsonOld = jsonCfg.json_var[i];
                    JsonDataItem jsonNew = m_JsonCfg.json_var[i];
                    CopyJsonDataItem(jsonNew, jsonOld, sAddOff.Length, 0);
                }
                DGJson.Items.Refresh();
                DGJson.SelectedIndex = -1;
                mainDataGrid.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Removes the selected template after confirmation and renumbers the rest 1, 2, 3 and so
        /// on, so that Number matches the position again.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            if (DGJson.SelectedIndex < 0)
            {
                MessageBox.Show("未选中删除项。。。");
                return;
            }
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("是否要删除当前选中JSON数据帧？ 此操作不可逆！", "警告", System.Windows.MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                m_pubCfg.RemoveAt(DGJson.SelectedIndex);
                for (int i = 0; i < m_pubCfg.Count; i++)
                {
                    JSON_COMFIG jsonCfg = m_pubCfg[i];
                    jsonCfg.Number = i+1;

                }
                DGJson.Items.Refresh();
            }
        }
        /// <summary>
        /// Empties the whole template list after confirmation; this is the collection taken from
        /// the network object in the constructor.
        /// </summary>
        private void btClearJson_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("是否要清空当前所有JSON数据帧？ 此操作不可逆！", "警告", System.Windows.MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                m_pubCfg.Clear();
                DGJson.Items.Refresh();
            }
        }

        /// <summary>
        /// Applies a length typed for the selected row. A constant's length cannot change and is
        /// restored. A variable accepts 1 to 255 and triggers a mode-1 layout, which rebuilds the
        /// template with the new number of blanks. The same value does nothing, and non-numbers or
        /// out-of-range values restore the old text.
        /// </summary>
        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            TextBox fileTxt = sender as TextBox;
            int nInitialLen = 0;
            int nData = 0;
            try
            {
                JsonDataItem jsonItem = m_jsonData[mainDataGrid.SelectedIndex];
                nInitialLen = jsonItem.nLength;
                string sFilePath = fileTxt.Text;
                nData = (Convert.ToInt32(sFilePath));
                if (jsonItem.nDataSet == 1)// 常量不可修改
                {
                    if (nInitialLen != nData)
                    {
                        MessageBox.Show("当前是常量，不可修改。。。");
                        fileTxt.Text = (jsonItem.nLength.ToString());
                    }
                    return;
                }
                if ((nInitialLen != nData) && (nData >= 1) && (nData <= 255))
                {
                    jsonItem.nLength = nData;
                    UpdateAllJsonData(1, mainDataGrid.SelectedIndex);

                }
                else if ((nData < 1) || (nData > 255))
                {
                    MessageBox.Show("数据长度设置错误,设置范围1~255。。。");
                    fileTxt.Text = (nInitialLen.ToString());
                }
            }
            catch
            {
                MessageBox.Show("数据长度设置错误。。。");
                fileTxt.Text = (nInitialLen.ToString());
            } 
        }
        /// <summary>
        /// Same pattern for the address, with a range of 40001 to 49999. The mode-1 layout then
        /// keeps the typed address for this row, and later variables keep theirs.
        /// </summary>
        private void txtAddr_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            TextBox fileTxt = sender as TextBox;
            int nInitialAddr = 0;
            int nData = 0;
            JsonDataItem jsonItem = new JsonDataItem();
            try
            {
                jsonItem = m_jsonData[mainDataGrid.SelectedIndex];
                nInitialAddr = jsonItem.nAddr;
                string sFilePath = fileTxt.Text;
                nData = (Convert.ToInt32(sFilePath));

                if (jsonItem.nDataSet == 1)// 常量不可修改
                {
                    if (nInitialAddr != nData)
                    {
                        MessageBox.Show("当前是常量，不可修改。。。");
                        fileTxt.Text = (jsonItem.nAddr.ToString());
                    }
                    return;
                }
                if ((nInitialAddr != nData) && (nData >= 40001) && (nData <= 49999))
                {
                    jsonItem.nAddr = nData;
                    UpdateAllJsonData(1, mainDataGrid.SelectedIndex);
                }
                else if ((nData < 40001) || (nData > 49999))
                {
                    MessageBox.Show("地址偏移设置错误,设置范围是40001~49999。。。");
                    fileTxt.Text = (nInitialAddr.ToString());
                }
            }
            catch
            {
                MessageBox.Show("地址偏移设置错误。。。");
                fileTxt.Text = (nInitialAddr.ToString());
            }
        }

        /// <summary>
        /// Toggles the selected row between constant (checked) and variable. A constant gets the
        /// character count of sValue as its length and address 0. A variable gets that count, plus
        /// one for types 1 to 3. Only a real change triggers a mode-2 layout, which gives the row
        /// the address after the nearest earlier variable; errors are ignored.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            int nInitialVal = 0;
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            try
            {
                JsonDataItem jsonItem = m_jsonData[mainDataGrid.SelectedIndex];
                nInitialVal = jsonItem.nDataSet;
                if (((CheckBox)sender).IsChecked == true)
                {
                    jsonItem.nDataSet = 1;
                    jsonItem.nLength = jsonItem.sValue.Length;
                    jsonItem.nAddr = 0;
                }
                else
                {
                    jsonItem.nDataSet = 0;
                    jsonItem.nLength = jsonItem.sValue.Length;
                    if ((jsonItem.nType >= 1) && (jsonItem.nType <= 3))
                    {
                        jsonItem.nLength += 1;
                    }
                }
                if (nInitialVal != jsonItem.nDataSet)
                {
                    UpdateAllJsonData(2, mainDataGrid.SelectedIndex);
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Sets the retain flag, 1 or 0, on the template last selected in DGJson. With none
        /// selected it does nothing, and any error, such as an index out of range, is ignored.
        /// </summary>
        private void ckSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_nCurJsonItem < 0)
            {
                return;
            }
            try
            {
                JSON_COMFIG jsonCfg = m_pubCfg[m_nCurJsonItem];

                if (((CheckBox)sender).IsChecked == true)
                {
                    jsonCfg.nRetain = 1;
                }
                else
                {
                    jsonCfg.nRetain = 0;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stores a QoS of 0 or 1 on the selected template; other values or non-numbers restore the
        /// previous value.
        /// </summary>
        private void txtQos_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DGJson.SelectedIndex < 0)
            {
                return;
            }
            TextBox fileTxt = sender as TextBox;
            int nInitialVal = 0;
            int nData = 0;
            try
            {
                JSON_COMFIG jsonCfg = m_pubCfg[m_nCurJsonItem];

                nInitialVal = jsonCfg.nQos;
                string sFilePath = fileTxt.Text;
                nData = (Convert.ToInt32(sFilePath));

                if (nData > 1 || nData < 0)
                {
                    MessageBox.Show("JSON数据的Qos等级,设置范围为0~1。。。");
                    fileTxt.Text = (nInitialVal.ToString());
                    return;
                }
                jsonCfg.nQos = nData;
            }
            catch
            {
                MessageBox.Show("JSON数据的Qos等级设置错误。。。");
                fileTxt.Text = (nInitialVal.ToString());
            }
        }
        /// <summary>
        /// Only closes the window; template edits were already made in m_pubCfg, and nothing is
        /// copied back here.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
