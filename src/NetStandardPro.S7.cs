namespace EBOX
{
    using System;
    using System.IO.Ports;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Builds the handshake templates for step 1 or 2 and rebuilds both attribute lists from
        /// them, one entry per byte.
        /// </summary>
        public void UpdateS7HandProtocol(FrameDataItem item)
        {
            int nAttrNum = 0;
            int nRcvAttrNum = 0;
            string sTemp = "";
            byte[] sFrameData = new byte[0];
            byte[] sReceiveFrameData = new byte[0];
            string[] sString = new string[50];
            string[] sRcvString = new string[50];
            DataInfo attr = new DataInfo();
            DataInfo Rcvattr = new DataInfo();
            // Both lists are emptied first, so each call replaces the entries from any earlier
            // frame.
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            sString[0] = "报文头";
            sRcvString[0] = sString[0];
            sString[1] = "报文头";
            sRcvString[1] = sString[1];
            sString[2] = "帧长度";
            sRcvString[2] = sString[2];
            sString[3] = "帧长度";
            sRcvString[3] = sString[3];
            sString[4] = "固定";
            sRcvString[4] = sString[4];
            sString[5] = "连接码";
            sRcvString[5] = sString[5];
            item.nCopyFlags = 0;
            // The low four bits select handshake step 1 or 2. Any other value leaves both arrays
            // empty, so no entries are built. Protocols 2 and 15 are the exception: they take
            // their step-2 templates.
            switch (item.nFrameFlags & 15)
            {
                case 1:
                    // Assigning the template field shares the array and does not copy it. Every
                    // write below through sFrameData or sReceiveFrameData changes the stored
                    // template, and the change remains for later calls.
                    sFrameData = this.plcHead1;
                    sReceiveFrameData = this.plcAckHead1;
                    // Bytes 6 to 9 are reset on every step-1 call, before the protocol switch.
                    // Protocol 3 overwrites them in the same shared template, and this reset keeps
                    // those values from reaching other protocols.
                    sReceiveFrameData[6] = 0;
                    sReceiveFrameData[7] = 0;
                    sReceiveFrameData[8] = 0;
                    sReceiveFrameData[9] = 1;
                    break;

                case 2:
                    sFrameData = this.plcHead2;
                    sReceiveFrameData = this.plcAckHead2;
                    break;
            }
            // This switch runs after the step switch. Protocols 2 and 15 replace the templates
            // chosen above with their own. The other cases patch bytes in place, and they write
            // only when step 1 picked plcHead1 above.
            switch (item.nProtocol)
            {
                case 4:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData[21] = 3;
                        sReceiveFrameData[21] = 0;
                    }
                    break;

                case 5:
                case 6:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData[21] = 0;
                        sReceiveFrameData[21] = 0;
                    }
                    break;

                case 3:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData[21] = 2;
                        sReceiveFrameData[21] = 0;
                        sReceiveFrameData[6] = 0;
                        sReceiveFrameData[7] = 1;
                        sReceiveFrameData[8] = 0x44;
                        sReceiveFrameData[9] = 0x31;
                    }
                    break;

                case 2:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData = this.plcHead1_200smart;
                        sReceiveFrameData = this.plcAckHead1_200smart;
                    }
                    else
                    {
                        sFrameData = this.plcHead2_200smart;
                        sReceiveFrameData = this.plcAckHead2_200smart;
                    }
                    break;

                case 15:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData = this.plcHead1_NumCtr;
                        sReceiveFrameData = this.plcAckHead1_NumCtr;
                    }
                    else
                    {
                        sFrameData = this.plcHead2_NumCtr;
                        sReceiveFrameData = this.plcAckHead2_NumCtr;
                    }
                    break;

                default:
                    if ((item.nFrameFlags & 15) == 1)
                    {
                        sFrameData[0x12] = 0;
                    }
                    break;
            }
            nAttrNum = 0;
            nRcvAttrNum = 0;
            item.sDataTop = "";
            item.nDataTopLen = sFrameData.Length;
            // The template may hold at most 50 bytes, the size of sString. Only bytes 0 to 5 have
            // a label; later bytes get a null note.
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                attr = new DataInfo();
                attr.nFrameSource = m_nType;
                attr.nFrameNum = item.nFrameNum;
                attr.nFrameType = 0;
                attr.nFunc = 0;
                attr.nAttrNum = nAttrNum;
                attr.nCMPflag = 1;
                // Bytes 6 to 9 of step 1, and every byte past 0x10, get nCMPflag 0. All other
                // bytes get 1.
                if (((((item.nFrameFlags & 15) == 1) && (i >= 6)) && (i <= 9)) || (i > 0x10))
                {
                    attr.nCMPflag = 0;
                }
                attr.sDataValue = sFrameData[i].ToString("X2");
                // sDataTop holds the bytes as uppercase hex, two characters per byte, so its
                // length is twice nDataTopLen.
                item.sDataTop = item.sDataTop + attr.sDataValue;
                attr.sNote = sString[i];
                m_SendAttrList.Add(attr);
                nAttrNum++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = sReceiveFrameData.Length;
            for (int j = 0; j < item.nRcvDataTopLen; j++)
            {
                Rcvattr = new DataInfo();
                Rcvattr.nFrameSource = m_nType;
                Rcvattr.nFrameNum = item.nFrameNum;
                Rcvattr.nFunc = 1;
                Rcvattr.nFrameType = 0;
                Rcvattr.nAttrNum = nRcvAttrNum;
                Rcvattr.nCMPflag = 1;
                if (((((item.nFrameFlags & 15) == 1) && (j >= 6)) && (j <= 9)) || (j > 0x10))
                {
                    Rcvattr.nCMPflag = 0;
                }
                sTemp = sReceiveFrameData[j].ToString("X2");
                item.sRcvDataTop = item.sRcvDataTop + sTemp;
                Rcvattr.sDataValue = sReceiveFrameData[j].ToString("X2");
                Rcvattr.sNote = sRcvString[j];
                m_RcvAttrList.Add(Rcvattr);
                nRcvAttrNum++;
            }
            // These frames carry no checksum or trailer. The fields are cleared so values set for
            // another protocol do not apply.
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
        /// Builds the request and response templates for one data item and rebuilds both attribute
        /// lists. Header bytes come first, then one entry per data byte on whichever list carries
        /// the data.
        /// </summary>
        public void UpdateS7Protocol(FrameDataItem item)
        {
            int nFrameLen = 0;
            int nAttrNum = 0;
            int nRcvAttrNum = 0;
            int nDataLen = 0;
            int nTemp1 = 0;
            int nDataType = 0;
            int nDataOff = 0;
            int nDataByte = 0;
            string sTemp = "";
            string sRcvTemp = "";
            byte[] sFrameData;
            byte[] sReceiveFrameData;
            string[] sString = new string[50];
            string[] sRcvString = new string[50];
            DataInfo attr = null;
            DataInfo Rcvattr = null;
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            // Split gives 41 labels, indexes 0 to 40. That covers the 35-byte write request. The
            // empty entries are filled per branch below.
            sTemp = "报文头,报文头,帧长度,帧长度,固定,固定,固定,固定,命令,标识序列号,标识序列号,标识序列号,标识序列号," +
                "数据总长度,数据总长度,,,读写指令,数据块个数,指定有效值类型,地址访问长度,语法标记,数据单位,数据个数,数据个数,DB块编号," +
                "DB块编号,数据类型,偏移位置,偏移位置,偏移位置,,,,,,,,,,";
            sString = sTemp.Split(new char[] { ',' });
            // Split is called a second time so the send and receive labels are separate arrays.
            // Changing one does not change the other.
            sRcvString = sTemp.Split(new char[] { ',' });

            // Picks which side supplies the bit address for bytes 0x1C to 0x1E. Mode 2 always uses
            // the nData side.
            if (((item.nStatus == 0) && (m_NetItem.nMode == 0)) || ((item.nStatus == 1) && (m_NetItem.nMode == 1)) || (m_NetItem.nMode == 2))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
                // The address is counted in bits: the byte offset times 8, plus the bit number.
                // Example: offset 10, bit 3 gives 83 (0x000053).
                nDataByte = (item.nDataOff * 8) + item.nDataOff2;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
                nDataByte = (item.nDesOff * 8) + item.nDesOff2;
            }
            // A status of 0 builds a 31-byte read request with a 25-byte response header. Any
            // other value builds a 35-byte write request header with a 22-byte response.
            if (item.nStatus == 0)
            {
                sRcvString[15] = "字节标识";
                sString[15] = sRcvString[15];
                sRcvString[16] = sRcvString[15];
                sString[16] = sRcvString[16];
                sFrameData = new byte[0x1f];
                sReceiveFrameData = new byte[0x19];
                // sSendTop is copied element by element into the new array, so the shared header
                // is not changed. It must be no longer than 31 bytes, or CopyTo throws.
                sSendTop.CopyTo(sFrameData, 0);
                sFrameData[0x16] = 2;
                // In mode 1 the byte count comes from nDataType and the area bytes come from
                // nDesType. The else branch takes them the other way round.
                if (m_NetItem.nMode == 1)
                {
                    switch (item.nDataType)
                    {
                        case 0:
                        case 2:
                            nDataLen = item.nNumber * 2;
                            break;

                        case 1:
                            // Bit data that is a multiple of 8 is sent as whole bytes, so 16 bits
                            // give 2. Otherwise nNumber single units are sent and byte 0x16 is set
                            // to 1, so 5 bits give 5.
                            if ((item.nNumber % 8) == 0)
                            {
                                nDataLen = item.nNumber / 8;
                            }
                            else
                            {
                                nDataLen = item.nNumber;
                                sFrameData[0x16] = 1;
                            }
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            sFrameData[0x1a] = 0;
                            sFrameData[0x1b] = 0x82;
                            break;

                        case 1:
                            sFrameData[0x1a] = 0;
                            sFrameData[0x1b] = 0x83;
                            break;

                        case 2:
                            sFrameData[0x1a] = 1;
                            sFrameData[0x1b] = 0x84;
                            break;

                        case 3:
                            // The DB number occupies bytes 0x19 to 0x1A, high byte first. Only its
                            // low 16 bits are kept.
                            sFrameData[0x19] = (byte)(item.nDataDBNo >> 8);
                            sFrameData[0x1a] = (byte)(item.nDataDBNo & 0xff);
                            sFrameData[0x1b] = 0x84;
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
                                if (item.nNumber == 1)
                                {
                                    nDataLen = item.nNumber;
                                    sFrameData[22] = 1;
                                }
                                else
                                    nDataLen = (item.nNumber + 7) / 8;
                            }
                            else
                                nDataLen = item.nNumber * 2;
                            break;

                        case 1:
                            nDataLen = item.nNumber * 2;
                            break;

                        case 2:
                            nDataLen = item.nNumber * 4;
                            break;

                        default:
                            break;
                    }
                    switch (item.nDataType)
                    {
                        case 0:
                            sFrameData[0x1b] = 0x81;
                            break;

                        case 1:
                            sFrameData[0x1b] = 130;
                            break;

                        case 2:
                            sFrameData[0x1b] = 0x83;
                            break;

                        case 3:
                            sFrameData[0x16] = 2;
                            sFrameData[0x1a] = 1;
                            sFrameData[0x1b] = 0x84;
                            break;

                        case 4:
                            sFrameData[0x19] = (byte)(item.nDataDBNo >> 8);
                            sFrameData[0x1a] = (byte)(item.nDataDBNo & 0xff);
                            sFrameData[0x1b] = 0x84;
                            break;
                    }
                }
                // The read request has a fixed length of 31, written big-endian at bytes 2 to 3.
                // Bytes 0x0D to 0x0E get 31 - 17 = 14.
                nFrameLen = 0x1f;
                sFrameData[2] = (byte)(nFrameLen >> 8);
                sFrameData[3] = (byte)(nFrameLen & 0xff);
                sFrameData[0xd] = (byte)((nFrameLen - 0x11) >> 8);
                sFrameData[0xe] = (byte)((nFrameLen - 0x11) & 0xff);
                sFrameData[0x11] = 4;
                // The response starts as a copy of the first 20 request bytes. The bytes that
                // differ are overwritten below.
                Array.Copy(sFrameData, 0, sReceiveFrameData, 0, 20);
                // The response total length is the 25 header bytes plus the data. Example: 10 data
                // bytes give 35 (0x0023).
                sReceiveFrameData[2] = (byte)((nDataLen + 0x19) >> 8);
                sReceiveFrameData[3] = (byte)((nDataLen + 0x19) & 0xff);
                sReceiveFrameData[8] = 3;
                sReceiveFrameData[0xe] = 2;
                // Bytes 0x0F to 0x10 count the data plus its 4-byte header. Example: 10 data bytes
                // give 14.
                sReceiveFrameData[0xf] = (byte)((nDataLen + 4) >> 8);
                sReceiveFrameData[0x10] = (byte)(nDataLen + 4);
                sReceiveFrameData[0x11] = 0;
                sReceiveFrameData[0x12] = 0;
                sReceiveFrameData[0x13] = 4;
                sReceiveFrameData[0x14] = 1;
                sReceiveFrameData[0x15] = 0xff;
                sReceiveFrameData[0x16] = 4;
                // The data length here is in bits. Example: 10 bytes give 80 (0x0050).
                sReceiveFrameData[0x17] = (byte)((nDataLen * 8) >> 8);
                sReceiveFrameData[0x18] = (byte)((nDataLen * 8) & 0xff);
            }
            else
            {
                sRcvString[15] = "写入长度";
                sString[15] = sRcvString[15];
                sRcvString[16] = sRcvString[15];
                sString[16] = sRcvString[16];
                sString[31] = "按字写入";
                sString[0x20] = "按字写入";
                sString[0x21] = "按位计算的长度";
                sString[0x22] = "按位计算的长度";
                sRcvString[0x15] = "帧结束";
                // Only the header is allocated. nFrameLen below also counts the nDataLen bytes
                // that follow as data slots.
                sFrameData = new byte[0x23];
                sReceiveFrameData = new byte[0x16];
                sSendTop.CopyTo(sFrameData, 0);
                if (m_NetItem.nMode == 1)
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                // When byte 0x20 is 3, the length at 0x21 to 0x22 is a plain
                                // count. When it is 4, the length is in bits. Example: 3 words
                                // give 6 bytes and 48 (0x0030).
                                if (item.nNumber == 1)
                                {
                                    nDataLen = item.nNumber;
                                    sFrameData[22] = 1;
                                    sFrameData[0x20] = 3;
                                    sFrameData[0x21] = (byte)(nDataLen >> 8);
                                    sFrameData[0x22] = (byte)(nDataLen & 0xff);
                                }
                                else
                                {
                                    nDataLen = (item.nNumber + 7) / 8;
                                    sFrameData[0x16] = 2;
                                    sFrameData[0x20] = 4;
                                    sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                                    sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                                }
                            }
                            else
                            {
                                nDataLen = item.nNumber * 2;
                                sFrameData[0x16] = 2;
                                sFrameData[0x20] = 4;
                                sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                                sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            }
                            break;

                        case 1:
                            nDataLen = item.nNumber * 2;
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                            sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            break;

                        case 2:
                            nDataLen = item.nNumber * 4;
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                            sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            break;

                        default:
                            break;
                    }
                    // This switch runs after the nDesType switch. Where it sets bytes 0x16 and
                    // 0x20, it overrides the values chosen there. Case 1 leaves them as they were.
                    switch (item.nDataType)
                    {
                        case 0:
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x1b] = 0x81;
                            break;

                        case 1:
                            sFrameData[0x1b] = 130;
                            break;

                        case 2:
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x1b] = 0x83;
                            break;

                        case 3:
                            sFrameData[0x16] = 2;
                            sFrameData[0x1a] = 1;
                            sFrameData[0x1b] = 0x84;
                            break;

                        case 4:
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x19] = (byte)(item.nDataDBNo >> 8);
                            sFrameData[0x1a] = (byte)(item.nDataDBNo & 0xff);
                            sFrameData[0x1b] = 0x84;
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
                                if (item.nNumber == 1)
                                {
                                    nDataLen = item.nNumber;
                                    sFrameData[22] = 1;
                                    sFrameData[0x20] = 3;
                                    sFrameData[0x21] = (byte)(nDataLen >> 8);
                                    sFrameData[0x22] = (byte)(nDataLen & 0xff);
                                }
                                else
                                {
                                    nDataLen = (item.nNumber + 7) / 8;
                                    sFrameData[0x16] = 2;
                                    sFrameData[0x20] = 4;
                                    sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                                    sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                                }
                            }
                            else
                            {
                                nDataLen = item.nNumber * 2;
                                sFrameData[0x16] = 2;
                                sFrameData[0x20] = 4;
                                sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                                sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            }
                            break;

                        case 1:
                            nDataLen = item.nNumber * 2;
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                            sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            break;

                        case 2:
                            nDataLen = item.nNumber * 4;
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                            sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            break;
                    }
                    // The same nDataType value maps to different area codes in different modes.
                    // Mode 2 starts at 0x82 for case 0, while the other modes start at 0x81. This
                    // switch also overrides bytes 0x16 and 0x20 set by the nDesType switch.
                    switch (item.nDataType)
                    {
                        case 0:
                            sFrameData[0x1b] = 130;
                            break;

                        case 1:
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x1b] = 0x83;
                            break;

                        case 2:
                            sFrameData[0x16] = 2;
                            sFrameData[0x1a] = 1;
                            sFrameData[0x1b] = 0x84;
                            break;

                        case 3:
                            sFrameData[0x16] = 2;
                            sFrameData[0x20] = 4;
                            sFrameData[0x19] = (byte)(item.nDataDBNo >> 8);
                            sFrameData[0x1a] = (byte)(item.nDataDBNo & 0xff);
                            sFrameData[0x1b] = 0x84;
                            break;
                    }
                }
                else
                {
                    switch (item.nDataType)
                    {
                        case 0:
                        case 2:
                            nDataLen = item.nNumber * 2;
                            sFrameData[0x16] = 2;
                            sFrameData[0x1b] = 0x84;
                            sFrameData[0x20] = 4;
                            sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                            sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            break;

                        case 1:
                            if ((item.nNumber % 8) == 0)
                            {
                                nDataLen = (item.nNumber + 7) / 8;
                                sFrameData[0x16] = 2;
                                sFrameData[0x20] = 4;
                                sFrameData[0x21] = (byte)((nDataLen * 8) >> 8);
                                sFrameData[0x22] = (byte)((nDataLen * 8) & 0xff);
                            }
                            else
                            {
                                nDataLen = item.nNumber;
                                sFrameData[0x16] = 1;
                                sFrameData[0x20] = 3;
                                sFrameData[0x21] = (byte)(nDataLen >> 8);
                                sFrameData[0x22] = (byte)(nDataLen & 0xff);
                            }
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            sFrameData[0x1a] = 0;
                            sFrameData[0x1b] = 0x82;
                            break;

                        case 1:
                            sFrameData[0x1a] = 0;
                            sFrameData[0x1b] = 0x83;
                            break;

                        case 2:
                            sFrameData[0x1a] = 1;
                            sFrameData[0x1b] = 0x84;
                            break;

                        case 3:
                            sFrameData[0x19] = (byte)(item.nDataDBNo >> 8);
                            sFrameData[0x1a] = (byte)(item.nDataDBNo & 0xff);
                            sFrameData[0x1b] = 0x84;
                            break;
                    }
                }
                // The total length counts the 35 header bytes plus the data. Example: 4 data bytes
                // give 39 (0x0027).
                nFrameLen = 0x23 + nDataLen;
                sFrameData[2] = (byte)(nFrameLen >> 8);
                sFrameData[3] = (byte)(nFrameLen & 0xff);
                // Bytes 0x0F to 0x10 hold the data length plus 4. Example: 4 data bytes give 8.
                sFrameData[0xf] = (byte)((4 + nDataLen) >> 8);
                sFrameData[0x10] = (byte)((4 + nDataLen) & 0xff);
                sFrameData[0x11] = 5;
                sFrameData[0x1f] = 0;
                // The write response copies the first 21 request bytes. Its length is then fixed
                // to 22, which is its own size.
                Array.Copy(sFrameData, 0, sReceiveFrameData, 0, 0x15);
                sReceiveFrameData[2] = 0;
                sReceiveFrameData[3] = 0x16;
                sReceiveFrameData[8] = 3;
                sReceiveFrameData[0xe] = 2;
                sReceiveFrameData[0xf] = 0;
                sReceiveFrameData[0x10] = 1;
                sReceiveFrameData[0x11] = 0;
                sReceiveFrameData[0x12] = 0;
                sReceiveFrameData[0x13] = 5;
                sReceiveFrameData[0x14] = 1;
                sReceiveFrameData[0x15] = 0xff;
            }
            // Both branches share these writes: the byte count at 0x17 to 0x18 and the bit address
            // at 0x1C to 0x1E. If no case set nDataLen, the count is 0 and no data slots are
            // added.
            sFrameData[0x17] = (byte)(nDataLen >> 8);
            sFrameData[0x18] = (byte)(nDataLen & 0xff);
            // The bit address is written as 24 bits, high byte first. Byte offsets must stay below
            // 0x200000, or the top bits are dropped.
            sFrameData[0x1c] = (byte)((nDataByte >> 0x10) & 0xff);
            sFrameData[0x1d] = (byte)((nDataByte >> 8) & 0xff);
            sFrameData[30] = (byte)(nDataByte & 0xff);
            // The type and offset given to the data slots always come from the opposite side to
            // the one chosen for the address above. In every mode and status combination, one of
            // the two conditions picks the nData fields and the other picks the nDes fields.
            if (((item.nStatus == 1) && (m_NetItem.nMode == 0)) || (item.nStatus == 0) && (m_NetItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
            }
            // A value of 1 makes the per-byte data slots follow the header entries. Because of
            // this, the check further down is always taken in this method.
            item.nCopyFlags = 1;
            nAttrNum = 0;
            nRcvAttrNum = 0;
            item.sDataTop = "";
            item.nDataTopLen = sFrameData.Length;
            // Unlike the handshake, every header byte here keeps nCMPflag 1, including the length
            // bytes.
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                attr = new DataInfo();
                attr.nFrameSource = m_nType;
                attr.nFrameNum = item.nFrameNum;
                attr.nFrameType = 0;
                attr.nFunc = 0;
                attr.nAttrNum = nAttrNum;
                attr.nCMPflag = 1;
                attr.sDataValue = sFrameData[i].ToString("X2");
                item.sDataTop = item.sDataTop + attr.sDataValue;
                attr.sNote = sString[i];
                m_SendAttrList.Add(attr);
                nAttrNum++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = sReceiveFrameData.Length;
            for (int j = 0; j < item.nRcvDataTopLen; j++)
            {
                Rcvattr = new DataInfo();
                Rcvattr.nFrameSource = m_nType;
                Rcvattr.nFrameNum = item.nFrameNum;
                Rcvattr.nFunc = 1;
                Rcvattr.nFrameType = 0;
                Rcvattr.nAttrNum = nRcvAttrNum;
                Rcvattr.nCMPflag = 1;
                sRcvTemp = sReceiveFrameData[j].ToString("X2");
                item.sRcvDataTop = item.sRcvDataTop + sRcvTemp;
                Rcvattr.sDataValue = sReceiveFrameData[j].ToString("X2");
                Rcvattr.sNote = sRcvString[j];
                m_RcvAttrList.Add(Rcvattr);
                nRcvAttrNum++;
            }

            if (item.nCopyFlags == 1)
            {
                // Write requests put their data slots on the send list, and reads put them on the
                // receive list. Numbering continues after the header. nStartAttrNum records the
                // index of the first slot: 35 for a write, 25 for a read.
                if (item.nStatus == 1)
                {
                    nTemp1 = nAttrNum;
                    // Adds one entry per data byte. Each entry carries the same type, offset,
                    // nNumber and nByteLen.
                    for (int i = 0; i < nDataLen; i++)
                    {
                        attr = new DataInfo();
                        attr.nFrameNum = item.nFrameNum;
                        attr.nFrameSource = m_nType;
                        attr.nAttrNum = nAttrNum;
                        attr.nStartAttrNum = nTemp1;
                        attr.nFrameType = 1;
                        attr.nFunc = 0;
                        attr.nDataType = nDataType;
                        attr.nDataOff = nDataOff;
                        attr.nNumber = item.nNumber;
                        attr.nByteLen = nDataLen;
                        m_SendAttrList.Add(attr);
                        nAttrNum++;
                    }
                }
                else
                {
                    nTemp1 = nRcvAttrNum;
                    for (int i = 0; i < nDataLen; i++)
                    {
                        Rcvattr = new DataInfo();
                        Rcvattr.nFrameNum = item.nFrameNum;
                        Rcvattr.nFrameSource = m_nType;
                        Rcvattr.nAttrNum = nRcvAttrNum;
                        Rcvattr.nStartAttrNum = nTemp1;
                        Rcvattr.nFrameType = 1;
                        Rcvattr.nFunc = 1;
                        Rcvattr.nDataType = nDataType;
                        Rcvattr.nDataOff = nDataOff;
                        Rcvattr.nNumber = item.nNumber;
                        Rcvattr.nByteLen = nDataLen;
                        m_RcvAttrList.Add(Rcvattr);
                        nRcvAttrNum++;
                    }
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
        /// Handshake built from fixed byte strings, with no step or protocol selection.
        /// </summary>
        public void UpdateOverTCPHandProtocol(FrameDataItem item)
        {
            int nAttrNum = 0;
            int nRcvAttrNum = 0;
            string[] sString = new string[50];
            string[] sRcvString = new string[50];
            DataInfo attr = null;
            DataInfo Rcvattr = null;
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            sRcvString[0] = "报文头";
            sString[0] = sRcvString[0];
            sRcvString[1] = "报文头";
            sString[1] = sRcvString[1];
            sRcvString[2] = "结束符";
            sString[2] = sRcvString[2];
            sRcvString[3] = "结束符";
            sString[3] = sRcvString[3];
            item.nCopyFlags = 0;
            nAttrNum = 0;
            nRcvAttrNum = 0;
            // A fixed 3-byte request written in hex, two characters per byte. The length is
            // counted in bytes, so the string must have an even length.
            item.sDataTop = "43520D";
            item.nDataTopLen = item.sDataTop.Length / 2;
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                attr = new DataInfo();
                attr.nFrameSource = m_nType;
                attr.nFrameNum = item.nFrameNum;
                attr.nFrameType = 0;
                attr.nFunc = 0;
                attr.nAttrNum = nAttrNum;
                attr.nCMPflag = 1;
                attr.sDataValue = item.sDataTop.Substring(i * 2, 2);
                attr.sNote = sString[i];
                m_SendAttrList.Add(attr);
                nAttrNum++;
            }
            // A 4-byte response. Only label indexes 0 to 3 are set, which covers both frames.
            item.sRcvDataTop = "43430D0A";
            item.nRcvDataTopLen = item.sRcvDataTop.Length / 2;
            for (int j = 0; j < item.nRcvDataTopLen; j++)
            {
                Rcvattr = new DataInfo();
                Rcvattr.nFrameSource = m_nType;
                Rcvattr.nFrameNum = item.nFrameNum;
                Rcvattr.nFunc = 1;
                Rcvattr.nFrameType = 0;
                Rcvattr.nAttrNum = nRcvAttrNum;
                Rcvattr.nCMPflag = 1;
                Rcvattr.sDataValue = item.sRcvDataTop.Substring(j * 2, 2);
                Rcvattr.sNote = sRcvString[j];
                m_RcvAttrList.Add(Rcvattr);
                nRcvAttrNum++;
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
    }
}
