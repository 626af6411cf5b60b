/*
 * Handles a change of the data type combo box: it records the previous type index, stores the new
 * one in m_nCurDataItem.nDataType, and then takes one of two paths. The first path runs when
 * status 0 meets net mode 0, status 1 meets net mode 1, or the net mode is 2. It uses per-protocol
 * index thresholds to split the data types into bit, word and further tiers, then derives
 * nDesType, nNumber and the data-side offsets from txtDataPos, and mirrors nDesType into
 * comboxSource. The other path parses the source-side position in txtSourcePos into nDesOff,
 * nDesOff2 and nDataDBNo, and resets the element count. Both paths pick a frame index that is
 * written to comboBoxDFrame as the last step, so every field read from m_nCurDataItem and
 * m_NetItem must already be set before the combo raises this event.
 */
using Microsoft.Win32;
using System;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class NetStandardPro : System.Windows.Window
    {
        /// <summary>
        /// Reads and writes the shared m_nCurDataItem and m_NetItem together with the txtDataPos,
        /// txtSourcePos, txtDataNum, comboxSource, label21 and comboBoxDFrame controls; the text
        /// boxes are rewritten in normalized form, so a value the checks reject is replaced by the
        /// last stored value.
        /// </summary>
        private void comboxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Holds the data type index from before this change, so that later steps can tell
            // whether the selection crossed a protocol's bit/word boundary and in which direction.
            int oldValue = 0;
            // Per-protocol thresholds: indices up to n1 are treated as bit types and indices up to
            // n2 as word types; both are set inside each protocol case and depend on whether the
            // item is a request.
            int n1 = 0, n2 = 0;
            int nFrameIndex = 0;
            // Stays empty until a dotted position text such as "3.10.2" is split on '.'.
            string[] strPos = new string[] { };

            // A combo box reports -1 when its selection is cleared; returning here keeps -1 out of
            // nDataType and leaves every control untouched.
            if (this.comboxDataType.SelectedIndex < 0)
            {
                return;
            }

            // Must be captured before the next line overwrites nDataType, or every transition test
            // below would compare the new type with itself.
            oldValue = m_nCurDataItem.nDataType;

            m_nCurDataItem.nDataType = this.comboxDataType.SelectedIndex;

            // Default frame index: protocols that never assign it (14 and 16 in the first path, 16
            // in the second) and protocol values not listed in a switch leave 4 in comboBoxDFrame.
            nFrameIndex = 4;

            // Status 0 with mode 0, status 1 with mode 1, or any status with mode 2 edits the
            // data-side address; the remaining pairs, such as status 0 with mode 1, go to the
            // source-side path in the else block.
            if ((m_nCurDataItem.nStatus == 0 && m_NetItem.nMode == 0 )
                || (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2)
            {
                // A protocol value not listed here leaves nDesType unchanged, yet comboxSource is
                // still set from it after the switch.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 0: //s7
                        // This test can only pass in mode 2 with status 1; here only index 0
                        // counts as a bit type (n1 = 0), and nDesType copies the data type index
                        // directly.
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2)//请求
                        {
                            n1 = 0;
                            n2 = 1;
                            m_nCurDataItem.nDesType = m_nCurDataItem.nDataType;
                        }
                        else
                        {
                            // Outside the request case, indices 0–1 are bits and 2–3 are words;
                            // with cloud type 0 the source type is nDataType / 2 using integer
                            // division, so type 1 gives 0, type 3 gives 1 and type 5 gives 2.
                            n1 = 1;
                            n2 = 3;
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = m_nCurDataItem.nDataType / 2;
                            }
                            else
                            {
                                m_nCurDataItem.nDesType = 0;
                            }
                        }
                        // Crossing from a bit type to a word type resets the count to 1; crossing
                        // back resets it to 16, but only for cloud type 0. Example with n1 = 1:
                        // old 0, new 2 gives nNumber 1. A change that stays on one side keeps the
                        // user's count.
                        if (oldValue <= n1 && m_nCurDataItem.nDataType > n1)
                        {
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        else if(oldValue > n1 && m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }

                        // Bit types use frame 5 and word types use frame 4; types above n2 get
                        // frame 0 unless cloud type 1 forces the word frame.
                        if (m_nCurDataItem.nDataType <= n1)
                        {
                            nFrameIndex = 5; //写位
                        }
                        else if (m_nCurDataItem.nDataType <= n2 || m_nCurDataItem.nCloudType == 1)
                        {
                            nFrameIndex = 4; //写字
                        }
                        else
                        {
                            nFrameIndex = 0;// 无帧类型
                        }

                        // The offset is taken from the text only when EBoxMainWindow.isNumberic
                        // accepts it in mode 1; otherwise the stored nDataOff is written back, so
                        // bad input reverts to the last accepted value.
                        if(EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                        }
                        this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();

                        break;
                    case 1: //fins
                    case 13: //fins
                        // For these two protocol values, cloud type 1 or data type 0 selects
                        // source type 0 and every other type selects 1, whatever the old type was.
                        if(m_nCurDataItem.nCloudType == 1 || m_nCurDataItem.nDataType == 0)
                        {
                            m_nCurDataItem.nDesType = 0;
                        }
                        else
                        {
                            m_nCurDataItem.nDesType = 1;
                        }
                        // The second offset is cleared, so a sub-offset left over from another
                        // protocol or type does not carry over; only a single decimal offset is
                        // kept.
                        m_nCurDataItem.nDataOff2 = 0;
                        if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                        }

                        this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        nFrameIndex = 4; //写字

                        break;
                    case 2: //modbus_tcp
                    case 3: //modbus_rtu
                    case 4: //modbus_rtu  with idx
                    case 5: //modbus_tcp  with idx
                    case 6: //modbus_prc
                    case 15:
                        // Modbus-family thresholds: for a request, indices 0–1 are bits and 2–3
                        // words; otherwise 0–2 and 3–4. The index equal to n2 is the one whose
                        // position text carries a leading DB number.
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2)//请求
                        {
                            n1 = 1;
                            n2 = 3;
                        }
                        else
                        {
                            n1 = 2;
                            n2 = 4;
                        }

                        if (m_nCurDataItem.nDataType <= n1) //位
                        {
                            // With cloud type 1, nDesType is left as it was and only the count and
                            // frame are adjusted.
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 0;
                            }

                            // Only a change from a word type into a bit type sets the count to 16;
                            // moving between two bit types keeps the current count.
                            if (oldValue > n1 && m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nNumber = 16;
                                this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                            }

                            nFrameIndex = 5; //写位
                        }
                        else
                        {
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 1;
                            }

                            // Unlike the bit branch, the reset to 1 on leaving a bit type does not
                            // depend on the cloud type.
                            if (oldValue <= n1)
                            {
                                m_nCurDataItem.nNumber = 1;
                                this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();//写字
                            }

                            nFrameIndex = 4; //写字
                            // Protocol 5 uses frame 5 even for word types, overriding the 4 set
                            // just above.
                            if (m_nCurDataItem.nProtocol == 5)
                            {
                                nFrameIndex = 5; //写字
                            }
                        }

                        // The text still shows the old type's layout, so it is parsed by oldValue:
                        // if the old type was n2 the parts are DBNo.off.off2, otherwise off.off2.
                        // Example: old type n2 with "3.10.2" gives nDataDBNo 3, nDataOff 10,
                        // nDataOff2 2; any other old type with "10.2" gives nDataDBNo 0, nDataOff
                        // 10, nDataOff2 2.
                        if (EBoxMainWindow.isNumberic(this.txtDataPos.Text, 2))
                        {
                            strPos = this.txtDataPos.Text.Split('.');
                            if (oldValue == n2)
                            {
                                m_nCurDataItem.nDataOff2 = 0;
                                m_nCurDataItem.nDataOff = 0;
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(strPos[0]);
                                if (strPos.Length >= 2)
                                {
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(strPos[1]);
                                    if (strPos.Length >= 3)
                                    {
                                        m_nCurDataItem.nDataOff2 = Convert.ToInt32(strPos[2]);
                                    }
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDataOff2 = 0;
                                m_nCurDataItem.nDataOff = Convert.ToInt32(strPos[0]);
                                if (strPos.Length >= 2)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(strPos[1]);
                                }
                            }
                        }
                        // The text is rebuilt in the new type's layout. The "DBNo." prefix is
                        // shown only when the new type equals n2, and ".off2" only when it is
                        // above zero. Example: moving from any other type to type n2 with "10"
                        // stored gives "0.10". Moving away from n2 shows "10" but leaves nDataDBNo
                        // as parsed.
                        this.txtDataPos.Text = "";
                        if (m_nCurDataItem.nDataType == n2)
                        {
                            this.txtDataPos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                        }
                        this.txtDataPos.Text += m_nCurDataItem.nDataOff.ToString();
                        if (m_nCurDataItem.nDataOff2 > 0)
                        {
                            this.txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                        }
                        break;
                    // For this protocol value, request items use indices 0–1 as bits and 2–4 as
                    // words; other items use 0–2 and 3–5.
                    case 11: //siemens300/400 tcp
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2)//请求
                        {
                            n1 = 1;
                            n2 = 4;
                        }
                        else
                        {
                            n1 = 2;
                            n2 = 5;
                        }

                        
                        // Types above n2 with cloud type 0 match neither branch, so nDesType keeps
                        // its earlier value and the frame stays at the default 4.
                        if (m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0) //位
                        {
                            m_nCurDataItem.nDesType = 0;
                            nFrameIndex = 4; //读位
                        }
                        else if (m_nCurDataItem.nDataType <= n2 || m_nCurDataItem.nCloudType == 1)
                        {
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 1;
                            }
                            nFrameIndex = 4; //读字
                        }

                        if (oldValue <= n1 && m_nCurDataItem.nDataType > n1)
                        {
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        else if (oldValue > n1 && m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }

                        if(EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                        }

                        this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        break;
                    case 14: //siemens300/400 isotcp
                        // Each listed data type index gets a fixed element count. An index not
                        // listed leaves nNumber unchanged, but the count text is still refreshed
                        // below.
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
                                m_nCurDataItem.nNumber = 13;break;
                            case 1:
                            case 3:
                                m_nCurDataItem.nNumber = 10;break;
                            case 5:
                                m_nCurDataItem.nNumber = 139;break;
                            case 13:
                                m_nCurDataItem.nNumber = 69;break;
                            case 14:
                                m_nCurDataItem.nNumber = 171;break;
                            case 15:
                            case 16:
                            case 17:
                                m_nCurDataItem.nNumber = 141;break;
                        }
                        // This case sets no frame, so comboBoxDFrame gets the default 4.
                        if (m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nDesType = 1;
                        }
                        else
                        {
                            m_nCurDataItem.nDesType = 0;
                        }

                        this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        break;
                    case 16: //siemens s7 raw
                        // For this protocol value only the decimal offset is normalized; nDesType,
                        // nNumber and the frame keep their values (frame 4 by default).
                        if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,  1))
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                        }

                        this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        break;
                    case 7: //melsec
                    case 10: //melsec
                        // Request items treat indices 0–1 as bits and 2–4 as words; other items
                        // use 0–4 and 5–8. Anything beyond falls into a third tier.
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2) //请求
                        {
                            n1 = 1;
                            n2 = 4;
                        }
                        else
                        {
                            n1 = 4;
                            n2 = 8;
                        }
                            

                        // Protocol 10 uses frame 5 in the bit and word tiers, where protocol 7
                        // uses 4.
                        if (m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0) //位
                        {
                            m_nCurDataItem.nDesType = 0;
                            nFrameIndex = 4;
                            if (m_nCurDataItem.nProtocol == 10)
                            {
                                nFrameIndex = 5;
                            }
                        }
                        else if (m_nCurDataItem.nDataType <= n2 || m_nCurDataItem.nDataType == 10 || m_nCurDataItem.nCloudType == 1)//字
                        {
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 1;
                            }
                            nFrameIndex = 4;
                            if (m_nCurDataItem.nProtocol == 10)
                            {
                                nFrameIndex = 5; //写字
                            }
                        }
                        else
                        {
                            // Third tier: with cloud type 0 the source type becomes 2, and the
                            // frame is 1 (3 for protocol 10).
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 2;
                            }
                            nFrameIndex = 1;
                            if (m_nCurDataItem.nProtocol == 10)
                            {
                                nFrameIndex = 3;
                            }
                        }

                        if (oldValue <= n1 && m_nCurDataItem.nDataType > n1)
                        {
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        else if (oldValue > n1 && m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }


                        // n1 is reused here with a different cutoff that decides the offset format
                        // rather than the bit/word tier, so it no longer matches the value used
                        // above.
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2) //请求
                        {
                            n1 = 1;
                        }
                        else
                        {
                            n1 = 2;
                        }
                        // Types at or above the cutoff take a decimal offset; lower types read the
                        // text as hexadecimal and show it as uppercase hex. Example: with a cutoff
                        // of 2, type 0 and text "1f" give nDataOff 31 shown as "1F". When neither
                        // check accepts the text, it is left exactly as typed.
                        if (m_nCurDataItem.nDataType >= n1 && EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))//字
                        {

                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        }
                        else if (m_nCurDataItem.nDataType < n1 && EBoxMainWindow.isNumberic(this.txtDataPos.Text,3))//位
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text,16);
                            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString("X");
                        }

                        break;
                    case 8: //strong
                    case 12: //loonz
                        // For these two protocol values the thresholds match the melsec case (1/4
                        // for requests, 4/8 otherwise), and protocol 12 moves frames 4 to 5 and 1
                        // to 3. No index is forced into the word tier, and the offset is always
                        // decimal.
                        if (m_nCurDataItem.nStatus == 1 && m_NetItem.nMode == 2) //请求
                        {
                            n1 = 1;
                            n2 = 4;
                        }
                        else
                        {
                            n1 = 4;
                            n2 = 8;
                        }
                            

                        if (m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0) //位
                        {
                            m_nCurDataItem.nDesType = 0;
                            nFrameIndex = 4;
                            if (m_nCurDataItem.nProtocol == 12)
                            {
                                nFrameIndex = 5; //写位
                            }
                        }
                        else if (m_nCurDataItem.nDataType <= n2 || m_nCurDataItem.nCloudType == 1) //字
                        {
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 1;
                            }
                            nFrameIndex = 4;
                            if (m_nCurDataItem.nProtocol == 12)
                            {
                                nFrameIndex = 5; //写位
                            }
                        }
                        else
                        {
                            if (m_nCurDataItem.nCloudType == 0)
                            {
                                m_nCurDataItem.nDesType = 2;
                            }
                            nFrameIndex = 1;
                            if (m_nCurDataItem.nProtocol == 12)
                            {
                                nFrameIndex = 3;
                            }
                        }

                        if (oldValue <= n1 && m_nCurDataItem.nDataType > n1)
                        {
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        else if (oldValue > n1 && m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }

                        if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,  1))
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                        }

                        this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        break;
                    case 9: //at
                        // For this protocol value, request items treat indices 0–2 as bits and
                        // other items 0–3. A bit type sets source type 0 whatever the cloud type;
                        // a word type sets 1 only for cloud type 0.
                        if (m_NetItem.nMode == 2 && m_nCurDataItem.nStatus == 1)//请求
                        {
                            n1 = 2;
                        }
                        else
                        {
                            n1 = 3;
                        }

                        if (m_nCurDataItem.nDataType <= n1)
                        {
                            m_nCurDataItem.nDesType = 0;
                        }
                        else if(m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nDesType = 1;
                        }

                        if (oldValue <= n1 && m_nCurDataItem.nDataType > n1)
                        {
                            m_nCurDataItem.nNumber = 1;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }
                        else if (oldValue > n1 && m_nCurDataItem.nDataType <= n1 && m_nCurDataItem.nCloudType == 0)
                        {
                            m_nCurDataItem.nNumber = 16;
                            this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                        }

                        // For bit types, the last character is read as one hex digit into
                        // nDataOff2, and any leading characters as a decimal nDataOff. Example:
                        // "12A" gives nDataOff 12 and nDataOff2 10, and "7" gives 0 and 7. Word
                        // types also need the mode 1 check before a decimal parse.
                        if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,3))
                        {
                            if (m_nCurDataItem.nDataType <= n1)
                            {
                                m_nCurDataItem.nDataOff = 0;
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(this.txtDataPos.Text.Substring(this.txtDataPos.Text.Length - 1,1),16);
                                if (this.txtDataPos.Text.Length > 1)
                                {
                                    m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text.Substring(0, this.txtDataPos.Text.Length - 1));
                                }
                            }
                            else if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))
                            {
                                m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                            }
                        }
                        // Bit positions are shown as the decimal offset followed by one hex digit,
                        // and the offset is omitted when it is 0, so "12A" shows unchanged and
                        // "0A" shows as "A". Word positions are shown as the plain decimal offset.
                        if (m_nCurDataItem.nDataType <= n1)
                        {
                            if (m_nCurDataItem.nDataOff > 0)
                            {
                                this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString() + m_nCurDataItem.nDataOff2.ToString("X1");
                            }
                            else
                            {
                                this.txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                            }
                        }
                        else
                        {
                            this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                        }

                        // This protocol uses frame 5 for every data type in this path.
                        nFrameIndex = 5; //写位
                        break;
                }
                // Runs after every protocol case, so the source combo always shows the nDesType
                // that was just derived, or the unchanged one.
                this.comboxSource.SelectedIndex = m_nCurDataItem.nDesType;
            }
            else
            {
                // Source-side path: the data offset is normalized as a plain decimal for every
                // protocol, and the count falls back to 1, or to 16 when mode 1 is used with data
                // type 1.
                if (EBoxMainWindow.isNumberic(this.txtDataPos.Text,1))
                {
                    m_nCurDataItem.nDataOff = Convert.ToInt32(this.txtDataPos.Text);
                }

                this.txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();

                m_nCurDataItem.nNumber = 1;

                if (m_NetItem.nMode == 1 && m_nCurDataItem.nDataType == 1)
                {
                    m_nCurDataItem.nNumber = 16;
                }

                // Each case parses txtSourcePos into the source-side fields and chooses a frame;
                // the count set above is shown in txtDataNum after this switch.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 15:
                        // A source type of 3 means the text is DBNo.off.off2; any other source
                        // type reads it as off.off2 and clears nDataDBNo. Example: source type 3
                        // with "5.20" gives nDataDBNo 5, nDesOff 20 and nDesOff2 0.
                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 2))
                        {
                            strPos = this.txtSourcePos.Text.Split('.');
                            if (m_nCurDataItem.nDesType == 3)
                            {
                                m_nCurDataItem.nDesOff2 = 0;
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(strPos[0]);
                                if (strPos.Length >= 2)
                                {
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(strPos[1]);
                                    if (strPos.Length >= 3)
                                    {
                                        m_nCurDataItem.nDesOff2 = Convert.ToInt32(strPos[2]);
                                    }
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDataDBNo = 0;
                                m_nCurDataItem.nDesOff2 = 0;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(strPos[0]);
                                if (strPos.Length >= 2)
                                {
                                    m_nCurDataItem.nDesOff2 = Convert.ToInt32(strPos[1]);
                                }
                            }
                        }
                        // Display adds the "DBNo." prefix for any source type above 2, although
                        // parsing reads a DB number only for exactly 3.
                        if (m_nCurDataItem.nDesType <= 2)
                        {
                            this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        else
                        {
                            this.txtSourcePos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDesOff.ToString();
                        }
                        if (m_nCurDataItem.nDesOff2 > 0)
                        {
                            this.txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                        }

                        // Data type 1 in mode 0 takes frame 6. Otherwise source types 0–1 use
                        // frame 5 and higher ones frame 4, and protocol 5 always ends at 5.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0) //modbus 写寄仓器
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else
                        {
                            if (m_nCurDataItem.nDesType <= 1)
                            {
                                nFrameIndex = 5; //写位 
                            }
                            else
                            {
                                nFrameIndex = 4; //写字
                            }
                            if (m_nCurDataItem.nProtocol == 5)
                            {
                                nFrameIndex = 5; //写字
                            }
                        }

                        break;
                    case 0://s7
                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                        }

                        this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                        // Same frame 6 rule as the Modbus family; otherwise only source type 0
                        // uses the bit frame 5.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else if (m_nCurDataItem.nDesType == 0)
                        {
                            nFrameIndex = 5; //写位 
                        }
                        else
                        {
                            nFrameIndex = 4; //写字
                        }

                        break;
                    case 11://siemens300/400
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else
                        {
                            nFrameIndex = 4; //写
                        }

                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                        }

                        this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        break;
                    case 1:
                    case 13:
                        // For these protocol values the source position is "off.off2"; the second
                        // part is cleared first so that a missing ".off2" resets it to 0.
                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 2))
                        {
                            strPos = this.txtSourcePos.Text.Split('.');
                            m_nCurDataItem.nDesOff = Convert.ToInt32(strPos[0]);
                            m_nCurDataItem.nDesOff2 = 0;
                            if (strPos.Length >= 2)
                            {
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(strPos[1]);
                            }
                        }

                        this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        if (m_nCurDataItem.nDesOff2 > 0)
                        {
                            this.txtSourcePos.Text += "." + m_nCurDataItem.nDesOff2.ToString();
                        }


                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0) //写寄仓器
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else
                        {
                            nFrameIndex = 4;
                        }
                        break;
                    case 16://siemens s7 raw
                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                        }

                        // Overrides the 16 that the mode 1, type 1 rule may have set above, so
                        // this protocol always shows a count of 1.
                        m_nCurDataItem.nNumber = 1;

                        this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                        break;
                    case 7://melsec
                    case 10:
                        // Data type 1 in mode 0 takes frame 6; otherwise protocol 10 uses 5 and
                        // protocol 7 uses 4.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else if (m_nCurDataItem.nProtocol == 10)
                        {
                            nFrameIndex = 5; // 写字
                        }
                        else
                        {
                            nFrameIndex = 4; //写
                        }

                        // Source types 1 and up are decimal; source type 0 is read as hex and
                        // shown as uppercase hex. When neither check accepts the text, the stored
                        // nDesOff is shown as a decimal, even for source type 0.
                        if (m_nCurDataItem.nDesType >= 1 && EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                            this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        else if (m_nCurDataItem.nDesType == 0 && EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 3))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text, 16);
                            this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString("X");
                        }
                        else
                        {
                            this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }
                        break;
                    case 8: //strong
                    case 12:
                        if (EBoxMainWindow.isNumberic(this.txtSourcePos.Text, 1))
                        {
                            m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                        }

                        this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();

                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0)
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else if (m_nCurDataItem.nProtocol == 12)
                        {
                            nFrameIndex = 5; //写
                        }
                        else
                        {
                            nFrameIndex = 4; //写
                        }
                        break;
                    case 9:
                        // Uses the same hex-last-digit layout as the data side for source types
                        // 0–2. Example: "34F" gives nDesOff 34 and nDesOff2 15. Higher source
                        // types take the whole text as a decimal.
                        if(EBoxMainWindow.isNumberic(this.txtSourcePos.Text,3) )
                        {
                            if (m_nCurDataItem.nDesType <= 2)
                            {
                                m_nCurDataItem.nDesOff = 0;
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(this.txtSourcePos.Text.Substring(this.txtSourcePos.Text.Length - 1, 1), 16);
                                if (this.txtSourcePos.Text.Length > 1)
                                {
                                    m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text.Substring(0, this.txtSourcePos.Text.Length - 1));
                                }
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(this.txtSourcePos.Text);
                            }
                        }

                        // The text is rebuilt even when the check rejects it, so invalid input
                        // reverts to the stored source offsets.
                        if (m_nCurDataItem.nDesType <= 2)
                        {
                           if(m_nCurDataItem.nDesOff > 0)
                            {
                                this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString() + m_nCurDataItem.nDesOff2.ToString("X1");
                            }
                            else
                            {
                                this.txtSourcePos.Text = m_nCurDataItem.nDesOff2.ToString("X1");
                            }
                        }
                        else
                        {
                            this.txtSourcePos.Text = m_nCurDataItem.nDesOff.ToString();
                        }

                        // Data type 1 in mode 0 takes frame 6; all other types use frame 5.
                        if (m_nCurDataItem.nDataType == 1 && m_NetItem.nMode == 0) //写寄仓器
                        {
                            nFrameIndex = 6; //写寄仓器
                        }
                        else
                        {
                            nFrameIndex = 5; //写位
                        }
                        
                        break;
                }
                // Shown after the protocol switch, so the override for the raw protocol is what
                // appears.
                this.txtDataNum.Text = m_nCurDataItem.nNumber.ToString();
                // Only indices 0, 1 and 2 update the unit label: 1 shows "Bit", and 0 and 2 show
                // "Word". Any other index leaves the previous label text.
                switch (m_nCurDataItem.nDataType)
                {
                    case 1:
                      this.label21.Content = "Bit";
                      break;
                    case 0:
                    case 2:
                      this.label21.Content = "Word";
                      break;
                }
            }
            // Applied on both paths as the final step; its value is 4 unless the protocol case
            // assigned another frame.
            this.comboBoxDFrame.SelectedIndex = nFrameIndex;
        }
    }
}
