/*
 * Edits the list of network frames in m_FrameData. It re-formats the address text and picks
 * defaults when the source type changes, adds new frames, and selects, moves or deletes existing
 * ones. Frames with the same protocol, slave IP and destination port form one key group. For some
 * protocols the first frame added for a key is preceded by one or two frames with nHandFlags above
 * 0, and those hand frames are dropped once no data frame of their key is left. Each frame's
 * nFrameFlags holds its group size in the high byte and its 1-based position in the low byte, and
 * selection by checkbox depends on that. Selection lives in each item's nSelectFlag: the select
 * handlers set it, and ModifySelectFrameIP and DelSelectFrame read it and clear it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.VisualBasic;
using System.Xml.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Net.Sockets;
namespace EBOX
{
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Runs when the source type combo changes. It stores the new index in
        /// m_nCurDataItem.nDesType, re-reads and re-formats txtSourcePos for the current protocol,
        /// then picks a comboBoxDFrame index and the unit label. A negative index means no
        /// selection and is ignored. nDFrame starts at 4 and keeps that value in any case that
        /// never assigns it, for example protocol 16 in either branch.
        /// </summary>
        private void comboxSource_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int nOldDesType=0;
            int nDFrame = 4;
            string[] op;
            if (comboxSource.SelectedIndex < 0)
            {
                return;
            }
            // The old type is kept because the text still has the old type's layout, with a DB
            // prefix only when the old type was 3. It has to be parsed that way before it is
            // re-formatted for the new type.
            nOldDesType = m_nCurDataItem.nDesType;
            // Stored before the branches so that every case below already tests the new type.
            m_nCurDataItem.nDesType = comboxSource.SelectedIndex;
            // This is the address-editing branch, taken for status 1 with mode 0 or status 0 with
            // mode 1. Every other combination goes to the lower branch, which sets a default item
            // count instead.
            if ((m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 0) || (m_nCurDataItem.nStatus == 0 && m_NetItem.nMode == 1))
            {
                switch (m_nCurDataItem.nProtocol)
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 15:
                        // When isNumberic accepts the text with mode 2, it is split on dots into
                        // up to three integers. With old type 3, "5.20.3" gives nDataDBNo 5,
                        // nDesOff 20 and nDesOff2 3. With any other old type, "20.3" gives
                        // nDataDBNo 0, nDesOff 20 and nDesOff2 3. Parts beyond those read are
                        // ignored.
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 2))
                        {
                            op = txtSourcePos.Text.Split('.');
                            if (nOldDesType == 3)
                            {
                                m_nCurDataItem.nDesOff2 = 0;
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(op[0]);
                                if (op.Length >= 2)
                                {
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(op[1]);
                                    if (op.Length >= 3)
                                    {
                                        m_nCurDataItem.nDesOff2 = Convert.ToInt32(op[2]);
                                    }
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDesOff2 = 0;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(op[0]);
                                if (op.Length >= 2)
                                {
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(op[1]);
                                }
                            }
                        }
                        else if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            // Plain numeric text with no dot sets only the offset and clears the
                            // sub-offset.
                            m_nCurDataItem.nDesOff2 = 0;
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                        }
                        // Re-formats for the new type. Types 0 to 2 show only the offset and drop
                        // the sub-offset, while higher types show "DB.offset" plus ".sub" when the
                        // sub-offset is positive. Continuing the example, "5.20.3" becomes "20"
                        // for type 1 and stays "5.20.3" for type 4. Coming from a type other than
                        // 3, "20.3" becomes "0.20.3" for type 3 or above.
                        if (m_nCurDataItem.nDesType <= 2)
                        {
                            m_nCurDataItem.nDesOff2 = 0;
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        else
                        {
                            txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDesOff.ToString();
                        }
                        if (m_nCurDataItem.nDesOff2 > 0)
                        {
                            txtSourcePos.Text = txtSourcePos.Text + "." + m_nCurDataItem.nDesOff2.ToString();
                        }
                        // The frame index for this protocol group is 6 when the data type is 1 in
                        // mode 0. Otherwise it is 5 for source types 0 and 1 and 4 for higher
                        // types, and protocol 5 is always forced back to 5.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else
                        {
                            if (m_nCurDataItem.nDesType <= 1)
                            {
                                nDFrame = 5;
                            }
                            else
                            {
                                nDFrame = 4;
                            }
                            if (m_nCurDataItem.nProtocol == 5)
                            {
                                nDFrame = 5;
                            }
                        }
                        break;
                    case 0:
                        // Protocol 0 takes a decimal offset. Writing the parsed value back
                        // normalises the text, so "007" becomes "7"; text that fails the check is
                        // left unchanged.
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else if (m_nCurDataItem.nDesType == 0)
                        {
                            nDFrame = 5;
                        }
                        else
                        {
                            nDFrame = 4;
                        }
                        break;
                    case 1:
                    case 13:
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else
                        {
                            nDFrame = 4;
                        }
                        break;
                    case 7:
                    case 10:
                        // Source types from 1 up take a decimal offset. Type 0 takes a hexadecimal
                        // one when isNumberic accepts it with mode 3, and shows it in upper case:
                        // "1f" is stored as 31 and redisplayed as "1F". Text that fails the check
                        // for its type is left as typed.
                        if (m_nCurDataItem.nDesType >= 1 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        else if (m_nCurDataItem.nDesType == 0 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text, 16);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                        }
                        // Protocols 7 and 10 differ only in the fallback index, 4 for 7 and 5 for
                        // 10. Protocols 8 and 12 below follow the same pattern.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else if (m_nCurDataItem.nProtocol == 10)
                        {
                            nDFrame = 5;
                        }
                        else
                        {
                            nDFrame = 4;
                        }
                        break;
                    case 8:
                    case 12:
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else if (m_nCurDataItem.nProtocol == 12)
                        {
                            nDFrame = 5;
                        }
                        else
                        {
                            nDFrame = 4;
                        }
                        break;
                    case 11:
                        // Unlike the other cases, the text is rewritten from nDesOff even when it
                        // fails the check, so invalid input is replaced by the last stored offset.
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                        }
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else
                        {
                            nDFrame = 4;
                        }
                        break;
                    case 9:
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nDFrame = 6;
                        }
                        else
                        {
                            nDFrame = 5;
                        }
                        // For source types 0 to 2, the last character is a hexadecimal sub-offset
                        // and everything before it is a decimal offset. "12A" gives nDesOff 12 and
                        // nDesOff2 10, and a lone "A" gives nDesOff 0. Higher types read the whole
                        // text as a decimal offset.
                        if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                        {
                            if (m_nCurDataItem.nDesType <= 2)
                            {
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(txtSourcePos.Text.Length - 1, 1), 16);
                                if (txtSourcePos.Text.Length > 1)
                                {
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text.Substring(0, txtSourcePos.Text.Length - 1));
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            }
                        }
                        // Rebuilds the text in the same layout. A zero offset is left out, so
                        // nDesOff 0 with nDesOff2 10 shows just "A". Format X1 prints one hex
                        // digit for values up to 15.
                        if (m_nCurDataItem.nDesType <= 2)
                        {
                            if (m_nCurDataItem.nDesOff > 0)
                            {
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
                    case 16:
                        break;
                }
                // Applied once after the switch, so every path updates the combo, including those
                // that kept the default 4.
                comboBoxDFrame.SelectedIndex = nDFrame;

                // In this branch the unit label follows nDataType, not the new source type. Data
                // types other than 0, 1 and 2 leave the label as it was.
                switch (m_nCurDataItem.nDataType)
                {
                    case 1: label21.Content = "Bit"; break;
                    case 0:
                    case 2: label21.Content = "Word"; break;
                }
            }
            else
            {
                // For cloud type 0 the item count defaults to 16 for source type 0 and to 1
                // otherwise. The frame index then depends on the protocol and the source type, and
                // any combination not listed keeps 4.
                if (m_nCurDataItem.nCloudType == 0)
                {
                    if (m_nCurDataItem.nDesType == 0)
                    {
                        m_nCurDataItem.nNumber = 16;
                    }
                    else
                    {
                        m_nCurDataItem.nNumber = 1;
                    }
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 1:
                        case 13:
                            if (m_nCurDataItem.nDesType == 2)
                            {
                                nDFrame = 1;
                            }
                            else
                            {
                                nDFrame = 4;
                            }
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            if (m_nCurDataItem.nDesType == 2)
                            {
                                nDFrame = 0;
                            }
                            else
                            {
                                nDFrame = 5;
                            }
                            break;
                        case 15:
                            if (m_nCurDataItem.nDesType == 0)
                            {
                                nDFrame = 5;
                            }
                            else if (m_nCurDataItem.nDesType == 1)
                            {
                                nDFrame = 4;
                            }
                            else
                            {
                                nDFrame = 0;
                            }
                            break;
                        case 0:
                            if (m_nCurDataItem.nDesType == 0)
                            {
                                nDFrame = 5;
                            }
                            else if (m_nCurDataItem.nDesType == 1)
                            {
                                nDFrame = 4;
                            }
                            else
                            {
                                nDFrame = 0;
                            }
                            break;
                        case 11:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nDFrame = 4;
                                    break;
                                case 2:
                                    nDFrame = 0;
                                    break;
                            }
                            break;
                        // Protocol 14 replaces the default count with a fixed count per data type,
                        // then scales it for the source type: type 0 multiplies by 16 and type 2
                        // halves it, rounding up. For example, data type 5 gives 139, which
                        // becomes 2224 for type 0, stays 139 for type 1 and becomes 70 for type 2.
                        // Data types outside the table keep the default set above and are scaled
                        // the same way.
                        case 14:
                            switch (m_nCurDataItem.nDataType)
                            {
                                case 0:
                                case 2:
                                case 4:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    m_nCurDataItem.nNumber = 13;
                                    break;
                                case 1:
                                case 3:
                                    m_nCurDataItem.nNumber = 10;
                                    break;
                                case 5:
                                    m_nCurDataItem.nNumber = 139;
                                    break;
                                case 13:
                                    m_nCurDataItem.nNumber = 69;
                                    break;
                                case 14:
                                    m_nCurDataItem.nNumber = 171;
                                    break;
                                case 15:
                                case 16:
                                case 17:
                                    m_nCurDataItem.nNumber = 141;
                                    break;
                            }
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                    m_nCurDataItem.nNumber = m_nCurDataItem.nNumber * 16;
                                    break;
                                case 2:
                                    m_nCurDataItem.nNumber = (m_nCurDataItem.nNumber + 1) / 2;
                                    break;
                            }
                            break;
                        case 16:
                            m_nCurDataItem.nNumber = 1;
                            break;
                        case 7:
                        case 8:
                        case 10:
                        case 12:
                            // Protocols 10 and 12 use indices 5 and 3 and leave the outer switch
                            // through the inner break. Protocols 7 and 8 fall through to indices 4
                            // and 1. A source type above 2 assigns nothing and keeps 4.
                            if (m_nCurDataItem.nProtocol == 10 || m_nCurDataItem.nProtocol == 12)
                            {
                                switch (m_nCurDataItem.nDesType)
                                {
                                    case 0:
                                    case 1:
                                        nDFrame = 5;
                                        break;
                                    case 2:
                                        nDFrame = 3;
                                        break;
                                }
                                break;
                            }
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nDFrame = 4;
                                    break;
                                case 2:
                                    nDFrame = 1;
                                    break;
                            }
                            break;
                        case 9:
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                case 1:
                                    nDFrame = 5;
                                    break;
                                case 2:
                                    nDFrame = 2;
                                    break;
                            }
                            break;
                    }
                    // Pushes the count and frame index back to the controls. In this branch the
                    // label follows the source type (Bit, Word or DWord) rather than the data
                    // type.
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    comboBoxDFrame.SelectedIndex = nDFrame;
                    switch (m_nCurDataItem.nDesType)
                    {
                        case 0:
                            label21.Content = "Bit";
                            break;
                        case 1:
                            label21.Content = "Word";
                            break;
                        case 2:
                            label21.Content = "DWord";
                            break;
                    }
                }
                else
                {
                    // For a non-zero cloud type the count is one item, except protocol 14, which
                    // uses the same per-data-type table without scaling. The label is always Word.
                    m_nCurDataItem.nNumber = 1;
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 1:
                        case 13:
                            nDFrame = 4;
                            break;
                        case 11:
                            nDFrame = 4;
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 6:
                        case 15:
                            // With mode 2 and status 1, the data-type limit for index 5 drops by
                            // one: data types 0 to 1 get 5 instead of 0 to 2, and the rest get 4.
                            // Protocol 0 below shifts its limit the same way, from 0 to 1 down to
                            // 0 only.
                            if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                if (m_nCurDataItem.nDataType <= 1)
                                {
                                    nDFrame = 5;
                                }
                                else
                                {
                                    nDFrame = 4;
                                }
                            }
                            else if (m_nCurDataItem.nDataType <= 2)
                            {
                                nDFrame = 5;
                            }
                            else
                            {
                                nDFrame = 4;
                            }
                            break;
                        case 5:
                            nDFrame = 5;
                            break;
                        case 0:
                            if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                if (m_nCurDataItem.nDataType <= 0)
                                {
                                    nDFrame = 5;
                                }
                                else
                                {
                                    nDFrame = 4;
                                }
                            }
                            else if (m_nCurDataItem.nDataType <= 1)
                            {
                                nDFrame = 5;
                            }
                            else
                            {
                                nDFrame = 4;
                            }
                            break;
                        case 14:
                            switch (m_nCurDataItem.nDataType)
                            {
                                case 0:
                                case 2:
                                case 4:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                    m_nCurDataItem.nNumber = 13;
                                    break;
                                case 1:
                                case 3:
                                    m_nCurDataItem.nNumber = 10;
                                    break;
                                case 5:
                                    m_nCurDataItem.nNumber = 139;
                                    break;
                                case 13:
                                    m_nCurDataItem.nNumber = 69;
                                    break;
                                case 14:
                                    m_nCurDataItem.nNumber = 171;
                                    break;
                                case 15:
                                case 16:
                                case 17:
                                    m_nCurDataItem.nNumber = 141;
                                    break;
                            }
                            break;
                        case 7:
                        case 8:
                        case 10:
                        case 12:
                            if (m_nCurDataItem.nProtocol == 10 || m_nCurDataItem.nProtocol == 12)
                            {
                                nDFrame = 5;
                            }
                            else
                            {
                                nDFrame = 4;
                            }
                            break;
                        case 9:
                            nDFrame = 5;
                            break;
                        case 16:
                            break;
                    }
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    comboBoxDFrame.SelectedIndex = nDFrame;
                    label21.Content = "Word";
                }
            }
        }
        /// <summary>
        /// For the listed protocols, returns true only when no frame in m_FrameData has the same
        /// protocol, slave IP and destination port, so an empty list gives true. When a match
        /// exists, it copies nOpcUaId, nTokenId and nNodeIdLen from the first match into
        /// m_nCurDataItem (not into CurItem) and returns false. Every other protocol returns false
        /// without scanning.
        /// </summary>
        bool IsAddFristFrameData(FrameDataItem CurItem)
        {
            bool bRet = false;
            int i = 0;
            switch (CurItem.nProtocol)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 14:
                case 15:
                case 16:
                    for (i = 0; i < m_FrameData.Count; i++)
                    {
                        FrameDataItem item = m_FrameData[i];
                        if (item.nProtocol == CurItem.nProtocol && item.nSlaveIP == CurItem.nSlaveIP && item.nDesPort == CurItem.nDesPort)
                        {
                            m_nCurDataItem.nOpcUaId = item.nOpcUaId;
                            m_nCurDataItem.nTokenId = item.nTokenId;
                            m_nCurDataItem.nNodeIdLen = item.nNodeIdLen;
                            bRet = false;
                            break;
                        }
                    }
                    // i reaches Count only when the loop ran to the end without breaking, that is,
                    // when no frame shares the key.
                    if (i >= m_FrameData.Count)
                    {
                        bRet = true;
                    }
                    break;
                default:
                    bRet = false;
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// Returns true for the same protocol codes that IsAddFristFrameData scans for, and false
        /// for any other code, including 0.
        /// </summary>
        bool IsHandProtocol(int nProtocol)
        {
            bool bRet = false;
            switch (nProtocol)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 14:
                case 15:
                case 16:
                    bRet = true;
                    break;
                default:
                    bRet = false;
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// Sets nSelectFlag to 1 on every frame that shares siter's protocol, slave IP and
        /// destination port, including siter itself when it is in the list, and returns how many it
        /// marked. Other frames' flags are left alone, so earlier selections stay in place.
        /// </summary>
        int SelectHandFrame(FrameDataItem siter)
        {
            int nFNum = 0;
            int i = 0;
            FrameDataItem item;
            for (i = 0; i < m_FrameData.Count; i++)
            {
                item = m_FrameData[i];
                if (siter.nProtocol == item.nProtocol && siter.nSlaveIP == item.nSlaveIP && siter.nDesPort == item.nDesPort)
                {
                    item.nSelectFlag = 1;
                    nFNum++;
                }
            }
            return nFNum;
        }
        /// <summary>
        /// Counts frames whose nSelectFlag is exactly 1, which is 0 for an empty list.
        /// </summary>
        int SelectFrameNum()
        {
            int nFNum = 0;
            int i = 0;
            FrameDataItem siter;

            for (i = 0; i < m_FrameData.Count; i++)
            {
                siter = m_FrameData[i];
                if (siter.nSelectFlag == 1)
                {
                    nFNum++;
                }
            }
            return nFNum;
        }
        /// <summary>
        /// Returns 1 as soon as it finds a selected frame with nHandFlags above 0, and 0 otherwise.
        /// </summary>
        int IsSelectHand()
        {
            int nRet = 0;
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem siter;
                siter = m_FrameData[i];
                if (siter.nSelectFlag == 1 && siter.nHandFlags > 0)
                {
                    nRet = 1;
                    break;
                }
            }
            return nRet;
        }
        /// <summary>
        /// Moves every selected frame to srcItem's COM type, slave IP and destination port, and
        /// clears its selection. A selected frame with nHandFlags above 0 moves its whole key
        /// group, whether the members are selected or not. Station numbers are copied only to
        /// frames with nStationFlag 1, and only when they differ. Only those frames get
        /// UpdateProtocolData and fresh send and receive attribute lists.
        /// </summary>
        void ModifySelectFrameIP(FrameDataItem srcItem)
        {
            int nProtocol = 0;
            int nDesPort = 0;
            int nStation = 0;
            int nDesStation = 0;
            uint nSlaveIP = 0;
            FrameDataItem siter;
            FrameDataItem siter2;

            for (int i = 0; i < m_FrameData.Count; i++)
            {
                siter = m_FrameData[i];
                if (siter.nSelectFlag == 1)
                {
                    if (siter.nHandFlags > 0)
                    {
                        // The key is copied before the inner loop because that loop rewrites
                        // siter's own IP and port. Comparing against siter directly would stop
                        // matching the remaining group members partway through. Moved members end
                        // with selection 0, so a later selected member of the same group does not
                        // repeat this path.
                        nSlaveIP = siter.nSlaveIP;
                        nProtocol = siter.nProtocol;
                        nDesPort = siter.nDesPort;
                        for (int j = 0; j < m_FrameData.Count; j++)
                        {
                            siter2 = m_FrameData[j];
                            if (siter2.nProtocol == nProtocol && siter2.nSlaveIP == nSlaveIP && siter2.nDesPort == nDesPort)
                            {
                                // The old stations are read before the overwrite, so the
                                // comparison below sees the frame's previous values.
                                nStation = siter2.nStation;
                                nDesStation = siter2.nDesStation;
                                siter2.nCOMType = srcItem.nCOMType;
                                siter2.nSlaveIP = srcItem.nSlaveIP;
                                siter2.nDesPort = srcItem.nDesPort;
                                siter2.nSelectFlag = 0;
                                if (siter2.nStationFlag == 1)
                                {
                                    if (nStation != srcItem.nStation || nDesStation != srcItem.nDesStation)
                                    {
                                        siter2.nCOMType = srcItem.nCOMType;
                                        siter2.nStation = srcItem.nStation;
                                        siter2.nDesStation = srcItem.nDesStation;
                                        UpdateProtocolData(siter2);
                                        EBoxMainWindow.AddAttrList(siter2, m_SendAttrList, 0);
                                        EBoxMainWindow.AddAttrList(siter2, m_RcvAttrList, 1);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        nStation = siter.nStation;
                        nDesStation = siter.nDesStation;
                        siter.nCOMType = srcItem.nCOMType;
                        siter.nSlaveIP = srcItem.nSlaveIP;
                        siter.nDesPort = srcItem.nDesPort;
                        siter.nSelectFlag = 0;
                        if (siter.nStationFlag == 1)
                        {
                            if (nStation != srcItem.nStation || nDesStation != srcItem.nDesStation)
                            {
                                siter.nStation = srcItem.nStation;
                                siter.nDesStation = srcItem.nDesStation;
                                UpdateProtocolData(siter);
                                EBoxMainWindow.AddAttrList(siter, m_SendAttrList, 0);
                                EBoxMainWindow.AddAttrList(siter, m_RcvAttrList, 1);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Toggles the window-wide m_nSelectFlag and applies it to every frame. A second click
        /// clears what the first set, whatever single checkboxes were changed in between. The
        /// button caption switches between its two texts to match.
        /// </summary>
        private void btAll_Click(object sender, RoutedEventArgs e)
        {
            m_nSelectFlag = ((m_nSelectFlag == 0) ? 1 : 0);
            for (int i = 0; i < m_FrameData.Count; i++)
            {
                FrameDataItem item = m_FrameData[i];
                item.nSelectFlag = m_nSelectFlag;
            }
            if (m_nSelectFlag > 0)
            {
                btAll.Content = "取消全选";
            }
            else
            {
                btAll.Content = "全选";
            }
            UpdateFrameData();
            UpdateReportData();
        }
        /// <summary>
        /// Removes every selected frame. i moves forward only past unselected frames; after a
        /// removal the same index is examined again, because later frames have shifted down.
        /// m_nSelectFlag is reset to 0 at the end.
        /// </summary>
        void DelSelectFrame()
        {
            uint lSlaveIP = 0;
            int nProtocol = 0;
            int nDesPort = 0;
            int i = 0;
            while (i < m_FrameData.Count)
            {
                FrameDataItem item = m_FrameData[i];
                if (item.nSelectFlag == 1)
                {
                    // A selected hand frame removes its whole key group, scanning from the end so
                    // indices not yet visited stay valid. Each removal below i moves i down by
                    // one, so i still points at the frame that followed.
                    if (item.nHandFlags > 0)
                    {
                        int nCount = m_FrameData.Count;
                        for (int k = nCount - 1; k >= 0; k--)
                        {
                            FrameDataItem item2 = m_FrameData[k];
                            if (item2.nProtocol == item.nProtocol && item2.nSlaveIP == item.nSlaveIP && item.nDesPort == item2.nDesPort)
                            {
                                m_FrameData.RemoveAt(k);
                                if (k < i && i > 0)
                                {
                                    i = i - 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A selected data frame is removed on its own. nBelow counts the hand
                        // frames of the same key that lie before it. If DelHandProtocol then
                        // removes that group because no data frame of the key is left, i moves
                        // back by that many. Example: hand frames at 0 and 1 and a data frame at 2
                        // give nBelow 2; both hand frames go and i becomes 0.
                        lSlaveIP = item.nSlaveIP;
                        nProtocol = item.nProtocol;
                        nDesPort = item.nDesPort;
                        m_FrameData.RemoveAt(i);
                        int nBelow = 0;
                        for (int k = 0; k < i; k++)
                        {
                            FrameDataItem item3 = m_FrameData[k];
                            if (item3.nProtocol == nProtocol && item3.nSlaveIP == lSlaveIP && item3.nDesPort == nDesPort && item3.nHandFlags > 0)
                            {
                                nBelow++;
                            }
                        }
                        int nLeft = m_FrameData.Count;
                        DelHandProtocol(nProtocol, lSlaveIP, nDesPort);
                        if (m_FrameData.Count < nLeft)
                        {
                            i -= nBelow;
                        }
                    }
                }
                else
                {
                    i++;
                }
            }
            m_nSelectFlag = 0;
        }
        /// <summary>
        /// Applies the checkbox state to the whole group of the current row m_nCurItem, and ignores
        /// clicks when there is no current row. The group is found from nFrameFlags, so members
        /// must sit next to each other in m_FrameData with 1-based positions in the low byte.
        /// Example: flags 0x0302 on row 7 give size 3, position 2 and start row 6, so rows 6, 7 and
        /// 8 are set.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox cbItem = sender as System.Windows.Controls.CheckBox;
            int nSelectFlag = 0;
            int nNum = 0, nIndex = 0, nStart = 0, i = 0;
            FrameDataItem siter;
            if (m_nCurItem < 0)
            {
                return;
            }
            // IsChecked is a nullable bool, so anything but true, including null, counts as
            // unchecked.
            if (cbItem.IsChecked == true)
            {
                nSelectFlag = 1;
            }
            else
            {
                nSelectFlag = 0;
            }
            siter = m_FrameData[m_nCurItem];
            nNum = (siter.nFrameFlags >> 8) & 0xFF;
            nIndex = siter.nFrameFlags & 0xFF;
            nStart = m_nCurItem - (nIndex - 1);
            for (i = 0; i < nNum; i++)
            {
                siter = m_FrameData[nStart + i];
                siter.nSelectFlag = nSelectFlag;
            }
            UpdateFrameData();
            UpdateReportData();
        }
        /// <summary>
        /// Removes the hand frames (nHandFlags above 0) of one key, but only when no data frame
        /// (nHandFlags 0) of that key remains; it returns at the first such data frame it finds.
        /// Removal runs from the end so that lower indices stay valid while the list shrinks.
        /// </summary>
        void DelHandProtocol(int nProtocol, uint SlaveIP, int DesPort)
        {
            int nCount = 0;
            int i = 0, nDSize = m_FrameData.Count;

            for (i = 0; i < nDSize; i++)
            {
                FrameDataItem item = m_FrameData[i];
                if (item.nProtocol == nProtocol && item.nSlaveIP == SlaveIP && item.nDesPort == DesPort && item.nHandFlags == 0)
                {
                    nCount++;
                }
                if (nCount > 0)
                {
                    return;
                }
            }
            if (nCount == 0)
            {
                for (i = nDSize - 1; i >= 0; i--)
                {
                    FrameDataItem item = m_FrameData[i];
                    if (item.nProtocol == nProtocol && item.nSlaveIP == SlaveIP && item.nDesPort == DesPort && item.nHandFlags > 0)
                    {
                        m_FrameData.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Adds frames built from m_nCurDataItem after GetFrameDataPara succeeds, and refuses
        /// protocol 16 with a message. For a key not yet in m_FrameData, with mode below 2, hand
        /// frames go in first. Then it adds either one frame per item (mode 0, status 1, data type
        /// above 0) or a single frame. Each row is a new FrameDataItem filled by CopyFrameData, so
        /// it is a separate object from m_nCurDataItem.
        /// </summary>
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            int nStatus = 0;
            int nHandFlags = 0;
            int nFrameFlags = 0;
            int num = 0;
            int i = 0;
            FrameDataItem fItem = new FrameDataItem();
            if (!GetFrameDataPara())
            {
                return;
            }
            if (m_nCurDataItem.nProtocol == 16)
            {
                System.Windows.MessageBox.Show("OPCUA协议当前版本不可用。。。");
                return;
            }
            m_nCurDataItem.nSelectFlag = 0;
            m_nCurDataItem.nDIDataFlag = 1;
            m_nCurDataItem.nDIOffFlag = 1;
            // Status is saved because hand frames are built with status 0; it is restored before
            // the data frames are built.
            nStatus = m_nCurDataItem.nStatus;
            // IsAddFristFrameData is evaluated before the mode test. For a known key it copies
            // that key's nOpcUaId, nTokenId and nNodeIdLen into m_nCurDataItem even when no hand
            // frame is added.
            if (IsAddFristFrameData(m_nCurDataItem) && m_NetItem.nMode < 2)
            {
                m_nCurDataItem.nStatus = 0;
                // Protocols 1 and 14 get one hand frame with flags 0x0101. Protocols 2 to 6 and 15
                // get two, with flags 0x0201 and then 0x0202.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 1:
                    case 14:
                        m_nCurDataItem.nFrameFlags = 0x0101;
                        nHandFlags = 1;
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 15:
                        m_nCurDataItem.nFrameFlags = 0x0201;
                        nHandFlags = 2;
                        break;
                    case 16:
                        m_nCurDataItem.nFrameFlags = 0x0401;
                        nHandFlags = 4;
                        if (!ListenSet.SendHandOPCUA(txtIPAddr.Text, txtDesPort.Text))
                        {
                            return;
                        }
                        m_nCurDataItem.nOpcUaId = EBoxMainWindow.m_nOPCUAID;
                        m_nCurDataItem.nTokenId = EBoxMainWindow.m_TokenID;
                        m_nCurDataItem.nNodeIdLen = EBoxMainWindow.m_nNodeIDLen;
                        break;
                }
                // Each pass records the 1-based position the frame will take (Count + 1) and
                // regenerates its protocol data. It then appends a separate copy and bumps the low
                // byte of nFrameFlags, so the next hand frame gets the next position.
                for (i = 1; i <= nHandFlags; i++)
                {
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    m_nCurDataItem.nHandFlags = 1;
                    UpdateProtocolData(m_nCurDataItem);
                    fItem = new FrameDataItem();
                    fItem.lSendAttr = new ObservableCollection<DataInfo>();
                    fItem.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(fItem, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(fItem, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(fItem, m_RcvAttrList, 1);
                    m_FrameData.Add(fItem);
                    m_nCurDataItem.nFrameFlags++;
                }
            }
            m_nCurDataItem.nStatus = nStatus;
            // With mode 0, status 1 and a data type above 0, the requested count is split into
            // that many single-item frames. The local nFrameFlags serves as the countdown, so a
            // count of 0 or less adds no data frame at all.
            if (m_NetItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0)
            {
                nFrameFlags = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                while (nFrameFlags > 0)
                {
                    // Every frame here is a group of one (0x0101) and is not a hand frame.
                    m_nCurDataItem.nFrameFlags = 0x0101;
                    m_nCurDataItem.nHandFlags = 0;
                    nHandFlags = 1;
                    num = 1;
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    UpdateProtocolData(m_nCurDataItem);
                    if (m_NetItem.nMode == 2)
                    {
                        m_nCurDataItem.nListenMode = 2;
                    }
                    fItem = new FrameDataItem();
                    fItem.lSendAttr = new ObservableCollection<DataInfo>();
                    fItem.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(fItem, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(fItem, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(fItem, m_RcvAttrList, 1);
                    m_FrameData.Add(fItem);
                    m_nCurDataItem.nFrameFlags++;
                    num++;
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) | 0x01;
                    nFrameFlags--;
                    m_nCurDataItem.nNumber = 1;
                    // After each frame, the addresses move on to the next item: nDataOff by one,
                    // and nDesOff/nDesOff2 by a rule that depends on the protocol and data type.
                    m_nCurDataItem.nDataOff++;
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 1:
                        case 13:
                            // For protocols 1 and 13 with data type 1, the sub-offset counts to 16
                            // and carries into the offset: nDesOff 10 with nDesOff2 15 becomes
                            // nDesOff 11 with nDesOff2 0. Other data types step nDesOff by one.
                            if (m_nCurDataItem.nDataType == 1)
                            {
                                m_nCurDataItem.nDesOff2++;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x0F;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff++;
                            }
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 15:
                            // Protocols 2 to 6 and 15 use the same carry with 8 positions, so 10
                            // with 7 becomes 11 with 0. Other data types step nDesOff by 2.
                            if (m_nCurDataItem.nDataType == 1)
                            {
                                m_nCurDataItem.nDesOff2++;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 3);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x07;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff += 2;
                            }
                            break;
                        case 0:
                            // Protocol 0 steps by 16 for data type 2 on source type 0, and by one
                            // otherwise.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff++;
                            }
                            break;
                        case 7:
                        case 10:
                        case 11:
                            // Protocols 7, 10 and 11 step by 16 for data type 2 on source types 0
                            // and 1, and by one otherwise.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)
                            {
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff++;
                            }
                            break;
                        case 8:
                        case 12:
                            // For source type 0, the offset is stored as decimal digits that are
                            // read as octal. The step converts to the real value, adds, and writes
                            // the octal digits back. So 17 (value 15) plus 1 gives 16, stored as
                            // 20, and 17 plus 16 gives 31, stored as 37. An offset that contains 8
                            // or 9 makes the octal parse throw.
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)
                            {
                                m_nCurDataItem.nDesOff += 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff++;
                            }
                            break;
                        case 9:
                            // Protocol 9 with data type 1 on source types 0 to 2 uses the same
                            // 16-position carry as protocols 1 and 13.
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)
                            {
                                m_nCurDataItem.nDesOff2++;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x0F;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff++;
                            }
                            break;
                        default:
                            m_nCurDataItem.nDesOff++;
                            break;
                    }
                }
            }
            else
            {
                // Single-frame case: one frame forms a group of one, and the loop runs once
                // because nHandFlags is 1. Afterwards the low byte is set back to 1, so
                // m_nCurDataItem ends with 0x0101.
                m_nCurDataItem.nFrameFlags = 0x0101;
                m_nCurDataItem.nHandFlags = 0;
                nHandFlags = 1;
                num = 1;
                for (i = 1; i <= nHandFlags; i++)
                {
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    UpdateProtocolData(m_nCurDataItem);
                    if (m_NetItem.nMode == 2)
                    {
                        m_nCurDataItem.nListenMode = 2;
                    }
                    fItem = new FrameDataItem();
                    fItem.lSendAttr = new ObservableCollection<DataInfo>();
                    fItem.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(fItem, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(fItem, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(fItem, m_RcvAttrList, 1);
                    m_FrameData.Add(fItem);
                    m_nCurDataItem.nFrameFlags++;
                }
                m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) | 0x01;
            }
            // Runs only after all rows are appended, so the frame count for m_nType and both views
            // reflect every added frame.
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateReportData();
            UpdateFrameData();
        }
    }
}
