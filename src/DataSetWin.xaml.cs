/*
 * Edits one data entry of a frame item in a dialog with three tab pages: a constant byte, a data
 * block or a checksum. The tab index is used directly as the FRAMESET frame type. The constructor
 * copies the passed entry into m_DataInfo with InitDataInfo, fills the combo boxes, shows the
 * values with UpdateDataInfo, and then locks controls by frame source with SetDataGUI. SetDataInfo
 * reads the current page back into m_DataInfo and works out its byte length; it runs on every tab
 * switch, on OK and on delete. Many branches turn on how the item's nStatus pairs with the mode
 * type: nStatus 1 with mode 0 or nStatus 0 with mode 1 (pairing A below), versus nStatus 0 with
 * mode 0, nStatus 1 with mode 1, or mode 2 (pairing B).
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    /// <summary>
    /// DataSetWin.xaml 的交互逻辑
    /// </summary>
    public partial class DataSetWin : Window
    {
        /// <summary>
        /// The frame item being edited; OK writes the chosen format, mode, data type, offset, count
        /// and checksum settings into it before passing it to EBoxMainWindow.AddAttrData.
        /// </summary>
        FrameDataItem m_nCurDataItem = new FrameDataItem();
        /// <summary>
        /// Working copy of the data entry; every page reads from and writes into it, and it is what
        /// the EBoxMainWindow calls receive on OK or delete.
        /// </summary>
        DataInfo m_DataInfo = new DataInfo();

        int m_nAttrNum = 0;
        /// <summary>
        /// Frame sources 1 and 2 take the mode from the current COM item, 3 and 4 from the current
        /// network item; 1 and 3 also make the dialog read-only apart from notes.
        /// </summary>
        int m_nFrameSource = 0;
        /// <summary>
        /// Mode type 0, 1 or 2 from the COM or network item; with the item's nStatus it picks
        /// pairing A or B for labels, data-type lists and byte lengths. It stays 0 for any other
        /// frame source.
        /// </summary>
        int m_nModeType = 0;
        int m_nFunc = 0;

        /// <summary>
        /// Builds only the XAML controls; no list is filled and m_DataInfo keeps its defaults.
        /// </summary>
        public DataSetWin()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }
        /// <summary>
        /// Order matters here: the mode type must be known before the visibility rules, the combo
        /// boxes must be filled before UpdateDataInfo sets their SelectedIndex, and SetDataGUI runs
        /// last so its locks are not undone by UpdateDataInfo enabling controls.
        /// </summary>
        public DataSetWin(FrameDataItem dataItem,DataInfo info, int nAttrNum, int nSource, int nFunc)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
            // InitDataInfo copies only selected fields into this fresh object, so every other
            // field keeps the DataInfo default.
            m_DataInfo = new DataInfo();
            m_nCurDataItem = dataItem;
            m_nAttrNum = nAttrNum;
            m_nFrameSource = nSource;
            m_nFunc = nFunc;

            // Sets the shared static current COM item from the entry's nCOMType before the mode
            // lookup; this happens for network sources too, while those read their mode from
            // EBoxMainWindow.m_CurNetItem, which is not set here.
            EBoxMainWindow.m_CurCOMItem = EBoxMainWindow.m_AllCOMItem[dataItem.nCOMType];

            switch (m_nFrameSource)
            {
                case 1:
                case 2:
                    m_nModeType = EBoxMainWindow.m_CurCOMItem.nMode;
                    break;
                case 3:
                case 4:
                    m_nModeType = EBoxMainWindow.m_CurNetItem.nMode;
                    break;
            }

            InitDataInfo(info);

            // && binds tighter than ||, so with mode 2 the check box shows when nListenMode is 1,
            // or when nListenMode is 2 and m_nFunc is 0; for example mode 2, listen mode 2 and
            // func 1 hides it.
            if ((m_nFunc == 1 && m_nModeType == 0) || (m_nFunc == 0 && m_nModeType == 1) ||
                (m_nModeType == 2 && (m_nCurDataItem.nListenMode == 2 && m_nFunc == 0 || m_nCurDataItem.nListenMode == 1)))
                  cbMatching.Visibility = Visibility.Visible;
            else
                cbMatching.Visibility = Visibility.Hidden;

            txtDataLen.Text = m_DataInfo.nNumber.ToString();
            // The offset box is prefilled only for pairing A or when the item's nCloudType is 1;
            // otherwise it is left as it is until UpdateDataInfo runs.
            if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                (m_nCurDataItem.nStatus == 0 && m_nModeType == 1) || (m_nCurDataItem.nCloudType == 1))
                txtDataStart.Text = m_DataInfo.nDataOff.ToString();

            // Pairing A gets one list of three data types and every other case another; nDataType
            // is an index into whichever list is shown, so the same number names a different entry
            // depending on the pairing.
            if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                (m_nCurDataItem.nStatus == 0 && m_nModeType == 1))
            {
                comboxDataType.Items.Add(new City() { Name = "4XXXX", Value = 1 });
                comboxDataType.Items.Add(new City() { Name = "MDO", Value = 2 });
                comboxDataType.Items.Add(new City() { Name = "MAO", Value = 3 });
            }
            else
            {
                comboxDataType.Items.Add(new City() { Name = "DI", Value = 1 });
                comboxDataType.Items.Add(new City() { Name = "AI", Value = 2 });
                comboxDataType.Items.Add(new City() { Name = "AI32", Value = 3 });
            }
            // Only each entry's position is stored (SelectedIndex), so index 1 here is the ASCII
            // entry that doubles byte lengths in SetDataInfo.
            comboBoxDataFormat.Items.Add(new City() { Name = "二进制", Value = 1 });
            comboBoxDataFormat.Items.Add(new City() { Name = "ASCII", Value = 2 });

            // nDataMode is the zero-based position in this list; the default of 4 for a new entry
            // selects the fifth item.
            comboBoxDataMode.Items.Add(new City() { Name = "ABCD(按0xAB 0xCD存储)", Value = 1 });
            comboBoxDataMode.Items.Add(new City() { Name = "CDAB(按0xCD 0xAB存储)", Value = 2 });
            comboBoxDataMode.Items.Add(new City() { Name = "DCBA(按0xDC 0xBA存储)", Value = 3 });
            comboBoxDataMode.Items.Add(new City() { Name = "BADC(按0xBA 0xDC存储)", Value = 4 });
            comboBoxDataMode.Items.Add(new City() { Name = "AB(按0xA 0xB存储)", Value = 5 });
            comboBoxDataMode.Items.Add(new City() { Name = "BA(按0xB 0xA存储)", Value = 6 });
            comboBoxDataMode.Items.Add(new City() { Name = "A", Value = 7 });

            // The cloud choice exists only for pairing B; under pairing A the box is hidden and
            // nCloudType keeps whatever InitDataInfo copied.
            if ((m_nCurDataItem.nStatus == 0 && m_nModeType == 0) ||
                (m_nCurDataItem.nStatus == 1 && m_nModeType == 1) || (m_nModeType == 2))
            {
                comboBoxCloud.Visibility = Visibility.Visible;
                comboBoxCloud.Items.Add(new City() { Name = "上云", Value = 1 });
                comboBoxCloud.Items.Add(new City() { Name = "本地存储", Value = 2 });
            }
            else
            {
                comboBoxCloud.Visibility = Visibility.Hidden;
            }

            UpdateDataInfo();
            // Selects the page matching the frame type; if this changes the selected tab,
            // SelectionChanged is raised, and a handler such as tabCData_SelectionChanged can run
            // SetDataInfo on the values UpdateDataInfo just put into the controls.
            tabCData.SelectedIndex = m_DataInfo.nFrameType;
            // Runs after the values are shown because it only disables controls that
            // UpdateDataInfo may just have enabled.
            SetDataGUI();

           
        }

        /// <summary>
        /// 根据传入的数据类型信息，初始化数据设置的界面
        /// </summary>
        public void InitDataInfo(DataInfo dataInfo)
        {
            // A null entry means a new one: it starts as a constant byte 00 with count 1 and
            // offset 1, takes frame number, attribute number, source and function from this
            // dialog, and takes its data format from the frame item, which replaces the 0 set a
            // few lines above.
            if (dataInfo == null)
            {
                m_DataInfo = new DataInfo();
                m_DataInfo.nFrameType = 0;
                m_DataInfo.nCloudType = 0;
                m_DataInfo.nFrameNum = m_nCurDataItem.nFrameNum;
                m_DataInfo.sDataValue = "00";
                m_DataInfo.nAttrNum = m_nAttrNum;
                m_DataInfo.nFrameSource = m_nFrameSource;
                m_DataInfo.nDataFormat = 0;
                m_DataInfo.nDataMode = 4;
                m_DataInfo.nNumber = 1;
                m_DataInfo.nFunc = m_nFunc;
                m_DataInfo.nDataOff = 1;
                m_DataInfo.nDataFormat = m_nCurDataItem.nDataFormat;
                return;
            }

            // For an existing entry the common fields are copied, but nDataFormat always comes
            // from the frame item, so every entry of one frame shows the format last saved to that
            // item.
            m_DataInfo.nFrameType = dataInfo.nFrameType;
            m_DataInfo.nFrameSource = dataInfo.nFrameSource;
            m_DataInfo.nFrameNum = dataInfo.nFrameNum;
            m_DataInfo.nAttrNum = dataInfo.nAttrNum;
            m_DataInfo.nStartAttrNum = dataInfo.nStartAttrNum;
            m_DataInfo.nByteLen = dataInfo.nByteLen;
            m_DataInfo.nFunc = dataInfo.nFunc;
            m_DataInfo.nDataFormat = m_nCurDataItem.nDataFormat;
            m_DataInfo.sDataValue = "00";

            // Only the fields of the entry's own page are copied; the other pages keep DataInfo
            // defaults, so switching tabs later starts those pages from defaults.
            switch (m_DataInfo.nFrameType)
            {
                case (int)FRAMESET.CONSTSET:
                    m_DataInfo.sDataValue = dataInfo.sDataValue;
                    m_DataInfo.sNote = dataInfo.sNote;
                    m_DataInfo.nCMPflag = dataInfo.nCMPflag;
                    break;
                case (int)FRAMESET.DATASET:
                    m_DataInfo.nDataType = dataInfo.nDataType;
                    m_DataInfo.nDataOff = dataInfo.nDataOff;
                    m_DataInfo.nNumber = dataInfo.nNumber;
                    m_DataInfo.sDataNote = dataInfo.sDataNote;
                    // Mode and cloud type are also taken per frame item, matching how btOk_Click
                    // saves them.
                    m_DataInfo.nDataMode = m_nCurDataItem.nDataMode;
                    m_DataInfo.nCloudType = m_nCurDataItem.nCloudType;
                    break;
                case (int)FRAMESET.CRCSET:
                    m_DataInfo.nECCType = dataInfo.nECCType;
                    m_DataInfo.nECCStart = dataInfo.nECCStart;
                    m_DataInfo.nECCEnd = dataInfo.nECCEnd;
                    break;

            }

        }

        /// <summary>
        /// Pushes m_DataInfo into the controls of the page named by nFrameType; it reads no
        /// controls, so anything typed but not yet saved by SetDataInfo is overwritten.
        /// </summary>
        public void UpdateDataInfo()
        {
            switch (m_DataInfo.nFrameType)
            {
                case (int)FRAMESET.CONSTSET:
                    txtValue.Text = m_DataInfo.sDataValue;
                    txtNote.Text = m_DataInfo.sNote;
                    if (m_DataInfo.nCMPflag == 1)
                        cbMatching.IsChecked = true;
                    else
                        cbMatching.IsChecked = false;
                    break;
                case (int)FRAMESET.DATASET:
                    // Setting these SelectedIndex values raises SelectionChanged on each combo
                    // box; comboBoxCloud goes first because its handler can rebuild the data-type
                    // list selected from next, and the text boxes are written afterwards so
                    // handlers that reset the count or offset do not have the last word.
                    comboBoxCloud.SelectedIndex = m_DataInfo.nCloudType;
                    comboBoxDataFormat.SelectedIndex = m_DataInfo.nDataFormat;
                    comboBoxDataMode.SelectedIndex = m_DataInfo.nDataMode;
                    comboxDataType.SelectedIndex = m_DataInfo.nDataType;

                    // Pairing A: two bytes per item, except data type 1 with one per item; for
                    // example nNumber 5 gives 10 bytes, or 5 with type 1. Only type 0 lets the
                    // count be edited. SetDataInfo later recomputes this length with its own
                    // rules.
                    if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                        (m_nCurDataItem.nStatus == 0 && m_nModeType == 1))
                    {
                        txtDataStart.Text = m_DataInfo.nDataOff.ToString();
                        txtDataStart.IsEnabled = true;
                        m_DataInfo.nByteLen = m_DataInfo.nNumber * 2;
                        if (m_DataInfo.nDataType == 0)
                        {
                            txtDataLen.IsEnabled = true;
                        }
                        else
                        {
                            if (m_DataInfo.nDataType == 1)
                            {
                                m_DataInfo.nByteLen = m_DataInfo.nNumber;
                            }
                            txtDataLen.IsEnabled = false;
                        }
                        txtDataLen.Text = m_DataInfo.nNumber.ToString();
                        label9.Content = "数据来源个数";
                    }
                    else if (m_DataInfo.nCloudType == 1)
                    {
                        txtDataStart.Text = m_DataInfo.nDataOff.ToString();
                        txtDataStart.IsEnabled = true;
                        txtDataLen.Text = m_DataInfo.nNumber.ToString();
                        txtDataLen.IsEnabled = true;

                        label9.Content = "本地存储个数";
                    }
                    else
                    {
                        txtDataStart.Text = "";
                        txtDataStart.IsEnabled = false;
                        txtDataLen.Text = m_DataInfo.nNumber.ToString();
                        txtDataLen.IsEnabled = true;

                        label9.Content = "上云个数";
                    }

                    txtDataNote.Text = m_DataInfo.sDataNote;
                                     
                    break;
                case (int)FRAMESET.CRCSET:
                    {
                        // Both range boxes are enabled first and only type 0 turns them off again;
                        // an nECCType outside 0 to 5 checks no radio button and leaves whichever
                        // was checked before.
                        txtECCStart.IsEnabled = true;
                        txtECCEnd.IsEnabled = true;

                        switch (m_DataInfo.nECCType)
                        {
                            case 0:
                                rbNone.IsChecked = true;
                                txtECCStart.IsEnabled = false;
                                txtECCEnd.IsEnabled = false;
                                break;
                            case 1:
                                rbCRC8.IsChecked = true;
                                break;
                            case 2:
                                rbCRC16.IsChecked = true;
                                break;
                            case 3:
                                rbSum.IsChecked = true;
                                break;
                            case 4:
                                rbFCS.IsChecked = true;
                                break;
                            case 5:
                                rbCRC_Xmodem.IsChecked = true;
                                break;

                        }

                        // The stored range is shown only when a checksum type is set, so a range
                        // kept in m_DataInfo is hidden but not lost while None is shown.
                        if (m_DataInfo.nECCType != 0)
                        {
                            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
                            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
                        }
                        else
                        {
                            txtECCStart.Text = "";
                            txtECCEnd.Text = "";
                        }

                        break;
                    }

            }
        }

        /// <summary>
        /// Applies locks by frame source; sources other than 1 to 4 change nothing. It only
        /// disables or hides, so calling it before UpdateDataInfo would let that method re-enable
        /// boxes.
        /// </summary>
        public void SetDataGUI()
        {
            switch (m_DataInfo.nFrameSource)
            {
                case 1:
                case 3:
                    // Sources 1 and 3 cannot delete; each page disables its own inputs and the
                    // other tabs, leaving the notes and, on the constant page, the match check box
                    // editable.
                    btDel.Visibility = Visibility.Hidden;
                    switch (m_DataInfo.nFrameType)
                    {
                        case (int)FRAMESET.CONSTSET:
                            txtValue.IsEnabled = false;
                            dataSetting.IsEnabled = false;
                            CRCSetting.IsEnabled = false;
                            break;
                        case (int)FRAMESET.DATASET:
                            comboxDataType.IsEnabled = false;
                            comboBoxCloud.IsEnabled = false;
                            txtDataStart.IsEnabled = false;
                            txtDataLen.IsEnabled = false;
                            comboBoxDataFormat.IsEnabled = false;
                            comboBoxDataMode.IsEnabled = false;
                            constSetting.IsEnabled = false;
                            CRCSetting.IsEnabled = false;
                            break;
                        case (int)FRAMESET.CRCSET:
                            rbNone.IsEnabled = false;
                            rbCRC8.IsEnabled = false;
                            rbCRC16.IsEnabled = false;
                            rbSum.IsEnabled = false;
                            rbFCS.IsEnabled = false;
                            rbCRC_Xmodem.IsEnabled = false;
                            txtECCStart.IsEnabled = false;
                            txtECCEnd.IsEnabled = false;
                            // The checksum page has no note, so the whole tab control is locked.
                            tabCData.IsEnabled = false;
                            break;
                    }
                    break;

                case 2:
                case 4:
                    if (m_DataInfo.nFrameType == (int)FRAMESET.DATASET ||
                        m_DataInfo.nFrameType == (int)FRAMESET.CRCSET)
                    {
                        // For sources 2 and 4 a data or checksum entry can be changed, cancelled
                        // or deleted only from the attribute it started at (nAttrNum equals
                        // nStartAttrNum); from any other attribute the tabs lock, and OK closes
                        // without saving when nStartAttrNum is above 0 and below nAttrNum.
                        if (m_DataInfo.nAttrNum != m_DataInfo.nStartAttrNum)
                        {
                            tabCData.IsEnabled = false;
                            btCancel.Visibility = Visibility.Hidden;
                            btDel.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            tabCData.IsEnabled = true;
                            btCancel.Visibility = Visibility.Visible;
                            btDel.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        tabCData.IsEnabled = true;
                        btCancel.Visibility = Visibility.Visible;
                        btDel.Visibility = Visibility.Visible;
                    }

                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // OK, cancel and delete all end in Close, so this shared flag is cleared on each of
            // those ways out.
            InfoFlag.m_nDataInfoFlag = 0;
        }

        /// <summary>
        /// Each radio handler sets the checksum type directly in m_DataInfo and refills the range
        /// boxes from the stored range, not from what was typed, so switching types discards
        /// unsaved range edits.
        /// </summary>
        private void rbNone_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = false;
            txtECCEnd.IsEnabled = false;
            txtECCStart.Text = "";
            txtECCEnd.Text = "";
            m_DataInfo.nECCType = 0;
        }

        /// <summary>
        /// SetDataInfo later reads the type back from the radio buttons, so the value set here and
        /// the checked button must agree.
        /// </summary>
        private void rbCRC8_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 1;
        }
        private void rbCRC16_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 2;
        }
        private void rbSum_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 3;
        }

        private void rbFCS_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 4;
        }

        private void rbCRC_Xmodem_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 5;
        }

        private void rbSumASCII_Click(object sender, RoutedEventArgs e)
        {
            txtECCStart.IsEnabled = true;
            txtECCEnd.IsEnabled = true;
            txtECCStart.Text = m_DataInfo.nECCStart.ToString();
            txtECCEnd.Text = m_DataInfo.nECCEnd.ToString();
            m_DataInfo.nECCType = 5;
        }

        private void tabCData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative index comes while there is no selection and is ignored.
            if (tabCData.SelectedIndex < 0)
                return;

            // Saves the page being left while nFrameType still names it; doing it after the
            // assignment below would read the old page's controls into the new page's fields. The
            // result is not checked, so the tab still changes when the old page fails to parse,
            // keeping whatever was stored before the failure.
            SetDataInfo();
            m_DataInfo.nFrameType = tabCData.SelectedIndex;
            UpdateDataInfo();
        }

        /// <summary>
        /// Reads the page named by nFrameType into m_DataInfo and works out nByteLen; returns false
        /// after showing a message when the constant is rejected or a number fails to parse. Fields
        /// written before a failing conversion stay written.
        /// </summary>
        public bool SetDataInfo()
        {
            bool isSuccess;
            try
            {
                switch (m_DataInfo.nFrameType)
                {
                    case (int)FRAMESET.CONSTSET:
                        // On a rejected value the method returns before anything on this page is
                        // stored.
                        if (EBoxMainWindow.isNumberic(txtValue.Text, 3) == false)
                        {
                            MessageBox.Show("输入的不是十六进制数据。");
                            return false;
                        }

                        // Only the last two hex digits are kept, rewritten as two upper-case
                        // digits: "1a2b" gives "2B" and "a" gives "0A". The constant is always one
                        // byte long.
                        if (txtValue.Text.Length > 2)
                            m_DataInfo.sDataValue = Convert.ToInt32(txtValue.Text.Substring(txtValue.Text.Length - 2, 2), 16).ToString("X2");
                        else
                            m_DataInfo.sDataValue = Convert.ToInt32(txtValue.Text, 16).ToString("X2");

                        m_DataInfo.sNote = txtNote.Text;
                        m_DataInfo.nByteLen = 1;
                        m_DataInfo.nCMPflag = cbMatching.IsChecked == true ? 1 : 0;
                        break;

                    case (int)FRAMESET.DATASET:

                        // A negative SelectedIndex means no selection, so the stored value is
                        // kept; the same guard applies to the other combo boxes below.
                        if (comboBoxCloud.SelectedIndex >= 0)
                            m_DataInfo.nCloudType = comboBoxCloud.SelectedIndex;

                        // The offset is parsed only where UpdateDataInfo leaves its box in use;
                        // elsewhere the box is empty and Convert.ToInt32 would throw.
                        if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                            (m_nCurDataItem.nStatus == 0 && m_nModeType == 1) || (m_DataInfo.nCloudType == 1))
                            m_DataInfo.nDataOff = Convert.ToInt32(txtDataStart.Text);

                        // A non-numeric count throws FormatException, caught at the end of the
                        // method.
                        m_DataInfo.nNumber = Convert.ToInt32(txtDataLen.Text);
                        m_DataInfo.sDataNote = txtDataNote.Text;

                        if (comboxDataType.SelectedIndex >= 0)
                            m_DataInfo.nDataType = comboxDataType.SelectedIndex;

                        if (comboBoxDataFormat.SelectedIndex >= 0)
                            m_DataInfo.nDataFormat = comboBoxDataFormat.SelectedIndex;

                        if (comboBoxDataMode.SelectedIndex >= 0)
                            m_DataInfo.nDataMode = comboBoxDataMode.SelectedIndex;

                        // Pairing B: type 0 with nCloudType 0 packs one bit per item, e.g. 10
                        // items give (10+7)/8 = 2 bytes, doubled to 4 in ASCII (format 1). Type 0
                        // otherwise and type 1 use two bytes per item, type 2 four, each doubled
                        // in ASCII: 3 items of type 2 in ASCII give 24.
                        if ((m_nCurDataItem.nStatus == 0 && m_nModeType == 0) ||
                            (m_nCurDataItem.nStatus == 1 && m_nModeType == 1) || (m_nModeType == 2))
                        {
                            switch (m_DataInfo.nDataType)
                            {
                                case 0:
                                    if (m_DataInfo.nCloudType == 0)//离散量
                                    {
                                        m_DataInfo.nByteLen = (m_DataInfo.nNumber + 7) / 8;
                                        // A single packed item is not doubled, so 1 item stays 1
                                        // byte even in ASCII.
                                        if (m_DataInfo.nDataFormat == 1 && m_DataInfo.nNumber > 1)
                                            m_DataInfo.nByteLen *= 2;
                                    }
                                    else
                                    {
                                        m_DataInfo.nByteLen = m_DataInfo.nNumber * 2;
                                        if (m_DataInfo.nDataFormat == 1)
                                            m_DataInfo.nByteLen *= 2;
                                    }
                                    break;
                                case 1:
                                    m_DataInfo.nByteLen = m_DataInfo.nNumber * 2;
                                    if (m_DataInfo.nDataFormat == 1)
                                        m_DataInfo.nByteLen *= 2;
                                    break;
                                case 2:
                                    m_DataInfo.nByteLen = m_DataInfo.nNumber * 4;
                                    if (m_DataInfo.nDataFormat == 1)
                                        m_DataInfo.nByteLen *= 2;
                                    break;
                            }
                        }
                        else
                        {
                            // Pairing A swaps the roles: types 0 and 2 use two bytes per item and
                            // type 1 packs bits, e.g. 20 items of type 1 give 3 bytes, 6 in ASCII.
                            // Any other type leaves nByteLen unchanged.
                            switch (m_DataInfo.nDataType)
                            {
                                case 0:
                                case 2:
                                    m_DataInfo.nByteLen = m_DataInfo.nNumber * 2;
                                    if (m_DataInfo.nDataFormat == 1)
                                        m_DataInfo.nByteLen *= 2;
                                    break;
                                case 1:
                                    m_DataInfo.nByteLen = (m_DataInfo.nNumber + 7) / 8;
                                    if (m_DataInfo.nDataFormat == 1 && m_DataInfo.nNumber > 1)
                                        m_DataInfo.nByteLen *= 2;
                                    break;
                            }
                        }
                        // The entry is stamped with this dialog's attribute number on every save.
                        m_DataInfo.nAttrNum = m_nAttrNum;
                        break;
                    case (int)FRAMESET.CRCSET:

                        // With no radio button checked the previous nECCType stays.
                        if (rbNone.IsChecked == true)
                            m_DataInfo.nECCType = 0;
                        else if (rbCRC8.IsChecked == true)
                            m_DataInfo.nECCType = 1;
                        else if (rbCRC16.IsChecked == true)
                            m_DataInfo.nECCType = 2;
                        else if (rbSum.IsChecked == true)
                            m_DataInfo.nECCType = 3;
                        else if (rbFCS.IsChecked == true)
                            m_DataInfo.nECCType = 4;
                        else if (rbCRC_Xmodem.IsChecked == true)
                            m_DataInfo.nECCType = 5;

                        // None gives zero length and skips the range boxes, so their empty text is
                        // never parsed.
                        m_DataInfo.nByteLen = 0;
                        if (m_DataInfo.nECCType != 0)
                        {
                           m_DataInfo.nECCStart = Convert.ToInt32(txtECCStart.Text);
                           m_DataInfo.nECCEnd = Convert.ToInt32(txtECCEnd.Text);

                           // By format: format 0 gives 1 byte for types 1, 3 and 4 and 2 bytes for
                           // types 2 and 5; format 1 doubles these to 2 and 4. Any other format
                           // keeps the default of 2.
                           m_DataInfo.nByteLen = 2;
                           switch (m_DataInfo.nDataFormat)
                           {
                               case 0:
                                   switch (m_DataInfo.nECCType)
                                   {
                                       case 1:
                                       case 3:
                                       case 4:
                                           m_DataInfo.nByteLen = 1;
                                           break;
                                       case 2:
                                       case 5:
                                           m_DataInfo.nByteLen = 2;
                                           break;
                                   }
                                   break;
                               case 1:
                                   switch (m_DataInfo.nECCType)
                                   {
                                       case 1:
                                       case 3:
                                       case 4:
                                           m_DataInfo.nByteLen = 2;
                                           break;
                                       case 2:
                                       case 5:
                                           m_DataInfo.nByteLen = 4;
                                           break;
                                   }
                                   break;
                           }
                        }
                        m_DataInfo.nAttrNum = m_nAttrNum;
                        break;
                }
                isSuccess = true;
            }
            catch (Exception except)
            {
                // Any conversion failure ends here: the message is shown and false returned, with
                // fields set before the failure left in m_DataInfo.
                MessageBox.Show(except.Message);
                isSuccess = false;
            }
            return isSuccess;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Sources 1 and 3 save only notes, and the match flag when m_nFunc is 1, through
            // ModifyAttrDataNote without calling SetDataInfo; the checksum page just closes.
            if (m_nFrameSource == 1 || m_nFrameSource == 3)
            {
                switch (m_DataInfo.nFrameType)
                {
                    case (int)FRAMESET.CONSTSET:
                        if (m_nFunc == 1)
                            m_DataInfo.nCMPflag = cbMatching.IsChecked == true ? 1 : 0;
                        m_DataInfo.sNote = txtNote.Text;
                        EBoxMainWindow.ModifyAttrDataNote(m_nCurDataItem, m_DataInfo, m_nFunc);
                        break;

                    case (int)FRAMESET.DATASET:
                        m_DataInfo.sDataNote = txtDataNote.Text;
                        EBoxMainWindow.ModifyAttrDataNote(m_nCurDataItem, m_DataInfo, m_nFunc);
                        break;
                }
                Close();
                return;
            }

            // Otherwise a data or checksum entry opened from a later attribute than the one it
            // started at closes without saving, in line with the lock SetDataGUI applies.
            if (m_DataInfo.nFrameType == (int)FRAMESET.DATASET ||
                  m_DataInfo.nFrameType == (int)FRAMESET.CRCSET)
            {
                if (m_DataInfo.nStartAttrNum > 0 && m_DataInfo.nAttrNum > m_DataInfo.nStartAttrNum)
                {
                    Close();
                    return;
                }
            }
          
            // A failed parse keeps the dialog open so the values can be corrected.
            if (!SetDataInfo())
                return;

            // The entry now starts at this attribute, so reopening it from here passes the
            // SetDataGUI check.
            m_DataInfo.nStartAttrNum = m_nAttrNum;
            m_DataInfo.nFrameSource = m_nFrameSource;

            switch (m_DataInfo.nFrameType)
            {
                // Format, mode and cloud type go to the frame item, from which InitDataInfo gives
                // them to every entry of that item. Pairing A stores type and offset in
                // nDataType/nDataOff, other cases in nDesType/nDesOff.
                case (int)FRAMESET.DATASET:
                    m_nCurDataItem.nCloudType = m_DataInfo.nCloudType;
                    m_nCurDataItem.nDataFormat = m_DataInfo.nDataFormat;
                    m_nCurDataItem.nDataMode = m_DataInfo.nDataMode;
                    if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                        (m_nCurDataItem.nStatus == 0 && m_nModeType == 1))
                    {
                        m_nCurDataItem.nDataType = m_DataInfo.nDataType;
                        m_nCurDataItem.nDataOff = m_DataInfo.nDataOff;
                    }
                    else
                    {
                        m_nCurDataItem.nDesType = m_DataInfo.nDataType;
                        m_nCurDataItem.nDesOff = m_DataInfo.nDataOff;
                        
                    }
                    m_nCurDataItem.nNumber = m_DataInfo.nNumber;
                    m_nCurDataItem.nCopyFlags = 1;
                    break;
                case (int)FRAMESET.CRCSET:
                    m_nCurDataItem.nDataFormat = m_DataInfo.nDataFormat;
                    // Even frame numbers put the checksum into the nECC fields, odd ones into the
                    // nRcvECC fields.
                    if (m_nCurDataItem.nFrameNum % 2 == 0)
                    {
                        m_nCurDataItem.nECCType = m_DataInfo.nECCType;
                        m_nCurDataItem.nECCStart = m_DataInfo.nECCStart;
                        m_nCurDataItem.nECCEnd = m_DataInfo.nECCEnd;
                    }
                    else
                    {
                        m_nCurDataItem.nRcvECCType = m_DataInfo.nECCType;
                        m_nCurDataItem.nRcvECCStart = m_DataInfo.nECCStart;
                        m_nCurDataItem.nRcvECCEnd = m_DataInfo.nECCEnd;
                    }
                    break;

            }

            // Called for all three pages, constants included, after the frame item has been
            // updated.
            EBoxMainWindow.AddAttrData(m_nCurDataItem, m_DataInfo);
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Resizing is turned off once the window has loaded.
            ResizeMode = ResizeMode.NoResize;
        }

        /// <summary>
        /// Only pairing B rebuilds the data-type list: nCloudType 0 offers three types, drops the
        /// offset and keeps the stored type; nCloudType 1 offers one type, enables the offset and
        /// forces type 0. Setting comboxDataType.SelectedIndex at the end raises its
        /// SelectionChanged, so a handler such as comboxDataType_SelectionChanged can reset the
        /// count box.
        /// </summary>
        private void comboBoxCloud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int type=0;
            if (comboBoxCloud.SelectedIndex < 0)
                return;

            m_DataInfo.nCloudType = comboBoxCloud.SelectedIndex;
            if ((m_nCurDataItem.nStatus == 0 && m_nModeType == 0) ||
                        (m_nCurDataItem.nStatus == 1 && m_nModeType == 1) || (m_nModeType == 2))
            {
                txtDataStart.Text = m_DataInfo.nDataOff.ToString();
                // Clearing can drop the selection to -1; the data-type handler returns early on a
                // negative index, so nDataType survives the rebuild.
                comboxDataType.Items.Clear();

                switch (m_DataInfo.nCloudType)
                {
                    case 0:
                        comboxDataType.Items.Add(new City() { Name = "DI", Value = 1 });
                        comboxDataType.Items.Add(new City() { Name = "AI", Value = 2 });
                        comboxDataType.Items.Add(new City() { Name = "AI32", Value = 3 });
                        txtDataStart.Text = "";
                        txtDataStart.IsEnabled = false;
                        type = m_DataInfo.nDataType;
                        label9.Content = "上云个数";
                        break;
                    case 1:
                        comboxDataType.Items.Add(new City() { Name = "4XXXX", Value = 1 });
                        txtDataStart.Text = m_DataInfo.nDataOff.ToString();
                        txtDataStart.IsEnabled = true;
                        type = 0;
                        label9.Content = "本地存储个数";
                        break;
                }
                comboxDataType.Items.Refresh();
                comboxDataType.SelectedIndex = type;
            }
            
        }

        /// <summary>
        /// Sets a default count whenever the data type changes, overwriting what was typed: pairing
        /// A gives 1, or 16 for type 1 with mode 1, and unlocks the count only for type 0 or mode
        /// 1; nCloudType 1 gives 1 with offset and count editable; otherwise the offset is cleared
        /// and type 0 defaults to 16, others to 1.
        /// </summary>
        private void comboxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int value=1;
            if (comboxDataType.SelectedIndex < 0)
                return;

            m_DataInfo.nDataType = comboxDataType.SelectedIndex;
            if ((m_nCurDataItem.nStatus == 1 && m_nModeType == 0) ||
                        (m_nCurDataItem.nStatus == 0 && m_nModeType == 1))
            {
                value = 1;
                if (m_DataInfo.nDataType == 0 || m_nModeType == 1)
                {
                    txtDataLen.IsEnabled = true;
                }
                else
                {
                    txtDataLen.IsEnabled = false;
                }
                if (m_nModeType == 1 && m_DataInfo.nDataType == 1)
                {
                    value = 16;
                }
            }
            else if (m_DataInfo.nCloudType == 1)
            {
                txtDataLen.IsEnabled = true;
                txtDataStart.IsEnabled = true;
                txtDataStart.Text = m_DataInfo.nDataOff.ToString();
                value = 1;
            }
            else
            {
                txtDataStart.Text = "";
                txtDataStart.IsEnabled = false;
                if (m_DataInfo.nDataType == 0) //如果是IX点，多半是打包传输
                {
                    value = 16;
                }
                else
                {
                    value = 1;
                }
            }

            txtDataLen.Text = value.ToString();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling SetDataInfo, so nothing is passed to EBoxMainWindow.
            Close();
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Saves the current page first so the delete call gets current values, but its result
            // is ignored, so a parse error still leads to the delete with the values stored so
            // far.
            SetDataInfo();
            EBoxMainWindow.DelAttrDataCfg(m_nCurDataItem, m_DataInfo);           
            Close();
        }

    }
}
