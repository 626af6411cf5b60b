/*
 * Edits the standard-protocol frame list m_FrameData from the dialog's current item
 * m_nCurDataItem. Changing the source type reparses the address text by the previous type,
 * rewrites it for the new one, and picks the frame format index and data count from protocol, port
 * mode and cloud type. Adding validates the dialog through GetFrameDataPara, then copies
 * m_nCurDataItem into one or more frame groups appended to the list, stepping addresses between
 * groups and leaving m_nCurDataItem at the next address. Frames of one group are adjacent and
 * share nFrameFlags, with the count in the high byte and the position in the low byte, which lets
 * the check box select a whole group. Selection lives in each frame's nSelectFlag and is counted,
 * moved to another port or deleted by the helpers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace EBOX
{
    /// <summary>
    /// Interaction logic for ComStandardPro.xaml
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Applies a new source data type: reparses the address text by the old type, rewrites it
        /// in the new type's layout, and picks the frame format index and data count by protocol
        /// and port mode. nIndex stays 4 when no case sets it.
        /// </summary>
        void comboxSource_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int nIndex = 4;
            // Used only in the nonzero cloud type branch, as the data type threshold for frame
            // format 5.
            int nValue = 0;
            int nOldType = 0;
            // Holds the dot-separated address parts for protocols 2, 10 and 11; stays empty
            // otherwise.
            String[] Str = new String[0];

            // A negative index means nothing is selected, e.g. while the list is being cleared.
            if (comboxSource.SelectedIndex < 0)
            {
                // Returns before touching the item, so clearing the list changes nothing.
                return;
            }
            try
            {
                // Runs before nDesType is changed, so if nCOMType does not index a port the catch
                // leaves the item untouched.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
                // Keep the old type: the address text still has the old type's layout and must be
                // parsed by it before being rewritten for the new type.
                nOldType = m_nCurDataItem.nDesType;
                m_nCurDataItem.nDesType = comboxSource.SelectedIndex;//设为本次的类型
                // Input items on a master port and status-0 items on a slave port only pick the
                // frame format and reformat the address; the data count is left as is.
                if ((m_nCurDataItem.nStatus == DataInfo.STA_IN && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                    || (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == COMItem.COM_MODE_SLAVE))
                {
                    // Every case here first tests for a master port with data type 1 and then uses
                    // frame format 6, whatever the source type.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 2:
                        case 10:
                        case 11:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else if (comboxSource.SelectedIndex <= 1)
                            {
                                // SelectedIndex is the new nDesType here, so source types 0 and 1
                                // get format 5 and higher types get 4.
                                nIndex = 5;
                            }
                            else
                            {
                                nIndex = 4;
                            }

                            //偏移地址
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 2))
                            {
                                // For protocols 2, 10 and 11, old type 3 text is "DB.offset.bit";
                                // other types are "offset.bit". Example: old type 3 with "5.10.2"
                                // gives DB 5, offset 10, bit 2; with new type 1 it is shown as
                                // "10.2".
                                Str = txtSourcePos.Text.Split('.');

                                // Cleared first so parts missing from the text end up 0 rather
                                // than keeping the previous item's values.
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDesOff2 = 0;

                                if (nOldType == 3)
                                {
                                    m_nCurDataItem.nDataDBNo = Convert.ToInt32(Str[0]);
                                    // Parts after the third are ignored, and a missing part keeps
                                    // the 0 written above. Example: old type 3 with 5.10 gives DB
                                    // 5, offset 10, bit 0.
                                    if (Str.Length >= 2)
                                    {
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(Str[1]);
                                    }
                                    if (Str.Length >= 3)
                                    {
                                        m_nCurDataItem.nDesOff2 = Convert.ToInt32(Str[2]);
                                    }
                                }
                                else
                                {
                                    // Other old types read the first part as the offset and the
                                    // second as the bit, and ignore any third part.
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(Str[0]);
                                    if (Str.Length >= 2)
                                    {
                                        m_nCurDataItem.nDesOff2 = Convert.ToInt32(Str[1]);
                                    }
                                }
                            }
                            // The box is rebuilt even when the text failed the check; the fields
                            // were then not cleared, so the stored address is shown again in the
                            // new layout. Example: DB 5, offset 10, bit 2 shows as 5.10 for type
                            // 3, 10 for type 2, and 10.2 for types 0 and 1.
                            txtSourcePos.Text = "";
                            // Only type 3 shows the DB prefix, and only types 0 and 1 show the bit
                            // part.
                            if (m_nCurDataItem.nDesType == 3)
                            {
                                txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                            }
                            txtSourcePos.Text += m_nCurDataItem.nDesOff.ToString();
                            if (m_nCurDataItem.nDesType <= 1)
                            {
                                txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                            }
                            break;
                        case 0:
                        case 1:
                        case 3:
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                            {
                                // Text that fails the check leaves nDesOff as stored, and the next
                                // step shows the stored value in place of the typed text.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            }
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                            // Format: 6 for a master with data type 1; otherwise 5 for protocol 0,
                            // or for protocol 3 with source type 0; otherwise 4, which is where
                            // protocol 1 always ends up.
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else if (m_nCurDataItem.nProtocol == 0
                                || (m_nCurDataItem.nProtocol == 3
                                && m_nCurDataItem.nDesType == 0))
                            {
                                nIndex = 5;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        // Protocols 8 and 7 take the same steps: the decimal offset is reparsed
                        // and shown again, and the format is 6 for a master with data type 1,
                        // otherwise 4.
                        case 8:
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            }
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        case 7:
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            }
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        case 6:
                            // Unlike the other cases, the box is rewritten only inside each
                            // branch, so text that fails the check for the new type stays as typed
                            // and nDesOff is unchanged.
                            if (m_nCurDataItem.nDesType >= 1 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            }
                            else if (m_nCurDataItem.nDesType == 0 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                            {
                                // With source type 0 this protocol takes the address in hex and
                                // shows it back in hex, e.g. "1A" is stored as 26 and shown as
                                // "1A"; other types stay decimal.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text, 16);
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                            }

                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        // Protocols 4 and 9 leave the address text and nDesOff untouched here;
                        // only the format is chosen.
                        case 4:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        case 9:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                nIndex = 4;
                            }
                            break;
                        case 5:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == COMItem.COM_MODE_MASTER)
                            {
                                nIndex = 6;
                            }
                            else
                            {
                                // Protocol 5 falls back to format 5 rather than 4.
                                nIndex = 5;
                            }

                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                            {
                                if (m_nCurDataItem.nDesType <= 2)
                                {
                                    // The offset starts at 0, so a one-character text gives offset
                                    // 0 and only a bit. Example: A gives offset 0, bit 10.
                                    m_nCurDataItem.nDesOff = 0;
                                    // For source types up to 2 the last character is a hex bit
                                    // number and the rest is a decimal offset. Example: "12A"
                                    // gives offset 12, bit 10.
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(txtSourcePos.Text.Length - 1, 1), 16);
                                    if (txtSourcePos.Text.Length > 1)
                                    {
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text.Substring(0, txtSourcePos.Text.Length - 1));
                                    }
                                }
                                else
                                {
                                    // Source types above 2 read the whole text as a decimal offset
                                    // with no bit part.
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                                }
                            }

                            if (m_nCurDataItem.nDesType <= 2)
                            {
                                // A zero offset is left out, so offset 0, bit 10 shows as "A", not
                                // "0A".
                                if (m_nCurDataItem.nDesOff > 0)
                                {
                                    // X1 gives one hex digit for bits 0 to 15, so offset 12 with
                                    // bit 10 shows as 12A, which parses back to the same pair.
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                                }
                                else
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                                }
                            }
                            else
                            {
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            }
                            break;
                        default:
                            break;
                    }
                    // Set once after the switch; a protocol with no case keeps the default 4.
                    comboBoxDFrame.SelectedIndex = nIndex;
                }
                else if (m_nCurDataItem.nCloudType == 0)
                {
                    // With cloud type 0 the count defaults by source type, 16 for type 0 and 1 for
                    // the others; protocols 9 and 12 may override it below.
                    if (m_nCurDataItem.nDesType == 0)
                    {
                        m_nCurDataItem.nNumber = 16;
                    }
                    else
                    {
                        m_nCurDataItem.nNumber = 1;
                    }

                    // Each protocol maps source types 0 and 1, and type 2, to a format; a source
                    // type above 2 keeps 4. Example: protocol 0 with type 2 gives 2, and protocol
                    // 7 with type 2 gives 0.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 4:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 1;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 0:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 5;
                                    break;
                                case 2:
                                    nIndex = 2;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 1:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 1;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 7:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 0;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 2:
                        case 3:
                        case 8:
                        case 10:
                        case 11:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                    nIndex = 5;
                                    break;
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 0;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 6:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 1;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 5:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 5;
                                    break;
                                case 2:
                                    nIndex = 2;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 9:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                    // Protocol 9 counts twice the default: 32 bits, 2 words, or 1
                                    // double word.
                                    m_nCurDataItem.nNumber = 32;
                                    nIndex = 4;
                                    break;
                                case 1:
                                    m_nCurDataItem.nNumber = 2;
                                    nIndex = 4;
                                    break;
                                case 2:
                                    m_nCurDataItem.nNumber = 1;
                                    nIndex = 0;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 12:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nIndex = 4;
                                    break;
                                case 2:
                                    nIndex = 0;
                                    break;
                                default:
                                    break;
                            }
                            // Data types 1 and 7 on protocol 12 use the same doubled counts as
                            // protocol 9; other data types keep 16 or 1. Example: data type 7 with
                            // source type 1 gives count 2 and format 4.
                            if (m_nCurDataItem.nDataType == 1 || m_nCurDataItem.nDataType == 7)
                            {
                                if (m_nCurDataItem.nDesType == 0)
                                {
                                    m_nCurDataItem.nNumber = 32;
                                }
                                else if (m_nCurDataItem.nDesType == 1)
                                {
                                    m_nCurDataItem.nNumber = 2;
                                }
                                else
                                {
                                    m_nCurDataItem.nNumber = 1;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // The label names the unit of the count; a source type above 2 leaves the
                    // previous label text.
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
                        default:
                            break;
                    }
                    // The count box is filled before the format index is set.
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    comboBoxDFrame.SelectedIndex = nIndex;
                }
                else
                {
                    // A nonzero cloud type always shows Word and starts from a count of 1,
                    // whatever the source type; only the format depends on the protocol.
                    label8.Content = "Word";
                    m_nCurDataItem.nNumber = 1;
                    switch (m_nCurDataItem.nProtocol)
                    {

                        case 1:
                        case 4:
                        case 7:
                            {
                                nIndex = 4;
                            }
                            break;
                        case 0:
                            {
                                nIndex = 5;
                            }
                            break;
                        case 6:
                            {
                                nIndex = 4;
                            }
                            break;
                        case 2:
                        case 3:
                        case 10:
                        case 11:
                            {
                                // The threshold on data type is 1 for input on a listen port and 2
                                // otherwise; data types up to it use frame format 5.
                                if (m_nCurDataItem.nStatus == DataInfo.STA_IN && m_ComItem.nMode == COMItem.COM_MODE_LISTEN)
                                {
                                    nValue = 1;
                                }
                                else
                                {
                                    nValue = 2;
                                }
                                // Example: an input item of data type 2 on a listen port gives 2 >
                                // 1 and format 4; the same data type in any other status and port
                                // mode gives 2 <= 2 and format 5.
                                if (m_nCurDataItem.nDataType <= nValue)
                                {
                                    nIndex = 5;
                                }
                                else
                                {
                                    nIndex = 4;
                                }
                                break;
                            }
                        case 8:
                            {
                                nIndex = 4;
                            }
                            break;
                        case 5:
                            {
                                nIndex = 5;
                                break;
                            }
                        case 9:
                            {
                                // Protocol 9 counts 2 here, and protocol 12 does so only for data
                                // types 1 and 7.
                                m_nCurDataItem.nNumber = 2;
                                nIndex = 4;
                            }
                            break;
                        case 12:
                            {
                                nIndex = 4;
                                if (m_nCurDataItem.nDataType == 1 || m_nCurDataItem.nDataType == 7)
                                {
                                    m_nCurDataItem.nNumber = 2;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    comboBoxDFrame.SelectedIndex = nIndex;
                }
            }
            catch
            {
                // Any conversion failure ends the handler silently; nDesType is already the new
                // type and fields set before the failure keep their values.
                return;
            }

        }


        /// <summary>
        /// Counts frames whose flag equals FLAG_TYPE_SELECT; an empty list gives 0.
        /// </summary>
        int SelectFrameNum()
        {
            // Only the exact FLAG_TYPE_SELECT value counts; any other flag value is treated as
            // unselected.
            int nSum = 0;

            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem srcItem = m_FrameData[i];
                if (srcItem.nSelectFlag == DataInfo.FLAG_TYPE_SELECT)
                {
                    nSum++;
                }
            }
            return nSum;
        }
        /// <summary>
        /// Moves every selected frame to the COM type and station of srcItem and clears its
        /// selection.
        /// </summary>
        void ModifySelectFrameCom(FrameDataItem srcItem)
        {
            int fSum = 0, nOldCom = 0;

            fSum = m_FrameData.Count;
            // Unselected frames are left as they are, whatever their port.
            for (int i = fSum - 1; i >= 0; i--)
            {
                FrameDataItem desItem = m_FrameData[i];
                if (desItem.nSelectFlag == DataInfo.FLAG_TYPE_SELECT)
                {
                    // The station before the move is kept to tell whether the station really
                    // changed.
                    nOldCom = desItem.nStation;
                    desItem.nCOMType = srcItem.nCOMType;
                    desItem.nStation = srcItem.nStation;
                    // Selection is cleared as each frame is moved, so a second call without
                    // reselecting changes nothing.
                    desItem.nSelectFlag = 0;
                    // Protocol data and attribute lists are rebuilt only for frames with
                    // nStationFlag 1 whose station actually changed.
                    if (desItem.nStationFlag == 1 && nOldCom != srcItem.nStation)
                    {
                        // These three calls follow the same order as in btAdd_Click; the views are
                        // not refreshed here.
                        UpdateProtocolData(desItem);
                        EBoxMainWindow.AddAttrList(desItem, m_SendAttrList, DataInfo.FLAG_SEND_ATTR);
                        EBoxMainWindow.AddAttrList(desItem, m_RcvAttrList, DataInfo.FLAG_RECV_ATTR);
                    }
                }
            }

        }

        /// <summary>
        /// Toggles select-all: every frame gets the same flag value, and the button text flips
        /// between deselect-all and select-all.
        /// </summary>
        private void btAll_Click(object sender, RoutedEventArgs e)
        {
            // Flips between 0 and 1; the stored value is reused as the flag for every frame.
            m_nSelectFlag = m_nSelectFlag == 0 ? 1 : 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem srcItem = m_FrameData[i];
                // Every frame gets the same value, so frame groups are never split by select-all.
                srcItem.nSelectFlag = m_nSelectFlag;
            }
            // The button text follows the new state: after selecting all, it offers to deselect.
            if (m_nSelectFlag > 0)
            {
                btAll.Content = "取消全选";
            }
            else
            {
                btAll.Content = "全选";
            }
            // Both the frame view and the report view are refreshed, so check boxes and report
            // rows follow the new flags.
            UpdateFrameData();
            UpdateReportData();
        }
        /// <summary>
        /// Removes every frame whose flag equals FLAG_TYPE_SELECT; remaining frames keep their
        /// nFrameNum, so the numbers can have gaps afterwards.
        /// </summary>
        void DelSelectFrame()
        {
            int fSum = 0;

            fSum = m_FrameData.Count;
            // Walks backwards so RemoveAt does not shift the rows still to be visited.
            for (int i = fSum - 1; i >= 0; i--)
            {
                FrameDataItem srcItem = m_FrameData[i];
                if (srcItem.nSelectFlag == DataInfo.FLAG_TYPE_SELECT)
                {
                    m_FrameData.RemoveAt(i);
                }
            }
            // Resets the toggle so the next select-all click selects. The views are not refreshed
            // here.
            m_nSelectFlag = 0;
        }

        /// <summary>
        /// Applies the check box state to the whole frame group of the current row, so the frames
        /// of one group are always selected or cleared together.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            int p = 0, cFrameNum = 0, refItem = 0, i = 0;
            FrameDataItem srcItem = null;

            // No row is current, so there is no group to mark.
            if (m_nCurItem < 0)
                return;
            // IsChecked is a nullable bool; an indeterminate state counts as unchecked.
            if ((sender as CheckBox).IsChecked==true)
            {
                p = DataInfo.FLAG_TYPE_SELECT;
            }
            else
            {
                p = 0;
            }
            //选中的帧数
            srcItem = m_FrameData[m_nCurItem];
            // nFrameFlags packs the group: high byte = frames in the group, low byte = 1-based
            // position of this frame in it. Example: 0x202 at m_nCurItem 7 gives count 2, position
            // 2, so the group starts at 7 - (2 - 1) = 6 and rows 6 and 7 are set.
            cFrameNum = (srcItem.nFrameFlags >> 8) & 0xFF;
            refItem = srcItem.nFrameFlags & 0xFF;
            refItem = m_nCurItem - (refItem - 1);
            // Assumes the frames of one group sit next to each other in m_FrameData, as
            // btAdd_Click adds them; otherwise refItem + i can fall outside the list and the
            // indexer throws.
            for (i = 0; i < cFrameNum; i++)
            {
                // Every frame of the group, including the clicked one, receives the same flag.
                srcItem = m_FrameData[refItem + i];
                srcItem.nSelectFlag = p;
            }
            // Refreshed after the whole group is set, so the views redraw once.
            UpdateFrameData();
            UpdateReportData();
        }


        /// <summary>
        /// Builds frames from m_nCurDataItem and appends them to m_FrameData in one of three ways:
        /// one group per point for master input with a data type above 0, groups of nNumber points
        /// for protocol 12, or a single group otherwise.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            int i = 0, fNum = 0, n = 0;
            // This first instance is replaced before use in every loop.
            FrameDataItem srcItem = new FrameDataItem();

            // Nothing is added when the dialog's parameters do not pass GetFrameDataPara.
            if (GetFrameDataPara() == false)
            {
                return;
            }
            if (m_nCurDataItem.nProtocol == 2
                || m_nCurDataItem.nProtocol == 10
                || m_nCurDataItem.nProtocol == 11)
            {
                // Protocols 2, 10 and 11 build two frames per group (high byte 2, position 1); all
                // others build one (0x101).
                m_nCurDataItem.nFrameFlags = 0x201;// 0x100 + 0x101;
                // fNum is how many frames each pass appends; it must match the high byte of
                // nFrameFlags for ckSelect_Click to find the whole group.
                fNum = 2;
            }
            else
            {
                m_nCurDataItem.nFrameFlags = 0x101;
                fNum = 1;
            }

            // Reloaded from the item's port, so the mode tests below use the port chosen in the
            // dialog.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
            if (m_ComItem.nMode == COMItem.COM_MODE_MASTER
                && m_nCurDataItem.nStatus == DataInfo.STA_IN
                && m_nCurDataItem.nDataType > 0)
            {
                // Master reading input: one frame group per requested point, each carrying a
                // single point, with the address stepped after every group. A count of 0 or less
                // adds nothing.
                n = m_nCurDataItem.nNumber;
                // nNumber is forced to 1 so every copied frame carries one point; the requested
                // count is held only in n.
                m_nCurDataItem.nNumber = 1;
                while (n > 0)
                {
                    // Appends the fNum frames of one group back to back, which keeps the group
                    // adjacent as ckSelect_Click requires.
                    for (i = 1; i <= fNum; i++)
                    {
                        // Frame numbers are 1-based and follow the list length, so they stay in
                        // sequence only while frames are appended at the end.
                        m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                        // Every new frame starts with event flags for data and offset, and on a
                        // listen port also with listen mode LIST_SLAVE.
                        m_nCurDataItem.nDIDataFlag = DataInfo.DI_EVENT;
                        m_nCurDataItem.nDIOffFlag = DataInfo.DI_EVENT;
                        if (m_ComItem.nMode == COMItem.COM_MODE_LISTEN)
                        {
                            m_nCurDataItem.nListenMode = DataInfo.LIST_SLAVE;
                        }

                        // Runs before CopyFrameData, so whatever it sets on m_nCurDataItem for the
                        // current address is carried into the copy.
                        UpdateProtocolData(m_nCurDataItem);

                        srcItem = new FrameDataItem();
                        // Each frame is given new send and acknowledge collections before the
                        // copy, so no two frames are handed the same list objects here.
                        srcItem.lSendAttr = new ObservableCollection<DataInfo>();
                        srcItem.lAckAttr = new ObservableCollection<DataInfo>();

                        // srcItem, not m_nCurDataItem, is added to the list, so each frame is a
                        // separate object.
                        EBoxMainWindow.CopyFrameData(srcItem, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(srcItem, m_SendAttrList, DataInfo.FLAG_SEND_ATTR);
                        EBoxMainWindow.AddAttrList(srcItem, m_RcvAttrList, DataInfo.FLAG_RECV_ATTR);
                        // Appended at the end, so the nFrameNum set above equals the new frame's
                        // 1-based index. Example: with 3 frames present it gets 4.
                        m_FrameData.Add(srcItem);
                        //帧号加1
                        m_nCurDataItem.nFrameFlags++;
                    }
                    //帧索引归1
                    m_nCurDataItem.nFrameFlags &= 0xFF00;
                    // After a pair the flags are 0x203; masking gives 0x200, and adding 1 restores
                    // 0x201 for the next group.
                    m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;

                    // n counts the points still to add; the group loop stops when it reaches 0.
                    n--;
                    m_nCurDataItem.nNumber = 1;
                    // m_nCurDataItem keeps the stepped addresses after this method, so a later Add
                    // continues from where this one stopped.
                    m_nCurDataItem.nDataOff += 1;
                    // The source address steps by one point, in the unit of the protocol and data
                    // type, so the next group reads the following point.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 0:
                        case 1:
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                            {
                                // Bit addresses here are written in octal digits: the stored
                                // decimal-looking value is read as octal, stepped, and written
                                // back as octal digits. Example: 17 reads as 15, +1 = 16, stored
                                // as 20. nDesOff must hold only digits 0-7 or Convert throws.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                // Same octal round trip, stepping 16 bits. Example: 17 reads as
                                // 15, +16 = 31, stored as 37.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)
                            {
                                //默认为字
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                // Any other combination on protocols 0 and 1 steps the offset by
                                // 1.
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        case 2:
                        case 10:
                        case 11:
                            // Data type 1 with source types 0 and 1 steps by bit within a byte.
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 1)
                            {
                                m_nCurDataItem.nDesOff2 += 1;
                                // Bit number in nDesOff2 runs 0-7 and carries into the byte
                                // address. Example: 10.7 becomes 11.0.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 / 8);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 % 8;
                            }
                            else if (m_nCurDataItem.nDataType >= 2)
                            {
                                // Data types 2 and above step the byte offset by 2 per point.
                                m_nCurDataItem.nDesOff += 2;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        case 3:
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                // Protocol 3 steps by 16 for data type 2 on source type 0, else by
                                // 1.
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        case 8:
                            // Protocols 8 and 9 always step by 1.
                            m_nCurDataItem.nDesOff += 1;
                            break;
                        case 4:
                            if (m_nCurDataItem.nDataType == 1)
                            {
                                m_nCurDataItem.nDesOff2 += 1;
                                // Bit number runs 0-15 and carries into the word address. Example:
                                // 5.15 becomes 6.0.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 / 16);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 % 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        case 5:
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)
                            {
                                m_nCurDataItem.nDesOff2 += 1;
                                // Same 0-15 bit carry as protocol 4, for source types up to 2.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 / 16);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 % 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        case 9:
                            m_nCurDataItem.nDesOff += 1;
                            break;
                        case 6:
                        case 7:
                            // Protocols 6 and 7 step by 16 for data type 2 on source types 0 and
                            // 1, else by 1.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)
                            {
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 1;
                            }
                            break;
                        default:
                            // Protocols without a case step by 1.
                            m_nCurDataItem.nDesOff += 1;
                            break;

                    }


                }
            }
            else if (m_nCurDataItem.nProtocol == 12)
            {
                // Splits the requested count into groups of nNumber points each; the loop runs
                // ceil(requested / nNumber) times. Example: 40 bits of data type 1 with source
                // type 0 gives nNumber 32 and two groups. A count of 0 or less adds nothing.
                int jGroup = m_nCurDataItem.nNumber;
                // The per-group count depends on the data type and source type: 32, 2 or 1 for
                // data types 1 and 7, and 16 or 1 for the others.
                switch (m_nCurDataItem.nDataType)
                {
                    case 1:
                    case 7:
                        if (m_nCurDataItem.nDesType == 0)
                        {
                            m_nCurDataItem.nNumber = 32;
                        }
                        else if (m_nCurDataItem.nDesType == 1)
                        {
                            m_nCurDataItem.nNumber = 2;
                        }
                        else
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        break;
                    default:
                        if (m_nCurDataItem.nDesType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                        }
                        else if (m_nCurDataItem.nDesType == 1)
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        else
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        break;
                }

                // jGroup holds the points still to cover. Only nDataOff moves between groups,
                // while nDesOff stays the same for every group.
                while (jGroup > 0)
                {
                    for (i = 1; i <= fNum; i++)
                    {
                        // Frame numbering, event flags and listen mode are set exactly as in the
                        // per-point branch.
                        m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                        m_nCurDataItem.nDIDataFlag = DataInfo.DI_EVENT;
                        m_nCurDataItem.nDIOffFlag = DataInfo.DI_EVENT;
                        if (m_ComItem.nMode == COMItem.COM_MODE_LISTEN)
                        {
                            m_nCurDataItem.nListenMode = DataInfo.LIST_SLAVE;
                        }
                        UpdateProtocolData(m_nCurDataItem);

                        srcItem = new FrameDataItem();
                        srcItem.lSendAttr = new ObservableCollection<DataInfo>();
                        srcItem.lAckAttr = new ObservableCollection<DataInfo>();

                        EBoxMainWindow.CopyFrameData(srcItem, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(srcItem, m_SendAttrList, DataInfo.FLAG_SEND_ATTR);
                        EBoxMainWindow.AddAttrList(srcItem, m_RcvAttrList, DataInfo.FLAG_RECV_ATTR);
                        m_FrameData.Add(srcItem);
                        //帧号加1
                        m_nCurDataItem.nFrameFlags++;
                    }
                    //帧索引归1
                    m_nCurDataItem.nFrameFlags &= 0xFF00;
                    m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;

                    // Each group still carries the full nNumber, even when fewer points remain.
                    // Example: 20 requested with nNumber 16 gives jGroup 20, then 4, then -12, so
                    // two groups of 16.
                    jGroup -= m_nCurDataItem.nNumber;

                    // Data offset step per group depends on the data type: 4 for type 7, 2 for
                    // types 6 and 8, 1 otherwise.
                    switch (m_nCurDataItem.nDataType)
                    {
                        case 7:
                            m_nCurDataItem.nDataOff += 4;
                            break;
                        case 6:
                        case 8:
                            m_nCurDataItem.nDataOff += 2;
                            break;
                        default:
                            m_nCurDataItem.nDataOff += 1;
                            break;
                    }
                }
            }
            else
            {
                // Every other case adds exactly one group of fNum frames, with the count left as
                // entered.
                for (i = 1; i <= fNum; i++)
                {
                    // Same per-frame steps as the other branches; here the entered count and
                    // address are used unchanged.
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    m_nCurDataItem.nDIDataFlag = DataInfo.DI_EVENT;
                    m_nCurDataItem.nDIOffFlag = DataInfo.DI_EVENT;
                    if (m_ComItem.nMode == COMItem.COM_MODE_LISTEN)
                    {
                        m_nCurDataItem.nListenMode = DataInfo.LIST_SLAVE;
                    }
                    UpdateProtocolData(m_nCurDataItem);

                    srcItem = new FrameDataItem();
                    srcItem.lSendAttr = new ObservableCollection<DataInfo>();
                    srcItem.lAckAttr = new ObservableCollection<DataInfo>();

                    EBoxMainWindow.CopyFrameData(srcItem, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(srcItem, m_SendAttrList, DataInfo.FLAG_SEND_ATTR);
                    EBoxMainWindow.AddAttrList(srcItem, m_RcvAttrList, DataInfo.FLAG_RECV_ATTR);
                    m_FrameData.Add(srcItem);
                    //帧号加1
                    m_nCurDataItem.nFrameFlags++;
                }
                //帧索引归1
                m_nCurDataItem.nFrameFlags &= 0xFF00;
                // Resets the position to 1 so the next Add starts a new group; addresses are not
                // stepped in this branch.
                m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
            }
            // Both views are refreshed once, after all groups are added.
            UpdateReportData();
            UpdateFrameData();
        }
    }
}
