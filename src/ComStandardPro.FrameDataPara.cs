/*
 * Reads the frame settings from the window's combo boxes and text boxes into m_nCurDataItem,
 * checks them against per-protocol rules, and returns true only when every check passes. The first
 * failing rule shows a message box and returns false, and fields written before that point keep
 * their new values. The frame-type index and the mode of the COM item picked from
 * EBoxMainWindow.m_AllCOMItem choose one of two paths. One path parses the destination position
 * from txtSourcePos; the other parses the data position from txtDataPos. Both paths finish with
 * the shared delay, timeout, station and offset checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Returns false on the first rule that fails or on any exception thrown while parsing the
        /// text boxes. The caught exception's message is shown in the same kind of message box as
        /// the rule messages.
        /// </summary>
        public bool GetFrameDataPara()
        {
            // Shifts which data-type indices count as bit, word or DB types. It is set per
            // protocol from the frame type and the COM mode, and the same check moves by one list
            // position between those two cases.
            int nBitFlag = 0;
            // In the second path it is first a flag: 1 when the entry is bit-sized (destination
            // type 0 and cloud type 0). For protocol 0 it is later reused as a count of PLC
            // elements for the offset-plus-count limits.
            int nOffBitFlag = 0;
            // Number of PLC registers needed for the request. It is checked against the limit of 2
            // for protocol 9 in both paths.
            int nRegNum = 0;
            // Destination or source offset as the limit checks see it, either the decimal value as
            // typed or that value re-read in base 8.
            int nTemp = 0;
            // Parts of a dotted position such as DB.offset.bit. It starts empty so that a branch
            // that never splits still has a valid array.
            string[] sPos = new string[0];
            try
            {
                // Each selection is stored as a raw list position. The rest of the method compares
                // these positions, so the order of the items in each combo box matters.
                m_nCurDataItem.nProtocol = comboxProtocol.SelectedIndex;
                m_nCurDataItem.nCOMType = comboBoxComType.SelectedIndex;
                m_nCurDataItem.nStatus = comboxFrameType.SelectedIndex;
                m_nCurDataItem.nDataType = comboxDataType.SelectedIndex;
                m_nCurDataItem.nDesType = comboxSource.SelectedIndex;
                m_nCurDataItem.nDataMode = comboBoxDFrame.SelectedIndex;
                m_nCurDataItem.nCloudType = comboBoxCloud.SelectedIndex;
                // Non-numeric text throws a FormatException, which the catch at the end turns into
                // a message box and a false result.
                m_nCurDataItem.nNumber = Convert.ToInt32(txtDataNum.Text);
                // These three are reset to 0 on every call. Branches that never parse a DB number
                // or a bit offset therefore leave zeros instead of values from an earlier edit.
                m_nCurDataItem.nDataDBNo = 0;
                m_nCurDataItem.nDesOff2 = 0;
                m_nCurDataItem.nDataOff2 = 0;
                if (m_nCurDataItem.nNumber <= 0)
                {
                    MessageBox.Show("数据个数必须为大于等于1的数字。");
                    return false;
                }
                // The COM item is stored in m_ComItem. Its nMode decides the path here and is read
                // again by the limit checks below.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
                // This path is taken only for frame type 1 with mode 0, or frame type 0 with mode
                // 1. Every other combination, including mode 2, goes to the second path. The later
                // checks use nStatus == 1 && nMode == 2 to pick nBitFlag.
                if ((m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 0) || (m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 1))
                {
                    // For protocols 2 and 10 the destination type index 3 is refused. For protocol
                    // 11 (below) index 2 is refused.
                    if (m_nCurDataItem.nProtocol == 2 || m_nCurDataItem.nProtocol == 10)
                    {
                        if (m_nCurDataItem.nDesType == 3)
                        {
                            MessageBox.Show("西门子PPI协议没有DB变量。");
                            return false;
                        }
                    }
                    if (m_nCurDataItem.nProtocol == 11)
                    {
                        if (m_nCurDataItem.nDesType == 2)
                        {
                            MessageBox.Show("西门子MPI协议没有VW变量。");
                            return false;
                        }
                    }
                    // Protocols 2, 10 and 11 accept a dotted destination. For example, "10.20.3"
                    // with destination type 3 gives DB number 10, offset 20 and bit 3. Destination
                    // type 3 needs two or three parts, so "5" is rejected. Other types take
                    // "offset" or "offset.bit".
                    if (m_nCurDataItem.nProtocol == 2 || m_nCurDataItem.nProtocol == 10 || m_nCurDataItem.nProtocol == 11)
                    {
                        sPos = txtSourcePos.Text.Split('.');
                        if (m_nCurDataItem.nDesType == 3)
                        {
                            if (sPos.Length < 2 || sPos.Length > 3)
                            {
                                MessageBox.Show("目标数据偏移填写错误。");
                                return false;
                            }
                            m_nCurDataItem.nDataDBNo = Convert.ToInt32(sPos[0]);
                            m_nCurDataItem.nDesOff = Convert.ToInt32(sPos[1]);
                            m_nCurDataItem.nDesOff2 = 0;
                            if (sPos.Length >= 3)
                            {
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(sPos[2]);
                            }
                        }
                        else
                        {
                            if (sPos.Length > 2)
                            {
                                MessageBox.Show("目标数据偏移填写错误。");
                                return false;
                            }
                            // An empty text box still splits into one empty part, so sPos[0]
                            // exists, and Convert then throws the FormatException handled below.
                            m_nCurDataItem.nDesOff = Convert.ToInt32(sPos[0]);
                            if (sPos.Length >= 2)
                            {
                                m_nCurDataItem.nDesOff2 = Convert.ToInt32(sPos[1]);
                            }
                        }
                    }
                    else if (m_nCurDataItem.nProtocol == 4)
                    {
                        // Protocol 4 uses the same "offset.bit" form without a DB number. The
                        // parts are converted before the count is checked, so "1.2.x" fails on
                        // neither conversion but is then refused by the length test.
                        sPos = txtSourcePos.Text.Split('.');
                        m_nCurDataItem.nDesOff = Convert.ToInt32(sPos[0]);
                        if (sPos.Length >= 2)
                        {
                            m_nCurDataItem.nDesOff2 = Convert.ToInt32(sPos[1]);
                        }
                        if (sPos.Length > 2)
                        {
                            MessageBox.Show("目标数据偏移填写错误。");
                            return false;
                        }
                    }
                    else if (m_nCurDataItem.nProtocol == 6 && m_nCurDataItem.nDesType == 0)
                    {
                        // For protocol 6 with destination type 0 the offset is typed in
                        // hexadecimal. For example, "1F" becomes 31.
                        m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text, 16);
                    }
                    else if (m_nCurDataItem.nProtocol == 5 && m_nCurDataItem.nDesType <= 2)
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
                    // The source offset here is always plain decimal, whatever the protocol.
                    m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                    // For data type 0 the last local register, offset plus count minus one, may
                    // not pass 9999. For example, offset 9990 with 10 items ends at 9999 and
                    // passes, while 11 items end at 10000 and fail.
                    if (m_nCurDataItem.nDataType == 0 && (m_nCurDataItem.nDataOff + m_nCurDataItem.nNumber - 1) > 9999)
                    {
                        MessageBox.Show("写入本地4XXXX，网关PLC数据长度最大为9999，当前超出范围。");
                        return false;
                    }
                    // A non-zero destination bit offset survives these two checks only when the
                    // mode is 0 and the data type is 1. Mode 1 refuses it for every data type.
                    if (m_nCurDataItem.nDataType != 1)
                    {
                        if (m_nCurDataItem.nDesOff2 > 0 && m_ComItem.nMode == 0)
                        {
                            MessageBox.Show("写入字数据时，目标寄存器位偏移必须从0起始。");
                            return false;
                        }
                    }
                    if (m_nCurDataItem.nDesOff2 > 0 && m_ComItem.nMode == 1)
                    {
                        MessageBox.Show("写入字数据时，目标寄存器位偏移必须从0起始。");
                        return false;
                    }
                    // In mode 1 with data type 1 the count must be a multiple of 16. For example,
                    // 32 passes and 20 fails.
                    if (m_nCurDataItem.nDataType == 1 && (m_nCurDataItem.nNumber % 16) != 0 && m_ComItem.nMode == 1)
                    {
                        MessageBox.Show("从模式下，写入位数据时，数据个数为16的倍数。");
                        return false;
                    }

                    // Zero and negative source offsets are refused on this path. The shared check
                    // near the end refuses only negatives for the other path.
                    if (m_nCurDataItem.nDataOff <= 0)
                    {
                        MessageBox.Show("源数据偏移填写错误。");
                        return false;
                    }

                    // Protocol 3 needs a destination offset from 1 to 65535. Every other protocol
                    // only needs it to be non-negative (the next check).
                    if (m_nCurDataItem.nProtocol == 3)
                    {
                        if ((m_nCurDataItem.nDesOff <= 0) || (m_nCurDataItem.nDesOff) > 65535)
                        {
                            MessageBox.Show("目标数据偏移填写错误。");
                            return false;
                        }
                    }

                    if (m_nCurDataItem.nDesOff < 0)
                    {
                        MessageBox.Show("目标数据偏移填写错误。");
                        return false;
                    }
                    // For protocols 0 and 1 with destination type 0, the decimal digits the user
                    // typed are re-read as base 8. For example, 20 becomes 16, which is a multiple
                    // of 16 and passes the check below. A typed 18 throws a FormatException
                    // because 8 is not an octal digit.
                    nTemp = m_nCurDataItem.nDesOff;
                    if (m_nCurDataItem.nProtocol <= 1 && m_nCurDataItem.nDesType == 0)
                    {
                        nTemp = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8);
                    }
                    // These alignment and size rules run for every data type except 1, and for
                    // data type 1 as well when the mode is 1.
                    if (m_nCurDataItem.nDataType != 1 || m_ComItem.nMode == 1)
                    {
                        switch (m_nCurDataItem.nProtocol)
                        {
                            case 3:
                                // For protocol 3 with destination type 0, the offset must be one
                                // more than a multiple of 16. For example, 1, 17 and 33 pass,
                                // while 16 fails.
                                if (m_nCurDataItem.nDesType < 1 && (nTemp % 16) != 1)
                                {
                                    MessageBox.Show("MODBUSRTU协议写入字数据时，目标位寄存器偏移必须为16倍数+1起始。");
                                    return false;
                                }
                                break;
                            case 9:
                                // Bits are packed 32 to a register and words 2 to a register. For
                                // example, 40 bits need (40+31)/32 = 2 registers and pass, 65 bits
                                // need 3 and fail, and 5 words need 3 and fail.
                                if (m_nCurDataItem.nDataType == 1)
                                {
                                    nRegNum = (m_nCurDataItem.nNumber + 31) / 32;
                                }
                                else
                                {
                                    nRegNum = (m_nCurDataItem.nNumber + 1) / 2;
                                }
                                if (nRegNum > 2)
                                {
                                    MessageBox.Show("欧姆龙CompoWayF协议操作元素数量范围为0~2。");
                                    return false;
                                }
                                break;
                            case 0:
                            case 1:
                                // For protocols 0, 1 and 6 with destination type 0 or 1, the
                                // offset (octal-converted for 0 and 1) must be a multiple of 16.
                                if (m_nCurDataItem.nDesType <= 1)
                                {
                                    if ((nTemp % 16) > 0)
                                    {
                                        MessageBox.Show("三菱协议写入字数据时，目标位寄存器偏移必须为16倍数起始。");
                                        return false;
                                    }
                                }
                                break;
                            case 6:
                                if (m_nCurDataItem.nDesType <= 1)
                                {
                                    if ((nTemp % 16) > 0)
                                    {
                                        MessageBox.Show("三菱MC协议写入字数据时，目标位寄存器偏移必须为16倍数起始。");
                                        return false;
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Second path: the data position comes from txtDataPos, and txtSourcePos is
                    // read only when the cloud type is 1. When the cloud type is not 1, nDesOff
                    // keeps whatever value the item already held. nBitFlag is 1 lower when the
                    // frame type is 1 and the mode is 2. Protocols with no case here keep nBitFlag
                    // at 0.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 2:
                        case 10:
                        case 11:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 1;
                            }
                            else
                            {
                                nBitFlag = 2;
                            }
                            break;
                        case 5:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 2;
                            }
                            else
                            {
                                nBitFlag = 3;
                            }
                            break;
                        case 6:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 0;
                            }
                            else
                            {
                                nBitFlag = 1;
                            }
                            // For protocol 6, data type 9 is the one these count rules cover. With
                            // cloud type 0 and destination type 0 the count must be a multiple of
                            // 32; otherwise any destination type except 2 needs an even count.
                            // Because of the else-if, a count of 32 on the first condition still
                            // reaches the second test and passes it.
                            if (m_nCurDataItem.nDataType == 9)//C200后操作类型为双字，需要禁止设置
                            {
                                if (m_nCurDataItem.nCloudType == 0 && m_nCurDataItem.nDesType == 0 && (m_nCurDataItem.nNumber % 32 != 0))
                                {
                                    MessageBox.Show("三菱协议C200类型变量不支持16位操作。");
                                    return false;
                                }
                                else if (m_nCurDataItem.nDesType != 2 && (m_nCurDataItem.nNumber % 2 != 0))
                                {
                                    MessageBox.Show("三菱协议C200类型变量不支持16位操作。");
                                    return false;
                                }
                            }
                            break;
                        case 0:
                        case 1:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 1;
                            }
                            else
                            {
                                nBitFlag = 2;
                            }
                            // The same count rule as protocol 6 applies for protocols 0 and 1, but
                            // it keys on data type 6.
                            if (m_nCurDataItem.nDataType == 6)//C200后操作类型为双字，需要禁止设置
                            {
                                if (m_nCurDataItem.nCloudType == 0 && m_nCurDataItem.nDesType == 0 && (m_nCurDataItem.nNumber % 32 != 0))
                                {
                                    MessageBox.Show("三菱协议C200类型变量不支持16位操作。");
                                    return false;
                                }
                                else if (m_nCurDataItem.nDesType != 2 && (m_nCurDataItem.nNumber % 2 != 0))
                                {
                                    MessageBox.Show("三菱协议C200类型变量不支持16位操作。");
                                    return false;
                                }
                            }
                            break;
                    }
                    // nOffBitFlag = 1 marks bit-sized entries for the multiple-of-16 count checks
                    // that follow.
                    if (m_nCurDataItem.nDesType == 0 && m_nCurDataItem.nCloudType == 0)
                    {
                        nOffBitFlag = 1;
                    }
                    else if (m_nCurDataItem.nCloudType == 1)
                    {
                        // For cloud type 1 the local gateway offset must be at least 1, and offset
                        // plus count minus one must stay within 9999. For example, 9995 with 5
                        // items ends at 9999 and passes.
                        m_nCurDataItem.nDesOff = Convert.ToInt32(txtSourcePos.Text);
                        if (m_nCurDataItem.nDesOff <= 0 || ((m_nCurDataItem.nDesOff + m_nCurDataItem.nNumber - 1) > 9999))
                        {
                            MessageBox.Show("本地存储的网关数据偏移填写错误。");
                            return false;
                        }
                    }
                    if (m_nCurDataItem.nProtocol == 2 || m_nCurDataItem.nProtocol == 10)
                    {
                        // DB and word data types are found as nBitFlag + 2 and nBitFlag + 1. With
                        // nBitFlag 2, data types 4 (protocols 2 and 10) and 3 (protocol 11) are
                        // refused.
                        if (m_nCurDataItem.nDataType == nBitFlag + 2)
                        {
                            MessageBox.Show("西门子PPI协议没有DB变量。");
                            return false;
                        }
                    }
                    if (m_nCurDataItem.nProtocol == 11)
                    {
                        if (m_nCurDataItem.nDataType == nBitFlag + 1)
                        {
                            MessageBox.Show("西门子MPI协议没有VW变量。");
                            return false;
                        }
                    }
                    if (m_nCurDataItem.nProtocol == 2 || m_nCurDataItem.nProtocol == 10 || m_nCurDataItem.nProtocol == 11)
                    {
                        // The parsing here follows the first path's destination parsing, but it
                        // fills nDataDBNo, nDataOff and nDataOff2 from txtDataPos. Afterwards any
                        // non-zero bit part is refused, so bit data must start at bit 0.
                        sPos = txtDataPos.Text.Split('.');
                        if (m_nCurDataItem.nDataType == nBitFlag + 2)
                        {
                            if (sPos.Length < 2 || sPos.Length > 3)
                            {
                                MessageBox.Show("目标数据偏移填写错误。");
                                return false;
                            }
                            m_nCurDataItem.nDataDBNo = Convert.ToInt32(sPos[0]);
                            m_nCurDataItem.nDataOff = Convert.ToInt32(sPos[1]);
                            m_nCurDataItem.nDataOff2 = 0;
                            if (sPos.Length >= 3)
                            {
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(sPos[2]);
                            }
                        }
                        else
                        {
                            if (sPos.Length > 2)
                            {
                                MessageBox.Show("目标数据偏移填写错误。");
                                return false;
                            }
                            m_nCurDataItem.nDataOff = Convert.ToInt32(sPos[0]);
                            if (sPos.Length >= 2)
                            {
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(sPos[1]);
                            }
                        }
                        if (m_nCurDataItem.nDataOff2 > 0)
                        {
                            MessageBox.Show("位变量偏移不是从0开始，填写错误。");
                            return false;
                        }
                    }
                    else if (m_nCurDataItem.nProtocol == 5 && m_nCurDataItem.nDataType <= nBitFlag)
                    {
                        m_nCurDataItem.nDataOff = 0;
                        m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(txtDataPos.Text.Length - 1, 1), 16);
                        if (txtDataPos.Text.Length > 1)
                        {
                            m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0, txtDataPos.Text.Length - 1));
                        }
                        if (m_nCurDataItem.nDataOff2 > 0)
                        {
                            MessageBox.Show("位变量偏移不是从0开始，填写错误。");
                            return false;
                        }
                    }
                    else if (m_nCurDataItem.nProtocol == 4)
                    {
                        // For protocol 4, "offset.bit" is parsed and a non-zero bit is refused
                        // before more than two parts are refused.
                        sPos = txtDataPos.Text.Split('.');
                        m_nCurDataItem.nDataOff = Convert.ToInt32(sPos[0]);
                        if (sPos.Length > 1)
                        {
                            m_nCurDataItem.nDataOff2 = Convert.ToInt32(sPos[1]);
                        }
                        if (m_nCurDataItem.nDataOff2 > 0)
                        {
                            MessageBox.Show("位变量偏移不是从0开始，填写错误。");
                            return false;
                        }
                        if (sPos.Length > 2)
                        {
                            MessageBox.Show("目标数据偏移填写错误。");
                            return false;
                        }
                    }
                    else if (m_nCurDataItem.nProtocol == 6 && m_nCurDataItem.nDataType <= nBitFlag)
                    {
                        // For protocol 6 with bit data types, the source offset is typed in
                        // hexadecimal.
                        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text, 16);
                    }
                    else
                    {
                        m_nCurDataItem.nDataOff = Convert.ToInt32(txtDataPos.Text);
                    }
                    // Bit-sized entries need a count that is a multiple of 16. This check runs
                    // before protocol 0 reuses nOffBitFlag as a count below.
                    if (nOffBitFlag == 1 && (m_nCurDataItem.nNumber % 16) != 0)
                    {
                        MessageBox.Show("位变量数据个数只能填写16倍数，填写错误。");
                        return false;
                    }
                    if (m_nCurDataItem.nNumber <= 0)
                    {
                        MessageBox.Show("数据个数只能填写大于0的数值。");
                        return false;
                    }
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 3:
                            // For protocol 3, nBitFlag is recomputed one lower than the other
                            // protocols use (0 or 1).
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 0;
                            }
                            else
                            {
                                nBitFlag = 1;
                            }
                            // For protocol 3, destination type 2 allows at most 45 items.
                            // Destination type 1, or cloud type 1, allows at most 90.
                            if (m_nCurDataItem.nDesType == 2)
                            {
                                if (m_nCurDataItem.nNumber > 45)
                                {
                                    MessageBox.Show("数据长度设置超出范围，Modbus Rtu双字软元件最大读取45个。");
                                    return false;
                                }
                            }
                            else if (m_nCurDataItem.nDesType == 1 || m_nCurDataItem.nCloudType == 1)
                            {
                                if (m_nCurDataItem.nNumber > 90)
                                {
                                    MessageBox.Show("数据长度设置超出范围，Modbus Rtu字软元件最大读取90个。");
                                    return false;
                                }
                            }
                            // Bit source offsets must be one more than a multiple of 16. The last
                            // offset, offset plus count minus one, may not pass 65535. For
                            // example, offset 65530 with 6 items ends at 65535 and passes.
                            if (m_nCurDataItem.nDataType <= nBitFlag && (m_nCurDataItem.nDataOff % 16) != 1)
                            {
                                MessageBox.Show("位变量源数据偏移只能填写16倍数加1，填写错误。");
                                return false;
                            }
                            if ((m_nCurDataItem.nDataOff + m_nCurDataItem.nNumber - 1) > 65535)
                            {
                                MessageBox.Show("数据偏移设置超出范围，Modbus Rtu软元件最大偏移为65535。");
                                return false;
                            }
                            break;
                        case 0:
                        case 1:
                        case 6:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 1;
                            }
                            else
                            {
                                nBitFlag = 2;
                            }
                            // For protocol 0, nOffBitFlag becomes the number of PLC elements the
                            // request covers. Data type nBitFlag+3 limits offset + elements - 1 to
                            // 199, and nBitFlag+4 limits it to 55.
                            if (m_nCurDataItem.nProtocol == 0)
                            {
                                nOffBitFlag = 0;
                                if (m_nCurDataItem.nDataType == nBitFlag + 3)
                                {
                                    if (m_nCurDataItem.nDesType == 1 || m_nCurDataItem.nCloudType == 1)
                                    {
                                        nOffBitFlag = m_nCurDataItem.nNumber;
                                    }
                                    else if (m_nCurDataItem.nDesType == 0)
                                    {
                                        // Counting differs by destination type: 16 bits make one
                                        // element, type 1 or cloud 1 counts items one to one, and
                                        // other types count double. For example, offset 190 with
                                        // 160 bits gives 10 elements, ending at 199, which passes.
                                        nOffBitFlag = (m_nCurDataItem.nNumber + 15) / 16;
                                    }
                                    else
                                    {
                                        nOffBitFlag = m_nCurDataItem.nNumber * 2;
                                    }
                                    if ((m_nCurDataItem.nDataOff + nOffBitFlag - 1) >= 200)
                                    {
                                        MessageBox.Show("三菱编程口协议C类型变量偏移+个数不能超出199。");
                                        return false;
                                    }
                                }
                                if (m_nCurDataItem.nDataType == nBitFlag + 4)
                                {
                                    if (m_nCurDataItem.nDesType == 1 || m_nCurDataItem.nCloudType == 1)
                                    {
                                        // Here word items pair into one element, 32 bits make one
                                        // element, and other types count one to one. For example,
                                        // offset 50 with 12 words gives 6 elements, ending at 55,
                                        // which passes.
                                        nOffBitFlag = (m_nCurDataItem.nNumber + 1) / 2;
                                    }
                                    else if (m_nCurDataItem.nDesType == 0)
                                    {
                                        nOffBitFlag = (m_nCurDataItem.nNumber + 31) / 32;
                                    }
                                    else
                                    {
                                        nOffBitFlag = m_nCurDataItem.nNumber;
                                    }

                                    if ((m_nCurDataItem.nDataOff + nOffBitFlag - 1) >= 56)
                                    {
                                        MessageBox.Show("三菱编程口协议C200类型变量偏移+个数不能超出55。");
                                        return false;
                                    }
                                }
                            }
                            // For protocols 0, 1 and 6 the maximum count depends on the
                            // destination type and on whether the data type is above nBitFlag. The
                            // caps are 32 or 16 for type 2, 64 or 32 for type 1, and 512
                            // otherwise.
                            if (m_nCurDataItem.nDesType == 2)
                            {
                                if (m_nCurDataItem.nDataType > nBitFlag && m_nCurDataItem.nNumber > 32)
                                {
                                    MessageBox.Show("数据长度设置超出范围，三菱PLC双字软元件最大读取32个。");
                                    return false;
                                }
                                else if (m_nCurDataItem.nDataType <= nBitFlag && m_nCurDataItem.nNumber > 16)
                                {
                                    MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                    return false;
                                }
                            }
                            else if (m_nCurDataItem.nDesType == 1)
                            {
                                if (m_nCurDataItem.nDataType > nBitFlag && m_nCurDataItem.nNumber > 64)
                                {
                                    MessageBox.Show("数据长度设置超出范围，三菱PLC字软元件最大读取64个。");
                                    return false;
                                }
                                else if (m_nCurDataItem.nDataType <= nBitFlag && m_nCurDataItem.nNumber > 32)
                                {
                                    MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                    return false;
                                }
                            }
                            else if (m_nCurDataItem.nNumber > 512)
                            {
                                MessageBox.Show("数据长度设置超出范围，三菱PLC位软元件最大读取512个。");
                                return false;
                            }
                            // For data types strictly below nBitFlag, the source offset must be a
                            // multiple of 16. For protocols 0 and 1 it is first re-read as octal;
                            // for example, a typed 20 becomes 16 and passes. Protocol 6 compares
                            // the decimal value.
                            nTemp = m_nCurDataItem.nDataOff;
                            if (m_nCurDataItem.nDataType < nBitFlag && m_nCurDataItem.nProtocol <= 1)
                            {
                                nTemp = Convert.ToInt32(m_nCurDataItem.nDataOff.ToString(), 8);
                            }
                            if (m_nCurDataItem.nDataType < nBitFlag && (nTemp % 16) != 0)
                            {
                                MessageBox.Show("位变量源数据偏移只能填写16倍数，填写错误。");
                                return false;
                            }
                            break;
                        case 2:
                        case 10:
                        case 11:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 1;
                            }
                            else
                            {
                                nBitFlag = 2;
                            }
                            // For protocols 2, 10 and 11, word reads (destination type 1) are
                            // capped at 90, and bit data types must not carry a bit offset.
                            if (m_nCurDataItem.nDesType == 1 && m_nCurDataItem.nNumber > 90)
                            {
                                MessageBox.Show("数据长度设置超出范围，西门子PLC字软元件最大读取90个。");
                                return false;
                            }
                            if ((m_nCurDataItem.nDataType <= nBitFlag) && m_nCurDataItem.nDataOff2 > 0)
                            {
                                MessageBox.Show("位变量源数据偏移只能填写16倍数，填写错误。");
                                return false;
                            }
                            break;
                        case 4:
                            // For protocol 4, nOffBitFlag is still the 0 or 1 flag here, so
                            // bit-sized entries need a multiple of 16. Destination types 1 and 2
                            // cap at 30 and 15 items.
                            if (nOffBitFlag == 1 && (m_nCurDataItem.nNumber % 16) > 0)
                            {
                                MessageBox.Show("欧姆龙Fins位软元件数据长度只能设置为16的倍数。");
                                return false;
                            }
                            if ((m_nCurDataItem.nNumber > 30 && m_nCurDataItem.nDesType == 1) || (m_nCurDataItem.nNumber > 15 && m_nCurDataItem.nDesType == 2))
                            {
                                MessageBox.Show("数据长度设置超出范围，欧姆龙Fins字软元件最大读取30个字。");
                                return false;
                            }
                            break;
                        case 7:
                            if (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 2)
                            {
                                nBitFlag = 1;
                            }
                            else
                            {
                                nBitFlag = 2;
                            }
                            // For protocol 7 the caps depend on the destination type. Type 0
                            // allows 256 items unless the cloud type is 1, which then uses type
                            // 1's caps: 16 for bit data types and 64 overall. Type 2 halves these
                            // to 8 and 32.
                            switch (m_nCurDataItem.nDesType)
                            {
                                case 0:
                                    if (m_nCurDataItem.nCloudType == 1)
                                    {
                                        if (m_nCurDataItem.nDataType <= nBitFlag && m_nCurDataItem.nNumber > 16)
                                        {
                                            MessageBox.Show("数据长度设置超出范围，位寄存器单次操作范围为1~256点。");
                                            return false;
                                        }
                                        if (m_nCurDataItem.nNumber > 64)
                                        {
                                            MessageBox.Show("数据长度设置超出范围，字寄存器单次操作范围为1~64Word。");
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        if (m_nCurDataItem.nNumber > 256)
                                        {
                                            MessageBox.Show("数据长度设置超出范围，位寄存器单次操作范围为1~256点。");
                                            return false;
                                        }
                                    }
                                    break;
                                case 1:
                                    if (m_nCurDataItem.nDataType <= nBitFlag && m_nCurDataItem.nNumber > 16)
                                    {
                                        MessageBox.Show("数据长度设置超出范围，位寄存器单次操作范围为1~256点。");
                                        return false;
                                    }
                                    if (m_nCurDataItem.nNumber > 64)
                                    {
                                        MessageBox.Show("数据长度设置超出范围，字寄存器单次操作范围为1~64Word。");
                                        return false;
                                    }
                                    break;
                                case 2:
                                    if (m_nCurDataItem.nDataType <= nBitFlag && m_nCurDataItem.nNumber > 8)
                                    {
                                        MessageBox.Show("数据长度设置超出范围，位寄存器单次操作范围为1~256点。");
                                        return false;
                                    }
                                    if (m_nCurDataItem.nNumber > 32)
                                    {
                                        MessageBox.Show("数据长度设置超出范围，字寄存器单次操作范围为1~64Word。");
                                        return false;
                                    }
                                    break;
                            }
                            break;
                        case 5:
                            // For protocol 5, the parsed bit offset must be a multiple of 16. When
                            // it was not parsed it is still the 0 set at the start.
                            if ((m_nCurDataItem.nDataOff2 % 16) != 0)
                            {
                                MessageBox.Show("位变量源数据偏移只能填写16倍数，填写错误。");
                                return false;
                            }
                            break;
                        case 9:
                            // For protocol 9 the register count follows the destination type: 32
                            // bits per register for bit-sized entries, one per item for type 2,
                            // and two words per register otherwise. For example, 3 items of type 2
                            // need 3 registers and fail.
                            if (m_nCurDataItem.nDesType == 0 && m_nCurDataItem.nCloudType == 0)
                            {
                                nRegNum = (m_nCurDataItem.nNumber + 31) / 32;
                            }
                            else if (m_nCurDataItem.nDesType == 2)
                            {
                                nRegNum = m_nCurDataItem.nNumber;
                            }
                            else
                            {
                                nRegNum = (m_nCurDataItem.nNumber + 1) / 2;
                            }
                            if (nRegNum > 2)
                            {
                                MessageBox.Show("欧姆龙CompoWayF协议操作元素数量范围为0~2。");
                                return false;
                            }
                            break;
                        case 12:
                            // For protocol 12, each data type has its own offset alignment. Data
                            // type 7 needs a multiple of 4, and types 6 and 8 need a multiple of 2
                            // with no type 2 destination. Type 1 is unchecked, and all others
                            // refuse destination type 2.
                            switch (m_nCurDataItem.nDataType)
                            {
                                case 1:
                                    break;
                                case 7:
                                    if ((m_nCurDataItem.nDataOff % 4) != 0)
                                    {
                                        MessageBox.Show("ES660协议计数器的监控值偏移必须为4的倍数。");
                                        return false;
                                    }
                                    break;
                                case 6:
                                case 8:
                                    if ((m_nCurDataItem.nDataOff % 2) != 0)
                                    {
                                        MessageBox.Show("ES660协时间和温度的监控值偏移必须为2的倍数。");
                                        return false;
                                    }
                                    if (m_nCurDataItem.nDesType == 2)
                                    {
                                        MessageBox.Show("ES660协议时间和温度的监控值1次只能读取1个16位数据。");
                                        return false;
                                    }
                                    break;
                                default:
                                    if (m_nCurDataItem.nDesType == 2)
                                    {
                                        MessageBox.Show("ES660协议工艺参数设定值1次只能读取1个16位数据。");
                                        return false;
                                    }
                                    break;
                            }
                            break;
                    }
                }
                // These settings are read on both paths. The station address is parsed and kept
                // within 0 to 255 only when m_nSationFlag is 1; otherwise nStation is left as it
                // was.
                m_nCurDataItem.nDelayTime = Convert.ToInt32(txtDelayTime.Text);
                m_nCurDataItem.nFrameTimeout = Convert.ToInt32(txtFrameTimeout.Text);
                if (m_nSationFlag == 1)
                {
                    m_nCurDataItem.nStation = Convert.ToInt32(txtStation.Text);
                    if (m_nCurDataItem.nStation < 0 || m_nCurDataItem.nStation > 255)
                    {
                        MessageBox.Show("站地址填写错误");
                        return false;
                    }
                }
                // Final source-offset rule: protocol 3 needs an offset of at least 1, and every
                // other protocol allows 0.
                if (m_nCurDataItem.nDataOff <= 0 && m_nCurDataItem.nProtocol == 3)
                {
                    MessageBox.Show("源数据偏移填写错误。");
                    return false;
                }
                if (m_nCurDataItem.nDataOff < 0)
                {
                    MessageBox.Show("源数据偏移填写错误。");
                    return false;
                }
            }
            catch (Exception oExp)
            {
                MessageBox.Show(oExp.Message);
                return false;
            }
            // Reached only when no rule rejected the input, with m_nCurDataItem fully updated.
            return true;
        }
    }
}
