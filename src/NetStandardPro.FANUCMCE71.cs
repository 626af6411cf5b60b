using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace EBOX
{ 
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Loads a fixed request/response pair in which every byte becomes a header attribute. No
        /// data attributes are added, and checksum and end fields are reset. The only label set on
        /// the header notes is on bytes 0..9; later bytes get a null note.
        /// </summary>
        public void UpdateFANUCHandProtocol(FrameDataItem item)
        {
            int i = 0;
            int nRcvAttrNum = 0;
            int nIndex = 0;
            string SendStr = "";
            string RcvStr = "";
            string TempStr = "";
            // 200 note slots cap each fixed frame at 200 bytes (400 hex characters). A longer
            // string would index past the array inside the loop.
            string[] SendNote = new string[200];
            string[] RcvNote = new string[200];

            DataInfo attrItem = new DataInfo();
            DataInfo rcvItem = new DataInfo();

            SendNote[0] = RcvNote[0] = "帧头";
            SendNote[1] = RcvNote[1] = "帧头";
            SendNote[2] = RcvNote[2] = "帧头";
            SendNote[3] = RcvNote[3] = "帧头";
            SendNote[4] = RcvNote[4] = "帧头";
            SendNote[5] = RcvNote[5] = "帧头";
            SendNote[6] = RcvNote[6] = "帧头";
            SendNote[7] = RcvNote[7] = "帧头";
            SendNote[8] = RcvNote[8] = "长度";
            SendNote[9] = RcvNote[9] = "长度";

            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();

            // Stored as hex text, two characters per byte. Its length must stay even, because
            // Length/2 drops a trailing odd character. It is not uppercased, so these attributes
            // keep lowercase digits.
            SendStr = "a0a0a0a00001210100560003001c0001000100190000000000000000000000000000000000000000001c0001000100e10000000000000000000000000000000000000000001c0001000100980000000000000000000000000000000000000000";

            RcvStr = "a0a0a0a00004210200440003001e000100010019000000000000000e000100000000000000000000000000140001000100e100000000000000040000000500100001000100980001000000000000";
            i = 0;
            nRcvAttrNum = 0;

            item.sDataTop = SendStr;
            // Header length in bytes is half the hex text length. For example, 8 characters give 4
            // bytes.
            item.nDataTopLen = SendStr.Length / 2;
            nIndex = 0;
            // Attributes are numbered from 0 in frame order. nCMPflag is set to 1 on header bytes
            // only.
            for (; nIndex < item.nDataTopLen; nIndex++)
            {
                attrItem = new DataInfo();

                attrItem.nFrameSource = m_nType;
                attrItem.nFrameNum = item.nFrameNum;
                attrItem.nFrameType = 0;
                attrItem.nFunc = 0;
                attrItem.nAttrNum = i;
                attrItem.nCMPflag = 1;

                TempStr = SendStr.Substring(nIndex * 2, 2);

                attrItem.sDataValue = TempStr;
                attrItem.sNote = SendNote[nIndex];

                 m_SendAttrList.Add(attrItem);
                i += 1;
            }

            item.sRcvDataTop = RcvStr;
            item.nRcvDataTopLen = RcvStr.Length / 2;
            nIndex = 0;
            for (; nIndex < item.nRcvDataTopLen; nIndex++)
            {
                rcvItem = new DataInfo();

                rcvItem.nFrameSource = m_nType;
                rcvItem.nFrameNum = item.nFrameNum;
                rcvItem.nFunc = 1;
                rcvItem.nFrameType = 0;
                rcvItem.nAttrNum = nRcvAttrNum;
                rcvItem.nCMPflag = 1;

                TempStr = RcvStr.Substring(nIndex * 2, 2);

                rcvItem.sDataValue = TempStr;
                rcvItem.sNote = RcvNote[nIndex];

                 m_RcvAttrList.Add(rcvItem);
                nRcvAttrNum += 1;
            }
            
            // Unlike UpdateFANUCProtocol, which sets this to 1, the fixed frames here set
            // nCopyFlags to 0.
            item.nCopyFlags = 0;
            item.nECCType = 0;
            item.nECCStart = 0;
            item.nRcvECCType = 0;
            item.nRcvECCStart = 0;
            item.nECCEnd = 0;
            item.nRcvECCEnd = 0;

            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            item.nDataEndLen = 0;
            item.nRcvDataEndLen = 0;


        }
        /// <summary>
        /// Picks a fixed request frame by nDataType and a response header, then appends data slots
        /// sized from nDesType and nNumber. An nDataType outside 0..17 leaves both strings empty,
        /// so no header attributes are produced.
        /// </summary>
        public void UpdateFANUCProtocol(FrameDataItem item)
        {
            int i = 0;
            int nTempAttrNum = 0;
            int nRcvAttrNum = 0;
            int nByteLen = 0;
            int TempDesType = 0;
            int TempDesOff = 0;
            int nIndex = 0;
            string SendStr = "";
            string RcvStr = "";
            string TempStr = "";
            // Only bytes 0..9 are labelled, and the rest get a null note. 500 slots cap the
            // request at 500 bytes.
            string[] SendNote = new string[500];
            string[] RcvNote = new string[500];


            DataInfo attrItem = new DataInfo();
            DataInfo rcvItem = new DataInfo();

            SendNote[0] = RcvNote[0] = "帧头";
            SendNote[1] = RcvNote[1] = "帧头";
            SendNote[2] = RcvNote[2] = "帧头";
            SendNote[3] = RcvNote[3] = "帧头";
            SendNote[4] = RcvNote[4] = "帧头";
            SendNote[5] = RcvNote[5] = "帧头";
            SendNote[6] = RcvNote[6] = "帧头";
            SendNote[7] = RcvNote[7] = "帧头";
            SendNote[8] = RcvNote[8] = "长度";
            SendNote[9] = RcvNote[9] = "长度";
            // The lists are rebuilt from scratch on every call, so earlier attributes for another
            // frame are discarded.
            item.nCopyFlags = 1;
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();

            switch (item.nDataType)
            {
                case 0://DO
                    SendStr = "a0a0a0a000012101001e0001001c0001000100250000000000000000000000000000000000000000";
                    RcvStr = "a0a0a0a000042102001a";
                    break;
                case 1://GO
                    SendStr = "a0a0a0a000012101001e0001001c0002000180010000001e0000001f000000000000000100000000";
                    // Several response headers are written with spaces between bytes. The spaces
                    // are removed below before the string is split into pairs.
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 14";
                    break;
                case 2://RO
                    SendStr = "a0a0a0a000012101001e0001001c0001000100240000000000000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 3://SO
                    SendStr = "a0a0a0a000012101001e0001001c0002000180010000000c0000000d000000000000000100000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 14";
                    break;
                case 4://UO
                    SendStr = "a0a0a0a000012101001e0001001c00010001001c0000000000000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 5://WO
                    SendStr = "a0a0a0a000012101001e0001001c0001000100200000010000000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 01 16";
                    break;
                case 6://左码盘
                    SendStr = "a0a0a0a000012101001e0001001c0001000101200000000000000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";

                    break;
                case 7://右码盘
                    SendStr = "a0a0a0a000012101001e0001001c0001000101200000000100000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 8://错误码
                    SendStr = "a0a0a0a000012101001e0001001c0001000101200000000200000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 9://节拍器
                    SendStr = "a0a0a0a000012101001e0001001c0001000101200000000300000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 10://程序名
                    SendStr = "a0a0a0a000012101001e0001001c0001000100150000101800001018000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 11://力控
                    SendStr = "a0a0a0a000012101001e0001001c0001000100080000000100000001000003eb0000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 12://拐角偏移
                    SendStr = "a0a0a0a000012101001e0001001c0001000100080000000100000001000003e90000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 1a";
                    break;
                case 13://行编号
                    SendStr = "a0a0a0a00001210100720004001c0001000100a40000000100000000000000000000000000000000001c00010001008affffffff00000000000000000000000000000000001c00010001004000000004ffffffff000000000000000000000000001c0001000100a40000000100000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 00 8a";
                    break;
                case 14://子程序
                    SendStr = "a0a0a0a00001210100720004001c0001000100a40000000200000000000000000000000000000000001c0001000100890000000000000000000000000000000000000000001c0001000100560000000100000000000000000000000000000000001c0001000100a40000000200000000000000000000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 01 56";
                    break;
                case 15:
                    SendStr = "a0a0a0a000012101001e0001001c0001000100930000019300000193000000010000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 01 1a";
                    break;
                case 16:
                    SendStr = "a0a0a0a000012101001e0001001c0001000100930000013400000134ffffffff0000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 01 1a";
                    break;
                case 17:
                    SendStr = "a0a0a0a000012101001e0001001c0001000100930000013500000135ffffffff0000000000000000";
                    RcvStr = "a0 a0 a0 a0 00 04 21 02 01 1a";
                    break;
            }

            // Spaces are removed because Substring takes fixed two-character pairs, and a space
            // would break the alignment. Uppercasing gives both frames the same digit case.
            SendStr = SendStr.Replace(" ", "").ToUpper();
            RcvStr = RcvStr.Replace(" ", "").ToUpper();

            switch (item.nDesType)
            {
                case 0:
                    // nDesType 0 packs bits eight per byte, rounding up, so 10 points give 2
                    // bytes. nDesType 1 takes 2 bytes per item and nDesType 2 takes 4. Any other
                    // value leaves nByteLen 0, and then no data slots are added.
                    nByteLen = (item.nNumber + 7) / 8;
                    break;
                case 1:
                    nByteLen = item.nNumber * 2;
                    break;
                case 2:
                    nByteLen = item.nNumber * 4;
                    break;
            }
            
            // Same source-or-destination selection as in Update30MCE71Protocol, applied to the
            // data slot attributes.
            if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
            {

                TempDesType = item.nDataType;
                TempDesOff = item.nDataOff;
            }
            else
            {
                TempDesType = item.nDesType;
                TempDesOff = item.nDesOff;
            }
            i = 0;
            nRcvAttrNum = 0;

            item.sDataTop = SendStr;
            item.nDataTopLen = SendStr.Length / 2;
            nIndex = 0;
            for (; nIndex < item.nDataTopLen; nIndex++)
            {
                attrItem = new DataInfo();

                attrItem.nFrameSource = m_nType;
                attrItem.nFrameNum = item.nFrameNum;
                attrItem.nFrameType = 0;
                attrItem.nFunc = 0;
                attrItem.nAttrNum = i;
                attrItem.nCMPflag = 1;

                TempStr = SendStr.Substring(nIndex * 2, 2);

                attrItem.sDataValue = TempStr;
                attrItem.sNote = SendNote[nIndex];

                 m_SendAttrList.Add(attrItem);
                i += 1;
            }

            item.sRcvDataTop = RcvStr;
            item.nRcvDataTopLen = RcvStr.Length / 2;
            nIndex = 0;
            for (; nIndex < item.nRcvDataTopLen; nIndex++)
            {
                rcvItem = new DataInfo();

                rcvItem.nFrameSource = m_nType;
                rcvItem.nFrameNum = item.nFrameNum;
                rcvItem.nFunc = 1;
                rcvItem.nFrameType = 0;
                rcvItem.nAttrNum = nRcvAttrNum;
                rcvItem.nCMPflag = 1;

                TempStr = RcvStr.Substring(nIndex * 2, 2);

                rcvItem.sDataValue = TempStr;
                rcvItem.sNote = RcvNote[nIndex];

                 m_RcvAttrList.Add(rcvItem);
                nRcvAttrNum += 1;
            }
            // Status 1 places the data slots after the request header, and otherwise after the
            // response header.
            if (item.nStatus == 1)
            {
                // The first data slot's index is kept so every slot can point back to the start of
                // its block through nStartAttrNum.
                nTempAttrNum = i;
                for (nIndex = 0; nIndex < nByteLen; nIndex++)
                {
                    attrItem = new DataInfo();

                    attrItem.nFrameNum = item.nFrameNum;
                    attrItem.nFrameSource = m_nType;

                    attrItem.nAttrNum = i;
                    attrItem.nStartAttrNum = nTempAttrNum;
                    attrItem.nFrameType = 1;
                    attrItem.nFunc = 0;

                    attrItem.nDataType = TempDesType;
                    attrItem.nDataOff = TempDesOff;
                    attrItem.nNumber = item.nNumber;
                    attrItem.nByteLen = nByteLen;

                     m_SendAttrList.Add(attrItem);
                    i += 1;
                }
            }
            else
            {
                nTempAttrNum = nRcvAttrNum;
                for (nIndex = 0; nIndex < nByteLen; nIndex++)
                {
                    rcvItem = new DataInfo();

                    rcvItem.nFrameNum = item.nFrameNum;
                    rcvItem.nFrameSource = m_nType;
                    rcvItem.nAttrNum = nRcvAttrNum;
                    rcvItem.nStartAttrNum = nTempAttrNum;
                    rcvItem.nFrameType = 1;
                    rcvItem.nFunc = 1;
                    rcvItem.nDataType = TempDesType;
                    rcvItem.nDataOff = TempDesOff;
                    rcvItem.nNumber = item.nNumber;
                    rcvItem.nByteLen = nByteLen;

                     m_RcvAttrList.Add(rcvItem);
                    nRcvAttrNum += 1;
                }
            }
            item.nECCType = 0;
            item.nECCStart = 0;
            item.nRcvECCType = 0;
            item.nRcvECCStart = 0;
            item.nECCEnd = 0;
            item.nRcvECCEnd = 0;

            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            item.nDataEndLen = 0;
            item.nRcvDataEndLen = 0;

        }
        /// <summary>
        /// Builds an MC 3E-style ASCII frame: the layout is first assembled as text, then each
        /// character is turned into one byte shown as two hex digits. The header gets one attribute
        /// per character, and the data gets nByteLen attributes. Any exception is caught and shown
        /// in a message box, so the attribute lists can be left partly filled.
        /// </summary>
        public void Update30MCE71Protocol(FrameDataItem item)
        {
            byte[] dat = new byte[4];

            int nByteLen = 0;
            int nNumber = 0;
            int i = 0;
            int nIndex = 0;
            int nTempAttrNum = 0;
            int nRcvAttrNum = 0;
            int TempDesType = 0;
            int TempDesOff = 0;

            string SendStr = "";
            string RcvStr = "";
            string TempStr = "";
            string TempStr2 = "";
            string TempStr3 = "";

            // 50 slots is enough for every layout built below. The request text is always 42
            // characters: 12 fixed, 2 station, 8 length/timer, 4 command, 4 subcommand, 2 device,
            // 6 address and 4 count. The response is 22 characters (12 + 2 + 4 + 4). Those counts
            // match the labelled entries 0..41 and 0..21.
            string[] SendNote = new string[50];
            string[] RcvNote = new string[50];
            string[] Note = new string[50];
            try
            {
                // Labels for each ASCII character of the request header in order. Fields take 4,
                // 2, 2, 4, 2, 4, 4, 4, 4, 2, 6 and 4 characters, which is 42 in total.
                SendNote[0] = "副标题";
                SendNote[1] = "副标题";
                SendNote[2] = "副标题";
                SendNote[3] = "副标题";
                SendNote[4] = "网络编号";
                SendNote[5] = "网络编号";
                SendNote[6] = "PLC编号";
                SendNote[7] = "PLC编号";
                SendNote[8] = "IO编号";
                SendNote[9] = "IO编号";
                SendNote[10] = "IO编号";
                SendNote[11] = "IO编号";
                SendNote[12] = "站编号";
                SendNote[13] = "站编号";
                SendNote[14] = "请求长度";
                SendNote[15] = "请求长度";
                SendNote[16] = "请求长度";
                SendNote[17] = "请求长度";
                SendNote[18] = "CPU定时器";
                SendNote[19] = "CPU定时器";
                SendNote[20] = "CPU定时器";
                SendNote[21] = "CPU定时器";
                SendNote[22] = "命令";
                SendNote[23] = "命令";
                SendNote[24] = "命令";
                SendNote[25] = "命令";
                SendNote[26] = "子命令";
                SendNote[27] = "子命令";
                SendNote[28] = "子命令";
                SendNote[29] = "子命令";
                SendNote[30] = "元件类型";
                SendNote[31] = "元件类型";
                SendNote[32] = "元件地址";
                SendNote[33] = "元件地址";
                SendNote[34] = "元件地址";
                SendNote[35] = "元件地址";
                SendNote[36] = "元件地址";
                SendNote[37] = "元件地址";
                SendNote[38] = "数据长度";
                SendNote[39] = "数据长度";
                SendNote[40] = "数据长度";
                SendNote[41] = "数据长度";
                // The response reuses the request labels for its first 18 characters. The
                // 4-character field after them is the end code.
                RcvNote[0] = "副标题";
                RcvNote[1] = "副标题";
                RcvNote[2] = "副标题";
                RcvNote[3] = "副标题";
                RcvNote[4] = "网络编号";
                RcvNote[5] = "网络编号";
                RcvNote[6] = "PLC编号";
                RcvNote[7] = "PLC编号";
                RcvNote[8] = "IO编号";
                RcvNote[9] = "IO编号";
                RcvNote[10] = "IO编号";
                RcvNote[11] = "IO编号";
                RcvNote[12] = "站编号";
                RcvNote[13] = "站编号";
                RcvNote[14] = "请求长度";
                RcvNote[15] = "请求长度";
                RcvNote[16] = "请求长度";
                RcvNote[17] = "请求长度";
                RcvNote[18] = "结束代码";
                RcvNote[19] = "结束代码";
                RcvNote[20] = "结束代码";
                RcvNote[21] = "结束代码";

                

                DataInfo attrItem = new DataInfo();
                DataInfo rcvItem = new DataInfo();

                SendStr = "500000FF03FF";
                RcvStr = "D00000FF03FF";

                // Station number as two uppercase hex digits, so values above 255 produce a longer
                // field and shift every later note.
                SendStr += item.nStation.ToString("X2");
                RcvStr += item.nStation.ToString("X2");
                
                item.nCopyFlags = 1;

                // Both end strings are emptied on both paths so no terminator attributes are
                // carried over from an earlier layout.
                if (item.nStatus == 0)
                {
                    item.sRcvDataEnd = "";
                    item.sDataEnd = "";

                    // 0x18 is 24, the number of characters from the CPU timer through the point
                    // count (4+4+4+2+6+4). With status 0 the data travels in the response, so the
                    // request length has no data part.
                    SendStr += "00180010";
                    SendStr += "0401";//命令
                    // In mode 1 the point count comes from nDataType and the device code from
                    // nDesType. The other modes reverse that pairing.
                    if (m_NetItem.nMode == 1)
                    {
                        switch (item.nDataType)
                        {
                            case 1:
                                // A count that is not a multiple of 16 uses subcommand "0001",
                                // with one character per point (20 points give 20 characters). A
                                // multiple of 16 uses "0000" and packs 16 points per word at 4
                                // characters each, so 32 points give 2 words and 8 characters.
                                if (item.nNumber % 16 > 0)
                                {
                                    nNumber = item.nNumber;
                                    nByteLen = nNumber;
                                    SendStr += "0001";
                                }
                                else
                                {
                                    // This branch only runs when nNumber is a multiple of 16, so
                                    // the +15 never rounds up here.
                                    nNumber = (item.nNumber + 15) / 16;
                                    nByteLen = nNumber * 2;
                                    nByteLen *= 2;//字符串长度
                                    SendStr += "0000";
                                }
                                break;
                            case 0:
                            case 2:
                                SendStr += "0000";
                                nNumber = item.nNumber;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;//每个元件16位4 个字符
                                break;
                        }

                        switch (item.nDesType)
                        {
                            case 0:
                                // X and Y addresses are written as 6 hex digits, and every other
                                // device as 6 decimal digits. For example, offset 20 becomes
                                // "000014" for Y and "000020" for M or D.
                                TempStr2 = item.nDesOff.ToString("X6");
                                TempStr3 = "Y*";
                                break;
                            case 1:
                                TempStr2 = item.nDesOff.ToString("D6");
                                TempStr3 = "M*";
                                break;
                            case 2:
                                TempStr2 = item.nDesOff.ToString("D6");
                                TempStr3 = "D*";
                                break;
                        }
                    }
                    else
                    {
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    if (item.nNumber % 16 > 0)
                                    {
                                        SendStr += "0001";
                                        nNumber = item.nNumber;
                                        nByteLen = nNumber;
                                    }
                                    else
                                    {
                                        SendStr += "0000";
                                        nNumber = (item.nNumber + 15) / 16;
                                        nByteLen = nNumber * 2;
                                        nByteLen *= 2;

                                    }
                                }
                                else
                                {
                                    SendStr += "0000";
                                    nNumber = item.nNumber;
                                    nByteLen = nNumber * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:
                                SendStr += "0000";
                                nNumber = item.nNumber;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                            case 2:
                                SendStr += "0000";
                                // With nDesType 2 each item takes two words, so 5 items give
                                // nNumber 10 and nByteLen 40.
                                nNumber = item.nNumber * 2;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                        }

                        switch (item.nDataType)
                        {
                            case 0:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "X*";
                                break;
                            case 1:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "Y*";
                                break;
                            case 2:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "S*";
                                break;
                            case 3:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "L*";
                                break;
                            case 4:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "M*";
                                break;
                            case 5:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "R*";
                                break;
                            case 6:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "D*";
                                break;
                            case 7:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "TN";
                                break;
                            case 8:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "CN";
                                break;
                            case 9:
                                // The offset is shifted by 200 before formatting, so offset 5
                                // becomes "000205" under the "CN" code.
                                TempStr2 = (item.nDataOff + 200).ToString("D6");
                                TempStr3 = "CN";
                                break;
                            case 10:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "W*";
                                break;
                        }
                    }

                    SendStr += TempStr3;
                    // Response length equals the data characters plus 4 for the end code. For
                    // example, 10 words give nByteLen 40 and a length of 44, written as "002C".
                    RcvStr += (nByteLen + 4).ToString("X4");
                    RcvStr += "0000";

                }
                else
                {
                    item.sRcvDataEnd = "";
                    // The request length in this branch depends on the data size, so it is
                    // computed per mode instead of using the fixed "0018".
                    item.sDataEnd = "";

                    if (m_NetItem.nMode == 1)
                    {
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    if (item.nNumber % 16 > 0)
                                    {
                                        nNumber = item.nNumber;
                                        nByteLen = nNumber;
                                    }
                                    else
                                    {
                                        nNumber = (item.nNumber + 15) / 16;
                                        nByteLen = nNumber * 2;
                                        nByteLen *= 2;
                                    }
                                }
                                else
                                {
                                    nNumber = item.nNumber;
                                    nByteLen = nNumber * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:
                                nNumber = item.nNumber;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                            case 2:
                                nNumber = item.nNumber * 2;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                        }
                        // Request length equals the data characters plus the 24 fixed characters
                        // from the timer through the count. For example, 3 words give nByteLen 12
                        // and a length of 36, written as "0024".
                        SendStr += (nByteLen + 24).ToString("X4");
                        SendStr += "0010";
                        SendStr += "1401";
                        if (item.nDesType == 0 && item.nCloudType == 0 && (item.nNumber % 16 > 0))
                        {
                            SendStr += "0001";
                        }
                        else
                        {
                            SendStr += "0000";
                        }

                        switch (item.nDataType)
                        {
                            case 0:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "X*";
                                break;
                            case 1:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "Y*";
                                break;
                            case 2:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "S*";
                                break;
                            case 3:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "L*";
                                break;
                            case 4:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "M*";
                                break;
                            case 5:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "R*";
                                break;
                            case 6:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "D*";
                                break;
                            case 7:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "TN";
                                break;
                            case 8:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "CN";
                                break;
                            case 9:
                                TempStr2 = (item.nDataOff + 200).ToString("D6");
                                TempStr3 = "CN";
                                break;
                            case 10:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "W*";
                                break;
                        }
                    }
                    else if (m_NetItem.nMode == 2)
                    {
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    if (item.nNumber % 16 > 0)
                                    {
                                        nNumber = item.nNumber;
                                        nByteLen = nNumber;
                                    }
                                    else
                                    {
                                        nNumber = (item.nNumber + 15) / 16;
                                        nByteLen = nNumber * 2;
                                        nByteLen *= 2;
                                    }
                                }
                                else
                                {
                                    nNumber = item.nNumber;
                                    nByteLen = nNumber * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 1:
                                nNumber = item.nNumber;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                            case 2:
                                nNumber = item.nNumber * 2;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                        }
                        SendStr += (nByteLen + 24).ToString("X4");
                        SendStr += "0010";
                        SendStr += "1401";
                        if (item.nDesType == 0 && item.nCloudType == 0 && (item.nNumber % 16 > 0))
                        {
                            SendStr += "0001";
                        }
                        else
                        {
                            SendStr += "0000";
                        }

                        switch (item.nDataType)
                        {
                            case 0:
                                TempStr2 = item.nDataOff.ToString("X6");
                                TempStr3 = "Y*";
                                break;
                            case 1:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "M*";
                                break;
                            case 2:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "D*";
                                break;
                            case 3:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "TN";
                                break;
                            case 4:
                                TempStr2 = item.nDataOff.ToString("D6");
                                TempStr3 = "CN";
                                break;
                            case 5:
                                TempStr2 = (item.nDataOff + 200).ToString("D6");
                                TempStr3 = "CN";
                                break;
                        }
                    }
                    else
                    {
                        // This branch serves mode 0 and any mode other than 1 or 2. It reads the
                        // count from nDataType and the device from nDesType, like the status 0
                        // layout in mode 1.
                        switch (item.nDataType)
                        {
                            case 1:
                                if (item.nNumber % 16 > 0)
                                {
                                    nNumber = item.nNumber;
                                    nByteLen = item.nNumber;
                                }
                                else
                                {
                                    nNumber = (item.nNumber + 15) / 16;
                                    nByteLen = nNumber * 2;
                                    nByteLen *= 2;
                                }
                                break;
                            case 0:
                            case 2:
                                nNumber = item.nNumber;
                                nByteLen = nNumber * 2;
                                nByteLen *= 2;
                                break;
                        }

                        SendStr += (nByteLen + 24).ToString("X4");
                        SendStr += "0010";
                        SendStr += "1401";
                        // Subcommand "0001" is written when the count type is 1 and the count is
                        // not a multiple of 16, and "0000" otherwise.
                        if (item.nDataType == 1 && (item.nNumber % 16 > 0))
                        {
                            SendStr += "0001";
                        }
                        else
                        {
                            SendStr += "0000";
                        }

                        switch (item.nDesType)
                        {
                            case 0:
                                TempStr2 = item.nDesOff.ToString("X6");
                                TempStr3 = "Y*";
                                break;
                            case 1:
                                TempStr2 = item.nDesOff.ToString("D6");
                                TempStr3 = "M*";
                                break;
                            case 2:
                                TempStr2 = item.nDesOff.ToString("D6");
                                TempStr3 = "D*";
                                break;
                        }
                    }
                    SendStr += TempStr3;
                    // With status 1 no data returns, so the response length is fixed at 4: the end
                    // code alone, "0000".
                    RcvStr += "00040000";
                }
                
                // The point count comes after the address as 4 hex digits. It is nNumber, meaning
                // words or points depending on the subcommand, not the character count nByteLen.
                SendStr += TempStr2;
                SendStr += nNumber.ToString("X4");
                // ASCII conversion: each character becomes one byte written as two hex digits, so
                // "50" becomes "3530" and station 1 ("01") becomes "3031". The header therefore
                // has one attribute per text character, which is why the note tables count
                // characters rather than hex pairs.
                dat = System.Text.Encoding.ASCII.GetBytes(SendStr);
                SendStr = "";
                for (int n = 0; n < dat.Length; n++)
                {
                    SendStr += dat[n].ToString("X2");
                }

                dat = System.Text.Encoding.ASCII.GetBytes(RcvStr);
                RcvStr = "";
                for (int n = 0; n < dat.Length; n++)
                {
                    RcvStr += dat[n].ToString("X2");
                }

                // Data attributes record the device on the other side of the transfer. They take
                // the source type and offset when status 1 is combined with mode 0, or status 0
                // with mode 1. All other combinations take the destination type and offset.
                // UpdateFANUCProtocol uses the same rule.
                if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
                {
                    TempDesType = item.nDataType;
                    TempDesOff = item.nDataOff;
                }
                else
                {
                    TempDesType = item.nDesType;
                    TempDesOff = item.nDesOff;
                }

                // Numbering restarts at 0, but this method only appends to m_SendAttrList and
                // m_RcvAttrList. For nAttrNum to match the position in each list, both lists need
                // to be empty on entry.
                i = 0;
                nRcvAttrNum = 0;

                item.sDataTop = SendStr;
                // Length is taken after ASCII conversion, so it equals the character count. For
                // the 42-character request this is 42 bytes.
                item.nDataTopLen = SendStr.Length / 2;

                for (nIndex = 0; nIndex < item.nDataTopLen; nIndex++)
                {
                    attrItem = new DataInfo();

                    attrItem.nFrameSource = m_nType;
                    attrItem.nFrameNum = item.nFrameNum;
                    attrItem.nAttrNum = i;
                    attrItem.nFrameType = 0;
                    attrItem.nFunc = 0;
                    attrItem.nCMPflag = 1;

                    TempStr = SendStr.Substring(nIndex * 2, 2);
                    TempStr = TempStr.Trim();

                    attrItem.sDataValue = TempStr;
                    attrItem.sNote = SendNote[nIndex];

                     m_SendAttrList.Add(attrItem);
                    i += 1;
                }

                item.sRcvDataTop = RcvStr;
                // The response header here is always 22 characters, giving 22 attributes labelled
                // by RcvNote[0..21].
                item.nRcvDataTopLen = RcvStr.Length / 2;
                for (nIndex = 0; nIndex < item.nRcvDataTopLen; nIndex++)
                {
                    rcvItem = new DataInfo();

                    rcvItem.nFrameSource = m_nType;
                    rcvItem.nFrameNum = item.nFrameNum;
                    rcvItem.nAttrNum = nRcvAttrNum;
                    rcvItem.nFrameType = 0;
                    rcvItem.nFunc = 1;
                    rcvItem.nCMPflag = 1;

                    TempStr = RcvStr.Substring(nIndex * 2, 2);
                    TempStr = TempStr.Trim();

                    rcvItem.sDataValue = TempStr;
                    rcvItem.sNote = RcvNote[nIndex];

                     m_RcvAttrList.Add(rcvItem);
                    nRcvAttrNum += 1;
                }

                // For status 1 the data slots follow the request header, and otherwise they follow
                // the response header. nStartAttrNum holds the index of the first data slot, and
                // all slots share it.
                if (item.nStatus == 1)
                {
                    nTempAttrNum = i;
                    // One attribute per data character: nByteLen is counted in ASCII characters,
                    // and each becomes one byte on the wire.
                    for (nIndex = 0; nIndex < nByteLen; nIndex++)
                    {
                        attrItem = new DataInfo();

                        attrItem.nFrameSource = m_nType;
                        attrItem.nFrameNum = item.nFrameNum;
                        attrItem.nAttrNum = i;
                        attrItem.nStartAttrNum = nTempAttrNum;
                        attrItem.nFrameType = 1;
                        attrItem.nFunc = 0;

                        attrItem.nDataType = TempDesType;
                        attrItem.nDataOff = TempDesOff;
                        attrItem.nNumber = item.nNumber;
                        attrItem.nByteLen = nByteLen;

                         m_SendAttrList.Add(attrItem);
                        i += 1;
                    }
                }
                else
                {
                    nTempAttrNum = nRcvAttrNum;
                    for (nIndex = 0; nIndex < nByteLen; nIndex++)
                    {
                        rcvItem = new DataInfo();

                        rcvItem.nFrameSource = m_nType;
                        rcvItem.nFrameNum = item.nFrameNum;
                        rcvItem.nAttrNum = nRcvAttrNum;
                        rcvItem.nStartAttrNum = nTempAttrNum;
                        rcvItem.nFrameType = 1;
                        rcvItem.nFunc = 1;
                        rcvItem.nDataType = TempDesType;
                        rcvItem.nDataOff = TempDesOff;
                        rcvItem.nNumber = item.nNumber;
                        rcvItem.nByteLen = nByteLen;

                         m_RcvAttrList.Add(rcvItem);
                        nRcvAttrNum += 1;
                    }
                }

                Note[0] = "结束符";
                item.nDataEndLen = item.sDataEnd.Length / 2;
                for (nIndex = 0; nIndex < item.nDataEndLen; nIndex++)
                {
                    attrItem = new DataInfo();

                    attrItem.nFrameSource = m_nType;
                    attrItem.nFrameNum = item.nFrameNum;
                    attrItem.nAttrNum = i;

                    attrItem.nFrameType = 0;
                    attrItem.nFunc = 0;

                    TempStr = item.sDataEnd.Substring(nIndex * 2, 2);
                    TempStr = TempStr.Trim();

                    attrItem.sDataValue = TempStr;
                    attrItem.sNote = Note[nIndex];

                     m_SendAttrList.Add(attrItem);
                    i += 1;
                }

                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (nIndex = 0; nIndex < item.nRcvDataEndLen; nIndex++)
                {
                    rcvItem = new DataInfo();

                    rcvItem.nFrameSource = m_nType;
                    rcvItem.nFrameNum = item.nFrameNum;
                    rcvItem.nAttrNum = nRcvAttrNum;

                    rcvItem.nFrameType = 0;
                    rcvItem.nFunc = 1;

                    TempStr = item.sRcvDataEnd.Substring(nIndex * 2, 2);
                    TempStr = TempStr.Trim();

                    rcvItem.sDataValue = TempStr;
                    rcvItem.sNote = Note[nIndex];

                     m_RcvAttrList.Add(rcvItem);
                    nRcvAttrNum += 1;
                }


                item.nECCType = 0;
                item.nECCStart = 0;
                item.nECCPos = 0;
                item.nECCEnd = 0;
                if (item.nECCType > 0)
                {
                    item.nECCPos = i;
                    item.nECCEnd = i - 1;
                    nTempAttrNum = i;
                    for (nIndex = 0; nIndex < 2; nIndex++)
                    {
                        attrItem = new DataInfo();

                        attrItem.nFrameSource = m_nType;
                        attrItem.nFrameNum = item.nFrameNum;
                        attrItem.nAttrNum = i;
                        attrItem.nStartAttrNum = nTempAttrNum;
                        attrItem.nFrameType = 2;
                        attrItem.nFunc = 0;

                        attrItem.nECCType = item.nECCType;
                        attrItem.nECCStart = item.nECCStart;
                        attrItem.nECCEnd = item.nECCEnd;
                        attrItem.nByteLen = 2;

                         m_SendAttrList.Add(attrItem);
                        i += 1;
                    }
                }
                item.nRcvECCType = 0;
                item.nRcvECCPos = 0;
                item.nRcvECCStart = 0;
                item.nRcvECCEnd = 0;
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = nRcvAttrNum;
                    item.nRcvECCEnd = nRcvAttrNum - 1;
                    nTempAttrNum = nRcvAttrNum;
                    for (nIndex = 0; nIndex < 2; nIndex++)
                    {
                        rcvItem = new DataInfo();

                        rcvItem.nFrameSource = m_nType;
                        rcvItem.nFrameNum = item.nFrameNum;
                        rcvItem.nAttrNum = nRcvAttrNum;
                        rcvItem.nStartAttrNum = nTempAttrNum;
                        rcvItem.nFrameType = 2;
                        rcvItem.nFunc = 1;

                        rcvItem.nECCType = item.nRcvECCType;
                        rcvItem.nECCStart = item.nRcvECCStart;
                        rcvItem.nECCEnd = item.nRcvECCEnd;
                        rcvItem.nByteLen = 2;

                           m_RcvAttrList.Add(rcvItem);
                        nRcvAttrNum += 1;
                    }
                }

            }
            catch (Exception e)
            {
                // The error message is the only feedback, and whatever was appended to the lists
                // before the failure stays in them.
                MessageBox.Show(e.Message);
            }
        }

    }
}
