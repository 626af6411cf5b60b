/*
 * Maps a report index to an item index and rebuilds the data-mapping controls of the
 * ComStandardPro window when the frame type or cloud type changes.
 * comboxFrameType_SelectionChanged resets the current item's secondary offsets and calls
 * UpdateDataInfo. UpdateDataInfo picks a direction from nStatus and the COM item's nMode, then
 * uses nProtocol to fill lDataType and lDesType and to set the station flag, data format, default
 * offsets, counts and labels. comboBoxCloud_SelectionChanged acts only in the direction where the
 * cloud combo is shown; it rebuilds the source list and derives nDesType from nDataType's position
 * in the list UpdateDataInfo built, so the two methods' protocol tables must stay in step. All
 * three share m_nCurDataItem and m_ComItem, which is re-read from EBoxMainWindow.m_AllCOMItem by
 * nCOMType each time.
 */
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    /// <summary>
    /// ComStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Converts m_nCurReport into m_nCurItem by scanning m_FrameData from the start. Each entry
        /// whose nCopyFlags is 0 or whose nHandFlags is above 1 pushes the running value up by one.
        /// The scan stops at the first index the running value no longer exceeds. Example:
        /// m_nCurReport 0, entry 0 qualifies (value becomes 1, 1 &lt;= 0 is false), entry 1 does
        /// not qualify (1 &lt;= 1 is true), so the result is 1.
        /// </summary>
        public void SetReportCurItem()
        {

            // With an empty m_FrameData the loop never runs, so the result is m_nCurReport
            // unchanged.
            m_nCurItem = m_nCurReport;
            int nCnt = m_FrameData.Count;
            for (int i = 0; i < nCnt; i++)
            {
                FrameDataItem temp = m_FrameData[i];
                // The counting test comes before the stop test, so the entry at index i can still
                // raise the value before the value is compared with i.
                if (temp.nCopyFlags == 0 || temp.nHandFlags > 1)
                {
                    m_nCurItem = m_nCurItem + 1;
                }

                if (m_nCurItem <= i)
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Rebuilds the choices and defaults for the current item from the protocol and frame-type
        /// combos. Either branch below clears and refills both lists, so any earlier type selection
        /// no longer points at the same entry; that is why nDataType and nDesType are reset to 0 at
        /// the end.
        /// </summary>
        private void UpdateDataInfo()
        {
            // Both values are taken straight from the combos' SelectedIndex, so they are list
            // positions: nProtocol selects a switch case below, and nStatus is the frame type
            // tested against nMode.
            m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;

            lDataType.Clear();
            lDesType.Clear();

            // These resets give every protocol case a baseline. Cases that never set nDataFormat
            // (2, 10, 11, 3, 8, and 12 in the first branch) keep format 0, and cases that never
            // set the station flag keep it off.
            m_nCurDataItem.nCloudType = 0;
            m_nCurDataItem.nDataFormat = 0;
            m_nSationFlag = 0;

            // nCOMType indexes the shared COM item array, so it must be a valid position in
            // EBoxMainWindow.m_AllCOMItem.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];

            // The first branch runs only for nStatus 1 with nMode 0, or nStatus 0 with nMode 1.
            // nMode 2 never matches, so it always takes the else branch. There, nStatus 1 selects
            // the shorter alternate lists.
            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 0) || (m_nCurDataItem.nStatus  == 0&& m_ComItem.nMode == 1))
            {
                //Ebox->云端
                label4.Content = "云端数据";
                label7.Content = "目标数据";
                label3.Visibility = Visibility.Hidden;
                comboBoxCloud.Visibility = Visibility.Hidden;
                txtSourcePos.IsEnabled = true;

                // In this direction the data side offers only 4XXXX, MDO and MAO. The defaults are
                // one Word, data offset 1 and destination offset 0, and the protocol switch below
                // fills only the destination list.
                label9.Content = "数据来源个数";
                label8.Content = "Word";
                lDataType.Add(new City() { Name = "4XXXX", Value = 1 });
                lDataType.Add(new City() { Name = "MDO", Value = 2 });
                lDataType.Add(new City() { Name = "MAO", Value = 3 });

                m_nCurDataItem.nDesType = 0;
                m_nCurDataItem.nDataOff = 1;
                m_nCurDataItem.nDesOff = 0;
                m_nCurDataItem.nNumber = 1;
                // Each case fills lDesType with the areas valid for that protocol. Case 0 and the
                // 1/6 pair list the same areas and differ only in the station flag.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 0:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "D", Value = 3 });
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 0;
                        break;
                    case 1:
                    case 6:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "D", Value = 3 });
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        break;
                    case 7:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "R", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        break;
                    case 2:
                    case 10:
                    case 11:
                        lDesType.Add(new City() { Name = "Q", Value = 1 });
                        lDesType.Add(new City() { Name = "M", Value = 2 });
                        lDesType.Add(new City() { Name = "VW", Value = 3 });
                        lDesType.Add(new City() { Name = "DB", Value = 4 });
                        // Cases 2, 10 and 11 leave nDataFormat at the 0 set earlier in this
                        // method.
                        m_nSationFlag = 1;
                        break;
                    case 3:
                        lDesType.Add(new City() { Name = "0XXXX", Value = 1 });
                        lDesType.Add(new City() { Name = "4XXXX", Value = 2 });
                        // Only protocol 3 starts the destination offset at 1. Protocol 8 sets 0
                        // explicitly, and every other case keeps the 0 set above.
                        m_nCurDataItem.nDesOff = 1;
                        m_nSationFlag = 1;
                        break;
                    case 8:
                        lDesType.Add(new City() { Name = "寄存器", Value = 1 });
                        m_nCurDataItem.nDesOff = 0;
                        m_nSationFlag = 1;
                        break;
                    case 4:
                        lDesType.Add(new City() { Name = "CIO", Value = 1 });
                        lDesType.Add(new City() { Name = "H", Value = 2 });
                        lDesType.Add(new City() { Name = "W", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        m_nSationFlag = 0;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    case 5:
                        lDesType.Add(new City() { Name = "Y", Value = 1 });
                        lDesType.Add(new City() { Name = "R", Value = 2 });
                        lDesType.Add(new City() { Name = "L", Value = 3 });
                        lDesType.Add(new City() { Name = "D", Value = 4 });
                        lDesType.Add(new City() { Name = "LD", Value = 5 });
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    case 9:
                        lDesType.Add(new City() { Name = "C1", Value = 1 });
                        lDesType.Add(new City() { Name = "C3", Value = 2 });
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    // Protocol 12 adds no destination areas here, so lDesType stays empty and
                    // comboxSource has nothing to select at index 0.
                    case 12:
                        m_nSationFlag = 0;
                        break;
                    // Any other protocol index takes its choices from sDataType, one entry per
                    // element, with Value running from 1 in order. The format always comes from
                    // m_proInfo.DataFormat.
                    default:
                        for (int i = 0; i < sDataType.Length; i++)
                        {
                            lDesType.Add(new City() { Name = sDataType[i], Value = i + 1 });
                        }
                        // If proSendReadInfo is null, the station flag keeps the 0 set at the top
                        // of the method.
                        if (m_proInfo.proSendReadInfo != null)
                        {
                            m_nSationFlag = m_proInfo.proSendReadInfo.StationFlag;
                        }
                        m_nCurDataItem.nDataFormat = m_proInfo.DataFormat;
                        break;
                }

            }
            else 
            {
                // Ebox->目标
                label4.Content = "目标数据";
                // In this direction the cloud combo is shown, and the source-position box is
                // cleared and disabled. The defaults are 16 Bits from data offset 0, and the
                // destination list is always DI, AI, AI32, added after the switch.
                label7.Content = "云端数据";
                label9.Content = "上云个数";
                label3.Visibility = Visibility.Visible;
                comboBoxCloud.Visibility = Visibility.Visible;
                txtSourcePos.Text = "";
                txtSourcePos.IsEnabled = false;

                m_nCurDataItem.nDataOff = 0;
                m_nCurDataItem.nNumber = 16;
                label8.Content = "Bit";
                // Within each case, nMode 2 with nStatus 1 gets a shorter list without the input
                // areas. comboBoxCloud_SelectionChanged relies on the exact position of every
                // entry here when it chooses Bit, Word or DWord, so adding or reordering entries
                // must be mirrored there.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 0:
                    case 1:
                    case 6:
                        // For protocols 0, 1 and 6 the alternate list is Y, M, D. The cloud
                        // handler then treats positions 0 to 1 as Bit and D as Word.
                        if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "D", Value = 3 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            // The Value fields are not consecutive, and protocol 1 reuses Value 10
                            // for R. The position of each entry, not Value, is what nDataType
                            // indexes. Example for protocol 0: X, Y, M sit at 0 to 2, D, T, C at 3
                            // to 5, and C200 at 6.
                            if (6 == m_nCurDataItem.nProtocol)
                            {
                                lDataType.Add(new City() { Name = "S", Value = 3 });
                                lDataType.Add(new City() { Name = "L", Value = 4 });
                            }
                            lDataType.Add(new City() { Name = "M", Value = 5 });
                            if (6 == m_nCurDataItem.nProtocol)
                            {
                                lDataType.Add(new City() { Name = "R", Value = 6 });
                            }
                            lDataType.Add(new City() { Name = "D", Value = 7 });
                            lDataType.Add(new City() { Name = "T", Value = 8 });
                            lDataType.Add(new City() { Name = "C", Value = 9 });
                            lDataType.Add(new City() { Name = "C200", Value = 10 });
                            // For protocol 1, R is appended last at position 7, which the cloud
                            // handler counts as Word through its nDataType == 7 test.
                            if (1 == m_nCurDataItem.nProtocol)
                            {
                                lDataType.Add(new City() { Name = "R", Value = 10 });
                            }
                        }
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        // Protocols 1 and 6 need a station number and protocol 0 does not, so the
                        // flag set just above is turned off again for 0.
                        if (m_nCurDataItem.nProtocol == 0)
                        {
                            m_nSationFlag = 0;
                        }
                        break;
                    case 7:
                        if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "R", Value = 3 });
                            lDataType.Add(new City() { Name = "D", Value = 4 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            lDataType.Add(new City() { Name = "M", Value = 3 });
                            lDataType.Add(new City() { Name = "R", Value = 4 });
                            lDataType.Add(new City() { Name = "D", Value = 5 });
                            lDataType.Add(new City() { Name = "T", Value = 6 });
                            lDataType.Add(new City() { Name = "C", Value = 7 });
                        }
                        m_nCurDataItem.nDataFormat = 1;
                        m_nSationFlag = 1;
                        break;
                    case 2:
                    case 10:
                    case 11:
                        // For the Q/M/VW/DB family, positions up to the M entry count as Bit and
                        // the rest as Word in the cloud handler. nDataFormat stays 0 here.
                        if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                        {
                            lDataType.Add(new City() { Name = "Q", Value = 1 });
                            lDataType.Add(new City() { Name = "M", Value = 2 });
                            lDataType.Add(new City() { Name = "VW", Value = 3 });
                            lDataType.Add(new City() { Name = "DB", Value = 4 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "I", Value = 1 });
                            lDataType.Add(new City() { Name = "Q", Value = 2 });
                            lDataType.Add(new City() { Name = "M", Value = 3 });
                            lDataType.Add(new City() { Name = "VW", Value = 4 });
                            lDataType.Add(new City() { Name = "DB", Value = 5 });
                        }

                        m_nSationFlag = 1;
                        break;
                    case 3:
                        if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                        {
                            lDataType.Add(new City() { Name = "0XXXX", Value = 1 });
                            lDataType.Add(new City() { Name = "4XXXX", Value = 2 });
                        }
                        else
                        {
                            // These six entries are paired two per size: positions 0 to 1 map to
                            // Bit, 2 to 3 to Word and 4 to 5 to DWord, because the cloud handler
                            // divides nDataType by 2.
                            lDataType.Add(new City() { Name = "1XXXX", Value = 1 });
                            lDataType.Add(new City() { Name = "0XXXX", Value = 2 });
                            lDataType.Add(new City() { Name = "3XXXX", Value = 3 });
                            lDataType.Add(new City() { Name = "4XXXX", Value = 4 });
                            lDataType.Add(new City() { Name = "AI32", Value = 5 });
                            lDataType.Add(new City() { Name = "AO32", Value = 6 });
                        }
                        // Protocol 3 starts the data offset at 1 instead of the 0 set above, and
                        // protocol 8 keeps 0.
                        m_nCurDataItem.nDataOff = 1;
                        m_nSationFlag = 1;
                        break;
                    case 8:
                        lDataType.Add(new City() { Name = "寄存器", Value = 1 });
                        m_nCurDataItem.nDataOff = 0;
                        m_nSationFlag = 1;
                        break;
                    case 4:
                        lDataType.Add(new City() { Name = "CIO", Value = 1 });
                        lDataType.Add(new City() { Name = "H", Value = 2 });
                        lDataType.Add(new City() { Name = "W", Value = 3 });
                        lDataType.Add(new City() { Name = "D", Value = 4 });
                        m_nSationFlag = 0;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    case 5:
                        if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                        {
                            lDataType.Add(new City() { Name = "Y", Value = 1 });
                            lDataType.Add(new City() { Name = "R", Value = 2 });
                            lDataType.Add(new City() { Name = "L", Value = 3 });
                            lDataType.Add(new City() { Name = "D", Value = 4 });
                            lDataType.Add(new City() { Name = "LD", Value = 5 });
                        }
                        else
                        {
                            lDataType.Add(new City() { Name = "X", Value = 1 });
                            lDataType.Add(new City() { Name = "Y", Value = 2 });
                            lDataType.Add(new City() { Name = "R", Value = 3 });
                            lDataType.Add(new City() { Name = "L", Value = 4 });
                            lDataType.Add(new City() { Name = "D", Value = 5 });
                            lDataType.Add(new City() { Name = "LD", Value = 6 });
                        }
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    case 9:
                        lDataType.Add(new City() { Name = "C0", Value = 1 });
                        lDataType.Add(new City() { Name = "C1", Value = 2 });
                        lDataType.Add(new City() { Name = "C3", Value = 3 });
                        m_nSationFlag = 1;
                        m_nCurDataItem.nDataFormat = 1;
                        break;
                    case 12:
                        // Protocol 12 lists nine named entries. The cloud handler marks positions
                        // 1 (_s_extcnt) and 7 (_umo_cnterS) as DWord and all others as Word.
                        lDataType.Add(new City() { Name = "_s_exttim", Value = 1 });
                        lDataType.Add(new City() { Name = "_s_extcnt", Value = 2 });
                        lDataType.Add(new City() { Name = "_s_pos", Value = 3 });
                        lDataType.Add(new City() { Name = "_s_alog", Value = 4 });
                        lDataType.Add(new City() { Name = "_s_dac", Value = 5 });
                        lDataType.Add(new City() { Name = "_s_tmp", Value = 6 });
                        lDataType.Add(new City() { Name = "_umo_timerS", Value = 7 });
                        lDataType.Add(new City() { Name = "_umo_cnterS", Value = 8 });
                        lDataType.Add(new City() { Name = "_umo_tempS", Value = 9 });
                        m_nSationFlag = 0;
                        // Protocol 12 overrides the 16-Bit default with a single Word.
                        m_nCurDataItem.nNumber = 1;
                        label8.Content = "Word";
                        break;
                    // Unlisted protocols fill the data list from sDataType and read the station
                    // flag and format from m_proInfo, as in the first branch.
                    default:
                        for (int i = 0; i < sDataType.Length; i++)
                        {
                            lDataType.Add(new City() { Name = sDataType[i], Value = i + 1 });
                        }
                        if (m_proInfo.proSendReadInfo != null)
                        {
                            m_nSationFlag = m_proInfo.proSendReadInfo.StationFlag;
                        }
                        m_nCurDataItem.nDataFormat = m_proInfo.DataFormat;
                        break;
                }
                // Added for every protocol in this direction. comboBoxCloud_SelectionChanged later
                // rebuilds this same list, and its nDesType positions 0, 1 and 2 pick DI, AI and
                // AI32.
                lDesType.Add(new City() { Name = "DI", Value = 1 });
                lDesType.Add(new City() { Name = "AI", Value = 2 });
                lDesType.Add(new City() { Name = "AI32", Value = 3 });
            }

            // A station flag of 1 shows the item's stored station number for editing. A flag of 0
            // blanks and locks the field, but the stored nStation is left unchanged.
            if (m_nSationFlag == 1)
            {
                txtStation.Text = m_nCurDataItem.nStation.ToString();
                txtStation.IsEnabled = true;
            }
            else
            {
                txtStation.Text = "";
                txtStation.IsEnabled = false;
            }

            // Count and data offset are shown from the defaults set above. The protocol branches
            // may have replaced them, so they are not necessarily the user's previous values.
            txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
            // Refreshing both combos makes them show the rebuilt lists before their SelectedIndex
            // is set below.
            comboxDataType.Items.Refresh();
            comboxSource.Items.Refresh();
            // The computed flag is copied onto the item so it is stored with the rest of the
            // item's settings.
            m_nCurDataItem.nStationFlag = m_nSationFlag;

            // Index 0 is the first entry of the fresh lists. It is out of range only where a list
            // stayed empty, as for protocol 12 in the first branch.
            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;

            // WPF raises SelectionChanged only when the index actually changes. If the cloud combo
            // was on 1, moving it to 0 runs comboBoxCloud_SelectionChanged with nDataType still 0.
            comboBoxCloud.SelectedIndex = m_nCurDataItem.nCloudType;
            comboxDataType.SelectedIndex = m_nCurDataItem.nDataType;
            comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
        }



        /// <summary>
        /// Handles a frame-type change. It resets the secondary offsets and DB number that depend
        /// on the old frame type, then leaves the rest to UpdateDataInfo.
        /// </summary>
        private void comboxFrameType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and that case is ignored so
            // nStatus never becomes negative.
            if(comboxFrameType.SelectedIndex < 0)
            {
                return;
            }
            
            m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
            m_nCurDataItem.nDesOff2 = 0;
            m_nCurDataItem.nDataOff2 = 0;
            m_nCurDataItem.nDataDBNo = 0;

            // The COM item is re-read here because the direction test in UpdateDataInfo depends on
            // its nMode.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];

            m_nCurDataItem.nDataType = 0;
            m_nCurDataItem.nDesType = 0;

            // UpdateDataInfo reads the frame type again from the combo and rebuilds both lists and
            // all defaults.
            UpdateDataInfo();
        }

        /// <summary>
        /// Recomputes the source list and the Bit/Word/DWord size when the cloud type changes,
        /// using the data-type position already chosen.
        /// </summary>
        private void comboBoxCloud_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (-1) is ignored, so nCloudType keeps its previous value.
            if (comboBoxCloud.SelectedIndex < 0)
            {
                return;
            }
            m_nCurDataItem.nCloudType = comboBoxCloud.SelectedIndex;
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
            // This test is exactly the else-branch condition of UpdateDataInfo, the only direction
            // in which comboBoxCloud is visible. In the other direction nothing here changes.
            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) || m_ComItem.nMode == 2)
            {
                //之前是连接的终端
                lDesType.Clear();
                // Only cloud types 0 and 1 are handled. Any other index clears lDesType and leaves
                // it empty before the refresh.
                switch(m_nCurDataItem.nCloudType)
                {
                    case 0:
                        label7.Content = "上云数据";
                        label9.Content = "上云个数";
                        lDesType.Add(new City() { Name = "DI", Value = 1 });
                        lDesType.Add(new City() { Name = "AI", Value = 2 });
                        lDesType.Add(new City() { Name = "AI32", Value = 3 });
                        // For cloud type 0 the source position is not used, so it is cleared and
                        // locked.
                        txtSourcePos.Text = "";
                        txtSourcePos.IsEnabled = false;
                        // Each case turns the data-type position into a size index: 0 Bit, 1 Word,
                        // 2 DWord. The thresholds match the order of entries UpdateDataInfo adds
                        // for the same protocol and mode.
                        switch (m_nCurDataItem.nProtocol)
                        {
                            case 0:
                            case 1:
                                // Alternate list Y, M, D: positions 0 to 1 are Bit and D at 2 is
                                // Word. The == 6 and DWord branches cannot be reached with three
                                // entries.
                                if( m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else if (m_nCurDataItem.nDataType <= 4 || m_nCurDataItem.nDataType == 6)
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 2;
                                    }
                                }
                                else
                                {
                                    // Full list for protocol 0: X, Y, M (0 to 2) are Bit, D, T, C
                                    // (3 to 5) are Word, C200 (6) is DWord. Protocol 1 adds R at
                                    // 7, which is Word.
                                    if (m_nCurDataItem.nDataType <= 2)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else if (m_nCurDataItem.nDataType <= 5 || m_nCurDataItem.nDataType == 7)
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 2;
                                    }
                                }
                                
                                break;
                            // Protocol 6 uses its own thresholds because its full list also holds
                            // S, L and R.
                            case 6:
                                if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else if (m_nCurDataItem.nDataType <= 8)
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 2;
                                    }
                                }
                                else
                                {
                                    // Full protocol 6 list: X, Y, S, L, M (0 to 4) are Bit, R, D,
                                    // T, C (5 to 8) are Word, and C200 (9) is DWord.
                                    if (m_nCurDataItem.nDataType <= 4)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else if (m_nCurDataItem.nDataType <= 8)
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 2;
                                    }
                                }
                                
                                break;
                            case 7:
                                if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                                else
                                {
                                    // Full protocol 7 list X, Y, M, R, D, T, C: the first three
                                    // are Bit and the rest Word. Protocol 7 has no DWord entry.
                                    if (m_nCurDataItem.nDataType <= 2)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                               
                                break;
                            case 2:
                            case 10:
                            case 11:
                                if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    if (m_nCurDataItem.nDataType <= 1)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                                else
                                {
                                    // Full list I, Q, M, VW, DB: I, Q, M are Bit, VW and DB are
                                    // Word.
                                    if (m_nCurDataItem.nDataType <= 2)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                                
                                break;
                            // In the alternate list 0XXXX and 4XXXX are at 0 and 1, so the
                            // position itself is the size: Bit, then Word.
                            case 3:
                                if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    m_nCurDataItem.nDesType = m_nCurDataItem.nDataType;
                                }
                                else
                                {
                                    // Integer division pairs the six entries. Example: AI32 at
                                    // position 4 gives 4 / 2 = 2, DWord; 3XXXX at 2 gives 1, Word.
                                    m_nCurDataItem.nDesType = m_nCurDataItem.nDataType / 2;
                                }

                                break;
                            // Protocol 8 has a single register entry, which is always Word.
                            case 8:
                                m_nCurDataItem.nDesType = 1;
                                break;
                            // CIO at position 0 is Bit and H, W, D are Word. The same list is used
                            // in both modes.
                            case 4:
                                if (m_nCurDataItem.nDataType == 0)
                                {
                                    m_nCurDataItem.nDesType = 0;
                                }
                                else
                                {
                                    m_nCurDataItem.nDesType = 1;
                                }

                                break;
                            // Alternate Y, R, L, D, LD makes 0 to 2 Bit; full X, Y, R, L, D, LD
                            // makes 0 to 3 Bit. D and LD are Word in both.
                            case 5:
                                if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                {
                                    if (m_nCurDataItem.nDataType <= 2)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                                else
                                {
                                    if (m_nCurDataItem.nDataType <= 3)
                                    {
                                        m_nCurDataItem.nDesType = 0;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesType = 1;
                                    }
                                }
                                
                                break;
                            // All protocol 9 entries (C0, C1, C3) are sized as DWord.
                            case 9:
                                m_nCurDataItem.nDesType = 2;
                                break;
                            case 12:
                                if (m_nCurDataItem.nDataType == 1 || m_nCurDataItem.nDataType == 7)
                                {
                                    m_nCurDataItem.nDesType = 2;
                                }
                                else
                                {
                                    m_nCurDataItem.nDesType = 1;
                                }
                                break;
                            // sDataType-based protocols are always treated as Word, whatever entry
                            // was chosen.
                            default:
                                m_nCurDataItem.nDesType = 1;
                                break;
                        }

                        // The unit label follows the computed size. Cases not listed here leave
                        // the label as it was.
                        switch (m_nCurDataItem.nDesType)
                        {
                            case 0:
                                label8.Content = "Bit";
                                break;
                            case 1:
                                label8.Content = "Word";
                                break;
                            case 2:
                                label8.Content = "DWord";
                                break;
                        }
                        break;
                    // Cloud type 1 offers only the 4XXXX source, sized as one Word and starting at
                    // offset 1, and re-enables the source-position box.
                    case 1:
                        label7.Content = "网关数据";
                        label9.Content = "本地存储个数";
                        lDesType.Add(new City() { Name = "4XXXX", Value = 1 });
                        m_nCurDataItem.nDesOff = 1;
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        txtSourcePos.IsEnabled = true;
                        m_nCurDataItem.nDesType = 0;
                        label8.Content = "Word";
                        break;
                }

                // Refreshed after the rebuild so the combo shows the new list. nDesType then
                // selects DI, AI or AI32 for cloud type 0, or the single 4XXXX entry for cloud
                // type 1.
                comboxSource.Items.Refresh();
                comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
            }
        }
    }
}
