/*
 * Builds the Fatek frame templates for one FrameDataItem and appends them, one DataInfo per frame
 * byte, to m_SendAttrList and m_RcvAttrList. The send and reply headers are first assembled as hex
 * text, two hex digits per byte. The send header holds a start byte, the station, a two-byte
 * command code, a count, a device-type field and a zero-padded address, each written as ASCII
 * characters; the reply header stops after one status byte. Next come byteLen data placeholders on
 * one side, two checksum slots on each side and a one-byte terminator. The method writes the frame
 * layout back onto item and reads port settings through the shared m_ComItem field, which it
 * reassigns on every call.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace EBOX
{
    public partial class ComStandardPro : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Only appends to the two attribute lists; nAttrNum restarts at 0 for each call, so the
        /// numbers are positions within this item's frame, not within the whole list.
        /// </summary>
        public void UpdateFatekProtocol(FrameDataItem item)
        {
            byte[] bytes = new byte[4];
            // count is the number written into the header's count field; byteLen is the number of
            // data slots, one per ASCII character of payload.
            int count = 0;
            int byteLen = 0;
            int rcvAttrNum = 0;
            int sendAttrNum = 0;
            int startAttrNum = 0;
            int dataType = 0;
            int dataOff = 0;
            string address = "";
            string value = "";
            string sendTop = "";
            string rcvTop = "";
            string deviceType = "";
            string notes = "";
            string[] sendNotes = new string[50];
            string[] endNotes = new string[50];
            string[] rcvNotes = new string[50];
            try
            {
                DataInfo sendInfo = new DataInfo();
                DataInfo rcvInfo = new DataInfo();
                // The port entry is picked by item.nCOMType, and its nMode chooses the branch
                // below together with item.nStatus; an index outside m_AllCOMItem throws and ends
                // in the catch.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                // Splitting gives 23 labels indexed by send-header byte position: 0 start, 1–2
                // station, 3–4 command code, 5–6 count, 7 device type, 8–14 address, then blanks;
                // a send header longer than 23 bytes would make sendNotes[topIndex] throw.
                notes = "起始,站号,站号,命令码,命令码,个数,个数,元件类型,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,,,,,,,,";
                sendNotes = notes.Split(new char[]
                {
                    ','
                });
                // Gives 20 reply labels: positions 0–4 as in the send header, 5 error code, 6–10
                // data, then blanks; the reply header built here uses only positions 0–5.
                notes = "起始,站号,站号,命令码,命令码,错误码,数据,数据,数据,数据,数据,,,,,,,,,";
                rcvNotes = notes.Split(new char[]
                {
                    ','
                });
                // Both headers are kept as hex text, two digits per frame byte, and start with the
                // same start byte.
                sendTop = "02";
                rcvTop = "02";
                Encoding ascii = Encoding.ASCII;
                int station = item.nStation;
                // The station is formatted as two hex digits and each ASCII character becomes one
                // frame byte, e.g. station 1 gives "01", bytes 0x30 0x31, appended as "3031"; only
                // the first two characters are copied, so a station above 0xFF loses its last
                // digit.
                bytes = ascii.GetBytes(station.ToString("X2"));
                for (int i = 0; i < 2; i++)
                {
                    sendTop += bytes[i].ToString("X2");
                    rcvTop += bytes[i].ToString("X2");
                }

                // The reply checksum type and start and both terminators are fixed here; the send
                // checksum type is fixed further down.
                item.nRcvECCType = 3;
                item.nRcvECCStart = 0;
                item.sRcvDataEnd = "03";
                item.sDataEnd = "03";
                item.nCopyFlags = 1;
                // With nStatus 0 the data slots go into the reply list (see the end of the
                // method); in mode 1 the address comes from the destination fields and nDataType
                // picks the count, otherwise the address comes from nDataOff and nDesType picks
                // the count.
                if (item.nStatus == 0)
                {
                    if (m_ComItem.nMode == 1)
                    {
                        // Y and M addresses get four digits, R and D five, e.g. nDesOff 12 gives
                        // "0012" or "00012"; an nDesType outside 0–3 leaves address and deviceType
                        // empty, so those header bytes are simply absent.
                        switch (item.nDesType)
                        {
                            case 0:

                                address = item.nDesOff.ToString("D4");
                                deviceType = "Y";
                                break;
                            case 1:
                                address = item.nDesOff.ToString("D4");
                                deviceType = "M";
                                break;
                            case 2:
                                address = item.nDesOff.ToString("D5");
                                deviceType = "R";
                                break;
                            case 3:
                                address = item.nDesOff.ToString("D5");
                                deviceType = "D";
                                break;
                        }
                        switch (item.nDataType)
                        {
                            case 1:
                                // A count that is a multiple of 16, including 0, is sent as 16-bit
                                // words with four hex characters each: nNumber 32 gives count 2
                                // and byteLen 8; any other count is sent as single bits, count =
                                // byteLen = nNumber, with the other command code.
                                if (item.nNumber % 16 <= 0)
                                {
                                    count = (item.nNumber + 15) / 16;
                                    byteLen = count * 2;
                                    byteLen *= 2;
                                    sendTop += "3436";
                                    rcvTop += "3436";
                                    // The W prefix makes deviceType two characters, so header byte
                                    // 8 becomes a second type byte; relabelling sendNotes[8] keeps
                                    // the remaining address labels on positions 9 onward.
                                    if (item.nDesType < 2)
                                    {
                                        deviceType = "W" + deviceType;
                                        sendNotes[8] = "元件类型";
                                    }
                                    break;
                                }
                                count = item.nNumber;
                                byteLen = count;
                                sendTop += "3434";
                                rcvTop += "3434";
                                break;
                            // nDataType 0 and 2 treat every item as one word of four hex
                            // characters; an nDataType outside 0–2 leaves count and byteLen at 0
                            // and appends no command code, which shortens the header by two bytes.
                            case 0:
                            case 2:
                                sendTop += "3436";
                                rcvTop += "3436";
                                count = item.nNumber;
                                byteLen = item.nNumber * 2;
                                byteLen *= 2;
                                if (item.nDesType < 2)
                                {
                                    deviceType = "W" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Address comes from nDataOff; codes 0–6 map to X, Y, M, R, D, T, C, with
                        // only R and D padded to five digits.
                        switch (item.nDataType)
                        {
                            case 0:
                                address = item.nDataOff.ToString("D4");
                                deviceType = "X";
                                break;
                            case 1:
                                address = item.nDataOff.ToString("D4");
                                deviceType = "Y";
                                break;
                            case 2:
                                address = item.nDataOff.ToString("D4");
                                deviceType = "M";
                                break;
                            case 3:
                                address = item.nDataOff.ToString("D5");
                                deviceType = "R";
                                break;
                            case 4:
                                address = item.nDataOff.ToString("D5");
                                deviceType = "D";
                                break;
                            case 5:
                                address = item.nDataOff.ToString("D4");
                                deviceType = "T";
                                break;
                            case 6:
                                address = item.nDataOff.ToString("D4");
                                deviceType = "C";
                                break;
                        }
                        // nDesType picks the element width: 0 is bits (packed into words when the
                        // count is a multiple of 16, or always words when nCloudType is nonzero),
                        // 1 is 16-bit words, 2 is 32-bit values.
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    if (item.nNumber % 16 <= 0)
                                    {
                                        sendTop += "3436";
                                        rcvTop += "3436";
                                         count = (item.nNumber + 15) / 16;
                                        byteLen = count * 2;
                                        byteLen *= 2;
                                        // Codes below 3 (X, Y, M) get the W prefix and codes above
                                        // 4 (T, C) get R; R and D (3 and 4) keep their single
                                        // letter, so sendNotes[8] stays an address label for them.
                                        if (item.nDataType < 3)
                                        {
                                            deviceType = "W" + deviceType;
                                            sendNotes[8] = "元件类型";
                                            break;
                                        }
                                        if (item.nDataType > 4)
                                        {
                                            deviceType = "R" + deviceType;
                                            sendNotes[8] = "元件类型";
                                            break;
                                        }
                                        break;
                                    }
                                    count = item.nNumber;
                                    byteLen = count;
                                    sendTop += "3434";
                                    rcvTop += "3434";
                                    break;
                                }
                                else
                                {
                                    sendTop += "3436";
                                    rcvTop += "3436";
                                    count = item.nNumber;
                                    byteLen = count * 2;
                                    byteLen *= 2;
                                    if (item.nDataType < 3)
                                    {
                                        deviceType = "W" + deviceType;
                                        sendNotes[8] = "元件类型";
                                        break;
                                    }
                                    if (item.nDataType > 4)
                                    {
                                        deviceType = "R" + deviceType;
                                        sendNotes[8] = "元件类型";
                                        break;
                                    }
                                    break;
                                }
                            case 1:
                                sendTop += "3436";
                                rcvTop += "3436";
                                count = item.nNumber;
                                byteLen = count * 2;
                                byteLen *= 2;
                                if (item.nDataType < 3)
                                {
                                    deviceType = "W" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                if (item.nDataType > 4)
                                {
                                    deviceType = "R" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                break;
                            case 2:
                                sendTop += "3436";
                                rcvTop += "3436";
                                count = item.nNumber;
                                // 32-bit values take eight hex characters each, e.g. nNumber 2
                                // gives byteLen 16; "DW" or "DR" makes a three-character type
                                // field over positions 7–9, hence both labels 8 and 9, while R and
                                // D get only "D" and a two-character field.
                                byteLen = item.nNumber * 4;
                                byteLen *= 2;
                                if (item.nDataType < 3)
                                {
                                    deviceType = "DW" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    sendNotes[9] = "元件类型";
                                    break;
                                }
                                if (item.nDataType > 4)
                                {
                                    deviceType = "DR" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    sendNotes[9] = "元件类型";
                                    break;
                                }
                                deviceType = "D" + deviceType;
                                sendNotes[8] = "元件类型";
                                break;
                        }
                    }
                }
                else if (m_ComItem.nMode == 1)
                {
                    switch (item.nDataType)
                    {
                        case 0:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "X";
                            break;
                        case 1:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "Y";
                            break;
                        case 2:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "M";
                            break;
                        case 3:
                            address = item.nDataOff.ToString("D5");
                            deviceType = "R";
                            break;
                        case 4:
                            address = item.nDataOff.ToString("D5");
                            deviceType = "D";
                            break;
                        case 5:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "T";
                            break;
                        case 6:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "C";
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                if (item.nNumber % 16 <= 0)
                                {
                                    sendTop += "3437";
                                    rcvTop += "3437";
                                    count = (item.nNumber + 15) / 16;
                                    byteLen = count * 2;
                                    byteLen *= 2;
                                    if (item.nDataType < 3)
                                    {
                                        deviceType = "W" + deviceType;
                                        sendNotes[8] = "元件类型";
                                        break;
                                    }
                                    if (item.nDataType > 4)
                                    {
                                        deviceType = "R" + deviceType;
                                        sendNotes[8] = "元件类型";
                                        break;
                                    }
                                    break;
                                }
                                else
                                {
                                    sendTop += "3435";
                                    rcvTop += "3435";
                                    count = item.nNumber;
                                    byteLen = count;
                                    break;
                                }
                            }
                            else
                            {
                                sendTop += "3437";
                                rcvTop += "3437";
                                count = item.nNumber;
                                byteLen = count * 2;
                                byteLen *= 2;
                                if (item.nDataType < 3)
                                {
                                    deviceType = "W" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                if (item.nDataType > 4)
                                {
                                    deviceType = "R" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                break;
                            }

                        case 1:
                            sendTop += "3437";
                            rcvTop += "3437";
                            count = item.nNumber;
                            byteLen = count * 2;
                            byteLen *= 2;
                            if (item.nDataType < 3)
                            {
                                deviceType = "W" + deviceType;
                                sendNotes[8] = "元件类型";
                                break;
                            }
                            if (item.nDataType > 4)
                            {
                                deviceType = "R" + deviceType;
                                sendNotes[8] = "元件类型";
                                break;
                            }
                            break;
                        case 2:
                            sendTop += "3437";
                            rcvTop += "3437";
                            count = item.nNumber;
                            byteLen = item.nNumber * 4;
                            byteLen *= 2;
                            if (item.nDataType < 3)
                            {
                                deviceType = "DW" + deviceType;
                                sendNotes[8] = "元件类型";
                                sendNotes[9] = "元件类型";
                                break;
                            }
                            if (item.nDataType > 4)
                            {
                                deviceType = "DR" + deviceType;
                                sendNotes[8] = "元件类型";
                                sendNotes[9] = "元件类型";
                                break;
                            }
                            deviceType = "D" + deviceType;
                            sendNotes[8] = "元件类型";
                            break;
                    }
                }
                else if (m_ComItem.nMode == 2)
                {
                    switch (item.nDataType)
                    {
                        case 0:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "Y";
                            break;
                        case 1:
                            address = item.nDataOff.ToString("D4");
                            deviceType = "M";
                            break;
                        case 2:
                            address = item.nDataOff.ToString("D5");
                            deviceType = "R";
                            break;
                        case 3:
                            address = item.nDataOff.ToString("D5");
                            deviceType = "D";
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                if (item.nNumber % 16 <= 0)
                                {
                                    sendTop += "3437";
                                    rcvTop += "3437";
                                    count = (item.nNumber + 15) / 16;
                                    byteLen = count * 2;
                                    byteLen *= 2;
                                    if (item.nDataType < 2)
                                    {
                                        deviceType = "W" + deviceType;
                                        sendNotes[8] = "元件类型";
                                        break;
                                    }
                                    break;
                                }
                                else
                                {
                                    sendTop += "3435";
                                    rcvTop += "3435";
                                    count = item.nNumber;
                                    byteLen = count;
                                    break;
                                }
                            }
                            else
                            {
                                sendTop += "3437";
                                rcvTop += "3437";
                                count = item.nNumber;
                                byteLen = count * 2;
                                byteLen *= 2;
                                if (item.nDataType < 2)
                                {
                                    deviceType = "W" + deviceType;
                                    sendNotes[8] = "元件类型";
                                    break;
                                }
                                break;
                            }

                        case 1:
                            sendTop += "3437";
                            rcvTop += "3437";
                            count = item.nNumber;
                            byteLen = count * 2;
                            byteLen *= 2;
                            if (item.nDataType < 2)
                            {
                                deviceType = "W" + deviceType;
                                sendNotes[8] = "元件类型";
                                break;
                            }
                            break;
                        case 2:
                            sendTop += "3437";
                            rcvTop += "3437";
                            count = item.nNumber;
                            byteLen = item.nNumber * 4;
                            byteLen *= 2;
                            if (item.nDataType < 2)
                            {
                                deviceType = "DW" + deviceType;
                                sendNotes[8] = "元件类型";
                                sendNotes[9] = "元件类型";
                                break;
                            }
                            deviceType = "D" + deviceType;
                            sendNotes[8] = "元件类型";
                            break;
                    }
                }
                else
                {
                    // The remaining modes mirror the nStatus 0, mode 1 branch: the address comes
                    // from the destination fields and nDataType picks the width, but with this
                    // branch's command codes; the test is inverted, so a count that is not a
                    // multiple of 16 is taken first.
                    switch (item.nDesType)
                    {
                        case 0:
                            address = item.nDesOff.ToString("D4");
                            deviceType = "Y";
                            break;
                        case 1:
                            address = item.nDesOff.ToString("D4");
                            deviceType = "M";
                            break;
                        case 2:
                            address = item.nDesOff.ToString("D5");
                            deviceType = "R";
                            break;
                        case 3:
                            address = item.nDesOff.ToString("D5");
                            deviceType = "D";
                            break;
                    }
                    switch (item.nDataType)
                    {
                    case 1:
                            if (item.nNumber % 16 > 0)
                            {
                                sendTop += "3435";
                                rcvTop += "3435";
                                count = item.nNumber;
                                byteLen = item.nNumber;
                            }
                            else
                            {
                                sendTop += "3437";
                                rcvTop += "3437";
                                count = (item.nNumber + 15) / 16;
                                byteLen = count * 2;
                                byteLen *= 2;
                                if (item.nDesType < 2)
                                {
                                    deviceType = "W" + deviceType;
                                    sendNotes[8] = "元件类型";
                                }
                            }
                            break;
                        case 0:
                        case 2:
                            sendTop += "3437";
                            rcvTop += "3437";
                            count = item.nNumber;
                            byteLen = count * 2;
                            byteLen *= 2;
                            if (item.nDesType < 2)
                            {
                                deviceType = "W" + deviceType;
                                sendNotes[8] = "元件类型";
                            }
                            break;
                    }
                }
                // The reply header gets one fixed byte at position 5, the error-code slot; it has
                // no count, type or address, so with a two-digit station it is six bytes long.
                rcvTop += "30";
                // The count is written as two ASCII hex digits, e.g. count 16 gives "10", appended
                // as "3130"; a count above 255 gives three digits and shifts every later send
                // label by one.
                bytes = Encoding.ASCII.GetBytes(count.ToString("X2"));
                int countIndex = 0;
                while (countIndex < bytes.Length)
                {
                    sendTop += bytes[countIndex].ToString("X2");
                    countIndex++;
                }
                bytes = Encoding.ASCII.GetBytes(deviceType);
                int typeIndex = 0;
                while (typeIndex < bytes.Length)
                {
                    sendTop += bytes[typeIndex].ToString("X2");
                    typeIndex++;
                }
                // Each address digit becomes one byte, e.g. "0012" is appended as "30303132".
                bytes = Encoding.ASCII.GetBytes(address);
                int addressIndex = 0;
                while (addressIndex < bytes.Length)
                {
                    sendTop += bytes[addressIndex].ToString("X2");
                    addressIndex++;
                }
                // For nStatus 0 or 1 with nMode 0, 1 or 2, this picks the type and offset the
                // header address did not use; other combinations fall to the destination fields.
                if (item.nStatus == 1 && m_ComItem.nMode == 0 || item.nStatus == 0 && m_ComItem.nMode == 1)
                {
                    dataType = item.nDataType;
                    dataOff = item.nDataOff;
                }
                else
                {
                    dataType = item.nDesType;
                    dataOff = item.nDesOff;
                }
                sendAttrNum = 0;
                rcvAttrNum = 0;
                item.sDataTop = sendTop;
                // The header length in bytes is half the hex length, e.g. start 2 + station 4 +
                // command 4 + count 4 + "W" type 4 + four-digit address 8 = 26 characters, 13
                // bytes.
                item.nDataTopLen = sendTop.Length / 2;
                int topIndex = 0;
                // Across this method nFrameType 0 marks fixed bytes, 1 data slots and 2 checksum
                // slots, while nFunc 0 marks the send frame and 1 the reply frame.
                while (topIndex < item.nDataTopLen)
                {
                    sendInfo = new DataInfo();
                    sendInfo.nFrameSource = m_nType;
                    sendInfo.nFrameNum = item.nFrameNum;
                    sendInfo.nAttrNum = sendAttrNum;
                    sendInfo.nFrameType = 0;
                    sendInfo.nFunc = 0;
                    sendInfo.nCMPflag = 1;
                    // Each header byte becomes a fixed attribute with its value, nCMPflag 1 and
                    // the label for its position; if an exception is thrown partway, the
                    // attributes already added stay in the list.
                    value = sendTop.Substring(topIndex * 2, 2).Trim();
                    sendInfo.sDataValue = value;
                    sendInfo.sNote = sendNotes[topIndex];
                    m_SendAttrList.Add(sendInfo);
                    sendAttrNum++;
                    topIndex++;
                }
                item.sRcvDataTop = rcvTop;
                item.nRcvDataTopLen = rcvTop.Length / 2;
                int rcvTopIndex = 0;
                while (rcvTopIndex < item.nRcvDataTopLen)
                {
                    rcvInfo = new DataInfo();
                    rcvInfo.nFrameSource = m_nType;
                    rcvInfo.nFrameNum = item.nFrameNum;
                    rcvInfo.nAttrNum = rcvAttrNum;
                    rcvInfo.nFrameType = 0;
                    rcvInfo.nFunc = 1;
                    rcvInfo.nCMPflag = 1;
                    value = rcvTop.Substring(rcvTopIndex * 2, 2).Trim();
                    rcvInfo.sDataValue = value;
                    rcvInfo.sNote = rcvNotes[rcvTopIndex];
                    m_RcvAttrList.Add(rcvInfo);
                    rcvAttrNum++;
                    rcvTopIndex++;
                }
                // With nStatus 1 the byteLen data slots follow the send header, otherwise the
                // reply header; all slots share nStartAttrNum, the index of the first slot, carry
                // no sDataValue, and byteLen 0 adds none.
                if (item.nStatus == 1)
                {
                    startAttrNum = sendAttrNum;
                    int dataIndex = 0;
                    while (dataIndex < byteLen)
                    {
                        sendInfo = new DataInfo();
                        sendInfo.nFrameSource = m_nType;
                        sendInfo.nFrameNum = item.nFrameNum;
                        sendInfo.nAttrNum = sendAttrNum;
                        sendInfo.nStartAttrNum = startAttrNum;
                        sendInfo.nFrameType = 1;
                        sendInfo.nFunc = 0;
                        sendInfo.nDataType = dataType;
                        sendInfo.nDataOff = dataOff;
                        sendInfo.nNumber = item.nNumber;
                        sendInfo.nByteLen = byteLen;
                        m_SendAttrList.Add(sendInfo);
                        sendAttrNum++;
                        dataIndex++;
                    }
                }
                else
                {
                    startAttrNum = rcvAttrNum;
                    int rcvDataIndex = 0;
                    while (rcvDataIndex < byteLen)
                    {
                        rcvInfo = new DataInfo();
                        rcvInfo.nFrameSource = m_nType;
                        rcvInfo.nFrameNum = item.nFrameNum;
                        rcvInfo.nAttrNum = rcvAttrNum;
                        rcvInfo.nStartAttrNum = startAttrNum;
                        rcvInfo.nFrameType = 1;
                        rcvInfo.nFunc = 1;
                        rcvInfo.nDataType = dataType;
                        rcvInfo.nDataOff = dataOff;
                        rcvInfo.nNumber = item.nNumber;
                        rcvInfo.nByteLen = byteLen;
                        m_RcvAttrList.Add(rcvInfo);
                        rcvAttrNum++;
                        rcvDataIndex++;
                    }
                }
                // nECCType is set to 3 just before the test, so the block always runs; nECCStart 0
                // and nECCEnd = last index before the checksum make the check range run from the
                // start byte through the data, e.g. 13 header bytes plus 8 data slots give nECCEnd
                // 20 and nECCPos 21.
                item.nECCType = 3;
                item.nECCStart = 0;
                if (item.nECCType > 0)
                {
                    item.nECCPos = sendAttrNum;
                    item.nECCEnd = sendAttrNum - 1;
                    startAttrNum = sendAttrNum;
                    int eccIndex = 0;
                    // Two checksum attributes are added, each with nByteLen 2, and both carry the
                    // same range fields.
                    while (eccIndex < 2)
                    {
                        sendInfo = new DataInfo();
                        sendInfo.nFrameSource = m_nType;
                        sendInfo.nFrameNum = item.nFrameNum;
                        sendInfo.nAttrNum = sendAttrNum;
                        sendInfo.nStartAttrNum = startAttrNum;
                        sendInfo.nFrameType = 2;
                        sendInfo.nFunc = 0;
                        sendInfo.nECCType = item.nECCType;
                        sendInfo.nECCStart = item.nECCStart;
                        sendInfo.nECCEnd = item.nECCEnd;
                        sendInfo.nByteLen = 2;
                        m_SendAttrList.Add(sendInfo);
                        sendAttrNum++;
                        eccIndex++;
                    }
                }
                // nRcvECCType was set to 3 earlier, so the reply also always gets two checksum
                // slots covering its header and data from index 0.
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = rcvAttrNum;
                    item.nRcvECCEnd = rcvAttrNum - 1;
                    startAttrNum = rcvAttrNum;
                    int rcvEccIndex = 0;
                    while (rcvEccIndex < 2)
                    {
                        rcvInfo = new DataInfo();
                        rcvInfo.nFrameSource = m_nType;
                        rcvInfo.nFrameNum = item.nFrameNum;
                        rcvInfo.nAttrNum = rcvAttrNum;
                        rcvInfo.nStartAttrNum = startAttrNum;
                        rcvInfo.nFrameType = 2;
                        rcvInfo.nFunc = 1;
                        rcvInfo.nECCType = item.nRcvECCType;
                        rcvInfo.nECCStart = item.nRcvECCStart;
                        rcvInfo.nECCEnd = item.nRcvECCEnd;
                        rcvInfo.nByteLen = 2;
                        m_RcvAttrList.Add(rcvInfo);
                        rcvAttrNum++;
                        rcvEccIndex++;
                    }
                }
                // endNotes keeps only index 0 labelled, so a terminator longer than one byte would
                // get null labels after the first.
                endNotes[0] = "结束符";
                // sDataEnd was set to one byte above, so nDataEndLen is 1 and one terminator
                // attribute follows the checksum slots.
                item.nDataEndLen = item.sDataEnd.Length / 2;
                int endIndex = 0;
                while (endIndex < item.nDataEndLen)
                {
                    sendInfo = new DataInfo();
                    sendInfo.nFrameSource = m_nType;
                    sendInfo.nFrameNum = item.nFrameNum;
                    sendInfo.nAttrNum = sendAttrNum;
                    sendInfo.nFrameType = 0;
                    sendInfo.nFunc = 0;
                    value = item.sDataEnd.Substring(endIndex * 2, 2).Trim();
                    sendInfo.sDataValue = value;
                    sendInfo.sNote = endNotes[endIndex];
                    m_SendAttrList.Add(sendInfo);
                    sendAttrNum++;
                    endIndex++;
                }
                // The reply terminator reuses endNotes and follows the reply checksum slots,
                // giving the reply frame the same closing layout as the send frame.
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                int rcvEndIndex = 0;
                while (rcvEndIndex < item.nRcvDataEndLen)
                {
                    rcvInfo = new DataInfo();
                    rcvInfo.nFrameSource = m_nType;
                    rcvInfo.nFrameNum = item.nFrameNum;
                    rcvInfo.nAttrNum = rcvAttrNum;
                    rcvInfo.nFrameType = 0;
                    rcvInfo.nFunc = 1;
                    value = item.sRcvDataEnd.Substring(rcvEndIndex * 2, 2).Trim();
                    rcvInfo.sDataValue = value;
                    rcvInfo.sNote = endNotes[rcvEndIndex];
                    m_RcvAttrList.Add(rcvInfo);
                    rcvAttrNum++;
                    rcvEndIndex++;
                }
            }
            catch (Exception ex)
            {
                // Any failure only shows the message; attributes already appended and item fields
                // already written stay as they are, so a partial frame can remain in the lists.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
