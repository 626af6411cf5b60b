/*
 * Builds the send and receive frame templates for two serial PLC protocols and appends them, one
 * entry per frame byte, to the shared m_SendAttrList and m_RcvAttrList. UpdateMPIProtocol builds
 * hex-string frames for the MPI and FM355 variants. UpdateOmronHostlinkProtocol builds ASCII-text
 * FINS frames. Both methods work the same way. They read nMode from m_ComItem, which they set from
 * EBoxMainWindow.m_AllCOMItem[item.nCOMType]. They write the header, tail and checksum fields back
 * into item. They append entries in a fixed order: header bytes, data placeholders, checksum, then
 * tail. The nAttrNum counters restart at 0 on every call, but neither method clears the lists, so
 * each call only adds to whatever the lists already hold.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualBasic;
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
        /// The low byte of nFrameFlags selects the variant: 1 is MPI and 2 is FM355. nStatus 0 and
        /// non-zero select opposite roles in each variant. Frames are assembled as hex strings
        /// without spaces and then cut into two-character bytes. Any exception is caught and shown
        /// in a message box, for example a label array shorter than the header. Entries already
        /// appended before the failure stay in the lists.
        /// </summary>
        public void UpdateMPIProtocol(FrameDataItem item)
        {
                // nTemp is reused three ways: first as an item or word count, then as the bit
                // address written into the frame, and later as the index of the first data
                // placeholder.
                int nTemp = 0;
                // nByteLen is the number of data bytes the frame carries. It sizes the length
                // fields and the number of placeholder entries. It stays 0 when no data-type case
                // matches.
                int nByteLen = 0;
                int checkBit;
                // n and m count the entries appended to the send and receive lists in this call.
                // Each one becomes the nAttrNum of the next entry on its side.
                int m = 0;
                int n = 0;
                // These are chosen after the frames are built, from either the data or the
                // destination fields, and stamped on every placeholder entry.
                int nDataType = 0;
                int nDataOff = 0;
                
                string sTemp = "";
                string temp = "";
                // sFrame and sRcvFrame first hold comma-separated byte labels. sRcvFrame is then
                // reused for the receive frame itself, and in FM355 sFrame is reused for a second
                // label set.
                string sFrame = "";
                string sRcvFrame = "";

                // The Split results replace these 50-slot arrays, so the usable label count is the
                // number of comma fields in the chosen string. Every header byte index must stay
                // below that count.
                string[] noteFrame = new string[50];
                string[] rcvNoteFrame = new string[50];
                string[] rcvNote = new string[50];

                try
                {
                    DataInfo dataInfo = new DataInfo();
                    DataInfo rcvdataInfo = new DataInfo();

                    // m_ComItem is a class field set here. Its nMode decides the frame layout in
                    // every branch below, so it has to be set before the switch.
                    m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

                    //设置帧头
                    int index = item.nFrameFlags & 0xFF;
                    // Any value other than 1 or 2 leaves sTemp and sRcvFrame empty, so no header
                    // entries are made. The tail then comes from whatever sDataEnd and sRcvDataEnd
                    // the item already holds.
                    switch (index)
                    {
                        case 1://表头域
                            // There is one label per send-header byte in order, empty fields
                            // included. Each label becomes the sNote of the entry at the same
                            // index.
                            sFrame = "开始符,数据长度LE,数据长度Ler,开始符,目的地址,源地址,功能码,,,分界符,帧序号,固定,固定,固定,固定,固定,固定,GU单元参数,GU单元参数,字节个数,字节个数,04读05写,GU单元参数,GU单元,GU单元,GU单元,GU单元,数据个数,数据个数,DB号,DB号,存储器类型,存储器偏移,存储器偏移,存储器偏移,存储区,存储区,数据位数,数据位数,,,,,,,,,,,";
                            noteFrame = sFrame.Split(',');
                            sRcvFrame = "开始符,数据长度LE,数据长度Ler,开始符,目的地址,源地址,功能码,,,固定,固定,帧序号,,,,,,,,,,,,,,,,,";
                            rcvNoteFrame = sRcvFrame.Split(',');

                            // In this role the send frame is a read request made of address fields
                            // only. The receive frame is a short fixed reply. No data placeholders
                            // are added because nCopyFlags is 0.
                            if (item.nStatus == 0)//MPI协议 接收方解释
                            {
                                // Without spaces this is 26 bytes. The station byte, the byte
                                // count (2 bytes), the area (3 bytes) and the bit address (3
                                // bytes) bring it to 35 bytes. The length bytes 1F (31) equal 35
                                // minus the four leading bytes.
                                sTemp = "68 1F 1F 68 80 7C 16 02 F1 01 32 01 00 00 33 02 00 0E 00 00 04 01 12 0A 10 02";//68 04 04 68 08 02 00 5C 16

                                sTemp = sTemp.Replace(" ", "");
                                //读取或者写入本机PLC站点号
                                sTemp = sTemp.Insert(8, (item.nStation + 0x80).ToString("X2"));//目的PLC站点号

                                sRcvFrame = "68 08 08 68 80 7C 02 16 B0 07 01";
                                sRcvFrame = sRcvFrame.Replace(" ", "");
                                //读取或者写入本机PLC站点号
                                sRcvFrame = sRcvFrame.Insert(10, (item.nStation + 0x80).ToString("X2"));//源PLC站点号
                                // Both directions use the same two-byte tail. Each tail byte later
                                // becomes its own tail entry.
                                item.sRcvDataEnd = "16E5";
                                item.sDataEnd = "16E5";
                                item.nCopyFlags = 0;

                                // Mode 1 takes the count from nDataType and the area and bit
                                // address from the destination fields. The other branch does the
                                // reverse: the count from nDesType and the area and offset from
                                // the data fields.
                                if (m_ComItem.nMode == 1)
                                {
                                    
                                    switch (item.nDataType)
                                    {
                                        case 1:
                                            // For bits, nTemp rounds up to 16-bit words and
                                            // nByteLen rounds up to bytes. For example, 20 bits
                                            // give nTemp 2 and nByteLen 3.
                                            nTemp = (item.nNumber + 15) / 16;
                                            nByteLen = (item.nNumber + 7) / 8;
                                            break;
                                        case 0:
                                        case 2:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        default:
                                            break;
                                    }
                                    // The byte count is written as four hex digits, high byte
                                    // first, so 3 bytes gives "0003".
                                    sTemp += nByteLen.ToString("X4");

                                    // The area takes three bytes: two for a DB number or a
                                    // constant, then the area code. DB 5 gives "000584". Types
                                    // outside 0 to 3 add nothing, which makes the header three
                                    // bytes shorter.
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                            sTemp += "000082";
                                            break;
                                        case 1:
                                            sTemp += "000083";
                                            break;
                                        case 2:
                                            sTemp += "000184";
                                            break;
                                        case 3:
                                            sTemp += item.nDataDBNo.ToString("X4");
                                            sTemp += "84";
                                            break;
                                        default:
                                            break;
                                    }
                                    // The bit address is byte offset times 8 plus the bit number.
                                    // nDesOff 10 and nDesOff2 3 give 83, which is written below as
                                    // "000053". This replaces the word count computed above.
                                    nTemp = (item.nDesOff * 8 + item.nDesOff2);
                                }
                                else
                                {
                                    // Type 0 counts bits unless nCloudType is non-zero, in which
                                    // case it counts 2-byte items like type 1. Type 2 uses 4 bytes
                                    // per item.
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                            if (item.nCloudType == 0)
                                            {
                                                nTemp = (item.nNumber + 15) / 16;
                                                nByteLen = (item.nNumber + 7) / 8;
                                            }
                                            else
                                            {
                                                nTemp = item.nNumber;
                                                nByteLen = item.nNumber * 2;
                                            }
                                            break;
                                        case 1:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        case 2:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 4;
                                            break;
                                        default:
                                            break;
                                    }
                                    sTemp += nByteLen.ToString("X4");

                                    switch (item.nDataType)
                                    {
                                        case 0:
                                            sTemp += "000081";
                                            break;
                                        case 1:
                                            sTemp += "000082";
                                            break;
                                        case 2:
                                            sTemp += "000083";
                                            break;
                                        case 3:
                                            sTemp += "000184";
                                            break;
                                        case 4:
                                            sTemp += item.nDataDBNo.ToString("X4");
                                            sTemp += "84";
                                            break;
                                        default:
                                            break;
                                    }
                                    // This is the same bit-address formula, taken from the data
                                    // offsets instead.
                                    nTemp = (item.nDataOff * 8 + item.nDataOff2);
                                }
                                // The address is six hex digits, which is three bytes, high byte
                                // first.
                                sTemp += nTemp.ToString("X6");
                            }
                            else//MPI协议 发送方解释
                            {
                                // In this role the send frame is a write request carrying nByteLen
                                // data bytes after the header, and those bytes are filled through
                                // placeholders because nCopyFlags is 1. The receive frame is a
                                // short fixed reply with the station as the sixth byte.
                                item.sRcvDataEnd = "16E5";
                                item.sDataEnd = "16E5";
                                sRcvFrame = "68 08 08 68 80 5C 02 16 B0 07 01";
                                sRcvFrame = sRcvFrame.Replace(" ", "");
                                sRcvFrame = sRcvFrame.Insert(10, (item.nStation + 0x80).ToString("X2"));
                                // sTemp starts with only the first start byte. Each mode branch
                                // appends the length byte twice and the second start byte, so
                                // after the spaces go the station insert below again uses index 8.
                                sTemp = "68 ";
                                item.nCopyFlags = 1;
                                if (m_ComItem.nMode == 1)
                                {
                                    // In mode 1 only nByteLen survives from this switch. nTemp is
                                    // overwritten right after with the bit address from the data
                                    // offsets.
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                            if (item.nCloudType == 0)
                                            {
                                                nTemp = (item.nNumber + 15) / 16;
                                                nByteLen = (item.nNumber + 7) / 8;
                                            }
                                            else
                                            {
                                                nTemp = item.nNumber;
                                                nByteLen = item.nNumber * 2;
                                            }
                                            break;
                                        case 1:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        case 2:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 4;
                                            break;
                                        default:
                                            break;
                                    }
                                    nTemp = (item.nDataOff * 8 + item.nDataOff2);
                                    // The length byte is nByteLen + 35. The header is 39 bytes
                                    // once the station byte is inserted, which is 35 after the
                                    // four leading bytes. For nByteLen 4 the value is 39 ("27"),
                                    // written twice.
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += "68 80 5C 16 02 F1 01 32 01 00 00 43 02 00 0E";
                                    // This two-byte field is the data length plus 4, so nByteLen 4
                                    // gives "0008".
                                    sTemp += (nByteLen + 4).ToString("X4");
                                    sTemp += "05 01 12 0A 10";
                                    // Mode 1 picks the area from nDataType. Types 0 to 2 give
                                    // codes 81, 82 and 83 through 0x81 + nDataType. Type 3 gives
                                    // "000184", and type 4 puts the DB number in front of 84.
                                    switch (item.nDataType)
                                    {
                                        case 0:
                                        case 1:
                                        case 2:
                                            // Only a single item of type 2 writes "01" here. Every
                                            // other case writes "02".
                                            if ((item.nDataType == 2) && (item.nNumber == 1))
                                            {
                                                sTemp += "01";
                                            }
                                            else
                                            {
                                                sTemp += "02";
                                            }
                                            sTemp += "0001";
                                            sTemp += "0000" + (0x81 + item.nDataType).ToString("X2");
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            // The data length in bits is nByteLen * 8 as four hex
                                            // digits, so 4 bytes gives "0020".
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 3:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += "000184";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 4:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += item.nDataDBNo.ToString("X4");
                                            sTemp += "84";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else if (m_ComItem.nMode == 2)
                                {
                                    // Mode 2 builds the same layout as mode 1, but one fixed
                                    // header byte reads 06 instead of 16. It picks the area case
                                    // from nDesType, although the 0x81-based code in cases 0 and 1
                                    // still adds nDataType.
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                            if (item.nCloudType == 0)
                                            {
                                                nTemp = (item.nNumber + 15) / 16;
                                                nByteLen = (item.nNumber + 7) / 8;
                                            }
                                            else
                                            {
                                                nTemp = item.nNumber;
                                                nByteLen = item.nNumber * 2;
                                            }
                                            break;
                                        case 1:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        case 2:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 4;
                                            break;
                                        default:
                                            break;
                                    }
                                    // As in mode 1, only nByteLen is kept from the switch above,
                                    // and the bit address comes from the data offsets.
                                    nTemp = (item.nDataOff * 8 + item.nDataOff2);
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += "68 80 5C 06 02 F1 01 32 01 00 00 43 02 00 0E";
                                    sTemp += (nByteLen + 4).ToString("X4");
                                    sTemp += "05 01 12 0A 10";
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                        case 1:
                                            if ((item.nDesType == 1) && (item.nNumber == 1))
                                            {
                                                sTemp += "01";
                                            }
                                            else
                                            {
                                                sTemp += "02";
                                            }
                                            sTemp += "0001";
                                            sTemp += "0000" + (0x81 + item.nDataType).ToString("X2");
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 2:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += "000184";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 3:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += item.nDataDBNo.ToString("X4");
                                            sTemp += "84";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else  //自由口模式
                                {
                                    // Free-port mode takes the count from nDataType as the
                                    // receiver's mode 1 does. It takes the bit address from the
                                    // destination fields and the area case from nDesType.
                                    switch (item.nDataType)
                                    {
                                        case 1:
                                            nTemp = (item.nNumber + 15) / 16;
                                            nByteLen = (item.nNumber + 7) / 8;
                                            break;
                                        case 0:
                                        case 2:
                                            nTemp = item.nNumber;
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        default:
                                            break;
                                    }
                                    // The bit address here comes from the destination offsets, for
                                    // example nDesOff 2 and nDesOff2 5 give 21, "000015".
                                    nTemp = (item.nDesOff * 8 + item.nDesOff2);
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += (nByteLen + 35).ToString("X2");
                                    sTemp += "68 80 5C 16 02 F1 01 32 01 00 00 43 02 00 0E";
                                    sTemp += (nByteLen + 4).ToString("X4");
                                    sTemp += "05 01 12 0A 10";
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                        case 1:
                                            if ((item.nDesType == 1) && (item.nNumber == 1))
                                            {
                                                sTemp += "01";
                                            }
                                            else
                                            {
                                                sTemp += "02";
                                            }
                                            sTemp += "0001";
                                            sTemp += "0000" + (0x81 + item.nDataType).ToString("X2");
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 2:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += "000184";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        case 3:
                                            sTemp += "02";
                                            sTemp += "0001";
                                            sTemp += item.nDataDBNo.ToString("X4");
                                            sTemp += "84";
                                            sTemp += nTemp.ToString("X6");
                                            sTemp += "0004";
                                            sTemp += (nByteLen * 8).ToString("X4");
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                sTemp = sTemp.Replace(" ", "");
                                // The sender string holds 68, LE, LEr, 68 before this point, so
                                // index 8 is again byte 4. The station number plus 0x80 is
                                // inserted here.
                                sTemp = sTemp.Insert(8, (item.nStation + 0x80).ToString("X2"));
                            }
                            sTemp = sTemp.Replace(" ", "");
                            break;
                        case 2://FM355
                            // For FM355 this string first labels the send bytes. In the nStatus 0
                            // role it is then overwritten with labels for the longer receive
                            // frame.
                            sFrame = "开始符,数据长度LE,数据长度Ler,开始符,目的地址,源地址,功能码,,,固定,固定,帧序号,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,,,,,,,,,,,,,";

                            // In this role the send frame is a fixed 12-byte frame once the
                            // station is inserted. The receive frame carries nByteLen data bytes,
                            // so the placeholders go to the receive list.
                            if (item.nStatus == 0)//H1工站解释
                            {
                                noteFrame = sFrame.Split(',');
                                sFrame = "开始符,数据长度LE,数据长度Ler,开始符,目的地址,源地址,功能码,,,分界符,帧序号,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,UU固定,GU固定,字节个数,GU固定,GU固定,04读05写,读取格式,DU固定,DU固定,数据位数,数据位数,,,,,,,,,,,,,,";
                                rcvNoteFrame = sFrame.Split(',');
                                // The station insert at index 8 places the station plus 0x80
                                // before the 80, as the fifth byte.
                                sTemp = "68 08 08 68 80 5C 16 02 B0 07 01";//68 04 04 68 08 02 00 5C 16
                                sTemp = sTemp.Replace(" ", "");
                                sTemp = sTemp.Insert(8, (item.nStation + 0x80).ToString("X2"));
                                item.sDataEnd = "16E5";
                                sRcvFrame = "68";
                                item.sRcvDataEnd = "16E5";
                                item.nCopyFlags = 1;

                                // The count comes from nDataType here only to size nByteLen. The
                                // receive frame carries no address field.
                                if (m_ComItem.nMode == 1)
                                {
                                    switch (item.nDataType)
                                    {
                                        case 1:
                                            nByteLen = (item.nNumber + 7) / 8;
                                            break;
                                        case 0:
                                        case 2:
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        default:
                                            break;
                                    }
                                    // The length byte is nByteLen + 25. The fixed receive header
                                    // is 29 bytes, which is 25 after the four leading bytes. For 3
                                    // data bytes the value is 28 ("1C"), written twice.
                                    sRcvFrame += (nByteLen + 25).ToString("X2");
                                    sRcvFrame += (nByteLen + 25).ToString("X2");
                                    sRcvFrame += "68 80";
                                    // The station is appended right after 80, so it is the sixth
                                    // byte, the same place that Insert(10) reaches in the other
                                    // receive frames.
                                    sRcvFrame += (item.nStation + 0x80).ToString("X2");
                                    sRcvFrame += "5C 02 16 F1 01 32 03 00 00 33 02 00 02 00";
                                    //此种情况比较特殊(仅Y0.0),但实际接收字节为4个字节是一致的。
                                    if ((item.nDataType == 1) && (item.nDesType <= 1) && (item.nNumber == 1))
                                    {
                                        sRcvFrame += "05";
                                    }
                                    else
                                    {
                                        // One byte holds the data length plus 4. For example, 6
                                        // data bytes give "0A".
                                        sRcvFrame += (nByteLen + 4).ToString("X2");
                                    }
                                    sRcvFrame += "00 00 04 01 FF 04";
                                    // The bit count is written as four hex digits, so 6 bytes
                                    // gives "0030".
                                    sRcvFrame += (nByteLen * 8).ToString("X4");
                                }
                                else
                                {
                                    // Outside mode 1 the count follows nDesType, with nCloudType
                                    // deciding between bits and 2-byte items for type 0.
                                    switch (item.nDesType)
                                    {
                                        case 0:
                                            if (item.nCloudType == 0)
                                            {
                                                nByteLen = (item.nNumber + 7) / 8;
                                            }
                                            else
                                            {
                                                nByteLen = item.nNumber * 2;
                                            }
                                            break;
                                        case 1:
                                            nByteLen = item.nNumber * 2;
                                            break;
                                        case 2:
                                            nByteLen = item.nNumber * 4;
                                            break;
                                        default:
                                            break;
                                    }
                                    sRcvFrame += (nByteLen + 25).ToString("X2");
                                    sRcvFrame += (nByteLen + 25).ToString("X2");
                                    sRcvFrame += "68 80";
                                    sRcvFrame += (item.nStation + 0x80).ToString("X2");
                                    sRcvFrame += "5C 02 16 F1 01 32 03 00 00 33 02 00 02 00";
                                    //此种情况比较特殊(仅Y0.0),但实际接收字节为4个字节是一致的。
                                    if ((item.nDataType <= 2) && (item.nDesType == 0) && (item.nNumber == 1))
                                    {
                                        sRcvFrame += "05";
                                    }
                                    else
                                    {
                                        sRcvFrame += (nByteLen + 4).ToString("X2");
                                    }
                                    sRcvFrame += "00 00 04 01 FF 04";
                                    sRcvFrame += (nByteLen * 8).ToString("X4");
                                }
                                sRcvFrame = sRcvFrame.Replace(" ", "");
                            }
                            else//FM355协议 H2工站解释
                            {
                                // In this role both frames are fixed and nCopyFlags is 0, so no
                                // placeholders are added. The send and receive labels both come
                                // from the same first label string.
                                noteFrame = sFrame.Split(',');
                                rcvNoteFrame = sFrame.Split(',');
                                item.sDataEnd = "16E5";
                                item.sRcvDataEnd = "16E5";
                                item.nCopyFlags = 0;
                                // This is 25 bytes before the station is inserted at index 10,
                                // where it becomes the sixth byte.
                                sRcvFrame = "68 16 16 68 80 7C 02 16 F1 01 32 03 00 00 43 02 00 02 00 01 00 00 05 01 FF";
                                sRcvFrame = sRcvFrame.Replace(" ", "");
                                sRcvFrame = sRcvFrame.Insert(10, (item.nStation + 0x80).ToString("X2"));

                                sTemp = "68 08 08 68 80 7C 16 02 B0 07 01";
                                sTemp = sTemp.Replace(" ", "");
                                sTemp = sTemp.Insert(8, (item.nStation + 0x80).ToString("X2"));
                            }

                            break;
                    }

                    //计算校验域
                    item.nECCType = 3;
                    item.nECCStart = 4;

                    item.nRcvECCType = 3;
                    item.nRcvECCStart = 4;

                    //变量初始化
                    if (((item.nStatus == 1) && (m_ComItem.nMode == 0)) || ((item.nStatus == 0) && (m_ComItem.nMode == 1)))
                    {
                        nDataType = item.nDataType;
                        nDataOff = item.nDataOff;
                    }
                    else
                    {
                        nDataType = item.nDesType;
                        nDataOff = item.nDesOff;
                    }   
                   
                    n = 0;
                    m = 0;
                   
                    // sDataTop keeps the whole header string and nDataTopLen its byte count. An
                    // odd-length string would lose its last character in the halving.
                    item.sDataTop = sTemp;
                    item.nDataTopLen = sTemp.Length / 2;
                    // Each header byte becomes one entry with nFrameType 0, nFunc 0 (send side)
                    // and nCMPflag 1. Its value is the two hex characters and its label comes from
                    // the same index.
                    for (checkBit = 0; checkBit < item.nDataTopLen; checkBit++)/*设置报文头域*/
                    {
                        dataInfo = new DataInfo();
                        dataInfo.nFrameSource = m_nType;
                        dataInfo.nFrameNum = item.nFrameNum;
                        dataInfo.nAttrNum = n;
                        dataInfo.nFrameType = 0;
                        dataInfo.nFunc = 0;
                        dataInfo.nCMPflag = 1;
                        temp = sTemp.Substring((checkBit * 2), 2).Trim();
                        dataInfo.sDataValue = temp;
                        dataInfo.sNote = noteFrame[checkBit];
                        m_SendAttrList.Add(dataInfo);
                        n += 1;
                    }
                    item.sRcvDataTop = sRcvFrame;
                    item.nRcvDataTopLen = sRcvFrame.Length / 2;
                    // The receive header is mirrored the same way with nFunc 1, labelled from
                    // rcvNoteFrame.
                    for (checkBit = 0; checkBit < item.nRcvDataTopLen; checkBit++)
                    {
                        rcvdataInfo = new DataInfo();
                        rcvdataInfo.nFrameSource = m_nType;
                        rcvdataInfo.nFrameNum = item.nFrameNum;
                        rcvdataInfo.nAttrNum = m;
                        rcvdataInfo.nFrameType = 0;
                        rcvdataInfo.nFunc = 1;
                        rcvdataInfo.nCMPflag = 1;
                        temp = sRcvFrame.Substring((checkBit * 2), 2).Trim();
                        rcvdataInfo.sDataValue = temp;
                        rcvdataInfo.sNote = rcvNoteFrame[checkBit];
                        m_RcvAttrList.Add(rcvdataInfo);
                        m += 1;
                    }
                    // One placeholder is added per data byte with nFrameType 1. All of them share
                    // nStartAttrNum, the index of the first one, and each one carries the type,
                    // offset, item count and total byte length. nStatus values other than 0 and 1
                    // add nothing.
                    if (item.nCopyFlags == 1)//需要拷贝指定Buffers数据
                    {
                        if (item.nStatus == 1)//发送
                        {
                            // nTemp now holds the index of the first placeholder.
                            nTemp = n;
                            for (checkBit = 0; checkBit < nByteLen; checkBit++)
                            {
                                dataInfo = new DataInfo();
                                dataInfo.nFrameSource = m_nType;
                                dataInfo.nFrameNum = item.nFrameNum;
                                dataInfo.nAttrNum = n;
                                dataInfo.nStartAttrNum = nTemp;
                                dataInfo.nFrameType = 1;
                                dataInfo.nFunc = 0;
                                dataInfo.nDataType = nDataType;
                                dataInfo.nDataOff = nDataOff;
                                dataInfo.nNumber = item.nNumber;
                                dataInfo.nByteLen = nByteLen;
                                m_SendAttrList.Add(dataInfo);
                                n += 1;
                            }
                        }
                        else if (item.nStatus == 0)//接收
                        {
                            nTemp = m;
                            for (checkBit = 0; checkBit < nByteLen; checkBit++)
                            {
                                rcvdataInfo = new DataInfo();
                                rcvdataInfo.nFrameSource = m_nType;
                                rcvdataInfo.nFrameNum = item.nFrameNum;
                                rcvdataInfo.nAttrNum = m;
                                rcvdataInfo.nStartAttrNum = nTemp;
                                rcvdataInfo.nFrameType = 1;
                                rcvdataInfo.nFunc = 1;
                                rcvdataInfo.nDataType = nDataType;
                                rcvdataInfo.nDataOff = nDataOff;
                                rcvdataInfo.nNumber = item.nNumber;
                                rcvdataInfo.nByteLen = nByteLen;
                                m_RcvAttrList.Add(rcvdataInfo);
                                m += 1;
                            }
                        }
                    }

                    // The checksum entry covers entries nECCStart through n - 1 and sits at index
                    // n as a single byte. For example, an MPI write with a 39-byte header and 4
                    // data bytes covers 4 to 42 and puts the checksum at 43.
                    if (item.nECCType != 0)
                    {
                        item.nECCEnd = n - 1;
                        item.nECCPos = n;
                        dataInfo = new DataInfo();
                        dataInfo.nFrameSource = m_nType;
                        dataInfo.nFrameNum = item.nFrameNum;
                        dataInfo.nAttrNum = n;
                        dataInfo.nStartAttrNum = n;
                        dataInfo.nFrameType = 2;
                        dataInfo.nFunc = 0;
                        dataInfo.nECCType = item.nECCType;
                        dataInfo.nECCStart = item.nECCStart;
                        dataInfo.nECCEnd = item.nECCEnd;
                        dataInfo.nByteLen = 1;
                        m_SendAttrList.Add(dataInfo);
                        n += 1;
                    }
                    // The receive checksum spans from index 4 through the last receive header or
                    // placeholder entry and sits right after it.
                    if (item.nRcvECCType != 0)
                    {
                        item.nRcvECCEnd = m - 1;
                        item.nRcvECCPos = m;
                        rcvdataInfo = new DataInfo();
                        rcvdataInfo.nFrameSource = m_nType;
                        rcvdataInfo.nFrameNum = item.nFrameNum;
                        rcvdataInfo.nAttrNum = m;
                        rcvdataInfo.nStartAttrNum = m;
                        rcvdataInfo.nFrameType = 2;
                        rcvdataInfo.nFunc = 1;
                        rcvdataInfo.nECCType = item.nRcvECCType;
                        rcvdataInfo.nECCStart = item.nRcvECCStart;
                        rcvdataInfo.nECCEnd = item.nRcvECCEnd;
                        rcvdataInfo.nByteLen = 1;
                        m_RcvAttrList.Add(rcvdataInfo);
                        m += 1;
                    }
                    //设置报文尾域
                    rcvNote[0] = "结束符";
                    rcvNote[1] = "结束符";

                    // Tail entries follow the checksum. Unlike the header entries, they leave
                    // nCMPflag unset.
                    item.nDataEndLen = item.sDataEnd.Length / 2;
                    for (checkBit = 0; checkBit < item.nDataEndLen; checkBit++)
                    {
                        dataInfo = new DataInfo();
                        dataInfo.nFrameSource = m_nType;
                        dataInfo.nFrameNum = item.nFrameNum;
                        dataInfo.nAttrNum = n;
                        dataInfo.nFrameType = 0;
                        dataInfo.nFunc = 0;
                        temp = item.sDataEnd.Substring((checkBit * 2), 2).Trim();
                        dataInfo.sDataValue = temp;
                        dataInfo.sNote = rcvNote[checkBit];
                        m_SendAttrList.Add(dataInfo);
                        n += 1;
                    }

                    item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                    for (checkBit = 0; checkBit < item.nRcvDataEndLen; checkBit++)
                    {
                        rcvdataInfo = new DataInfo();
                        rcvdataInfo.nFrameSource = m_nType;
                        rcvdataInfo.nFrameNum = item.nFrameNum;
                        rcvdataInfo.nAttrNum = m;
                        rcvdataInfo.nFrameType = 0;
                        rcvdataInfo.nFunc = 1;
                        temp = item.sRcvDataEnd.Substring((checkBit * 2), 2).Trim();
                        rcvdataInfo.sDataValue = temp;
                        rcvdataInfo.sNote = rcvNote[checkBit];
                        m_RcvAttrList.Add(rcvdataInfo);
                        m += 1;
                    }
                }
                catch (Exception ex)
                {
                    // The method name is prefixed so the message shows which builder failed. The
                    // item keeps whatever fields were written before the exception.
                    MessageBox.Show("UpdateMPIProtocol: " + ex.Message);
                }
        }

        /// <summary>
        /// Builds an Omron Host Link frame pair whose FINS command is written as ASCII text, so
        /// each character becomes one entry. It shares the entry order and list handling with the
        /// MPI builder. There is no try/catch, so exceptions reach the caller.
        /// </summary>
        public void UpdateOmronHostlinkProtocol(FrameDataItem item)
        {
            int nTemp = 0;
            int nByteLen = 0;
            int n = 0;
            int m = 0;
            int checkBit;
            int nDataType = 0;
            int nDataOff = 0;
            int nDataOff2 = 0;
            string sTemp = "";
            // command holds one code byte per area index, and the frame indexes it with the
            // selected data type, so that type has to be 0 to 3.
            byte[] command = new byte[4];
            byte[] fins = new byte[50];
            byte[] finsdata = new byte[50];
            byte[] finsrcv = new byte[50];
            byte[] data;
            string[] noteFrame = new string[50];
            string[] rcvNoteFrame = new string[50];
            string[] rcvNote = new string[50];
            DataInfo dataInfo = new DataInfo();
            DataInfo rcvdataInfo = new DataInfo();

            m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

            sTemp = "起始,站点号,站点号,FINS头,FINS头,等待时间,服务码,服务码,服务码,服务码,服务码,服务码,,,命令,命令,命令,命令,数据类型,数据类型,起始地址,起始地址,起始地址,起始地址,位地址,位地址,数据长度,数据长度,数据长度,数据长度,,,,,,,,,";
            noteFrame = sTemp.Split(',');
            sTemp = "起始,站点号,站点号,FINS头,FINS头,服务码,服务码,服务码,服务码,服务码,服务码,,,,,命令,命令,命令,命令,正确,正确,正确,正确,,,,,,,,,";
            rcvNoteFrame = sTemp.Split(',');

            // Placeholders are always added, on the send side for status 1 and on the receive side
            // otherwise.
            item.nCopyFlags = 1;
            nTemp = item.nNumber;
            // The send header is 30 bytes: a 14-character prefix plus 16 characters of command
            // text. The receive header is 23 bytes.
            finsdata = new byte[30];
            finsrcv = new byte[23];
            // The special case is a single bit written in mode 0. It uses another code table and a
            // one-byte data length that is not doubled, and it grows the send header to 31 bytes.
            if ((m_ComItem.nMode == 0) && (item.nDataType == 1) && (item.nStatus == 1) && (item.nNumber == 1))
            {
                command[0] = 0x30;
                command[1] = 0x32;
                command[2] = 0x31;
                command[3] = 0x02;
                nByteLen = nTemp;
                finsdata = new byte[31];
            }
            else
            {
                // By default each item is one word, so the byte count is twice the count before
                // the ASCII doubling.
                nByteLen = nTemp * 2;
                // Status and cloud type are read from m_nCurDataItem here, while every other field
                // comes from item.
                if (((m_nCurDataItem.nStatus == 0) && (m_ComItem.nMode == 0))
                    || ((m_nCurDataItem.nStatus == 1) && (m_ComItem.nMode == 1)) || (m_ComItem.nMode == 2))
                {
                    if ((item.nDesType == 0) && (m_nCurDataItem.nCloudType == 0))
                    {
                        // Bits are rounded up to whole words, so 20 bits give 2 words and 4 bytes.
                        nTemp = (item.nNumber + 15) / 16;
                        nByteLen = nTemp * 2;
                    }
                }

                command[0] = 0xB0;
                command[1] = 0xB2;
                command[2] = 0xB1;
                command[3] = 0x82;
                if (((m_nCurDataItem.nStatus == 0) && (m_ComItem.nMode == 0)) ||
                    ((m_nCurDataItem.nStatus == 1) && (m_ComItem.nMode == 1)) || (m_ComItem.nMode == 2))
                {
                    // Type 2 counts two words per item, so 3 items give nTemp 6 and nByteLen 12.
                    if (item.nDesType == 2)
                    {
                        nTemp = item.nNumber * 2;
                        nByteLen = nTemp * 2;
                    }
                }
                // Every byte travels as two ASCII characters, so 12 bytes become 24 placeholder
                // entries and 20 bits become 8.
                nByteLen *= 2;//1个字节用2个Ansi表示
            }

            // This selection builds the command. Status 0 in mode 0, status 1 in mode 1, or any
            // item in mode 2 uses the data fields. Otherwise the destination fields are used.
            if (((item.nStatus == 0) && (m_ComItem.nMode == 0)) || ((item.nStatus == 1) && (m_ComItem.nMode == 1)) || (m_ComItem.nMode == 2))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
                nDataOff2 = item.nDataOff2;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
                nDataOff2 = item.nDesOff2;
            }

            if (item.nStatus == 0)
            {
                item.sDataEnd = "2A0D";     //OMRON PLC的通信帧结束符
                item.sRcvDataEnd = "2A0D";  //OMRON PLC的通信帧结束符
                // A read is "0101", the area code, the address high and low bytes, "00" for the
                // bit, then the count high and low bytes. For example, offset 100 and count 10
                // give "0101" + code + "0064" + "00" + "000A".
                sTemp = "0101";
                sTemp += command[nDataType].ToString("X2");
                sTemp += ((nDataOff >> 8) & 0xFF).ToString("X2");
                sTemp += ((nDataOff) & 0xFF).ToString("X2");
                sTemp += "00";
                sTemp += ((nTemp >> 8) & 0xFF).ToString("X2");
                sTemp += ((nTemp) & 0xFF).ToString("X2");
                // The 16 characters become 16 ASCII bytes, which are copied to send bytes 14 to
                // 29.
                data = System.Text.Encoding.ASCII.GetBytes(sTemp);
                finsrcv[15] = 0x30;//0X30=48 明确指出按ASCII码解释
                finsrcv[16] = 0x31;//0X31=49
                finsrcv[17] = 0x30;//0X30=48
                finsrcv[18] = 0x31;//0X31=49
            }
            else
            {
                item.sDataEnd = "2A0D";     //OMRON PLC的通信帧结束符
                item.sRcvDataEnd = "2A0D";  //OMRON PLC的通信帧结束符
                // A write uses the same layout as a read but starts with "0102" and puts the bit
                // number where a read has "00".
                sTemp = "0102";
                sTemp += command[nDataType].ToString("X2");
                sTemp += ((nDataOff >> 8) & 0xFF).ToString("X2");
                sTemp += ((nDataOff) & 0xFF).ToString("X2");
                sTemp += nDataOff2.ToString("X2");
                sTemp += ((nTemp >> 8) & 0xFF).ToString("X2");
                sTemp += ((nTemp) & 0xFF).ToString("X2");
                data = System.Text.Encoding.ASCII.GetBytes(sTemp);
                finsrcv[15] = 0x30;//0X30=48 明确指出按ASCII码解释
                finsrcv[16] = 0x31;//0X31=49
                finsrcv[17] = 0x30;//0X30=48
                finsrcv[18] = 0x32;//0X32=50
            }
            // Receive bytes 19 to 22 are ASCII "0000". Bytes 15 to 18 were filled above with the
            // command text "0101" or "0102".
            finsrcv[19] = 0x30;//0X30=48 明确指出按ASCII码解释
            finsrcv[20] = 0x30;//0X30=48
            finsrcv[21] = 0x30;//0X30=48
            finsrcv[22] = 0x30;//0X30=48
            // The send prefix is 14 ASCII characters at bytes 0 to 13. The receive prefix is 15
            // characters at bytes 0 to 14, so together with bytes 15 to 22 all 23 receive bytes
            // are set.
            fins = System.Text.Encoding.ASCII.GetBytes("@00FA000000000");
            fins.CopyTo(finsdata, 0);
            fins = System.Text.Encoding.ASCII.GetBytes("@00FA0040000000");
            fins.CopyTo(finsrcv, 0);
            // With the usual 30-byte array, the 16 command characters fill it exactly from index
            // 14.
            data.CopyTo(finsdata, 14);
            if ((m_ComItem.nMode == 0) && (item.nDataType == 1) && (item.nStatus == 1) && (item.nNumber == 1))
            {
                // The extra last byte of the 31-byte special frame is ASCII '0'.
                finsdata[30] = 0x30;
            }

            //计算校验域
            item.nECCType = 4;
            // Checksum type 4 is set for both directions, so the two checksum blocks below always
            // run.
            item.nRcvECCType = 4;

            //变量初始化
            if (((item.nStatus == 1) && (m_ComItem.nMode == 0)) || ((item.nStatus == 0) && (m_ComItem.nMode == 1)))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
            }
            n = 0;
            m = 0;

            item.sDataTop = "";
            // The byte count comes from the array length. sDataTop is rebuilt as the hex of each
            // ASCII byte, so '@' becomes "40".
            item.nDataTopLen = finsdata.Length;
            for (checkBit = 0; checkBit < item.nDataTopLen; checkBit++)/*设置报文头域*/
            {
                dataInfo = new DataInfo();
                dataInfo.nFrameSource = m_nType;
                dataInfo.nFrameNum = item.nFrameNum;
                dataInfo.nFrameType = 0;
                dataInfo.nFunc = 0;
                dataInfo.nAttrNum = n;
                dataInfo.nCMPflag = 1;
                dataInfo.sDataValue = finsdata[checkBit].ToString("X2");
                item.sDataTop += dataInfo.sDataValue;
                dataInfo.sNote = noteFrame[checkBit];
                m_SendAttrList.Add(dataInfo);
                n += 1;
            }

            item.sRcvDataTop = "";
            item.nRcvDataTopLen = finsrcv.Length;
            for (checkBit = 0; checkBit < item.nRcvDataTopLen; checkBit++)
            {
                rcvdataInfo = new DataInfo();
                rcvdataInfo.nFrameSource = m_nType;
                rcvdataInfo.nFrameNum = item.nFrameNum;
                rcvdataInfo.nFunc = 1;
                rcvdataInfo.nFrameType = 0;
                rcvdataInfo.nAttrNum = m;
                rcvdataInfo.nCMPflag = 1;
                sTemp = finsrcv[checkBit].ToString("X2");
                item.sRcvDataTop += sTemp;
                rcvdataInfo.sDataValue = finsrcv[checkBit].ToString("X2");
                rcvdataInfo.sNote = rcvNoteFrame[checkBit];
                m_RcvAttrList.Add(rcvdataInfo);
                m += 1;
            }
            // Because nCopyFlags was set to 1 above, this block always runs.
            if (item.nCopyFlags == 1)//需要拷贝指定Buffers数据
            {
                if (item.nStatus == 1) //发送
                {
                    nTemp = n;
                    for (checkBit = 0; checkBit < nByteLen; checkBit++)
                    {
                        dataInfo = new DataInfo();
                        dataInfo.nFrameNum = item.nFrameNum;
                        dataInfo.nFrameSource = m_nType;
                        dataInfo.nAttrNum = n;
                        dataInfo.nStartAttrNum = nTemp;
                        dataInfo.nFrameType = 1;
                        dataInfo.nFunc = 0;
                        dataInfo.nDataType = nDataType;
                        dataInfo.nDataOff = nDataOff;
                        dataInfo.nNumber = item.nNumber;
                        dataInfo.nByteLen = nByteLen;
                        m_SendAttrList.Add(dataInfo);
                        n += 1;
                    }
                }
                else //接收
                {
                    nTemp = m;
                    for (checkBit = 0; checkBit < nByteLen; checkBit++)
                    {
                        rcvdataInfo = new DataInfo();
                        rcvdataInfo.nFrameNum = item.nFrameNum;
                        rcvdataInfo.nFrameSource = m_nType;
                        rcvdataInfo.nAttrNum = m;
                        rcvdataInfo.nStartAttrNum = nTemp;
                        rcvdataInfo.nFrameType = 1;
                        rcvdataInfo.nFunc = 1;
                        rcvdataInfo.nDataType = nDataType;
                        rcvdataInfo.nDataOff = nDataOff;
                        rcvdataInfo.nNumber = item.nNumber;
                        rcvdataInfo.nByteLen = nByteLen;
                        m_RcvAttrList.Add(rcvdataInfo);
                        m += 1;
                    }
                }
            }

            //设置整个命令帧的校验域
            item.nECCStart = 0;
            item.nECCEnd = n - 1;
            item.nECCPos = n;
            if (item.nECCType > 0)
            {
                nTemp = n;
                for (checkBit = 0; checkBit < 2; checkBit++)
                {
                    dataInfo = new DataInfo();
                    dataInfo.nFrameSource = m_nType;
                    dataInfo.nFrameNum = item.nFrameNum;
                    dataInfo.nAttrNum = n;
                    dataInfo.nStartAttrNum = nTemp;
                    dataInfo.nFrameType = 2;
                    dataInfo.nFunc = 0;
                    dataInfo.nECCType = item.nECCType;
                    dataInfo.nECCStart = item.nECCStart;
                    dataInfo.nECCEnd = item.nECCEnd;
                    dataInfo.nByteLen = 2;
                    m_SendAttrList.Add(dataInfo);
                    n += 1;
                }
            }
            //设置整个响应帧的校验域
            item.nRcvECCStart = 0;
            item.nRcvECCEnd = m - 1;
            item.nRcvECCPos = m;

            if (item.nRcvECCType > 0)
            {
                nTemp = m;
                for (checkBit = 0; checkBit < 2; checkBit++)
                {
                    rcvdataInfo = new DataInfo();
                    rcvdataInfo.nFrameSource = m_nType;
                    rcvdataInfo.nFrameNum = item.nFrameNum;
                    rcvdataInfo.nAttrNum = m;
                    rcvdataInfo.nStartAttrNum = nTemp;
                    rcvdataInfo.nFrameType = 2;
                    rcvdataInfo.nFunc = 1;
                    rcvdataInfo.nECCType = item.nRcvECCType;
                    rcvdataInfo.nECCStart = item.nRcvECCStart;
                    rcvdataInfo.nECCEnd = item.nRcvECCEnd;
                    rcvdataInfo.nByteLen = 2;
                    m_RcvAttrList.Add(rcvdataInfo);
                    m += 1;
                }
            }
            //设置报文尾域
            rcvNote[0] = "结束符";
            rcvNote[1] = "回车";

            // The send tail follows the two checksum entries, so the frame ends with header, data,
            // checksum and then these two bytes.
            item.nDataEndLen = item.sDataEnd.Length / 2;
            for (checkBit = 0; checkBit < item.nDataEndLen; checkBit++)
            {
                dataInfo = new DataInfo();
                dataInfo.nFrameSource = m_nType;
                dataInfo.nFrameNum = item.nFrameNum;
                dataInfo.nAttrNum = n;
                dataInfo.nFrameType = 0;
                dataInfo.nFunc = 0;
                sTemp = item.sDataEnd.Substring((checkBit * 2), 2).Trim();
                dataInfo.sDataValue = sTemp;
                dataInfo.sNote = rcvNote[checkBit];
                m_SendAttrList.Add(dataInfo);
                n += 1;
            }

            item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
            for (checkBit = 0; checkBit < item.nRcvDataEndLen; checkBit++)
            {
                rcvdataInfo = new DataInfo();
                rcvdataInfo.nFrameSource = m_nType;
                rcvdataInfo.nFrameNum = item.nFrameNum;
                rcvdataInfo.nAttrNum = m;
                rcvdataInfo.nFrameType = 0;
                rcvdataInfo.nFunc = 1;
                sTemp = item.sRcvDataEnd.Substring((checkBit * 2), 2).Trim();
                rcvdataInfo.sDataValue = sTemp;
                rcvdataInfo.sNote = rcvNote[checkBit];
                m_RcvAttrList.Add(rcvdataInfo);
                m += 1;
            }
        }
    }
}
