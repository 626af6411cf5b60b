/*
 * Builds the byte-by-byte layouts of two families of serial PLC frames: PPI frames, and an ASCII
 * MC protocol sent through a serial module. Each method reads one FrameDataItem and the port
 * settings from EBoxMainWindow.m_AllCOMItem. From the transfer direction and the port mode it
 * picks the area or device, the address and the data length. It writes the header, trailer and
 * checksum settings back into the item, and appends one DataInfo per byte or character to
 * m_SendAttrList and m_RcvAttrList. Within one frame the entries are numbered from 0 by nAttrNum.
 * Data placeholders point to their first entry through nStartAttrNum, and checksum entries carry
 * the range they cover, so a later step can fill in the data and compute the checks. Both methods
 * only append to the lists, and both overwrite the shared m_ComItem on every call.
 */
using System;
using System.Text;
using System.Windows;

namespace EBOX
{
    /// <summary>
    /// ComStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Builds one frame of a PPI group (protocols 2 and 10) into m_SendAttrList and
        /// m_RcvAttrList, one DataInfo per byte, in the order header, data placeholders, checksum,
        /// trailer. The low byte of nFrameFlags picks the frame: 1 is the SD2 read or write request
        /// (68 LE LE 68 DA SA FC, S7 header and variable address, FCS 16), answered by the short
        /// acknowledgement E5; 2 is the confirm poll (10 DA SA 5C FCS 16), answered by the SD2
        /// reply that carries the read data or the write result. The data placeholders go on the
        /// request of a write and on the poll reply of a read. Any exception is shown in a message
        /// box and leaves the lists partly filled.
        /// </summary>
        public void UpdatePPIProtocol(FrameDataItem item)
        {
            // nByteLen is the data length in bytes. nCount is the element count written into the
            // variable address; it equals nByteLen except for a single-bit write, where it is 1.
            int nByteLen = 0;
            int nArea = 0;
            int nAddr = 0;
            int nCount = 0;
            int checkBit;
            int m = 0;
            int n = 0;
            int nDataType = 0;
            int nDataOff = 0;
            int nTemp = 0;

            string sTemp = "";
            string temp = "";
            string sFrame = "";
            string sRcvFrame = "";
            string sParam = "";
            // Transfer size 02 (byte) is the default; only the single-bit write below replaces it.
            string sSize = "02";

            // Split replaces these arrays, so 50 is only their starting size. The notes are
            // indexed by byte position, so each note string needs at least as many fields as its
            // header has bytes; the trailing empty fields provide that room.
            string[] noteFrame = new string[50];
            string[] rcvNoteFrame = new string[50];
            string[] rcvNote = new string[50];

            try
            {
                DataInfo dataInfo = new DataInfo();
                DataInfo rcvdataInfo = new DataInfo();

                // An nCOMType outside the table throws, and the catch below reports it before
                // anything is added to the lists.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

                // 写主站或读从站：PLC为目标(Q、M、VW)，网关数据为4XXXX、MDO、MAO；
                // 其余(读主站、写从站、监听)：PLC为来源(I、Q、M、VW，监听写帧没有I)，上云为DI、AI、AI32。
                // nArea统一按 I、Q、M、VW 的顺序编号。
                if (((item.nStatus == 1) && (m_ComItem.nMode == 0)) || ((item.nStatus == 0) && (m_ComItem.nMode == 1)))
                {
                    // Destination types start at Q, so adding 1 maps them onto the I, Q, M, VW
                    // numbering. Addresses are bit addresses: byte 10, bit 3 gives 10 * 8 + 3 =
                    // 83.
                    nArea = item.nDesType + 1;
                    nAddr = item.nDesOff * 8 + item.nDesOff2;
                    switch (item.nDataType)
                    {
                        case 1:
                            // Bits are rounded up to whole bytes: 10 bits give (10 + 7) / 8 = 2
                            // bytes.
                            nByteLen = (item.nNumber + 7) / 8;
                            break;
                        case 0:
                        case 2:
                            // Both of these data types are 16-bit words, so each element takes 2
                            // bytes.
                            nByteLen = item.nNumber * 2;
                            break;
                        // An unknown type leaves nByteLen at 0, so the frame gets no data
                        // placeholders.
                        default:
                            break;
                    }
                    nDataType = item.nDataType;
                    nDataOff = item.nDataOff;
                }
                else
                {
                    // The source type is used directly as the area. In a monitored write frame the
                    // numbering has no I, so it is shifted up by one.
                    nArea = item.nDataType;
                    if ((m_ComItem.nMode == 2) && (item.nStatus == 1))
                    {
                        nArea += 1;
                    }
                    nAddr = item.nDataOff * 8 + item.nDataOff2;
                    switch (item.nDesType)
                    {
                        case 0:
                            // With nCloudType 0, DI points are packed as bits; otherwise each DI
                            // point is a 2-byte word.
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
                            // AI32 takes 4 bytes per point, so 3 points give 12 bytes.
                            nByteLen = item.nNumber * 4;
                            break;
                        default:
                            break;
                    }
                    nDataType = item.nDesType;
                    nDataOff = item.nDesOff;
                }
                nCount = nByteLen;
                // 主站写单个Q、M位：按位写(传输尺寸01，数据传输尺寸03，长度1位)，其余都按字节读写。
                if ((item.nStatus == 1) && (m_ComItem.nMode == 0) && (item.nDataType == 1)
                    && (item.nNumber == 1) && (item.nDesType <= 1))
                {
                    // A single bit is one byte on the wire, since (1 + 7) / 8 = 1, so nByteLen
                    // stays 1 while the count becomes 1 bit.
                    sSize = "01";
                    nCount = 1;
                }

                //变量地址：12 0A 10，传输尺寸，个数，DB号，存储区，位地址
                sParam = "12 0A 10" + sSize + nCount.ToString("X4");
                // For any nArea outside 0 to 3 nothing is appended here, so the address follows
                // the count directly.
                switch (nArea)
                {
                    case 0:
                        sParam += "000081";     //I
                        break;
                    case 1:
                        sParam += "000082";     //Q
                        break;
                    case 2:
                        sParam += "000083";     //M
                        break;
                    case 3:
                        sParam += "000184";     //V，即DB1
                        break;
                    default:
                        break;
                }
                // X6 writes the bit address as three bytes, which limits it to 0xFFFFFF.
                sParam += nAddr.ToString("X6");

                //设置帧头
                int index = item.nFrameFlags & 0xFF;
                switch (index)
                {
                    case 1://读写请求帧，PLC以E5确认
                        sFrame = "开始符,数据长度LE,数据长度LEr,开始符,目的地址,源地址,功能码,协议标识,远程控制,冗余识别,冗余识别,协议数据单元参考,协议数据单元参考,参数长度,参数长度,数据长度,数据长度,04读05写,变量个数,变量规范,地址长度,语法标记,传输尺寸,数据个数,数据个数,DB号,DB号,存储器类型,存储器偏移,存储器偏移,存储器偏移,保留,数据传输尺寸,数据位数,数据位数,,,,,,";
                        noteFrame = sFrame.Split(',');
                        sRcvFrame = "确认,,,";
                        rcvNoteFrame = sRcvFrame.Split(',');
                        // For a read the layout is 4 start bytes + station + 14 fixed bytes + 12
                        // parameter bytes = 31 bytes, which matches the 41 notes. The request
                        // carries no data.
                        if (item.nStatus == 0)//读
                        {
                            // LE counts DA to the last parameter byte: 3 + 10 S7 header + 14
                            // parameter bytes = 27 (0x1B).
                            sTemp = "68 1B 1B 68";
                            sTemp += item.nStation.ToString("X2");
                            sTemp += "00 6C 32 01 00 00 00 00 00 0E 00 00 04 01";
                            sTemp += sParam;
                            // A read request sends no data, so no placeholders are added for it.
                            item.nCopyFlags = 0;
                        }
                        else//写
                        {
                            // The 4-byte data header and the data follow the parameters, so LE is
                            // 31 plus the data: writing 4 bytes gives 35 (0x23).
                            nTemp = nByteLen + 31;
                            sTemp = "68";
                            sTemp += nTemp.ToString("X2");
                            sTemp += nTemp.ToString("X2");
                            sTemp += "68";
                            sTemp += item.nStation.ToString("X2");
                            sTemp += "00 7C 32 01 00 00 00 00 00 0E";
                            // This field is the length of the data part: the data plus its 4-byte
                            // header. Writing 4 bytes gives 0x0008.
                            sTemp += (nByteLen + 4).ToString("X4");
                            sTemp += "05 01";
                            sTemp += sParam;
                            if (sSize == "01")
                            {
                                // For a single bit, transfer size 03 is followed by a length of 1
                                // bit, and the one data byte follows it.
                                sTemp += "00 03 0001";
                            }
                            else
                            {
                                // Data length in bits, so 4 bytes are written as 0x0020.
                                sTemp += "00 04" + (nByteLen * 8).ToString("X4");
                            }
                            item.nCopyFlags = 1;
                        }
                        // The request FCS runs from entry 4 (DA) to the byte before the checksum,
                        // and the trailer 16 follows it.
                        item.sDataEnd = "16";
                        item.nECCType = 3;
                        item.nECCStart = 4;
                        // The short acknowledgement is the single byte E5: no checksum, no
                        // trailer.
                        sRcvFrame = "E5";
                        // Every receive checksum field is cleared. The receive checksum block
                        // below is skipped for this frame, so no stale values from an earlier
                        // build of the item remain.
                        item.sRcvDataEnd = "";
                        item.nRcvECCType = 0;
                        item.nRcvECCStart = 0;
                        item.nRcvECCEnd = 0;
                        item.nRcvECCPos = 0;
                        break;
                    case 2://确认轮询帧，PLC回复数据或写结果
                        sFrame = "开始符,目的地址,源地址,功能码,,,";
                        noteFrame = sFrame.Split(',');
                        sFrame = "开始符,数据长度LE,数据长度LEr,开始符,目的地址,源地址,功能码,协议标识,远程控制,冗余识别,冗余识别,协议数据单元参考,协议数据单元参考,参数长度,参数长度,数据长度,数据长度,错误类,错误码,04读05写,变量个数,返回码,数据传输尺寸,数据位数,数据位数,,,,,,";
                        rcvNoteFrame = sFrame.Split(',');
                        // The poll is 10, station, 00, 5C, and its FCS covers entries 1 to 3, that
                        // is DA, SA and FC.
                        sTemp = "10";
                        sTemp += item.nStation.ToString("X2");
                        sTemp += "00 5C";
                        item.sDataEnd = "16";
                        item.nECCType = 3;
                        item.nECCStart = 1;
                        if (item.nStatus == 0)//读：回复带数据
                        {
                            // LE counts DA to the last data byte: 3 + 12 S7 header + 2 parameter
                            // bytes + 4 data header bytes + the data, so 1 byte gives 22 (0x16).
                            nTemp = nByteLen + 21;
                            sRcvFrame = "68";
                            sRcvFrame += nTemp.ToString("X2");
                            sRcvFrame += nTemp.ToString("X2");
                            // In the reply the addresses are swapped: DA is 00 and SA is the
                            // station, followed by function code 08.
                            sRcvFrame += "68 00";
                            sRcvFrame += item.nStation.ToString("X2");
                            sRcvFrame += "08 32 03 00 00 00 00 00 02";
                            // This length covers the data plus its 4-byte header, so 1 byte gives
                            // 0x0005. The field after it gives the data length in bits.
                            sRcvFrame += (nByteLen + 4).ToString("X4");
                            sRcvFrame += "00 00 04 01 FF 04";
                            sRcvFrame += (nByteLen * 8).ToString("X4");
                            item.nCopyFlags = 1;
                        }
                        else//写：回复写结果
                        {
                            // LE 0x12 = 18 is DA, SA and FC (3) + the 12-byte header + the 2
                            // parameter bytes + the single return code byte, as data length 0001
                            // shows.
                            sRcvFrame = "68 12 12 68 00";
                            sRcvFrame += item.nStation.ToString("X2");
                            sRcvFrame += "08 32 03 00 00 00 00 00 02 00 01 00 00 05 01 FF";
                            item.nCopyFlags = 0;
                        }
                        // Both reply layouts end with an FCS from entry 4 and the trailer 16.
                        item.sRcvDataEnd = "16";
                        item.nRcvECCType = 3;
                        item.nRcvECCStart = 4;
                        break;
                }
                // With the spaces removed, every two characters are one byte, so each header
                // length below is half the string length.
                sTemp = sTemp.Replace(" ", "");
                sRcvFrame = sRcvFrame.Replace(" ", "");

                // n and m are the next nAttrNum values in the send and receive lists. They start
                // at 0 for each frame, not at the current list count.
                n = 0;
                m = 0;

                item.sDataTop = sTemp;
                item.nDataTopLen = sTemp.Length / 2;
                // Each header byte becomes one fixed-value entry (nFrameType 0) with nCMPflag set.
                // Its note is taken from the same position in the note array.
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
                // The E5 acknowledgement becomes a single receive entry. The read reply header has
                // 25 bytes, which fit the 31 reply notes.
                item.sRcvDataTop = sRcvFrame;
                item.nRcvDataTopLen = sRcvFrame.Length / 2;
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
                // 数据域：写在请求帧中发送，读在轮询的回复帧中接收
                if (item.nCopyFlags == 1)//需要拷贝指定Buffers数据
                {
                    if (item.nStatus == 1)//发送
                    {
                        // Each placeholder stores the index of the first data entry, so the whole
                        // data block can be located from any of its bytes. The placeholders have
                        // no value; they carry the gateway-side type, offset, count and byte
                        // length.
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
                    else//接收
                    {
                        // Same layout as the send side: these placeholders mark where the read
                        // data sits in the reply.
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

                //计算校验域：FCS为从nECCStart到校验前一字节的和
                if (item.nECCType != 0)
                {
                    // The checksum goes right after the data, and its range ends at the byte
                    // before it. For the poll frame n is 4, so the FCS covers entries 1 to 3, sits
                    // at entry 4, and 16 follows at entry 5.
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
                if (item.nRcvECCType != 0)
                {
                    // Only the poll reply reaches here. For the E5 acknowledgement nRcvECCType is
                    // 0, so the fields cleared above stay at 0.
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

                // An empty receive trailer gives no entries, so the E5 acknowledgement has no
                // trailer.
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
                // The error is only shown. Entries already added stay in the lists, and the item
                // keeps any fields already set.
                MessageBox.Show("UpdatePPIProtocol: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the MC protocol frame for a serial communication module (protocol 6), QnA
        /// compatible 3C frame, ASCII format 1. The request is ENQ, then as ASCII text the frame ID
        /// F9, station, network, PC and self-station numbers, command (0401 batch read, 1401 batch
        /// write), subcommand (0000 word units, 0001 bit units), device code, head device and
        /// number of points, the written data, and a two-character sum check from the frame ID on.
        /// A read is answered by STX, the same five fields, the data, ETX and a sum check that
        /// covers ETX; a write by ACK and the five fields. Like Update30LinkProtocol, the lists
        /// get one entry per character and the data placeholders count characters: 4 per word, 1
        /// per point in bit units.
        /// </summary>
        public void Update30MC24Protocol(FrameDataItem item)
        {
            // The initial array is replaced by the result of GetBytes.
            byte[] bByte = new byte[4];
            int nElementNum = 0;                                 // 点数
            int nByteLen = 0;                                    // 数据字符数
            int nStartPos = 0;
            string sSubCmd = "0000";                             // 子指令：0000按字，0001按位
            string sDevice = "";                                 // 元件类型
            string sAddr = "";                                   // 元件首地址
            // In this method every header is stored as the hex codes of its ASCII characters, so
            // each "byte" stands for one character.
            string sHead = "";
            string sRcvHead = "";
            string sLP = "";
            string sText = "";
            string[] sHeadName = new string[50];
            string[] sRcvHeadName = new string[50];
            string[] sLPName = new string[50];

            // nCheckLen and nRcvBCC are the next nAttrNum values in the send and receive lists.
            // nFLen and nRLen hold the gateway-side data type and offset, not lengths.
            int nCheckLen = 0;
            int nStart = 0;
            int nRcvBCC = 0;
            int nFLen = 0;
            int nRLen = 0;

            try
            {
                // The request header is ENQ + 10 characters for the five fields + 20 characters
                // for command, subcommand, device, address and count, 31 in all, against 37 notes.
                sHead = "请求,帧识别号,帧识别号,站号,站号,网络编号,网络编号,PC号,PC号,本站站号,本站站号,指令,指令,指令,指令,子指令,子指令,子指令,子指令,元件类型,元件类型,元件地址,元件地址,元件地址,元件地址,元件地址,元件地址,数据长度,数据长度,数据长度,数据长度,,,,,,";
                sHeadName = sHead.Split(new char[] { ',' });
                sRcvHead = "起始,帧识别号,帧识别号,站号,站号,网络编号,网络编号,PC号,PC号,本站站号,本站站号,,,,";
                sRcvHeadName = sRcvHead.Split(new char[] { ',' });
                DataInfo sendData = new DataInfo();
                DataInfo rcvData = new DataInfo();
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                // Every frame here carries data in one direction: the write request or the read
                // reply.
                item.nCopyFlags = 1;

                // 按位读写时每点1个字符，否则按字，每字4个字符；AI32每点2字。
                if (((item.nStatus == 1) && (m_ComItem.nMode == 0)) || ((item.nStatus == 0) && (m_ComItem.nMode == 1)))
                {
                    //网关数据4XXXX、MDO、MAO，目标Y、M、D
                    switch (item.nDataType)
                    {
                        case 1:
                            // A bit count that is not a multiple of 16 is sent in bit units, one
                            // character per point, so 10 points give 10 characters. Otherwise the
                            // bits are packed into words: 32 points give 2 words and 8 characters.
                            if (item.nNumber % 16 > 0)
                            {
                                sSubCmd = "0001";
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum;
                            }
                            else
                            {
                                nElementNum = (item.nNumber + 15) / 16;
                                nByteLen = nElementNum * 4;
                            }
                            break;
                        case 0:
                        case 2:
                            nElementNum = item.nNumber;
                            nByteLen = nElementNum * 4;
                            break;
                    }
                    // Device codes are two characters, padded with '*'. Y addresses are hex and M
                    // and D addresses are decimal, so D100 becomes "D*000100".
                    switch (item.nDesType)
                    {
                        case 0:
                            sDevice = "Y*";
                            sAddr = item.nDesOff.ToString("X6");
                            break;
                        case 1:
                            sDevice = "M*";
                            sAddr = item.nDesOff.ToString("D6");
                            break;
                        case 2:
                            sDevice = "D*";
                            sAddr = item.nDesOff.ToString("D6");
                            break;
                    }
                }
                else
                {
                    //上云DI、AI、AI32，来源为PLC元件
                    switch (item.nDesType)
                    {
                        case 0:
                            // DI in bits follows the same bit or word rule as above. Word-type DI
                            // takes one word per point.
                            if (item.nCloudType == 0 && (item.nNumber % 16 > 0))
                            {
                                sSubCmd = "0001";
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum;
                            }
                            else if (item.nCloudType == 0)
                            {
                                nElementNum = (item.nNumber + 15) / 16;
                                nByteLen = nElementNum * 4;
                            }
                            else
                            {
                                nElementNum = item.nNumber;
                                nByteLen = nElementNum * 4;
                            }
                            break;
                        case 1:
                            nElementNum = item.nNumber;
                            nByteLen = nElementNum * 4;
                            break;
                        case 2:
                            // AI32 uses two words per point, so 3 points give 6 words and 24
                            // characters.
                            nElementNum = item.nNumber * 2;
                            nByteLen = nElementNum * 4;
                            break;
                    }
                    // As in the PPI method, a monitored write frame has no input area, so the type
                    // numbering starts at Y.
                    if ((m_ComItem.nMode == 2) && (item.nStatus == 1))
                    {
                        //监听写帧：Y、M、D
                        switch (item.nDataType)
                        {
                            case 0:
                                sDevice = "Y*";
                                sAddr = item.nDataOff.ToString("X6");
                                break;
                            case 1:
                                sDevice = "M*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 2:
                                sDevice = "D*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                        }
                    }
                    else
                    {
                        // X and Y are numbered in hex, the other devices in decimal. C200 is the
                        // 32-bit counter from C200 on, so offset 5 is sent as "CN000205".
                        switch (item.nDataType)
                        {
                            case 0:
                                sDevice = "X*";
                                sAddr = item.nDataOff.ToString("X6");
                                break;
                            case 1:
                                sDevice = "Y*";
                                sAddr = item.nDataOff.ToString("X6");
                                break;
                            case 2:
                                sDevice = "S*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 3:
                                sDevice = "L*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 4:
                                sDevice = "M*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 5:
                                sDevice = "R*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 6:
                                sDevice = "D*";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 7:
                                sDevice = "TN";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 8:
                                sDevice = "CN";
                                sAddr = item.nDataOff.ToString("D6");
                                break;
                            case 9:
                                sDevice = "CN";
                                sAddr = (item.nDataOff + 200).ToString("D6");
                                break;
                        }
                    }
                }

                // 帧识别号F9，站号，网络编号00，PC号FF，本站站号00
                sText = "F9" + item.nStation.ToString("X2") + "00FF00";
                bByte = Encoding.ASCII.GetBytes(sText);
                // 05 (ENQ) starts only the request. The reply head gets the same ten characters,
                // and STX or ACK is put in front of it below.
                sLP = "05";
                sRcvHead = "";
                for (int i = 0; i < bByte.Length; i++)
                {
                    sLP += bByte[i].ToString("X2");
                    sRcvHead += bByte[i].ToString("X2");
                }
                /*********************读********/
                if (item.nStatus == 0)
                {
                    // A read is answered by STX, the fields and the data, then ETX. ETX is placed
                    // before the reply sum check, which covers everything from the frame ID
                    // through ETX.
                    sText = "0401";
                    sRcvHead = "02" + sRcvHead;
                    item.sRcvDataEnd = "03";
                    item.nRcvECCType = 3;
                    // The reply sum check runs from the frame ID through ETX.
                    item.nRcvECCStart = 1;
                }
                /*********************写********/
                else
                {
                    sText = "1401";
                    sRcvHead = "06" + sRcvHead;
                    // A write is answered by ACK and the five fields alone.
                    item.sRcvDataEnd = "";
                    item.nRcvECCType = 0;
                    item.nRcvECCStart = 0;
                }
                // The request has no trailer; its two-character sum check ends the frame.
                item.sDataEnd = "";
                // Example: reading 4 words from D100 appends "0401" "0000" "D*" "000100" "0004",
                // each character again as its ASCII code.
                sText += sSubCmd + sDevice + sAddr + nElementNum.ToString("X4");
                bByte = Encoding.ASCII.GetBytes(sText);
                for (int i = 0; i < bByte.Length; i++)
                {
                    sLP += bByte[i].ToString("X2");
                }

                // 数据属性记录网关侧的类型和偏移
                if ((item.nStatus == 1 && m_ComItem.nMode == 0) ||
                  (item.nStatus == 0 && m_ComItem.nMode == 1))
                {
                    nFLen = item.nDataType;
                    nRLen = item.nDataOff;
                }
                else
                {
                    nFLen = item.nDesType;
                    nRLen = item.nDesOff;
                }
                nCheckLen = 0;
                nRcvBCC = 0;
                // 计算帧头数量
                item.sDataTop = sLP;
                item.nDataTopLen = sLP.Length / 2;
                // One fixed-value entry per character, each named from sHeadName at the same
                // position.
                for (int iNum = 0; iNum < item.nDataTopLen; iNum++)
                {
                    sendData = new DataInfo();
                    sendData.nFrameSource = m_nType;
                    sendData.nFrameNum = item.nFrameNum;
                    sendData.nAttrNum = nCheckLen;
                    sendData.nFrameType = 0;
                    sendData.nFunc = 0;
                    sendData.nCMPflag = 1;
                    sendData.sDataValue = sLP.Substring(iNum * 2, 2).Trim();
                    sendData.sNote = sHeadName[iNum];
                    m_SendAttrList.Add(sendData);
                    nCheckLen += 1;
                }
                item.sRcvDataTop = sRcvHead;
                item.nRcvDataTopLen = sRcvHead.Length / 2;
                for (int iNum = 0; iNum < item.nRcvDataTopLen; iNum++)
                {
                    rcvData = new DataInfo();
                    rcvData.nFrameSource = m_nType;
                    rcvData.nFrameNum = item.nFrameNum;
                    rcvData.nAttrNum = nRcvBCC;
                    rcvData.nFrameType = 0;
                    rcvData.nFunc = 1;
                    rcvData.nCMPflag = 1;
                    rcvData.sDataValue = sRcvHead.Substring(iNum * 2, 2).Trim();
                    rcvData.sNote = sRcvHeadName[iNum];
                    m_RcvAttrList.Add(rcvData);
                    nRcvBCC += 1;
                }
                // 数据域：写在请求帧中发送，读在回复帧中接收
                if (item.nStatus == 1)
                {
                    // The placeholders count characters: 4 per word and 1 per point in bit units.
                    // Each one stores the index of the first data entry.
                    nStartPos = nCheckLen;
                    for (int i = 0; i < nByteLen; i++)
                    {
                        sendData = new DataInfo();
                        sendData.nFrameSource = m_nType;
                        sendData.nFrameNum = item.nFrameNum;
                        sendData.nAttrNum = nCheckLen;
                        sendData.nStartAttrNum = nStartPos;
                        sendData.nFrameType = 1;
                        sendData.nFunc = 0;
                        sendData.nDataType = nFLen;
                        sendData.nDataOff = nRLen;
                        sendData.nNumber = item.nNumber;
                        sendData.nByteLen = nByteLen;
                        m_SendAttrList.Add(sendData);
                        nCheckLen += 1;
                    }
                }
                else
                {
                    nStart = nRcvBCC;
                    for (int i = 0; i < nByteLen; i++)
                    {
                        rcvData = new DataInfo();
                        rcvData.nFrameSource = m_nType;
                        rcvData.nFrameNum = item.nFrameNum;
                        rcvData.nAttrNum = nRcvBCC;
                        rcvData.nStartAttrNum = nStart;
                        rcvData.nFrameType = 1;
                        rcvData.nFunc = 1;
                        rcvData.nDataType = nFLen;
                        rcvData.nDataOff = nRLen;
                        rcvData.nNumber = item.nNumber;
                        rcvData.nByteLen = nByteLen;
                        m_RcvAttrList.Add(rcvData);
                        nRcvBCC += 1;
                    }
                }

                sLPName[0] = "结束符";
                item.nDataEndLen = item.sDataEnd.Length / 2;
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                // The ETX entry is added before the receive sum check, so nRcvECCEnd below points
                // at ETX and the check covers it.
                for (int iSum = 0; iSum < item.nRcvDataEndLen; iSum++)
                {
                    rcvData = new DataInfo();
                    rcvData.nFrameSource = m_nType;
                    rcvData.nFrameNum = item.nFrameNum;
                    rcvData.nAttrNum = nRcvBCC;
                    rcvData.nFrameType = 0;
                    rcvData.nFunc = 1;
                    rcvData.sDataValue = item.sRcvDataEnd.Substring(iSum * 2, 2).Trim();
                    rcvData.sNote = sLPName[iSum];
                    m_RcvAttrList.Add(rcvData);
                    nRcvBCC += 1;
                }
                // 和校验：从帧识别号起到校验前一字符，两个字符
                item.nECCType = 3;
                item.nECCStart = 1;
                // 计算校验值
                if (item.nECCType > 0)
                {
                    // Example: writing 1 word gives a 31-character header at entries 0 to 30 and
                    // data at entries 31 to 34. The sum covers entries 1 to 34 and takes entries
                    // 35 and 36.
                    item.nECCPos = nCheckLen;
                    item.nECCEnd = nCheckLen - 1;
                    nStart = nCheckLen;
                    for (int i = 0; i < 2; i++)
                    {
                        // Both sum check entries carry the first entry in nStartAttrNum and
                        // nByteLen 2, so they are filled together as one two-character value.
                        sendData = new DataInfo();
                        sendData.nFrameSource = m_nType;
                        sendData.nFrameNum = item.nFrameNum;
                        sendData.nAttrNum = nCheckLen;
                        sendData.nStartAttrNum = nStart;
                        sendData.nFrameType = 2;
                        sendData.nFunc = 0;
                        sendData.nECCType = item.nECCType;
                        sendData.nECCStart = item.nECCStart;
                        sendData.nECCEnd = item.nECCEnd;
                        sendData.nByteLen = 2;
                        m_SendAttrList.Add(sendData);
                        nCheckLen += 1;
                    }
                }
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = nRcvBCC;
                    item.nRcvECCEnd = nRcvBCC - 1;
                    nStart = nRcvBCC;
                    for (int i = 0; i < 2; i++)
                    {
                        rcvData = new DataInfo();
                        rcvData.nFrameSource = m_nType;
                        rcvData.nFrameNum = item.nFrameNum;
                        rcvData.nAttrNum = nRcvBCC;
                        rcvData.nStartAttrNum = nStart;
                        rcvData.nFrameType = 2;
                        rcvData.nFunc = 1;
                        rcvData.nECCType = item.nRcvECCType;
                        rcvData.nECCStart = item.nRcvECCStart;
                        rcvData.nECCEnd = item.nRcvECCEnd;
                        rcvData.nByteLen = 2;
                        m_RcvAttrList.Add(rcvData);
                        nRcvBCC += 1;
                    }
                }
                else
                {
                    // A write reply has no sum check, so its end and position are cleared.
                    item.nRcvECCEnd = 0;
                    item.nRcvECCPos = 0;
                }
            }
            catch (Exception ex)
            {
                // As in the PPI method, the error is only shown, and entries already added remain
                // in the lists.
                MessageBox.Show("Update30MC24Protocol: " + ex.Message);
            }
        }
    }
}
