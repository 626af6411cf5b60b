/*
 * Handles a new choice in the data-type list. It stores the choice on the current data item, then
 * works out the item's other settings from its protocol, status and cloud type and from the mode
 * of the COM entry it belongs to. Items whose status matches that mode, or any item when the mode
 * is 2, take the first path: the new type picks the source type, that choice is pushed to the
 * source list, and the data count may be reset. Other items take the second path, which keeps the
 * source type and re-parses the source position text instead. On the way, the position texts are
 * read again and rewritten in the layout the type calls for, and the handler ends by selecting a
 * frame-format index.
 */
using System;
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
        /// The new type is written to the item before any checks, so every later comparison reads
        /// the new value while orgindextype keeps the old one. Any exception is swallowed by the
        /// empty catch, which leaves whatever was already written in place and skips the remaining
        /// updates.
        /// </summary>
        private void comboxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // nMinDataType and nMaxDataType start at 0 and are set per protocol case, so their
            // meaning differs from case to case.
            int orgindextype , nFrameType, nMinDataType=0, nMaxDataType=0;
            string[] strStra;

            // SelectedIndex is -1 when the list has no selection, for example while its items are
            // being replaced. Returning here keeps nDataType from ever being set to -1.
            if (comboxDataType.SelectedIndex < 0) return;

            // The old type is needed for two things: to detect when the type crosses a case's
            // threshold, and because the position text still shows the layout of the old type when
            // it is read again below.
            orgindextype = m_nCurDataItem.nDataType; //原来类型
            m_nCurDataItem.nDataType = comboxDataType.SelectedIndex; //现在的数据类型

            // Frame index 4 is what gets selected when the protocol matches none of the cases
            // below.
            nFrameType = 4;

            try
            {
                // The COM entry is looked up by the item's COM type. An index outside m_AllCOMItem
                // throws and ends the handler, after nDataType has already changed.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];

                // The first path runs when status 0 meets mode 0, when status 1 meets mode 1, or
                // for any status when the mode is 2. For example, status 1 with mode 0 goes to the
                // else path.
                if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) || m_ComItem.nMode == 2)
                {    //有用数据，要检验帧格式的数据类型与此时数据类型是否匹配
                    switch (m_nCurDataItem.nProtocol)
                    {
                        // For protocols 0 and 1 the type thresholds are 1 and 4 when status 1
                        // meets mode 2, and 2 and 5 otherwise. Which frame index is chosen also
                        // depends on whether the protocol is 0 or 1.
                        case 0:
                        case 1:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nMinDataType = 1;
                                nMaxDataType = 4;
                            }
                            else
                            {
                                nMinDataType = 2;
                                nMaxDataType = 5;
                            }
                            // Types up to the lower threshold give source type 0, but only when
                            // the cloud type is 0. Types up to the upper threshold, the type two
                            // above it, or cloud type 1 give source type 1. Anything else gives
                            // source type 2. Example with thresholds 2 and 5: type 7 equals 5 + 2
                            // and so lands in the middle branch, while type 6 falls to the last
                            // one.
                            if (m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 0;
                                if (m_nCurDataItem.nProtocol == 0)
                                    nFrameType = 5;
                                else nFrameType = 4;
                            }
                            else if (m_nCurDataItem.nDataType <= nMaxDataType || m_nCurDataItem.nDataType == nMaxDataType + 2 || m_nCurDataItem.nCloudType == 1)
                            {
                                // With cloud type 1 the source type is left as it was; only the
                                // frame index is set.
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 1;
                                if (m_nCurDataItem.nProtocol == 0)
                                    nFrameType = 5;
                                else nFrameType = 4;
                            }
                            else
                            {
                                m_nCurDataItem.nDesType = 2;
                                if (m_nCurDataItem.nProtocol == 0)
                                    nFrameType = 2;
                                else nFrameType = 1;
                            }
                            // The count changes only when the type crosses the lower threshold.
                            // Going upward sets it to 1; going downward sets it to 16 when the
                            // cloud type is 0. Example with threshold 2: type 1 changed to 3 gives
                            // a count of 1, type 3 changed to 0 gives 16, and type 3 changed to 4
                            // leaves the count alone.
                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }

                            // The text is parsed as a decimal number only when it passes check 1.
                            // If it fails, the stored offset is kept and written back, so the box
                            // always ends up showing the stored value.
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1))  m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();

                            break;
                        // For protocol 6 the thresholds are 1 and 4 when status 1 meets mode 2,
                        // and 4 and 8 otherwise. Source type 2 is set only when the cloud type is
                        // 0.
                        case 6:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nMinDataType = 1;
                                nMaxDataType = 4;
                            }
                            else
                            {
                                nMinDataType = 4;
                                nMaxDataType = 8;
                            }
                            if (m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 0;
                                nFrameType = 4;
                            }
                            else if (m_nCurDataItem.nDataType <= nMaxDataType || m_nCurDataItem.nCloudType == 1)
                            {
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 1;
                                nFrameType = 4;
                            }
                            else
                            {
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 2;
                                nFrameType = 1;
                            }
                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            // The lower threshold is computed again, this time as 1 or 2, and it
                            // now decides the format of the position text, not the source type or
                            // the count.
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                                nMinDataType = 1;
                            else
                                nMinDataType = 2;
                            // Types at or above the threshold use a decimal offset. Types below it
                            // read the text as hexadecimal and write it back in upper-case hex.
                            // Example with threshold 2 and type 1: text "1f" is stored as 31 and
                            // shown again as "1F". If neither check passes, the text is left as
                            // typed.
                            if (m_nCurDataItem.nDataType >= nMinDataType && EBoxMainWindow.isNumberic(txtDataPos.Text, 1))
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else if (m_nCurDataItem.nDataType < nMinDataType && EBoxMainWindow.isNumberic(txtDataPos.Text, 3))
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text, 16);
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString("X"); //转成16进制
                            }
                            break;

                        // Protocol 7 uses the same thresholds as protocols 0 and 1 but has no
                        // final else. A type above the upper threshold with cloud type 0 keeps its
                        // current source type and frame index 4.
                        case 7:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nMinDataType = 1;
                                nMaxDataType = 4;
                            }
                            else
                            {
                                nMinDataType = 2;
                                nMaxDataType = 5;
                            }
                            if (m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 0;
                                nFrameType = 4;
                            }
                            else if (m_nCurDataItem.nDataType <= nMaxDataType || m_nCurDataItem.nCloudType == 1)
                            {
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 1;
                                nFrameType = 4;
                            }
                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            break;
                        // For protocols 2, 10 and 11 the position is a dotted text. Its lower
                        // threshold is 1 when status 1 meets mode 2, and 2 otherwise.
                        case 2:
                        case 10:
                        case 11:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                                nMinDataType = 1;
                            else
                                nMinDataType = 2;
                            if (m_nCurDataItem.nDataType <= nMinDataType)
                            {
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 0;
                                nFrameType = 5;
                            }
                            else
                            {
                                // Types above the threshold do not use the second offset, so it is
                                // cleared here. The dotted parse below can set it again if the
                                // text has a second part.
                                m_nCurDataItem.nDataOff2 = 0;
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = 1;
                                nFrameType = 4;
                            }

                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            // The old type decides how the text is split, because the box still
                            // shows that type's layout. When the old type was the threshold plus
                            // 2, the first part is a block number. Example with threshold 2 and
                            // old type 4: "10.20.3" gives block 10, offset 20 and second offset 3.
                            // For other old types, "20.3" gives offset 20 and second offset 3.
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 2))
                            {
                                strStra = txtDataPos.Text.Split('.');
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDataOff2 = 0;
                                m_nCurDataItem.nDataOff = 0;
                                if (orgindextype == nMinDataType + 2)
                                {
                                    m_nCurDataItem.nDataDBNo = Convert.ToInt32(strStra[0]);
                                    if (strStra.Length >= 2) m_nCurDataItem.nDataOff = Convert.ToInt32(strStra[1]);
                                    if (strStra.Length >= 3) m_nCurDataItem.nDataOff2 = Convert.ToInt32(strStra[2]);
                                }
                                else
                                {
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(strStra[0]);
                                    if (strStra.Length >= 2) m_nCurDataItem.nDataOff2 = Convert.ToInt32(strStra[1]);
                                }
                            }
                            // The text is rebuilt in the new type's layout. A block-number prefix
                            // is added only for the type two above the threshold, and a ".second
                            // offset" suffix only for types up to the threshold. Example: offset
                            // 20, second offset 3 and new type 1 with threshold 2 give "20.3".
                            txtDataPos.Text = "";
                            if (m_nCurDataItem.nDataType == nMinDataType + 2) txtDataPos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                            txtDataPos.Text += m_nCurDataItem.nDataOff.ToString();
                            if (m_nCurDataItem.nDataType <= nMinDataType) txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                            break;
                        // For protocol 3 the source type comes straight from the data type. It
                        // equals the type when status 1 meets mode 2. Otherwise, with cloud type
                        // 0, it is half the type rounded down: type 3 gives 1 and type 1 gives 0.
                        // With cloud type 1 it is 0.
                        case 3:
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nMinDataType = 0;
                                nMaxDataType = 1;
                                m_nCurDataItem.nDesType = m_nCurDataItem.nDataType;
                            }
                            else
                            {
                                nMinDataType = 1;
                                nMaxDataType = 3;
                                if (m_nCurDataItem.nCloudType == 0) m_nCurDataItem.nDesType = m_nCurDataItem.nDataType / 2;
                                else m_nCurDataItem.nDesType = 0;
                            }
                            // Frame index 5 is used up to the lower threshold, 4 up to the upper
                            // threshold or for cloud type 1, and 0 above that. With thresholds 1
                            // and 3, type 5 and cloud type 0 give 0.
                            if (m_nCurDataItem.nDataType <= nMinDataType)
                                nFrameType = 5;
                            else if (m_nCurDataItem.nDataType <= nMaxDataType || m_nCurDataItem.nCloudType == 1)
                                nFrameType = 4;
                            else
                                nFrameType = 0;
                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            break;
                        // Protocol 8 ignores the type for everything shown here: it always uses
                        // source type 1, a count of 1 and frame index 4.
                        case 8:
                            nFrameType = 4;
                            m_nCurDataItem.nDesType = 1;
                            m_nCurDataItem.nNumber = 1;
                            txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            break;
                        // Protocol 4 uses source type 0 for type 0 or cloud type 1, and 1
                        // otherwise. Its count is never reset.
                        case 4:
                            if (m_nCurDataItem.nCloudType == 1 || m_nCurDataItem.nDataType == 0)
                                m_nCurDataItem.nDesType = 0;
                            else
                                m_nCurDataItem.nDesType = 1;
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            nFrameType = 4;
                            break;
                        // Protocol 5 uses one threshold, 2 when status 1 meets mode 2 and 3
                        // otherwise. A type above it with cloud type 1 keeps its current source
                        // type.
                        case 5:
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                nMinDataType = 2;
                            else
                                nMinDataType = 3;
                            if (m_nCurDataItem.nDataType <= nMinDataType)
                                m_nCurDataItem.nDesType = 0;
                            else if (m_nCurDataItem.nCloudType == 0)
                                m_nCurDataItem.nDesType = 1;
                            if (orgindextype <= nMinDataType && m_nCurDataItem.nDataType > nMinDataType)
                            {
                                m_nCurDataItem.nNumber = 1;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            else if (orgindextype > nMinDataType && m_nCurDataItem.nDataType <= nMinDataType && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }
                            // For types up to the threshold, the last character is read as one hex
                            // digit for the second offset, and everything before it is read as a
                            // decimal offset. Example: "125" gives offset 12 and second offset 5,
                            // and "A" gives offset 0 and second offset 10.
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 3))
                            {
                                if (m_nCurDataItem.nDataType <= nMinDataType)
                                {
                                    m_nCurDataItem.nDataOff = 0;
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(txtDataPos.Text.Length - 1, 1), 16);
                                    if (txtDataPos.Text.Length > 1) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0, txtDataPos.Text.Length - 1));
                                }
                                else m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            }
                            if (m_nCurDataItem.nDataType <= nMinDataType)
                            {
                                // The text is written back in the same split form: offset 12 and
                                // second offset 10 show as "12A". With offset 0 only the hex digit
                                // is shown.
                                if (m_nCurDataItem.nDataOff > 0)
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString() + m_nCurDataItem.nDataOff2.ToString("X1");
                                else txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                            }
                            else txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            nFrameType = 5;
                            break;
                        // Protocol 9 always uses source type 2 and frame index 0, whatever the
                        // type.
                        case 9:
                            m_nCurDataItem.nDesType = 2;
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            nFrameType = 0;
                            break;
                        // Protocol 12 treats types 1 and 7 differently from all other types: those
                        // two give source type 2 with frame index 0, and the rest give source type
                        // 1 with frame index 4.
                        case 12:
                            if (m_nCurDataItem.nDataType == 1 || m_nCurDataItem.nDataType == 7)
                            {
                                nFrameType = 0;
                                m_nCurDataItem.nDesType = 2;
                            }
                            else
                            {
                                m_nCurDataItem.nDesType = 1;
                                nFrameType = 4;
                            }
                            if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1)) m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            break;
                    }
                    // The source list is synced to whatever source type the case left. If no case
                    // matched, that is the type the item already had.
                    comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
                }
                else
                { //没有帧格式的数据类型，按独立通讯方式考虑      
                    // In the second path the data offset is always decimal, and the count is fixed
                    // from the type and mode: 16 for type 1 in mode 1, and 1 in every other case.
                    if (EBoxMainWindow.isNumberic(txtDataPos.Text, 1))
                        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                    if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 1)
                        m_nCurDataItem.nNumber = 16;
                    else m_nCurDataItem.nNumber = 1;
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 2:
                        case 10:
                        case 11:
                            // The source position follows the same dotted rules as the data
                            // position. Here the current source type decides the layout: type 3
                            // reads and writes a block number first, and types 0 and 1 carry a
                            // second offset.
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 2))
                            {
                                strStra = txtSourcePos.Text.Split('.');
                                m_nCurDataItem.nDesOff2 = 0;
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDataDBNo = 0;
                                if (m_nCurDataItem.nDesType == 3)
                                {
                                    m_nCurDataItem.nDataDBNo = Convert.ToInt32(strStra[0]);
                                    if (strStra.Length >= 2) m_nCurDataItem.nDesOff = Convert.ToInt32(strStra[1]);
                                    if (strStra.Length >= 3) m_nCurDataItem.nDesOff2 = Convert.ToInt32(strStra[2]);
                                }
                                else
                                {
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(strStra[0]);
                                    if (strStra.Length >= 2) m_nCurDataItem.nDesOff2 = Convert.ToInt32(strStra[1]);
                                }
                            }
                            txtSourcePos.Text = "";
                            if (m_nCurDataItem.nDesType == 3) txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                            txtSourcePos.Text += m_nCurDataItem.nDesOff.ToString();
                            if (m_nCurDataItem.nDesType <= 1) txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                            // In the second path, type 1 in mode 0 selects frame index 6 for every
                            // protocol listed here. This test is checked before any test on the
                            // source type.
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 0)
                                nFrameType = 6;
                            else if (m_nCurDataItem.nDesType <= 1)
                                nFrameType = 5;
                            else nFrameType = 4;
                            break;
                        case 0:
                        case 1:
                        case 3:
                            // Frame index 5 is used for protocol 0 with source type 2, or protocol
                            // 3 with source type 0. Otherwise index 4 is used.
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 0)
                                nFrameType = 6;
                            else if ((m_nCurDataItem.nProtocol == 0 && m_nCurDataItem.nDesType == 2) || (m_nCurDataItem.nProtocol == 3 && m_nCurDataItem.nDesType == 0))
                                nFrameType = 5;
                            else nFrameType = 4;
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1)) m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            break;
                        case 4:
                        case 7:
                        case 8:
                        case 9:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 0)
                                nFrameType = 6;
                            else nFrameType = 4;
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 1)) m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            break;
                        // For protocol 6, source type 0 reads and writes the source offset in hex,
                        // and types 1 and above use decimal. Text that fails its check is replaced
                        // by the stored decimal offset.
                        case 6:
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 0)
                                nFrameType = 6;
                            else nFrameType = 4;
                            if (m_nCurDataItem.nDesType >= 1 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 1))
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            }
                            else if (m_nCurDataItem.nDesType == 0 && EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text, 16);
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X"); //转成16进制
                            }
                            else txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            break;
                        case 5:
                            // For protocol 5, source types up to 2 split the text into a decimal
                            // offset and a final hex digit, just as the data position does above.
                            // Example: "7F" gives offset 7 and second offset 15. Other source
                            // types use plain decimal.
                            if (EBoxMainWindow.isNumberic(txtSourcePos.Text, 3))
                            {
                                if (m_nCurDataItem.nDesType <= 2)
                                {
                                    m_nCurDataItem.nDesOff = 0;
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(txtSourcePos.Text.Length - 1, 1), 16);
                                    if (txtSourcePos.Text.Length > 1) m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text.Substring(0, txtSourcePos.Text.Length - 1));
                                }
                                else m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                            }
                            if (m_nCurDataItem.nDesType <= 2)
                            {
                                if (m_nCurDataItem.nDesOff > 0)
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                                else txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                            }
                            else txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                            if (m_nCurDataItem.nDataType == 1 && m_ComItem.nMode == 0)
                                nFrameType = 6;
                            else nFrameType = 5;
                            break;
                    }
                    // Only types 0, 1 and 2 change the label. Any other type leaves its current
                    // text in place.
                    switch (m_nCurDataItem.nDataType)
                    {
                        case 1:
                            label8.Content = "Bit";
                            break;
                        case 0:
                        case 2:
                            label8.Content = "Word";
                            break;
                    }
                }
                // This is reached in both paths unless an exception occurred earlier, in which
                // case the frame list keeps its previous selection.
                comboBoxDFrame.SelectedIndex = nFrameType;
            }
            catch
            {
            }
        }
    }
}
