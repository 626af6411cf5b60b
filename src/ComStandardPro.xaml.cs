/*
 * Backs a WPF window for editing serial frame definitions. It loads the frame list for m_nType
 * from EBoxMainWindow and shows each frame as two consecutive rows in mainDataGrid, one per
 * function side. Attributes beyond the first m_MaxColumn go into a per-row detail sub-table. Every
 * handler maps a main-grid row index to a frame (row / 2) and a side (row % 2); double-clicking a
 * data cell opens DataSetWin for that attribute and refreshes the grid after it closes. Changing
 * the protocol resets the working item m_nCurDataItem to per-protocol offsets, counts and station
 * numbers, and the shared InfoFlag.m_nDataInfoFlag lets one click suppress the next main-grid
 * double-click.
 */
using EBOX.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EBOX
{
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Detail grid that last held a selection; detailGrid_SelectionChanged clears it when a row
        /// in a different detail grid is picked, so only one sub-table shows a selected row.
        /// </summary>
        DataGrid m_oldgrid = null;
        int m_nCopyFlag = 0;
        int m_nSationFlag = 0;
        /// <summary>
        /// Copied into the nSelectFlag of each loaded frame by InitGUIDataInfo.
        /// </summary>
        int m_nSelectFlag = 0;
        public static Thread m_thrListenRev;

        #region DataMember
        /// <summary>
        /// Working item edited through the form controls. The constructor seeds its defaults, and
        /// comboxProtocol_SelectionChanged overwrites offsets, count and station to suit the chosen
        /// protocol.
        /// </summary>
        private FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Rows bound to mainDataGrid. Each frame contributes two rows, so rows 2k and 2k+1 both
        /// belong to m_FrameData[k].
        /// </summary>
        private ObservableCollection<DisplayAllItem> m_DisPlayData = new ObservableCollection<DisplayAllItem>();
        private ObservableCollection<DisplayReportItem> m_DisPlayReportData = new ObservableCollection<DisplayReportItem>();
        /// <summary>
        /// Frame list returned by EBoxMainWindow.GetDataItem for m_nType; m_nCurItem indexes into
        /// it.
        /// </summary>
        private ObservableCollection<FrameDataItem> m_FrameData = new ObservableCollection<FrameDataItem>();
        private ObservableCollection<FrameDataItem> m_CopyData = new ObservableCollection<FrameDataItem>();
        private ObservableCollection<DataInfo> m_SendAttrList = new ObservableCollection<DataInfo>();
        private ObservableCollection<DataInfo> m_RcvAttrList = new ObservableCollection<DataInfo>();

        private ObservableCollection<ReprotConfig> m_ReportCfgData = new ObservableCollection<ReprotConfig>();
        /// <summary>
        /// Bound as comboxDataType's item source in the constructor, where it is still empty.
        /// </summary>
        private List<City> lDataType = new List<City>();
        private List<City> lDesType = new List<City>();
        private COMItem m_ComItem = new COMItem();
        /// <summary>
        /// Index into m_FrameData, derived by SetCurItem from m_nCurDisplay; -1 means no frame.
        /// </summary>
        private int m_nCurItem = -1;
        /// <summary>
        /// Main-grid row the handlers are working on, or -1 when none.
        /// </summary>
        private int m_nCurDisplay = -1;
        /// <summary>
        /// Selected report row; reset to -1 whenever a main-grid row is selected.
        /// </summary>
        private int m_nCurReport = -1;

        private string[] sProtocol = new string[20];
        private string[] sStatus = new string[2];
        private string[] sFormat = new string[2];
        private string[] sComType = new string[3];
        /// <summary>
        /// Data type labels; the default branch of comboxProtocol_SelectionChanged replaces this
        /// array with one sized to the custom protocol's data set.
        /// </summary>
        private string[] sDataType = new string[6];
        private string[] sMewDataType = new string[10];
        private string[] sDesType = new string[6];

        private Byte[] m_rcvListenData = new Byte[1024];
        #endregion

        /// <summary>
        /// Fills the label arrays and seeds m_nCurDataItem with station 1, destination offset 1,
        /// data offset 0 and count 16. It then populates the combos, binds both grids to their
        /// empty collections and loads data through InitGUIDataInfo. The main grid starts hidden
        /// and export starts disabled.
        /// </summary>
        public ComStandardPro()
        {
            // The main window's protocol name array is shared by reference rather than copied;
            // entries are read by index when building the protocol combo.
            this.sProtocol = EBoxMainWindow.m_sProtocol;
            sStatus[0] = "读";
            sStatus[1] = "写";
            sFormat[0] = "二进制";
            sFormat[1] = "ASCII";
            // Index 0 is COM2 and index 1 is COM1, the same order as comboBoxComType's items and
            // the m_AllCOMItem entries read in InitGUIDataInfo.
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
            sMewDataType[0] = "X";
            sMewDataType[1] = "Y";
            sMewDataType[2] = "R";
            sMewDataType[3] = "L";
            sMewDataType[4] = "D";
            sMewDataType[5] = "L";
            m_nDisplayFlag = 0;
            // InitGUIDataInfo later reassigns both m_ComItem and m_ReportCfgData.
            m_ComItem = EBoxMainWindow.m_CurCOMItem;
            m_ReportCfgData = EBoxMainWindow.m_ReportCfgData;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The named controls used below exist only after InitializeComponent, so every control
            // access must come after this call.
            InitializeComponent();
            // Clears the flag that would make the next main-grid double-click be ignored.
            InfoFlag.m_nDataInfoFlag = 0;
            m_nCurDataItem.nStation = 1;
            m_nCurDataItem.nCloudType = 0;
            m_nCurDataItem.nCOMType = 0;
            m_nCurDataItem.nDesOff = 1;
            m_nCurDataItem.nDataOff = 0;
            // The text boxes are filled from these defaults so the form starts consistent with
            // m_nCurDataItem.
            m_nCurDataItem.nNumber = 16;
            m_nCurDataItem.nDesOff2 = 0;
            m_nCurDataItem.nDataOff2 = 0;
            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();

            List<City> lProType = new List<City>();
            // Builds m_MaxProtocolNum entries whose Value is the index plus one, e.g. index 0 gets
            // Value 1. comboxProtocol_SelectionChanged stores the zero-based SelectedIndex in
            // nProtocol, not this Value.
            for (int indexP = 0; indexP < m_MaxProtocolNum; indexP++)
            {
                if (indexP < 10)
                {
                    lProType.Add(new City { Name = sProtocol[indexP], Value = indexP + 1 });
                }
                else
                {
                    lProType.Add(new City { Name = sProtocol[indexP], Value = indexP + 1 });
                }
            }

            this.comboxProtocol.ItemsSource = lProType;
            this.comboxProtocol.SelectedIndex = 0;

            {
                List<City> lFunc = new List<City>();
                lFunc.Add(new City { Name = sStatus[0], Value = 1 });
                lFunc.Add(new City { Name = sStatus[1], Value = 2 });

                this.comboxFrameType.ItemsSource = lFunc;
                this.comboxFrameType.SelectedIndex = 0;
                {
                    List<City> lForm = new List<City>();
                    lForm.Add(new City { Name = sFormat[0], Value = 1 });
                    lForm.Add(new City { Name = sFormat[1], Value = 2 });
                    this.comboxDataType.ItemsSource = lDataType;
                    this.comboxSource.ItemsSource = lDesType;
                    // Byte-order choices for multi-byte values, with Values 1 to 7 in list order;
                    // each label shows the byte storage order.
                    this.comboBoxDFrame.Items.Add(new City { Name = "ABCD(按0xAB 0xCD存储)", Value = 1 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "CDAB(按0xCD 0xAB存储)", Value = 2 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "DCBA(按0xDC 0xBA存储)", Value = 3 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "BADC(按0xBA 0xDC存储)", Value = 4 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "AB(按0xA 0xB存储)", Value = 5 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "BA(按0xB 0xA存储)", Value = 6 });
                    this.comboBoxDFrame.Items.Add(new City { Name = "A", Value = 7 });
                    this.comboBoxCloud.Items.Add(new City { Name = "上云", Value = 1 });
                    this.comboBoxCloud.Items.Add(new City { Name = "本地存储", Value = 2 });
                    // Item 0 is COM2, so an nCOMType of 0 selects COM2.
                    this.comboBoxComType.Items.Add(new City { Name = "COM2", Value = 1 });
                    this.comboBoxComType.Items.Add(new City { Name = "COM1", Value = 2 });
                    m_DisPlayData.Clear();
                    // Binding ObservableCollections means later Add and Clear calls refresh the
                    // grids without resetting ItemsSource.
                    mainDataGrid.ItemsSource = m_DisPlayData;
                    m_DisPlayReportData.Clear();
                    DGReport.ItemsSource = m_DisPlayReportData;
                    mainDataGrid.CanUserAddRows = false;
                    mainDataGrid.CanUserSortColumns = false;
                    // Only the column just before the first data column is made editable here;
                    // with an m_nStartData of 3, that is column index 2.
                    mainDataGrid.Columns[m_nStartData - 1].IsReadOnly = false;
                    DGReport.CanUserAddRows = false;
                    DGReport.CanUserSortColumns = false;
                    DGReport.Columns[m_nStartData - 1].IsReadOnly = false;


                    // Loads frame and report data into the now-bound grids and selects combo
                    // entries from m_nCurDataItem.
                    InitGUIDataInfo();
                    mainDataGrid.Visibility = Visibility.Hidden;
                    this.btExport.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Syncs the controls and frame list with main-window state. It selects combo entries from
        /// m_nCurDataItem, fetches the frames, stamps each with m_nSelectFlag and builds the port
        /// mode label, then runs the three Update calls.
        /// </summary>
        private void InitGUIDataInfo()
        {
            m_ReportCfgData = EBoxMainWindow.m_ReportCfgData;

            comboxProtocol.SelectedIndex = m_nCurDataItem.nProtocol;
            comboxFrameType.SelectedIndex = m_nCurDataItem.nStatus;
            comboBoxComType.SelectedIndex = m_nCurDataItem.nCOMType;
            comboBoxCloud.SelectedIndex = m_nCurDataItem.nCloudType;
            // Replaces m_FrameData with the list for m_nType, so any m_nCurItem computed against
            // the old list may no longer match.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem iter = m_FrameData[i];
                iter.nSelectFlag = m_nSelectFlag;
            }
            // The mode label reads port index 0 as COM2 and index 1 as COM1, each nMode indexing
            // EBoxMainWindow.sComMode. m_ComItem is left holding COM1's item.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[0];
            lbMode.Content = "主从模式:COM2 " + EBoxMainWindow.sComMode[m_ComItem.nMode];
            m_ComItem = EBoxMainWindow.m_AllCOMItem[1];
            lbMode.Content += ",COM1 " + EBoxMainWindow.sComMode[m_ComItem.nMode];

            UpdateDataInfo();
            UpdateReportData();
            UpdateFrameData();
        }
        /// <summary>
        /// Fills a main row's detail sub-table with the attributes that do not fit in the main row.
        /// Cells are blue or black by frame type, and the sub-table's column widths are tied to the
        /// main grid.
        /// </summary>
        private void mainDataGrid_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            int nAttrNum = 0;
            int nRow = 1;
            int nFunc = 0;
            DataGridRow row = e.Row;
            // Temporarily points m_nCurDisplay at the row being loaded, so SetCurItem and
            // GetCurFunc resolve that row's frame and side; the selection-based value is restored
            // at the end.
            m_nCurDisplay = (row != null) ? row.GetIndex() : -1;
            SetCurItem();
            if (row != null && m_nCurItem >= 0 && e.DetailsElement != null && e.DetailsElement.FindName("detailGrid") != null)
            {
                DataGrid detailGrid = e.DetailsElement.FindName("detailGrid") as DataGrid;
                ObservableCollection<DisplayItem> DataSourceList = new ObservableCollection<DisplayItem>();
                detailGrid.ItemsSource = DataSourceList;
                detailGrid.MouseDoubleClick += detailGrid_MouseDoubleClick;
                detailGrid.SelectionChanged += new SelectionChangedEventHandler(detailGrid_SelectionChanged);
                FrameDataItem iter = m_FrameData[m_nCurItem];
                nFunc = GetCurFunc(iter.nStatus);
                // Counts every attribute on this side. The first m_MaxColumn are shown in the main
                // row, so the sub-table starts at attribute m_MaxColumn.
                nAttrNum = EBoxMainWindow.GetAttrDataLen(iter, nFunc);
                m_ComItem = EBoxMainWindow.m_AllCOMItem[iter.nCOMType];
                // Each pass adds one sub-row covering attributes nRow * m_MaxColumn to nRow *
                // m_MaxColumn + m_MaxColumn - 1. With an m_MaxColumn of 8 and 20 attributes, pass
                // 1 covers 8..15 (leaving 12) and pass 2 covers 16..23 (leaving 4); the loop then
                // stops with nRow at 3. With 8 or fewer attributes, no sub-row is added.
                while (nAttrNum > m_MaxColumn)
                {
                    DisplayItem data_new = new DisplayItem();
                    data_new.FrameData = new string[m_MaxColumn];
                    data_new.DataColor = new SolidColorBrush[m_MaxColumn];
                    for (int col = 0; col < m_MaxColumn; col++)
                    {
                        data_new.FrameData[col] = EBoxMainWindow.GetDataDisplay(iter, (nRow * m_MaxColumn + col), nFunc, m_ComItem.nMode, 0);
                        int nGetType = EBoxMainWindow.GetDataFrameType(iter, (nRow * m_MaxColumn + col), nFunc);
                        // GetDataFrameType returning 1 colours the cell blue; any other value
                        // colours it black.
                        if (nGetType == 1)
                        {
                            data_new.DataColor[col] = Brushes.Blue;
                        }
                        else
                        {
                            data_new.DataColor[col] = Brushes.Black;
                        }
                    }
                    data_new.sNote = "子表第" + nRow.ToString() + "行数据。";
                    data_new.BFColor = Brushes.Green;
                    DataSourceList.Add(data_new);
                    nAttrNum -= m_MaxColumn;
                    nRow++;
                }
                detailGrid.CanUserAddRows = false;
                detailGrid.CanUserSortColumns = false;
                if (detailGrid != null)
                {
                    // nRow ends one above the sub-row count. Five or more sub-rows cap the detail
                    // area at 100 units; otherwise it is 20 units per sub-row, e.g. 2 sub-rows
                    // give 40 and none give 0.
                    if (nRow > 5)
                    {
                        e.DetailsElement.Height = 100;
                    }
                    else
                    {
                        e.DetailsElement.Height = 20 * detailGrid.Items.Count;
                    }
                    // Binds each detail column's Width two-way to the main-grid column with the
                    // same header text, so resizing either keeps sub-table cells under the
                    // matching main columns. Detail columns with no matching header keep their own
                    // width.
                    foreach (var col in detailGrid.Columns)
                    {
                        var column = mainDataGrid.Columns.FirstOrDefault(p => p.Header.ToString() == col.Header.ToString());
                        if (column != null)
                        {
                            var binding = new System.Windows.Data.Binding();
                            binding.Source = column;
                            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                            binding.Path = new PropertyPath(DataGridColumn.WidthProperty);
                            System.Windows.Data.BindingOperations.SetBinding(col, DataGridColumn.WidthProperty, binding);
                        }

                    }
                }
            }
            // Restores the current item from the main-grid selection, undoing the switch made for
            // the row being loaded.
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
        }
        /// <summary>
        /// Sets each main-grid row's detail visibility and background colour as the row is created.
        /// </summary>
        private void mainDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGridRow row = e.Row;
            if (row != null)
            {
                DisplayItem item = row.Item as DisplayItem;
                if ((item != null) && item.is_extend)
                    row.DetailsVisibility = Visibility.Visible;
                else
                    row.DetailsVisibility = Visibility.Collapsed;
                // Number must contain a '.' with text after it, and the part after the first dot
                // picks the colour. "2", "4", "6" and "8" give RGB 204,204,204; "1", "3", "5" and
                // "7" give RGB 104,255,255; anything else keeps the default background.
                DisplayAllItem itemAll = row.Item as DisplayAllItem;
                string[] itemFlag = itemAll.Number.Split('.');
                string sFlag = itemFlag[1];
                switch (sFlag)
                {
                    case "2":
                    case "4":
                    case "6":
                    case "8":
                        row.Background = new SolidColorBrush(Color.FromRgb(204, 204, 204));
                        break;
                    case "1":
                    case "3":
                    case "5":
                    case "7":
                        row.Background = new SolidColorBrush(Color.FromRgb(104, 255, 255));
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// A click on a data cell toggles that row's detail area. A click that lands on no cell
        /// marks the following main-grid double-click to be ignored.
        /// </summary>
        private void mainDataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Does nothing while no row is current, or when the current column lies left of the
            // data columns (DisplayIndex < m_nStartData).
            if (m_nCurDisplay < 0 || (mainDataGrid.CurrentColumn != null && mainDataGrid.CurrentColumn.DisplayIndex < m_nStartData))
            {
                return;
            }
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree from the clicked element until it reaches a cell or column
            // header, or runs out of parents (dep becomes null).
            while ((dep != null) && !(dep is DataGridCell) && !(dep is System.Windows.Controls.Primitives.DataGridColumnHeader))
            {
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            }
            if (dep is DataGridCell)
            {
                while (dep != null && !(dep is DataGridRow))
                {
                    dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                }
                DataGridRow row = dep as DataGridRow;
                if (row != null)
                {
                    DisplayItem item = row.Item as DisplayItem;
                    // Rows whose item is not a DisplayItem flip their details between Visible and
                    // Collapsed on each click.
                    if (item == null)
                    {
                        if (row.DetailsVisibility == Visibility.Collapsed)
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
            {
                // Header clicks, and clicks that reach no cell, set the flag that makes
                // mainDataGrid_MouseDoubleClick return without opening the editor.
                InfoFlag.m_nDataInfoFlag = 1;
            }
        }
        /// <summary>
        /// Selecting a frame row clears the report grid's selection and loads that frame into the
        /// edit controls through SetFrameDataPara. Deselection (SelectedIndex -1) is ignored.
        /// </summary>
        private void mainDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainDataGrid.SelectedIndex < 0)
            {
                return;
            }
            this.DGReport.SelectedIndex = -1;
            m_nCurReport = -1;
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();
            // m_nCurItem is SelectedIndex / 2, e.g. row 5 resolves to frame 2.
            FrameDataItem iter = m_FrameData[m_nCurItem];
            SetFrameDataPara(iter);
        }
        /// <summary>
        /// Opens DataSetWin for the attribute under the current cell of a main row, taking the
        /// frame and side from the selected row.
        /// </summary>
        private void mainDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int nAttrNum = 0;
            int nFunc = 0;
            m_nCurDisplay = mainDataGrid.SelectedIndex;
            SetCurItem();

            // A set flag, left by a header click or an earlier edit, consumes this double-click
            // and is cleared so the next double-click is handled.
            if (InfoFlag.m_nDataInfoFlag == 1 || mainDataGrid.CurrentColumn == null)
            {
                InfoFlag.m_nDataInfoFlag = 0;
                return;
            }
            if (m_nCurDisplay == -1)
            {
                return;
            }
            var iter = m_FrameData[m_nCurItem];
            nFunc = GetCurFunc(iter.nStatus);
            // Attribute index is the column's offset from the first data column; a DisplayIndex of
            // m_nStartData + 3 gives attribute 3. The index must be below the side's attribute
            // count and below m_MaxColumn, because later attributes appear in the detail grid.
            nAttrNum = mainDataGrid.CurrentColumn.DisplayIndex - m_nStartData;
            if (nAttrNum < EBoxMainWindow.GetAttrDataLen(iter, nFunc) && nAttrNum >= 0 && nAttrNum < m_MaxColumn)
            {
                DataInfo dataInfo = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);
                // The dialog is queued on the dispatcher instead of being shown inside the mouse
                // handler. ShowDialog blocks the queued action, so UpdateFrameData runs only after
                // the editor closes.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                   new Action(() =>
                   {
                       var win = new DataSetWin(iter, dataInfo, nAttrNum, m_nType, nFunc);

                       win.Owner = this;
                       var result = win.ShowDialog();
                       UpdateFrameData();
                   }));
                // Marks the double-click as handled; the next main-grid double-click is consumed
                // by the check above and clears the flag.
                InfoFlag.m_nDataInfoFlag = 1;
            }
        }
        /// <summary>
        /// Maps a main-grid row to its frame, two rows per frame: rows 0 and 1 give frame 0, and
        /// rows 4 and 5 give frame 2. A negative row gives -1.
        /// </summary>
        public void SetCurItem()
        {
            if (m_nCurDisplay >= 0)
            {
                m_nCurItem = m_nCurDisplay / 2;
            }
            else
            {
                m_nCurItem = -1;
            }
        }
        /// <summary>
        /// Returns the side from row parity: even rows give 0 and odd rows give 1. For example, row
        /// 5 gives side 1 of frame 2. The nStatus argument does not affect the result.
        /// </summary>
        public int GetCurFunc(int nStatus)
        {
            int nFunc = 0;

            nFunc = m_nCurDisplay % 2;

            return nFunc;
        }

        /// <summary>
        /// Opens DataSetWin for an attribute shown in a detail sub-table, using the frame and side
        /// resolved from m_nCurItem and m_nCurDisplay.
        /// </summary>
        private void detailGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int nAttrNum = 0;
            int nRow = 0;
            int nFunc = 0;
            DataGrid detailGrid = sender as DataGrid;
            if (m_nCurItem < 0)
            {
                return;
            }
            var iter = m_FrameData[m_nCurItem];
            nFunc = GetCurFunc(iter.nStatus);

            nRow = detailGrid.SelectedIndex;
            // A missing row or column sets the flag and returns without opening the editor.
            if (nRow < 0 || detailGrid.CurrentColumn == null)
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }
            // Only columns m_nStartData through m_nStartData + m_MaxColumn - 1 map to attributes;
            // clicks outside that range just set the flag.
            if (detailGrid.CurrentColumn.DisplayIndex >= m_nStartData + m_MaxColumn || detailGrid.CurrentColumn.DisplayIndex < m_nStartData)
            {
                InfoFlag.m_nDataInfoFlag = 1;
                return;
            }
            // Detail row 0 holds the attributes starting at m_MaxColumn, matching
            // LoadingRowDetails, where sub-row nRow starts at nRow * m_MaxColumn. With an
            // m_MaxColumn of 8, the third data column of detail row 1 gives 2 + 8 * 2 = 18.
            nAttrNum = detailGrid.CurrentColumn.DisplayIndex - m_nStartData + m_MaxColumn * (nRow + 1);
            if (nAttrNum < EBoxMainWindow.GetAttrDataLen(iter, nFunc))
            {
                DataInfo dataInfo = EBoxMainWindow.GetAttrData(iter, nAttrNum, nFunc);
                // Deferred dialog as in mainDataGrid_MouseDoubleClick; the grid is refreshed once
                // the editor closes.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(

                   new Action(() =>
                   {
                       var win = new DataSetWin(iter, dataInfo, nAttrNum, m_nType, nFunc);
                       win.Owner = this;
                       var result = win.ShowDialog();
                       UpdateFrameData();
                   }));
            }
            // Set whether or not the editor was opened.
            InfoFlag.m_nDataInfoFlag = 1;
        }

        /// <summary>
        /// When a row is selected in a different detail grid, clears the previous grid's selection
        /// so only one sub-table shows a selection. Deselection events are ignored.
        /// </summary>
        private void detailGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid.SelectedIndex < 0)
            {
                return;
            }
            if (m_oldgrid != null && m_oldgrid != grid)
            {
                m_oldgrid.SelectedIndex = -1;
            }
            m_oldgrid = grid;
        }

        /// <summary>
        /// Applies the chosen protocol's defaults to m_nCurDataItem, including offsets, count,
        /// station and frame flags, then updates the offset and count boxes and refreshes the data
        /// info.
        /// </summary>
        private void comboxProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboxProtocol.SelectedIndex < 0)
            {
                return;
            }
            // nProtocol is the zero-based combo index. It is compared below against the Constants
            // protocol values and, for custom protocols, shifted by m_MaxProtocolNum.
            m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
            // Frame flags default to 0x101; protocol indices 2, 10 and 11 get 0x201 instead.
            m_nCurDataItem.nFrameFlags = 0x101;
            if (m_nCurDataItem.nProtocol == 2 || m_nCurDataItem.nProtocol == 10 || m_nCurDataItem.nProtocol == 11)
            {
                m_nCurDataItem.nFrameFlags = 0x201;
            }
            // Any protocol change clears the DB number and both secondary offsets.
            m_nCurDataItem.nDataDBNo = 0;
            m_nCurDataItem.nDataOff2 = 0;
            m_nCurDataItem.nDesOff2 = 0;
            this.comboxFrameType.IsEnabled = true;
            // Reads the port item for the current nCOMType, so its master, slave or free mode can
            // decide the defaults below.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
            switch (m_nCurDataItem.nProtocol)
            {
                case Constants.PRO_EBOX_TYPE:
                    {
                        // This test recurs in most branches. Status 1 on a master port, or status
                        // 0 on a slave port, sets data offset 1 and destination offset 0. Any
                        // other combination sets data offset 0 and count 16 and leaves nDesOff as
                        // it was.
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                    }
                    break;
                case Constants.PRO_MODBUS_TYPE:
                case Constants.PRO_SIMENS_TYPE:
                    {
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        // Station defaults to 1 for these protocols.
                        m_nCurDataItem.nStation = 1;
                    }
                    break;
                case Constants.PRO_CJT_TYPE:
                    {
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        // Station defaults to 0 for this protocol.
                        m_nCurDataItem.nStation = 0;
                    }
                    break;
                case Constants.PRO_DLT_TYPE:
                case Constants.PRO_OMRON_TYPE:
                case Constants.PRO_MIT_TYPE:
                    {
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        // Station defaults to 2 for these protocols.
                        m_nCurDataItem.nStation = 2;
                    }
                    break;
                case Constants.PRO_XINJE:
                    {
                        m_nCurDataItem.nDataOff = 1;
                        m_nCurDataItem.nDesOff = 1;
                        // Both offsets become 1. The count is reset to 16 only for status 0 on a
                        // master port, status 1 on a slave port, or any free-mode port; otherwise
                        // the previous count is kept.
                        if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                          (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE) ||
                          m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_FREE)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        m_nCurDataItem.nStation = 1;
                    }
                    break;
                case Constants.PRO_XINJE_232:
                    {
                        // Fixed defaults that do not depend on status or port mode.
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nDesOff = 1;
                        m_nCurDataItem.nNumber = 1;
                        this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        m_nCurDataItem.nStation = 1;
                    }
                    break;
                case Constants.PRO_FATEK_TYPE:
                    {
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            // Same pattern as above, except the default count here is 1 instead of
                            // 16.
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        m_nCurDataItem.nStation = 2;
                    }
                    break;
                case Constants.PRO_SIEMENSPPI_TYPE:
                    {
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            m_nCurDataItem.nDesOff = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDataOff = 0;
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        m_nCurDataItem.nStation = 1;
                    }
                    break;
                case Constants.PRO_CODESYS:
                    {
                        // Status follows the port mode: a slave port gives 1 and any other mode
                        // gives 0. The frame type combo is set to match and disabled so it cannot
                        // be changed.
                        if (m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE)
                        {
                            this.m_nCurDataItem.nStatus = 1;
                        }
                        else
                        {
                            this.m_nCurDataItem.nStatus = 0;
                        }
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nNumber = 1;
                        m_nCurDataItem.nDataType = 0;
                        this.comboxFrameType.SelectedIndex = m_nCurDataItem.nStatus;
                        this.comboxFrameType.IsEnabled = false;
                    }
                    break;
                case Constants.PRO_WEIHUNTER:
                    {
                        // Fixed defaults, as for PRO_XINJE_232 but with station 0.
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nDesOff = 1;
                        m_nCurDataItem.nNumber = 1;
                        this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        m_nCurDataItem.nStation = 0;
                    }
                    break;
                default:
                    {
                        // Indices at or above m_MaxProtocolNum are custom protocols, so index
                        // m_MaxProtocolNum maps to m_ComProInfo[0]. sDataType is rebuilt with one
                        // name per entry of that protocol's data set.
                        m_proInfo = EBoxMainWindow.m_ComProInfo[m_nCurDataItem.nProtocol - m_MaxProtocolNum];
                        sDataType = new string[m_proInfo.proDataInfo.proDataSet.Count];
                        for (int iIndex = 0; iIndex < sDataType.Length; iIndex++)
                        {
                            sDataType[iIndex] = m_proInfo.proDataInfo.proDataSet[iIndex].DataType;
                        }
                        if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                            (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
                        {
                            m_nCurDataItem.nDataOff = 1;
                            // In the matching status/mode case, the destination offset starts at
                            // the protocol's StartOff instead of 0.
                            m_nCurDataItem.nDesOff = m_proInfo.StartOff;
                        }
                        else
                        {
                            m_nCurDataItem.nNumber = 1;
                            m_nCurDataItem.nDataOff = m_proInfo.StartOff;
                            // Count defaults to 1, or to 16 when the first data set entry has a
                            // DataBit of 1.
                            if (m_proInfo.proDataInfo.proDataSet[0].DataBit == 1)
                            {
                                m_nCurDataItem.nNumber = 16;
                            }
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                    }
                    break;
            }

            // The data offset box is refreshed in every case. The source position box is refreshed
            // only in the status/mode case where nDesOff was set; otherwise it keeps its previous
            // text.
            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();

            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_MASTER) ||
                (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == (int)Constants.MODE_TYPE.MODE_SALVE))
            {
                this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
            }
            UpdateDataInfo();
        }

    }
}
