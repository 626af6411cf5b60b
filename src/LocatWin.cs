/*
 * Runs a WPF window for editing the data-mapping rows that EBoxMainWindow.GetDataItem returns for
 * m_nType. The user picks a read or write direction, a data type, a destination type, offsets and
 * a count. GetFrameDataPara checks these and puts them into the working item m_nCurDataItem, which
 * is then added, inserted, modified or pasted into the row collection. The combo-box handlers and
 * UpdateDataInfo keep the type lists, labels and default counts in step with the chosen direction.
 * After every edit, UpdateFrameData fetches the rows again, rebuilds the grid, and resets the
 * selection, paste and tick-box state. Navigation buttons set InfoFlag.m_nCloseFlag so the next
 * close skips the EBoxMainWindow.CloseWindow check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Microsoft.Win32;
using System.ComponentModel;



namespace EBOX
{
    /// <summary>
    /// LocatWin.xaml 的交互逻辑
    /// </summary>
    public partial class LocatWin : Window
    {
        /// <summary>
        /// Selects which data set this window reads and writes through EBoxMainWindow (GetDataItem,
        /// UpdateFrameNum, GetReportItem).
        /// </summary>
        public static int m_nType = 5;
        /// <summary>
        /// Working item built from the form fields; it is never stored itself, only used as the
        /// source when a new or existing row is filled through CopyFrameData.
        /// </summary>
        private FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Set to 1 by btCopy_Click, which switches btInsert to paste mode. It is static, so the
        /// value is shared by every LocatWin instance. UpdateFrameData resets it to 0, so a copy
        /// can be pasted only until the next refresh.
        /// </summary>
        public static int m_nCopyFlag = 0;
        ObservableCollection<LocatDisplayAllItem> m_displayData = new ObservableCollection<LocatDisplayAllItem>();
        ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();
        ObservableCollection<FrameDataItem> m_CopyData = new ObservableCollection<FrameDataItem>();
        /// <summary>
        /// Index of the highlighted grid row, or -1 when there is none. Because grid rows are built
        /// one per frame in order, this index is also the index into m_FrameData.
        /// </summary>
        int m_nCurItem = -1;
        string[] sStatus = new string[2];
        string[] sDataType = new string[6];
        string[] sDesType = new string[6];
        string[] sFuncType = new string[2];
        /// <summary>
        /// These lists back comboxDataType and comboxSource. They are plain lists, so after they
        /// are refilled the combo boxes must be told to refresh. Only the item order matters,
        /// because the code stores SelectedIndex and not City.Value.
        /// </summary>
        List<City> lDataType = new List<City>();
        List<City> lDesType = new List<City>();
        /// <summary>
        /// Current state of the select-all toggle: 1 means all rows ticked, 0 means not. It is
        /// still 0 when the constructor applies it, so opening the window clears every tick.
        /// </summary>
        int m_nSelectFlag;

        public LocatWin()
        {
            // sStatus is indexed by a row's nStatus, so status codes are 0 for read and 1 for
            // write.
            sStatus[0] = "读";
            sStatus[1] = "写";

            // Type names. Indices 0 to 2 are the read-mode destination types, and indices 4 and 5
            // are the write-mode data types. Index 3 is not used by the code shown.
            sDataType[0] = "DI";
            sDataType[1] = "AI";
            sDataType[2] = "AI32";
            sDataType[3] = "4XXXX";
            sDataType[4] = "MDO";
            sDataType[5] = "MAO";

            InfoFlag.m_nDataInfoFlag = 0;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();

            List<City> lstStage = new List<City>();
            // The direction combo lists read then write, so its SelectedIndex matches the nStatus
            // codes 0 and 1.
            lstStage.Add(new City
            {
                Name = sStatus[0],
                Value = 1
            });

            lstStage.Add(new City
            {
                Name = sStatus[1],
                Value = 2
            });
            comboxFrameType.ItemsSource = lstStage;
            comboxFrameType.SelectedIndex = 0;

            comboxDataType.ItemsSource = lDataType;
            comboxSource.ItemsSource = lDesType;

            mainDataGrid.ItemsSource = m_displayData;
            mainDataGrid.CanUserAddRows = false;
            mainDataGrid.CanUserSortColumns = false;

           
            // Offsets and the count start at 1, which is the smallest value GetFrameDataPara
            // accepts.
            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nDataOff = 1;
            m_nCurDataItem.nStation = 1;
            m_nCurDataItem.nNumber = 1;
            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
            txtDataNum.Text = m_nCurDataItem.nNumber.ToString();

            // Loads the stored rows for this type and clears their tick flags before the first
            // grid build.
            this.m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            for(int i = 0;i < m_FrameData.Count;i++)
            {
                FrameDataItem tmpItem = m_FrameData[i];
                tmpItem.nSelectFlag = m_nSelectFlag;
            }
            UpdateDataInfo();
            UpdateFrameData();

        }

        /// <summary>
        /// Copies the clicked row back into the form. A negative index, as when nothing is
        /// selected, is ignored so that m_FrameData is never indexed with -1.
        /// </summary>
        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            m_nCurItem = mainDataGrid.SelectedIndex;
            FrameDataItem item = m_FrameData[m_nCurItem];
            SetFrameDataPara(item);
        }

        /// <summary>
        /// Rebuilds the type lists and labels for the direction chosen in comboxFrameType. Write
        /// mode (1) offers MDO/MAO as data types and 0XXXX/4XXXX as sources. Read mode (0) offers
        /// 0XXXX/4XXXX as data types and DI/AI/AI32 as destinations. Both selections are then reset
        /// to index 0.
        /// </summary>
        void UpdateDataInfo()
        {
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex ;
           
            lDataType.Clear();
            lDesType.Clear();
            m_nCurDataItem.nDataFormat = 0;
            if (m_nCurDataItem.nStatus == 1)
            {
                label4.Content = "云端类型";
                label7.Content = "云端偏移";
                label5.Content = "网关类型"; 
                label8.Content = "网关偏移";

                lDataType.Add(new City
                {
                    Name = sDataType[4],
                    Value = 1
                });

                lDataType.Add(new City
                {
                    Name = sDataType[5],
                    Value = 2
                });

                m_nCurDataItem.nDesType = 0;
                lDesType.Add(new City
                {
                    Name = "0XXXX",
                    Value = 1
                });

                lDesType.Add(new City
                {
                    Name = "4XXXX",
                    Value = 2
                });
            }
            else
            {
                label4.Content = "网关类型"; 
                label7.Content = "网关偏移";
                label5.Content = "上云类型";
                label8.Content = "上云偏移";
                lDataType.Add(new City
                {
                    Name = "0XXXX",
                    Value = 1
                });

                lDataType.Add(new City
                {
                    Name = "4XXXX",
                    Value = 2
                });

                m_nCurDataItem.nDataFormat = 0;
                lDesType.Add(new City
                {
                    Name = sDataType[0],
                    Value = 1
                });

                lDesType.Add(new City
                {
                    Name = sDataType[1],
                    Value = 2
                });

                lDesType.Add(new City
                {
                    Name = sDataType[2],
                    Value = 3
                });

            }
            // List<City> raises no change notifications, so the combo boxes would keep showing the
            // old items without these refresh calls.
            comboxDataType.Items.Refresh();
            comboxSource.Items.Refresh();
            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;

            comboxDataType.SelectedIndex = m_nCurDataItem.nDataType;
            comboxSource.SelectedIndex = m_nCurDataItem.nDesType ;
        }

        private void comboxFrameType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;

            // In write mode the source offset box is turned on and reset to 1. In read mode it is
            // cleared and turned off, because read rows do not use nDesOff.
            if (m_nCurDataItem.nStatus == 1)
            {
                m_nCurDataItem.nDesOff = 1;
                txtDataNum.Text = "1";
                m_nCurDataItem.nNumber = 1;
                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                txtSourcePos.IsEnabled = true;
                label9.Content = "数据来源个数";
            }
            else
            {
                txtDataNum.Text = "1";
                txtSourcePos.Text = "";
                txtSourcePos.IsEnabled = false;
                label9.Content = "上云个数";
            }
            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;

            // Called last so the type lists match the new direction before any further selection.
            UpdateDataInfo();
        }

        /// <summary>
        /// In read mode, picking a data type also sets a matching destination and count. 0XXXX goes
        /// to DI with a count of 16, and 4XXXX goes to AI with a count of 1. Other indices,
        /// including -1, leave the values unchanged. Write mode keeps whatever the user entered.
        /// </summary>
        private void comboxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_nCurDataItem.nDataType = comboxDataType.SelectedIndex;
            if (m_nCurDataItem.nStatus == 0)  //读命令
            {
                switch (m_nCurDataItem.nDataType)
                {
                    case 0:
                        {
                            m_nCurDataItem.nNumber = 16;
                            m_nCurDataItem.nDesType = 0;
                        }
                        break;

                    case 1:
                        {
                            m_nCurDataItem.nNumber = 1;
                            m_nCurDataItem.nDesType = 1;
                        }
                        break;
                }
                // Selecting the destination here also runs comboxSource_SelectionChanged, whose
                // code picks the same 16-or-1 count from the destination index.
                comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
            }
        }

        /// <summary>
        /// Counts the rows whose tick flag is 1. It returns 0 for an empty list.
        /// </summary>
        int SelectFrameNum()
        {
            int nNum = 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem item = m_FrameData[i];
                if (item.nSelectFlag == 1)
                {
                    nNum++;
                }
            }
            return nNum;
        }

        /// <summary>
        /// Flips the select-all state, applies it to every row and relabels the button.
        /// UpdateFrameData then works out the state again from the actual ticks.
        /// </summary>
        private void btAll_Click(object sender, RoutedEventArgs e)
        {
            this.m_nSelectFlag = (this.m_nSelectFlag == 0) ? 1 : 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem tmpItem = m_FrameData[i];
                tmpItem.nSelectFlag = m_nSelectFlag;
            }

            if (m_nSelectFlag > 0)
            {
                this.btAll.Content = "取消全选";
            }
            else
            {
                this.btAll.Content = "全选";
            }
            this.UpdateFrameData();
        }
        /// <summary>
        /// Removes ticked rows. It walks from the end so that each RemoveAt only shifts rows
        /// already visited. For example, with ticks at 1 and 3, index 3 is removed first and index
        /// 1 stays valid.
        /// </summary>
        void DelSelectFrame()
        {
            int nNum = 0;
            nNum = m_FrameData.Count;
            for (int i = nNum - 1; i >= 0; i--)
            {
                FrameDataItem item = m_FrameData[i];
                if (item.nSelectFlag == 1)
                {
                    m_FrameData.RemoveAt(i);
                }
            }
            this.m_nSelectFlag = 0;
        }

        /// <summary>
        /// Acts on the highlighted row (m_nCurItem), not on the checkbox's own row, and returns
        /// when none is highlighted. The checkbox state is applied to the whole group that row
        /// belongs to.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            int nFlag = 0;
            int nFrameNum = 0;
            int nItemID = 0;
            int nNum = 0;
            if (m_nCurItem < 0)
            {
                return;
            }
            if (((CheckBox)sender).IsChecked == true)
            {
                nFlag = 1;
            }
            else
            {
                nFlag = 0;
            }

            FrameDataItem item = m_FrameData[m_nCurItem];
            // The high byte holds the group size and the low byte holds this row's 1-based place
            // in the group. For example, 257 (0x0101) gives a size of 1 and a place of 1, so only
            // this row changes. A value of 0x0302 gives a size of 3 and a place of 2, so the group
            // starts one row above.
            nFrameNum = (item.nFrameFlags >> 8) & 0xFF;
            nItemID = item.nFrameFlags & 0xFF;
            nNum = m_nCurItem - (nItemID - 1);
            nItemID = 0;
            while (nItemID < nFrameNum)
            {
                item = m_FrameData[nNum + nItemID];
                item.nSelectFlag = nFlag;
                nItemID++;
            }
            UpdateFrameData();
        }

        /// <summary>
        /// Appends rows built from the form. It stops if validation fails.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            int nNum = 1;
            FrameDataItem newItem = new FrameDataItem();
            if (GetFrameDataPara() == false)
            {
                return;
            }
            // In write mode, a count of N becomes N single-value rows with consecutive offsets.
            // With data type 1, destination 0 and both offsets at 1, three rows get offsets (1,1),
            // (2,17) and (3,33). m_nCurDataItem keeps the advanced offsets afterwards, but the
            // text boxes are not updated.
            if (m_nCurDataItem.nStatus == 1)
            {
                nNum = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                while (nNum > 0)
                {
                    m_nCurDataItem.nFrameFlags = 257;
                    m_nCurDataItem.nDIDataFlag = 1;
                    m_nCurDataItem.nDIOffFlag = 1;
                    m_nCurDataItem.nCopyFlags = 1;
                    m_nCurDataItem.nHandFlags = 0;

                    // Stores the new row's 1-based position, which is the count before adding plus
                    // 1.
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    newItem = new FrameDataItem();
                    EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                    m_FrameData.Add(newItem);
                    nNum -= 1;
                    m_nCurDataItem.nNumber = 1;
                    m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                    {
                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                    }
                    else
                    {
                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                    }
                }
            }
            else
            {
                // In read mode, one row keeps the whole count, as checked by GetFrameDataPara.
                m_nCurDataItem.nFrameFlags = 257;
                m_nCurDataItem.nDIDataFlag = 1;
                m_nCurDataItem.nDIOffFlag = 1;
                m_nCurDataItem.nCopyFlags = 1;
                m_nCurDataItem.nHandFlags = 0;

                m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                newItem = new FrameDataItem();
                EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                m_FrameData.Add(newItem);
            }
            UpdateFrameData();
        }

        /// <summary>
        /// Inserts before the highlighted row, which moves down. In paste mode it inserts the
        /// copied row and skips validation. Otherwise it inserts rows built from the form in the
        /// same way as btAdd_Click.
        /// </summary>
        private void btInsert_Click(object sender, RoutedEventArgs e)
        {
            int nNum = 0;
            int i = 0;
            if (this.m_nCurItem < 0)  //没有选中项
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem newItem = new FrameDataItem();

            if (m_nCopyFlag == 1)
            {
                // m_CopyData holds exactly one item while m_nCopyFlag is 1, because btCopy_Click
                // clears it and then adds one.
                FrameDataItem tmpItem = m_CopyData[0];

                newItem = new FrameDataItem();
                EBoxMainWindow.CopyFrameData(newItem, tmpItem);
                m_FrameData.Insert(m_nCurItem, newItem);
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateFrameData();
                return;
            }

            if (GetFrameDataPara() == false)
            {
                return;
            }
            if (m_nCurDataItem.nStatus == 1)
            {
                nNum = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                i = 0;
                while (nNum > 0)
                {
                    m_nCurDataItem.nFrameFlags = 257;
                    m_nCurDataItem.nDIDataFlag = 1;
                    m_nCurDataItem.nDIOffFlag = 1;
                    m_nCurDataItem.nCopyFlags = 1;
                    m_nCurDataItem.nHandFlags = 0;

                    newItem = new FrameDataItem();
                    EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                    // Inserting at m_nCurItem + i keeps the generated rows in ascending offset
                    // order, all ahead of the originally selected row.
                    m_FrameData.Insert(m_nCurItem + i, newItem);
                    nNum -= 1;
                    i++;
                    m_nCurDataItem.nNumber = 1;
                    m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                    {
                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                    }
                    else
                    {
                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                    }
                }
            }
            else
            {
                m_nCurDataItem.nFrameFlags = 257;
                m_nCurDataItem.nDIDataFlag = 1;
                m_nCurDataItem.nDIOffFlag = 1;
                m_nCurDataItem.nCopyFlags = 1;
                m_nCurDataItem.nHandFlags = 0;

                newItem = new FrameDataItem();
                EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                m_FrameData.Insert(m_nCurItem, newItem);
            }
            // Position numbers are not set here, unlike in btAdd_Click. The code leaves them to
            // EBoxMainWindow.UpdateFrameNum.
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateFrameData();
        }

        /// <summary>
        /// Saves a separate FrameDataItem copy of the highlighted row and switches btInsert to
        /// paste mode. The copy lasts only until the next UpdateFrameData.
        /// </summary>
        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_nCurItem < 0)  //没有选中项
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem tmpItem = m_FrameData[m_nCurItem];
            this.m_CopyData.Clear();
            FrameDataItem newItem = new FrameDataItem();
            EBoxMainWindow.CopyFrameData(newItem, tmpItem);
            m_CopyData.Add(newItem);
            m_nCopyFlag = 1;
            this.btInsert.Content = "粘贴";
        }

        /// <summary>
        /// 删除指定指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            int nd = 0;
            nd = SelectFrameNum();
            // Ticked rows take priority. Only when no row is ticked is the highlighted row
            // removed, and a message is shown when there is neither.
            if (m_nCurItem < 0 && nd == 0)  //没有选中项
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            MessageBoxResult msgReturn = MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (MessageBoxResult.Yes == msgReturn)
            {
                if (nd > 0)
                {
                    DelSelectFrame();
                }
                else
                {
                    m_FrameData.RemoveAt(m_nCurItem);
                }
                EBoxMainWindow.UpdateFrameNum(m_nType);
                this.UpdateFrameData();
            }
        }

        /// <summary>
        /// Empties the row list without asking and redraws the grid.
        /// </summary>
        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            m_FrameData.Clear();
            UpdateFrameData();
        }

        /// <summary>
        /// Overwrites the highlighted row in place with the validated form values. Its position
        /// number becomes its 1-based index.
        /// </summary>
        private void btModify_Click(object sender, RoutedEventArgs e)
        {
            if (m_nCurItem < 0)  //没有选中项
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            MessageBoxResult msgReturn = MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (MessageBoxResult.Yes == msgReturn)
            {
                if (GetFrameDataPara() == false)
                {
                	return;
                }
                m_nCurDataItem.nFrameFlags = 257;
                m_nCurDataItem.nDIDataFlag = 1;
                m_nCurDataItem.nDIOffFlag = 1;
                m_nCurDataItem.nCopyFlags = 1;
                m_nCurDataItem.nHandFlags = 0;

                m_nCurDataItem.nFrameNum = m_nCurItem + 1;
                FrameDataItem item = m_FrameData[m_nCurItem];
                EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                UpdateFrameData();
            }
        }

        /// <summary>
        /// Fetches the rows for m_nType again and rebuilds every display row from them. The display
        /// row number i+1 lines up with the m_FrameData index i.
        /// </summary>
        public void UpdateFrameData()
        {
            int nFlag = 0;
            string [] nType = new string[6];
			string[] nDesType = new string[4];
            // The field is replaced by whatever GetDataItem returns now, so later handlers index
            // that collection.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            EBoxMainWindow.UpdateReportType();
            this.m_displayData.Clear();
            LocatDisplayAllItem item = new LocatDisplayAllItem();
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                item = new LocatDisplayAllItem();
                FrameDataItem tmpItem2 = m_FrameData[i];
                // The name arrays are chosen per row because the meaning of the type indices
                // depends on direction. nDesType reaches index 2 (AI32) only in read mode, where
                // three names are filled.
                if (tmpItem2.nStatus == 0)  //读命令
                {
                    nType[0] = "0XXXX";
                    nType[1] = "4XXXX";
                    nDesType[0] = sDataType[0];
                    nDesType[1] = sDataType[1];
                    nDesType[2] = sDataType[2];
                }
                else
                {
                    nType[0] = sDataType[4];
                    nType[1] = sDataType[5];

                    nDesType[0] = "0XXXX";
                    nDesType[1] = "4XXXX";
                }

                item.Number = i + 1;
                item.sStatus = sStatus[tmpItem2.nStatus];
                // Read rows show the data type and nDataOff as the source and the DI/AI/AI32 type
                // as the destination, with no destination offset. Write rows swap roles: nDesType
                // and nDesOff are the source, and MDO/MAO with nDataOff are the destination. For
                // example, a write row with nDesType 1, nDesOff 5, nDataType 0 and nDataOff 2
                // shows 4XXXX 5 leading to MDO 2.
                if (tmpItem2.nStatus == 0)  //读命令
                {
                    item.sSource = nType[tmpItem2.nDataType];
                    item.sSourceOff = tmpItem2.nDataOff.ToString();
                    item.sDesType = nDesType[tmpItem2.nDesType];
                    item.sDesOff = "";
                    
                }
                else
                {
                    item.sSource = nDesType[tmpItem2.nDesType];
                    item.sSourceOff = tmpItem2.nDesOff.ToString();
                    item.sDesType = nType[tmpItem2.nDataType];
                    item.sDesOff = tmpItem2.nDataOff.ToString();
                }

                item.nLength = tmpItem2.nNumber;
                item.nSelectFlag = tmpItem2.nSelectFlag;
                // The address and report columns come from EBoxMainWindow.GetReportItem for each
                // row.
                ReprotConfig repotItem = EBoxMainWindow.GetReportItem(tmpItem2,m_nType);
                item.sDesAddr = repotItem.sDesAddr;
                item.sSourceAdd = repotItem.sSourceAdd;
                item.sPLCAddr = repotItem.sPLCAddr;
                item.sAllPLCAddr = repotItem.sAllPLCAddr;
                item.sReport = repotItem.sReport;
                m_displayData.Add(item);
            }

            
            mainDataGrid.Items.Refresh();
            // The grid is rebuilt, so the old index and any pending paste are dropped. The user
            // must select a row again before insert, copy, modify or tick actions.
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            btInsert.Content = "插入";
            nFlag = SelectFrameNum();
            // Button labels follow the ticks. Delete works on ticked rows when there are any, and
            // select-all shows "cancel" only when every row is ticked.
            if (nFlag > 0)
            {
                this.btDel.Content = "删除勾选项";
                if (nFlag == m_FrameData.Count)
                {
                    this.m_nSelectFlag = 1;
                    this.btAll.Content = "取消全选";
                }
                else
                {
                    this.m_nSelectFlag = 0;
                    this.btAll.Content = "全选";
                }
            }
            else
            {
                this.btDel.Content = "删除选中项";
                this.btAll.Content = "全选";
                this.m_nSelectFlag = 0;
            }
            m_CopyData.Clear();
        }

        /// <summary>
        /// Reads the form into m_nCurDataItem and checks it, returning false after showing a
        /// message. Non-numeric text makes Convert.ToInt32 throw, and that is reported through the
        /// catch block. Fields read before a failure stay changed in m_nCurDataItem.
        /// </summary>
        public bool GetFrameDataPara()
        {
            try
            {
                m_nCurDataItem.nCOMType = 0;
                m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
                m_nCurDataItem.nDataType = comboxDataType.SelectedIndex;
                m_nCurDataItem.nDesType = comboxSource.SelectedIndex;
                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                m_nCurDataItem.nNumber = Convert.ToInt32(txtDataNum.Text);
                if (m_nCurDataItem.nNumber <= 0)
                {
                    MessageBox.Show("数据个数必须为大于等于1的数字。");
                    return false;
                }

                if (m_nCurDataItem.nStatus == 1)
                {
                    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                    if (m_nCurDataItem.nDataOff <= 0)
                    {
                        MessageBox.Show("云端数据偏移填写错误。从1开始。");
                        return false;
                    }
                    // The last offset used, DesOff + Number - 1, must not exceed 9999. For
                    // example, an offset of 9990 with a count of 10 reaches 9999 and passes, while
                    // a count of 11 fails.
                    if (m_nCurDataItem.nDesOff <= 0 || m_nCurDataItem.nDesOff + m_nCurDataItem.nNumber - 1 > 9999)
                    {
                        MessageBox.Show("网关PLC数据偏移填写错误。");
                        return false;
                    }
                }
                else
                {
                    // Bit destinations need whole 16-bit groups. A count of 32 passes and 20
                    // fails. Bit sources must start on a 16-bit boundary counted from 1, such as
                    // 1, 17 or 33.
                    if (m_nCurDataItem.nDesType == 0 && (m_nCurDataItem.nNumber % 16) > 0)
                    {
                        MessageBox.Show("位变量数据个数只能填写16倍数，填写错误。");
                        return false;
                    }
                    if (m_nCurDataItem.nDataType == 0 && (m_nCurDataItem.nDataOff % 16) != 1)
                    {
                        MessageBox.Show("位变量源数据偏移只能填写16倍数加1，填写错误。");
                        return false;
                    }

                    // The same 9999 end limit as in write mode, applied here to the data offset.
                    if (m_nCurDataItem.nDataOff <= 0 || m_nCurDataItem.nDataOff + m_nCurDataItem.nNumber - 1 > 9999)
                    {
                        MessageBox.Show("网关PLC数据偏移填写错误。");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Shows a stored row in the form. The direction is set first, because its handler rebuilds
        /// the type lists. The count is written last, because the type handlers overwrite
        /// txtDataNum with their own default.
        /// </summary>
        public bool SetFrameDataPara(FrameDataItem dataItem)
        {
            try
            {
                comboxFrameType.SelectedIndex = dataItem.nStatus;
                comboxDataType.SelectedIndex = dataItem.nDataType;
                comboxSource.SelectedIndex = dataItem.nDesType;
                txtDataPos.Text = dataItem.nDataOff.ToString();
                if (dataItem.nStatus == 1)
                {
                    txtSourcePos.Text = dataItem.nDesOff.ToString();
                    txtSourcePos.IsEnabled = true;
                }
                else
                {
                   // In read mode the source offset box is turned off but its old text is left
                   // unchanged.
                   txtSourcePos.IsEnabled = false;
                }
                txtDataNum.Text = dataItem.nNumber.ToString();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// On load, the window fills the primary screen width, and its height is the screen height
        /// less 30 units.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = 0;
            Top = 0;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;
        }

        /// <summary>
        /// A close right after a navigation button (flag 1) passes once and clears the flag. Any
        /// other close asks EBoxMainWindow.CloseWindow and is cancelled when that returns false.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            if (EBoxMainWindow.CloseWindow() == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each navigation handler sets the close flag before handing this window to
        /// EBoxMainWindow, so a resulting close skips the CloseWindow check.
        /// </summary>
        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        /// <summary>
        /// BeginInvoke runs the dialog after this click handler returns. ShowDialog blocks until
        /// the dialog closes, and then the grid is rebuilt from the possibly replaced project data.
        /// </summary>
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var w = new CreateProject();
                w.Owner = this;
                w.ShowDialog();
                this.UpdateFrameData();
            }));
        }

        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var w = new OpenProject();
                w.Owner = this;
                w.ShowDialog();
                this.UpdateFrameData();
            }));
        }

        /// <summary>
        /// Saves through App.SaveAllFrameData. The menu Save item does the same.
        /// </summary>
        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }

        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
        }

        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }

        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void btSolidify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }

        /// <summary>
        /// Same as btOpenWin_Click: opens the project dialog after the click finishes, then
        /// rebuilds the grid.
        /// </summary>
        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var w = new OpenProject();
                w.Owner = this;
                w.ShowDialog();
                this.UpdateFrameData();
            }));
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var w = new CreateProject();
                w.Owner = this;
                w.ShowDialog();
                this.UpdateFrameData();
            }));
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }

        private void menuComStandard_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComStandardProWinShow(this);
        }

        private void menuComFree_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComFreeWinShow(this);
        }

        private void menuNetSet_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void menuNetStandard_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetStandardProWinShow(this);
        }

        private void menuNetFree_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetFreeWinShow(this);
        }

        /// <summary>
        /// Follows the same navigation pattern while pointing to LocatWinShow, the show call for
        /// this window type.
        /// </summary>
        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }

        private void menuMQTT_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.MQTTWinShow(this);
        }

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HTTPWinShow(this);
        }

        private void menuSoldify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        /// <summary>
        /// Ignores -1 (no selection) so that nDesType is never an index outside the display name
        /// arrays. In read mode, a bit destination (0) sets the count to 16 and any other
        /// destination sets it to 1.
        /// </summary>
        private void comboxSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboxSource.SelectedIndex < 0)
            {
                return;
            }
            m_nCurDataItem.nDesType = comboxSource.SelectedIndex;

            if (m_nCurDataItem.nStatus == 0)  //读命令
            {
                if (m_nCurDataItem.nDesType == 0)
                {
                    m_nCurDataItem.nNumber = 16;
                }
                else
                {
                    m_nCurDataItem.nNumber = 1;
                }
                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
            }
        }
    }
}
