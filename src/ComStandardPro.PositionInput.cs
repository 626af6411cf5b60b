/*
 * Manages how the current data item's offsets, data count and station value are edited in the
 * protocol configuration window. In the data-position box, Up and Down step the offset by one. The
 * text keeps the protocol's format: octal, hex, DB.offset.bit, or an offset followed by a hex bit
 * digit. Enter or focus loss passes the data-position text to UpdateDataPos and the
 * source-position text to UpdateSourcePos. Every handler writes into the shared m_nCurDataItem,
 * and the offset handlers first refresh m_ComItem from EBoxMainWindow.m_AllCOMItem using the
 * item's nCOMType so nMode can be checked. Rejected input shows a message box and the box is reset
 * from the stored fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Windows.Input;

namespace EBOX
{
    /// <summary>
    /// ComStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Steps the data offset with the arrow keys: Up lowers it by one and Down raises it by
        /// one. Each case reads the current txtDataPos text, writes the new text back and leaves
        /// the matching value in m_nCurDataItem.nDataOff. The branch is chosen by
        /// m_nCurDataItem.nProtocol, and within most protocols by whether status and mode select
        /// the protocol-specific format. The event is not marked handled, so the TextBox still
        /// receives the key. Any exception, for example from non-numeric text, is caught and its
        /// message shown.
        /// </summary>
        private void txtDataPos_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int ndata;
            int ntype;
            String[] arrayText = new String[] { };
            try
            {
                // Refreshed on every key so that the nMode checks below use the COM entry selected
                // by this item's nCOMType.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
                // Up decrements. The stored offset must already be at least 1, so Up at a stored
                // offset of 0 does nothing.
                if (e.Key == Key.Up)
                {
                    if (m_nCurDataItem.nDataOff < 1)
                        return;
                    switch (m_nCurDataItem.nProtocol)
                    {
                        // Protocols 0 and 1 use octal text when the protocol format applies and
                        // nDataType is below ntype. ntype is 1 when status is 1 and mode is 2,
                        // otherwise 2. In that case nDataOff keeps the octal digits read as a
                        // decimal number, not the octal value.
                        case 0:
                        case 1:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            // The text, not the stored value, is the starting point; flooring it
                            // at 1 keeps the result at 0 or more, e.g. text "1" steps to "0".
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 1)
                                m_nCurDataItem.nDataOff = 1;
                            // The protocol format applies when status 0 meets mode 0, status 1
                            // meets mode 1, or the mode is 2; other combinations use plain
                            // decimal. For status and mode values of 0 and 1, this is the
                            // complement of the first condition in UpdateSourcePos, so only one of
                            // the two boxes carries the protocol format.
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                                m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType < ntype)
                                {
                                    // Example: text "20" gives nDataOff 20, read here as octal 16;
                                    // minus one is 15, shown as "17", and nDataOff becomes 17. A
                                    // digit 8 or 9 makes this conversion throw and ends in the
                                    // message box.
                                    ndata = Convert.ToInt32(m_nCurDataItem.nDataOff.ToString(), 8);
                                    txtDataPos.Text = Convert.ToString(ndata - 1, 8);
                                }
                                else
                                    txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                            }
                            else
                                txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();

                            // Re-reading the new text keeps nDataOff equal to the displayed digits
                            // in both the octal and the decimal form.
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            break;
                        // Protocol 6 shows uppercase hex below the same ntype threshold. Unlike
                        // protocols 0 and 1, nDataOff then holds the real numeric value, e.g. text
                        // "1A" is 26, steps to 25, shows "19" and stores 25.
                        case 6:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            if (m_nCurDataItem.nDataOff <= 1)
                                m_nCurDataItem.nDataOff = 1;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                                m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType < ntype)
                                {
                                    // The text is parsed here rather than nDataOff, so a value
                                    // typed just before the arrow key is the one that gets
                                    // stepped.
                                    ndata = Convert.ToInt32(txtDataPos.Text, 16);
                                    txtDataPos.Text = (ndata - 1).ToString("X");

                                    m_nCurDataItem.nDataOff = ndata - 1;
                                }
                                else
                                {
                                    ndata = Convert.ToInt32(txtDataPos.Text);
                                    txtDataPos.Text = (ndata - 1).ToString();

                                    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                }
                            }
                            else
                            {
                                // Outside the protocol format, or at or above the threshold, the
                                // offset is plain decimal text.
                                ndata = Convert.ToInt32(txtDataPos.Text);
                                txtDataPos.Text = (ndata - 1).ToString();

                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            }
                            break;
                        // Protocols 2, 10 and 11 use dotted text. When nDataType equals ntype+2,
                        // the first part is the DB number and the second is the offset, e.g.
                        // "3.10" becomes "3.9". Otherwise the first part is the offset and, for
                        // nDataType up to ntype, the stored nDataOff2 is appended after a dot,
                        // e.g. "5.2" becomes "4.2".
                        case 2:
                        case 10:
                        case 11:
                            arrayText = txtDataPos.Text.Split('.');
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                               m_ComItem.nMode == 2))
                            {
                                // Both fields are zeroed first, so a DB-form text without a second
                                // part, such as "3", gives offset 0. The floor below raises it to
                                // 1, and the result is "3.0".
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDataOff = 0;
                                if (m_nCurDataItem.nDataType == ntype + 2)
                                {
                                    m_nCurDataItem.nDataDBNo = Convert.ToInt32(arrayText[0]);
                                    if (arrayText.Length >= 2)
                                        m_nCurDataItem.nDataOff = Convert.ToInt32(arrayText[1]);
                                }
                                else
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(arrayText[0]);
                                if (m_nCurDataItem.nDataOff <= 1)
                                    m_nCurDataItem.nDataOff = 1;
                                txtDataPos.Text = "";
                                if (m_nCurDataItem.nDataType == ntype + 2)
                                    txtDataPos.Text += m_nCurDataItem.nDataDBNo.ToString() + ".";
                                txtDataPos.Text += (m_nCurDataItem.nDataOff - 1).ToString();
                                // The bit part written here comes from nDataOff2, not from the
                                // second part of the text.
                                if (m_nCurDataItem.nDataType <= ntype)
                                    txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                                // nDataOff is decremented in place rather than re-read, because
                                // the rebuilt text may contain dots.
                                m_nCurDataItem.nDataOff -= 1;
                            }
                            else
                            {
                                // Outside the protocol format the text is a single decimal number,
                                // e.g. "8" becomes "7".
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                if (m_nCurDataItem.nDataOff <= 1)
                                    m_nCurDataItem.nDataOff = 1;
                                txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                                m_nCurDataItem.nDataOff -= 1;
                            }
                            break;
                        // Protocol 5 treats the last character as a hex digit stored in nDataOff2
                        // and the characters before it as a decimal offset. The format applies for
                        // nDataType up to 3, or up to 2 when status is 1 and mode is 2. Example:
                        // "12A" gives offset 12 and bit 10, and Up shows "11A".
                        case 5:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 2;
                            else
                                ntype = 3;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                               m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType <= ntype)
                                {
                                    m_nCurDataItem.nDataOff = 0;
                                    // Empty text makes Substring throw. A one-character text such
                                    // as "F" leaves the offset 0; the floor raises it to 1, and
                                    // the stepped offset 0 is not shown, so the text stays "F".
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(txtDataPos.Text.Length - 1, 1), 16);
                                    if (txtDataPos.Text.Length >= 2)
                                        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0, txtDataPos.Text.Length - 1));
                                    if (m_nCurDataItem.nDataOff <= 1)
                                        m_nCurDataItem.nDataOff = 1;

                                    if (m_nCurDataItem.nDataOff - 1 > 0)
                                        txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString() + m_nCurDataItem.nDataOff2.ToString("X1");
                                    else
                                        txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                                }
                                else
                                {
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                    if (m_nCurDataItem.nDataOff <= 1)
                                        m_nCurDataItem.nDataOff = 1;
                                    txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                if (m_nCurDataItem.nDataOff <= 1)
                                    m_nCurDataItem.nDataOff = 1;
                                txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                            }
                            // Runs after every branch of this case, so nDataOff ends up equal to
                            // the number shown before the hex digit (0 when only the digit is
                            // shown).
                            m_nCurDataItem.nDataOff -= 1;
                            break;
                        // Protocol 3 floors at 2 before decrementing, so its lowest offset is 1
                        // rather than 0.
                        case 3:
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 2)
                                m_nCurDataItem.nDataOff = 2;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                            m_nCurDataItem.nDataOff -= 1;
                            break;
                        case 8:
                        case 9:
                            // Plain decimal stepping, floored so the result is never below 0.
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 1)
                                m_nCurDataItem.nDataOff = 1;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                            m_nCurDataItem.nDataOff -= 1;
                            break;
                        default:
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 1)
                                m_nCurDataItem.nDataOff = 1;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff - 1).ToString();
                            m_nCurDataItem.nDataOff -= 1;
                            break;
                    }
                }
                else if (e.Key == Key.Down)
                {
                    switch (m_nCurDataItem.nProtocol)
                    {
                        // Octal stepping upward, e.g. text "7" is octal 7; plus one is 8, shown as
                        // "10", and nDataOff becomes 10.
                        case 0:
                        case 1:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 0)
                                m_nCurDataItem.nDataOff = 0;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                                m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType < ntype)
                                {
                                    ndata = Convert.ToInt32(m_nCurDataItem.nDataOff.ToString(), 8);
                                    txtDataPos.Text = Convert.ToString(ndata + 1, 8);
                                }
                                else
                                    txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                            }
                            else
                                txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();

                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            break;
                        case 6:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            // This floors the stored value only; the text read below is not
                            // floored.
                            if (m_nCurDataItem.nDataOff <= 0)
                                m_nCurDataItem.nDataOff = 0;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                                m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType < ntype)
                                {
                                    // Example: "FF" is 255; plus one shows "100" and stores 256.
                                    ndata = Convert.ToInt32(txtDataPos.Text, 16);
                                    txtDataPos.Text = (ndata + 1).ToString("X");

                                    m_nCurDataItem.nDataOff = ndata + 1;
                                }
                                else
                                {
                                    ndata = Convert.ToInt32(txtDataPos.Text);
                                    txtDataPos.Text = (ndata + 1).ToString();

                                    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                }
                            }
                            else
                            {
                                ndata = Convert.ToInt32(txtDataPos.Text);
                                txtDataPos.Text = (ndata + 1).ToString();

                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            }
                            break;
                        // Same dotted layout as the Up branch, e.g. "3.9" in DB form becomes
                        // "3.10".
                        case 2:
                        case 10:
                        case 11:
                            arrayText = txtDataPos.Text.Split('.');
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 1;
                            else
                                ntype = 2;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                                m_ComItem.nMode == 2))
                            {
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDataOff = 0;
                                if (m_nCurDataItem.nDataType == ntype + 2)
                                {
                                    m_nCurDataItem.nDataDBNo = Convert.ToInt32(arrayText[0]);
                                    if (arrayText.Length >= 2)
                                        m_nCurDataItem.nDataOff = Convert.ToInt32(arrayText[1]);
                                }
                                else
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(arrayText[0]);
                                if (m_nCurDataItem.nDataOff <= 0)
                                    m_nCurDataItem.nDataOff = 0;
                                txtDataPos.Text = "";
                                if (m_nCurDataItem.nDataType == ntype + 2)
                                    txtDataPos.Text += m_nCurDataItem.nDataDBNo.ToString() + ".";
                                txtDataPos.Text += (m_nCurDataItem.nDataOff + 1).ToString();
                                if (m_nCurDataItem.nDataType <= ntype)
                                    txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                                m_nCurDataItem.nDataOff += 1;
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                if (m_nCurDataItem.nDataOff <= 0)
                                    m_nCurDataItem.nDataOff = 0;
                                txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                                m_nCurDataItem.nDataOff += 1;
                            }
                            break;
                        // Same split as the Up branch: "12A" becomes "13A". A lone "F" becomes
                        // "1F", because the incremented offset is at least 1 and is therefore
                        // shown.
                        case 5:
                            if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2))
                                ntype = 2;
                            else
                                ntype = 3;
                            if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0) || ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1) ||
                               m_ComItem.nMode == 2))
                            {
                                if (m_nCurDataItem.nDataType <= ntype)
                                {
                                    m_nCurDataItem.nDataOff = 0;
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(txtDataPos.Text.Length - 1, 1), 16);
                                    if (txtDataPos.Text.Length >= 2)
                                        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0, txtDataPos.Text.Length - 1));
                                    if (m_nCurDataItem.nDataOff <= 0)
                                        m_nCurDataItem.nDataOff = 0;
                                    if (m_nCurDataItem.nDataOff + 1 > 0)
                                        txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString() + m_nCurDataItem.nDataOff2.ToString("X1");
                                    else
                                        txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                                }
                                else
                                {
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                    if (m_nCurDataItem.nDataOff <= 0)
                                        m_nCurDataItem.nDataOff = 0;
                                    txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                                if (m_nCurDataItem.nDataOff <= 0)
                                    m_nCurDataItem.nDataOff = 0;
                                txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                            }
                            m_nCurDataItem.nDataOff += 1;
                            break;
                        // Protocol 3 has no extra floor when stepping up; it behaves like the
                        // default case.
                        case 3:
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 0)
                                m_nCurDataItem.nDataOff = 0;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                            m_nCurDataItem.nDataOff += 1;
                            break;
                        case 8:
                        case 9:
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 0)
                                m_nCurDataItem.nDataOff = 0;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                            m_nCurDataItem.nDataOff += 1;
                            break;
                        default:
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (m_nCurDataItem.nDataOff <= 0)
                                m_nCurDataItem.nDataOff = 0;
                            txtDataPos.Text = (m_nCurDataItem.nDataOff + 1).ToString();
                            m_nCurDataItem.nDataOff += 1;
                            break;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Failures in either direction end here, including base-8 and base-16 conversion
                // errors and out-of-range Substring calls.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Leaving the box hands the edited text to UpdateDataPos.
        /// </summary>
        private void txtDataPos_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateDataPos();
        }

        /// <summary>
        /// Enter has the same effect as leaving the box. The arrow keys are handled separately in
        /// the PreviewKeyDown handler.
        /// </summary>
        private void txtDataPos_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateDataPos();
            }
        }
        /// <summary>
        /// Validates the data count on every keystroke. A value of 0 or less, or text that is not
        /// an integer (including an empty box while the user clears it), is refused. The box is
        /// then reset to the stored nNumber, so the field cannot be left blank.
        /// </summary>
        private void txtDataNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            int nNum = 0;

            try
            {
                nNum = Convert.ToInt32(txtDataNum.Text);
                if (nNum <= 0)
                {
                    System.Windows.MessageBox.Show("数据个数填写错误");
                    // When the restored text differs from the current text, setting Text raises
                    // this handler again, which parses the stored value.
                    txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                    return;
                }
                m_nCurDataItem.nNumber = nNum;
            }
            catch (System.Exception ex)
            {
                txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Parses txtSourcePos into the destination-offset fields of m_nCurDataItem.
        /// Protocol-specific parsing, chosen by comboxProtocol.SelectedIndex, runs only when status
        /// 1 meets mode 0 or status 0 meets mode 1. Otherwise, if nCloudType is 1, the text must be
        /// a plain positive integer; in any other case the text is ignored. A rejected value shows
        /// a message box and rewrites the text from the stored fields, leaving nDesOff unchanged.
        /// </summary>
        private void UpdateSourcePos()
        {
            int nSourcePos = 0;
            String[] arrayText = new String[] { };
            try
            {
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
                if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 0) || (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 1))
                {
                    int index;
                    switch (comboxProtocol.SelectedIndex)
                    {
                        case 2:
                        case 10:
                        case 11:
                            // With nDesType 3 the text must be DB.offset or DB.offset.bit, e.g.
                            // "5.20.3" sets nDataDBNo 5, nDesOff 20 and nDesOff2 3. Other types
                            // accept offset or offset.bit. nDesOff2 is reset first so that an
                            // omitted bit part stores 0.
                            arrayText = txtSourcePos.Text.Split('.');
                            nSourcePos = m_nCurDataItem.nDesOff;
                            m_nCurDataItem.nDesOff2 = 0;
                            if (m_nCurDataItem.nDesType == 3)
                            {
                                if (arrayText.Length < 2 || arrayText.Length > 3)
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDesOff.ToString();
                                    System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                    return;
                                }

                                // The DB number goes into nDataDBNo, the same field the
                                // data-offset arrow keys edit.
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(arrayText[0]);
                                m_nCurDataItem.nDesOff = Convert.ToInt32(arrayText[1]);
                                if (arrayText.Length == 3)
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(arrayText[2]);
                            }
                            else
                            {

                                if (arrayText.Length < 1 || arrayText.Length > 2)
                                {
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                    if (m_nCurDataItem.nDesType <= 1)
                                        txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                                    System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                    return;
                                }
                                m_nCurDataItem.nDesOff = Convert.ToInt32(arrayText[0]);
                                if (arrayText.Length == 2)
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(arrayText[1]);
                            }
                            // nDesOff is already set at this point; copying it into nSourcePos
                            // makes the shared assignment after the switch store the same value.
                            nSourcePos = m_nCurDataItem.nDesOff;
                            break;
                        case 0:
                        case 1:
                            // Protocols 0 and 1 accept a decimal offset of 0 or more.
                            nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos < 0)
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            break;
                        case 6:
                            // Protocol 6 reads hex when nDesType is 0 and decimal otherwise. On
                            // rejection the text is reset in the same radix.
                            if (m_nCurDataItem.nDesType == 0)
                                nSourcePos = Convert.ToInt32(txtSourcePos.Text, 16);
                            else
                                nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos < 0)
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                if (m_nCurDataItem.nDesType == 0)
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                                else
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            break;
                        case 3:
                            // Protocol 3 requires 1 or more; 0 is refused.
                            nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos <= 0)
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            break;
                        case 8:
                        case 9:
                            nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos < 0)
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            break;
                        case 7:
                            nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos < 0)
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }

                            break;
                        case 4:
                            // Protocol 4 accepts offset or offset.bit with a bit no greater than
                            // 15. For example, "12.3" stores offset 12 and nDesOff2 3, while
                            // "12.16" and "1.2.3" are refused.
                            arrayText = txtSourcePos.Text.Split('.');
                            m_nCurDataItem.nDesOff2 = 0;
                            if (arrayText.Length > 2 || (arrayText.Length == 2 && (Convert.ToInt32(arrayText[1]) > 15)))
                            {
                                System.Windows.MessageBox.Show("目标数据偏移填写错误");
                                txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                                return;
                            }
                            nSourcePos = Convert.ToInt32(arrayText[0]);
                            if (arrayText.Length == 2)
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(arrayText[1]);

                            break;
                        case 5:
                            // For nDataType up to 3, the last character is a hex bit and the rest
                            // is a decimal offset, e.g. "7C" gives nDesOff 7 and nDesOff2 12. A
                            // single character leaves the offset 0, and empty text throws into the
                            // catch block.
                            if (m_nCurDataItem.nDataType <= 3)
                            {
                                index = txtSourcePos.Text.Length;
                                nSourcePos = 0;
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(txtSourcePos.Text.Substring(index - 1, 1), 16);
                                if (index > 1)
                                    nSourcePos = Convert.ToInt32(txtSourcePos.Text.Substring(0, index - 1));
                            }
                            else
                                nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                            if (nSourcePos < 0)
                            {
                                System.Windows.MessageBox.Show("源数据偏移填写错误");
                                // The reset text mirrors the entered form: offset plus hex digit
                                // for nDesType up to 2, or only the digit when the offset is 0.
                                if (m_nCurDataItem.nDesType <= 2)
                                {
                                    if (m_nCurDataItem.nDesOff > 0)
                                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                                    else
                                        txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                                }
                                else
                                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                                return;
                            }
                            break;
                    }
                    // Each case that did not return stores its result here. A SelectedIndex
                    // outside 0 to 11 leaves nSourcePos at 0, so nDesOff becomes 0.
                    m_nCurDataItem.nDesOff = nSourcePos;
                }
                else if (m_nCurDataItem.nCloudType == 1)
                {
                    // With nCloudType 1 the text is a decimal offset that must be at least 1.
                    nSourcePos = Convert.ToInt32(txtSourcePos.Text);
                    if (nSourcePos <= 0)
                    {
                        System.Windows.MessageBox.Show("目标数据偏移填写错误");
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        return;
                    }
                    m_nCurDataItem.nDesOff = nSourcePos;
                }
            }
            catch (System.Exception ex)
            {
                // On a parse failure the text is rebuilt from the stored fields in the protocol's
                // format. Fields assigned before the failing conversion, such as nDataDBNo or
                // nDesOff2, keep their new values and appear in the rebuilt text.
                if (comboxProtocol.SelectedIndex == 2 || comboxProtocol.SelectedIndex == 10
                    || comboxProtocol.SelectedIndex == 11)
                {
                    txtSourcePos.Text = "";
                    if (m_nCurDataItem.nDesType == 3)
                        txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                    txtSourcePos.Text += m_nCurDataItem.nDesOff.ToString();
                    // The bit suffix is shown for nDesType up to 1, or for any type once a nonzero
                    // bit is stored.
                    if (m_nCurDataItem.nDesType <= 1 || m_nCurDataItem.nDesOff2 > 0)
                        txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                }
                else if (m_nCurDataItem.nDesType <= 2 && comboxProtocol.SelectedIndex == 5)
                {
                    if (m_nCurDataItem.nDesOff > 0)
                        txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                    else
                        txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                }

                else if (m_nCurDataItem.nDesType < 1 && comboxProtocol.SelectedIndex == 6)
                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                else
                {
                    // For the remaining protocols the plain decimal offset is restored and the bit
                    // part is cleared.
                    txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                    m_nCurDataItem.nDesOff2 = 0;
                }
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Enter applies the source offset at once; the later focus loss runs UpdateSourcePos again
        /// on the same text.
        /// </summary>
        private void txtSourcePos_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UpdateSourcePos();
            }
        }
        private void txtSourcePos_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSourcePos();
        }
        /// <summary>
        /// Validates the station value on each change for protocol indices 1 to 3 and 5 to 11. For
        /// 0, 4 and any other index the text is not read and nStation keeps its value. The value
        /// must be 0 to 255, e.g. "300" is refused, and non-numeric or empty text restores the
        /// stored number.
        /// </summary>
        private void txtStation_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            int nStation = 0;
            try
            {
                switch (comboxProtocol.SelectedIndex)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        nStation = Convert.ToInt32(txtStation.Text);
                        if (nStation < 0 || nStation > 255)
                        {
                            System.Windows.MessageBox.Show("站地址填写错误");
                            txtStation.Text = m_nCurDataItem.nStation.ToString();
                            return;
                        }
                        m_nCurDataItem.nStation = nStation;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                txtStation.Text = m_nCurDataItem.nStation.ToString();
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
