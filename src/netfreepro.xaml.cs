/*
 * Code-behind of a WPF window that edits a list of network frame definitions held by
 * EBoxMainWindow under the key m_nType. The list appears in two grids: mainDataGrid shows one or
 * two rows per frame, each with an expandable sub-table of further data cells, and DGReport shows
 * one row per frame that leads its group. Handlers that add, remove, check or re-status frames
 * change the FrameDataItem objects in m_FrameData and then call UpdateReportData followed by
 * UpdateFrameData. Those two methods re-read the list, rebuild both row collections, and reset the
 * shared selection indices, paste mode and button labels. Grid selections become a frame index in
 * m_nCurItem through SetCurItem or SetReportCurItem, and the button and cell handlers read that
 * index. InfoFlag.m_nDataInfoFlag makes the next main-grid double-click do nothing, and
 * InfoFlag.m_nCloseFlag lets one close go through without EBoxMainWindow.CloseWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using System;

namespace EBOX
{
    /// <summary>
    /// Interaction logic for NetFreePro.xaml
    /// </summary>
    public partial class NetFreePro : Window
    {
        /// <summary>
        /// Row collection for mainDataGrid. The constructor binds this instance once as
        /// ItemsSource, so UpdateFrameData clears and refills it rather than replacing it. Because
        /// it is static it outlives a closed window, which is why the constructor clears it first.
        /// </summary>
        public static ObservableCollection<DisplayAllItem> m_DisPlayData = new ObservableCollection<DisplayAllItem>();
        /// <summary>
        /// Row collection for DGReport. UpdateReportData fills it only from frames that start their
        /// group and have nHandFlags at or below zero.
        /// </summary>
        public static ObservableCollection<DisplayReportItem> m_DisPlayReportData = new ObservableCollection<DisplayReportItem>();
        /// <summary>
        /// Frame list being edited. UpdateReportData and UpdateFrameData reassign it from
        /// EBoxMainWindow.GetDataItem(m_nType), and m_nCurItem indexes into it.
        /// </summary>
        public static ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();
        /// <summary>
        /// Template for new frames. In this window only its nFrameFlags is read back, after being
        /// set to 0x101, which means position 1 in a group of size 1.
        /// </summary>
        FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Selection state shared by the handlers, with -1 meaning nothing selected. m_nCurReport
        /// is the DGReport row, m_nCurItem the m_FrameData index and m_nCurDisplay the mainDataGrid
        /// row; m_nCopyFlag is 1 while a btCopy clipboard waits to be pasted. Both Update methods
        /// reset all four, so any refresh drops the selection and cancels a pending paste.
        /// </summary>
        public static int m_nCurReport = -1;
        public static int m_nCopyFlag = 0;
        public static int m_nCurItem = -1;
        public static int m_nCurDisplay = -1;
        /// <summary>
        /// Key that picks this window's frame set in every EBoxMainWindow and App call made here;
        /// it is passed through unchanged.
        /// </summary>
        public static int m_nType = 4;
        /// <summary>
        /// Data cells per display row. A main row shows attribute indices 0 to 7, and sub-table row
        /// r (counted from 1) shows r*8 to r*8+7, so row 2 covers 16 to 23.
        /// </summary>
        public static int m_MaxColumn = 8;
        /// <summary>
        /// Rows built into each expanded sub-table, so the highest attribute index shown is 130*8+7
        /// = 1047.
        /// </summary>
        public static int m_MaxRow = 130;
        /// <summary>
        /// DisplayIndex of the first data column. A cell in column D maps to attribute D - 6, so
        /// column 6 is attribute 0 and column 13 is attribute 7.
        /// </summary>
        public static int m_nStartData = 6;
        /// <summary>
        /// Label tables indexed directly by stored codes, such as sStatus by nStatus and sCOMType
        /// by nCOMType. A code outside the filled range throws inside the Update methods, whose
        /// catch shows the message in a box.
        /// </summary>
        public static string[] sStatus = new string[2];
        public static string[] sFormat = new string[2];
        public static string[] sDataType = new string[6];
        public static string[] sDesType = new string[6];
        /// <summary>
        /// Row labels set by InitGUIDataInfo from nMode. Index 0 labels each frame's first display
        /// row and index 1 its second.
        /// </summary>
        public static string[] sFuncType = new string[2];
        public static string[] sCOMType = new string[2];
        DisplayAllItem vm = new DisplayAllItem();  // 绑定数据
        /// <summary>
        /// Clipboard for btCopy. Its entries are built with CopyFrameData and AddAttrList into
        /// fresh attribute lists.
        /// </summary>
        ObservableCollection<FrameDataItem> m_CopyData = new ObservableCollection<FrameDataItem>();
        ObservableCollection<DataInfo> m_SendAttrList = new ObservableCollection<DataInfo>();
        ObservableCollection<DataInfo> m_RcvAttrList = new ObservableCollection<DataInfo>();
        ObservableCollection<City> _statusList = new ObservableCollection<City>();  // 用于读写状态下拉列表
        ObservableCollection<City> _DataFormatList = new ObservableCollection<City>();  // 用于数据格式下拉列表
        List<City> lDataType = new List<City>();
        List<City> lDesType = new List<City>();
        NetItem m_NetItem = new NetItem();
        /// <summary>
        /// Detail grid that last held a row selection, kept so detailGrid_SelectionChanged can
        /// clear it when another grid is picked. It is set to null on each refresh.
        /// </summary>
        DataGrid m_oldgrid = null;
        /// <summary>
        /// Check-all toggle. It is 1 after btAll has checked every frame or when UpdateReportData
        /// finds all frames checked, and 0 otherwise. The constructor uses its initial 0 to uncheck
        /// every loaded frame.
        /// </summary>
        int m_nSelectFlag = 0;
        /// <summary>
        /// Fills the label tables, binds both grids to the static row collections, loads this
        /// window's frames with all checks cleared, then builds both grids. Mode-dependent labels
        /// and nListenMode are set later by InitGUIDataInfo from Window_Loaded.
        /// </summary>
        public NetFreePro()
        {
            sStatus[0] = "读";
            sStatus[1] = "写";
            sFormat[0] = "二进制";
            sFormat[1] = "ASCII";
            sCOMType[0] = "TCP";
            sCOMType[1] = "UDP";
            sDataType[0] = "DI";
            sDataType[1] = "AI";
            sDataType[2] = "AI32";
            sDataType[3] = "本地4变量";
            sDataType[4] = "MDO";
            sDataType[5] = "MAO";
            

            // nMode and nListenMode of this item decide whether a frame gets one or two display
            // rows, and how SetCurItem and GetCurFunc read a row index.
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Named controls such as mainDataGrid exist only after InitializeComponent, so the
            // grid setup below must follow it.
            InitializeComponent();
            this.DataContext = vm;
            // Clearing the static collections drops rows left by an earlier instance of the window
            // before anything is shown.
            m_DisPlayData.Clear();
            mainDataGrid.ItemsSource = m_DisPlayData;
            m_DisPlayReportData.Clear();
            DGReport.ItemsSource = m_DisPlayReportData;
            // SetCurItem and SetReportCurItem turn row positions into frame indices. For that
            // reason user-added rows and column sorting are turned off on both grids.
            mainDataGrid.CanUserAddRows = false;
            mainDataGrid.CanUserSortColumns = false;
            DGReport.CanUserAddRows = false;
            DGReport.CanUserSortColumns = false;

            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nDataOff = 1;
            m_nCurDataItem.nStation = 1;
            m_nCurDataItem.nNumber = 1;

            // The Value codes 0 and 1 match the indices of sStatus and sFormat.
            StatusList.Add(new City() { Name = "读", Value = 0 });
            StatusList.Add(new City() { Name = "写", Value = 1 });
            DataFormatList.Add(new City() { Name = "二进制", Value = 0 });
            DataFormatList.Add(new City() { Name = "ASCII", Value = 1 });

            // Every loaded frame gets check flag 0 here, so checks do not carry over into a new
            // window.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem d = m_FrameData[i];
                d.nSelectFlag = m_nSelectFlag;
            }        
            // Both views are built now, and each later refresh calls them in this same order.
            UpdateReportData();
            UpdateFrameData();
        }
        ///////////////////////////////////////////////////////////////////////
        //////////////////////////////例程展开/////////////////////////////////
        private void UpdateDetailData(FrameDataItem iter, DataGrid grid, int nFunc, int nDisplay, int nflag)
        {
            // Rebuilds the expanded sub-table of display row nDisplay after an edit, without
            // rebuilding the main table. It creates m_MaxRow rows and formats each cell with
            // GetDataDisplay for side nFunc. A cell is blue when GetDataFrameType returns 1 and
            // black otherwise. It sets nDetailFlag so mainDataGrid_LoadingRow reopens the details.
            // nDisplay must still be a valid index into m_DisPlayData.
            int numbercount = 9;
            int read = 1;
            DisplayAllItem dad = m_DisPlayData[nDisplay];
            dad.nDetailFlag = nflag;
            dad.itemdata = new ObservableCollection<DisplayItem>();
            numbercount = m_MaxRow;
            while (numbercount > 0)
            {
                DisplayItem dar = new DisplayItem();
                dar.FrameData = new string[m_MaxColumn];
                dar.DataColor = new SolidColorBrush[m_MaxColumn];
                for (int j = 0; j < m_MaxColumn; ++j)
                {
                    // read starts at 1 because attribute indices 0 to 7 belong to the main row.
                    // For example, read 3 and column j 5 give index 3*8+5 = 29.
                    dar.FrameData[j] = EBoxMainWindow.GetDataDisplay(iter, read * m_MaxColumn + j, nFunc, m_NetItem.nMode, 0);  // 0-子表数据
                    int nflg = EBoxMainWindow.GetDataFrameType(iter, read * m_MaxColumn + j, nFunc);
                    if (nflg == 1)
                    {
                        dar.DataColor[j] = Brushes.Blue;
                    }
                    else
                    {
                        dar.DataColor[j] = Brushes.Black;
                    }
                }
                dar.sNote = "子表第" + read.ToString() + "行数据。";
                dar.BFColor = Brushes.Green;
                read++;
                --numbercount;
                dad.itemdata.Add(dar);
            }
            // grid may be null, and then only the row data in m_DisPlayData is rebuilt.
            if (grid != null)
            {
                grid.ItemsSource = dad.itemdata;
                grid.Items.Refresh();

                // Each sub-table column's Width is bound two-way to the main-grid column with the
                // same header, so resizing either one keeps both tables aligned. Columns without a
                // matching header are left alone.
                foreach (DataGridColumn col in grid.Columns)
                {
                    var column = mainDataGrid.Columns.FirstOrDefault(p => p.Header.ToString() == col.Header.ToString());
                    if (column != null)
                    {
                        //bind to the width property
                        System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                        b.Source = column;
                        b.Mode = System.Windows.Data.BindingMode.TwoWay;
                        b.Path = new PropertyPath(DataGridColumn.WidthProperty);
                        System.Windows.Data.BindingOperations.SetBinding(col, DataGridColumn.WidthProperty, b);
                    }
                }
            }
        }   
        /// <summary>
        /// Runs when WPF builds the details area of a main row. It hooks the sub-table's
        /// double-click and selection handlers, fills m_MaxRow rows of attribute cells for the
        /// frame, sizes the area and ties the column widths to the main grid.
        /// </summary>
        private void mainDataGrid_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            int numbercount = 9;
            int read = 1;
            DataGridRow dgRow = e.Row;
            int nFunc = 0;     // 当前功能码
            // The frame comes from the selected row through SetCurItem, not from e.Row. With no
            // selection m_nCurItem is -1 and nothing is built.
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
            if (m_nCurItem < 0)
            {
                return;
            }
            // FindName finds the detailGrid in this row's details template, so each expanded row
            // has its own grid with its own handlers.
            if (dgRow != null && e.DetailsElement != null && e.DetailsElement.FindName("detailGrid") != null)
            {
                DataGrid dg = e.DetailsElement.FindName("detailGrid") as DataGrid;
                dg.MouseDoubleClick += new MouseButtonEventHandler(detailGrid_MouseDoubleClick);
                dg.SelectionChanged += new SelectionChangedEventHandler(detailGrid_SelectionChanged);
                DisplayAllItem dad = m_DisPlayData[m_nCurDisplay];
                dad.itemdata = new ObservableCollection<DisplayItem>();
                dad.itemdata.Clear();
                dg.ItemsSource = dad.itemdata;
                FrameDataItem iter = m_FrameData[m_nCurItem];
                // GetCurFunc chooses the send or reply side from nStatus or from the row's parity,
                // so the sub-table shows the same side as the selected row.
                nFunc = GetCurFunc(iter.nStatus);
                dg.IsReadOnly = true;
                numbercount = m_MaxRow;
                while (numbercount > 0)
                {
                    DisplayItem dar = new DisplayItem();
                    dar.FrameData = new string[m_MaxColumn];
                    dar.DataColor = new SolidColorBrush[m_MaxColumn];
                    for (int j = 0; j < m_MaxColumn; ++j)
                    {
                        dar.FrameData[j] = EBoxMainWindow.GetDataDisplay(iter, read * m_MaxColumn + j, nFunc, m_NetItem.nMode, 0);  // 0-子表数据
                        int nflg = EBoxMainWindow.GetDataFrameType(iter, read * m_MaxColumn + j, nFunc);
                        if (nflg == 1)
                        {
                            dar.DataColor[j] = Brushes.Blue;
                        }
                        else
                        {
                            dar.DataColor[j] = Brushes.Black;
                        }
                    }
                    dar.sNote = "子表第" + read.ToString() + "行数据。";
                    dar.BFColor = Brushes.Green;
                    read++;
                    --numbercount;
                    dad.itemdata.Add(dar);
                }
                dg.CanUserSortColumns = false;  // 设置内表不可拖放修改
                if (dg != null)
                {
                    // After the loop read equals m_MaxRow + 1, which is 131, so the details area
                    // is fixed at 160 pixels. The branch of 20 pixels per row is taken only when
                    // m_MaxRow is below 8.
                    if (read > 8)
                    {
                        e.DetailsElement.Height = 160;
                    }
                    else
                    {
                        e.DetailsElement.Height = 20 * dg.Items.Count;
                    }
                    // Same width binding as in UpdateDetailData.
                    foreach (DataGridColumn col in dg.Columns)
                    {
                        var column = mainDataGrid.Columns.FirstOrDefault(p => p.Header.ToString() == col.Header.ToString());
                        if (column != null)
                        {
                            //bind to the width property
                            System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                            b.Source = column;
                            b.Mode = System.Windows.Data.BindingMode.TwoWay;
                            b.Path = new PropertyPath(DataGridColumn.WidthProperty);
                            System.Windows.Data.BindingOperations.SetBinding(col, DataGridColumn.WidthProperty, b);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the details visibility and background of each main row as the grid loads it.
        /// </summary>
        private void mainDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGridRow dataRow = e.Row;
            if (dataRow != null)
            {
                DisplayItem item = dataRow.Item as DisplayItem;
                if (item != null && item.is_extend)
                {
                    dataRow.DetailsVisibility = Visibility.Visible;
                }
                else
                {
                    dataRow.DetailsVisibility = Visibility.Collapsed;
                }
                DisplayAllItem itemdata = dataRow.Item as DisplayAllItem;
                // nDetailFlag 1, set by UpdateDetailData, reopens this row's details once when the
                // row is loaded again, and is then cleared.
                if (itemdata.nDetailFlag == 1)
                {
                    itemdata.nDetailFlag = 0;
                    dataRow.DetailsVisibility = Visibility.Visible;
                }
                // 每两行绘制
                String[] NUMBERS = itemdata.Number.Split('.');
                // Number has the form "group.index" from UpdateFrameData, so the part after the
                // dot is the row's position within its frame group. For example, "3.2" gives grey
                // and "3.1" gives the (104,255,255) colour. Positions above 8 match no case and
                // keep the default background.
                String StrNumber = NUMBERS[1];
                switch (StrNumber)
                {
                    case "2":
                    case "4":
                    case "6":
                    case "8":
                        dataRow.Background = new SolidColorBrush(Color.FromRgb(204, 204, 204));
                        break;
                    case "1":
                    case "3":
                    case "5":
                    case "7":
                        dataRow.Background = new SolidColorBrush(Color.FromRgb(104, 255, 255));
                        break;
                    default: break;
                }
            }
        }
        /// <summary>
        /// Toggles a main row's details when one of its data cells is clicked, and marks other
        /// clicks so the next double-click is ignored.
        /// </summary>
        private void mainDataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Does nothing with no row selected, or for a click in a column left of the data
            // columns (DisplayIndex below 6).
            if (m_nCurDisplay < 0 || (mainDataGrid.CurrentColumn != null && mainDataGrid.CurrentColumn.DisplayIndex < m_nStartData))  // 无展开数据时
            {
                return;
            }
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree from the clicked element until it reaches a cell or a
            // column header, or runs out of parents.
            while ((dep != null) && !(dep is DataGridCell) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep is DataGridCell)
            {
                while ((dep != null) && !(dep is DataGridRow))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }
                DataGridRow dataRow = (dep as DataGridRow);
                if (null != dataRow)
                {
                    DisplayItem itemdata = dataRow.Item as DisplayItem;
                    if(null == itemdata)  // 主表数据才能展开
                    {
                        if (dataRow.DetailsVisibility == Visibility.Collapsed)
                        {
                            dataRow.DetailsVisibility = Visibility.Visible;
                        }
                        else
                        {
                            dataRow.DetailsVisibility = Visibility.Collapsed;// 通过改变"DetailsVisibility"属性来控制显示隐藏
                        }
                    }
                }
            }
            else
            {
                // A header click, or a click with no cell above it, sets the flag. The next
                // mainDataGrid_MouseDoubleClick then clears it and returns without opening an
                // editor.
                InfoFlag.m_nDataInfoFlag = 1;
            }
        }
        ////////////////////////////////////////////////////////////////
        private int SelectFrameNum()
        {
            // Counts frames whose check flag is 1, giving 0 for an empty list.
            int nSelect = 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem p = m_FrameData[i];
                if (p.nSelectFlag == 1)
                {
                    nSelect++;
                }
            }
            return nSelect;
        }
        /// <summary>
        /// Flips m_nSelectFlag, applies it to every frame and rebuilds. With one of five frames
        /// unchecked, UpdateReportData has left the flag at 0, so the first click checks all five.
        /// </summary>
        private void btAll_Click(object sender, RoutedEventArgs e)
        {
            m_nSelectFlag = m_nSelectFlag == 0 ? 1 : 0;  // 全选 0无 1全选
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem p = m_FrameData[i];
                p.nSelectFlag = m_nSelectFlag;
            }
            if (m_nSelectFlag > 0)
            {
                btAll.Content = "取消全选";
            }
            else
            {
                btAll.Content = "全选";
            }
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Removes every checked frame, walking from the end so RemoveAt never shifts an index not
        /// yet visited. With frames 1 and 3 checked out of five, 3 goes first, then 1, leaving 0, 2
        /// and 4.
        /// </summary>
        private void DelSelectFrame()
        {
            int count = 0;
            count = m_FrameData.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                FrameDataItem p = m_FrameData[i];
                if (p.nSelectFlag == 1)
                {
                    m_FrameData.RemoveAt(i);
                }
            }
            m_nSelectFlag = 0;
        }
        /// <summary>
        /// Applies a report row's checkbox to every frame of the current frame's group. The high
        /// byte of nFrameFlags is the group size and the low byte the frame's position counted from
        /// 1. So 0x0302 at index 5 gives start 5 - 1 = 4, and frames 4, 5 and 6 change.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e) // 报表复选
        {
            int flag = 0;
            int size = 0;
            int i = 0;
            int nStart = 0;
            if (m_nCurItem < 0)
            {
                return;
            }
            if ((bool)(sender as CheckBox).IsChecked)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }
            FrameDataItem p = m_FrameData[m_nCurItem];
            size = (p.nFrameFlags >> 8) & 0xff;
            i = p.nFrameFlags & 0xff;
            nStart = m_nCurItem - (i - 1);
            i = 0;
            while (i < size)
            {
                p = m_FrameData[nStart + i];
                p.nSelectFlag = flag;
                i++;
            }
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Appends a new one-frame group with fixed defaults at the end of the list; nFrameNum is
        /// set to the new count.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e) // 添加默认指令
        {
            FrameDataItem p;
            m_nCurDataItem.nFrameFlags = 0x101;
            p = new FrameDataItem();
            p.lSendAttr = new ObservableCollection<DataInfo>();
            p.lAckAttr = new ObservableCollection<DataInfo>();
            p.nFrameNum = m_FrameData.Count + 1;
            p.nCOMType = 0;
            p.nProtocol = 0x14;
            p.nStatus = 0;
            p.nDataFormat = 0;
            p.nDataMode = 0;
            p.nFrameFlags = m_nCurDataItem.nFrameFlags;
            p.nCopyFlags = 0;
            p.nHandFlags = 0;
            p.nSlaveIP = 3232235887;  // 192.168.1.111
            p.nHostPort = 0;
            // UpdateFrameData shows nDelayTime on the frame's first row and nFrameTimeout on its
            // second, and txtBox_LostFocus writes them back the same way.
            p.nDesPort = 502;
            p.nFrameTimeout = 500;
            p.nDelayTime = 20;
            p.nDIDataFlag = 1;
            p.nDIOffFlag = 1;
            // In mode 2 the new frame takes the window's current listen mode.
            if (m_NetItem.nMode == 2)
            {
                p.nListenMode = m_NetItem.nListenMode;
            }
            m_FrameData.Add(p);
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Inserts before the first frame of the current frame's group. When m_nCopyFlag is 1 it
        /// inserts the clipboard frames, otherwise one default frame. The low byte of nFrameFlags
        /// is the position, so index 7 with 0x0203 gives start 7 - 2 = 5.
        /// </summary>
        private void btInsert_Click(object sender, RoutedEventArgs e)  // 复制指令
        {
            int nStart = 0;
            int size = 0;
            if (m_nCurItem < 0)
            {
                System.Windows.MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem p = m_FrameData[m_nCurItem];  // nCurItem也为报文起始帧
            size = p.nFrameFlags & 0xff;
            nStart = m_nCurItem - (size - 1);
            FrameDataItem q = new FrameDataItem();
            // Each clipboard entry is copied again before it is inserted, so inserted frames never
            // share objects with m_CopyData. The refresh below clears m_nCopyFlag and m_CopyData,
            // so each btCopy allows one paste.
            if (m_nCopyFlag == 1)  // 复制数据帧
            {
                size = 0;
                while (size < m_CopyData.Count)
                {
                    FrameDataItem pitem = m_CopyData[size];
                    q = new FrameDataItem();
                    q.lSendAttr = new ObservableCollection<DataInfo>();
                    q.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(q, pitem);
                    EBoxMainWindow.AddAttrList(q, pitem.lSendAttr, 0);
                    EBoxMainWindow.AddAttrList(q, pitem.lAckAttr, 1);
                    m_FrameData.Insert(nStart, q);
                    nStart++;
                    size++;
                }
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
                return;
            }
            m_nCurDataItem.nFrameFlags = 0x101;
            q = new FrameDataItem();
            q.lSendAttr = new ObservableCollection<DataInfo>();
            q.lAckAttr = new ObservableCollection<DataInfo>();
            q.nFrameNum = m_nCurItem + 1;
            q.nCOMType = 0;
            q.nProtocol = 0x14;
            q.nStatus = 0;
            q.nDataFormat = 0;
            q.nDataMode = 0;
            q.nFrameFlags = m_nCurDataItem.nFrameFlags;
            q.nCopyFlags = 0;
            q.nHandFlags = 0;
            q.nSlaveIP = 3232235887;  // 192.168.1.111
            q.nHostPort = 0;
            q.nDesPort = 502;
            q.nDelayTime = 20;
            q.nFrameTimeout = 200;
            q.nDIDataFlag = 1;
            q.nDIOffFlag = 1;
            if (m_NetItem.nMode == 2)
            {
                q.nListenMode = m_NetItem.nListenMode;   // 与当前模式保持统一
            }
            m_FrameData.Insert(nStart, q);
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Copies only the current frame, not its whole group, into m_CopyData, and switches
        /// btInsert to paste mode. The copy gets its own attribute lists, filled by AddAttrList
        /// from the source lists.
        /// </summary>
        private void btCopy_Click(object sender, RoutedEventArgs e)  // 复制
        {
            if (m_nCurItem < 0)
            {
                System.Windows.MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem p = m_FrameData[m_nCurItem];
            m_CopyData.Clear();
            FrameDataItem q = new FrameDataItem();
            q.lSendAttr = new ObservableCollection<DataInfo>();
            q.lAckAttr = new ObservableCollection<DataInfo>();
            EBoxMainWindow.CopyFrameData(q, p);
            EBoxMainWindow.AddAttrList(q, p.lSendAttr, 0);
            EBoxMainWindow.AddAttrList(q, p.lAckAttr, 1);
            m_CopyData.Add(q);
            m_nCopyFlag = 1;
            btInsert.Content = "粘贴";
        }
        //////////////////////////////////////////////////////////////////////////
        public void SetCurItem()
        {
            // Maps the selected main row to a frame. With nListenMode 1 there is one row per
            // frame, otherwise two, so display row 5 gives frame 2. The explicit -1 check is
            // needed because -1 / 2 is 0 in C#.
            if (m_NetItem.nListenMode == 1)  // 双行配置
            {
                m_nCurItem = m_nCurDisplay;
            }
            else   // 四行配置
            {
                m_nCurItem = m_nCurDisplay / 2;
                if (m_nCurDisplay < 0)
                {
                    m_nCurItem = -1;
                }
            }
        }
        public int GetCurFunc(int nStatus)
        {
            // Returns the side a row stands for, 0 for send and 1 for reply. With nListenMode 1
            // each frame has one row, so the side follows nStatus (1 gives 0, anything else gives
            // 1), as in UpdateFrameData. Otherwise even display rows give 0 and odd rows 1, so row
            // 3 gives 1. It reads m_nCurDisplay, so that must be set first.
            int nFunc = 0;
            if (m_NetItem.nListenMode == 1)
            {
                if (nStatus == 1)
                {
                    nFunc = 0;
                }
                else
                {
                    nFunc = 1;
                }
            }
            else
            {
                nFunc = m_nCurDisplay % 2;   // 0-发送 1-应答报文
            }
            return nFunc;
        }
        /// <summary>
        /// Maps a report row to a frame index. Starting from the report index, it steps one further
        /// for each frame without a report row met before reaching it. For example, report row 2
        /// with frames 0 and 1 at nHandFlags 2 gives frame 4.
        /// </summary>
        public void SetReportCurItem()
        {
            m_nCurItem = m_nCurReport;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem p = m_FrameData[i];
                // Same test that UpdateReportData uses to give a frame a report row.
                if(!((p.nFrameFlags & 0x00ff) == 1 && p.nHandFlags <= 0))
                {
                    m_nCurItem++;
                }
                if (m_nCurItem <= i)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Rebuilds mainDataGrid from the frame list. There is one row per frame when nMode is 2
        /// and nListenMode is 1, otherwise a second row with sFuncType[1] and nFrameTimeout follows
        /// the first. Rows are numbered "group.index", and the group advances after a frame whose
        /// position byte equals its size byte. Any exception is shown in a message box and leaves
        /// the rows built so far.
        /// </summary>
        public void UpdateFrameData()
        {
            int nCode = 1;
            int nIndex = 1;
            int nSend = 0;   // 当前项接收还是发送 0-发送 1-接收  监听报文适用
            try
            {
                // The list is re-read after UpdateFreeData, so m_FrameData may refer to a
                // different collection afterwards.
                EBoxMainWindow.UpdateFreeData(m_nType);
                m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
                m_DisPlayData.Clear();
                DisplayAllItem pDisplay = new DisplayAllItem();
                for (int i = 0; i < m_FrameData.Count; i++)
                {
                    pDisplay = new DisplayAllItem();
                    FrameDataItem p = m_FrameData[i];
                    nSend = 0;
                    // nSend picks the side for the single row used in listen mode 1: a read frame
                    // shows received data (1) and a write frame sent data (0), matching
                    // GetCurFunc. In every other case it stays 0 for the first row.
                    if (m_NetItem.nMode == 2 && p.nStatus == 0 && m_NetItem.nListenMode == 1) // 接收监听模式  
                    {
                        nSend = 1;
                    }
                    else if (m_NetItem.nMode == 2 && p.nStatus == 1 && m_NetItem.nListenMode == 1) // 接收应答模式  
                    {
                        nSend = 0;
                    }
                    pDisplay.Number = nCode.ToString() + "." + nIndex.ToString();
                    pDisplay.Protocol = "自由通讯";
                    pDisplay.Status = NetFreePro.sStatus[p.nStatus];
                    pDisplay.COMType = "" + NetFreePro.sCOMType[p.nCOMType] + ": " + ((p.nSlaveIP >> 24) & 0xff) + "." + ((p.nSlaveIP >> 16) & 0xff) + "." + ((p.nSlaveIP >> 8) & 0xff) + "." + (p.nSlaveIP & 0xff) + " 端口号:" + p.nDesPort;
                    pDisplay.Func = NetFreePro.sFuncType[0];   // 表项第一行展示为发送功能码
                    pDisplay.DelayTime = p.nDelayTime.ToString();
                    pDisplay.nSelectFlag = p.nSelectFlag;
                    pDisplay.sThickness = "0";
                    pDisplay.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                    pDisplay.BFColor = Brushes.Green;
                    pDisplay.FrameData = new string[m_MaxColumn];
                    pDisplay.DataColor = new SolidColorBrush[m_MaxColumn];
                    for (int j = 0; j < m_MaxColumn; ++j)
                    {
                        pDisplay.FrameData[j] = EBoxMainWindow.GetDataDisplay(p, j, nSend, m_NetItem.nMode, 0);
                        int nflg = EBoxMainWindow.GetDataFrameType(p, j, nSend);
                        if (nflg == 1)
                        {
                            pDisplay.DataColor[j] = Brushes.Blue;
                        }
                        else
                        {
                            pDisplay.DataColor[j] = Brushes.Black;
                        }
                    }
                    // Copied frames (nCopyFlags 1) get a note with the report address. It is
                    // labelled as a data source for write status in mode 0 or read status in mode
                    // 1, and otherwise as a local store or cloud address depending on nCloudType.
                    if (p.nCopyFlags == 1)   // 复制
                    {
                        ReprotConfig pitem = EBoxMainWindow.GetReportItem(p, m_nType);
                        if (pitem != null)
                        {
                            if ((p.nStatus == 1 && m_NetItem.nMode == 0) || (p.nStatus == 0 && m_NetItem.nMode == 1))  // 主站写状态或从站读状态数据来源
                            {
                                pDisplay.sReport = "数据来源：" + pitem.sDesAddr;
                            }
                            else // 主站读状态或从站写状态数据上云地址
                            {
                                if (p.nCloudType == 1)
                                {
                                    pDisplay.sReport = "本地存储地址：" + pitem.sDesAddr;
                                }
                                else
                                {
                                    pDisplay.sReport = "上云地址：" + pitem.sDesAddr;
                                }
                            }
                        }
                    }
                    // The first row of each group gets a 1.25 border thickness, which marks where
                    // groups start.
                    if (nIndex == 1)
                    {
                        pDisplay.sThickness = "1.25";
                    }
                    m_DisPlayData.Add(pDisplay);   // 每个表项的第一行数据
                    nIndex++;
                    // Modes 0 and 1, and mode 2 with nListenMode 2, add a second row for the reply
                    // side, formatted with side 1.
                    if (m_NetItem.nMode < 2 || m_NetItem.nListenMode == 2)  // 主模式和应答监听模式非双行数据
                    {
                        pDisplay = new DisplayAllItem();
                        pDisplay.Number = nCode.ToString() + "." + nIndex.ToString();
                        pDisplay.Protocol = "自由通讯";
                        pDisplay.Status = NetFreePro.sStatus[p.nStatus];
                        pDisplay.COMType = "" + NetFreePro.sCOMType[p.nCOMType] + ": " + ((p.nSlaveIP >> 24) & 0xff) + "." + ((p.nSlaveIP >> 16) & 0xff) + "." + ((p.nSlaveIP >> 8) & 0xff) + "." + (p.nSlaveIP & 0xff) + " 端口号:" + p.nDesPort;
                        pDisplay.Func = NetFreePro.sFuncType[1];
                        pDisplay.DelayTime = p.nFrameTimeout.ToString();
                        pDisplay.nSelectFlag = p.nSelectFlag;
                        pDisplay.sThickness = "0";
                        pDisplay.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                        pDisplay.FrameData = new string[m_MaxColumn];
                        pDisplay.DataColor = new SolidColorBrush[m_MaxColumn];
                        for (int j = 0; j < m_MaxColumn; ++j)
                        {
                            pDisplay.FrameData[j] = EBoxMainWindow.GetDataDisplay(p, j, 1, m_NetItem.nMode, 0);
                            int nflg = EBoxMainWindow.GetDataFrameType(p, j, 1);
                            if (nflg == 1)
                            {
                                pDisplay.DataColor[j] = Brushes.Blue;
                            }
                            else
                            {
                                pDisplay.DataColor[j] = Brushes.Black;
                            }
                        }
                        m_DisPlayData.Add(pDisplay);   // 每个表项的第二行数据
                        nIndex++;
                    }
                    // Group end test: 0x0202 has position 2 equal to size 2, so the next frame
                    // starts group nCode + 1 at index 1.
                    if ((p.nFrameFlags & 0x00ff) == (p.nFrameFlags >> 8))
                    {
                        nCode++;
                        nIndex = 1;
                    }
                }
                mainDataGrid.Items.Refresh();
                m_nCurReport = -1;
                m_nCurDisplay = -1;
                m_nCurItem = -1;
                m_nCopyFlag = 0;  // 取消复制
                m_oldgrid = null;
                btInsert.Content = "插入";  // 删除粘贴功能
                m_CopyData.Clear();
                // nListenMode decides the rows per frame here and in SetCurItem, so ckbAckData,
                // which changes it, is enabled only while the list is empty.
                if (m_FrameData.Count > 0)
                {
                    ckbAckData.IsEnabled = false;
                }
                else
                {
                    ckbAckData.IsEnabled = true;
                }
            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show("UpdateFrameData" + err.Message);
            }
        }
        /// <summary>
        /// Rebuilds DGReport with one numbered row per frame that starts its group and has
        /// nHandFlags at or below zero, taking the address texts from EBoxMainWindow.GetReportItem.
        /// It also resets the shared selection and copy state and derives the check-all state from
        /// the frames. Any checked frame switches btDel to its checked-items label, and all frames
        /// checked sets m_nSelectFlag to 1.
        /// </summary>
        public void UpdateReportData()
        {
            int nCode = 1;
            int nSelect = 0;
            try
            {
                ReprotConfig pReport = new ReprotConfig();
                EBoxMainWindow.UpdateFreeData(m_nType);
                EBoxMainWindow.UpdateReportType();   // 更新报表类型
                m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
                m_DisPlayReportData.Clear();
                DisplayReportItem pDisplay = new DisplayReportItem();
                for (int i = 0; i < m_FrameData.Count; i++)
                {
                    pDisplay = new DisplayReportItem();
                    FrameDataItem p = m_FrameData[i];
                    pDisplay.Number = nCode.ToString();
                    pDisplay.Protocol = "以太网自由协议";
                    pDisplay.Status = NetFreePro.sStatus[p.nStatus];
                    pDisplay.COMType = "" + NetFreePro.sCOMType[p.nCOMType];
                    pDisplay.DelayTime = p.nDelayTime.ToString();
                    pDisplay.nSelectFlag = p.nSelectFlag;
                    if ((p.nFrameFlags & 0x00ff) == 1 && p.nHandFlags <= 0)  // 内部统一格式，且报文首帧
                    {
                        pReport = EBoxMainWindow.GetReportItem(p, m_nType);
                        pDisplay.sSourceAdd = pReport.sSourceAdd;
                        pDisplay.sDesAddr = pReport.sDesAddr;
                        pDisplay.sPLCAddr = pReport.sPLCAddr;
                        pDisplay.sReport = pReport.sReport;
                        pDisplay.sAllPLCAddr = pReport.sAllPLCAddr;
                        m_DisPlayReportData.Add(pDisplay);   // 每个表项的第一行数据
                        nCode++;
                    }
                }
                DGReport.Items.Refresh();
                m_nCurReport = -1;
                m_nCurDisplay = -1;
                m_nCurItem = -1;
                m_nCopyFlag = 0;  // 取消复制
                m_oldgrid = null;
                btInsert.Content = "插入";  // 删除粘贴功能
                nSelect = SelectFrameNum();
                if (nSelect > 0)
                {
                    btDel.Content = "删除勾选项";
                    if(nSelect == m_FrameData.Count)  // 如果复选个数与所有表项一致进入1
                    {
                        m_nSelectFlag = 1;
                        btAll.Content = "取消全选";
                    }
                    else
                    {
                        m_nSelectFlag = 0;
                        btAll.Content = "全选";
                    }
                }
                else
                {
                    btDel.Content = "删除选中项";
                    btAll.Content = "全选";
                    m_nSelectFlag = 0;
                }
                m_CopyData.Clear();
            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show("UpdateReportData" + err.Message);
            }
        }
        /// <summary>
        /// Spreads the connection values of srcItem to checked frames. A checked frame with
        /// nHandFlags above 0 passes the new type, IP and port to every frame that shares its old
        /// protocol, IP and port, checked or not, and keeps its own check. Any other checked frame
        /// is changed alone and unchecked. The old values are read before the inner loop because
        /// that loop also changes the checked frame.
        /// </summary>
        private void ModifySelectFrameIP(FrameDataItem srcItem)
        {
            int nProtocol = 0;
            int nPort = 0;
            uint nSlaveIP = 0;
            int count = m_FrameData.Count;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem p = m_FrameData[i];
                if (p.nSelectFlag == 1)   // 选中
                {
                    if (p.nHandFlags > 0)  // 双行
                    {
                        nSlaveIP = p.nSlaveIP;  // 默认首行一致
                        nProtocol = p.nProtocol;
                        nPort = p.nDesPort;
                        for (int j = 0; j < m_FrameData.Count; j++)  // 查找同一机器地址 
                        {
                            FrameDataItem q = m_FrameData[j];
                            if (q.nProtocol == nProtocol && q.nSlaveIP == nSlaveIP && q.nDesPort == nPort)
                            {
                                q.nCOMType = srcItem.nCOMType;
                                q.nSlaveIP = srcItem.nSlaveIP;
                                q.nDesPort = srcItem.nDesPort;
                            }
                        }
                    }
                    else
                    {
                        p.nCOMType = srcItem.nCOMType;
                        p.nSlaveIP = srcItem.nSlaveIP;
                        p.nDesPort = srcItem.nDesPort;
                        p.nSelectFlag = 0;  // 去除复选
                    }
                }
            }
        }
        /// <summary>
        /// Clearing the main grid's selection raises mainDataGrid_SelectionChanged with index -1,
        /// which returns at once, so the two handlers do not clear each other in turn.
        /// SetReportCurItem then turns the report row into a frame index.
        /// </summary>
        private void DGReport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DGReport.SelectedIndex < 0)
            {
                return;
            }
            mainDataGrid.SelectedIndex = -1;
            m_nCurDisplay = -1;
            m_nCurReport = DGReport.SelectedIndex;
            m_nCurItem = m_nCurReport;
            SetReportCurItem();
        }
        /// <summary>
        /// Mirror of DGReport_SelectionChanged for the main grid; the frame index comes from
        /// SetCurItem.
        /// </summary>
        private void mainDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            DGReport.SelectedIndex = -1;
            m_nCurReport = -1;
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
        }
        /// <summary>
        /// Opens an editor for a double-clicked main cell. Data columns (DisplayIndex 6 to 13) open
        /// DataSetWin for attributes 0 to 7 on the row's side. Column 3 opens NetRemoteSetWin,
        /// after which ModifySelectFrameIP copies the result to checked frames. The dialogs are
        /// queued with Dispatcher.BeginInvoke, so they open after this handler returns, and both
        /// paths rebuild the grids when the dialog closes.
        /// </summary>
        private void mainDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataInfo info;
            int nAttrNum = 0;
            int nFunc = 0;     // 当前功能码
            int nCurDisplay = 0;
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
            // A flag set by a header click or by an earlier editor launch is cleared here and
            // stops this call.
            if (InfoFlag.m_nDataInfoFlag == 1 || mainDataGrid.CurrentColumn == null)
            {
                InfoFlag.m_nDataInfoFlag = 0;
                return;
            }
            if (m_nCurDisplay == -1)  // 未展开数据
            {
                return;
            }
                FrameDataItem iter = m_FrameData[m_nCurItem];
                nFunc = GetCurFunc(iter.nStatus);
                // Data column D gives attribute D - 6, so column 9 opens attribute 3.
                nAttrNum = mainDataGrid.CurrentColumn.DisplayIndex - m_nStartData;
                if (nAttrNum >= 0 && nAttrNum < m_MaxColumn)  // 数据项
                {
                    info = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        DataSetWin pDelWin = new DataSetWin(iter, info, nAttrNum, m_nType, nFunc);
                        pDelWin.Owner = this;
                        pDelWin.ShowDialog();
                        nCurDisplay = m_nCurDisplay;   // 当前行赋值
                        UpdateReportData();
                        UpdateFrameData();
                    }));
                    // The flag stays 1 until the next call of this handler clears it.
                    InfoFlag.m_nDataInfoFlag = 1;
                }
                else if ((mainDataGrid.CurrentColumn.DisplayIndex) == 3)
                {
                    System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                    dispatcher.BeginInvoke(new Action(delegate
                    {
                        NetRemoteSetWin pDelWin = new NetRemoteSetWin(iter, m_nType);
                        pDelWin.Owner = this;
                        pDelWin.ShowDialog();
                        ModifySelectFrameIP(iter);  // 修改复选框
                        UpdateReportData();
                        UpdateFrameData();
                    }));
                }
        }
        /// <summary>
        /// Opens DataSetWin for a double-clicked sub-table cell of the current frame. Row nSelect
        /// and column D give attribute D - 6 + 8*(nSelect + 1). For example, row 0 and column 8
        /// give 10, the same index UpdateDetailData placed there (read 1, j 2).
        /// </summary>
        private void detailGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataInfo info;
            int nAttrNum = 0;
            int nSelect = 0;
            int nFunc = 0;     // 当前功能码
            int nCurDisplay = 0;
            DataGrid dataGrid = sender as DataGrid;
            if (m_nCurItem < 0)
            {
                return;
            }
            FrameDataItem iter = m_FrameData[m_nCurItem];
            nSelect = dataGrid.SelectedIndex;   // 行选中
            // This handler leaves a set flag in place; mainDataGrid_MouseDoubleClick is the one
            // that clears it.
            if (InfoFlag.m_nDataInfoFlag == 1 || dataGrid.CurrentColumn == null)
            {
                return;
            }
            // With no row selected, or a click outside the data columns, the flag is set so the
            // main grid's next double-click is ignored.
            if (nSelect < 0)
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }
            if (dataGrid.CurrentColumn.DisplayIndex >= (m_nStartData + m_MaxColumn) || dataGrid.CurrentColumn.DisplayIndex < m_nStartData)   // 数据列
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }
            nAttrNum = dataGrid.CurrentColumn.DisplayIndex - m_nStartData + m_MaxColumn * (nSelect + 1);
            nFunc = GetCurFunc(iter.nStatus);
            {
                info = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    DataSetWin pDelWin = new DataSetWin(iter, info, nAttrNum, m_nType, nFunc);
                    pDelWin.Owner = this;
                    pDelWin.ShowDialog();
                    // The row index is saved before UpdateReportData resets m_nCurDisplay to -1.
                    // Only the open sub-table is rebuilt, and nflag 1 keeps its details open when
                    // the row reloads.
                    nCurDisplay = m_nCurDisplay;   // 当前行赋值
                    UpdateReportData();
                    UpdateDetailData(iter, dataGrid, nFunc, nCurDisplay ,1);
                }));
            }
            InfoFlag.m_nDataInfoFlag = 1;
        }
        /// <summary>
        /// Keeps at most one sub-table selection. When a different detail grid gets a selection,
        /// the previous one is cleared, and its own handler then sees index -1 and returns.
        /// </summary>
        private void detailGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)

        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid.SelectedIndex < 0)
            {
                return;
            }
            if (m_oldgrid != null && m_oldgrid != dataGrid)  // 进入切换表项中
            {
                m_oldgrid.SelectedIndex = -1;
            }
            m_oldgrid = dataGrid;
        }
        /// <summary>
        /// Sets the mode-dependent labels and listen mode from the current network item, then
        /// rebuilds both grids. Modes 0 and 1 force nListenMode to 0. Mode 2 turns 0 into 1 and
        /// shows ckbAckData, checked only when the mode is 2. It runs on load and again after the
        /// project and network dialogs.
        /// </summary>
        private void InitGUIDataInfo()
        {
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            ckbAckData.Visibility = System.Windows.Visibility.Hidden;  // 默认非监听模式下隐藏
            switch (m_NetItem.nMode)//0-主模式 1-从模式 2-监听模式
            {
                case 0:
                    sFuncType[0] = "发送";
                    sFuncType[1] = "接收";
                    m_NetItem.nListenMode = 0;
                    break;
                case 1:
                    sFuncType[0] = "接收";
                    sFuncType[1] = "应答";
                    m_NetItem.nListenMode = 0;
                    break;
                case 2:   
                    sFuncType[0] = "接收监听";
                    sFuncType[1] = "应答监听";
                    ckbAckData.Visibility = System.Windows.Visibility.Visible;
                    if (m_NetItem.nListenMode == 0)
                    {
                        m_NetItem.nListenMode = 1;
                    }
                    if (m_NetItem.nListenMode == 2)
                    {
                        ckbAckData.IsChecked = true;
                    }
                    else
                    {
                        ckbAckData.IsChecked = false; // 默认不开启触发应答监听
                    }
                    break;
            }
            // sComMode is indexed by nMode, so nMode must be a valid index there.
            lbMode.Content = "主从模式:" + EBoxMainWindow.sComMode[EBoxMainWindow.m_CurNetItem.nMode];
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Sizes the window to the primary screen less 30 pixels of height. It then runs
        /// InitGUIDataInfo, which rebuilds the grids the constructor built, now with the mode
        /// labels set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = 0;
            this.Top = 0;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;
            mainDataGrid.IsReadOnly = false;
            InitGUIDataInfo();
        }
        public ObservableCollection<City> StatusList
        {
            get { return _statusList; }
            set { _statusList = value; }
        }
        public ObservableCollection<City> DataFormatList
        {
            get { return _DataFormatList; }
            set { _DataFormatList = value; }
        }
        /// <summary>
        /// After a Yes on the confirmation box, deletes every checked frame when any are checked,
        /// or otherwise only the current frame, not its whole group. It then calls UpdateFrameNum
        /// and rebuilds.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)  // 删除功能
        {
            int size = 0;
            int nStart = 0;
            size = SelectFrameNum();  // 获取选择项个数
            if (m_nCurItem < 0 && size == 0)
            {
                System.Windows.MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            MessageBoxResult result = System.Windows.MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                if (size > 0)  // 删除所有选择项
                {
                    DelSelectFrame();
                }
                else
                {
                    FrameDataItem p = m_FrameData[m_nCurItem];
                    nStart = m_nCurItem;
                    m_FrameData.RemoveAt(nStart);
                }
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
            }
        }
        /// <summary>
        /// Removes all frames from m_FrameData after confirmation. With the list empty, the rebuild
        /// enables ckbAckData again.
        /// </summary>
        private void btClear_Click(object sender, RoutedEventArgs e)  // 清空功能
        {
            MessageBoxResult result = System.Windows.MessageBox.Show("是否要清空当前所有数据帧配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                m_FrameData.Clear();
                UpdateReportData();
                UpdateFrameData();
            }
        }
        /// <summary>
        /// Handles the status combo box in column 2. The new index is stored as nStatus at once,
        /// and the queued step clears both attribute lists and rebuilds only when the status really
        /// changed. In listen mode 1, nStatus decides which side GetCurFunc and UpdateFrameData
        /// use.
        /// </summary>
        private void cbxList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int nSel = 0;
                int nStatus = 0;
                if (mainDataGrid.SelectedIndex < 0 || m_nCurItem < 0)
                {
                    return;
                }
                if (mainDataGrid.CurrentColumn == null)
                {
                    return;
                }
                if (mainDataGrid.CurrentColumn.DisplayIndex != 2)
                {
                    return;
                }
                FrameDataItem p = m_FrameData[m_nCurItem];
                nStatus = p.nStatus;   // 当前状态
                nSel = (sender as ComboBox).SelectedIndex;  // 待生成状态
                p.nStatus = nSel;
                // nStatus holds the value captured before the write above, so the comparison in
                // the queued action still sees the change.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (nStatus != p.nStatus)  // 状态需要调整
                    {
                        p.lSendAttr.Clear();
                        p.lAckAttr.Clear();
                        UpdateReportData();
                        UpdateFrameData();
                    }
                }));
            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show("cbxList_SelectionChanged" + err.Message);
            }
        }
        /// <summary>
        /// Stores the edited number from a main-row text box. In listen mode 1 it always goes to
        /// nDelayTime. Otherwise an even display row writes nDelayTime and an odd row
        /// nFrameTimeout, matching what UpdateFrameData shows on each row. No rebuild follows.
        /// </summary>
        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            int nDelayTime = 2;
            m_nCurDisplay = mainDataGrid.SelectedIndex;  // 发送/接收
            SetCurItem();
            // The frame lookup sits outside the try, so a selected row is required, and -1 returns
            // here.
            if (m_nCurDisplay < 0 )
            {
                return;
            }
            FrameDataItem p = m_FrameData[m_nCurItem];
            try
            {
                String sBox = (sender as TextBox).Text;
                // Convert.ToInt32 throws on text that is not a whole number or is outside the
                // Int32 range. The catch then shows the error and puts the stored value back into
                // the box.
                nDelayTime = Convert.ToInt32(sBox);
                if (m_NetItem.nListenMode == 1)
                {
                    p.nDelayTime = nDelayTime;   // 表项间延时
                }
                else
                {
                    if (m_nCurDisplay % 2 == 0)
                    {
                        p.nDelayTime = nDelayTime;   // 表项间延时
                    }
                    else
                    {
                        p.nFrameTimeout = nDelayTime;
                    }
                }
            }
            catch (Exception err)
            {
                System.Windows.MessageBox.Show("txtBox_LostFocus"+err.Message);
                if (m_NetItem.nListenMode == 1)
                {
                    (sender as TextBox).Text = p.nDelayTime.ToString();
                }
                else
                {
                    if (m_nCurDisplay % 2 == 0)
                    {
                        (sender as TextBox).Text = p.nDelayTime.ToString();
                    }
                    else
                    {
                        (sender as TextBox).Text = p.nFrameTimeout.ToString();
                    }
                }
            }
        }
        private void ckbAckData_Click(object sender, RoutedEventArgs e)
        {
            // Value 2 gives separate receive and reply rows per frame, and 1 gives a single row.
            // UpdateFrameData enables this box only for an empty list, so there are no frame rows
            // to rebuild here.
            if ((bool)ckbAckData.IsChecked)  // 开启触发监听
            {
                m_NetItem.nListenMode = 2;   
            }
            else
            {
                m_NetItem.nListenMode = 1;
            }
        }
        /// <summary>
        /// Asks for a target file and stops on anything but OK. It then asks whether to include
        /// notes (Yes gives nflag 0) and passes the frames and current display rows to
        /// App.ExportNetFrameData.
        /// </summary>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            int nflag = 1;   // 0-包含注释信息 1-去除注释信息
            string fileName = "";
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog(); //选择文件
            fileDialog.Title = "请选择保存文件";
            fileDialog.Filter = "所有文件(*.*)|*.*";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = fileDialog.FileName;
            }
            else
            {
                fileName = "";
                return;
            }
            MessageBoxResult result = System.Windows.MessageBox.Show("是否在导出数据中显示注释信息！", "选择", MessageBoxButton.YesNo);
            if (System.Windows.MessageBoxResult.Yes == result)
            {
                nflag = 0;
            }
            App.ExportNetFrameData(m_FrameData, m_DisPlayData, fileName, m_NetItem.nMode, nflag);
        }
        /// <summary>
        /// Appends imported frames after the existing ones, then calls UpdateFrameNum and rebuilds.
        /// A null result from App.ImportNetFrameData changes nothing.
        /// </summary>
        private void btImport_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<FrameDataItem> pData = new ObservableCollection<FrameDataItem>();
            string nPath = App.SelectFileName();
            pData = App.ImportNetFrameData(nPath, m_NetItem.nMode, m_NetItem.nListenMode);
            if(pData == null)
            {
                return;
            }
            for (int i = 0; i < pData.Count; i++)
            {
                FrameDataItem p = pData[i];
                m_FrameData.Add(p);
            }
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateReportData();
            UpdateFrameData();
        }
        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            // Navigation handlers set InfoFlag.m_nCloseFlag to 1 before passing this window to
            // EBoxMainWindow. If the window then closes, Window_Closing lets it go once without
            // asking CloseWindow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComWinShow(this);
        }
        /// <summary>
        /// Opens the project dialog after this handler returns, and reloads labels and grids from
        /// the current network item when it closes.
        /// </summary>
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                CreateProject win = new CreateProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }
        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                OpenProject win = new OpenProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }
        /// <summary>
        /// Saves through App.SaveAllFrameData; menuSave_Click does the same.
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
        /// <summary>
        /// Calls InitGUIDataInfo only when NetSetting changed nMode, comparing the value read
        /// before the dialog with the value after it.
        /// </summary>
        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                int nMode = EBoxMainWindow.m_CurNetItem.nMode;
                NetSetting win = new NetSetting();
                win.Owner = this;
                win.ShowDialog();
                if (nMode != EBoxMainWindow.m_CurNetItem.nMode)   // 主从模式发生改变
                {
                    InitGUIDataInfo();
                }
            }));
        }
        private void btLocat_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }
        private void btSolidify_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }
        /// <summary>
        /// A close started by a navigation handler clears the flag and proceeds. Any other close
        /// asks EBoxMainWindow.CloseWindow and is cancelled when it returns false.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            if (!EBoxMainWindow.CloseWindow())
            {
                e.Cancel = true;   // 取消退出
            }
        }
        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }
        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            App.SaveAllFrameData();
        }
        /// <summary>
        /// Same as btOpenWin_Click: the dialog opens after this handler returns, and
        /// InitGUIDataInfo runs when it closes.
        /// </summary>
        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                OpenProject win = new OpenProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
            }));
        }
        /// <summary>
        /// Same as btCreateWin_Click.
        /// </summary>
        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                CreateProject win = new CreateProject();
                win.Owner = this;
                win.ShowDialog();
                InitGUIDataInfo();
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
        /// <summary>
        /// Same as btNet_Click: the grids are rebuilt only when nMode changed.
        /// </summary>
        private void menuNetSet_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                int nMode = EBoxMainWindow.m_CurNetItem.nMode;
                NetSetting win = new NetSetting();
                win.Owner = this;
                win.ShowDialog();
                if (nMode != EBoxMainWindow.m_CurNetItem.nMode)   // 主从模式发生改变
                {
                    InitGUIDataInfo();
                }
            }));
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
        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }
        /// <summary>
        /// Like the other menu navigation handlers, sets the close flag before handing this window
        /// to EBoxMainWindow.
        /// </summary>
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
        /// <summary>
        /// Same hand-over as btReport_Click.
        /// </summary>
        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }
    }
}
