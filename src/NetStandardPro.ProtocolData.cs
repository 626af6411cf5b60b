/*
 * Builds the byte-level send and receive attribute lists for a frame and loads a frame's settings
 * into this window's controls. UpdateProtocolData empties m_SendAttrList and m_RcvAttrList and
 * then dispatches on nProtocol and nHandFlags to a per-protocol builder. UpdateNetFatekProtocol is
 * the builder for code 11: it appends header, data, checksum and end-byte attributes and writes
 * the resulting layout back into the item. SetFrameDataPara fills the combo boxes and text boxes
 * from a FrameDataItem, formats addresses per protocol, and on success stores the item in
 * m_nCurDataItem. Both the builder and SetFrameDataPara read m_NetItem.nMode, which
 * InitGUIDataInfo loads when the window opens. Window_Closing lets the main window veto closing
 * unless a one-shot flag is set.
 */
using EBOX;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;


namespace EBOX
{
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Appends attributes to m_SendAttrList and m_RcvAttrList with indexes counted from 0, so
        /// both lists are expected to be empty first; UpdateProtocolData clears them before calling
        /// this. Each side gets one attribute per header byte, then Len data-byte attributes on one
        /// side only, a two-byte checksum block, and one end byte. The header strings, their
        /// lengths and the checksum positions are written back into item. If an exception is
        /// thrown, a message box shows it, and whatever was already appended stays in the lists.
        /// </summary>
        public void UpdateNetFatekProtocol(FrameDataItem item)
        {
            // Scratch buffer that is reassigned by each GetBytes call, in turn for the station,
            // count, element and address text.
            Byte[] bytes = new Byte[4];
            // Num is the count written into the request, and Len is how many data-byte attributes
            // are created. If no switch case matches, both stay 0: the count is sent as "00" and
            // no data attributes are made.
            int Num = 0;
            int Len = 0;
            // Despite its name, this holds a data offset, which is copied into each data
            // attribute's nDataOff.
            int nCMPflag;

            // Type code copied into every data attribute, taken from whichever side was not
            // encoded into the frame address.
            int nData = 0;
            int nAttrNum = 0;
            // Running attribute indexes for the send and receive lists; the two "Start" values
            // remember where the current data or checksum block begins.
            int nRcvAttrNum = 0;
            int nStartSendAttrNum = 0;
            int nStartRecvAttrNum = 0;

            string sNote = "";
            string sData = "";
            string str = "";
            string sValue = "";
            // These initial arrays are replaced by the Split results below.
            string[] sSendNote = new string[50];
            string[] sRecvNote = new string[50];
            string strNote;
            try
            {
                DataInfo attr;
                DataInfo attr1;

                // Labels for the send header, one per byte: 0 start, 1-2 station, 3-4 command, 5-6
                // count, 7 element type, 8-14 element address, then empty labels. The trailing
                // commas yield 23 entries, so headers longer than 15 bytes still index inside the
                // array.
                strNote = "起始,站号,站号,命令码,命令码,个数,个数,元件类型,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,,,,,,,,";
                sSendNote = strNote.Split(',');

                // Labels for the receive header: 0 start, 1-2 station, 3-4 command, 5 error code,
                // 6-10 data, then empty labels (20 entries). Only the first six are used, because
                // the receive header built below is six bytes.
                strNote = "起始,站号,站号,命令码,命令码,错误码,数据,数据,数据,数据,数据,,,,,,,,,";
                sRecvNote = strNote.Split(',');

                // str accumulates the send header and sValue the receive header, both as hex text
                // with two characters per byte, starting with the same start byte.
                str = "02";
                sValue = "02";
                // Each character of the station, count, element and address text becomes one ASCII
                // byte, which is written as two hex digits.
                Encoding encoding = Encoding.GetEncoding("ASCII");

                //站号 2字节
                bytes = encoding.GetBytes(item.nStation.ToString("X2"));

                // Only the first two characters of the X2 station text are used. Example: station
                // 1 gives "01", bytes 0x30 0x31, so "3031" is appended to both headers.
                for (int i = 0; i < 2; i++)
                {
                    str += bytes[i].ToString("X2");
                    sValue += bytes[i].ToString("X2");
                }
                // Receive-side checksum settings (type 3, starting at byte 0) and the receive end
                // marker; the send-side checksum fields are set after the data block is built.
                item.nRcvECCType = 3;
                item.nRcvECCStart = 0;
                item.sRcvDataEnd = "03";

                // Send-side end marker, which is turned into end-byte attributes at the end of
                // this method.
                item.sDataEnd = "03";
                item.nCopyFlags = 1;

                //发送时
                if (item.nStatus == 0)
                {
                    // Mode 1 with status 0 encodes the destination side (nDesType, nDesOff) as the
                    // frame address and sizes the data by nDataType.
                    if (m_NetItem.nMode == 1)
                    {
                        switch (item.nDesType)
                        {
                            // Y and M addresses are padded to four digits, R and D to five.
                            // Example: type 3 with offset 12 gives "D" and "00012". An unlisted
                            // type leaves both strings empty.
                            case 0:
                                sData = item.nDesOff.ToString("D4");
                                sNote = "Y";
                                break;
                            case 1:
                                sData = item.nDesOff.ToString("D4");
                                sNote = "M";
                                break;
                            case 2:
                                sData = item.nDesOff.ToString("D5");
                                sNote = "R";
                                break;
                            case 3:
                                sData = item.nDesOff.ToString("D5");
                                sNote = "D";
                                break;
                        }
                        // Any nDataType other than 0, 1 or 2 appends no command bytes and leaves
                        // Num and Len at 0.
                        switch (item.nDataType)
                        {

                            case 1: //Bit

                                // The bit form is used only when the count is not a multiple of
                                // 16. Example: 5 points give count 5 and Len 5, one data attribute
                                // per point. 32 points take the word form instead: Num 2, Len 8. A
                                // count of 0 also takes the word form, with Num 0.
                                if ((item.nNumber % 16) > 0)
                                {
                                    Num = item.nNumber;
                                    Len = Num;

                                    str += "3434";
                                    sValue += "3434";
                                }
                                else
                                {
                                    // (n+15)/16 rounds up, but in this branch n is already a
                                    // multiple of 16, so it equals n/16. Each word then gets four
                                    // data attributes.
                                    Num = (item.nNumber + 15) / 16;
                                    Len = Num * 2;
                                    Len *= 2;

                                    str += "3436";
                                    sValue += "3436";
                                    // For Y (0) and M (1) destinations the element letter gets a
                                    // "W" prefix and becomes two characters. Label 8 is therefore
                                    // switched to element type, and the address labels start at 9.
                                    // R and D keep a single letter.
                                    if (item.nDesType < 2)
                                    {
                                        sNote = "W" + sNote;

                                        sSendNote[8] = "元件类型";
                                    }                               

                                }

                                break;
                            case 0: //Word
                            case 2: //DWord
                                str += "3436";
                                sValue += "3436";

                                // Word and dword use the same sizing: four data attributes per
                                // item, e.g. 3 items give Len 12.
                                Num = item.nNumber;
                                Len = item.nNumber * 2;
                                Len *= 2;
                                if (item.nDesType < 2)
                                {
                                    sNote = "W" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;

                        }


                    }
                    else
                    {
                        // For status 0 in modes other than 1, the source side (nDataType,
                        // nDataOff) is encoded, with seven letters X, Y, M, R, D, T, C, and the
                        // data is sized by nDesType.
                        switch (item.nDataType)
                        {
                            case 0:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "X";
                                break;
                            case 1:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "Y";
                                break;
                            case 2:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "M";
                                break;
                            case 3:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "R";
                                break;
                            case 4:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "D";
                                break;
                            case 5:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "T";
                                break;
                            case 6:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "C";
                                break;
                        }

                        // Any nDesType other than 0, 1 or 2 appends no command bytes and leaves
                        // Num and Len at 0.
                        switch (item.nDesType)
                        {

                            case 0: //Y
                                // The bit form is possible only for a Y destination with
                                // nCloudType 0. Any other cloud type always takes the word form,
                                // with Num equal to nNumber.
                                if (item.nCloudType == 0)
                                {
                                    if ((item.nNumber % 16) > 0)
                                    {
                                        str += "3434";
                                        sValue += "3434";
                                        Num = item.nNumber;
                                        Len = Num;
                                    }
                                    else
                                    {
                                        str += "3436";
                                        sValue += "3436";
                                        Num = (item.nNumber + 15) / 16;
                                        Len = Num * 2;
                                        Len *= 2;

                                        // The prefix depends on the source letter: X, Y and M
                                        // (codes below 3) get "W", T and C (above 4) get "R", and
                                        // R and D (3 and 4) keep a single letter, so label 8 stays
                                        // an address label.
                                        if (item.nDataType < 3)
                                        {
                                            sNote = "W" + sNote;

                                            sSendNote[8] = "元件类型";
                                        }
                                        else if (item.nDataType > 4)
                                        {
                                            sNote = "R" + sNote;
                                            sSendNote[8] = "元件类型";
                                        }

                                    }
                                }
                                else
                                {
                                    str += "3436";
                                    sValue += "3436";

                                    Num = item.nNumber;
                                    // Four data attributes per item, e.g. 4 items give Len 16.
                                    Len = Num * 2;
                                    Len *= 2;

                                    if (item.nDataType < 3)
                                    {
                                        sNote = "W" + sNote;
                                        sSendNote[8] = "元件类型";
                                    }
                                    else if (item.nDataType > 4)
                                    {
                                        sNote = "R" + sNote;

                                        sSendNote[8] = "元件类型";
                                    }
                                }
                                break;
                            case 1: //M
                                str += "3436";
                                sValue += "3436";

                                // An M destination is always sized in word form, whatever the
                                // count.
                                Num = item.nNumber;
                                Len = Num * 2;
                                Len *= 2;

                                if (item.nDataType < 3)
                                {
                                    sNote = "W" + sNote;
                                    sSendNote[8] = "元件类型";
                                }
                                else if (item.nDataType > 4)
                                {
                                    sNote = "R" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;
                            case 2: //D
                                str += "3436";
                                sValue += "3436";
                                // A D destination gets eight data attributes per item, e.g. 2
                                // items give Len 16. A three-character element field ("DW" or "DR"
                                // plus the letter) relabels both 8 and 9. R or D sources get only
                                // "D", giving "DR" or "DD", and relabel just 8.
                                Num = item.nNumber;
                                Len = item.nNumber * 4;
                                Len *= 2;
                                if (item.nDataType < 3)
                                {
                                    sNote = "DW" + sNote;
                                    sSendNote[8] = "元件类型";
                                    sSendNote[9] = "元件类型";
                                }
                                else if (item.nDataType > 4)
                                {
                                    sNote = "DR" + sNote;
                                    sSendNote[8] = "元件类型";
                                    sSendNote[9] = "元件类型";
                                }
                                else
                                {
                                    sNote = "D" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;
                        }
                    }

                }
                else
                {
                    // Status-nonzero branches mirror the status-0 ones but use commands "3435" and
                    // "3437". Here mode 1 encodes the source side, as modes 0 and 2 do for status
                    // 0.
                    if (m_NetItem.nMode == 1)
                    {
                        switch (item.nDataType)
                        {
                            case 0:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "X";
                                break;
                            case 1:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "Y";
                                break;
                            case 2:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "M";
                                break;
                            case 3:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "R";
                                break;
                            case 4:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "D";
                                break;
                            case 5:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "T";
                                break;
                            case 6:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "C";
                                break;
                        }

                        switch (item.nDesType)
                        {

                            case 0: //Y
                                if (item.nCloudType == 0)
                                {
                                    if ((item.nNumber % 16) > 0)
                                    {
                                        str += "3435";
                                        sValue += "3435";
                                        Num = item.nNumber;
                                        Len = Num;
                                    }
                                    else
                                    {
                                        str += "3437";
                                        sValue += "3437";
                                        Num = (item.nNumber + 15) / 16;
                                        Len = Num * 2;
                                        Len *= 2;

                                        if (item.nDataType < 3)
                                        {
                                            sNote = "W" + sNote;
                                            sSendNote[8] = "元件类型";
                                        }
                                        else if (item.nDataType > 4)
                                        {
                                            sNote = "R" + sNote;
                                            sSendNote[8] = "元件类型";
                                        }

                                    }
                                }
                                else
                                {
                                    str += "3437";
                                    sValue += "3437";

                                    Num = item.nNumber;
                                    Len = Num * 2;
                                    Len *= 2;

                                    if (item.nDataType < 3)
                                    {
                                        sNote = "W" + sNote;
                                        sSendNote[8] = "元件类型";
                                    }
                                    else if (item.nDataType > 4)
                                    {
                                        sNote = "R" + sNote;

                                        sSendNote[8] = "元件类型";
                                    }
                                }
                                break;
                            case 1: //M
                                str += "3437";
                                sValue += "3437";

                                Num = item.nNumber;
                                Len = Num * 2;
                                Len *= 2;

                                if (item.nDataType < 3)
                                {
                                    sNote = "W" + sNote;
                                    sSendNote[8] = "元件类型";
                                }
                                else if (item.nDataType > 4)
                                {
                                    sNote = "R" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;
                            case 2: //D
                                str += "3437";
                                sValue += "3437";
                                Num = item.nNumber;
                                Len = item.nNumber * 4;
                                Len *= 2;
                                if (item.nDataType < 3)
                                {
                                    sNote = "DW" + sNote;
                                    sSendNote[8] = "元件类型";
                                    sSendNote[9] = "元件类型";
                                }
                                else if (item.nDataType > 4)
                                {
                                    sNote = "DR" + sNote;
                                    sSendNote[8] = "元件类型";
                                    sSendNote[9] = "元件类型";
                                }
                                else
                                {
                                    sNote = "D" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;
                        }


                    }
                    else if (m_NetItem.nMode == 2)
                    {
                        // Mode 2 knows only four source letters, Y, M, R and D (codes 0-3). Its
                        // prefix test is therefore below 2, and it has no "R" prefix.
                        switch (item.nDataType)
                        {
                            case 0:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "Y";
                                break;
                            case 1:
                                sData = item.nDataOff.ToString("D4");
                                sNote = "M";
                                break;
                            case 2:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "R";
                                break;
                            case 3:
                                sData = item.nDataOff.ToString("D5");
                                sNote = "D";
                                break;
                        }

                        switch (item.nDesType)
                        {

                            case 0: //Y
                                if (item.nCloudType == 0)
                                {
                                    if ((item.nNumber % 16) > 0)
                                    {
                                        str += "3435";
                                        sValue += "3435";
                                        Num = item.nNumber;
                                        Len = Num;
                                    }
                                    else
                                    {
                                        str += "3437";
                                        sValue += "3437";
                                        Num = (item.nNumber + 15) / 16;
                                        Len = Num * 2;
                                        Len *= 2;

                                        if (item.nDataType < 2)
                                        {
                                            sNote = "W" + sNote;
                                            sSendNote[8] = "元件类型";
                                        }

                                    }
                                }
                                else
                                {
                                    str += "3437";
                                    sValue += "3437";

                                    Num = item.nNumber;
                                    Len = Num * 2;
                                    Len *= 2;

                                    if (item.nDataType < 2)
                                    {
                                        sNote = "W" + sNote;
                                        sSendNote[8] = "元件类型";
                                    }
                                }
                                break;
                            case 1: //M
                                str += "3437";
                                sValue += "3437";

                                Num = item.nNumber;
                                Len = Num * 2;
                                Len *= 2;

                                if (item.nDataType < 2)
                                {
                                    sNote = "W" + sNote;
                                    sSendNote[8] = "元件类型";
                                }
                                break;
                            case 2: //D
                                str += "3437";
                                sValue += "3437";
                                Num = item.nNumber;
                                Len = item.nNumber * 4;
                                Len *= 2;
                                // With a D destination, Y and M sources get "DW" and every other
                                // source gets "D".
                                if (item.nDataType < 2)
                                {
                                    sNote = "DW" + sNote;
                                    sSendNote[8] = "元件类型";
                                    sSendNote[9] = "元件类型";
                                }
                                else
                                {
                                    sNote = "D" + sNote;

                                    sSendNote[8] = "元件类型";
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Mode 0, and any mode other than 1 or 2, with nonzero status encodes the
                        // destination side and sizes by nDataType, like mode 1 with status 0.
                        switch (item.nDesType)
                        {
                            case 0:
                                sData = item.nDesOff.ToString("D4");
                                sNote = "Y";
                                break;
                            case 1:
                                sData = item.nDesOff.ToString("D4");
                                sNote = "M";
                                break;
                            case 2:
                                sData = item.nDesOff.ToString("D5");
                                sNote = "R";
                                break;
                            case 3:
                                sData = item.nDesOff.ToString("D5");
                                sNote = "D";
                                break;
                        }
                        switch (item.nDataType)
                        {

                            case 1: //Bit

                                // Same split as the status-0 case: a count that is not a multiple
                                // of 16 gives one data attribute per point, while multiples of 16
                                // give four per word.
                                if ((item.nNumber % 16) > 0)
                                {
                                    str += "3435";
                                    sValue += "3435";

                                    Num = item.nNumber;
                                    Len = item.nNumber;

                                }
                                else
                                {
                                    str += "3437";
                                    sValue += "3437";

                                    Num = (item.nNumber + 15) / 16;
                                    Len = Num * 2;
                                    Len *= 2;
                                    if (item.nDesType < 2)
                                    {
                                        sNote = "W" + sNote;
                                        sSendNote[8] = "元件类型";
                                    }

                                }

                                break;
                            case 0: //Word
                            case 2: //DWord
                                str += "3437";
                                sValue += "3437";

                                Num = item.nNumber;
                                Len = Num * 2;
                                Len *= 2;

                                if (item.nDesType < 2)
                                {
                                    sNote = "W" + sNote;
                                    sSendNote[8] = "元件类型";
                                }
                                break;

                        }

                    }
                }
                // The receive header gets one more byte, labelled error code, making six bytes:
                // start, two station, two command, error code. The count, element and address are
                // added only to the send header.
                sValue += "30";

                // The count is written as X2 text, one ASCII byte per character; e.g. Num 2 gives
                // "02", appended as "3032". A count above 255 produces three or more characters,
                // and the loop keeps all of them.
                bytes = Encoding.GetEncoding("ASCII").GetBytes(Num.ToString("X2"));

                for (int i = 0; i < bytes.Length; i++)
                {
                    str += bytes[i].ToString("X2");
                }

                // The element field follows the count. sNote is later reused as scratch for each
                // two-character byte value.
                bytes = Encoding.GetEncoding("ASCII").GetBytes(sNote);

                for (int i = 0; i < bytes.Length; i++)
                {
                    str += bytes[i].ToString("X2");
                }

                // The address digits close the send header. Example: source D offset 100,
                // destination D, 2 items and station 1 give 1+2+2+2+2+5 = 14 header bytes.
                bytes = Encoding.GetEncoding("ASCII").GetBytes(sData);

                for (int i = 0; i < bytes.Length; i++)
                {
                    str += bytes[i].ToString("X2");
                }

                // Chooses the type and offset carried by the data attributes. For status 1 in mode
                // 0 and status 0 in mode 1, the frame address came from the destination side, so
                // the attributes carry nDataType and nDataOff; for the other status 0/1 cases in
                // modes 0-2 it is the reverse. SetFrameDataPara uses the same condition to decide
                // which text box shows which offset.
                if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
                {
                    nData = item.nDataType;
                    nCMPflag = item.nDataOff;
                }
                else
                {
                    nData = item.nDesType;
                    nCMPflag = item.nDesOff;
                }

                // 帧头数发送属性
                nAttrNum = 0;
                // Indexes restart at zero on every call; header attributes come first in both
                // lists.
                nRcvAttrNum = 0;
                item.sDataTop = str;
                // Two hex characters per byte, e.g. 28 characters give 14 header attributes.
                item.nDataTopLen = str.Length / 2;
                for (int i = 0; i < item.nDataTopLen; i++)
                {
                    // Header attributes are fixed bytes: frame type 0, nFunc 0 for send, compare
                    // flag 1, the two-character hex value, and the label at the same position.
                    attr = new DataInfo();

                    attr.nFrameSource = m_nType;
                    attr.nFrameNum = item.nFrameNum;
                    attr.nAttrNum = nAttrNum;
                    attr.nFrameType = 0;
                    attr.nFunc = 0;
                    attr.nCMPflag = 1;

                    sNote = str.Substring(i * 2, 2).Trim();
                    attr.sDataValue = sNote;
                    attr.sNote = sSendNote[i];

                    m_SendAttrList.Add(attr);

                    nAttrNum++;
                }

                // The receive header is stored and expanded the same way, with nFunc 1, giving six
                // attributes.
                item.sRcvDataTop = sValue;
                item.nRcvDataTopLen = sValue.Length / 2;
                for (int i = 0; i < item.nRcvDataTopLen; i++)
                {
                    attr1 = new DataInfo();

                    attr1.nFrameSource = m_nType;
                    attr1.nFrameNum = item.nFrameNum;
                    attr1.nAttrNum = nRcvAttrNum;
                    attr1.nFrameType = 0;
                    attr1.nFunc = 1;
                    attr1.nCMPflag = 1;

                    sNote = sValue.Substring(i * 2, 2).Trim();
                    attr1.sDataValue = sNote;
                    attr1.sNote = sRecvNote[i];

                    m_RcvAttrList.Add(attr1);
                    nRcvAttrNum++;
                }

                // Data attributes go to the send list only when nStatus is 1; status 0, and any
                // other value, puts them in the receive list. Len 0 creates none.
                if (item.nStatus == 1)
                {
                    nStartSendAttrNum = nAttrNum;
                    for (int i = 0; i < Len; i++)
                    {
                        attr = new DataInfo();

                        attr.nFrameSource = m_nType;
                        attr.nFrameNum = item.nFrameNum;
                        attr.nAttrNum = nAttrNum;
                        // All data attributes in the block share the block's start index, type,
                        // offset, count and total length Len.
                        attr.nStartAttrNum = nStartSendAttrNum;
                        attr.nFrameType = 1;
                        attr.nFunc = 0;
                        attr.nDataType = nData;
                        attr.nDataOff = nCMPflag;
                        attr.nNumber = item.nNumber;
                        attr.nByteLen = Len;

                        m_SendAttrList.Add(attr);
                        nAttrNum++;
                    }
                }
                else
                {
                    nStartRecvAttrNum = nRcvAttrNum;
                    for (int i = 0; i < Len; i++)
                    {
                        attr1 = new DataInfo();

                        attr1.nFrameSource = m_nType;
                        attr1.nFrameNum = item.nFrameNum;
                        attr1.nAttrNum = nRcvAttrNum;
                        attr1.nStartAttrNum = nStartRecvAttrNum;
                        attr1.nFrameType = 1;
                        attr1.nFunc = 1;
                        attr1.nDataType = nData;
                        attr1.nDataOff = nCMPflag;
                        attr1.nNumber = item.nNumber;
                        attr1.nByteLen = Len;

                        m_RcvAttrList.Add(attr1);

                        nRcvAttrNum++;
                    }
                }
                // The send checksum type is set just before the test, so the block below is always
                // built.
                item.nECCType = 3;
                item.nECCStart = 0;

                if (item.nECCType > 0)
                {
                    // The checksum slot is placed right after the last attribute so far, and
                    // covers bytes 0 through that attribute. Example: 14 header bytes and no data
                    // give position 14 and end 13; the checksum takes 14 and 15, and the end byte
                    // lands at 16.
                    item.nECCPos = nAttrNum;
                    item.nECCEnd = nAttrNum - 1;

                    nStartSendAttrNum = nAttrNum;
                    // Two checksum attributes with frame type 2, each carrying the checksum type,
                    // range and a byte length of 2.
                    for (int i = 0; i < 2; i++)
                    {
                        attr = new DataInfo();

                        attr.nFrameSource = m_nType;
                        attr.nFrameNum = item.nFrameNum;
                        attr.nAttrNum = nAttrNum;
                        attr.nStartAttrNum = nStartSendAttrNum;
                        attr.nFrameType = 2;
                        attr.nFunc = 0;

                        attr.nECCType = item.nECCType;
                        attr.nECCStart = item.nECCStart;
                        attr.nECCEnd = item.nECCEnd;

                        attr.nByteLen = 2;

                        m_SendAttrList.Add(attr);
                        nAttrNum++;
                    }
                }
                if (item.nRcvECCType != 0)
                {
                    // Same placement on the receive side. Example: a 6-byte header plus 8 data
                    // bytes gives position 14 and end 13, with the checksum at 14-15.
                    item.nRcvECCPos = nRcvAttrNum;
                    item.nRcvECCEnd = nRcvAttrNum - 1;

                    nStartRecvAttrNum = nRcvAttrNum;
                    for (int i = 0; i < 2; i++)
                    {
                        attr1 = new DataInfo();

                        attr1.nFrameSource = m_nType;
                        attr1.nFrameNum = item.nFrameNum;
                        attr1.nAttrNum = nRcvAttrNum;
                        attr1.nStartAttrNum = nStartRecvAttrNum;
                        attr1.nFrameType = 2;
                        attr1.nFunc = 1;

                        attr1.nECCType = item.nRcvECCType;
                        attr1.nECCStart = item.nRcvECCStart;
                        attr1.nECCEnd = item.nRcvECCEnd;

                        attr1.nByteLen = 2;

                        m_RcvAttrList.Add(attr1);

                        nRcvAttrNum++;

                    }
                }
                // Label given to every end-byte attribute on both sides.
                strNote = "结束符";



                // 帧尾数发送属性
                item.nDataEndLen = item.sDataEnd.Length / 2;
                for (int i = 0; i < item.nDataEndLen; i++)
                {
                    attr = new DataInfo();

                    attr.nFrameSource = m_nType;
                    attr.nFrameNum = item.nFrameNum;
                    attr.nAttrNum = nAttrNum;
                    attr.nFrameType = 0;
                    attr.nFunc = 0;

                    sNote = item.sDataEnd.Substring(i * 2, 2).Trim();
                    attr.sDataValue = sNote;
                    attr.sNote = strNote;

                    m_SendAttrList.Add(attr);
                    nAttrNum++;
                }

                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;

                for (int i = 0; i < item.nRcvDataEndLen; i++)
                {
                    attr1 = new DataInfo();

                    attr1.nFrameSource = m_nType;
                    attr1.nFrameNum = item.nFrameNum;
                    attr1.nAttrNum = nRcvAttrNum;
                    attr1.nFrameType = 0;
                    attr1.nFunc = 1;

                    sNote = item.sRcvDataEnd.Substring(i * 2, 2).Trim();
                    attr1.sDataValue = sNote;
                    attr1.sNote = strNote;

                    m_RcvAttrList.Add(attr1);
                    nRcvAttrNum++;
                }
            }

            catch (Exception e)
            {
                // The exception stops here, so UpdateProtocolData does not see it, and the
                // attributes already appended are kept.
                MessageBox.Show(e.Message);
            } 
        }

        /// <summary>
        /// Clears both attribute lists so that each builder numbers its attributes from 0, then
        /// calls one builder chosen by protocol code. If nHandFlags is positive, only protocol
        /// codes 1, 2-6, 15, 14 and 16 have a builder, and any other code leaves the lists empty.
        /// In the normal path, codes 0 to 16 each map to a builder; FATEK (11) is handled only
        /// there. Exceptions that reach this method are shown with the method name in front.
        /// </summary>
        public void UpdateProtocolData(FrameDataItem item)
        {
            try
            {
                m_SendAttrList.Clear();
                m_RcvAttrList.Clear();
                if (item.nHandFlags > 0)
                {
                    switch (item.nProtocol)
                    {

                        case 1: // Omron
                            UpdateOmronHandProtocol(item);
                            break;
                        case 2: //西门子S7-200SMART
                        case 3: //西门子S7-1200
                        case 4: //西门子S7-1500
                        case 5: //西门子S7-300
                        case 6:   //西门子S7-400
                        case 15:
                            UpdateS7HandProtocol(item);
                            break;
                        case 14:
                            UpdateFANUCHandProtocol(item);
                            break;
                        case 16:
                            UpdateOPCUAHandProtocol(item);

                            break;
                    }
                    // Returning here keeps a normal builder from adding a second set of attributes
                    // after a hand builder.
                    return;
                }
                switch (item.nProtocol)
                {
                    case 0:
                        UpdateModbusProtocol(item);
                        break;

                    case 1: // Omron
                        UpdateOmronProtocol(item);
                        break;
                    case 13://OmronUDP
                        UpdateOmronUDPProtocol(item);
                        break;
                    case 2: //西门子S7-200SMART
                    case 3: //西门子S7-1200
                    case 4: //西门子S7-1500
                    case 5: //西门子S7-300
                    case 6:   //西门子S7-400
                    case 15:  //西门子工业以太网协议通用格式
                        UpdateS7Protocol(item);
                        break;

                    case 11: //FATEK
                        UpdateNetFatekProtocol(item);
                        break;
                    case 14:
                        UpdateFANUCProtocol(item);
                        break;
                    case 16:
                        UpdateOPCUAProtocol(item);

                        break;
                    case 7:
                        Update30MCE71Protocol(item);

                        break;
                    case 8:
                        Update30FXMCProtocol(item);

                        break;
                    case 9:
                        UpdateNetMeWtocolProtocol(item);

                        break;
                    case 10:

                        Update30_2MCE71Protocol(item);

                        break;
                    case 12:
                        Update30FX_2MCProtocol(item);

                        break;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("UpdateProtocolData: " + e.Message);
            }

        }

        /// <summary>
        /// Loads dataItem into the window's controls. It returns true after copying the item into
        /// m_nCurDataItem; on an exception it shows the message and returns false without that
        /// copy. Each combo's SelectedIndex is the item's numeric code, so every combo's entries
        /// must be in code order. The address formatting depends on m_NetItem.nMode, so
        /// InitGUIDataInfo must have run first.
        /// </summary>
        public bool SetFrameDataPara(FrameDataItem dataItem)
        {

            // Per-protocol type-code threshold used below to decide how the data offset is
            // written.
            int nSource;
            try
            {
                comboxProtocol.SelectedIndex = dataItem.nProtocol;
                comboxCOMType.SelectedIndex = dataItem.nCOMType;
                comboxFrameType.SelectedIndex = dataItem.nStatus;
                comboxDataType.SelectedIndex = dataItem.nDataType;
                comboxSource.SelectedIndex = dataItem.nDesType;
                comboBoxCloud.SelectedIndex = dataItem.nCloudType;
                comboBoxDFrame.SelectedIndex = dataItem.nDataMode;

                // Everything is enabled first, so the branches below only need to disable what
                // does not apply.
                txtDataNum.IsEnabled = true;
                txtDataPos.IsEnabled = true;
                comboxFrameType.IsEnabled = true;

                // Decimal default for the data offset; most branches below overwrite it.
                txtDataPos.Text = dataItem.nDataOff.ToString();

                // FANUC: the destination offset is shown and editable only with cloud type 1, the
                // data offset is cleared, and the count, data offset and frame type are locked.
                if (dataItem.nProtocol == 14) //FANUC
                {
                    
                    if (dataItem.nCloudType == 1)
                    {
                        txtSourcePos.Text = dataItem.nDesOff.ToString();
                        
                        txtSourcePos.IsEnabled = true;
                    }
                    else
                    {
                        txtSourcePos.Text = "";
                        txtSourcePos.IsEnabled = false;
                    }
                    txtDataPos.Text = "";
                    txtDataNum.IsEnabled = false;
                    txtDataPos.IsEnabled = false;
                    comboxFrameType.IsEnabled = false;
                }
                else
                {
                    // Same direction test as the FATEK builder: the destination offset is shown
                    // and editable, formatted per protocol, and the data offset is plain decimal.
                    if (((dataItem.nStatus == 1) && (m_NetItem.nMode == 0)) ||
                    ((dataItem.nStatus == 0) && (m_NetItem.nMode == 1)))
                    {
                        // In the S7 family, destination type 3 is shown as "DB.offset", e.g. DB 1
                        // and offset 20 give "1.20". A positive second offset is appended, e.g.
                        // "1.20.3".
                        if (((dataItem.nProtocol <= 6) && (dataItem.nProtocol >= 2)) || (dataItem.nProtocol == 15))
                        {
                            if (dataItem.nDesType == 3)
                                txtSourcePos.Text = dataItem.nDataDBNo + "." + dataItem.nDesOff;
                            else
                                txtSourcePos.Text = dataItem.nDesOff.ToString();

                            if (dataItem.nDesOff2 > 0)
                                txtSourcePos.Text += "." + dataItem.nDesOff2;
                        }
                        else
                        {
                            // Protocols 7 and 10 show destination type 0 in hex, e.g. 26 as "1A";
                            // other types are shown in decimal.
                            if ((dataItem.nProtocol == 7) || (dataItem.nProtocol == 10)) //FX3U
                            {
                                if (dataItem.nDesType == 0)
                                {
                                    txtSourcePos.Text = dataItem.nDesOff.ToString("X");
                                }
                                else
                                    txtSourcePos.Text = dataItem.nDesOff.ToString();
                            }
                            else if ((dataItem.nProtocol == 9) && (dataItem.nDesType <= 2))
                            {
                                // Protocol 9 with destination type up to 2 writes the decimal
                                // offset followed by one hex digit of the second offset, e.g. 12
                                // and 10 give "12A". A zero offset prints only the digit, e.g. 0
                                // and 5 give "5".
                                if (dataItem.nDesOff > 0)
                                    txtSourcePos.Text = dataItem.nDesOff.ToString() + dataItem.nDesOff2.ToString("X1");
                                else
                                    txtSourcePos.Text = dataItem.nDesOff2.ToString("X1");
                            }
                            else
                            {
                                txtSourcePos.Text = dataItem.nDesOff.ToString();
                            }
                        }
                        // Runs after the formatting above, so for Omron codes a positive second
                        // offset is added as ".n" to the text already set.
                        if (dataItem.nProtocol == 1 || dataItem.nProtocol == 13)
                        {
                            if (dataItem.nDesOff2 > 0)
                            txtSourcePos.Text += "." + dataItem.nDesOff2;
                        }

                        txtDataPos.Text = dataItem.nDataOff.ToString();

                        txtSourcePos.IsEnabled = true;
                    }
                    else
                    {
                        // In the other direction the data offset is formatted and the destination
                        // offset appears only for cloud type 1. Per protocol family, mode 2 with
                        // status 1 uses a threshold one lower than the other cases.
                        if (((dataItem.nProtocol <= 6) && (dataItem.nProtocol >= 2)) || (dataItem.nProtocol == 15))
                        {
                            // nSource is a type code compared with nDataType below.
                            if (m_NetItem.nMode == 2 && dataItem.nStatus == 1)
                            {
                                nSource = 3;
                            }
                            else
                            {
                                nSource = 4;
                            }
                        }
                        else
                        if (dataItem.nProtocol==7 || dataItem.nProtocol == 8|| dataItem.nProtocol == 10 || dataItem.nProtocol == 12 )
                        {
                            if (m_NetItem.nMode == 2 && dataItem.nStatus == 1)
                            {
                                nSource = 0;
                            }
                            else
                            {
                                nSource = 1;
                            }
                        }
                        else if (dataItem.nProtocol == 9)
                        {
                            if (m_NetItem.nMode == 2 && dataItem.nStatus == 1)
                            {
                                nSource = 2;
                            }
                            else
                            {
                                nSource = 3;
                            }
                        }
                        else
                            nSource = 0;

                        // S7 family: only the type equal to the threshold gets the DB form, e.g.
                        // threshold 4, type 4, DB 2 and offset 10 give "2.10". A positive second
                        // offset is appended.
                        if (((dataItem.nProtocol <= 6) && (dataItem.nProtocol >= 2)) || (dataItem.nProtocol == 15))
                        {
                            if (dataItem.nDataType == nSource)
                                txtDataPos.Text = dataItem.nDataDBNo + "." + dataItem.nDataOff;
                            else
                                txtDataPos.Text = dataItem.nDataOff.ToString();

                            if (dataItem.nDataOff2 > 0)
                            txtDataPos.Text += "." + dataItem.nDataOff2;
                        }
                        else
                        {
                            // Protocols 7 and 10 show types up to the threshold, and type 10, in
                            // hex, e.g. threshold 1, type 1, offset 255 give "FF". Protocols 8 and
                            // 12 compute a threshold but fall through to plain decimal.
                            if ((dataItem.nProtocol == 7) || (dataItem.nProtocol == 10)) //FX3U
                            {
                                if (dataItem.nDataType <= nSource)
                                {
                                    txtDataPos.Text = dataItem.nDataOff.ToString("X");
                                }
                                else if (dataItem.nDataType == 10)
                                {
                                    txtDataPos.Text = dataItem.nDataOff.ToString("X");
                                }
                                else
                                txtDataPos.Text = dataItem.nDataOff.ToString();
                            }
                            else if ((dataItem.nProtocol == 9) && (dataItem.nDataType <= nSource))
                            {
                                if (dataItem.nDataOff > 0)
                                    txtDataPos.Text = dataItem.nDataOff.ToString() + dataItem.nDataOff2.ToString("X1");
                                else
                                    txtDataPos.Text = dataItem.nDataOff2.ToString("X1");
                            }
                            else
                            {
                                txtDataPos.Text = dataItem.nDataOff.ToString();
                            }
                        }

                        // The destination offset is shown and editable only with cloud type 1;
                        // otherwise it is cleared and locked.
                        if (dataItem.nCloudType == 1)
                        {
                            txtSourcePos.Text = dataItem.nDesOff.ToString();
                            txtSourcePos.IsEnabled = true;
                        }
                        else
                        {
                            txtSourcePos.Text = "";
                            txtSourcePos.IsEnabled = false;
                        }
                    }
                }

                // Count, delay and timeout are filled for every protocol, including FANUC.
                txtDataNum.Text = dataItem.nNumber.ToString();
                txtDelayTime.Text = dataItem.nDelayTime.ToString();
                txtFrameTimeout.Text = dataItem.nFrameTimeout.ToString();

                // Protocols 0, 9, 7, 10, 11, 1 and 13 show an editable station number and set
                // m_nSationFlag to 1; the Omron codes also fill the destination station. Every
                // other code clears and locks the station field and sets the flag to 0.
                switch (dataItem.nProtocol)
                {
                    case 0:   // Modbus协议
                    case 9:   // MEWTOCOL
                        {
                            m_nSationFlag = 1;
                            txtStation.Text = dataItem.nStation.ToString();
                            txtStation.IsEnabled = true;
                        }
                        break;
                    case 7:   // FX3U
                    case 10:  // FX3U SER
                    case 11:  // FATEK
                        {
                            m_nSationFlag = 1;
                            txtStation.Text = dataItem.nStation.ToString();
                            txtStation.IsEnabled = true;
                        }
                        break;
                    case 1:   // Omron
                    case 13:  // OmronUDP
                        {
                            m_nSationFlag = 1;
                            txtStation.Text = dataItem.nStation.ToString();
                            txtStation.IsEnabled = true;
                            txtDesStation.Text = dataItem.nDesStation.ToString();
                        }
                        break;

                    default:
                        {
                            txtStation.Text = "";
                            txtStation.IsEnabled = false;
                            m_nSationFlag = 0;
                        }
                        break;
                }

                // nSlaveIP is printed in dotted decimal with its most significant byte first; each
                // byte is masked, shifted down and written in decimal.
                txtIPAddr.Text = (((dataItem.nSlaveIP & 0xFF000000) >> 24) & 0xFF).ToString() + "."
                                 + (((dataItem.nSlaveIP & 0x00FF0000) >> 16) & 0xFF).ToString() + "."
                                 + (((dataItem.nSlaveIP & 0x0000FF00) >> 8) & 0xFF).ToString() + "."
                                 + (dataItem.nSlaveIP & 0xFF).ToString();

                txtDesPort.Text = dataItem.nDesPort.ToString();
                txtHostPort.Text = dataItem.nHostPort.ToString();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            // This runs only when no exception occurred. m_nCurDataItem is overwritten here with
            // dataItem.
            EBoxMainWindow.CopyFrameData(m_nCurDataItem, dataItem);
            return true;
        }

        /// <summary>
        /// Places the window at the top-left corner with the full primary-screen width and 30 units
        /// less than the screen height, then loads the mode, report and frame data.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = 0.0;
            this.Top = 0.0;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight - 30;
            InitGUIDataInfo();
        }

        /// <summary>
        /// Shows the project's current Ethernet mode, frames and report. Runs on load and again
        /// after a dialog (new, open, Ethernet settings) has changed them.
        /// </summary>
        private void InitGUIDataInfo()
        {
            // Loaded before anything that reads m_NetItem.nMode, including the frame builder and
            // SetFrameDataPara.
            m_NetItem = EBoxMainWindow.m_CurNetItem;
            // Sets the two labels for frame-type indexes 0 and 1 according to the mode. A mode
            // outside 0-2 leaves the previous labels in place.
            switch (m_NetItem.nMode)
            {
                case 0: //主动
                    {
                        sFuncType[0] = "发送";
                        sFuncType[1] = "接收";
                    }
                    break;
                case 1: //被动
                    {
                        sFuncType[0] = "接收";
                        sFuncType[1] = "应答";
                    }
                    break;
                case 2: //监听
                    {
                        sFuncType[0] = "接收监听";
                        sFuncType[1] = "应答监听";
                    }
                    break;
            }
            // The mode label text is looked up in sComMode, indexed by the current mode code.
            this.lbMode.Content = EBoxMainWindow.sComMode[EBoxMainWindow.m_CurNetItem.nMode];


            // Report and frame views are refreshed only after the mode state above has been set.
            this.UpdateReportData();
            this.UpdateFrameData();
        }

        /// <summary>
        /// Closing is normally decided by the main window, which may cancel it. A one-shot flag
        /// lets one close go through without asking.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The flag is reset before returning, so only this one close skips the main window;
            // later closes go through CloseWindow again.
            if (InfoFlag.m_nCloseFlag == 1)
            {
                InfoFlag.m_nCloseFlag = 0;
                return;
            }
            // If CloseWindow returns false, the close is cancelled and the window stays open.
            if (!EBoxMainWindow.CloseWindow())
            {
                e.Cancel = true;
            }
        }
    }
}
