/*
 * Builds, for one frame item, the byte-by-byte attribute entries of a serial request frame and of
 * its expected reply. Each field is carried as ASCII characters, written here as two-hex-digit
 * byte strings: a 02 start byte, a command prefix, an address and a byte count, a 03 end byte,
 * then a two-byte checksum. The item's nStatus picks the request shape and the expected reply,
 * while the shared m_ComItem.nMode and the n30mode argument pick the command prefix, the address
 * table and whether the address has four or five hex digits. Address and length are computed
 * first, turned into hex text, then split into DataInfo entries appended in frame order to
 * m_SendAttrList and m_RcvAttrList. Neither list is cleared here, so entries accumulate across
 * calls, and header, trailer and checksum details are also written back onto the item.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    /// <summary>
    /// Interaction logic for ComStandardPro.xaml
    /// </summary>

    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// 更新三菱3系列协议数据
        /// </summary>
        public void Update30Protocol(FrameDataItem item, int n30mode)
        {
            Byte[] byteData = new byte[4];
            int nCreatePos = 0;
            int nDataLength = 0;
            // nNo is the attribute number of the next send entry and nECCFlag that of the next
            // receive entry; both restart at 0 before the first entry is added, so numbering is
            // per frame even though the lists are shared.
            int nNo = 0;
            int nStartFlag = 0;
            int nECCFlag = 0;
            int nType, nOff;
            string sDataPos = "";
            string sData = "", sDataTop = "", sDataEnd = "";
            // Per-byte labels: sStr for the send header, sRcvNote for the receive header, and
            // sNote for both trailers; each is indexed by byte position within its part.
            string[] sNote = new string[50];
            string[] sRcvNote = new string[50];
            string[] sStr = new string[50];

            try
            {
                DataInfo dataInfo = new DataInfo();
                DataInfo dataRcvInfo = new DataInfo();
                // The COM settings for this item's port are cached in the shared m_ComItem, whose
                // nMode then chooses which of the address tables below is used.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                sDataTop = "02";
                sDataEnd = "03";
                item.nCopyFlags = 1;
                // 判断是读还是写
                if (item.nStatus == 0)
                {
                    // Status 0 expects a reply framed by 02 and 03, carrying data, with a type-3
                    // checksum that starts after the 02 byte at index 1.
                    item.sRcvDataTop = "02";
                    item.sRcvDataEnd = "03";
                    item.nRcvECCType = 3;
                    item.nRcvECCStart = 1;

                    sRcvNote[nStartFlag] = "起始";

                    //计算起始地址，字节数
                    switch (m_ComItem.nMode)
                    {
                        case 0:
                        default:
                            // With n30mode 1 and data type 3 the command gains an extra 45 byte,
                            // so the header becomes 02 45 30 instead of 02 30; this matches the
                            // five-digit address chosen for the same case below.
                            if (item.nDataType == 3 && n30mode == 1)
                            {
                                sDataTop = sDataTop + "4530";
                            }
                            else
                            {
                                sDataTop = sDataTop + "30";
                            }
                            // Byte count of the data: for 10 bits (nDesType 0, nCloudType 0) it is
                            // (10+7)/8 = 2; for 3 items it is 6 with nDesType 1 and 12 with
                            // nDesType 2.
                            switch (item.nDesType)
                            {
                                case 0:
                                    if (item.nCloudType == 0)
                                        nDataLength = (item.nNumber + 7) / 8;
                                    else
                                        nDataLength = item.nNumber * 2;
                                    break;
                                case 1:
                                    nDataLength = item.nNumber * 2;
                                    break;
                                case 2:
                                    nDataLength = item.nNumber * 4;
                                    break;
                            }
                            
                            switch (item.nDataType)
                            
                            {
                                case 0:
                                    // The offset's decimal digits are parsed as octal: nDataOff 17
                                    // reads as 15, 15/8 = 1, so the address is 129 and sDataPos is
                                    // "0081". A digit 8 or 9 in the offset makes Convert throw,
                                    // which lands in the catch at the end.
                                    nCreatePos = 128 + System.Convert.ToInt32(item.nDataOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 1:
                                    nCreatePos = 160 + System.Convert.ToInt32(item.nDataOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 2:
                                    nCreatePos = 256 + item.nDataOff / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 3:
                                    // Example: nDataOff 100 gives 16384 + 200 = 16584 = 0x40C8,
                                    // written "040C8" when n30mode is 1 and "40C8" otherwise.
                                    nCreatePos = 16384 + item.nDataOff * 2;
                                    if (n30mode == 1)
                                    {
                                        sDataPos = nCreatePos.ToString("X5");
                                    }
                                    else
                                    {
                                        sDataPos = nCreatePos.ToString("X4");
                                    }
                                    break;
                                case 4:
                                    nCreatePos = 2048 + item.nDataOff * 2;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 5:
                                    // The table switches at offset 200: 199 gives 2560 + 398 =
                                    // 2958 ("0B8E"), while 200 gives 3072 + 800 = 3872 ("0F20").
                                    if (item.nDataOff < 200)
                                    {
                                        nCreatePos = 2560 + item.nDataOff * 2;
                                    }
                                    else
                                    {
                                        nCreatePos = 3072 + item.nDataOff * 4;
                                    }
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 6:
                                    nCreatePos = 3072 + item.nDataOff * 4;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                            }
                            break;
                        // Mode 1 swaps roles compared with mode 0: the prefix and address come
                        // from nDesType/nDesOff and the byte count from nDataType.
                        case 1:
                            if (item.nDesType == 2 && n30mode == 1)
                            {
                                sDataTop = sDataTop + "4530";
                            }
                            else
                            {
                                sDataTop = sDataTop + "30";
                            }
                            switch (item.nDataType)
                            {
                                case 1:
                                    nDataLength = (item.nNumber + 7) / 8;
                                    break;
                                case 0:
                                case 2:
                                    nDataLength = item.nNumber * 2;
                                    break;
                            }
                            switch (item.nDesType)
                            {
                                case 0:
                                    nCreatePos = 160 + System.Convert.ToInt32(item.nDesOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 1:
                                    nCreatePos = 256 + item.nDesOff / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 2:
                                    nCreatePos = 16384 + item.nDesOff * 2;
                                    sDataPos = nCreatePos.ToString(n30mode == 1 ? "X5" : "X4");
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    // For any nStatus other than 0 the expected reply is a single 06 byte, with no
                    // trailer and no checksum (nRcvECCType 0 disables the receive checksum block
                    // further down).
                    item.sRcvDataTop = "06";
                    item.sRcvDataEnd = "";
                    item.nRcvECCType = 0;
                    item.nRcvECCStart = 0;

                    sRcvNote[nStartFlag] = "应答";

                    switch (m_ComItem.nMode)
                    {
                        // With a non-zero status, mode 1 uses the same length rule and address
                        // table as mode 0 with status 0, but the command byte is 31 instead of 30.
                        case 1:
                            if (item.nDataType == 3 && n30mode == 1)
                            {
                                sDataTop = sDataTop + "4531";
                            }
                            else
                            {
                                sDataTop = sDataTop + "31";
                            }
                            switch (item.nDesType)
                            {
                                case 0:
                                    if (item.nCloudType == 0)
                                        nDataLength = (item.nNumber + 7) / 8;
                                    else
                                        nDataLength = item.nNumber * 2;
                                    break;
                                case 1:
                                    nDataLength = item.nNumber * 2;
                                    break;
                                case 2:
                                    nDataLength = item.nNumber * 4;
                                    break;
                            }
                            switch (item.nDataType)
                            {
                                case 0:
                                    nCreatePos = 128 + System.Convert.ToInt32(item.nDataOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 1:
                                    nCreatePos = 160 + System.Convert.ToInt32(item.nDataOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 2:
                                    nCreatePos = 256 + item.nDataOff / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 3:
                                    nCreatePos = 16384 + item.nDataOff * 2;
                                    if (n30mode == 1)
                                    {
                                        sDataPos = nCreatePos.ToString("X5");
                                    }
                                    else
                                    {
                                        sDataPos = nCreatePos.ToString("X4");
                                    }
                                    break;
                                case 4:
                                    nCreatePos = 2048 + item.nDataOff * 2;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 5:
                                    if (item.nDataOff < 200)
                                    {
                                        nCreatePos = 2560 + item.nDataOff * 2;
                                    }
                                    else
                                    {
                                        nCreatePos = 3072 + item.nDataOff * 4;
                                    }
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 6:
                                    nCreatePos = 3072 + item.nDataOff * 4;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                            }
                            break;
                        // Mode 2 decides the 45 prefix on nDataType 2, and its address table is
                        // shifted by one against mode 1: nDataType 0 uses base 160, 1 uses 256, 2
                        // uses 16384 and so on up to 5 using 3072.
                        case 2:
                            if (item.nDataType == 2 && n30mode == 1)
                            {
                                sDataTop = sDataTop + "4531";
                            }
                            else
                            {
                                sDataTop = sDataTop + "31";
                            }
                            switch (item.nDesType)
                            {
                                case 0:
                                    if (item.nCloudType == 0)
                                        nDataLength = (item.nNumber + 7) / 8;
                                    else
                                        nDataLength = item.nNumber * 2;
                                    break;
                                case 1:
                                    nDataLength = item.nNumber * 2;
                                    break;
                                case 2:
                                    nDataLength = item.nNumber * 4;
                                    break;
                            }
                            switch (item.nDataType)
                            {
                                case 0:
                                    nCreatePos = 160 + System.Convert.ToInt32(item.nDataOff.ToString(), 8) / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 1:
                                    nCreatePos = 256 + item.nDataOff / 8;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 2:
                                    nCreatePos = 16384 + item.nDataOff * 2;
                                    if (n30mode == 1)
                                    {
                                        sDataPos = nCreatePos.ToString("X5");
                                    }
                                    else
                                    {
                                        sDataPos = nCreatePos.ToString("X4");
                                    }
                                    break;
                                case 3:
                                    nCreatePos = 2048 + item.nDataOff * 2;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 4:
                                    if (item.nDataOff < 200)
                                    {
                                        nCreatePos = 2560 + item.nDataOff * 2;
                                    }
                                    else
                                    {
                                        nCreatePos = 3072 + item.nDataOff * 4;
                                    }
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                                case 5:
                                    nCreatePos = 3072 + item.nDataOff * 4;
                                    sDataPos = nCreatePos.ToString("X4");
                                    break;
                            }
                            break;
                    }
                    // Mode 0, and any mode other than 1 and 2, reaches this block. Here the length
                    // comes from nDataType and the address from nDesType/nDesOff.
                    if (m_ComItem.nMode != 1 && m_ComItem.nMode != 2)
                    {
                        switch (item.nDataType)
                        {
                            case 1:
                                nDataLength = (item.nNumber + 7) / 8;
                                // A single bit is sent without a command prefix or byte count.
                                // sDataEnd is cleared so the address can be put into the trailer
                                // ahead of the 03 that is added later, and the length becomes one
                                // byte.
                                if (item.nNumber == 1)
                                {
                                    sDataEnd = "";
                                    nDataLength = 1;
                                }
                                else
                                    if (item.nDesType == 2 && n30mode == 1)
                                        sDataTop = sDataTop + "4531";
                                    else
                                        sDataTop = sDataTop + "31";
                                break;
                            case 0:
                            case 2:
                                if (item.nDesType == 2 && n30mode == 1)
                                    sDataTop = sDataTop + "4531";
                                else
                                    sDataTop = sDataTop + "31";
                                nDataLength = item.nNumber * 2;
                                break;
                        }
                        switch (item.nDesType)
                        {
                            case 0:
                                nCreatePos = 160 + System.Convert.ToInt32(item.nDesOff.ToString(), 8) / 8;
                                if ((item.nDataType == 1) && (item.nNumber == 1))
                                {
                                    // Single-bit address in octal with its two bytes swapped:
                                    // nDesOff 10 reads as 8, 1280 + 8 = 1288 = 0x0508, swapped to
                                    // 0x0805, giving "0805".
                                    nCreatePos = 1280 + System.Convert.ToInt32(item.nDesOff.ToString(), 8);
                                    nCreatePos = ((nCreatePos & 0x00ff) << 8) + ((nCreatePos >> 8) & 0x00ff);
                                }
                                sDataPos = nCreatePos.ToString("X4");
                                break;
                            case 1:
                                nCreatePos = 256 + item.nDesOff / 8;
                                if ((item.nDataType == 1) && (item.nNumber == 1))
                                {
                                    // Same byte swap for the decimal table: nDesOff 5 gives 2048 +
                                    // 5 = 2053 = 0x0805, swapped to 0x0508, giving "0508".
                                    nCreatePos = 2048 + item.nDesOff;
                                    nCreatePos = ((nCreatePos & 0x00ff) << 8) + ((nCreatePos >> 8) & 0x00ff);
                                }
                                sDataPos = nCreatePos.ToString("X4");
                                break;
                            case 2:
                                nCreatePos = 16384 + item.nDesOff * 2;
                                if (n30mode == 1)
                                {
                                    sDataPos = nCreatePos.ToString("X5");
                                }
                                else
                                {
                                    sDataPos = nCreatePos.ToString("X4");
                                }
                                break;
                        }
                    }
                }
                // Each address character becomes its ASCII code in two hex digits: "0081" becomes
                // "30303831". For a mode-0 single-bit write these bytes go into the trailer,
                // otherwise into the header.
                byteData = System.Text.Encoding.ASCII.GetBytes(sDataPos);
                for (int i = 0; i < byteData.Length; i++)
                {
                    if (item.nStatus == 1 && item.nDataType == 1 && item.nNumber == 1 && m_ComItem.nMode == 0)
                    {
                        sDataEnd = sDataEnd + byteData[i].ToString("X2");
                    }
                    else
                    {
                        sDataTop = sDataTop + byteData[i].ToString("X2");
                    }
                }
                // The byte count is sent as two ASCII hex characters: 2 becomes "02", appended as
                // "3032". The single-bit write carries no byte count, so the loop stops at once.
                byteData = System.Text.Encoding.ASCII.GetBytes(nDataLength.ToString("X2"));
                for (int i = 0; i < 2; i++)
                {
                    if (item.nStatus == 1 && item.nDataType == 1 && item.nNumber == 1 && m_ComItem.nMode == 0)
                    {
                        break;
                    }
                    sDataTop = sDataTop + byteData[i].ToString("X2");
                }
                //赋attrinfo的nDataType,nDataOff
                //switch 三菱1协议\三菱3协议
                if ((item.nStatus == 1 && m_ComItem.nMode == 0) || ((item.nStatus == 0 && m_ComItem.nMode == 1)))
                {
                    nType = item.nDataType;
                    nOff = item.nDataOff;
                }
                else
                {
                    nType = item.nDesType;
                    nOff = item.nDesOff;
                }
                //填充sNote StartBlock[]
                sStr[nStartFlag] = "起始";
                sStr[1] = "功能码";
                // A five-digit address only comes with the 45 prefix, so the header has two
                // function-code bytes and one more address byte. This shifts the byte-count labels
                // from positions 6–7 to 8–9.
                if (sDataPos.Length == 5)
                {
                    sStr[2] = "功能码";
                    sStr[3] = "元件地址";
                    sStr[4] = "元件地址";
                    sStr[5] = "元件地址";
                    sStr[6] = "元件地址";
                    sStr[7] = "元件地址";
                    sStr[8] = "字节数";
                    sStr[9] = "字节数";
                }
                else
                {
                    sStr[2] = "元件地址";
                    sStr[3] = "元件地址";
                    sStr[4] = "元件地址";
                    sStr[5] = "元件地址";
                    sStr[6] = "字节数";
                    sStr[7] = "字节数";
                }
                //generate frame top and frame top's attrinfo
                nNo = 0;
                nECCFlag = 0;
                item.sDataTop = sDataTop;
                // The header has one byte per two hex characters. Example: "02" + "30" +
                // "30303831" + "3032" is 16 characters, so 8 entries numbered 0–7.
                item.nDataTopLen = sDataTop.Length / 2;
                for (int i = 0; i < item.nDataTopLen; i++)
                {
                    dataInfo = new DataInfo();
                    dataInfo.nFrameSource = m_nType;
                    dataInfo.nFrameNum = item.nFrameNum;
                    dataInfo.nAttrNum = nNo;
                    dataInfo.nFrameType = 0;
                    dataInfo.nFunc = 0;
                    // Header entries carry fixed values and are marked with nCMPflag 1; data,
                    // trailer and checksum entries are not marked this way.
                    dataInfo.nCMPflag = 1;

                    sData = sDataTop.Substring(i * 2, 2);
                    sData = sData.Trim();
                    dataInfo.sDataValue = sData;
                    dataInfo.sNote = sStr[i];
                    m_SendAttrList.Add(dataInfo); 
                    nNo++;
                }
                //status = [2] sDataEnd
                if (item.nStatus == 1 && item.nDataType == 1 && item.nNumber == 1 && m_ComItem.nMode == 0)
                {
                    // A mode-0 single-bit write gets exactly one data entry of nByteLen 1, placed
                    // right after the 02. The address bytes and 03 then follow it as trailer
                    // entries.
                    sDataEnd = sDataEnd + "03";
                    nStartFlag = nNo;
                    dataInfo = new DataInfo();
                    dataInfo.nFrameSource = m_nType;
                    dataInfo.nFrameNum = item.nFrameNum;
                    dataInfo.nAttrNum = nNo;
                    dataInfo.nStartAttrNum = nStartFlag;
                    dataInfo.nFrameType = 1;
                    dataInfo.nFunc = 0;
                    dataInfo.nDataType = nType;
                    dataInfo.nDataOff = nOff;
                    dataInfo.nNumber = item.nNumber;
                    dataInfo.nByteLen = nDataLength;
                    m_SendAttrList.Add(dataInfo);
                    nNo++;
                }
                //generate rcv frame top and rcv frame top's attrinfo
                item.nRcvDataTopLen = item.sRcvDataTop.Length / 2;
                for (int i = 0; i < item.nRcvDataTopLen; i++)
                {
                    dataRcvInfo = new DataInfo();
                    dataRcvInfo.nFrameSource = m_nType;
                    dataRcvInfo.nFrameNum = item.nFrameNum;
                    dataRcvInfo.nAttrNum = nECCFlag;
                    dataRcvInfo.nFrameType = 0;
                    dataRcvInfo.nFunc = 1;
                    dataRcvInfo.nCMPflag = 1;

                    sData = item.sRcvDataTop.Substring(i * 2, 2);
                    sData = sData.Trim();
                    dataRcvInfo.sDataValue = sData;
                    dataRcvInfo.sNote = sRcvNote[i];
                    m_RcvAttrList.Add(dataRcvInfo);
                    nECCFlag++;
                }   
                //数据帧生成，jmaction生成数据帧nData
                //status[0] nData
                if (item.nStatus == 1)
                {
                    // The condition is the negation of the mode-0 single-bit write case, which
                    // already received its single data entry above.
                    if ((item.nDataType != 1) || ((item.nDataType == 1) && (item.nNumber > 1)) || (m_ComItem.nMode != 0))
                    {
                        nStartFlag = nNo;
                        // Each data byte travels as two ASCII characters, so there is one entry
                        // per character: 3 words give nDataLength 6 and 12 entries. Every entry
                        // points back to the first one through nStartAttrNum.
                        for (int i = 0; i < nDataLength * 2; i++)
                        {
                            dataInfo = new DataInfo();
                            dataInfo.nFrameSource = m_nType;
                            dataInfo.nFrameNum = item.nFrameNum;
                            dataInfo.nAttrNum = nNo;
                            dataInfo.nStartAttrNum = nStartFlag;
                            dataInfo.nFrameType = 1;
                            dataInfo.nFunc = 0;
                            dataInfo.nDataType = nType;
                            dataInfo.nDataOff = nOff;
                            dataInfo.nNumber = item.nNumber;
                            // jmaction和modbus不一样,nByteLen是字节数
                            dataInfo.nByteLen = nDataLength * 2;
                            m_SendAttrList.Add(dataInfo);
                            nNo++;
                        }
                    }
                }
                else//status[0] nRcvData
                {
                    // This inner test excludes nStatus values other than 0 and 1; for them,
                    // neither list gets data entries.
                    if (item.nStatus == 0)
                    {
                        nStartFlag = nECCFlag;
                        for (int i = 0; i < nDataLength * 2; i++)
                        {
                            dataRcvInfo = new DataInfo();
                            dataRcvInfo.nFrameSource = m_nType;
                            dataRcvInfo.nFrameNum = item.nFrameNum;
                            dataRcvInfo.nAttrNum = nECCFlag;
                            dataRcvInfo.nStartAttrNum = nStartFlag;
                            dataRcvInfo.nFrameType = 1;
                            dataRcvInfo.nFunc = 1;
                            dataRcvInfo.nDataType = nType;
                            dataRcvInfo.nDataOff = nOff;
                            dataRcvInfo.nNumber = item.nNumber;
                            dataRcvInfo.nByteLen = nDataLength * 2;
                            m_RcvAttrList.Add(dataRcvInfo);
                            nECCFlag++;
                        }
                    }
                }
                // The trailer is normally just the 03 end marker. In the single-bit write it is
                // four address bytes plus 03, which gives the five labels set below.
                sNote[0] = "结束符";
                item.sDataEnd = sDataEnd;
                item.nDataEndLen = sDataEnd.Length / 2;
                //Status[1]
                if ((item.nStatus == 1 && item.nDataType == 1 && item.nNumber == 1 && m_ComItem.nMode == 0))
                {
                    sNote[0] = "元件地址";
                    sNote[1] = "元件地址";
                    sNote[2] = "元件地址";
                    sNote[3] = "元件地址";
                    sNote[4] = "结束符";
                }
                for (int i = 0; i < item.nDataEndLen; i++)
                {
                    dataInfo = new DataInfo();
                    dataInfo.nFrameSource = m_nType;
                    dataInfo.nFrameNum = item.nFrameNum;
                    dataInfo.nAttrNum = nNo;
                    dataInfo.nFrameType = 0;
                    dataInfo.nFunc = 0;
                    sData = sDataEnd.Substring(i * 2, 2);
                    sData = sData.Trim();
                    dataInfo.sDataValue = sData;
                    dataInfo.sNote = sNote[i];
                    m_SendAttrList.Add(dataInfo);
                    nNo++;
                }
                // For a non-zero status sRcvDataEnd is empty, so no receive trailer entries are
                // added. For status 0, the 03 entry borrows the send-side label in sNote[0].
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (int i = 0; i < item.nRcvDataEndLen; i++)
                {
                    dataRcvInfo = new DataInfo();
                    dataRcvInfo.nFrameSource = m_nType;
                    dataRcvInfo.nFrameNum = item.nFrameNum;
                    dataRcvInfo.nAttrNum = nECCFlag;
                    dataRcvInfo.nFrameType = 0;
                    dataRcvInfo.nFunc = 1;
                    sData = item.sRcvDataEnd.Substring(i * 2, 2);
                    sData = sData.Trim();
                    dataRcvInfo.sDataValue = sData;
                    dataRcvInfo.sNote = sNote[i];
                    m_RcvAttrList.Add(dataRcvInfo);
                    nECCFlag++;
                }
                //校验帧的生成，attrinfo中校验的信息
                //发送校验
                item.nECCType = 3;
                item.nECCStart = 1;
                item.nECCPos = nNo;
                item.nECCEnd = nNo - 1;
                nStartFlag = nNo;
                for (int i = 0; i < 2; i++)
                {
                    dataInfo = new DataInfo();
                    dataInfo.nFrameSource = m_nType;
                    dataInfo.nFrameNum = item.nFrameNum;
                    dataInfo.nAttrNum = nNo;
                    dataInfo.nStartAttrNum = nStartFlag;
                    dataInfo.nFrameType = 2;
                    dataInfo.nFunc = 0;
                    dataInfo.nECCType = item.nECCType;
                    dataInfo.nECCStart = item.nECCStart;
                    dataInfo.nECCEnd = item.nECCEnd;
                    dataInfo.nByteLen = 2;
                    m_SendAttrList.Add(dataInfo);
                    nNo++;
                }
                //接收校验
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = nECCFlag;
                    item.nRcvECCEnd = nECCFlag - 1;
                    nStartFlag = nECCFlag;
                    for (int i = 0; i < 2; i++)
                    {
                        dataRcvInfo = new DataInfo();
                        dataRcvInfo.nFrameSource = m_nType;
                        dataRcvInfo.nFrameNum = item.nFrameNum;
                        dataRcvInfo.nAttrNum = nECCFlag;
                        dataRcvInfo.nStartAttrNum = nStartFlag;
                        dataRcvInfo.nFrameType = 2;
                        dataRcvInfo.nFunc = 1;
                        dataRcvInfo.nECCType = item.nRcvECCType;
                        dataRcvInfo.nECCStart = item.nRcvECCStart;
                        dataRcvInfo.nECCEnd = item.nRcvECCEnd;
                        dataRcvInfo.nByteLen = 2;
                        m_RcvAttrList.Add(dataRcvInfo);
                        nECCFlag++;
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception, such as a FormatException from the octal parse of an offset, is
                // only shown in a message box and the method returns. Entries already added to the
                // shared lists remain there.
                MessageBox.Show(e.Message);
            }
        }
    }
}
