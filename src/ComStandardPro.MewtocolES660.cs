/*
 * Builds, for one FrameDataItem, the send and receive frame templates used by this window, as
 * per-byte DataInfo entries appended to m_SendAttrList and m_RcvAttrList. Each method assembles a
 * header string from the item's station, types, offsets and count, and turns it into one entry per
 * byte with a note label. It then adds placeholder entries for the payload bytes, two check-byte
 * entries and the terminator bytes, in that order. The item is written back along the way with its
 * header, terminator and check-range fields. Both methods first load m_ComItem from
 * EBoxMainWindow.m_AllCOMItem by item.nCOMType. Its nMode, together with item.nStatus, picks the
 * command and which type and offset the payload entries carry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace EBOX
{
    /// <summary>
    /// Interaction logic for ComStandardPro.xaml
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Builds an ASCII command frame that starts with "%", the station and "#", and a reply
        /// template that starts with "%", the station and "$". The lists are not cleared here, so
        /// the new entries are appended after whatever they already hold, while attribute numbers
        /// still count from 0.
        /// </summary>
        public void UpdateMeWtocolProtocol(FrameDataItem item)
        {
            // nLen is the number of payload byte entries added later. nNumber is the number of
            // units spanned by the start and end addresses written into the header.
            int nLen = 0;
            int nNumber = 0;
            int nAttrNum = 0;
            int nStartAttrNum = 0;
            int nRcvAttrNum = 0;
            int i1, i2;
            string s, ssend, srcv;
            srcv = ssend = "";
            byte[] strdataBytes = new byte[50];
            byte[] strRcvDataBytes = new byte[50];
            byte[] strDataEndBytes = new byte[50];
            string[] sDataEnd = new string[50];
            string[] sDataTop = new string[50];
            string[] sRcvDataTop = new string[50];
            DataInfo Temp = new DataInfo();
            DataInfo RcvTemp = new DataInfo();

            // m_ComItem must be loaded before any branch below reads nMode.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];

            sRcvDataTop = sDataTop = "起始,站点号,站点号,帧标识,指令名称,指令名称,,,,,,,,,,,,,".Split(',');

            ssend = "起始,站点号,站点号,帧标识,指令名称,指令名称,";
            s = "%";
            // The station is formatted as two upper-case hex digits, for example station 26 gives
            // "1A".
            s += item.nStation.ToString("X2");
            s += "#";
            srcv = "%";
            srcv += item.nStation.ToString("X2");
            // The terminators are stored here as raw text and turned into hex byte entries at the
            // end of the method.
            item.sDataEnd = "\r";
            item.sRcvDataEnd = "\r";
            srcv += "$";
            // Status 0 produces "RC"/"RD" commands and status 1 produces "WC"/"WD" commands.
            // Everything else about the layout comes from nMode and the type fields.
            if (item.nStatus == 0)
            {
                // The label layout follows the address width chosen below: a command letter, a
                // type and 4+4 address digits for the "RCC" forms, or a type and 5+5 digits for
                // the "RD" forms.
                if ((m_ComItem.nMode == 1 && item.nDesType <= 2) || ((m_ComItem.nMode != 1) && item.nDataType <= 3))
                    ssend += "指令名称,数据类型,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,";
                else
                    ssend += "数据类型,起始地址,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,结束地址,";

                // In mode 1 the count is sized from nDataType, and the address comes from the
                // destination type and offset.
                if (m_ComItem.nMode == 1)
                {
                    switch (item.nDataType)
                    {
                        // Types 0 and 2 use two bytes per unit, doubled again for two hex
                        // characters each. For example, nNumber 3 gives nLen 12 and a span of 3.
                        case 0:
                        case 2:
                            nLen = item.nNumber * 2;
                            nLen *= 2;
                            nNumber = item.nNumber;
                            break;
                        // Type 1 is sized in bits, rounded up. For example, nNumber 20 gives nLen
                        // (20+7)/8 = 3 and a span of (20+15)/16 = 2. Unlike the word case, nLen is
                        // not doubled here.
                        case 1:
                            nLen = (item.nNumber + 7) / 8;
                            nNumber = (item.nNumber + 15) / 16;
                            break;
                    }
                    // Destination types 0–2 use "RCC" with 4-digit addresses, and types 3–5 use
                    // "RD" with 5-digit addresses. The type code is read one slot past nDesType in
                    // sMewDataType. Any other value adds no command.
                    switch (item.nDesType)
                    {
                        case 0:
                        case 1:
                        case 2:
                            s += "RCC";
                            srcv += "RC";
                            s += sMewDataType[item.nDesType + 1];
                            s += item.nDesOff.ToString("D4");
                            // The end address is the start plus span minus one. For example,
                            // offset 100 with span 2 gives "0100" followed by "0101".
                            s += (item.nDesOff + nNumber - 1).ToString("D4");
                            break;
                        case 3:
                        case 4:
                        case 5:
                            s += "RD";
                            srcv += "RD";
                            s += sMewDataType[item.nDesType + 1];
                            s += item.nDesOff.ToString("D5");
                            s += (item.nDesOff + nNumber - 1).ToString("D5");
                            break;
                    }
                }
                else
                {
                    // In the other modes, size comes from nDesType and the address from nDataType
                    // and nDataOff. The size is doubled after the switch.
                    switch (item.nDesType)
                    {
                        case 0:
                            // nCloudType 0 treats destination type 0 as bits, rounded up to bytes
                            // and to 16-bit units. Any other value treats each unit as two bytes.
                            if (item.nCloudType == 0)
                            {
                                nLen = (item.nNumber + 7) / 8;
                                nNumber = (item.nNumber + 15) / 16;
                            }
                            else
                            {
                                nLen = item.nNumber * 2;
                                nNumber = item.nNumber;
                            }
                            break;
                        case 1:
                            nLen = item.nNumber * 2;
                            nNumber = item.nNumber;
                            break;
                        case 2:
                            // Type 2 takes four bytes and two address units per item. For example,
                            // nNumber 3 gives nLen 12, which becomes 24 after the doubling below,
                            // and a span of 6.
                            nLen = item.nNumber * 4;
                            nNumber = item.nNumber * 2;
                            break;
                    }
                    nLen *= 2;
                    // Here sMewDataType is indexed by nDataType directly. Types 0–3 take the "RCC"
                    // form and types 4–6 the "RD" form.
                    switch (item.nDataType)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            s += "RCC";
                            srcv += "RC";
                            s += sMewDataType[item.nDataType];
                            s += item.nDataOff.ToString("D4");
                            s += (item.nDataOff + nNumber - 1).ToString("D4");
                            break;
                        case 4:
                        case 5:
                        case 6:
                            s += "RD";
                            srcv += "RD";
                            s += sMewDataType[item.nDataType];
                            s += item.nDataOff.ToString("D5");
                            s += (item.nDataOff + nNumber - 1).ToString("D5");
                            break;
                    }
                }
            }
            else
            {
                // Each mode uses its own type limit for the shorter 4-digit layout: nDesType ≤ 2
                // in mode 0, nDataType ≤ 3 in mode 1, and nDataType ≤ 2 in mode 2.
                if ((m_ComItem.nMode == 0 && item.nDesType <= 2) || (m_ComItem.nMode == 1 && item.nDataType <= 3) || (m_ComItem.nMode == 2 && item.nDataType <= 2))
                    ssend += "指令名称,数据类型,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,";
                else
                    ssend += "数据类型,起始地址,起始地址,起始地址,起始地址,起始地址,结束地址,结束地址,结束地址,结束地址,结束地址,";
                // Mode 1 sizes by nDesType and addresses by nDataType, the same way as the read
                // path of the other modes.
                if (m_ComItem.nMode == 1)
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                nLen = (item.nNumber + 7) / 8;
                                nNumber = (item.nNumber + 15) / 16;
                            }
                            else
                            {
                                nLen = item.nNumber * 2;
                                nNumber = item.nNumber;
                            }
                            break;
                        case 1:
                            nLen = item.nNumber * 2;
                            nNumber = item.nNumber;
                            break;
                        case 2:
                            nLen = item.nNumber * 4;
                            nNumber = item.nNumber * 2;
                            break;
                    }
                    nLen *= 2;
                    switch (item.nDataType)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            // A single unit of type 1 uses "WCS": a 3-digit decimal offset
                            // followed by one hex digit from nDataOff2. For example, offsets 12
                            // and 10 give "012A".
                            if (item.nNumber == 1 && item.nDataType == 1)   //1Wbit
                            {
                                s += "WCS";
                                s += sMewDataType[item.nDataType];
                                s += item.nDataOff.ToString("D3");
                                s += item.nDataOff2.ToString("X1");
                            }
                            else
                            {
                                s += "WCC";
                                s += sMewDataType[item.nDataType];
                                s += item.nDataOff.ToString("D4");
                                s += (item.nDataOff + nNumber - 1).ToString("D4");
                            }
                            // The expected reply code is "WC" for both the "WCS" and the "WCC"
                            // forms.
                            srcv += "WC";
                            break;
                        case 4:
                        case 5:
                        case 6:
                            s += "WD";
                            srcv += "WD";
                            s += sMewDataType[item.nDataType];
                            s += item.nDataOff.ToString("D5");
                            s += (item.nDataOff + nNumber - 1).ToString("D5");
                            break;
                    }
                }
                else if (m_ComItem.nMode == 2)
                {
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                nLen = (item.nNumber + 7) / 8;
                                nNumber = (item.nNumber + 15) / 16;
                            }
                            else
                            {
                                nLen = item.nNumber * 2;
                                nNumber = item.nNumber;
                            }
                            break;
                        case 1:
                            nLen = item.nNumber * 2;
                            nNumber = item.nNumber;
                            break;
                        case 2:
                            nLen = item.nNumber * 4;
                            nNumber = item.nNumber * 2;
                            break;
                    }
                    nLen *= 2;
                    switch (item.nDataType)
                    {
                        case 0:
                        case 1:
                        case 2:
                            if (item.nNumber == 1 && item.nDataType == 1)   //1Wbit
                            {
                                s += "WCS";
                                s += sMewDataType[item.nDataType];
                                s += item.nDataOff.ToString("D3");
                                s += item.nDataOff2.ToString("X1");
                            }
                            else
                            {
                                s += "WCC";
                                s += sMewDataType[item.nDataType];
                                s += item.nDataOff.ToString("D4");
                                s += (item.nDataOff + nNumber - 1).ToString("D4");
                            }
                            srcv += "WC";
                            break;
                        case 3:
                        case 4:
                        case 5:
                            s += "WD";
                            srcv += "WD";
                            s += sMewDataType[item.nDataType];
                            s += item.nDataOff.ToString("D5");
                            s += (item.nDataOff + nNumber - 1).ToString("D5");
                            break;
                    }
                }
                else
                {
                    // Modes other than 1 and 2 size by nDataType and address by the destination
                    // type and offset. In those modes nDesOff2 supplies the single-bit digit.
                    switch (item.nDataType)
                    {
                        case 0:
                        case 2:
                            nLen = item.nNumber * 2;
                            nLen *= 2;
                            nNumber = item.nNumber;
                            break;
                        case 1:
                            nLen = (item.nNumber + 7) / 8;
                            nNumber = (item.nNumber + 15) / 16;
                            break;
                    }
                    switch (item.nDesType)
                    {
                        case 0:
                        case 1:
                        case 2:
                            if (item.nNumber == 1 && item.nDataType == 1)   //1Wbit
                            {
                                s += "WCS";
                                s += sMewDataType[item.nDesType + 1];
                                s += item.nDesOff.ToString("D3");
                                s += item.nDesOff2.ToString("X1");
                            }
                            else
                            {
                                s += "WCC";
                                s += sMewDataType[item.nDesType + 1];
                                s += item.nDesOff.ToString("D4");
                                s += (item.nDesOff + nNumber - 1).ToString("D4");
                            }
                            srcv += "WC";
                            break;
                        case 3:
                        case 4:
                        case 5:
                            s += "WD";
                            srcv += "WD";
                            s += sMewDataType[item.nDesType + 1];
                            s += item.nDesOff.ToString("D5");
                            s += (item.nDesOff + nNumber - 1).ToString("D5");
                            break;
                    }
                }
            }
            // The trailing empty labels make the split array longer than the labelled header, so
            // the loop below finds a label for every header byte.
            ssend += ",,,,,,,,,,,,,,";
            sDataTop = ssend.Split(',');
            // The header strings are literal ASCII text, so each character becomes one byte entry.
            strdataBytes = System.Text.Encoding.ASCII.GetBytes(s);
            strRcvDataBytes = System.Text.Encoding.ASCII.GetBytes(srcv);
            // i1 and i2 are stamped on every payload entry. Status 1 in mode 0, or status 0 in
            // mode 1, uses the data type and offset. Every other combination uses the destination
            // pair.
            if ((item.nStatus == 1 && m_ComItem.nMode == 0) || (item.nStatus == 0 && m_ComItem.nMode == 1))
            {
                i1 = item.nDataType;
                i2 = item.nDataOff;
            }
            else
            {
                i1 = item.nDesType;
                i2 = item.nDesOff;
            }
            // nCopyFlags is set to 1 right here, so the payload block below always runs.
            item.nCopyFlags = 1;
            nAttrNum = 0;
            nRcvAttrNum = 0;
            item.sDataTop = "";
            item.nDataTopLen = strdataBytes.Length;
            // Each header byte becomes a compared entry whose value is two hex digits.
            // item.sDataTop collects those digits with no separators.
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                Temp = new DataInfo();
                Temp.nFrameSource = m_nType;
                Temp.nFrameNum = item.nFrameNum;
                Temp.nFrameType = 0;
                Temp.nFunc = 0;
                Temp.nAttrNum = nAttrNum;
                Temp.nCMPflag = 1;
                Temp.sDataValue = strdataBytes[i].ToString("X2");
                item.sDataTop += Temp.sDataValue;
                Temp.sNote = sDataTop[i];
                m_SendAttrList.Add(Temp);
                nAttrNum++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = strRcvDataBytes.Length;
            // The receive header is built the same way, but item.sRcvDataTop gets a space after
            // each two-digit byte.
            for (int i = 0; i < item.nRcvDataTopLen; i++)
            {
                RcvTemp = new DataInfo();
                RcvTemp.nFrameSource = m_nType;
                RcvTemp.nFrameNum = item.nFrameNum;
                RcvTemp.nFunc = 1;
                RcvTemp.nFrameType = 0;
                RcvTemp.nAttrNum = nRcvAttrNum;
                RcvTemp.nCMPflag = 1;
                s = strRcvDataBytes[i].ToString("X2");
                item.sRcvDataTop = item.sRcvDataTop + s + " ";
                RcvTemp.sDataValue = strRcvDataBytes[i].ToString("X2");
                RcvTemp.sNote = sRcvDataTop[i];
                m_RcvAttrList.Add(RcvTemp);
                nRcvAttrNum++;
            }
            // Payload placeholders go to the send list for status 1 and to the receive list
            // otherwise. All of them share nStartAttrNum, the index of the first one, and nByteLen
            // = nLen. For example, a 15-byte header with nLen 12 gives entries 15–26, each with
            // start 15.
            if (item.nCopyFlags == 1)
            {
                if (item.nStatus == 1)
                {
                    nStartAttrNum = nAttrNum;
                    for (int i = 0; i < nLen; i++)
                    {
                        Temp = new DataInfo();
                        Temp.nFrameNum = item.nFrameNum;
                        Temp.nFrameSource = m_nType;
                        Temp.nAttrNum = nAttrNum;
                        Temp.nStartAttrNum = nStartAttrNum;
                        Temp.nFrameType = 1;
                        Temp.nFunc = 0;
                        Temp.nDataType = i1;
                        Temp.nDataOff = i2;
                        Temp.nNumber = item.nNumber;
                        Temp.nByteLen = nLen;
                        m_SendAttrList.Add(Temp);
                        nAttrNum++;
                    }
                }
                else
                {
                    nStartAttrNum = nRcvAttrNum;
                    for (int i = 0; i < nLen; i++)
                    {
                        RcvTemp = new DataInfo();
                        RcvTemp.nFrameNum = item.nFrameNum;
                        RcvTemp.nFrameSource = m_nType;
                        RcvTemp.nAttrNum = nRcvAttrNum;
                        RcvTemp.nStartAttrNum = nStartAttrNum;
                        RcvTemp.nFrameType = 1;
                        RcvTemp.nFunc = 1;
                        RcvTemp.nDataType = i1;
                        RcvTemp.nDataOff = i2;
                        RcvTemp.nNumber = item.nNumber;
                        RcvTemp.nByteLen = nLen;
                        m_RcvAttrList.Add(RcvTemp);
                        nRcvAttrNum++;
                    }
                }
            }
            // The check range runs from 0 to the last entry added so far, covering the header plus
            // any payload. nECCPos is the next index. Both values must be taken before the check
            // entries are appended.
            item.nECCType = 4;
            item.nECCStart = 0;
            item.nECCEnd = nAttrNum - 1;
            item.nECCPos = nAttrNum;
            nStartAttrNum = nAttrNum;
            if (item.nECCType > 0)
            {
                // Two check entries of type 2 follow, each carrying the check type and range so
                // that the check bytes can be filled in from that span.
                for (int i = 0; i < 2; i++)
                {
                    Temp = new DataInfo();
                    Temp.nFrameSource = m_nType;
                    Temp.nFrameNum = item.nFrameNum;
                    Temp.nAttrNum = nAttrNum;
                    Temp.nStartAttrNum = nStartAttrNum;
                    Temp.nFrameType = 2;
                    Temp.nFunc = 0;
                    Temp.nECCType = item.nECCType;
                    Temp.nECCStart = item.nECCStart;
                    Temp.nECCEnd = item.nECCEnd;
                    Temp.nByteLen = 2;
                    m_SendAttrList.Add(Temp);
                    nAttrNum++;
                }
            }
            // The receive side gets its own check range over everything already in the receive
            // template, again followed by two check entries.
            item.nRcvECCType = 4;
            item.nRcvECCStart = 0;
            item.nRcvECCEnd = nRcvAttrNum - 1;
            item.nRcvECCPos = nRcvAttrNum;
            nStartAttrNum = nRcvAttrNum;
            for (int i = 0; i < 2; i++)
            {
                RcvTemp = new DataInfo();
                RcvTemp.nFrameSource = m_nType;
                RcvTemp.nFrameNum = item.nFrameNum;
                RcvTemp.nAttrNum = nRcvAttrNum;
                RcvTemp.nStartAttrNum = nStartAttrNum;
                RcvTemp.nFrameType = 2;
                RcvTemp.nFunc = 1;
                RcvTemp.nECCType = item.nRcvECCType;
                RcvTemp.nECCStart = item.nRcvECCStart;
                RcvTemp.nECCEnd = item.nRcvECCEnd;
                RcvTemp.nByteLen = 2;
                m_RcvAttrList.Add(RcvTemp);
                nRcvAttrNum++;
            }

            // There are labels for up to two terminator bytes, and the receive terminator reuses
            // them.
            sDataEnd[0] = "终止符";
            sDataEnd[1] = "终止符";
            // The terminator text is encoded before item.sDataEnd is overwritten with its hex
            // form. "\r" gives one entry, "0D".
            strDataEndBytes = System.Text.Encoding.ASCII.GetBytes(item.sDataEnd);
            item.sDataEnd = "";
            item.nDataEndLen = strDataEndBytes.Length;
            for (int i = 0; i < item.nDataEndLen; i++)
            {
                Temp = new DataInfo();
                Temp.nFrameSource = m_nType;
                Temp.nFrameNum = item.nFrameNum;
                Temp.nAttrNum = nAttrNum;
                Temp.nFrameType = 0;
                Temp.nFunc = 0;
                s = strDataEndBytes[i].ToString("X2");
                item.sDataEnd += s;
                Temp.sDataValue = s;
                Temp.sNote = sDataEnd[i];
                m_SendAttrList.Add(Temp);
                nAttrNum++;
            }

            // The receive terminator follows the same steps, and item.sRcvDataEnd also ends up as
            // hex text.
            strDataEndBytes = System.Text.Encoding.ASCII.GetBytes(item.sRcvDataEnd);
            item.sRcvDataEnd = "";
            item.nRcvDataEndLen = strDataEndBytes.Length;
            for (int i = 0; i < strDataEndBytes.Length; i++)
            {
                RcvTemp = new DataInfo();
                RcvTemp.nFrameSource = m_nType;
                RcvTemp.nFrameNum = item.nFrameNum;
                RcvTemp.nAttrNum = nRcvAttrNum;
                RcvTemp.nFrameType = 0;
                RcvTemp.nFunc = 1;
                s = strDataEndBytes[i].ToString("X2");
                item.sRcvDataEnd += s;
                RcvTemp.sDataValue = s;
                RcvTemp.sNote = sDataEnd[i];
                m_RcvAttrList.Add(RcvTemp);
                nRcvAttrNum++;
            }
        }
        /// <summary>
        /// Builds frames from hex text instead of ASCII. It clears both lists first, so attribute
        /// numbers match list positions.
        /// </summary>
        public void UpdateES660Protocol(FrameDataItem item)
        {
            int nLen = 0;
            int nAttrNum = 0;
            int nStartAttrNum = 0;
            int nRcvAttrNum = 0;
            int i1, i2;
            string s;
            string ssend, srcv;
            // The send labels cover 14 header bytes: 3 prefix, a code and 2 bytes, a code and 2
            // bytes, 3 address and 2 format. The receive labels cover 15 prefix bytes plus two
            // code-and-length groups, 21 in all.
            ssend = "前缀,前缀,前缀,功能码1,数据位1,数据位1,功能码2,数据位2,数据位2,地址,地址,地址,格式码,格式码,,,,,,";
            srcv = "前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,前缀,功能码1,数据位1,数据位1,功能码2,数据位2,数据位2,,,,,,";
            string[] sDataEnd = new string[50];
            string[] sDataTop = ssend.Split(',');
            string[] sRcvDataTop = srcv.Split(',');
            DataInfo Temp = new DataInfo();
            DataInfo RcvTemp = new DataInfo();

            m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();

            sDataEnd[0] = "后缀";
            sDataEnd[1] = "后缀";
            // The fixed send prefix is written as hex digits, two per byte, and is not encoded
            // from characters.
            s = "263C3E";
            srcv = "26 3C 3E 7E 00 06 4F 4B 31 45 0D 0A263C3E";
            item.sDataEnd = item.sRcvDataEnd = "0D0A";
            s += "71000C";
            srcv += "71";
            // nLen is the payload byte count, and it is not doubled in this method. Destination
            // type 0 gives 1 byte for a single bit and otherwise rounds up to bytes: 10 bits give
            // 2. A non-zero nCloudType gives two bytes per unit, type 1 two bytes per unit, and
            // type 2 four.
            switch (item.nDesType)
            {
                case 0:
                    // nCloudType is read from the shared m_nCurDataItem, not from item.
                    if (m_nCurDataItem.nCloudType == 0)
                    {
                        if (item.nNumber == 1)
                        {
                            nLen = item.nNumber;
                        }
                        else
                        {
                            nLen = (item.nNumber + 7) / 8;
                        }
                    }
                    else
                    {
                        nLen = item.nNumber * 2;
                    }
                    break;
                case 1:
                    nLen = item.nNumber * 2;
                    break;
                case 2:
                    nLen = item.nNumber * 4;
                    break;
            }
            // The reply's first length field is 7 plus nLen as four hex digits. For example, nLen
            // 4 gives "000B".
            srcv += (7 + nLen).ToString("X4");
            // Each case appends a code, "0005", a six-digit hex address from a base plus the
            // offset, and a four-digit format code chosen by offset. A value outside 0–8 adds none
            // of these.
            switch (item.nDataType)
            {
                case 0:
                    // The address is scaled by two. For example, offset 5 gives 0x8002 + 10 =
                    // 0x800C, written "00800C".
                    i1 = 0x8002 + item.nDataOff * 2;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    switch (item.nDataOff)
                    {
                        case 13:
                        case 14:
                        case 27:
                        case 71:
                            s += "01CC";
                            break;
                        default:
                            s += "01CB";
                            break;
                    }
                    srcv += "44";
                    break;
                case 1:
                    // This type uses a stride of four. For example, offset 2 gives 0x8328, written
                    // "008328".
                    i1 = 0x8320 + item.nDataOff * 4;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    switch (item.nDataOff)
                    {
                        case 5:
                        case 7:
                        case 9:
                            s += "0380";
                            break;
                        case 6:
                            s += "037D";
                            break;
                        default:
                            s += "037A";
                            break;
                    }
                    srcv += "44";
                    break;
                case 2:
                    i1 = 0x8604 + item.nDataOff * 2;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    // Here the format code is picked by offset range rather than by listed
                    // offsets.
                    if (item.nDataOff < 40)
                        s += "0118";
                    else if (item.nDataOff < 80)
                        s += "0122";
                    else if (item.nDataOff < 98)
                        s += "012C";
                    else
                        s += "0136";
                    srcv += "44";
                    break;
                case 3:
                    i1 = 0x8744 + item.nDataOff * 2;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    if (item.nDataOff < 16)
                        s += "0140";
                    else
                        s += "014A";
                    srcv += "44";
                    break;
                case 4:
                    i1 = 0x87E4 + item.nDataOff * 2;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    if (item.nDataOff < 80)
                        s += "0154";
                    else if (item.nDataOff < 240)
                        s += "015E";
                    else
                        s += "0172";
                    srcv += "44";
                    break;
                case 5:
                    i1 = 0x8B04 + item.nDataOff * 2;
                    s += "44";
                    s += "0005";
                    s += i1.ToString("X6");
                    switch (item.nDataOff)
                    {
                        case 17:
                        case 51:
                        case 52:
                            s += "01B6";
                            break;
                        case 18:
                            s += "01AA";
                            break;
                        case 26:
                            s += "01AC";
                            break;
                        default:
                            s += "01A4";
                            break;
                    }
                    srcv += "44";
                    break;
                case 6:
                    // Types 6–8 use code "43" and add the offset unscaled. For example, offset 10
                    // gives 0xAA, written "0000AA".
                    i1 = 0xA0 + item.nDataOff;
                    s += "43";
                    s += "0005";
                    s += i1.ToString("X6");
                    switch (item.nDataOff)
                    {
                        case 26:
                        case 28:
                        case 142:
                        case 392:
                            s += "01CC";
                            break;
                        default:
                            s += "01CB";
                            break;
                    }
                    srcv += "43";
                    break;
                case 7:
                    i1 = 0x230 + item.nDataOff;
                    s += "43";
                    s += "0005";
                    s += i1.ToString("X6");
                    s += "037A";
                    srcv += "43";
                    break;
                case 8:
                    i1 = 0x30 + item.nDataOff;
                    s += "43";
                    s += "0005";
                    s += i1.ToString("X6");
                    s += "01B3";
                    srcv += "43";
                    break;
            }
            // The second reply length field is nLen alone as four hex digits.
            srcv += nLen.ToString("X4");
            // Removing spaces keeps every two-character slice aligned to one byte.
            s = s.Replace(" ", "");
            srcv = srcv.Replace(" ", "");
            if ((item.nStatus == 1 && m_ComItem.nMode == 0) || (item.nStatus == 0 && m_ComItem.nMode == 1))
            {
                i1 = item.nDataType;
                i2 = item.nDataOff;
            }
            else
            {
                i1 = item.nDesType;
                i2 = item.nDesOff;
            }
            item.nCopyFlags = 1;
            nAttrNum = 0;
            nRcvAttrNum = 0;
            item.sDataTop = "";
            // The byte count is half the hex length. The 28 digits built above give 14 entries,
            // one for each of the 14 send labels.
            item.nDataTopLen = s.Length / 2;
            for (int i = 0; i < item.nDataTopLen; i++)
            {
                Temp = new DataInfo();
                Temp.nFrameSource = m_nType;
                Temp.nFrameNum = item.nFrameNum;
                Temp.nFrameType = 0;
                Temp.nFunc = 0;
                Temp.nAttrNum = nAttrNum;
                Temp.nCMPflag = 1;
                Temp.sDataValue = s.Substring(i * 2, 2).Trim();
                item.sDataTop += Temp.sDataValue;
                Temp.sNote = sDataTop[i];
                m_SendAttrList.Add(Temp);
                nAttrNum++;
            }
            item.sRcvDataTop = "";
            item.nRcvDataTopLen = srcv.Length / 2;
            for (int i = 0; i < item.nRcvDataTopLen; i++)
            {
                RcvTemp = new DataInfo();
                RcvTemp.nFrameSource = m_nType;
                RcvTemp.nFrameNum = item.nFrameNum;
                RcvTemp.nFunc = 1;
                RcvTemp.nFrameType = 0;
                RcvTemp.nAttrNum = nRcvAttrNum;
                RcvTemp.nCMPflag = 1;
                RcvTemp.sDataValue = srcv.Substring(i * 2, 2).Trim();
                item.sRcvDataTop = item.sRcvDataTop + RcvTemp.sDataValue;
                RcvTemp.sNote = sRcvDataTop[i];
                m_RcvAttrList.Add(RcvTemp);
                nRcvAttrNum++;
            }
            if (item.nCopyFlags == 1)
            {
                if (m_nCurDataItem.nStatus == 1)
                {
                    nStartAttrNum = nAttrNum;
                    for (int i = 0; i < nLen; i++)
                    {
                        Temp = new DataInfo();
                        Temp.nFrameNum = item.nFrameNum;
                        Temp.nFrameSource = m_nType;
                        Temp.nAttrNum = nAttrNum;
                        Temp.nStartAttrNum = nStartAttrNum;
                        Temp.nFrameType = 1;
                        Temp.nFunc = 0;
                        Temp.nDataType = i1;
                        Temp.nDataOff = i2;
                        Temp.nNumber = item.nNumber;
                        Temp.nByteLen = nLen;
                        m_SendAttrList.Add(Temp);
                        nAttrNum++;
                    }
                }
                else
                {
                    nStartAttrNum = nRcvAttrNum;
                    for (int i = 0; i < nLen; i++)
                    {
                        RcvTemp = new DataInfo();
                        RcvTemp.nFrameNum = item.nFrameNum;
                        RcvTemp.nFrameSource = m_nType;
                        RcvTemp.nAttrNum = nRcvAttrNum;
                        RcvTemp.nStartAttrNum = nStartAttrNum;
                        RcvTemp.nFrameType = 1;
                        RcvTemp.nFunc = 1;
                        RcvTemp.nDataType = i1;
                        RcvTemp.nDataOff = i2;
                        RcvTemp.nNumber = item.nNumber;
                        RcvTemp.nByteLen = nLen;
                        m_RcvAttrList.Add(RcvTemp);
                        nRcvAttrNum++;
                    }
                }
            }
            // The send check type is 6, starting at entry 3, which skips the 3-byte prefix. The
            // check range ends at the last entry added before the check bytes.
            item.nECCType = 6;
            item.nECCStart = 3;
            if (item.nECCType > 0)
            {
                item.nECCEnd = nAttrNum - 1;
                item.nECCPos = nAttrNum;
                nStartAttrNum = nAttrNum;
                for (int i = 0; i < 2; i++)
                {
                    Temp = new DataInfo();
                    Temp.nFrameSource = m_nType;
                    Temp.nFrameNum = item.nFrameNum;
                    Temp.nAttrNum = nAttrNum;
                    Temp.nStartAttrNum = nStartAttrNum;
                    Temp.nFrameType = 2;
                    Temp.nFunc = 0;
                    Temp.nECCType = item.nECCType;
                    Temp.nECCStart = item.nECCStart;
                    Temp.nECCEnd = item.nECCEnd;
                    Temp.nByteLen = 2;
                    m_SendAttrList.Add(Temp);
                    nAttrNum++;
                }
            }
            // The receive check type is 5, starting at entry 15, which skips the 15-byte fixed
            // reply prefix.
            item.nRcvECCType = 5;
            item.nRcvECCStart = 15;
            if (item.nRcvECCType > 0)
            {
                item.nRcvECCEnd = nRcvAttrNum - 1;
                item.nRcvECCPos = nRcvAttrNum;
                nStartAttrNum = nRcvAttrNum;
                for (int i = 0; i < 2; i++)
                {
                    RcvTemp = new DataInfo();
                    RcvTemp.nFrameSource = m_nType;
                    RcvTemp.nFrameNum = item.nFrameNum;
                    RcvTemp.nAttrNum = nRcvAttrNum;
                    RcvTemp.nStartAttrNum = nStartAttrNum;
                    RcvTemp.nFrameType = 2;
                    RcvTemp.nFunc = 1;
                    RcvTemp.nECCType = item.nRcvECCType;
                    RcvTemp.nECCStart = item.nRcvECCStart;
                    RcvTemp.nECCEnd = item.nRcvECCEnd;
                    RcvTemp.nByteLen = 2;
                    m_RcvAttrList.Add(RcvTemp);
                    nRcvAttrNum++;
                }
            }

            item.nDataEndLen = item.sDataEnd.Length / 2;
            for (int i = 0; i < item.nDataEndLen; i++)
            {
                Temp = new DataInfo();
                Temp.nFrameSource = m_nType;
                Temp.nFrameNum = item.nFrameNum;
                Temp.nAttrNum = nAttrNum;
                Temp.nFrameType = 0;
                Temp.nFunc = 0;
                s = item.sDataEnd.Substring(i * 2, 2).Trim();
                Temp.sDataValue = s;
                Temp.sNote = sDataEnd[i];
                m_SendAttrList.Add(Temp);
                nAttrNum++;
            }

            // The receive terminator is the same "0D0A" and reuses the same labels.
            item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
            for (int i = 0; i < item.nRcvDataEndLen; i++)
            {
                RcvTemp = new DataInfo();
                RcvTemp.nFrameSource = m_nType;
                RcvTemp.nFrameNum = item.nFrameNum;
                RcvTemp.nAttrNum = nRcvAttrNum;
                RcvTemp.nFrameType = 0;
                RcvTemp.nFunc = 1;
                s = item.sRcvDataEnd.Substring(i * 2, 2).Trim();
                RcvTemp.sDataValue = s;
                RcvTemp.sNote = sDataEnd[i];
                m_RcvAttrList.Add(RcvTemp);
                nRcvAttrNum++;
            }
        }
    }
}
