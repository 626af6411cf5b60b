/*
 * Edits the list of free-protocol serial frames loaded from EBoxMainWindow for type m_nType. Each
 * frame appears as one or two rows in mainDataGrid, a first row and sometimes a reply row, and
 * each group head appears as one row in DGReport. Every add, insert, delete, import, clear or edit
 * writes to the shared frame list and then calls UpdateReportData followed by UpdateFrameData.
 * Those two calls reload m_FrameData, rebuild both grids, and reset the current-row indices and
 * the copy buffer. m_nCurDisplay, m_nCurReport and m_nCurItem link grid rows to frames. SetCurItem
 * and GetCurFunc map a main-grid row to a frame index and function number using m_ComItem, which
 * holds whichever COM item was read last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.ObjectModel;

namespace EBOX
{
    /// <summary>
    /// Page1.xaml 的交互逻辑
    /// </summary>
    public partial class ComFreePro : Window
    {
        /// <summary>
        /// Status choices added in the constructor, in the same order as sStatus, with Value equal
        /// to the position.
        /// </summary>
        public ObservableCollection<City> SelectionList
        {
            get { return _selectionList; }
            set { _selectionList = value; }
        }

        /// <summary>
        /// COM port choices in the order of sComType, where position 0 is COM2; their Value fields
        /// are 1 and 2, not the position.
        /// </summary>
        public ObservableCollection<City> ComTypeList
        {
            get { return _ComTypeList; }
            set { _ComTypeList = value; }
        }

        /// <summary>
        /// Data format choices in the same order as sFormat, with Value equal to the position.
        /// </summary>
        public ObservableCollection<City> DataFormatList
        {
            get { return _DataFormatList; }
            set { _DataFormatList = value; }
        }

        /// <summary>
        /// Template whose nFrameFlags value (0x0101) btAdd_Click and btInsert_Click copy into each
        /// new frame; the other defaults set in the constructor are not read elsewhere in this
        /// class.
        /// </summary>
        private FrameDataItem m_nCurDataItem = new FrameDataItem();

        /// <summary>
        /// Object set as the window's DataContext in the constructor.
        /// </summary>
        private DisplayAllItem vm = new DisplayAllItem();

        /// <summary>
        /// Rows of mainDataGrid, rebuilt by UpdateFrameData with one or two rows per frame, so a
        /// row index is not a frame index (see SetCurItem). It is static, so all instances of the
        /// window share it, and the constructor clears it before binding.
        /// </summary>
        public static ObservableCollection<DisplayAllItem> m_DisPlayData = new ObservableCollection<DisplayAllItem>();

        /// <summary>
        /// Rows of DGReport, rebuilt by UpdateReportData: one per frame that is first in its group
        /// and has nHandFlags at or below zero.
        /// </summary>
        public static ObservableCollection<DisplayReportItem> m_DisPlayReportData = new ObservableCollection<DisplayReportItem>();

        /// <summary>
        /// Frame list for this window; each refresh replaces it with the result of
        /// EBoxMainWindow.GetDataItem(m_nType), and handlers read frames from it by m_nCurItem.
        /// </summary>
        public static ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();

        /// <summary>
        /// Holds the frame copied by btCopy_Click. Both refresh methods clear it, so a paste is
        /// possible only until the next refresh.
        /// </summary>
        ObservableCollection<FrameDataItem> m_CopyData = new ObservableCollection<FrameDataItem>();

        ObservableCollection<DataInfo> m_SendAttrList = new ObservableCollection<DataInfo>();

        ObservableCollection<DataInfo> m_RcvAttrList = new ObservableCollection<DataInfo>();

        /// <summary>
        /// Detail grid that last had a selected row, kept so detailGrid_SelectionChanged can clear
        /// its selection when another detail grid is selected; refreshes reset it to null.
        /// </summary>
        private DataGrid m_oldgrid;//记录上一个详情内表格

        private ObservableCollection<City> _selectionList = new ObservableCollection<City>();

        private ObservableCollection<City> _ComTypeList = new ObservableCollection<City>();

        private ObservableCollection<City> _DataFormatList = new ObservableCollection<City>();

        List<City> lDataType = new List<City>();

        List<City> lDesType = new List<City>();

        /// <summary>
        /// Set to 1 while m_CopyData holds a frame, which makes btInsert_Click paste instead of
        /// inserting a default frame; each refresh sets it back to 0.
        /// </summary>
        public static int m_nCopyFlag = 0;

        /// <summary>
        /// Index into m_FrameData of the frame being worked on, or -1 for none. SetCurItem sets it
        /// from m_nCurDisplay, and SetReportCurItem sets it from m_nCurReport.
        /// </summary>
        public static int m_nCurItem = -1;//记录当前工程文件的编号

        /// <summary>
        /// Selected row of mainDataGrid, or -1; selecting a DGReport row resets it to -1.
        /// </summary>
        public static int m_nCurDisplay = -1;

        /// <summary>
        /// Frame set type passed to each EBoxMainWindow and App call that loads, updates or
        /// renumbers the frames shown here.
        /// </summary>
        public static int m_nType = 2;

        /// <summary>
        /// COM settings object last read from EBoxMainWindow.m_AllCOMItem. SetCurItem, GetCurFunc
        /// and the delay editors read its nMode and nListenMode, so their results depend on which
        /// method assigned it last.
        /// </summary>
        private COMItem m_ComItem = new COMItem();

        /// <summary>
        /// Data cells per row. The main row of a frame shows cell indices 0 to 7, and each detail
        /// row shows the next eight.
        /// </summary>
        public static int m_MaxColumn = 8;

        /// <summary>
        /// Rows built into each detail grid. Detail row n, counted from 1, shows cells n*8 to
        /// n*8+7, so row 321 ends at cell 2575.
        /// </summary>
        public static int m_MaxRow = 321;

        /// <summary>
        /// Display index of the first data column. Columns left of it are not data cells; display
        /// indices 2, 3 and 5 are edited here as status, COM port and delay.
        /// </summary>
        public static int m_nStartData = 6;

        /// <summary>
        /// Selected row of DGReport, or -1; selecting a main-grid row resets it to -1.
        /// </summary>
        private int m_nCurReport = -1;

        private int m_nSelectFlag = 0;//0.未选中 1.选中 

        /// <summary>
        /// Text tables indexed by the matching frame fields: sStatus by nStatus and sComType by
        /// nCOMType, so those fields must stay 0 or 1.
        /// </summary>
        public static string[] sStatus = new string[2];

        public static string[] sFormat = new string[2];

        public static string[] sComType = new string[2];

        public static string[] sDataType = new string[6];

        public static string[] sDesType = new string[6];

        /// <summary>
        /// Function labels indexed as [COM nMode, 0 for a frame's first row or 1 for its reply
        /// row]; nMode must be 0, 1 or 2.
        /// </summary>
        public static string[,] sFuncType = new string[3,2];

        private string m_sFileName = "";//导入的文件名

        /// <summary>
        /// Fills the static text tables, binds both grids to the shared collections, unchecks every
        /// frame and builds both grids; Window_Loaded later runs InitGUIDataInfo, which builds them
        /// again.
        /// </summary>
        public ComFreePro()
        {
            sStatus[0] = "读";
            sStatus[1] = "写";

            sFormat[0] = "二进制";
            sFormat[1] = "ASCII";

            sComType[0] = "COM2";
            sComType[1] = "COM1";

            sDataType[0] = "DI";
            sDataType[1] = "AI";
            sDataType[2] = "AI32";
            sDataType[3] = "本地4变量";
            sDataType[4] = "MDO";
            sDataType[5] = "MAO";

            sFuncType[0, 0] = "发送";
            sFuncType[0, 1] = "接收";
            sFuncType[1, 0] = "接收";
            sFuncType[1, 1] = "应答";
            sFuncType[2, 0] = "接收监听";
            sFuncType[2, 1] = "应答监听";

            // Starts from the first COM item; the refresh methods reassign it per frame.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();

            //创建数据绑定
            this.DataContext = vm;
            //创建数据绑定集合 放置表格上的所有数据

            m_DisPlayData.Clear();
            // The shared static collections are cleared before binding, so no rows from another
            // instance of the window remain.
            mainDataGrid.ItemsSource = m_DisPlayData;


            //创建数据绑定集合 放置表格上的所有数据
            m_DisPlayReportData.Clear();
            DGReport.ItemsSource = m_DisPlayReportData;

            // Rows come only from the frame list. Blank new rows would have no frame, and a sorted
            // view would break the mapping from row position to frame index.
            mainDataGrid.CanUserAddRows = false;//
            mainDataGrid.CanUserSortColumns = false;

            DGReport.CanUserAddRows = false;//
            DGReport.CanUserSortColumns = false;

            //工程文件配置信息
            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nDataOff = 1;
            m_nCurDataItem.nStation = 1;
            m_nCurDataItem.nNumber = 1;

            SelectionList.Add(new City() { Name = "读", Value = 0 });//状态所有内容
            SelectionList.Add(new City() { Name = "写", Value = 1 });//状态所有内容

            ComTypeList.Add(new City() { Name = "COM2", Value = 1 });//通讯端口选择
            ComTypeList.Add(new City() { Name = "COM1", Value = 2 });//通讯端口选择

            DataFormatList.Add(new City() { Name = "二进制", Value = 0 });//状态所有内容
            DataFormatList.Add(new City() { Name = "ASCII", Value = 1 });//状态所有内容

            // Each loaded frame starts unchecked, because m_nSelectFlag is 0 at this point.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType); ;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];
                iter.nSelectFlag = m_nSelectFlag;
            }
            UpdateReportData();//更新表格数据 包括第一个表格和勾选指令界面
            UpdateFrameData();//界面数据变化 更新
        }

        /// <summary>
        /// 更新详情内的数据
        /// </summary>
        /// <param name="iter"></param>
        /// <param name="grid"></param>
        /// <param name="nFunc"></param>
        /// <param name="nDisplay"></param>
        private void UpdateDetailData(FrameDataItem iter, DataGrid grid, int nFunc, int nDisplay,int nflag)
        {
            // Rebuilds the detail list of display row nDisplay with m_MaxRow rows of m_MaxColumn
            // cells for function nFunc, coloured blue where GetDataFrameType returns 1. nflag is
            // stored in nDetailFlag so that mainDataGrid_LoadingRow opens the details the next
            // time the row is loaded. With a null grid, only the data is rebuilt.
            int nNum = 9;
            int nTemp = 1;

            // nDisplay must be a valid index into m_DisPlayData, and the previous detail list of
            // that row is replaced, not cleared.
            DisplayAllItem dis = m_DisPlayData[nDisplay];
            dis.nDetailFlag = nflag;

            dis.itemdata = new ObservableCollection<DisplayItem>();

            // Cell text depends on the mode of the frame's own COM item, so m_ComItem is switched
            // to it here and stays switched after the call.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[iter.nCOMType];

            //将数据写入表格
            nNum = m_MaxRow;
            // nTemp counts detail rows from 1 because cells 0 to 7 are already on the main row;
            // detail row 1 shows cells 8 to 15.
            while (nNum > 0)
            {
                DisplayItem itemDetail = new DisplayItem();

                itemDetail.FrameData = new string[m_MaxColumn];

                itemDetail.DataColor = new SolidColorBrush[m_MaxColumn];

                for (int i = 0; i < m_MaxColumn; i++)
                {
                    // Example: nTemp 3 and i 2 give cell index 3*8+2 = 26 for both the text and
                    // the colour lookup.
                    itemDetail.FrameData[i] = EBoxMainWindow.GetDataDisplay(iter, nTemp * m_MaxColumn + i, nFunc, m_ComItem.nMode, 0);


                    int nType = EBoxMainWindow.GetDataFrameType(iter, nTemp * m_MaxColumn + i, nFunc);
                    if (nType == 1) //valid字体颜色
                    {
                        itemDetail.DataColor[i] = Brushes.Blue;
                    }
                    else//black 系统默认
                    {
                        itemDetail.DataColor[i] = Brushes.Black;
                    }

                }
                itemDetail.sNote = "子表第" + nTemp.ToString() + "行数据。"; //显示备注
                itemDetail.BFColor = Brushes.Green;

                nTemp++;
                nNum--;
                dis.itemdata.Add(itemDetail);

            }
            

            // Each detail column whose header text equals a main column's header gets its Width
            // bound two-way to that column, so resizing either one keeps the detail cells under
            // the main headers.
            if (grid != null)
            {
                grid.ItemsSource = dis.itemdata;
                grid.Items.Refresh();

                // 处理列宽 只修改宽度  同步主窗体
                foreach (var col in grid.Columns)
                {

                    //找到主窗体 匹配的Column
                    var mcol = mainDataGrid.Columns.FirstOrDefault(p => p.Header.ToString() == col.Header.ToString());
                    // A detail column with no matching main header keeps its own width.
                    if (mcol != null)
                    {
                        Binding bind = new Binding();
                        bind.Source = mcol;
                        bind.Mode = BindingMode.TwoWay;
                        bind.Path = new PropertyPath(DataGridColumn.WidthProperty);
                        BindingOperations.SetBinding(col, DataGridColumn.WidthProperty, bind);

                    }
                }
            }
        }

        /// <summary>
        /// 二级菜单更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            // Fills a row's detail grid when WPF loads the row details. The frame is taken from
            // mainDataGrid.SelectedIndex through SetCurItem, and the method returns early when
            // that gives no frame.
            int nNum = 9;
            int nTemp = 1;
            DataGridRow row = e.Row; //row为主表格Row

            int nFunc = 0;

            m_nCurDisplay = mainDataGrid.SelectedIndex; //获取展开Row的行号
            SetCurItem();
            if (m_nCurItem < 0)
            {
                return;
            }

            // Only templates that contain an element named detailGrid are filled.
            if (row != null && e.DetailsElement != null && e.DetailsElement.FindName("detailGrid") != null)
            {
                DataGrid grid = e.DetailsElement.FindName("detailGrid") as DataGrid;    //初始化小表格

                //创建数据绑定集合 放置表格上的所有数据
                DisplayAllItem dis = m_DisPlayData[m_nCurDisplay];
               
                dis.itemdata = new ObservableCollection<DisplayItem>();

                dis.itemdata.Clear();

                grid.ItemsSource = dis.itemdata;


                // The function number and COM item come from the frame, and the loop below builds
                // the same cell table as UpdateDetailData.
                FrameDataItem iter = m_FrameData[m_nCurItem];
                nFunc = GetCurFunc(iter.nStatus);
                m_ComItem = EBoxMainWindow.m_AllCOMItem[iter.nCOMType];

                //设置指定为只读
                grid.IsReadOnly = true;

                nNum = m_MaxRow;
                while (nNum > 0)
                {
                    DisplayItem itemDetail = new DisplayItem();

                    itemDetail.FrameData = new string[m_MaxColumn];

                    itemDetail.DataColor = new SolidColorBrush[m_MaxColumn];

                    for (int i = 0; i < m_MaxColumn; i++)
                    {
                        itemDetail.FrameData[i] = EBoxMainWindow.GetDataDisplay(iter, nTemp * m_MaxColumn + i, nFunc, m_ComItem.nMode, 0);


                        int nType = EBoxMainWindow.GetDataFrameType(iter, nTemp * m_MaxColumn + i, nFunc);
                        if (nType == 1) //valid字体颜色
                        {
                            itemDetail.DataColor[i] = Brushes.Blue;
                        }
                        else//black 系统默认
                        {
                            itemDetail.DataColor[i] = Brushes.Black;
                        }

                    }
                    itemDetail.sNote = "子表第" + nTemp.ToString() + "行数据。"; //显示备注
                    itemDetail.BFColor = Brushes.Green;

                    nTemp++;
                    nNum--;
                    dis.itemdata.Add(itemDetail);
                    

                }

                grid.CanUserSortColumns = false;

                if (grid != null)
                {
                    // nTemp ends at m_MaxRow + 1. With 321 rows the panel is therefore a fixed 160
                    // pixels and scrolls; the 20-pixel-per-row height applies only when m_MaxRow
                    // is seven or less.
                    if (nTemp > 8)
                    {
                        e.DetailsElement.Height = 160;
                    }
                    else
                    {
                        e.DetailsElement.Height = 20 * grid.Items.Count;
                    }
                    
                    // 处理列宽 只修改宽度  同步主窗体
                    foreach (var col in grid.Columns)
                    {

                        //找到主窗体 匹配的Column
                        var mcol = mainDataGrid.Columns.FirstOrDefault(p => p.Header.ToString() == col.Header.ToString());
                        if (mcol != null)
                        {
                            Binding bind = new Binding();
                            bind.Source = mcol;
                            bind.Mode = BindingMode.TwoWay;
                            bind.Path = new PropertyPath(DataGridColumn.WidthProperty);
                            BindingOperations.SetBinding(col, DataGridColumn.WidthProperty, bind);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 格式修改 表格颜色 折叠问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Sets detail visibility and background each time a main-grid row is created or
            // reused.
            DataGridRow row = e.Row;



            if (row != null)
            {
                DisplayItem item = row.Item as DisplayItem;
                if (item != null && item.is_extend)
                {
                    row.DetailsVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    row.DetailsVisibility = System.Windows.Visibility.Collapsed;


                }//只有一行数据的是不可扩展控件 设置为不可扩展Collapsed

                DisplayAllItem item1 = row.Item as DisplayAllItem;

                // nDetailFlag 1 is set by UpdateDetailData when it is called from a detail
                // double-click. It is cleared here so the details open only once, the next time
                // this row is loaded.
                if (item1.nDetailFlag == 1)//招数在外面 小于九个数据自动展开
                {
                    item1.nDetailFlag = 0;
                    row.DetailsVisibility = Visibility.Visible;
                }
                // Number has the form group.position, such as 2.3. Positions 1, 3, 5 and 7 get
                // cyan, 2, 4, 6 and 8 get grey, and positions above 8 keep the default background.
                switch (item1.Number.Split('.')[1])
                {
                    case "1":
                    case "3":
                    case "5":
                    case "7":
                        row.Background = new SolidColorBrush(Color.FromRgb(104, 255, 255));
                        break;
                    case "2":
                    case "4":
                    case "6":
                    case "8":
                        row.Background = new SolidColorBrush(Color.FromRgb(204, 204, 204));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 主表格 同时操作折叠终端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ignores clicks made before any row is selected, and clicks in the fixed columns left
            // of the data columns. Because && binds tighter than ||, the column test applies only
            // when there is a current column.
            if (m_nCurDisplay < 0 || mainDataGrid.CurrentColumn != null && mainDataGrid.CurrentColumn.DisplayIndex < m_nStartData)
            {
                return;
            }
           
            // Walks up the visual tree from the clicked element until it reaches a cell, a column
            // header or the root.
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            while ((dep != null) && !(dep is DataGridCell) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep is DataGridCell)
            {
                while (dep != null && !(dep is DataGridRow))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }
                DataGridRow row = dep as DataGridRow;
                if (null != row)
                {
                    // Only rows whose item is not a DisplayItem toggle their details. First, the
                    // detail list of the selected display row is rebuilt for the current frame,
                    // without a grid.
                    var cell = row.Item as DisplayItem;

                    if (cell == null)
                    {
                        if (m_nCurItem >= 0 && m_nCurItem < m_FrameData.Count)
                        {
                            FrameDataItem iter = m_FrameData[m_nCurItem];
                            int nFunc = GetCurFunc(iter.nStatus);
                            UpdateDetailData(iter, null, nFunc, m_nCurDisplay, 0);
                        }

                        if (row.DetailsVisibility == System.Windows.Visibility.Collapsed)
                        {
                            row.DetailsVisibility = Visibility.Visible;
                        }
                        else
                        {
                            row.DetailsVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {   //主表信息屏蔽
                // A click that reached no cell sets the flag that makes the next call of a
                // double-click handler return without opening the editor.
                InfoFlag.m_nDataInfoFlag = 1;
            }
        }

        /// <summary>
        /// 选中的个数
        /// </summary>
        /// <returns></returns>
        private int SelectFrameNum()
        {
            // Counts frames whose nSelectFlag is 1; an empty list gives 0.
            int nNum = 0;

            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];

                if (iter.nSelectFlag == 1)
                {
                    nNum++;
                }

            }
            return nNum;
        }

        private void btAll_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between checking and unchecking all frames. The refresh then recomputes
            // m_nSelectFlag and the button texts from the actual check count.
            m_nSelectFlag = (m_nSelectFlag == 0) ? 1 : 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];

                iter.nSelectFlag = m_nSelectFlag;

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

        private void DelSelectFrame()
        {
            int nMax = 0;

            nMax = m_FrameData.Count;
            // Walks from the end so that RemoveAt never shifts a frame not yet visited. For
            // example, checked frames 1 and 3 of four are removed as 3, then 1.
            for (int i = nMax - 1; i >= 0; i--)
            {
                FrameDataItem iter = m_FrameData[i];

                if (iter.nSelectFlag == 1)
                {
                    m_FrameData.RemoveAt(i);
                }
            }
            // The checked frames are gone, so the select-all state returns to none.
            m_nSelectFlag = 0;

        }

        /// <summary>
        /// 选中子项 全部存放信息交换区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            // Checks or unchecks the whole group that contains the current frame, mirroring the
            // check box state.
            int nSelectFlag = 0;
            int nNum = 0;
            int nTemp = 0;
            int nFirst = 0;

            if (m_nCurItem < 0)
            {
                return;
            }

            //勾选按钮 相当于ctrl+鼠标左键 操作
            if (((CheckBox)sender).IsChecked == true)
            {
                nSelectFlag = 1;
            }
            else
            {
                nSelectFlag = 0;
            }

            FrameDataItem iter = m_FrameData[m_nCurItem];
            // nFrameFlags holds the group size in bits 8 to 15 and the frame's 1-based position in
            // bits 0 to 7. For example, current frame 5 with flags 0x0302 is 2nd of 3, so nFirst =
            // 5 - 1 = 4, and frames 4, 5 and 6 change.
            nNum = (iter.nFrameFlags >> 8) & 0xFF;
            nTemp = iter.nFrameFlags & 0xff;
            nFirst = m_nCurItem - (nTemp - 1);

            for (nTemp = 0; nTemp < nNum; nTemp++)
            {
                iter = m_FrameData[nFirst + nTemp];

                iter.nSelectFlag = nSelectFlag;

            }
            UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
            UpdateFrameData();//界面数据变化 更新


        }

        /// <summary>
        /// 添加数据点信息 分为三种 初始化空帧 根据通信模式初始化帧 具体分析通信线程确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {

            // Appends one default frame as a group of its own at the end of the list.
            FrameDataItem item = new FrameDataItem();

            // 0x0101 means a group of one frame, at position 1.
            m_nCurDataItem.nFrameFlags = 0x0101;

            item = new FrameDataItem();
            item.lSendAttr = new ObservableCollection<DataInfo>();
            item.lAckAttr = new ObservableCollection<DataInfo>();
            // nFrameNum is 1-based, so the new last frame gets Count + 1.
            item.nFrameNum = m_FrameData.Count + 1;
            item.nCOMType = 0;
            item.nProtocol = 20;
            item.nStatus = 0;
            item.nDataFormat = 0;
            item.nDataMode = 0;//自由没啥用 笼统统一
            item.nFrameFlags = m_nCurDataItem.nFrameFlags;
            item.nCopyFlags = 0;//非自动提取数据帧标志位0
            item.nHandFlags = 0;//01 赋初始值为0
            item.nDelayTime = 20;
            item.nFrameTimeout = 200;
            item.nDIDataFlag = 1;
            item.nDIOffFlag = 1;

            // New frames start on COM type 0, shown as COM2, so the listen mode is copied from
            // that COM item when it is in mode 2.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
            if (m_ComItem.nMode == 2)
            {
                item.nListenMode = m_ComItem.nListenMode;
            }
            m_FrameData.Add(item);
            UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
            UpdateFrameData();//界面数据变化 更新

        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btInsert_Click(object sender, RoutedEventArgs e)
        {
            // Inserts before the group of the current frame: the copied frame in copy mode,
            // otherwise a default one-frame group.
            int nTemp = 0;
            int nNum = 0;
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }

            FrameDataItem iterf = m_FrameData[m_nCurItem];
            // Insertion goes before the first frame of the current group, so groups are never
            // split. For example, current index 7 at position 3 of its group gives nTemp = 7 - 2 =
            // 5.
            nNum = iterf.nFrameFlags & 0xff;
            nTemp = m_nCurItem - (nNum - 1);

            FrameDataItem item = new FrameDataItem();

            // Each buffered frame is copied again into a new frame with its own attribute
            // collections, which AddAttrList fills from the buffered send list (0) and reply list
            // (1).
            if (m_nCopyFlag == 1)//复制
            {
                nNum = 0;
                while (nNum < m_CopyData.Count)
                {
                    FrameDataItem iter = m_CopyData[nNum];
                    item = new FrameDataItem();
                    item.lSendAttr = new ObservableCollection<DataInfo>();
                    item.lAckAttr = new ObservableCollection<DataInfo>();

                    EBoxMainWindow.CopyFrameData(item, iter);
                    EBoxMainWindow.AddAttrList(item, iter.lSendAttr, 0);
                    EBoxMainWindow.AddAttrList(item, iter.lAckAttr, 1);

                    // nTemp advances after each insert, so copied frames keep their order.
                    m_FrameData.Insert(nTemp, item);
                    nTemp++;
                    nNum++;
                }

                // Renumbers the frames, since the insert shifted those after it.
                EBoxMainWindow.UpdateFrameNum(m_nType);

                UpdateReportData();//更新表格数据 包括第一个表格和勾选指令界面
                UpdateFrameData();//界面数据变化 更新
                
            }
            else //新建默认
            {
                //设置标志位
                m_nCurDataItem.nFrameFlags = 0x0101;

                item = new FrameDataItem();
                item.lSendAttr = new ObservableCollection<DataInfo>();

                item.lAckAttr = new ObservableCollection<DataInfo>();
                // The number given here is provisional; UpdateFrameNum renumbers all frames after
                // the insert.
                item.nFrameNum = m_nCurItem + 1;
                item.nCOMType = 0;
                item.nProtocol = 20;
                item.nStatus = 0;
                item.nDataFormat = 0;
                item.nDataMode = 0;//自由没啥用 笼统统一
                item.nFrameFlags = m_nCurDataItem.nFrameFlags;
                item.nCopyFlags = 0;//非自动提取数据帧标志位0
                item.nHandFlags = 0;//01 赋初始值为0
                item.nDelayTime = 20;
                item.nFrameTimeout = 200;
                item.nDIDataFlag = 1;
                item.nDIOffFlag = 1;

                m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
                if (m_ComItem.nMode == 2)
                {
                    item.nListenMode = m_ComItem.nListenMode;
                }
                m_FrameData.Insert(nTemp, item);

                EBoxMainWindow.UpdateFrameNum(m_nType);

                UpdateReportData();//更新表格数据 包括第一个表格和勾选指令界面
                UpdateFrameData();//界面数据变化 更新
            }
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }

            // Only the current frame is copied, not the rest of its group.
            FrameDataItem iterSrc = m_FrameData[m_nCurItem];

            //列表数据拷贝到信息交换区
            m_CopyData.Clear();

            FrameDataItem iter = new FrameDataItem();
            iter.lSendAttr = new ObservableCollection<DataInfo>();

            iter.lAckAttr = new ObservableCollection<DataInfo>();
            EBoxMainWindow.CopyFrameData(iter, iterSrc);
            EBoxMainWindow.AddAttrList(iter, iterSrc.lSendAttr, 0);
            EBoxMainWindow.AddAttrList(iter, iterSrc.lAckAttr, 1);

            m_CopyData.Add(iter);
            // The buffer lasts until the next refresh, which clears it, sets m_nCopyFlag to 0 and
            // resets the Insert button text.
            m_nCopyFlag = 1;

            btInsert.Content = "粘贴";
        }


        /// <summary>
        /// 设定详情内 当前编辑的单元格列表
        /// </summary>
        public void SetCurItem()
        {
            //从模式 转换为帧数据 函数处理 设备编号为帧数据顺序编号

            if ((m_ComItem.nListenMode == 1) && (m_ComItem.nMode == 2))
            {   //监听 帧数据格式显示 响应正确帧后在进行筛选
                // A mode-2 COM item in listen mode 1 gives each display row one frame, so the row
                // index is used as the frame index.
                m_nCurItem = m_nCurDisplay;

            }
            else
            {   //数据显示配置顺序 DI AI
                // Otherwise each frame fills two display rows, its first row and then its reply
                // row, so row 5 gives frame 2. The check below is needed because -1 / 2 is 0 in
                // C#.
                m_nCurItem = m_nCurDisplay / 2;//得到是第几行配置

                if (m_nCurDisplay < 0)
                {
                    m_nCurItem = -1;
                }
            }

        }

        /// <summary>
        /// 根据当前帧状态确定现在的功能
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public int GetCurFunc(int nStatus)
        {
            // Returns 0 for a frame's first row and 1 for its reply row; callers pass it to the
            // EBoxMainWindow data lookups.
            int nFunc = 0;
            if ((m_ComItem.nListenMode == 1) && (m_ComItem.nMode == 2))
            {
                // In listen mode each frame has one row, so the function comes from the status
                // instead: status 1 gives 0, and any other status gives 1.
                if ((nStatus == 1))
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
                // Even display rows give 0 and odd rows give 1, so m_nCurDisplay must already be
                // set.
                nFunc = m_nCurDisplay % 2;
                
            }
            
            return nFunc;
        }

        /// <summary>
        /// 报表 选中的行
        /// </summary>
        public void SetReportCurItem()
        {
            // This maps a report row back to a frame index. The index moves up by one for each
            // frame without a report row (not first in its group, or nHandFlags above 0) met
            // before the index is reached. Report row 2, with only frame 1 having nHandFlags 2,
            // gives frame 3.
            m_nCurItem = m_nCurReport;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];

                if (((iter.nFrameFlags & 0xff) != 0x1) || (iter.nHandFlags > 0))
                {
                    m_nCurItem++;
                }

                // Stops once the adjusted index no longer lies beyond the frame being checked;
                // when no frames are skipped, this happens at i = m_nCurReport.
                if (m_nCurItem <= i)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 更新详情内容
        /// </summary>
        /// <param name="dgData"></param>
        public void UpdateAttrData(DataGrid dgData, FrameDataItem iter, int nCurDisplay, int nFunc)
        {
            // Refreshes only the eight main-row cells and the report text of one display row, then
            // redraws dgData; nCurDisplay must index m_DisPlayData.
            EBoxMainWindow.UpdateFreeData(m_nType);

            DisplayAllItem dis = m_DisPlayData[nCurDisplay];

            m_ComItem = EBoxMainWindow.m_AllCOMItem[iter.nCOMType];

            for (int i = 0; i < m_MaxColumn; i++)
            {
                dis.FrameData[i] = EBoxMainWindow.GetDataDisplay(iter, i, nFunc, m_ComItem.nMode, 0);


                int nType = EBoxMainWindow.GetDataFrameType(iter, i, nFunc);
                if (nType == 1) //valid字体颜色
                {
                    dis.DataColor[i] = Brushes.Blue;
                }
                else//black 系统默认
                {
                    dis.DataColor[i] = Brushes.Black;
                }
            }

            // Only frames with nCopyFlags 1 get report text here, and a null report item leaves
            // sReport as it was.
            if (iter.nCopyFlags == 1)
            {
                //从自由信息中读取分享信息
                ReprotConfig reportItem = EBoxMainWindow.GetReportItem(iter, m_nType);

                if (reportItem != null)
                {
                    // Status 1 on a mode-0 COM item, or status 0 on a mode-1 item, shows the data
                    // source address. Any other combination shows the local storage address when
                    // nCloudType is 1, and the cloud address otherwise.
                    if (((iter.nStatus == 1) && (m_ComItem.nMode == 0))
                        || ((iter.nStatus == 0) && (m_ComItem.nMode == 1)))
                    {
                        dis.sReport = "数据来源：" + reportItem.sDesAddr;

                    }
                    else
                    {
                        //发送端
                        if (iter.nCloudType == 1)
                        {
                            dis.sReport = "本地存储地址：" + reportItem.sDesAddr;
                        }
                        else
                        {
                            dis.sReport = "上云地址：" + reportItem.sDesAddr;
                        }
                    }


                }

            }

            dgData.Items.Refresh();

        }

        /// <summary>
        /// 表格自动适应宽度
        /// </summary>
        /// <param name="dgData"></param>
        public void AutoSizeTable(DataGrid dgData)
        {
        }

        /// <summary>
        /// 列宽
        /// </summary>
        /// <param name="dgData"></param>
        private void AutoSizeCol(DataGrid dgData)
        {
        }

        /// <summary>
        /// 数据点界面 发生改变
        /// </summary>
        public void UpdateFrameData()
        {
            // Rebuilds mainDataGrid from a freshly loaded frame list, then resets the selection
            // indices, copy buffer and Insert button. nNo numbers groups and nNumber numbers rows
            // within a group, giving labels such as 1.1 and 1.2.
            int nNo = 1;

            int nNumber = 1;

            int nFrameNum = 0;

            //解析获取到当前内存数据 先不采用判断数据区域改变 解析完成自由协议数据 其他协议配置好后 该数据改变
            EBoxMainWindow.UpdateFreeData(m_nType);

            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);

            m_DisPlayData.Clear();

            DisplayAllItem dis = new DisplayAllItem(); 

            //将数据写入表格
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                dis = new DisplayAllItem(); 
                FrameDataItem iter = m_FrameData[i];

                //根据当前通信模式设置 改变解析的功能号 主要用于监听模式
                m_ComItem = EBoxMainWindow.m_AllCOMItem[iter.nCOMType];
                // Function number for the first row: 1 for a status-0 frame on a mode-2 COM item
                // whose listen mode is 0 or 1, and 0 otherwise.
                nFrameNum = 0;
                if ((m_ComItem.nMode == 2)
                    && (iter.nStatus == 0) && (iter.nListenMode <= 1) )
                {   //监听应答正确帧 需要与监听主动帧单独分开
                    nFrameNum = 1;
                }
                else if ((m_ComItem.nMode == 2)
                    && (iter.nStatus == 1) && (iter.nListenMode <= 1))
                {   //监听应答正确帧 需要与监听主动帧单独分开
                    nFrameNum = 0;
                }


                dis.Number = nNo.ToString() + "." + nNumber.ToString();
                dis.Protocol = "自由通讯";
                dis.Status = sStatus[iter.nStatus];
                dis.COMType = sComType[iter.nCOMType];
                // The function text depends on the frame's COM mode; column 0 of sFuncType labels
                // this row and column 1 labels the reply row.
                dis.Func = sFuncType[m_ComItem.nMode, 0];
                
                // The first row shows the send delay and the reply row shows nFrameTimeout; the
                // delay editors write back to these fields by row parity.
                dis.DelayTime = iter.nDelayTime.ToString();

                dis.nSelectFlag = iter.nSelectFlag;

                dis.sThickness = "0";//厚度
                dis.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                dis.BFColor = Brushes.Green;

                //格式增加
                dis.FrameData = new string[m_MaxColumn];

                dis.DataColor = new SolidColorBrush[m_MaxColumn];

                //现在的界面需要通过功能号判断
                for (int j = 0; j < m_MaxColumn; j++)
                {
                    dis.FrameData[j] = EBoxMainWindow.GetDataDisplay(iter, j, nFrameNum, m_ComItem.nMode, 0);

                    

                    int nType = EBoxMainWindow.GetDataFrameType(iter, j, nFrameNum);

                    if (nType == 1) //valid字体颜色
                    {
                        dis.DataColor[j] = Brushes.Blue;
                    }
                    else//black 系统默认
                    {
                        dis.DataColor[j] = Brushes.Black;
                    }

                }

                if (iter.nCopyFlags == 1)
                {
                    //从自由信息中读取分享信息
                    ReprotConfig reportItem = EBoxMainWindow.GetReportItem(iter, m_nType);

                    if (reportItem != null)
                    {
                        
                        if (((iter.nStatus == 1) && (m_ComItem.nMode == 0))
                            || ((iter.nStatus == 0) && (m_ComItem.nMode == 1)))
                        {
                            dis.sReport = "数据来源：" + reportItem.sDesAddr;

                        }
                        else
                        {   //发送端
                            if (iter.nCloudType == 1)
                            {
                                dis.sReport = "本地存储地址：" + reportItem.sDesAddr;
                            }
                            else
                            {
                                dis.sReport = "上云地址：" + reportItem.sDesAddr;
                            }
                        }
                        

                    }

                }

                // Only a group's first row, labelled x.1, gets a thickness other than 0.
                if (nNumber == 1)
                {
                    dis.sThickness = "1.25";
                }

                m_DisPlayData.Add(dis);

                nNumber++;


                //主从模式 或者 监听模式准备状态下才有应答帧
                if ((m_ComItem.nMode < 2) || (iter.nListenMode == 2))
                {
                    // The reply row always uses function 1 and shows the frame timeout.
                    // SetCurItem's divide-by-two mapping depends on this row being present
                    // whenever the COM item is not in listen mode 1.
                    dis = new DisplayAllItem();
                    dis.Number = nNo.ToString() + "." + nNumber.ToString();
                    dis.Protocol = "自由通讯";
                    dis.Status = sStatus[iter.nStatus];
                    dis.COMType = sComType[iter.nCOMType];
                    dis.Func = sFuncType[m_ComItem.nMode, 1];
                    dis.DelayTime = iter.nFrameTimeout.ToString();
                    dis.nSelectFlag = iter.nSelectFlag;
                    dis.sThickness = "0";//厚度
                    dis.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                    dis.FrameData = new string[m_MaxColumn];

                    dis.DataColor = new SolidColorBrush[m_MaxColumn];
                    for (int j = 0; j < m_MaxColumn; j++)
                    {
                        dis.FrameData[j] = EBoxMainWindow.GetDataDisplay(iter, j, 1, m_ComItem.nMode, 0);


                        int nType = EBoxMainWindow.GetDataFrameType(iter, j, 1);
                        if (nType == 1) //valid字体颜色
                        {
                            dis.DataColor[j] = Brushes.Blue;
                        }
                        else//black 系统默认
                        {
                            dis.DataColor[j] = Brushes.Black;
                        }

                    }
                    m_DisPlayData.Add(dis);
                    nNumber++;

                }

                // A frame whose position equals its group size closes the group, so the next frame
                // starts a new group number at row 1. For example, two frames flagged 0x0201 and
                // 0x0202 in mode 0 give rows 1.1 to 1.4, and the next frame is labelled 2.1.
                if ((iter.nFrameFlags & 0xff) == iter.nFrameFlags >> 8)
                {
                    nNo++;
                    nNumber = 1;
                }


            }
            //更新界面控件
            mainDataGrid.Items.Refresh();

            // After a refresh nothing stays selected, and any pending paste is dropped.
            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInsert.Content = "插入";

            m_CopyData.Clear();
            // The listen-reply check box can be changed only while the list holds no frames.
            if (m_FrameData.Count > 0)
            {
                ckbAckData.IsEnabled = false;
            }
            else
            {
                ckbAckData.IsEnabled = true;
            }
        }

        /// <summary>
        /// 更新表格数据 包括附属信息
        /// </summary>
        public void UpdateReportData()
        {
            // Rebuilds DGReport with one row per group head, numbered from 1. It then resets the
            // selection state and sets the Delete and Select All button texts from the checked
            // count.
            int nNo = 1;

            int nSelectFlag = 0;

            ReprotConfig reportItem = new ReprotConfig();

            //解析获取到当前内存数据 先不采用判断数据区域改变 解析完成自由协议数据 其他协议配置好后 该数据改变
            EBoxMainWindow.UpdateFreeData(m_nType);

            //将各协议通讯数据均解析出来 到源数据加 且添加报表内容 只是协议不同
            EBoxMainWindow.UpdateReportType();


            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);

            m_DisPlayReportData.Clear();


            DisplayReportItem dis = new DisplayReportItem(); ;

            //将数据写入表格
            for (int i = 0; i < m_FrameData.Count; i++)
            {

                dis = new DisplayReportItem();  

                FrameDataItem iter = m_FrameData[i];

                // Number counts report rows, not frames: skipped frames do not advance nNo.
                dis.Number = nNo.ToString();
                dis.Protocol = "串口自由协议";
                dis.Status = sStatus[iter.nStatus];
                dis.COMType = sComType[iter.nCOMType];
                dis.DelayTime = iter.nDelayTime.ToString();
                dis.nSelectFlag = iter.nSelectFlag;

                //只是计算不为0帧的
                if (((iter.nFrameFlags & 0xff) == 0x1) && (iter.nHandFlags <= 0))
                {
                    //重新获取该条指令的 报表内容
                    reportItem = EBoxMainWindow.GetReportItem(iter, m_nType);
                    dis.sSourceAdd = reportItem.sSourceAdd;
                    dis.sDesAddr = reportItem.sDesAddr;
                    dis.sPLCAddr = reportItem.sPLCAddr;
                    dis.sReport = reportItem.sReport;
                    dis.sAllPLCAddr = reportItem.sAllPLCAddr;
                    dis.sSourceAddlist = reportItem.sSourceAddlist;
                    m_DisPlayReportData.Add(dis);

                    nNo++;
                }

            }

            //更新界面控件
            DGReport.Items.Refresh();

            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInsert.Content = "插入";

            // With every frame checked, Select All switches to its clear state. With none checked,
            // Delete acts on the selected item instead of the checked ones.
            nSelectFlag = SelectFrameNum();

            if (nSelectFlag > 0)
            {
                btDel.Content = "删除勾选项";
                if (nSelectFlag == m_FrameData.Count)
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

        /// <summary>
        /// 报表数据单选控件选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGReport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (-1) changes nothing. This also stops the mutual reset below
            // from bouncing between the two grids.
            if (DGReport.SelectedIndex < 0)
            {
                return;
            }

            //允许单选 一个重置另一个-1
            mainDataGrid.SelectedIndex = -1;
            m_nCurDisplay = -1;

            // Starts from the report row and lets SetReportCurItem step past frames that have no
            // report row.
            m_nCurReport = DGReport.SelectedIndex;
            m_nCurItem = m_nCurReport;
            SetReportCurItem();
        }

        /// <summary>
        /// 显示选中单元格控件 初始-1 未选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }

            //允许单选 一个重置另一个-1
            DGReport.SelectedIndex = -1;
            m_nCurReport = -1;
            // Selecting a main row maps it to a frame through SetCurItem, after the report
            // selection is cleared.
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
        }

        /// <summary>
        /// 双击主窗体表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int nAttrNum = 0;//在初始化的一行数据中单元索引号
            int nFunc = 0; //当前的功能号

            int nCurDisplay = 0;

            // Opens the editor for a data cell in a frame's main row.
            m_nCurDisplay = mainDataGrid.SelectedIndex;//表格选中编号
            SetCurItem();//转换为数据配置顺序编号

            // A pending flag, set by a click outside cells or by a previous edit, makes this
            // double-click return; the flag is cleared here.
            if ((InfoFlag.m_nDataInfoFlag == 1) || (mainDataGrid.CurrentColumn == null))
            {
                InfoFlag.m_nDataInfoFlag = 0;
                return;
            }

            if (m_nCurDisplay == -1)
            {
                return;
            }

            FrameDataItem iter = m_FrameData[m_nCurItem];
            //当前指令选中单元格功能号
            nFunc = GetCurFunc(iter.nStatus);

            //除去前六位
            nAttrNum = mainDataGrid.CurrentColumn.DisplayIndex - m_nStartData;
            // Display columns 6 to 13 map to cells 0 to 7; any other column does nothing.
            if (nAttrNum >= 0 && nAttrNum < m_MaxColumn)
            {

                DataInfo info = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);

                // The dialog opens later through the dispatcher, after this event has finished.
                // When it closes, both grids are rebuilt from the edited frame list.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var editWin = new DataSetWin(iter, info, nAttrNum, m_nType, nFunc);
                    //设置指向父窗体
                    editWin.Owner = this;
                    editWin.ShowDialog();

                    nCurDisplay = m_nCurDisplay;
                    UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
                    UpdateFrameData();//界面数据变化 更新
                }), null);


                // Set right after scheduling, so the next call of a double-click handler returns
                // early.
                InfoFlag.m_nDataInfoFlag = 1;
            }
        }

        /// <summary>
        /// 双击详情表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void detailGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int nAttrNum = 0;//在初始化的一行数据中 单个单元格索引号
            int nIndex = 0;//在初始化的一行数据中 第几个
            int nFunc = 0; //当前的功能号

            int nCurDisplay = 0;

            DataGrid currentGrid = sender as DataGrid;

            // Needs a current frame, which comes from the main row selected when the details were
            // opened.
            if (m_nCurItem < 0)
            {
                return;
            }
            FrameDataItem iter = m_FrameData[m_nCurItem];

            nIndex = currentGrid.SelectedIndex;

            // Unlike the main-grid handler, this one returns on the flag without clearing it.
            if ((InfoFlag.m_nDataInfoFlag == 1) || (currentGrid.CurrentColumn == null))
            {

                return;
            }


            if (nIndex < 0)
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }
            //双击不在数据列名底下则不处理
            if (currentGrid.CurrentColumn.DisplayIndex >= m_nStartData + m_MaxColumn || currentGrid.CurrentColumn.DisplayIndex < m_nStartData)
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }


            //为当前指令配置下的第几个数据项
            nAttrNum = currentGrid.CurrentColumn.DisplayIndex - m_nStartData + m_MaxColumn * (nIndex+1);//当前的数据项编号

            //判断当前配置功能

            nFunc = GetCurFunc(iter.nStatus);


            // Cell index for detail row r (from 0) and data column c (from 0) is c + 8*(r+1),
            // matching UpdateDetailData. For example, row 0 at display index 8 gives 2 + 8 = 10.
            DataInfo info = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);

            // UpdateReportData resets m_nCurDisplay to -1. The saved row is therefore restored and
            // mapped to a frame again before the detail list is rebuilt with flag 1, which reopens
            // the details when the row is reloaded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var editWin = new DataSetWin(iter, info, nAttrNum, m_nType, nFunc);
                //设置指向父窗体
                editWin.Owner = this;
                editWin.ShowDialog();

                nCurDisplay = m_nCurDisplay;
                UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面

                m_nCurDisplay = nCurDisplay;

                SetCurItem();

                //刷新小表格界面
                UpdateDetailData(iter, currentGrid, nFunc, nCurDisplay,1);
            }), null);


            InfoFlag.m_nDataInfoFlag = 1;

        }


        /// <summary>
        /// 详情数据单选控件选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void detailGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;


            if (dg.SelectedIndex < 0)
            {
                return;
            }

            // Keeps at most one detail grid with a selection, by clearing the grid that was
            // selected before.
            if (m_oldgrid != null && m_oldgrid != dg)
            {
                m_oldgrid.SelectedIndex = -1;
            }

            m_oldgrid = dg;
        }



        /// <summary>
        /// 初始化界面信息
        /// </summary>
        private void InitGUIDataInfo()
        {
            // Aligns the listen modes of the first two COM items with the first item's mode, shows
            // both modes in lbMode, then rebuilds both grids.
            ckbAckData.Visibility = Visibility.Hidden;
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
            switch (m_ComItem.nMode)
            {
                // Modes 0 and 1 do not listen, so both items get listen mode 0.
                case 0:
                case 1:
                    m_ComItem.nListenMode = 0;

                    m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
                    m_ComItem.nListenMode = 0;
                    break;
                case 2:
                    ckbAckData.Visibility = Visibility.Visible;

                    // In mode 2 with listen mode 0, both items get listen mode 1.
                    if (m_ComItem.nListenMode == 0)
                    {
                        m_ComItem.nListenMode = 1;

                        m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
                        m_ComItem.nListenMode = 1;
                    }
                    else if (m_ComItem.nListenMode == 2)//发送应答 监听响应
                    {
                        // Listen mode 2 on the first item checks the box and copies mode 2 to the
                        // second item.
                        ckbAckData.IsChecked = true;

                        m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
                        m_ComItem.nListenMode = 2;

                    }
                    else
                    {
                        // Any other value unchecks the box and sets the second item to 1, while
                        // the first item keeps its value.
                        ckbAckData.IsChecked = false;

                        m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
                        m_ComItem.nListenMode = 1;
                    }
                    break;
                default:
                    break;
            }
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
            // sComMode is indexed by nMode, and m_AllCOMItem[0] is labelled COM2, matching
            // sComType.
            lbMode.Content = "主从模式:COM2 " + EBoxMainWindow.sComMode[m_ComItem.nMode];

            m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
            lbMode.Content += ",COM1 " + EBoxMainWindow.sComMode[m_ComItem.nMode];

            //报表界面确定
            UpdateReportData();
            UpdateFrameData();//界面数据变化 更新
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the primary screen from the top-left corner, 30 pixels short of its height.
            this.Left = 0.0;
            this.Top = 0.0;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;

            InitGUIDataInfo();

            // The grid becomes editable only after loading, so the delay, status and COM columns
            // can be changed.
            mainDataGrid.IsReadOnly = false;
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            int nNum = 0;
            int nSelectFlag = 0;

            // Checked frames take priority: if any are checked, all of them are deleted and the
            // current frame is ignored.
            nSelectFlag = SelectFrameNum();
            if ((m_nCurItem < 0) && (nSelectFlag == 0))
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            //响应按钮事件的语句,这里将弹出对话框;  
            var value = MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (value == MessageBoxResult.Yes)
            {
                if (nSelectFlag > 0)
                {
                    DelSelectFrame();
                }
                else
                {
                    FrameDataItem iter = m_FrameData[m_nCurItem];
                    nNum = m_nCurItem;

                    // Only the current frame is removed, not the rest of its group.
                    m_FrameData.RemoveAt(nNum);
                   
                }

                EBoxMainWindow.UpdateFrameNum(m_nType);

                UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
                UpdateFrameData();//界面数据变化 更新
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            //响应按钮事件的语句,这里将弹出对话框;  
            var value = MessageBox.Show("是否要清空当前所有数据帧配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (value == MessageBoxResult.Yes)
            {
                // After clearing, the refresh builds empty grids and enables the listen-reply
                // check box again.
                m_FrameData.Clear();

                UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
                UpdateFrameData();//界面数据变化 更新
            }
        }

        /// <summary>
        /// 主表 周期 时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Writes an edited delay cell (display index 5) back into the frame when editing ends.
            m_nCurDisplay = mainDataGrid.SelectedIndex;//表格选中编号
            SetCurItem();
            int nTemp = 0;
            if (mainDataGrid.CurrentColumn != null && mainDataGrid.CurrentColumn.DisplayIndex == 5)
            {

                if (!(e.EditingElement is TextBox))
                    return;


                //先解析得到新的命令名称
                string nDelayValue = (e.EditingElement as TextBox).Text;
                FrameDataItem frame = m_FrameData[m_nCurItem];
                try
                {
                    // Convert.ToInt32 throws on text that is not a number or is outside the Int32
                    // range. The catch shows the message and puts the stored value back into the
                    // editor.
                    nTemp = Convert.ToInt32(nDelayValue);

                    // In listen mode 1 a frame has one row, so the cell is always its delay.
                    // Otherwise even rows hold the delay and odd reply rows hold the timeout, as
                    // UpdateFrameData lays them out.
                    if (m_ComItem.nListenMode == 1)
                    {   //监听模式不对样
                        frame.nDelayTime = nTemp;
                    }
                    else
                    {
                        if (m_nCurDisplay % 2 == 0)
                        {//主动
                            frame.nDelayTime = nTemp;
                        }
                        else
                        {//被动
                            frame.nFrameTimeout = nTemp;
                        }
                    }


                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);

                    if (m_nCurDisplay % 2 == 0)//主动
                    {
                        (e.EditingElement as TextBox).Text = frame.nDelayTime.ToString();
                    }
                    else//被动
                    {
                        (e.EditingElement as TextBox).Text = frame.nFrameTimeout.ToString();
                    }

                }

            }
        }

        /// <summary>
        /// 监听模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Writes back the value of a text box that loses focus, in the same way as
            // mainDataGrid_CellEditEnding, but without checking which column the box is in.
            m_nCurDisplay = mainDataGrid.SelectedIndex;//表格选中编号
            SetCurItem();

            if (m_nCurDisplay < 0)
            {
                return;
            }
            FrameDataItem frame = m_FrameData[m_nCurItem];
            try
            {
                int nTemp = 0;

                string nDelayValue = (sender as TextBox).Text;

                nTemp = Convert.ToInt32(nDelayValue);

                if (m_ComItem.nListenMode == 1)
                {   //监听模式不对样
                    frame.nDelayTime = nTemp;
                }
                else
                {
                    if (m_nCurDisplay % 2 == 0)
                    {//主动
                        frame.nDelayTime = nTemp;
                    }
                    else
                    {//被动
                        frame.nFrameTimeout = nTemp;
                    }
                }


            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);

                if (m_ComItem.nListenMode == 1)
                {   //监听模式不对样
                    (sender as TextBox).Text = frame.nDelayTime.ToString();
                }
                else
                {
                    if (m_nCurDisplay % 2 == 0)
                    {//主动
                        (sender as TextBox).Text = frame.nDelayTime.ToString();
                    }
                    else
                    {//被动
                        (sender as TextBox).Text = frame.nFrameTimeout.ToString();
                    }
                }


            }
        }

        private void cbxList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                // Acts only when a row and a frame are selected and the status column (display
                // index 2) is current.
                if (mainDataGrid.SelectedIndex < 0 || m_nCurItem < 0)
                {
                    return;
                }

                if (mainDataGrid.CurrentColumn == null || mainDataGrid.CurrentColumn.DisplayIndex != 2)
                {
                    return;
                }


                int nTemp = 0;
                FrameDataItem frame = m_FrameData[m_nCurItem];

                // The old status is kept so the deferred step can tell whether it changed.
                nTemp = frame.nStatus;
                frame.nStatus = (sender as ComboBox).SelectedIndex;

                // Runs after this event returns. A changed status clears all send and reply
                // attributes of the frame and rebuilds both grids; choosing the same status keeps
                // them.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {


                    if (nTemp != frame.nStatus)
                    {
                        frame.lSendAttr.Clear();//清理所有参数
                        frame.lAckAttr.Clear();//清理所有参数

                        UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
                        UpdateFrameData();//界面数据变化 更新
                    }
                }), null);

            }
            catch (Exception err)
            {

                MessageBox.Show("cbxList_SelectionChanged" + err.Message);
            }

        }


        /// <summary>
        /// Handles the COM column (display index 3) the same way: a changed COM type makes that COM
        /// item current and rebuilds the grids, but the attributes are kept.
        /// </summary>
        private void COMTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }

            if (mainDataGrid.CurrentColumn == null || mainDataGrid.CurrentColumn.DisplayIndex != 3)
            {
                return;
            }

            int nTemp = 0;
            FrameDataItem frame = m_FrameData[m_nCurItem];

            nTemp = frame.nCOMType;
            frame.nCOMType = (sender as ComboBox).SelectedIndex;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {


                if (nTemp != frame.nCOMType)
                {
                    m_ComItem = EBoxMainWindow.m_AllCOMItem[frame.nCOMType];
                    UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
                    UpdateFrameData();//界面数据变化 更新
                }
            }), null);

        }


        private void DataFormatList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }


            // Stores the format at once, without a column check and without rebuilding the grids.
            FrameDataItem frame = m_FrameData[m_nCurItem];
            frame.nDataFormat = (sender as ComboBox).SelectedIndex;

        }

        /// <summary>
        /// 导出配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            // 1 exports without comment information; answering Yes to the prompt below sets 0,
            // which exports with it.
            int nType = 1;

            //实例化一个保存文件的对话框  
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();

            //设置保存文件对话框的标题  

            sfd.Title = "请选择保存文件";

            //设置所有文件类型  

            sfd.Filter = "所有文件(*.*)|*.*";

            // Cancelling the dialog clears the stored file name and exports nothing.
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //当前工程文件保存路径
                m_sFileName = sfd.FileName;
            }
            else
            {
                //当前工程文件保存路径
                m_sFileName = "";
                return;
            }

            //响应按钮事件的语句,这里将弹出对话框;  
            var value = MessageBox.Show("是否在导出数据中显示注释信息！", "确定", MessageBoxButton.YesNo);
            if (value == MessageBoxResult.Yes)
            {
                nType = 0;
            }

            // Exports the frame list together with the main-grid rows as they are currently shown.
            App.ExportComFrameData(m_FrameData, m_DisPlayData, m_sFileName, nType);
        }


        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btImport_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<FrameDataItem> m_ImportFrameItem = new ObservableCollection<FrameDataItem>();

            // A null result from ImportComFrameData means the file held no data for this protocol,
            // and nothing changes.
            m_sFileName = App.SelectFileName();


            //解析源数文件
            m_ImportFrameItem = App.ImportComFrameData(m_sFileName);
            if (m_ImportFrameItem == null)//源文件非此协议数据
            {
                return;
            }

            // Imported frames are appended after the existing ones, then renumbered and shown.
            for (int i = 0; i < m_ImportFrameItem.Count; i++)
            {
                FrameDataItem iter = m_ImportFrameItem[i];
                m_FrameData.Add(iter);
            }
            EBoxMainWindow.UpdateFrameNum(m_nType);

            UpdateReportData(); //更新表格数据 包括第一个表格和勾选指令界面
            UpdateFrameData();//界面数据变化 更新
        }

        /// <summary>
        /// 监听应答
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckbAckData_Click(object sender, RoutedEventArgs e)
        {

            // Applies the check box to both COM items: checked gives listen mode 2, unchecked
            // gives 1. The grids are not rebuilt here, and frames take the value only when added
            // or inserted.
            for (int i = 0; i < 2; i++)
            {
                m_ComItem = EBoxMainWindow.m_AllCOMItem[i];

                if (ckbAckData.IsChecked == true)
                {
                    m_ComItem.nListenMode = 2;
                }
                else
                {
                    m_ComItem.nListenMode = 1;
                }
            }
        }

        private void btReport_Click(object sender, RoutedEventArgs e)
        {
            // Setting the close flag first means that, if this window is closed during the switch,
            // Window_Closing skips its confirmation.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCreateWin_Click(object sender, RoutedEventArgs e)
        {
            // The project dialog runs modally after this event; on return, InitGUIDataInfo
            // re-reads the COM modes and rebuilds the grids.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CreateProject editWin = new CreateProject();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置
            }), null);
        }

        private void btOpenWin_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as btCreateWin_Click, using the open-project dialog.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OpenProject editWin = new OpenProject();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置

            }), null);
        }

        private void btSaveWin_Click(object sender, RoutedEventArgs e)
        {

            // Saves without rebuilding the grids or changing the selection.
            App.SaveAllFrameData();
        }

        private void btHome_Click(object sender, RoutedEventArgs e)
        {
            // Sets the close flag before handing over to the home window, as the other navigation
            // buttons do.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HomeWindow(this);
        }

        private void btCom_Click(object sender, RoutedEventArgs e)
        {
            // After COM settings change, InitGUIDataInfo realigns the listen modes, the mode label
            // and both grids.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ComSetting editWin = new ComSetting();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置
            }), null);
        }

        private void btNet_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern as btReport_Click, for the network window.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void btLocat_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for the local window.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }

        private void btSolidify_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for the solidify window.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //不提示
            if (InfoFlag.m_nCloseFlag == 1)
            {
                // The flag is used once: it is cleared so that a later close by the user asks for
                // confirmation again.
                InfoFlag.m_nCloseFlag = 0;
                return;
            }

            // A close by the user asks EBoxMainWindow.CloseWindow, and a false result keeps the
            // window open.
            if (!EBoxMainWindow.CloseWindow())
            {
                e.Cancel = true;
            }
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btSaveWin_Click.
            App.SaveAllFrameData();
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btOpenWin_Click: modal open dialog, then InitGUIDataInfo.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OpenProject editWin = new OpenProject();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置

            }), null);
        }

        private void menuCreate_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btCreateWin_Click.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CreateProject editWin = new CreateProject();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置
            }), null);
        }

        private void menuComSet_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btCom_Click.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ComSetting editWin = new ComSetting();
                editWin.Owner = this;
                editWin.ShowDialog();//需要显示的窗口

                InitGUIDataInfo();//切换界面设置
            }), null);
        }

        private void menuComStandard_Click(object sender, RoutedEventArgs e)
        {
            // Like the navigation buttons, sets the close flag before asking EBoxMainWindow to
            // show another window.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComStandardProWinShow(this);
        }

        private void menuComFree_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, passing this window to ComFreeWinShow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ComFreeWinShow(this);
        }

        private void menuNetSet_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btNet_Click.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetWinShow(this);
        }

        private void menuNetStandard_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for NetStandardProWinShow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetStandardProWinShow(this);
        }

        private void menuNetFree_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for NetFreeWinShow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.NetFreeWinShow(this);
        }

        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btLocat_Click.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.LocatWinShow(this);
        }

        private void menuMQTT_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for MQTTWinShow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.MQTTWinShow(this);
        }

        private void menuHTTP_Click(object sender, RoutedEventArgs e)
        {
            // Same close-flag pattern, for HTTPWinShow.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.HTTPWinShow(this);
        }

        private void menuSoldify_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btSolidify_Click.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.SolidifyWinShow(this);
        }

        private void menuReport_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of btReport_Click.
            InfoFlag.m_nCloseFlag = 1;
            EBoxMainWindow.ReportWinShow(this);
        }
    }
}
