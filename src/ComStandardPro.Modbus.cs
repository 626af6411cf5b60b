/*
 * Builds the layout of one Modbus request frame and its expected reply from a FrameDataItem. Each
 * frame is kept as a hex header string plus one DataInfo entry per byte, appended to
 * m_SendAttrList and m_RcvAttrList. Each method picks a function code, a quantity (nLen) and a
 * data byte count (nECCLen) from the port mode, item.nStatus and the item's type fields, then
 * writes the headers back into item. Entries are added in frame order: header bytes, data
 * placeholders on the side that carries the values, trailing bytes, then two CRC entries covering
 * everything before them. nAttrNum counts byte positions from zero within each frame. Both methods
 * replace the shared m_ComItem and only append to the two lists.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// nStatus 0 builds a read, whose data bytes belong to the reply; nStatus 1 builds a write,
        /// whose request carries them. The item's header strings, lengths and CRC positions are
        /// rewritten on every call, and the request offset is sent one lower than the item's
        /// offset.
        /// </summary>
        public void UpdateModbusProtocol(FrameDataItem item)    //Modbus
        {
            // nECCLen is the number of data bytes in the frame and also the byte count field; nLen
            // is the quantity field of the request, counted in coils or registers.
            int nECCLen = 0;
            int nLen = 0;
            int nSendPos = 0;                                               //下发报文位移
            int nRcvPos = 0;                                                //接受报文位移
            int nStart = 0;
            int nDataType = 0;
            int nDataOff = 0;
            string sValue = "";
            string sSendDataTop = "";
            string sRcvDataTop = "";
            // Labels for the request header bytes, indexed by byte position; a write header has at
            // most seven bytes, so seven are set.
            string[] stags0 = new string[50];
            string[] stags1 = new string[50];
            DataInfo di = new DataInfo();
            DataInfo di_Rcv = new DataInfo();
            int i;
            int nStation = item.nStation;

            // Every header starts with the station as one byte: station 17 gives "11".
            sSendDataTop = nStation.ToString("X2");
            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            stags0[0] = "站地址";
            stags0[1] = "功能码";
            stags0[2] = "偏移高";
            stags0[3] = "偏移低";
            stags0[4] = "长度高";
            stags0[5] = "长度低";
            stags0[6] = "字节数";
            // m_ComItem is a shared field that is replaced on each call; its nMode chooses which
            // type fields set the function code and offset below.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

            //设置Modbus单条报文内容
            if (item.nStatus == 0)      //发送
            {
                // A read reply starts with station, function and byte count, so three labels cover
                // its header.
                stags1[0] = "站地址";
                stags1[1] = "功能码";
                stags1[2] = "字节数";
                // nLen stays the item count unless the request counts in another unit than the
                // items, such as words read as coils.
                nLen = item.nNumber;
                if (m_ComItem.nMode == 1)
                {
                    // In mode 1 the source type sizes the data and the destination type picks the
                    // function. Word types 0 and 2 take two bytes each; read as coils (nDesType 0)
                    // they ask for 16 coils per word, so 3 words ask for 48 coils and get 6 bytes.
                    switch (item.nDataType)             //ModbusI4K
                    {
                        case 0://SY
                        case 2:
                            nECCLen = item.nNumber * 2;
                            if (item.nDesType == 0)
                                nLen = item.nNumber * 16;
                            break;
                        // Bits pack eight to a byte, so 10 bits give 2 bytes. Read from registers
                        // they need (n+15)/16 registers at two bytes each, so 10 bits give 1
                        // register and 2 bytes.
                        case 1://BOOL
                            nECCLen = (item.nNumber + 7) / 8;
                            if (item.nDesType == 1)
                            {
                                nLen = (item.nNumber + 15) / 16;
                                nECCLen = nLen * 2;
                            }
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0://Wrd 读取数据
                            sSendDataTop += "01";
                            break;
                        case 1://RD  读取数据
                            sSendDataTop += "03";
                            break;
                    }
                    // Mode 1 reads address the destination offset; the other modes use
                    // item.nDataOff.
                    nDataOff = item.nDesOff;
                }
                else   //MB
                {

                    // Here nDesType sizes the data while nDataType picks the function code.
                    switch (item.nDesType) //Modbus
                    {
                        case 0:
                            // Bits take one byte per eight, so 20 bits give 3 data bytes. A
                            // register function asks for (n+15)/16 registers instead of n, and
                            // gets two bytes per register: 20 bits give 2 registers and 4 bytes.
                            if (item.nCloudType == 0)//0开关量（8对应一字节内容，长度为(NUM+7)/8个字节；）
                            {
                                nECCLen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                {
                                    nLen = (item.nNumber + 15) / 16;
                                    nECCLen = nLen * 2;
                                }
                            }
                            else//1模拟量，SY（长度为NUM*2个字节）
                            {
                                // Word data takes two bytes per item; when the function reads bits
                                // (nDataType 0 or 1) the request asks for 16 bits per word, so 4
                                // words ask for 64 bits.
                                nECCLen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                    nLen = item.nNumber * 16;
                            }
                            break;
                        case 1://Wrd
                            nECCLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 16;
                            break;
                        // Type 2 takes two registers and four bytes per item; read as bits it is
                        // 32 bits per item, so 2 items ask for 64 bits and get 8 bytes.
                        case 2://UL
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 32;
                            break;
                    }
                    // Functions 01 and 02 read bits, 03 and 04 read registers. An nDataType
                    // outside 0 to 5 adds no function code, so the header is one byte shorter.
                    switch (item.nDataType)             //Modbus
                    {
                        case 0://BOOL
                            sSendDataTop += "02";
                            break;
                        case 1:
                            sSendDataTop += "01";
                            break;
                        case 2://SY
                            sSendDataTop += "04";
                            break;
                        case 3://TEXT
                            sSendDataTop += "03";
                            break;
                        case 5://RD
                            sSendDataTop += "03";
                            break;
                        case 4://WS
                            sSendDataTop += "04";
                            break;
                    }
                    nDataOff = item.nDataOff;
                }

                // The reply header is taken before address and quantity are added: station,
                // function and byte count. The byte count is one byte, which holds values up to
                // 255.
                sRcvDataTop = sSendDataTop + nECCLen.ToString("X2");
                // The offset is one-based: nDataOff 1 gives address 0000. Example: station 1,
                // function 03, nDataOff 1, 2 registers gives request 010300000002 and reply header
                // 010304.
                sSendDataTop += (nDataOff - 1).ToString("X4");
                sSendDataTop += nLen.ToString("X4");
            }
            else       //接收
            {
                // A write reply echoes station, function, address and quantity, so it gets six
                // labels.
                stags1[0] = "站地址";
                stags1[1] = "功能码";
                stags1[2] = "偏移高";
                stags1[3] = "偏移低";
                stags1[4] = "长度高";
                stags1[5] = "长度低";
                nLen = item.nNumber;
                // Mode 1 writes size the data from nDesType and use 0F (write coils) for bit types
                // 0 and 1 and 10 (write registers) for types 2 to 5.
                if (m_ComItem.nMode == 1)  //Modbus
                {
                    switch (item.nDesType)
                    {
                        case 0: //Wrd
                            if (item.nCloudType == 0)
                            {
                                nECCLen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                    nLen = (item.nNumber + 15) / 16;
                            }
                            else
                            {
                                nECCLen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                    nLen = item.nNumber * 16;
                            }
                            break;
                        case 1://RD
                            nECCLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 16;
                            break;
                        case 2://ULU
                            // Type 2 writes four bytes and two registers per item, or 32 coils per
                            // item when the source is bits.
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 32;
                            break;
                    }
                    switch (item.nDataType)
                    {
                        case 0://BOOL
                        case 1:
                            sSendDataTop += "0F";
                            break;

                        case 2://SY
                        case 3:
                        case 4:
                        case 5:
                            sSendDataTop += "10";
                            break;
                    }
                    // Writes in modes 1 and 2 address item.nDataOff.
                    nDataOff = item.nDataOff;
                }
                else if (m_ComItem.nMode == 2) //MB
                {
                    // Mode 2 sizes data as mode 1 does, but only nDataType 0 gets 0F and 1 gets
                    // 10; other types add no function code.
                    switch (item.nDesType)
                    {
                        case 0: //开关量
                            if (item.nCloudType == 0)//0开关量（8对应一字节内容，长度为(NUM+7)/8个字节；）
                            {
                                nECCLen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                    nLen = (item.nNumber + 15) / 16;
                            }
                            else//1模拟量，SY（长度为NUM*2个字节）
                            {
                                nECCLen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                    nLen = item.nNumber * 16;
                            }
                            break;
                        case 1://Wrd
                            nECCLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 16;
                            break;
                        case 2://?U
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                                nLen = item.nNumber * 32;
                            break;
                    }
                    switch (item.nDataType)
                    {
                        case 0://BOOL
                            sSendDataTop += "0F";
                            break;

                        case 1://SYXE
                            sSendDataTop += "10";
                            break;
                    }
                    nDataOff = item.nDataOff;
                }
                else
                {
                    // The remaining modes size data from nDataType and choose the function from
                    // nDesType: coils (0) or registers (1).
                    switch (item.nDataType)
                    {
                        case 0://SY
                        case 2:
                            nECCLen = item.nNumber * 2;
                            break;
                        case 1://BOOL
                            nECCLen = (item.nNumber + 7) / 8;
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            // A single coil goes out as function 05 with one data byte, and
                            // sDataEnd adds one 00 byte after it.
                            if (item.nDataType == 1 && item.nNumber == 1)
                            {
                                sSendDataTop += "05";
                                nLen = item.nNumber;
                                nECCLen = 1;
                                item.sDataEnd = "00";         //校验数据
                            }
                            else
                            {
                                // Multiple coils use 0F; word sources write 16 coils per word, so
                                // 2 words write 32 coils while nECCLen stays 4 bytes.
                                sSendDataTop += "0F";
                                if (item.nDataType != 1)
                                    nLen = item.nNumber * 16;
                            }
                            break;
                        case 1:
                            // Bits into registers take (n+15)/16 registers. With one register
                            // nECCLen keeps the packed size: 4 bits stay 1 byte, while 20 bits
                            // give 2 registers and 4 bytes.
                            if (item.nDataType == 1)
                            {
                                nLen = (item.nNumber + 15) / 16;
                                if (nLen > 1)
                                    nECCLen = nLen * 2;
                            }
                            else
                                nLen = item.nNumber;
                            // One register uses 06 (write single register); more than one uses 10
                            // (write multiple registers).
                            if (nLen == 1)
                                sSendDataTop += "06";
                            else
                                sSendDataTop += "10";
                            break;
                    }
                    // These modes address the destination offset.
                    nDataOff = item.nDesOff;
                }

                // The address uses the same one-based form as reads: nDataOff 5 gives 0004.
                sSendDataTop += (nDataOff - 1).ToString("X4");
                // For function 05 the request header stops at the address and the reply header is
                // the same four bytes; no quantity or byte count is added.
                if (item.nDataType == 1 && item.nNumber == 1 && item.nDesType == 0 && m_ComItem.nMode == 0)
                    sRcvDataTop = sSendDataTop;
                else if (nLen == 1 && item.nDesType == 1 && m_ComItem.nMode == 0)           //RD开关量
                {
                    // For function 06 the reply header drops the address just added, then takes
                    // half of the zero-based address and 0000, and the request gets no quantity or
                    // byte count. Example: station 1, nDataOff 5, 4 bits: request header
                    // 0106000400, reply header 010600020000.
                    sRcvDataTop = sSendDataTop.Substring(0, sSendDataTop.Length - 4);
                    sRcvDataTop += ((nDataOff - 1) / 2).ToString("X4");
                    sRcvDataTop += "0000";
                    // Up to eight bits fill one data byte, so the request carries 00 and then that
                    // byte, two value bytes in all.
                    if (item.nDataType == 1 && item.nNumber <= 8)
                        sSendDataTop += "00";
                    // Positions 4 and 5 no longer hold a quantity, so their labels are cleared.
                    stags0[4] = "";
                    stags0[5] = "";
                    stags1[4] = "";
                    stags1[5] = "";
                }
                else
                {
                    // Other writes: the reply echoes station, function, address and quantity, and
                    // the request adds the byte count. Example: station 1, function 10, nDataOff
                    // 1, 2 registers gives request 01100000000204 and reply 011000000002.
                    sSendDataTop += nLen.ToString("X4");
                    sRcvDataTop = sSendDataTop;
                    sSendDataTop += nECCLen.ToString("X2");
                }
            }

            item.nCopyFlags = 1;
            // Data entries record the type and offset the values map to: the item's own fields for
            // mode 0 writes and mode 1 reads, the destination fields in every other case.
            if ((item.nStatus == 1 && m_ComItem.nMode == 0) || (item.nStatus == 0 && m_ComItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
            }

            nSendPos = 0;
            nRcvPos = 0;

            // Each pair of hex digits becomes one fixed-value entry (nFrameType 0) labelled from
            // stags0 by position; the header string has to be of even length for the pairs to line
            // up.
            item.sDataTop = sSendDataTop;
            item.nDataTopLen = sSendDataTop.Length / 2;
            for (i = 0; i < item.nDataTopLen; i++)        //头部
            {
                di = new DataInfo();
                di.nFrameSource = m_nType;
                di.nFrameNum = item.nFrameNum;
                di.nFrameType = 0;
                di.nFunc = 0;
                di.nAttrNum = nSendPos;
                di.nCMPflag = 1;
                sValue = sSendDataTop.Substring(i * 2, 2).Trim();
                di.sDataValue = sValue;
                di.sNote = stags0[i];
                m_SendAttrList.Add(di);
                nSendPos++;
            }

            item.sRcvDataTop = sRcvDataTop;
            item.nRcvDataTopLen = sRcvDataTop.Length / 2;
            // Reply header bytes go the same way into m_RcvAttrList, with nFunc 1 and stags1
            // labels.
            for (i = 0; i < item.nRcvDataTopLen; i++)        //头部
            {
                di_Rcv = new DataInfo();
                di_Rcv.nFrameSource = m_nType;
                di_Rcv.nFrameNum = item.nFrameNum;
                di_Rcv.nFrameType = 0;
                di_Rcv.nFunc = 1;
                di_Rcv.nAttrNum = nRcvPos;
                di_Rcv.nCMPflag = 1;
                sValue = sRcvDataTop.Substring(i * 2, 2).Trim();
                di_Rcv.sDataValue = sValue;
                di_Rcv.sNote = stags1[i];
                m_RcvAttrList.Add(di_Rcv);
                nRcvPos++;
            }

            // Data placeholders hold no value; each records the first data position, the type,
            // offset, item count and total byte count, so the whole block can be found from any of
            // its bytes. A write puts them in the request, and any other status puts them in the
            // reply.
            if (item.nStatus == 1)       //发送
            {
                nStart = nSendPos;
                for (i = 0; i < nECCLen; i++)        //数据
                {
                    di = new DataInfo();
                    di.nFrameNum = item.nFrameNum;
                    di.nFrameSource = m_nType;
                    //上发帧和接收帧属性共通
                    di.nAttrNum = nSendPos;
                    di.nStartAttrNum = nStart;
                    di.nFrameType = 1;
                    di.nFunc = 0;
                    di.nDataType = nDataType;
                    di.nDataOff = nDataOff;
                    di.nNumber = item.nNumber;
                    di.nByteLen = nECCLen;
                    m_SendAttrList.Add(di);
                    nSendPos++;
                }
                item.nECCEnd = nSendPos - 1;
            }
            else//接收
            {
                nStart = nRcvPos;
                for (i = 0; i < nECCLen; i++)        //接收
                {
                    di_Rcv = new DataInfo();
                    di_Rcv.nFrameNum = item.nFrameNum;
                    di_Rcv.nFrameSource = m_nType;
                    //接收帧属性
                    di_Rcv.nAttrNum = nRcvPos;
                    di_Rcv.nStartAttrNum = nStart;
                    di_Rcv.nFrameType = 1;
                    di_Rcv.nFunc = 1;
                    di_Rcv.nDataType = nDataType;
                    di_Rcv.nDataOff = nDataOff;
                    di_Rcv.nNumber = item.nNumber;
                    di_Rcv.nByteLen = nECCLen;
                    m_RcvAttrList.Add(di_Rcv);
                    nRcvPos++;
                }
                item.nRcvECCEnd = nRcvPos - 1;
            }
            //添加下发报文结束位
            item.nDataEndLen = item.sDataEnd.Length / 2;
            // sDataEnd is non-empty only for the function 05 write, whose 00 byte lands after the
            // data.
            for (i = 0; i < item.nDataEndLen; i++)        //数据
            {
                di = new DataInfo();
                di.nFrameSource = m_nType;
                di.nFrameNum = item.nFrameNum;
                //上发帧和接收帧属性共通
                di.nAttrNum = nSendPos;
                di.nFrameType = 0;
                di.nFunc = 0;
                sValue = item.sDataEnd.Substring(i * 2, 2).Trim();
                di.sDataValue = sValue;
                m_SendAttrList.Add(di);
                nSendPos++;
            }
            item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
            for (i = 0; i < item.nRcvDataEndLen; i++)        //接收
            {
                di_Rcv = new DataInfo();
                di_Rcv.nFrameSource = m_nType;
                di_Rcv.nFrameNum = item.nFrameNum;
                //接收帧属性
                di_Rcv.nAttrNum = nRcvPos;
                di_Rcv.nFrameType = 0;
                di_Rcv.nFunc = 1;
                sValue = item.sRcvDataEnd.Substring(i * 2, 2).Trim();
                di_Rcv.sDataValue = sValue;
                m_RcvAttrList.Add(di_Rcv);
                nRcvPos++;
            }

            //发送校验码
            item.nECCType = 2;          //默认CRC校验
            // The request CRC covers positions 0 up to the last byte before it, so it must come
            // after header, data and end entries. Example: a read request with six header bytes
            // gets CRC entries at 6 and 7 covering 0 to 5.
            item.nECCStart = 0;
            item.nECCEnd = nSendPos - 1;
            item.nECCPos = nSendPos;
            nStart = nSendPos;
            // One entry per CRC byte; both share the same range and nStartAttrNum.
            for (i = 0; i < 2; i++)        //ECC
            {
                di = new DataInfo();
                di.nFrameNum = item.nFrameNum;
                di.nFrameSource = m_nType;
                di.nAttrNum = nSendPos;
                di.nStartAttrNum = nStart;
                di.nFrameType = 2;
                di.nFunc = 0;
                di.nECCType = item.nECCType;
                di.nECCStart = item.nECCStart;
                di.nECCEnd = item.nECCEnd;
                di.nByteLen = 2;
                m_SendAttrList.Add(di);
                nSendPos++;
            }
            //接收校验码
            item.nRcvECCType = 2;          //默认CRC校验
            item.nRcvECCStart = 0;
            // The reply CRC covers every reply position added so far, 0 to nRcvPos-1.
            item.nRcvECCEnd = nRcvPos - 1;
            item.nRcvECCPos = nRcvPos;
            nStart = nSendPos;
            // The function 05 reply gets no CRC entries; nRcvECCPos still marks the position after
            // its header.
            if (item.nDataType == 1 && item.nNumber == 1 && item.nDesType == 0 && m_ComItem.nMode == 0)
                item.nRcvECCType = 0;

            if (item.nRcvECCType > 0)
            {
                item.nRcvECCPos = nRcvPos;
                nStart = nRcvPos;
                for (i = 0; i < 2; i++)        //ECC
                {
                    di_Rcv = new DataInfo();
                    di_Rcv.nFrameNum = item.nFrameNum;
                    di_Rcv.nFrameSource = m_nType;
                    di_Rcv.nAttrNum = nRcvPos;
                    di_Rcv.nStartAttrNum = nStart;
                    di_Rcv.nFrameType = 2;
                    di_Rcv.nFunc = 1;
                    di_Rcv.nECCType = item.nRcvECCType;
                    di_Rcv.nECCStart = item.nRcvECCStart;
                    di_Rcv.nECCEnd = item.nRcvECCEnd;
                    di_Rcv.nByteLen = 2;
                    m_RcvAttrList.Add(di_Rcv);
                    nRcvPos++;
                }
            }
        }

        /// <summary>
        /// Follows the same flow as UpdateModbusProtocol, but its only function codes are 03 for
        /// reads and 10 for writes, bit counts always become (n+15)/16 registers of two bytes, the
        /// offset goes out as given without subtracting one, and there is no single-value write
        /// case.
        /// </summary>
        public void UpdateMEModbusProtocol(FrameDataItem item)    //MEModbus协议
        {
            int nECCLen = 0;
            int nLen = 0;
            int nSendPos = 0;                                               //下发报文位移
            int nRcvPos = 0;                                                //接受报文位移
            int nStart = 0;
            int nDataType = 0;
            int nDataOff = 0;
            string sValue = "";
            string sSendDataTop = "";
            string sRcvDataTop = "";
            string[] stags0 = new string[50];
            string[] stags1 = new string[50];
            DataInfo di = new DataInfo();
            DataInfo di_Rcv = new DataInfo();
            int i;
            int nStation = item.nStation;

            sSendDataTop = nStation.ToString("X2");
            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            stags0[0] = "站地址";
            stags0[1] = "功能码";
            stags0[2] = "偏移高";
            stags0[3] = "偏移低";
            stags0[4] = "长度高";
            stags0[5] = "长度低";
            stags0[6] = "字节数";
            // Replaces the shared m_ComItem; its nMode picks the branch below.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

            //设置Modbus单条报文内容
            if (item.nStatus == 0)      //发送
            {
                stags1[0] = "站地址";
                stags1[1] = "功能码";
                stags1[2] = "字节数";
                nLen = item.nNumber;
                if (m_ComItem.nMode == 1)
                {
                    // Mode 1 reads: word types take two bytes per item, and bits take (n+15)/16
                    // registers, so 20 bits read 2 registers and 4 bytes. Only nDesType 0 adds
                    // function 03.
                    switch (item.nDataType)             //ModbusI4K
                    {
                        case 0://SY
                        case 2:
                            nECCLen = item.nNumber * 2;
                            break;
                        case 1://BOOL
                            nLen = (item.nNumber + 15) / 16;
                            nECCLen = nLen * 2;
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0://Wrd 读取数据
                            sSendDataTop += "03";
                            break;
                    }
                    nDataOff = item.nDesOff;
                }
                else   //MB
                {

                    // Other modes size by nDesType; type 2 takes two registers and four bytes per
                    // item, so 3 items give 6 registers and 12 bytes.
                    switch (item.nDesType) //Modbus
                    {
                        case 0:
                            if (item.nCloudType == 0)//0开关量（8对应一字节内容，长度为(NUM+7)/8个字节；）
                            {
                                nLen = (item.nNumber + 15) / 16;
                                nECCLen = nLen * 2;
                            }
                            else//1模拟量，SY（长度为NUM*2个字节）
                            {
                                nECCLen = item.nNumber * 2;
                            }
                            break;
                        case 1://Wrd
                            nECCLen = item.nNumber * 2;
                            break;
                        case 2://UL
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            break;
                    }
                    // Only nDataType 0 adds function 03; other values leave the function byte out.
                    switch (item.nDataType) //MEModbus
                    {
                        case 0:
                            sSendDataTop += "03";
                            break;
                    }
                    nDataOff = item.nDataOff;
                }

                // The reply header is station, function and byte count; the request address is not
                // lowered, so nDataOff 100 gives 0064.
                sRcvDataTop = sSendDataTop + nECCLen.ToString("X2");
                sSendDataTop += nDataOff.ToString("X4");
                sSendDataTop += nLen.ToString("X4");
            }
            else       //接收
            {
                stags1[0] = "站地址";
                stags1[1] = "功能码";
                stags1[2] = "偏移高";
                stags1[3] = "偏移低";
                stags1[4] = "长度高";
                stags1[5] = "长度低";
                nLen = item.nNumber;
                if (m_ComItem.nMode == 1)  //Modbus
                {
                    // Mode 1 writes size data from nDesType, with bits again counted as (n+15)/16
                    // registers of two bytes.
                    switch (item.nDesType)
                    {
                        case 0: //Wrd
                            if (item.nCloudType == 0)
                            {
                                nLen = (item.nNumber + 15) / 16;
                                nECCLen = nLen * 2;
                            }
                            else
                            {
                                nECCLen = item.nNumber * 2;
                            }
                            break;
                        case 1://RD
                            nECCLen = item.nNumber * 2;
                            break;
                        case 2://ULU
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            break;
                    }
                    // Only nDataType 0 adds function 10 in this mode.
                    switch (item.nDataType)
                    {
                        case 0://SY
                            sSendDataTop += "10";
                            break;
                    }
                    nDataOff = item.nDataOff;
                }
                else if (m_ComItem.nMode == 2) //MB
                {
                    // Mode 2 writes use the same sizing as mode 1, and again only nDataType 0 adds
                    // function 10.
                    switch (item.nDesType)
                    {
                        case 0: //开关量
                            if (item.nCloudType == 0)//0开关量（8对应一字节内容，长度为(NUM+7)/8个字节；）
                            {
                                nLen = (item.nNumber + 15) / 16;
                                nECCLen = nLen * 2;
                            }
                            else//1模拟量，SY（长度为NUM*2个字节）
                            {
                                nECCLen = item.nNumber * 2;
                            }
                            break;
                        case 1://Wrd
                            nECCLen = item.nNumber * 2;
                            break;
                        case 2://?U
                            nECCLen = item.nNumber * 4;
                            nLen = item.nNumber * 2;
                            break;
                    }
                    switch (item.nDataType)
                    {
                        case 0://BOOL
                            sSendDataTop += "10";
                            break;
                    }
                    nDataOff = item.nDataOff;
                }
                else
                {
                    // nDataType sizes the data; nDesType 0 adds function 10 and sets nLen again,
                    // to registers for bits or to the item count otherwise.
                    switch (item.nDataType)
                    {
                        case 0://SY
                        case 2:
                            nECCLen = item.nNumber * 2;
                            break;
                        case 1://BOOL
                            nLen = (item.nNumber + 15) / 16;
                            nECCLen = nLen * 2;
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nDataType == 1)
                                nLen = (item.nNumber + 15) / 16;
                            else
                                nLen = item.nNumber;
                            sSendDataTop += "10";
                            break;
                    }
                    nDataOff = item.nDesOff;
                }

                // Every write shares one layout. Example: station 1, nDataOff 100, 20 bits in mode
                // 0 gives request 01100064000204 and reply 011000640002.
                sSendDataTop += nDataOff.ToString("X4");
                sSendDataTop += nLen.ToString("X4");
                sRcvDataTop = sSendDataTop;
                sSendDataTop += nECCLen.ToString("X2");
            }

            item.nCopyFlags = 1;
            if ((item.nStatus == 1 && m_ComItem.nMode == 0) || (item.nStatus == 0 && m_ComItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nDataOff = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nDataOff = item.nDesOff;
            }

            nSendPos = 0;
            nRcvPos = 0;

            // Header, data, end and CRC entries follow the same order and fields as in
            // UpdateModbusProtocol.
            item.sDataTop = sSendDataTop;
            item.nDataTopLen = sSendDataTop.Length / 2;
            for (i = 0; i < item.nDataTopLen; i++)        //头部
            {
                di = new DataInfo();
                di.nFrameSource = m_nType;
                di.nFrameNum = item.nFrameNum;
                di.nFrameType = 0;
                di.nFunc = 0;
                di.nAttrNum = nSendPos;
                di.nCMPflag = 1;
                sValue = sSendDataTop.Substring(i * 2, 2).Trim();
                di.sDataValue = sValue;
                di.sNote = stags0[i];
                m_SendAttrList.Add(di);
                nSendPos++;
            }

            item.sRcvDataTop = sRcvDataTop;
            item.nRcvDataTopLen = sRcvDataTop.Length / 2;
            for (i = 0; i < item.nRcvDataTopLen; i++)        //头部
            {
                di_Rcv = new DataInfo();
                di_Rcv.nFrameSource = m_nType;
                di_Rcv.nFrameNum = item.nFrameNum;
                di_Rcv.nFrameType = 0;
                di_Rcv.nFunc = 1;
                di_Rcv.nAttrNum = nRcvPos;
                di_Rcv.nCMPflag = 1;
                sValue = sRcvDataTop.Substring(i * 2, 2).Trim();
                di_Rcv.sDataValue = sValue;
                di_Rcv.sNote = stags1[i];
                m_RcvAttrList.Add(di_Rcv);
                nRcvPos++;
            }

            // A write puts the data placeholders in the request, and any other status puts them in
            // the reply.
            if (item.nStatus == 1)       //发送
            {
                nStart = nSendPos;
                for (i = 0; i < nECCLen; i++)        //数据
                {
                    di = new DataInfo();
                    di.nFrameNum = item.nFrameNum;
                    di.nFrameSource = m_nType;
                    //上发帧和接收帧属性共通
                    di.nAttrNum = nSendPos;
                    di.nStartAttrNum = nStart;
                    di.nFrameType = 1;
                    di.nFunc = 0;
                    di.nDataType = nDataType;
                    di.nDataOff = nDataOff;
                    di.nNumber = item.nNumber;
                    di.nByteLen = nECCLen;
                    m_SendAttrList.Add(di);
                    nSendPos++;
                }
                item.nECCEnd = nSendPos - 1;
            }
            else//接收
            {
                nStart = nRcvPos;
                for (i = 0; i < nECCLen; i++)        //接收
                {
                    di_Rcv = new DataInfo();
                    di_Rcv.nFrameNum = item.nFrameNum;
                    di_Rcv.nFrameSource = m_nType;
                    //接收帧属性
                    di_Rcv.nAttrNum = nRcvPos;
                    di_Rcv.nStartAttrNum = nStart;
                    di_Rcv.nFrameType = 1;
                    di_Rcv.nFunc = 1;
                    di_Rcv.nDataType = nDataType;
                    di_Rcv.nDataOff = nDataOff;
                    di_Rcv.nNumber = item.nNumber;
                    di_Rcv.nByteLen = nECCLen;
                    m_RcvAttrList.Add(di_Rcv);
                    nRcvPos++;
                }
                item.nRcvECCEnd = nRcvPos - 1;
            }
            //添加下发报文结束位
            item.nDataEndLen = item.sDataEnd.Length / 2;
            for (i = 0; i < item.nDataEndLen; i++)        //数据
            {
                di = new DataInfo();
                di.nFrameSource = m_nType;
                di.nFrameNum = item.nFrameNum;
                //上发帧和接收帧属性共通
                di.nAttrNum = nSendPos;
                di.nFrameType = 0;
                di.nFunc = 0;
                sValue = item.sDataEnd.Substring(i * 2, 2).Trim();
                di.sDataValue = sValue;
                m_SendAttrList.Add(di);
                nSendPos++;
            }
            item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
            for (i = 0; i < item.nRcvDataEndLen; i++)        //接收
            {
                di_Rcv = new DataInfo();
                di_Rcv.nFrameSource = m_nType;
                di_Rcv.nFrameNum = item.nFrameNum;
                //接收帧属性
                di_Rcv.nAttrNum = nRcvPos;
                di_Rcv.nFrameType = 0;
                di_Rcv.nFunc = 1;
                sValue = item.sRcvDataEnd.Substring(i * 2, 2).Trim();
                di_Rcv.sDataValue = sValue;
                m_RcvAttrList.Add(di_Rcv);
                nRcvPos++;
            }

            //发送校验码
            item.nECCType = 2;          //默认CRC校验
            // For the 20-bit write above, the request CRC covers 0 to 10 (seven header and four
            // data bytes) at positions 11 and 12, and the reply CRC covers 0 to 5 at 6 and 7.
            item.nECCStart = 0;
            item.nECCEnd = nSendPos - 1;
            item.nECCPos = nSendPos;
            nStart = nSendPos;
            for (i = 0; i < 2; i++)        //ECC
            {
                di = new DataInfo();
                di.nFrameNum = item.nFrameNum;
                di.nFrameSource = m_nType;
                di.nAttrNum = nSendPos;
                di.nStartAttrNum = nStart;
                di.nFrameType = 2;
                di.nFunc = 0;
                di.nECCType = item.nECCType;
                di.nECCStart = item.nECCStart;
                di.nECCEnd = item.nECCEnd;
                di.nByteLen = 2;
                m_SendAttrList.Add(di);
                nSendPos++;
            }
            //接收校验码
            item.nRcvECCType = 2;          //默认CRC校验
            item.nRcvECCStart = 0;
            item.nRcvECCEnd = nRcvPos - 1;
            item.nRcvECCPos = nRcvPos;
            nStart = nSendPos;
            // Every write here is function 10, so its reply carries CRC entries as well.

            if (item.nRcvECCType > 0)
            {
                item.nRcvECCPos = nRcvPos;
                nStart = nRcvPos;
                for (i = 0; i < 2; i++)        //ECC
                {
                    di_Rcv = new DataInfo();
                    di_Rcv.nFrameNum = item.nFrameNum;
                    di_Rcv.nFrameSource = m_nType;
                    di_Rcv.nAttrNum = nRcvPos;
                    di_Rcv.nStartAttrNum = nStart;
                    di_Rcv.nFrameType = 2;
                    di_Rcv.nFunc = 1;
                    di_Rcv.nECCType = item.nRcvECCType;
                    di_Rcv.nECCStart = item.nRcvECCStart;
                    di_Rcv.nECCEnd = item.nRcvECCEnd;
                    di_Rcv.nByteLen = 2;
                    m_RcvAttrList.Add(di_Rcv);
                    nRcvPos++;
                }
            }
        }
    }
}
