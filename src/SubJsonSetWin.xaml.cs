/*
 * Edits a list of JSON leaf values laid out at consecutive addresses from a base address. The
 * constructor copies EBoxMainWindow.m_mqttNet.subCfg into m_JsonCfg, whose sub_var is the grid's
 * m_jsonData, so editing happens on a copy. Resolving parses pasted JSON, gathers new leaves,
 * rejects the batch if a key exceeds 20 characters, appends the rest, sorts by name and reassigns
 * positions. OK copies the list back, and closing without OK discards the edits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.IO.Ports;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Net.NetworkInformation;
using System.IO;
using EBOX;



namespace EBOX
{
    /// <summary>
    /// SubJsonSetWin.xaml 的交互逻辑
    /// </summary>
    public partial class SubJsonSetWin : Window
    {
        private int m_KeyMaxLen = 0;


        private FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Bound to the grid and also used as m_JsonCfg.sub_var, so grid edits and config edits hit
        /// the same collection.
        /// </summary>
        ObservableCollection<JsonDataItem> m_jsonData = new ObservableCollection<JsonDataItem>();
        /// <summary>
        /// Staging list for one parse: cleared before each traversal and merged into m_jsonData
        /// only when the key-length check passes.
        /// </summary>
        private ObservableCollection<JsonDataItem> m_SubjsonData = new ObservableCollection<JsonDataItem>();
        JsonDataItem m_curJsonItem = new JsonDataItem();
        MQTT_SUBCONFIG m_JsonCfg = new MQTT_SUBCONFIG();

        private int m_nCurItem = -1;

        private string[] sStatus = new string[2];
        private string[] sDataType = new string[6];
        private string[] sDesType = new string[6];
               
        private string[] sFuncType = new string[2];

        public SubJsonSetWin()
        {
            // Must run before CopySubJsonData, which skips the items when the destination list is
            // null.
            m_JsonCfg.sub_var = m_jsonData;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            // Copies items into new objects, so edits here leave the main configuration untouched
            // until OK.
            CopySubJsonData(EBoxMainWindow.m_mqttNet.subCfg, m_JsonCfg);

            List<City> sss = new List<City>();
            sss.Add(new City() { Name = sStatus[0], Value = 1 });
            sss.Add(new City() { Name = sStatus[1], Value = 2 });

            mainDataGrid.ItemsSource = m_jsonData;
            mainDataGrid.CanUserAddRows = false;
            mainDataGrid.CanUserSortColumns = false;

            UpdateFrameData();
        }

        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            { return; }
            m_nCurItem = mainDataGrid.SelectedIndex;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            this.ResizeMode = ResizeMode.NoResize; 
           
        }

        private void btResolve_Click(object sender, RoutedEventArgs e)
        {
            if (ResolveJsonData())
            {
                MessageBox.Show("解析完成。。。");
            }
        }

        private bool ResolveJsonData()
        {
            string sJson = "";
            
            // Line breaks are stripped and the flattened text is put back into the box.
            sJson = txtSrcJson.Text.Replace("\n", "");
            sJson = sJson.Replace("\r", "");

            txtSrcJson.Text = sJson;

            try
            {
                if(MQTTNet.IsDataValue(txtAddr.Text) == false)
                {
                    return false;
                }
                m_JsonCfg.u16_RegBaseAddr = Convert.ToInt32(txtAddr.Text);

                // The empty check comes first so Substring cannot throw; leading whitespace before
                // { or [ also fails this check.
                if ((sJson == "") || ((sJson.Substring(0,1) != "{") && (sJson.Substring(0,1) != "[")))
                {
                    MessageBox.Show("JSON数据存在问题。");
                    return false;
                }

                // Rewrites capitalised boolean literals to JSON's lowercase form; the replacement
                // also applies inside string values and keys.
                sJson = sJson.Replace("True", "true");
                sJson = sJson.Replace("TRUE", "true");
                sJson = sJson.Replace("FALSE", "false");
                sJson = sJson.Replace("False", "false");

                JToken json = JsonConvert.DeserializeObject<JToken>(sJson);

                m_JsonCfg.u16_keyType = 0;
                m_SubjsonData.Clear();
                JsonValueTraverse(json);

                // IsJsonKeysErr returns true when every key fits in 20 characters; on failure
                // nothing is added to m_jsonData.
                if(IsJsonKeysErr() == false)
                {
                    MessageBox.Show("数据存在键值超过20字节的长度。");
                    return false;
                }

                // New leaves are appended after existing rows; keys already in m_jsonData were
                // skipped during traversal, so parsing twice adds only new keys.
                for (int n = 0; n < m_SubjsonData.Count; n++)
                {
                    JsonDataItem item = m_SubjsonData[n];
                    m_jsonData.Add(item);
                }

                UpdateJsonData();

                return true;

            }
            catch 
            {                
                // Invalid JSON, an address Convert.ToInt32 rejects, or an integer too large for
                // Int64 all end here.
                MessageBox.Show("JSON数据解析失败。。。");
                return false;
            }


        }

        /// <summary>
        /// Depth-first walk that visits every node's children; only leaf JValues become items,
        /// keyed by their JSON path. Example: {"a":{"b":5}} yields one item with key and name a.b,
        /// value 5, type Int16 and length 1.
        /// </summary>
        public void JsonValueTraverse(JToken json)
        {
            string locationValue;
            if (!json.HasValues && json is JValue)
            {
                locationValue = Convert.ToString(json.Value<object>());
                if(bJsonItemContainsKey(json.Path) == false)
                {
                    JsonDataItem item = new JsonDataItem();
                    item.sKey = json.Path;
                    item.sName = json.Path;
                    item.sValue = locationValue;
                    item.sType = json.Type.ToString();

                    item.nType = GetJsonDataType(item);

                    item.nLength = GetJsonDataLen(item.nType, item.sValue);

                    // Types outside 1..6, such as null values or dates, map to 0 and are dropped.
                    if (item.nType >= 1 && item.nType <= 6)
                    {
                        m_SubjsonData.Add(item);
                    }
                }
            }
            foreach (var child in json.Children())
            {
                JsonValueTraverse(child);
            }
        }



        /// <summary>
        /// Finds each item's character offset in the source text by a case-insensitive search for
        /// its value after the previous match. Example: in {"a":"x","b":"y"} the quoted "x" is
        /// found at 5, giving offset 5; the search resumes at 8 and finds "y" 5 characters later,
        /// giving 13. A value not found gets length 0 and does not advance the search.
        /// </summary>
        private void UpdateAllJsonData()
        {
            int nLength = 0;
            int pos = 0;
            int nSum = 0;
            string sSrc = "";

            //计算系列位置
            sSrc = txtSrcJson.Text;

            nLength = 0;
            for (int n = 0; n < m_jsonData.Count; n++)
            {
                JsonDataItem item = m_jsonData[n];
                pos = sSrc.ToLower().IndexOf(item.sValue.ToLower());
                if (pos == -1)
                {
                    item.nLength = 0;
                    continue;
                }
                nSum += pos;
                item.nStrOffset = nSum;
                nSum += item.sValue.Length;

                pos = pos + item.sValue.Length;
                sSrc = sSrc.Substring(pos, sSrc.Length - pos);
            }
            UpdateJsonData();
        }

        /// <summary>
        /// Maps Json.NET's token type name to an eIOnType value, narrowing Integer to the smallest
        /// of Int16, Int32 or Int64 and rewriting sType to match. Example: "40000" has fewer than 9
        /// characters, parses as Int32, exceeds 32767 and becomes Int32 (2); a 10-digit value is
        /// parsed as Int64 because it may not fit Int32.
        /// </summary>
        private int GetJsonDataType(JsonDataItem jsonItem)
        {
            int type = 0;
            Int64 value = 0;

            switch (jsonItem.sType)
            {
                case "Integer":
                    if (jsonItem.sValue.Length >= 9)
                    {
                        value = Convert.ToInt64(jsonItem.sValue);
                    }
                    else
                    {
                        value = Convert.ToInt32(jsonItem.sValue);
                    }

                    if ((value <= 32767) && (value >= -32768))
                    {
                        type = (int)eIOnType.eINT16;
                        jsonItem.sType = "Int16";
                    }
                    else if ((value <= 2147483647) && (value >= -2147483648))
                    {
                        type = (int)eIOnType.eINT32;
                        jsonItem.sType = "Int32";
                    }
                    else
                    {
                        type = (int)eIOnType.eINT64;
                        jsonItem.sType = "Int64";
                    }
                    break;
                case "Int16":
                    type = (int)eIOnType.eINT16;
                    break;
                case "Int32":
                    type = (int)eIOnType.eINT32;
                    break;
                case "Float":
                    type = (int)eIOnType.eFLOAT;
                    break;
                case "String":
                    // Wraps the value in quotes in place, so the quotes count toward its length
                    // and are part of the text UpdateAllJsonData searches for.
                    jsonItem.sValue = '"' + jsonItem.sValue + '"';
                    type = (int)eIOnType.eSTRING;
                    break;
                case "Boolean":
                    type = (int)eIOnType.eBOOL;
                    break;
                case "Int64":
                    type = (int)eIOnType.eINT64;
                    break;
                default:
                    type = 0;
                    break;
            }
            return type;
        }


        private bool bJsonItemContainsKey(string jsonKey)
        {
            for (int n = 0; n < m_jsonData.Count; n++)
            {
                JsonDataItem jsonItem = m_jsonData[n];
                if (jsonItem.sKey == jsonKey)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when the longest key, counted in characters, is 20 or less; an empty list
        /// gives 0 and passes.
        /// </summary>
        private bool IsJsonKeysErr()
        {
            m_KeyMaxLen = 0;
            for (int n = 0; n < m_SubjsonData.Count; n++)
            {
                JsonDataItem jsonItem = m_SubjsonData[n];
                if (m_KeyMaxLen < jsonItem.sKey.Length)
                {
                    m_KeyMaxLen = jsonItem.sKey.Length;
                }
            }
            if (m_KeyMaxLen > 20)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Bubble sort of m_jsonData by sName, comparing characters by code; when one name is a
        /// prefix of the other they stay put. Example: b ahead of a.x is swapped, a ahead of a.b is
        /// not. Addresses are reassigned afterwards.
        /// </summary>
        private void UpdateJsonData()
        {
            int m = 0;
            int n = 0;
            int i = 0;
            int len = 0;

            JsonDataItem jsonItemLeft;
            JsonDataItem jsonItemRight;
            char[] name = new char[40];
            char[] name1 = new char[40];

            for (m = m_jsonData.Count - 1; m > 0; m--)
            {
                for (n = 0; n < m; n++)
                {
                    jsonItemLeft = m_jsonData[n];
                    jsonItemRight = m_jsonData[n + 1];

                    name = jsonItemLeft.sName.ToCharArray(0, jsonItemLeft.sName.Length);
                    name1 = jsonItemRight.sName.ToCharArray(0, jsonItemRight.sName.Length);
                    len = Math.Min(name.Length, name1.Length);

                    for (i = 0; i < len; ++i)
                    {
                        if (name[i] < name1[i])//如果前一个数大于后一个数则交换
                            break;
                        else if (name[i] == name1[i])
                        {
                            continue;
                        }
                        else if (name[i] > name1[i])
                        {
                            // Swaps the items' contents, not the objects, so the collection raises
                            // no change event; UpdateJsonDataAddr refreshes the grid.
                            ChangeJsonitem(jsonItemLeft, jsonItemRight);
                            break;
                        }
                    }
                }
            }
            UpdateJsonDataAddr();
        }

        /// <summary>
        /// Exchanges ten fields through a temporary item; a field added to JsonDataItem must be
        /// added to all three blocks to move with its row.
        /// </summary>
        private void ChangeJsonitem(JsonDataItem jsonItemSrc, JsonDataItem jsonItemDes)
        {
           
            JsonDataItem temp = new JsonDataItem();
            temp.sName = jsonItemSrc.sName;
            temp.sKey= jsonItemSrc.sKey;
            temp.sValue = jsonItemSrc.sValue;
            temp.Number = jsonItemSrc.Number;
            temp.nLength = jsonItemSrc.nLength;
            temp.nPosition = jsonItemSrc.nPosition;
            temp.nStrOffset = jsonItemSrc.nStrOffset;
            temp.nType = jsonItemSrc.nType;
            temp.sType = jsonItemSrc.sType;
            temp.nkeyType = jsonItemSrc.nkeyType;

            jsonItemSrc.sName = jsonItemDes.sName;
            jsonItemSrc.sKey = jsonItemDes.sKey;
            jsonItemSrc.sValue = jsonItemDes.sValue;
            jsonItemSrc.Number = jsonItemDes.Number;
            jsonItemSrc.nLength = jsonItemDes.nLength;
            jsonItemSrc.nPosition = jsonItemDes.nPosition;
            jsonItemSrc.nStrOffset = jsonItemDes.nStrOffset;
            jsonItemSrc.nType = jsonItemDes.nType;
            jsonItemSrc.sType = jsonItemDes.sType;
            jsonItemSrc.nkeyType = jsonItemDes.nkeyType;

            jsonItemDes.sName = temp.sName;
            jsonItemDes.sKey = temp.sKey;
            jsonItemDes.sValue = temp.sValue;
            jsonItemDes.Number = temp.Number;
            jsonItemDes.nLength = temp.nLength;
            jsonItemDes.nPosition = temp.nPosition;
            jsonItemDes.nStrOffset = temp.nStrOffset;
            jsonItemDes.nType = temp.nType;
            jsonItemDes.sType = temp.sType;
            jsonItemDes.nkeyType = temp.nkeyType;
        }
        

        /// <summary>
        /// Invalid address text is replaced by the last stored base and positions stay as they
        /// were. Otherwise positions run consecutively: base 100 with lengths 1, 2 and 5 gives 100,
        /// 101 and 103, and Number becomes 1, 2, 3.
        /// </summary>
        private void UpdateJsonDataAddr()
        {
            int len = 0;
            if (MQTTNet.IsDataValue(txtAddr.Text) == false)
            {
                txtAddr.Text = Convert.ToString(m_JsonCfg.u16_RegBaseAddr);
                return;
            }

            m_JsonCfg.u16_RegBaseAddr = Convert.ToInt32(txtAddr.Text);


            
            for (int n = 0; n < m_jsonData.Count; n++)
            {
                JsonDataItem jsonItem = m_jsonData[n];

                jsonItem.nPosition = m_JsonCfg.u16_RegBaseAddr + len;

                len += jsonItem.nLength;
                jsonItem.Number = n + 1;
            }
            // Contents changed in place, so the grid must be refreshed explicitly; the selection
            // is cleared afterwards.
            mainDataGrid.Items.Refresh();
            mainDataGrid.SelectedIndex = -1;

        }

        public void UpdateFrameData()
        {
            txtAddr.Text = Convert.ToString(m_JsonCfg.u16_RegBaseAddr);
            mainDataGrid.Items.Refresh();
            m_nCurItem = -1;
        }

        /// <summary>
        /// Returns each type's address span: 1 for Int16 and Boolean, 2 for Int32 and Float, 4 for
        /// Int64, and for strings the byte count in Encoding.Default plus 1. Example: "ab", already
        /// quoted to 4 characters, gives 5 under a single-byte encoding.
        /// </summary>
        private int GetJsonDataLen(int nType, string sData)
        {
            int len = 0;

            switch (nType)
            {
                case (int)eIOnType.eINT16:
                    len = 1;
                    break;
                case (int)eIOnType.eINT32:
                case (int)eIOnType.eFLOAT:

                    len = 2;
                    break;
                case (int)eIOnType.eSTRING:
                    len = Encoding.Default.GetBytes(sData).Length + 1;
                    break;
                case (int)eIOnType.eBOOL:
                    len = 1;
                    break;
                case (int)eIOnType.eINT64:
                    len = 4;
                    break;

                default:
                    len = 0;
                    break;
            }
            return len;
        }

        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            // Also empties m_JsonCfg.sub_var, the same collection; the main configuration changes
            // only on OK.
            m_jsonData.Clear();
            mainDataGrid.Items.Refresh();
        }

        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {

            // Edits the selected row's length; the index maps straight to m_jsonData because
            // column sorting is disabled.
            if (mainDataGrid.SelectedIndex < 0)
            { return; }

            TextBox tb = sender as TextBox;

            try
            {
                string sText = (sender as TextBox).Text;

                JsonDataItem jsonItem = m_jsonData[mainDataGrid.SelectedIndex];
                jsonItem.nLength = Convert.ToInt32(sText);
                UpdateJsonDataAddr();
            }
            catch
            {
                // A non-numeric entry resets the box and shows a message without changing the
                // item.
                tb.Text = Convert.ToString(m_curJsonItem.nLength);
                MessageBox.Show("数据长度设置错误。。。");
            }
           
        }



        private void btOk_Click(object sender, RoutedEventArgs e)
        {

            int maxjsonlen = 40;
            // More than 40 items blocks saving and keeps the window open.
            if (m_JsonCfg.sub_var.Count > (maxjsonlen))
            {
                MessageBox.Show("订阅最多250个变量，当前超出范围。");
                return;
            }

            // Writes the edited list back; only the base address and items are copied.
            CopySubJsonData(m_JsonCfg, EBoxMainWindow.m_mqttNet.subCfg);

            this.Close();
        }


        /// <summary>
        /// Always copies the base address; items are copied as new objects only when both lists
        /// exist, after the destination is cleared, so source and destination must be different
        /// collections or the items are lost. nkeyType is set explicitly after
        /// PubJsonSetWin.CopyJsonDataItem.
        /// </summary>
        private void CopySubJsonData(MQTT_SUBCONFIG srcSubCfg, MQTT_SUBCONFIG desSubCfg)
        {
            desSubCfg.u16_RegBaseAddr = srcSubCfg.u16_RegBaseAddr;
            if ((desSubCfg.sub_var != null) && (srcSubCfg.sub_var != null))
            {
                desSubCfg.sub_var.Clear();
                for (int i = 0; i < srcSubCfg.sub_var.Count; i++)
                {
                    JsonDataItem item = new JsonDataItem();
                    PubJsonSetWin.CopyJsonDataItem(srcSubCfg.sub_var[i], item, 0, 0);
                    item.nkeyType = srcSubCfg.sub_var[i].nkeyType;
                    desSubCfg.sub_var.Add(item);
                }
            }
        }


        private void txtAddr_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateJsonDataAddr();
        }

        /// <summary>
        /// Return applies the address immediately, just as leaving the box does.
        /// </summary>
        private void txtAddr_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateJsonDataAddr();
            }
        }
    }
}
