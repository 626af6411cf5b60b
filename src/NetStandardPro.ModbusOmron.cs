/*
 * Builds the send frame and the expected reply for Modbus TCP and FINS (TCP and UDP) from one
 * FrameDataItem. Each frame is stored on the item as a hex header string and also appended byte by
 * byte to m_SendAttrList and m_RcvAttrList as labelled DataInfo records. The three data builders
 * size the frame from the item's type fields and m_NetItem.nMode and write the fixed header bytes.
 * They then add one placeholder record per data byte on the side that carries the data, which is
 * the request for writes (nStatus 1) and the reply for reads. Each placeholder is tagged with the
 * type and offset of the side the frame did not address. UpdateOmronHandProtocol only fills fixed
 * handshake bytes, and it alone clears both lists first; the others append and number records from
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Net.Sockets;

namespace EBOX
{
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Builds a Modbus TCP request and its expected reply as hex strings. Each starts with a
        /// 12-hex-digit (six byte) prefix holding the byte count of what follows, then station,
        /// function code, zero-based address and a quantity or byte-count field. nStatus 0 builds a
        /// read and any other value a write. The function code and counts come from nDataType,
        /// nDesType, nCloudType and m_NetItem.nMode, and the data bytes are left as placeholder
        /// records.
        /// </summary>
        public void UpdateModbusProtocol(FrameDataItem item)
        {
            // nlen is the number of data bytes in the frame, used for the byte-count field and the
            // placeholder count. nDataLen is the quantity sent in the request, in bits or in
            // 16-bit registers depending on the function code.
            int  nlen = 0, nDataLen = 0, i = 0, j = 0;
            int nNowAttrNum = 0, nOffStart = 0, nOffEnd = 0,nDataType= 0, nStartnum = 0, nLenPreFix=0;
            string sStation = "", sData = "", sRcvDataClass = "";
            // Labels are indexed by byte position in the header strings; unset slots leave the
            // record's note null.
            string[] sDataNoteList = new string[50], sRcvNoteList = new string[50];
            DataInfo pItem = new DataInfo();
            DataInfo rItem = new DataInfo();

            // The X12 prefix yields six bytes; for lengths under 256 only the sixth is non-zero,
            // which is the one labelled as frame length.
            sDataNoteList[0] = sRcvNoteList[0] = "包头";
            sDataNoteList[1] = sRcvNoteList[1] = "包头";
            sDataNoteList[2] = sRcvNoteList[2] = "包头";
            sDataNoteList[3] = sRcvNoteList[3] = "包头";
            sDataNoteList[4] = sRcvNoteList[4] = "包头";

            sDataNoteList[5] = "帧长度";
            sDataNoteList[6] = "站地址";
            sDataNoteList[7] = "功能码";
            sDataNoteList[8] = "偏移高";
            sDataNoteList[9] = "偏移低";
            sDataNoteList[10] = "长度高";
            sDataNoteList[11] = "长度低";
            sDataNoteList[12] = "字节数";

            // sStation collects the request after the prefix, starting with the station as two hex
            // digits.
            sStation += item.nStation.ToString("X2");
            sData = "";

            // Both trailers are cleared so a previous call's bytes are not reused; only the
            // single-coil write below sets sDataEnd again.
            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            // The direction comes from item.nStatus. With 0 the request asks for data
            // and the reply returns it. Otherwise the request carries the data.
            if (item.nStatus == 0)
            {
                sRcvNoteList[5] = "帧长度";
                sRcvNoteList[6] = "站地址";
                sRcvNoteList[7] = "功能码";
                sRcvNoteList[8] = "字节数";
                // For reads the quantity defaults to the item count and changes only when the
                // request counts in a different unit.
                nDataLen = item.nNumber;

                // In mode 1 the function code follows nDesType and the address comes from nDesOff;
                // otherwise both follow the data side.
                if (m_NetItem.nMode == 1)
                {
                    switch (item.nDataType)
                    {
                        case 0:
                        case 2:
                            // Word data takes two reply bytes per item. When the read targets bits
                            // (nDesType 0) the quantity becomes 16 bits per item, so 5 items
                            // request 80 bits and expect 10 bytes.
                            nlen = item.nNumber * 2;

                            if (item.nDesType == 0)
                            {
                                nDataLen = item.nNumber * 16;
                            }
                            break;
                        case 1:
                            // Bit data takes one reply byte per eight bits, rounded up. Read from
                            // registers (nDesType 1), the quantity is registers rounded up, so 20
                            // bits ask for 2 registers and expect 4 bytes.
                            nlen = (item.nNumber + 7) / 8;
                            if (item.nDesType == 1)
                            {
                                nDataLen = (item.nNumber + 15) / 16;
                                nlen = nDataLen * 2;
                            }
                            break;
                    }

                    // Modbus 01 reads coils and 03 reads holding registers; other nDesType values
                    // add no function code.
                    switch (item.nDesType)
                    {
                        case 0:
                            sStation += "01";
                            break;
                        case 1:
                            sStation += "03";
                            break;
                    }
                    nOffStart = item.nDesOff;
                }
                else
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            // With nCloudType 0 a bit destination is read as bits: 20 points give
                            // nlen 3, or nDataLen 2 registers and nlen 4 when nDataType is 2 or more.
                            if (item.nCloudType == 0)
                            {
                                nlen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                {
                                    nDataLen = (item.nNumber + 15) / 16;
                                    nlen = nDataLen * 2;
                                }
                            }
                            else
                            {
                                // With nCloudType not 0 the bit destination is sized as words, two
                                // bytes per item, and for nDataType 0 or 1 the quantity becomes 16
                                // bits per item.
                                nlen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                {
                                    nDataLen = item.nNumber * 16;
                                }
                            }
                            break;
                        case 1:
                            // Register destination takes two bytes per item; for nDataType 0 or 1
                            // the quantity counts 16 bits per item.
                            nlen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 16;
                            }
                            break;
                        case 2:
                            // nDesType 2 takes two registers per item, so 3 items read 6 registers
                            // and expect 12 bytes, or ask for 96 bits when nDataType is 0 or 1.
                            nlen = item.nNumber * 4;
                            nDataLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 32;
                            }
                            break;
                    }

                    // Function code by nDataType: 02 reads discrete inputs, 01 coils, 04 input
                    // registers and 03 holding registers; types 4 and 5 reuse 04 and 03.
                    switch (item.nDataType)
                    {
                        case 0:
                            sStation += "02";
                            break;
                        case 1:
                            sStation += "01";
                            break;
                        case 2:
                            sStation += "04";
                            break;
                        case 3:
                            sStation += "03";
                            break;
                        case 4:
                            sStation += "04";
                            break;
                        case 5:
                            sStation += "03";
                            break;
                    }
                    nOffStart = item.nDataOff;
                }
                // The expected reply is station, function and a one-byte byte count, taken before
                // address and quantity are appended to the request.
                sRcvDataClass = sStation + nlen.ToString("X2");
                // Offsets are one-based here, so offset 1 is sent as address 0000.
                sStation += (nOffStart - 1).ToString("X4");
                sStation += nDataLen.ToString("X4");

                // The request's prefix counts station, function, address and quantity, six bytes
                // for a read.
                nLenPreFix = sStation.Length / 2;
                sStation = nLenPreFix.ToString("X12") + sStation;

                // The reply prefix counts its three header bytes plus nlen data bytes; reading 10
                // registers gives 3 + 20 = 23, written as 000000000017.
                nLenPreFix = sRcvDataClass.Length / 2 + nlen;
                sRcvDataClass = nLenPreFix.ToString("X12") + sRcvDataClass;
            }
            else
            {

                // Write replies echo station, function, address and quantity, so their labels run
                // to index 11.
                sRcvNoteList[5] = "帧长度";
                sRcvNoteList[6] = "站地址";
                sRcvNoteList[7] = "功能码";
                sRcvNoteList[8] = "偏移高";
                sRcvNoteList[9] = "偏移低";
                sRcvNoteList[10] = "长度高";
                sRcvNoteList[11] = "长度低";
                nDataLen = item.nNumber;

                // Mode 1 writes address the data side (nDataOff) and use 0F for bit types 0 and 1,
                // or 10 for register types 2 to 5.
                if (m_NetItem.nMode == 1)
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            // A bit destination with nCloudType 0 sends one byte per eight items;
                            // for nDataType 2 or more the quantity becomes registers, items/16
                            // rounded up.
                            if (item.nCloudType == 0)
                            {
                                nlen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                {
                                    nDataLen = (item.nNumber + 15) / 16;
                                }
                            }
                            else
                            {
                                nlen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                {
                                    nDataLen = item.nNumber * 16;
                                }
                            }
                            break;
                        case 1:
                            nlen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 16;
                            }
                            break;
                        case 2:
                            nlen = item.nNumber * 4;
                            nDataLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 32;
                            }
                            break;
                    }

                    switch (item.nDataType)
                    {
                        case 0:
                        case 1:
                            sStation += "0F";
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            sStation += "10";
                            break;
                    }
                    nOffStart = item.nDataOff;
                }
                else if (m_NetItem.nMode == 2)
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                nlen = (item.nNumber + 7) / 8;
                                if (item.nDataType >= 2)
                                {
                                    nDataLen = (item.nNumber + 15) / 16;
                                }
                            }
                            else
                            {
                                nlen = item.nNumber * 2;
                                if (item.nDataType <= 1)
                                {
                                    nDataLen = item.nNumber * 16;
                                }
                            }
                            break;
                        case 1:
                            nlen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 16;
                            }
                            break;
                        case 2:
                            nlen = item.nNumber * 4;
                            nDataLen = item.nNumber * 2;
                            if (item.nDataType <= 1)
                            {
                                nDataLen = item.nNumber * 32;
                            }
                            break;
                    }
                    switch (item.nDataType)
                    {
                        case 0:
                            sStation += "0F";
                            break;
                        case 1:
                            sStation += "10";
                            break;
                    }
                    nOffStart = item.nDataOff;
                }
                else
                {
                    // Mode 0 writes address the destination (nDesOff); bit data packs eight items
                    // per byte and word data takes two bytes per item.
                    switch (item.nDataType)
                    {
                        case 0:
                        case 2:
                            nlen = item.nNumber * 2;
                            break;
                        case 1:
                            nlen = (item.nNumber + 7) / 8;
                            break;
                    }
                    switch (item.nDesType)
                    {
                        // A single bit in mode 0 uses 05. Any other write to a bit destination
                        // uses 0F, counting bit data bit by bit and other data 16 bits per item.
                        case 0:
                            if (item.nDataType == 1 && item.nNumber == 1)
                            {
                                // 05 writes one coil. The one data byte plus the 00 trailer in
                                // sDataEnd form the two-byte value field, with the placeholder as
                                // its high byte.
                                sStation += "05";
                                nDataLen = item.nNumber;
                                nlen = 1;
                                item.sDataEnd = "00";
                            }
                            else
                            {
                                sStation += "0F";
                                if (item.nDataType != 1)
                                {
                                    nDataLen = item.nNumber * 16;
                                }
                            }
                            break;
                        case 1:
                            // Bit data written to registers is packed 16 per register, so 20 bits
                            // give quantity 2 and nlen 4; a single register keeps nlen at
                            // (bits+7)/8.
                            if (item.nDataType == 1)
                            {
                                nDataLen = (item.nNumber + 15) / 16;
                                if (nDataLen > 1)
                                {
                                    nlen = nDataLen * 2;
                                }
                            }
                            else
                            {
                                nDataLen = item.nNumber;
                            }
                            // One register uses 06, which carries the value directly with no
                            // quantity or byte-count field; more registers use 10.
                            if (nDataLen == 1)
                            {
                                sStation += "06";
                            }
                            else
                            {
                                sStation += "10";
                            }
                            break;
                    }
                    nOffStart = item.nDesOff;
                }

                // After the address, one of three layouts follows: single coil, single register,
                // or a multiple write with quantity and byte count.
                sStation += (nOffStart - 1).ToString("X4");
                if (item.nDataType == 1 && item.nNumber == 1 && item.nDesType == 0 && m_NetItem.nMode == 0)
                {
                    // For a single coil, station, function and address (4 bytes), the data byte
                    // and the 00 trailer give a prefix of 6. The reply is expected to repeat the
                    // request header exactly.
                    nLenPreFix = sStation.Length / 2 + nlen + 1;
                    sStation = nLenPreFix.ToString("X12") + sStation;
                    sRcvDataClass = sStation;
                }
                else if (nDataLen == 1 && item.nDesType == 1 && m_NetItem.nMode == 0)
                {
                    // Station, function, address and the two value bytes always make six bytes.
                    nLenPreFix = 6;
                    sStation = nLenPreFix.ToString("X12") + sStation;
                    // The reply removes the four address digits and appends them again, then a
                    // 0000 value, so it is the request header followed by two zero bytes.
                    sRcvDataClass = sStation.Substring(0, sStation.Length - 4);
                    sRcvDataClass += (nOffStart - 1).ToString("X4");
                    sRcvDataClass += "0000";
                    // Eight bits or fewer fill one data byte, so a 00 high byte is placed before
                    // the placeholder to complete the 16-bit value; 9 to 16 bits already give nlen
                    // 2.
                    if (item.nDataType == 1 && item.nNumber <= 8)
                    {
                        sStation += "00";
                    }
                    // 06 frames have no quantity field, so the labels at those positions are
                    // blanked.
                    sDataNoteList[10] = "";
                    sDataNoteList[11] = "";
                    sRcvNoteList[10] = "";
                    sRcvNoteList[11] = "";
                }
                else
                {
                    // For a multiple write, the reply is the request through the quantity, taken
                    // before the byte count is added. The request then carries nlen data bytes, so
                    // 3 registers give a prefix of 7 + 6 = 13 (00000000000D) and a reply prefix of
                    // 6.
                    sStation += nDataLen.ToString("X4");
                    sRcvDataClass = sStation;
                    sStation += nlen.ToString("X2");

                    nLenPreFix = sStation.Length / 2 + nlen;
                    sStation = nLenPreFix.ToString("X12") + sStation;
                    sRcvDataClass = (sRcvDataClass.Length / 2).ToString("X12") + sRcvDataClass;
                }
            }

            // The placeholder type and offset always come from the side the frame did not
            // address. In mode 0 writes and mode 1 reads the frame uses the destination offset, so
            // placeholders take the data side.
            if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nOffStart = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nOffStart = item.nDesOff;
            }
            // The request header is kept as hex on the item and also split into one record per
            // byte, numbered from 0 in nAttrNum.
            item.nCopyFlags = 1;
            item.sDataTop = sStation;
            item.nDataTopLen = sStation.Length / 2;
            for (i = 0; i < item.nDataTopLen; i++)
            {
                pItem = new DataInfo();
                pItem.nFrameSource = m_nType;
                pItem.nFrameNum = item.nFrameNum;
                pItem.nFrameType = 0;
                pItem.nFunc = 0;
                pItem.nAttrNum = nNowAttrNum;
                pItem.nCMPflag = 1;
                // The first two prefix bytes, the MBAP transaction identifier position, get
                // nCMPflag 0; every other header byte gets 1.
                if (i <= 1)
                {
                    pItem.nCMPflag = 0;
                }
                // Each record holds one byte as the two hex digits at position i*2.
                sData = sStation.Substring(i * 2, 2).Trim();
                pItem.sDataValue = sData;
                pItem.sNote = sDataNoteList[i];
                m_SendAttrList.Add(pItem);
                nNowAttrNum++;
            }
            // The reply header is split the same way into m_RcvAttrList with nFunc 1, numbered by
            // its own counter nOffEnd.
            item.sRcvDataTop = sRcvDataClass;
            item.nRcvDataTopLen = sRcvDataClass.Length / 2;
            for (i = 0; i < item.nRcvDataTopLen; i++)
            {
                rItem = new DataInfo();
                rItem.nFrameSource = m_nType;
                rItem.nFrameNum = item.nFrameNum;
                rItem.nFunc = 1;
                rItem.nFrameType = 0;
                rItem.nAttrNum = nOffEnd;
                rItem.nCMPflag = 1;
                if (i <= 1)
                {
                    rItem.nCMPflag = 0;
                }
                sData = sRcvDataClass.Substring(i * 2, 2).Trim();
                rItem.sDataValue = sData;
                rItem.sNote = sRcvNoteList[i];
                m_RcvAttrList.Add(rItem);
                nOffEnd++;
            }
            // Writes place nlen placeholders after the request header and reads place them after
            // the reply header. Each records the first placeholder's number in nStartAttrNum, the
            // total in nByteLen, and the type and offset chosen above.
            if (item.nStatus == 1)
            {
                nStartnum = nNowAttrNum;
                for (j = 0; j < nlen; j++)
                {
                    pItem = new DataInfo();
                    pItem.nFrameNum = item.nFrameNum;
                    pItem.nFrameSource = m_nType;
                    pItem.nAttrNum = nNowAttrNum;
                    pItem.nStartAttrNum = nStartnum;
                    pItem.nFrameType = 1;
                    pItem.nFunc = 0;
                    pItem.nDataType = nDataType;
                    pItem.nDataOff = nOffStart;
                    pItem.nNumber = item.nNumber;
                    pItem.nByteLen = nlen;
                    m_SendAttrList.Add(pItem);
                    nNowAttrNum++;
                }
            }
            else
            {
                nStartnum = nOffEnd;
                for (j = 0; j < nlen; j++)
                {
                    rItem = new DataInfo();
                    rItem.nFrameNum = item.nFrameNum;
                    rItem.nFrameSource = m_nType;
                    rItem.nAttrNum = nOffEnd;
                    rItem.nStartAttrNum = nStartnum;
                    rItem.nFrameType = 1;
                    rItem.nFunc = 1;
                    rItem.nDataType = nDataType;
                    rItem.nDataOff = nOffStart;
                    rItem.nNumber = item.nNumber;
                    rItem.nByteLen = nlen;
                    m_RcvAttrList.Add(rItem);
                    nOffEnd++;
                }
            }
            // Trailer bytes follow the placeholders; for a single-coil write this adds the 00 low
            // byte of the value.
            item.nDataEndLen = item.sDataEnd.Length / 2;
            for (i = 0; i < item.nDataEndLen; i++)
            {
                pItem = new DataInfo();
                pItem.nFrameSource = m_nType;
                pItem.nFrameNum = item.nFrameNum;
                pItem.nAttrNum = nNowAttrNum;
                pItem.nFrameType = 0;
                pItem.nFunc = 0;
                sData = item.sDataEnd.Substring(i * 2, 2).Trim();
                pItem.sDataValue = sData;
                m_SendAttrList.Add(pItem);
                nNowAttrNum++;
            }
            item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
            for (i = 0; i < item.nRcvDataEndLen; i++)
            {
                rItem = new DataInfo();
                rItem.nFrameSource = m_nType;
                rItem.nFrameNum = item.nFrameNum;
                rItem.nAttrNum = nOffEnd;
                rItem.nFrameType = 0;
                rItem.nFunc = 1;
                sData = item.sRcvDataEnd.Substring(i * 2, 2).Trim();
                rItem.sDataValue = sData;
                m_RcvAttrList.Add(rItem);
                nOffEnd++;
            }

            // Both frames get no checksum type, range or position.
            item.nECCType = 0;
            item.nECCStart = 0;
            item.nECCEnd = 0;
            item.nECCPos = 0;
            item.nRcvECCType = 0;
            item.nRcvECCStart = 0;
            item.nRcvECCEnd = 0;
            item.nRcvECCPos = 0;
        }


        /// <summary>
        /// Fills the FINS/TCP node-address handshake. It copies the request template handSingle and
        /// reply template AckhandSingle, stamps the station numbers, and turns every byte into a
        /// labelled header record. It clears both attribute lists first, adds no data placeholders
        /// and sets nCopyFlags to 0.
        /// </summary>
        public void UpdateOmronHandProtocol(FrameDataItem item)
        {
            int nNowAttrNum = 0, nOffEnd = 0;
            string sData = "", sDataClass = "";
            byte[] TempBuf = new byte[0];
            byte[] RcvTempBuf = new byte[0];
            string[] sDataNote = new string[50], sDataNoteRcv = new string[50];
            DataInfo pItem = new DataInfo();
            DataInfo RcvpItem = new DataInfo();
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();

            // Labels per byte: four for the FINS marker, four length, four command, four error
            // code, then a four-byte node field whose last byte, index 19, is the only labelled
            // one.
            sDataClass = "FINS,FINS,FINS,FINS,帧长度,帧长度,帧长度,帧长度,命令,命令,命令,命令,错误码,错误码,错误码,错误码,,,,本地网络号,,,,,,,,,,,";
            sDataNote = sDataClass.Split(',');
            sDataNoteRcv = sDataClass.Split(',');
            // The reply has a second four-byte node field; its last byte, index 23, gets its own
            // label.
            sDataNoteRcv[23] = "目标网络号";
            // Working copies keep the templates unchanged. Byte 19 gets the local station in both
            // frames, and reply byte 23 gets the destination station.
            TempBuf = new byte[handSingle.Length];
            handSingle.CopyTo(TempBuf, 0);
            TempBuf[19] = (byte)item.nStation;
            RcvTempBuf = new byte[AckhandSingle.Length];
            AckhandSingle.CopyTo(RcvTempBuf, 0);
            RcvTempBuf[19] = (byte)item.nStation;
            RcvTempBuf[23] = (byte)item.nDesStation;

            nNowAttrNum = 0;
            nOffEnd = 0;

            item.sDataTop = "";
            item.nDataTopLen = TempBuf.Length;
            // Each byte becomes a record and is also appended to sDataTop as two hex digits. Send
            // records get nCMPflag 1; reply records do not set it.
            for (int k = 0; k < item.nDataTopLen; k++)
            {
                pItem = new DataInfo();
                pItem.nFrameSource = m_nType;
                pItem.nFrameNum = item.nFrameNum;
                pItem.nFrameType = 0;
                pItem.nFunc = 0;
                pItem.nAttrNum = nNowAttrNum;
                pItem.nCMPflag = 1;
                pItem.sDataValue = TempBuf[k].ToString("X2");
                item.sDataTop += pItem.sDataValue;
                pItem.sNote = sDataNote[k];
                m_SendAttrList.Add(pItem);
                nNowAttrNum++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = RcvTempBuf.Length;
            for (int k = 0; k < item.nRcvDataTopLen; k++)
            {
                RcvpItem = new DataInfo();
                RcvpItem.nFrameSource = m_nType;
                RcvpItem.nFrameNum = item.nFrameNum;
                RcvpItem.nFunc = 1;
                RcvpItem.nFrameType = 0;
                RcvpItem.nAttrNum = nOffEnd;
                sData = RcvTempBuf[k].ToString("X2");
                item.sRcvDataTop += sData;
                RcvpItem.sDataValue = RcvTempBuf[k].ToString("X2");
                RcvpItem.sNote = sDataNoteRcv[k];
                m_RcvAttrList.Add(RcvpItem);
                nOffEnd++;
            }

            // No trailer or checksum follows the handshake frames.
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
        /// Builds a FINS/TCP memory-area read (command 01 01, nStatus 0) or write (01 02) and its
        /// expected reply. Both are byte arrays: a 16-byte FINS/TCP header, a 10-byte FINS header,
        /// then the command. The request is 34 bytes, plus the data for writes. The reply is 30
        /// bytes, plus the data for reads, and its last two fixed bytes are the end code.
        /// </summary>
        public void UpdateOmronProtocol(FrameDataItem item)
        {
            int  nlen = 0, nDataLen = 0, j = 0;
            int nStartAttrNum = 0, nOffStart = 0, nOffEnd = 0, nOffEnd2 = 0, nDataType = 0, nStartnum = 0, nLenPrefix = 0, nRcvLenPrefix = 0;
            string sData = "";
            // Num maps a type number (nDataType or nDesType, 0 to 12) to the area byte sent at
            // command position 2. Which table fills it depends on whether a single bit or words
            // are accessed, and a type outside 0 to 12 would index past the array.
            byte[] Num = new byte[13];
            byte[] TempBuf = new byte[50];
            byte[] RcvTempBuf = new byte[50];
            byte[] StringBuffer;
            string[] sDataNote = new string[50], sDataNoteRcv = new string[50];
            DataInfo pItem = new DataInfo();
            DataInfo RcvpItem = new DataInfo();
            
            // Labels per byte position; in the reply, bytes 28 and 29 form the end code.
            sDataNote = "FINS,FINS,FINS,FINS,帧长度,帧长度,帧长度,帧长度,命令,命令,命令,命令,错误码,错误码,错误码,错误码,ICF,RSV,GCT,DNA,DA1,DA2,SNA,SA1,SA2,SID,功能码,功能码,数据类型,数据地址,数据地址,起始位,数据长度,数据长度,,,,,,".Split(',');
            sDataNoteRcv = "FINS,FINS,FINS,FINS,帧长度,帧长度,帧长度,帧长度,命令,命令,命令,命令,错误码,错误码,错误码,错误码,ICF,RSV,GCT,DNA,DA1,DA2,SNA,SA1,SA2,SID,功能码,功能码,正常,正常,,,,,,".Split(',');          

            item.nCopyFlags = 1;
            // nlen is the element count written into the command and nDataLen the number of data
            // bytes; they start as the item count and two bytes per item.
            nlen = item.nNumber;
            // A mode 0 single-bit write uses the bit table and carries one data byte, so nlen and
            // nDataLen are both 1.
            if (m_NetItem.nMode == 0 && item.nDataType == 1 && item.nStatus == 1 && item.nNumber == 1)
            {
                Num[0] = 0x30; Num[1] = 0x32; Num[2] = 0x31; Num[3] = 0x02; Num[4] = 0x10; Num[5] = 0x11;
                Num[6] = 0x12; Num[7] = 0x13; Num[8] = 0x14; Num[9] = 0x15; Num[10] = 0x16; Num[11] = 0x17;
                Num[12] = 0x18;
                nDataLen = nlen;
            }
            else
            {
                nDataLen = nlen * 2;

                // When the frame addresses the data side and the destination is bits with
                // nCloudType 0, items are packed 16 per word: 20 items read 2 words, or 4 bytes.
                if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                        || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
                {
                    if (item.nDesType == 0 && item.nCloudType == 0)
                    {
                        nlen = (item.nNumber + 15) / 16;
                        nDataLen = nlen * 2;
                    }
                }

                Num[0] = 0xB0; Num[1] = 0xB2; Num[2] = 0xB1; Num[3] = 0x82; Num[4] = 0x90; Num[5] = 0x91;
                Num[6] = 0x92; Num[7] = 0x93; Num[8] = 0x94; Num[9] = 0x95; Num[10] = 0x96; Num[11] = 0x97;
                Num[12] = 0x98;
                if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                        || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
                {
                    // nDesType 2 counts two words per item, so 3 items give nlen 6 and 12 data
                    // bytes.
                    if (item.nDesType == 2)
                    {
                        nlen = item.nNumber * 2;
                        nDataLen = nlen * 2;
                    }
                }

            }

            StringBuffer = new byte[8];
            // The frame addresses the data side for mode 0 reads, mode 1 writes and every mode 2
            // item, and the destination side otherwise; the side's second offset is the bit
            // position.
            if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                   || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
            {
                nDataType = item.nDataType;
                nStartnum = item.nDataOff;
                nOffEnd2 = item.nDataOff2;
            }
            else
            {
                nDataType = item.nDesType;
                nStartnum = item.nDesOff;
                nOffEnd2 = item.nDesOff2;
            }
            if (item.nStatus == 0)
            {
                // The read command holds the area byte, the big-endian word address, bit position
                // 0 and the big-endian element count. The request has no data, and the reply
                // carries nDataLen bytes after its 30 fixed bytes.
                StringBuffer[0] = 0x01; StringBuffer[1] = 0x01; StringBuffer[2] = Num[nDataType]; StringBuffer[3] = (byte)((nStartnum >> 8) & 0xFF); StringBuffer[4] = (byte)(nStartnum & 0xFF); StringBuffer[5] = 0x00; StringBuffer[6] = (byte)((nlen >> 8) & 0xFF); StringBuffer[7] = (byte)(nlen & 0xFF);

                TempBuf = new byte[34];
                RcvTempBuf = new byte[30];
                nLenPrefix = TempBuf.Length;
                nRcvLenPrefix = RcvTempBuf.Length + nDataLen;
            }
            else
            {
                // The write command carries the bit position from the second offset. The data
                // follows the request, so the request length grows by nDataLen and the reply stays
                // fixed.
                StringBuffer[0] = 0x01; StringBuffer[1] = 0x02; StringBuffer[2] = Num[nDataType]; StringBuffer[3] = (byte)((nStartnum >> 8) & 0xFF); StringBuffer[4] = (byte)(nStartnum & 0xFF); StringBuffer[5] = (byte)(nOffEnd2); StringBuffer[6] = (byte)((nlen >> 8) & 0xFF); StringBuffer[7] = (byte)(nlen & 0xFF);
                TempBuf = new byte[34];
                RcvTempBuf = new byte[30];
                nLenPrefix = TempBuf.Length + nDataLen;
                nRcvLenPrefix = RcvTempBuf.Length;
            }
            // The first four bytes come from handSingle. The length field counts everything after
            // itself, total minus 8, so a read request gives 26 (0x1A).
            Array.Copy(handSingle, 0, TempBuf, 0, 4);
            byte[] byt = BitConverter.GetBytes(nLenPrefix - 8);
            // BitConverter follows host byte order; on a little-endian host the reversal puts the
            // length most significant byte first.
            Array.Reverse(byt);
            byt.CopyTo(TempBuf, 4);
            // Byte 11 sets the FINS/TCP command to 2, and bytes 8-10 and the error code at 12-15
            // stay zero from the new array. Bytes 16-25 are the FINS header with ICF 0x80, GCT 2,
            // destination node nDesStation and source node nStation.
            TempBuf[11] = 0x02; TempBuf[16] = 0x80; TempBuf[17] = 0x00; TempBuf[18] = 0x02; TempBuf[19] = 0x00; TempBuf[20] = (byte)item.nDesStation; TempBuf[21] = 0x00; TempBuf[22] = 0x00; TempBuf[23] = (byte)item.nStation;
            TempBuf[24] = 0x00; TempBuf[25] = 0x00;
            StringBuffer.CopyTo(TempBuf, 26);
            // The reply starts as the first 28 request bytes, through the command code. It then
            // gets its own length, response ICF 0xC0 and swapped node numbers; its end code stays
            // zero.
            Array.Copy(TempBuf, 0, RcvTempBuf, 0, 28);

            byt = BitConverter.GetBytes(nRcvLenPrefix - 8);
            Array.Reverse(byt);
            byt.CopyTo(RcvTempBuf, 4);
            RcvTempBuf[16] = 0xC0; RcvTempBuf[20] = (byte)item.nStation; RcvTempBuf[23] = (byte)item.nDesStation;


            // As in the Modbus builder, placeholders take the side the frame did not address; for
            // a mode 0 read they carry nDesType and nDesOff.
            if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nStartnum = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nStartnum = item.nDesOff;
            }
            nOffStart = 0;
            nOffEnd = 0;

            item.sDataTop = "";
            // Header records are numbered from 0 per list, and their hex is concatenated into
            // sDataTop and sRcvDataTop.
            item.nDataTopLen = TempBuf.Length;
            for (int k = 0; k < item.nDataTopLen; k++)
            {
                pItem = new DataInfo();
                pItem.nFrameSource = m_nType;
                pItem.nFrameNum = item.nFrameNum;
                pItem.nFrameType = 0;
                pItem.nFunc = 0;
                pItem.nAttrNum = nOffStart;
                pItem.nCMPflag = 1;
                pItem.sDataValue = TempBuf[k].ToString("X2");
                item.sDataTop += pItem.sDataValue;
                pItem.sNote = sDataNote[k];
                m_SendAttrList.Add(pItem);
                nOffStart++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = RcvTempBuf.Length;
            for (int k = 0; k < item.nRcvDataTopLen; k++)
            {
                RcvpItem = new DataInfo();
                RcvpItem.nFrameSource = m_nType;
                RcvpItem.nFrameNum = item.nFrameNum;
                RcvpItem.nFunc = 1;
                RcvpItem.nFrameType = 0;
                RcvpItem.nAttrNum = nOffEnd;
                RcvpItem.nCMPflag = 1;
                // Only the two end code bytes get nCMPflag 0.
                if (k >= 28)
                {
                    RcvpItem.nCMPflag = 0;
                }
                sData = RcvTempBuf[k].ToString("X2");
                item.sRcvDataTop += sData;
                RcvpItem.sDataValue = RcvTempBuf[k].ToString("X2");
                RcvpItem.sNote = sDataNoteRcv[k];
                m_RcvAttrList.Add(RcvpItem);
                nOffEnd++;
            }

            // nCopyFlags was set to 1 above, so this runs on every call. Writes place nDataLen
            // placeholders after the request header and reads after the reply header, continuing
            // each list's numbering.
            if (item.nCopyFlags == 1)
            {
                if (item.nStatus == 1)
                {
                    nStartAttrNum = nOffStart;
                    for (j = 0; j < nDataLen; j++)
                    {
                        pItem = new DataInfo();
                        pItem.nFrameNum = item.nFrameNum;
                        pItem.nFrameSource = m_nType;
                        pItem.nAttrNum = nOffStart;
                        pItem.nStartAttrNum = nStartAttrNum;
                        pItem.nFrameType = 1;
                        pItem.nFunc = 0;
                        pItem.nDataType = nDataType;
                        pItem.nDataOff = nStartnum;
                        pItem.nNumber = item.nNumber;
                        pItem.nByteLen = nDataLen;
                        m_SendAttrList.Add(pItem);
                        nOffStart++;
                    }
                }
                else
                {
                    nStartAttrNum = nOffEnd;
                    for (j = 0; j < nDataLen; j++)
                    {
                        RcvpItem = new DataInfo();
                        RcvpItem.nFrameNum = item.nFrameNum;
                        RcvpItem.nFrameSource = m_nType;
                        RcvpItem.nAttrNum = nOffEnd;
                        RcvpItem.nStartAttrNum = nStartAttrNum;
                        RcvpItem.nFrameType = 1;
                        RcvpItem.nFunc = 1;
                        RcvpItem.nDataType = nDataType;
                        RcvpItem.nDataOff = nStartnum;
                        RcvpItem.nNumber = item.nNumber;
                        RcvpItem.nByteLen = nDataLen;
                        m_RcvAttrList.Add(RcvpItem);
                        nOffEnd++;
                    }
                }
            }
            // Neither frame has a trailer or checksum.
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
        /// Builds the same FINS read or write as UpdateOmronProtocol but without the 16-byte
        /// FINS/TCP header. The request is the 10-byte FINS header plus the 8-byte command (18
        /// bytes). The reply is 14 bytes: header, command code and end code. Counts, area tables
        /// and placeholder rules match the TCP version.
        /// </summary>
        public void UpdateOmronUDPProtocol(FrameDataItem item)
        {
            int  nlen = 0, nDataLen = 0, j = 0;
            int nStartAttrNum = 0, nOffStart = 0, nOffEnd = 0, nOffEnd2 = 0, nDataType = 0, nStartnum = 0, nLenPrefix = 0, nRcvLenPrefix = 0;

            string sDataClass = "";
            byte[] Num = new byte[13];
            byte[] TempBuf = new byte[50];
            byte[] RcvTempBuf = new byte[50];
            byte[] StringBuffer;
            string[] sDataNote = new string[50], sDataNoteRcv = new string[50];
            DataInfo pItem = new DataInfo();
            DataInfo RcvpItem = new DataInfo();
            
            // Labels start at the FINS header, since there is no TCP header before it.
            sDataNote = "ICF,RSV,GCT,DNA,DA1,DA2,SNA,SA1,SA2,SID,功能码,功能码,数据类型,数据地址,数据地址,起始位,数据长度,数据长度,,,,,,".Split(',');
            sDataNoteRcv = "ICF,RSV,GCT,DNA,DA1,DA2,SNA,SA1,SA2,SID,功能码,功能码,正常,正常,,,,,,".Split(',');
                     
            item.nCopyFlags = 1;
            nlen = item.nNumber;
            // Same sizing as the TCP builder: one byte for a mode 0 single-bit write, otherwise
            // words, packed 16 items per word for bit destinations or two words per item for
            // nDesType 2.
            if (m_NetItem.nMode == 0 && item.nDataType == 1 && item.nStatus == 1 && item.nNumber == 1)
            {
                Num[0] = 0x30; Num[1] = 0x32; Num[2] = 0x31; Num[3] = 0x02; Num[4] = 0x10; Num[5] = 0x11;
                Num[6] = 0x12; Num[7] = 0x13; Num[8] = 0x14; Num[9] = 0x15; Num[10] = 0x16; Num[11] = 0x17;
                Num[12] = 0x18;
                nDataLen = nlen;
            }
            else
            {
                nDataLen = nlen * 2;

                if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                        || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
                {
                    if (item.nDesType == 0 && item.nCloudType == 0)
                    {
                        nlen = (item.nNumber + 15) / 16;
                        nDataLen = nlen * 2;
                    }
                }

                Num[0] = 0xB0; Num[1] = 0xB2; Num[2] = 0xB1; Num[3] = 0x82; Num[4] = 0x90; Num[5] = 0x91;
                Num[6] = 0x92; Num[7] = 0x93; Num[8] = 0x94; Num[9] = 0x95; Num[10] = 0x96; Num[11] = 0x97;
                Num[12] = 0x98;
                if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                        || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
                {
                    if (item.nDesType == 2)
                    {
                        nlen = item.nNumber * 2;
                        nDataLen = nlen * 2;
                    }
                }

            }

            StringBuffer = new byte[8];
            // The addressed side is chosen exactly as in the TCP builder.
            if ((item.nStatus == 0 && m_NetItem.nMode == 0)
                   || ((item.nStatus == 1 && m_NetItem.nMode == 1) || m_NetItem.nMode == 2))
            {
                nDataType = item.nDataType;
                nStartnum = item.nDataOff;
                nOffEnd2 = item.nDataOff2;
            }
            else
            {
                nDataType = item.nDesType;
                nStartnum = item.nDesOff;
                nOffEnd2 = item.nDesOff2;
            }
            // Read and write commands match the TCP builder; only the fixed sizes shrink by 16
            // bytes each.
            if (item.nStatus == 0)
            {
                StringBuffer[0] = 0x01; StringBuffer[1] = 0x01; StringBuffer[2] = Num[nDataType]; StringBuffer[3] = (byte)((nStartnum >> 8) & 0xFF); StringBuffer[4] = (byte)(nStartnum & 0xFF); StringBuffer[5] = 0x00; StringBuffer[6] = (byte)((nlen >> 8) & 0xFF); StringBuffer[7] = (byte)(nlen & 0xFF);

                TempBuf = new byte[18];
                RcvTempBuf = new byte[14];
                nLenPrefix = TempBuf.Length;
                nRcvLenPrefix = RcvTempBuf.Length + nDataLen;
            }
            else
            {
                StringBuffer[0] = 0x01; StringBuffer[1] = 0x02; StringBuffer[2] = Num[nDataType]; StringBuffer[3] = (byte)((nStartnum >> 8) & 0xFF); StringBuffer[4] = (byte)(nStartnum & 0xFF); StringBuffer[5] = (byte)(nOffEnd2); StringBuffer[6] = (byte)((nlen >> 8) & 0xFF); StringBuffer[7] = (byte)(nlen & 0xFF);
                TempBuf = new byte[18];
                RcvTempBuf = new byte[14];
                nLenPrefix = TempBuf.Length + nDataLen;
                nRcvLenPrefix = RcvTempBuf.Length;
            }

            byte[] byt = BitConverter.GetBytes(nLenPrefix - 8);
            Array.Reverse(byt);
            byt.CopyTo(TempBuf, 4);
            // Bytes 0-9 are the FINS header: ICF 0x80, GCT 2, destination node nDesStation at 4
            // and source node nStation at 7; the command follows at byte 10.
            TempBuf[0] = 0x80; TempBuf[1] = 0x00; TempBuf[2] = 0x02; TempBuf[3] = 0x00; TempBuf[4] = (byte)item.nDesStation; TempBuf[5] = 0x00; TempBuf[6] = 0x00; TempBuf[7] = (byte)item.nStation;
            TempBuf[8] = 0x00; TempBuf[9] = 0x00;
            StringBuffer.CopyTo(TempBuf, 10);
            // The reply takes the header and command code (12 bytes), then response ICF 0xC0 and
            // swapped node bytes; the end code at 12-13 stays zero.
            Array.Copy(TempBuf, 0, RcvTempBuf, 0, 12);

            byt = BitConverter.GetBytes(nRcvLenPrefix - 8);
            Array.Reverse(byt);
            byt.CopyTo(RcvTempBuf, 4);
            RcvTempBuf[0] = 0xC0; RcvTempBuf[4] = (byte)item.nStation; RcvTempBuf[7] = (byte)item.nDesStation;
            RcvTempBuf[5] = 0x00; RcvTempBuf[6] = 0x00;


            if ((item.nStatus == 1 && m_NetItem.nMode == 0) || (item.nStatus == 0 && m_NetItem.nMode == 1))
            {
                nDataType = item.nDataType;
                nStartnum = item.nDataOff;
            }
            else
            {
                nDataType = item.nDesType;
                nStartnum = item.nDesOff;
            }
            nOffStart = 0;
            nOffEnd = 0;

            item.sDataTop = "";
            item.nDataTopLen = TempBuf.Length;
            for (int k = 0; k < item.nDataTopLen; k++)
            {
                pItem = new DataInfo();
                pItem.nFrameSource = m_nType;
                pItem.nFrameNum = item.nFrameNum;
                pItem.nFrameType = 0;
                pItem.nFunc = 0;
                pItem.nAttrNum = nOffStart;
                pItem.nCMPflag = 1;
                pItem.sDataValue = TempBuf[k].ToString("X2");
                item.sDataTop += pItem.sDataValue;
                pItem.sNote = sDataNote[k];
                m_SendAttrList.Add(pItem);
                nOffStart++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = RcvTempBuf.Length;
            for (int k = 0; k < item.nRcvDataTopLen; k++)
            {
                RcvpItem = new DataInfo();
                RcvpItem.nFrameSource = m_nType;
                RcvpItem.nFrameNum = item.nFrameNum;
                RcvpItem.nFunc = 1;
                RcvpItem.nFrameType = 0;
                RcvpItem.nAttrNum = nOffEnd;
                RcvpItem.nCMPflag = 1;
                // Only the end code bytes get nCMPflag 0.
                if (k >= 12)
                {
                    RcvpItem.nCMPflag = 0;
                }
                sDataClass = RcvTempBuf[k].ToString("X2");
                item.sRcvDataTop += sDataClass;
                RcvpItem.sDataValue = RcvTempBuf[k].ToString("X2");
                RcvpItem.sNote = sDataNoteRcv[k];
                m_RcvAttrList.Add(RcvpItem);
                nOffEnd++;
            }

            // Placeholders follow the request header for writes and the reply header for reads,
            // nDataLen of them, tagged with the non-addressed side.
            if (item.nCopyFlags == 1)
            {
                if (item.nStatus == 1)
                {
                    nStartAttrNum = nOffStart;
                    for (j = 0; j < nDataLen; j++)
                    {
                        pItem = new DataInfo();
                        pItem.nFrameNum = item.nFrameNum;
                        pItem.nFrameSource = m_nType;
                        pItem.nAttrNum = nOffStart;
                        pItem.nStartAttrNum = nStartAttrNum;
                        pItem.nFrameType = 1;
                        pItem.nFunc = 0;
                        pItem.nDataType = nDataType;
                        pItem.nDataOff = nStartnum;
                        pItem.nNumber = item.nNumber;
                        pItem.nByteLen = nDataLen;
                        m_SendAttrList.Add(pItem);
                        nOffStart++;
                    }
                }
                else
                {
                    nStartAttrNum = nOffEnd;
                    for (j = 0; j < nDataLen; j++)
                    {
                        RcvpItem = new DataInfo();
                        RcvpItem.nFrameNum = item.nFrameNum;
                        RcvpItem.nFrameSource = m_nType;
                        RcvpItem.nAttrNum = nOffEnd;
                        RcvpItem.nStartAttrNum = nStartAttrNum;
                        RcvpItem.nFrameType = 1;
                        RcvpItem.nFunc = 1;
                        RcvpItem.nDataType = nDataType;
                        RcvpItem.nDataOff = nStartnum;
                        RcvpItem.nNumber = item.nNumber;
                        RcvpItem.nByteLen = nDataLen;
                        m_RcvAttrList.Add(RcvpItem);
                        nOffEnd++;
                    }
                }
            }
            // Neither frame has a trailer or checksum.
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
