/*
 * Builds the frame data used by the EBOX main window. It rebuilds the report configuration list
 * from the frame lists of types 1 to 5 and formats a report entry's addresses as multi-column
 * text. For a single frame, it expands a protocol template into per-byte send and receive
 * attribute lists. UpdateAutoAddProtocol writes into the shared static lists m_SendAttrList and
 * m_RcvAttrList, clearing them first, so each call replaces the previous frame's attributes.
 * UpdateFrameAddr renumbers nCurStep for the Com, Net and sync-source frames in one running
 * sequence. isNumberic checks that a string contains only the characters allowed for a given input
 * kind.
 */
using System.Text;
using System.Net.Sockets;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.IO.Ports;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Controls.Primitives;

namespace EBOX
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EBoxMainWindow : Window
    {
        /// <summary>
        /// Rebuilds m_ReportCfgData in three steps. It clears the list and runs the frame-data
        /// helpers, then reloads saved report data when m_nAllSortFlag is 1. It then appends one
        /// empty ReprotConfig for each qualifying frame of types 1 to 5 and passes the pre-append
        /// count to UpdateFrameDataReport.
        /// </summary>
        public static void UpdateReportType()
        {
            int nCount = 0;
            int nType = 0;
            ObservableCollection<FrameDataItem> dataLis = new ObservableCollection<FrameDataItem>();
            // Cleared first, so entries from an earlier call never survive into this one.
            m_ReportCfgData.Clear();
            CheckFreeFrameData();
            UpdataReadDataOff();
            if (m_nAllSortFlag == 1)
            {
                App.ReadReportData();
            }
            // Taken after the optional reload and before the loop below, which only appends, so
            // nCount is the index of the first config the loop adds.
            nCount = m_ReportCfgData.Count;
            //普通帧
            for (nType = 1; nType <= 5; nType++)
            {
                dataLis = GetDataItem(nType);
                for (int i = 0; i < dataLis.Count; i++)
                {
                    FrameDataItem item = dataLis[i];

                    // In all-sort mode, frames whose nSortFlag is 1 get no new config.
                    if (m_nAllSortFlag == 1 && item.nSortFlag == 1)
                    {

                        continue;
                       
                    }

                    //去除同步源帧和大地址
                    if ((item.nFrameFlags & 0xff) <= 1 && item.nHandFlags <= 0)
                    {
                        // Reached only when the low byte of nFrameFlags is 0 or 1 and nHandFlags
                        // is not positive. Flags 0x0101 still qualify because their low byte is 1,
                        // while 0x0002 is skipped.
                        var config = new ReprotConfig();
                        config.nComType = nType;
                        // Frame numbers are stored 1-based, so the first frame of a type is 1. The
                        // config starts with an empty address list.
                        config.nFrameNum = i + 1;
                        config.reportAddr = new ObservableCollection<ReprotAddr>();
                        //配置文件
                        m_ReportCfgData.Add(config);

                    }
                }
            }

            // Passes the index where the newly appended configs begin.
            UpdateFrameDataReport(nCount, 0);

        }

        /// <summary>
        /// Joins every address entry of a report config into cells of the form "&lt;source |
        /// destination | PLC&gt;", laid out nColNum cells per row. Returns null when reportAddr is
        /// empty, because sPlcAddr starts as null and the loop never runs.
        /// </summary>
        public static string GetAllPlcAddr(ReprotConfig iter)
        {
            int nColNum = 0;
            string sPlcAddr = null;


            // Columns per row grow with the entry count but are clamped to the range 4 to 6. For
            // example, 100 entries give 100/40 = 2, raised to 4; 200 give 5; 300 give 7, lowered
            // to 6.
            nColNum = iter.reportAddr.Count / 40;
            nColNum = nColNum > 6 ? 6 : nColNum;
            nColNum = nColNum < 4 ? 4 : nColNum;

            for (int i = 0; i < iter.reportAddr.Count; i++)
            {


                var item = iter.reportAddr[i];

                sPlcAddr += "<";

                // An empty or null part is dropped together with its separator. Source "A", an
                // empty destination and PLC "D100" give "<A | D100>". An entry with only a source
                // and a destination ends in " | " before the closing bracket.
                if (item.sSourceAdd != null && item.sSourceAdd != "")
                {
                    sPlcAddr += item.sSourceAdd + " | ";
                }

                if (item.sDesAddr != null && item.sDesAddr != "")
                {
                    sPlcAddr += item.sDesAddr + " | ";

                }

                if (item.sPLCAddr != null && item.sPLCAddr != "")
                {
                    sPlcAddr += item.sPLCAddr;
                }

                sPlcAddr += ">";

                // After every nColNum-th cell a line break starts the next row; otherwise four
                // spaces follow the cell. The last cell keeps its separator, so with 4 columns and
                // 4 entries the text ends in a newline.
                if ((i + 1) % nColNum == 0)
                {
                    sPlcAddr += "\n";
                }
                else
                {
                    sPlcAddr += "    ";
                }

            }


            return sPlcAddr;
        }


        /// <summary>
        /// Expands one frame into per-byte attributes. It picks the data set and the send and
        /// acknowledge templates from item.nStatus and nMode, then assembles each template's header
        /// fields as hex text in slot order. That text is converted to bytes: the characters
        /// themselves when DataFormat is 1, otherwise hex pairs. It then adds payload placeholders,
        /// end and reserved bytes, and checksum placeholders. nType is copied into every attribute
        /// as its frame source.
        /// </summary>
        public static void UpdateAutoAddProtocol(FrameDataItem item, ProInfo proInfo, int nType, int nMode)
        {
            int nLen = 0;
            int headIndex = 0;
            int bodyIndex = 0;
            int nHandType = 0;
            int nOwnAddr = 0;
            int nCnt = 0;
            int nStep = 0;
            int nEnd = 0;
            int nNum = 0;
            int nStartAttr = 0;
            // Running slot indexes into the send and acknowledge templates. They carry over from
            // the header loops through the payload to the tail loops, so all field offsets of a
            // template are counted on one scale.
            int nSendOff = 0;
            int nAckOff = 0;

            string sHeadAuto = "";
            string sBodyAuto = "";
            string sValue = "";

            byte[] headData = new byte[0];
            byte[] BodyData = new byte[0];
            byte[] retHeadData = new byte[0];
            byte[] retBodyData = new byte[0];
            byte[] endHeadData = new byte[0];
            byte[] endBodyData = new byte[0];
            DataInfo info = new DataInfo();
            DataInfo info1 = new DataInfo();
            ProDataSet proDataSet = new ProDataSet();
            ProDataSetInfo ProSendInfo = new ProDataSetInfo();
            ProDataSetInfo ProAckInfo = new ProDataSetInfo();


            // Both shared lists are emptied, so after the call they describe only this frame.
            m_SendAttrList.Clear();
            m_RcvAttrList.Clear();
            item.nDataFormat = proInfo.DataFormat;

            // nStatus 0 sends the address: a read by nDataType, or in mode 1 a write keyed by
            // nDesType. nStatus 1 sends data: a write keyed by nDesType, or in mode 1 a read by
            // nDataType. nHandType picks the Function code: 0 for every nStatus 0 frame, 1 for a
            // single-bit write and 2 otherwise.
            switch (item.nStatus)
            {
                case 0:
                    //读写地址发送
                    nHandType = 0;
                    if (nMode != 1)
                    {
                        proDataSet = proInfo.proDataInfo.proDataSet[item.nDataType];
                        ProSendInfo = proInfo.proSendReadInfo;
                        ProAckInfo = proInfo.proAckReadInfo;
                    }
                    else
                    {
                        proDataSet = proInfo.proDataInfo.proDataSet[item.nDesType];
                        //插入单个位
                        if ((item.nDataType == 1 && item.nNumber == 1))
                        {
                            ProSendInfo = proInfo.proSendWriteSingleInfo;
                            ProAckInfo = proInfo.proAckWriteSingleInfo;
                        }
                        else
                        {
                            ProSendInfo = proInfo.proSendWriteInfo;
                            ProAckInfo = proInfo.proAckWriteInfo;
                        }
                    }
                    // The decimal digits of nDataOff are reparsed in the data set's display base,
                    // so nDataOff 100 with DisFormat 16 gives 0x100 = 256. Convert.ToInt32 accepts
                    // only bases 2, 8, 10 and 16, and it throws FormatException for a digit
                    // outside the base, such as 9 in base 8.
                    nOwnAddr = System.Convert.ToInt32(item.nDataOff.ToString(), proDataSet.DisFormat);


                    // nLen is the payload length in bytes. Type 0 packs bits eight per byte when
                    // nCloudType is 0 (10 bits give (10+7)/8 = 2 bytes) and otherwise uses two
                    // bytes per item. Type 1 uses two bytes per item and type 2 four; any other
                    // type leaves nLen at 0.
                    switch (item.nDesType)
                    {
                        case 0:
                            if (item.nCloudType == 0)
                            {
                                nLen = (item.nNumber + 7) / 8;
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

                    // This value is replaced by 1 after the byte conversion, before nCopyFlags is
                    // tested.
                    item.nCopyFlags = ProAckInfo.DataFlag;

                    break;
                case 1:
                    //读写数据发送
                    if (nMode != 1)
                    {
                        proDataSet = proInfo.proDataInfo.proDataSet[item.nDesType];
                        //插入单个位
                        if ((item.nDataType == 1 && item.nNumber == 1))
                        {
                            ProSendInfo = proInfo.proSendWriteSingleInfo;
                            ProAckInfo = proInfo.proAckWriteSingleInfo;
                            nHandType = 1;
                        }
                        else
                        {
                            ProSendInfo = proInfo.proSendWriteInfo;
                            ProAckInfo = proInfo.proAckWriteInfo;
                            nHandType = 2;
                        }

                    }
                    else
                    {
                        proDataSet = proInfo.proDataInfo.proDataSet[item.nDataType];
                        ProSendInfo = proInfo.proSendReadInfo;
                        ProAckInfo = proInfo.proAckReadInfo;
                        nHandType = 2;
                    }

                    nOwnAddr = System.Convert.ToInt32(item.nDataOff.ToString(), proDataSet.DisFormat);

                    // For a data send, the length follows nDataType instead: type 1 is packed
                    // bits, and types 0 and 2 use two bytes per item.
                    switch (item.nDataType)
                    {
                        case 1:
                            nLen = (item.nNumber + 7) / 8;
                            break;
                        case 0:
                        case 2:
                            nLen = item.nNumber * 2;
                            break;
                    }

                    item.nCopyFlags = ProSendInfo.DataFlag;
                    break;
            }



            // Builds the send header as hex text, slot by slot. Each pass appends every enabled
            // field whose offset equals nSendOff, checking fields in a fixed order and advancing
            // the slot after each match, so offsets that ascend in that order fill in one pass.
            // With Station 0, Func 1, DataOff 2 and DataNumber 3, the first pass gives nCnt 4 and
            // three empty passes raise it to 7. A pass that matches nothing leaves nSendOff
            // unchanged, so no field beyond an offset gap is appended.
            for (; ; )
            {

                nStep = nCnt;
                if (ProSendInfo.StartFlag == 1 && ProSendInfo.StartOff == nSendOff)
                {
                    sHeadAuto += ProSendInfo.Start;
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.StationFlag == 1 && ProSendInfo.StationOff == nSendOff)
                {
                    // Numeric fields are written as upper-case hex padded to the template length,
                    // so station 1 with StationLen 2 gives "01". A wider value is not truncated:
                    // 0x1FF with length 2 gives "1FF".
                    sHeadAuto += item.nStation.ToString("X" + ProSendInfo.StationLen.ToString());
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.FuncFlag == 1 && ProSendInfo.FuncOff == nSendOff)
                {
                    // The function code for this request kind is masked to its low 32 bits before
                    // formatting.
                    sHeadAuto += (proDataSet.Function[nHandType] & 0XFFFFFFFF).ToString("X" + ProSendInfo.FuncLen.ToString());
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.DataTypeFlag == 1 && ProSendInfo.DataTypeOff == nSendOff)
                {
                    sHeadAuto += ProSendInfo.DataType;
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.DataOffFlag == 1 && ProSendInfo.DataOffOff == nSendOff)
                {
                    // The address is the data set's StartAddr plus the base-converted offset. For
                    // example, 0x4000 plus 256 with DataOffLen 4 gives "4100".
                    sHeadAuto += (proDataSet.StartAddr + nOwnAddr).ToString("X" + ProSendInfo.DataOffLen.ToString());
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.DataNumberFlag == 1 && ProSendInfo.DataNumberOff == nSendOff)
                {
                    sHeadAuto += item.nNumber.ToString("X" + ProSendInfo.DataNumberLen.ToString());
                    nSendOff++;
                    nCnt++;
                }

                if (ProSendInfo.DataByteFlag == 1 && ProSendInfo.DataByteOff == nSendOff)
                {
                    sHeadAuto += nLen.ToString("X" + ProSendInfo.DataByteLen.ToString());
                    nSendOff++;
                    nCnt++;
                }

                // A reserved field whose offset falls inside the header is emitted here and not
                // again in the tail loop, because by then nSendOff has moved past RetainOff.
                if (ProSendInfo.RetainFlag == 1 && ProSendInfo.RetainOff == nSendOff)
                {
                    sHeadAuto += ProSendInfo.Retain;
                    nSendOff++;
                    nCnt++;
                }

                // A pass that appended nothing still counts one step. With the cap of 7, this ends
                // the loop even when no field is enabled.
                if (nStep == nCnt)
                {
                    nCnt++;

                }

                if (nCnt >= 7)
                {
                    break;
                }

            }


            // The acknowledge header is built the same way from ProAckInfo on its own counter
            // nAckOff. It shares nHandType, nLen and the address with the send side.
            nStep = 0;
            nCnt = 0;

            for (; ; )
            {
                nStep = nCnt;
                if (ProAckInfo.StartFlag == 1 && ProAckInfo.StartOff == nAckOff)
                {
                    sBodyAuto += ProAckInfo.Start;
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.StationFlag == 1 && ProAckInfo.StationOff == nAckOff)
                {
                    sBodyAuto += item.nStation.ToString("X" + ProAckInfo.StationLen.ToString());
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.FuncFlag == 1 && ProAckInfo.FuncOff == nAckOff)
                {
                    sBodyAuto += (proDataSet.Function[nHandType] & 0XFFFFFFFF).ToString("X" + ProAckInfo.FuncLen.ToString());
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.DataTypeFlag == 1 && ProAckInfo.DataTypeOff == nAckOff)
                {
                    sBodyAuto += ProAckInfo.DataType;
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.DataOffFlag == 1 && ProAckInfo.DataOffOff == nAckOff)
                {
                    sBodyAuto += (proDataSet.StartAddr + nOwnAddr).ToString("X" + ProAckInfo.DataOffLen.ToString());
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.DataNumberFlag == 1 && ProAckInfo.DataNumberOff == nAckOff)
                {
                    sBodyAuto += item.nNumber.ToString("X" + ProAckInfo.DataNumberLen.ToString());
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.DataByteFlag == 1 && ProAckInfo.DataByteOff == nAckOff)
                {
                    sBodyAuto += nLen.ToString("X" + ProAckInfo.DataByteLen.ToString());
                    nAckOff++;
                    nCnt++;
                }

                if (ProAckInfo.RetainFlag == 1 && ProAckInfo.RetainOff == nAckOff)
                {
                    sBodyAuto += ProAckInfo.Retain;
                    nAckOff++;
                    nCnt++;
                }

                if (nStep == nCnt)
                {
                    nCnt++;
                }

                if (nCnt >= 7)
                {
                    break;
                }
            }

            // With DataFormat 1, the hex text itself is sent as ASCII, so "01" becomes the two
            // bytes 0x30 0x31 and each character is one header byte. Start, end and reserved
            // strings are taken as written.
            if (proInfo.DataFormat == 1)
            {
                headData = Encoding.ASCII.GetBytes(sHeadAuto);
                BodyData = Encoding.ASCII.GetBytes(sBodyAuto);

                if (ProSendInfo.EndFlag == 1)
                {
                    endHeadData = Encoding.ASCII.GetBytes(ProSendInfo.End);
                }

                if (ProAckInfo.EndFlag == 1)
                {
                    endBodyData = Encoding.ASCII.GetBytes(ProAckInfo.End);
                }

                if (ProSendInfo.RetainFlag == 1)
                {
                    retHeadData = Encoding.ASCII.GetBytes(ProSendInfo.Retain);
                }

                if (ProAckInfo.RetainFlag == 1)
                {
                    retBodyData = Encoding.ASCII.GetBytes(ProAckInfo.Retain);
                }

                // Each payload byte then travels as two hex characters, so nLen doubles. A
                // single-bit item (nDataType 1 and nNumber 1) keeps its length.
                if (item.nDataType != 1 || item.nNumber > 1)
                {
                    nLen = nLen * 2;
                }

            }
            else
            {
                // Otherwise the text is packed two characters per byte. Integer division drops a
                // trailing odd character, and spaces inside a pair are removed before parsing, so
                // "1 " parses as 0x01.
                headData = new byte[sHeadAuto.Length / 2];
                BodyData = new byte[sBodyAuto.Length / 2];
                for (int i = 0; i < headData.Length; i++)
                {
                    headData[i] = System.Convert.ToByte(sHeadAuto.Substring(i * 2, 2).Replace(" ", ""), 16);
                }

                for (int i = 0; i < BodyData.Length; i++)
                {
                    BodyData[i] = System.Convert.ToByte(sBodyAuto.Substring(i * 2, 2).Replace(" ", ""), 16);
                }

                if (ProSendInfo.EndFlag == 1)
                {
                    // End and reserved strings in the template are parsed as hex pairs in the same
                    // way.
                    endHeadData = new byte[ProSendInfo.End.Length / 2];
                    for (int i = 0; i < endHeadData.Length; i++)
                    {
                        endHeadData[i] = System.Convert.ToByte(ProSendInfo.End.Substring(i * 2, 2).Replace(" ", ""), 16);
                    }
                }

                if (ProAckInfo.EndFlag == 1)
                {
                    endBodyData = new byte[ProAckInfo.End.Length / 2];
                    for (int i = 0; i < endBodyData.Length; i++)
                    {
                        endBodyData[i] = System.Convert.ToByte(ProAckInfo.End.Substring(i * 2, 2).Replace(" ", ""), 16);
                    }
                }



                if (ProSendInfo.RetainFlag == 1)
                {
                    retHeadData = new byte[ProSendInfo.Retain.Length / 2];
                    for (int i = 0; i < retHeadData.Length; i++)
                    {
                        retHeadData[i] = System.Convert.ToByte(ProSendInfo.Retain.Substring(i * 2, 2).Replace(" ", ""), 16);
                    }
                }

                if (ProAckInfo.RetainFlag == 1)
                {
                    retBodyData = new byte[ProAckInfo.Retain.Length / 2];
                    for (int i = 0; i < retBodyData.Length; i++)
                    {
                        retBodyData[i] = System.Convert.ToByte(ProAckInfo.Retain.Substring(i * 2, 2).Replace(" ", ""), 16);
                    }
                }

            }
            item.nCopyFlags = 1;

            // The payload refers to the data side (nDataType and the raw nDataOff) for a data send
            // in mode 0 or an address send in mode 1, and to the destination side otherwise. Here
            // nOwnAddr takes the raw offset, without the base conversion applied above.
            if (item.nStatus == 1 && nMode == 0 || item.nStatus == 0 && nMode == 1)
            {
                nNum = item.nDataType;
                nOwnAddr = item.nDataOff;
            }
            else
            {
                nNum = item.nDesType;
                nOwnAddr = item.nDesOff;
            }



            headIndex = 0;
            bodyIndex = 0;

            // Every header byte becomes one fixed attribute (nFrameType 0, nFunc 0) holding its
            // hex value and its position as nAttrNum. When the template has a note for that
            // position, the attribute also gets it from sNote. sDataTop collects the same hex with
            // no spaces.
            item.sDataTop = "";
            item.nDataTopLen = headData.Length;
            for (int i = 0; i < headData.Length; i++)
            {
                info = new DataInfo();
                info.nFrameSource = nType;
                info.nFrameNum = item.nFrameNum;
                info.nFrameType = 0;
                info.nFunc = 0;
                info.nAttrNum = headIndex;
                info.sDataValue = headData[i].ToString("X2");
                item.sDataTop += info.sDataValue;


                if (i < ProSendInfo.sNote.Length)
                {
                    info.sNote = ProSendInfo.sNote[i];
                }
                m_SendAttrList.Add(info);
                headIndex++;
            }

            item.sRcvDataTop = "";
            item.nRcvDataTopLen = BodyData.Length;

            // Acknowledge header bytes are recorded the same way, with nFunc 1 and nCMPflag 1, and
            // their hex is collected in sRcvDataTop.
            for (int i = 0; i < BodyData.Length; i++)
            {
                info1 = new DataInfo();
                info1.nFrameSource = nType;
                info1.nFrameNum = item.nFrameNum;
                info1.nFunc = 1;
                info1.nFrameType = 0;
                info1.nAttrNum = bodyIndex;
                info1.nCMPflag = 1;
                sValue = BodyData[i].ToString("X2");
                item.sRcvDataTop += sValue;
                info1.sDataValue = BodyData[i].ToString("X2");


                if (i < ProAckInfo.sNote.Length)
                {
                    info1.sNote = ProAckInfo.sNote[i];
                }
                m_RcvAttrList.Add(info1);
                bodyIndex++;
            }




            // nCopyFlags was set to 1 above, so a payload block is always added: to the send list
            // when nStatus is 1, otherwise to the receive list. It reserves nLen placeholders
            // (nFrameType 1) that share nStartAttrNum and nByteLen. For example, 4 items of type 0
            // in ASCII give 4*2*2 = 16 placeholders.
            if (item.nCopyFlags == 1)
            {
                if (item.nStatus == 1)
                {

                    nStartAttr = headIndex;
                    for (int i = 0; i < nLen; i++)
                    {
                        info = new DataInfo();
                        info.nFrameNum = item.nFrameNum;
                        info.nFrameSource = nType;
                        info.nAttrNum = headIndex;
                        info.nStartAttrNum = nStartAttr;
                        info.nFrameType = 1;
                        info.nFunc = 0;
                        info.nDataType = nNum;
                        info.nDataOff = nOwnAddr;
                        info.nNumber = item.nNumber;
                        info.nByteLen = nLen;
                        m_SendAttrList.Add(info);
                        headIndex++;
                    }

                    // The payload takes one template slot, so end, reserved and checksum offsets
                    // are counted after it.
                    nSendOff++;

                }
                else
                {
                    nStartAttr = bodyIndex;
                    for (int i = 0; i < nLen; i++)
                    {
                        info1 = new DataInfo();
                        info1.nFrameNum = item.nFrameNum;
                        info1.nFrameSource = nType;
                        info1.nAttrNum = bodyIndex;
                        info1.nStartAttrNum = nStartAttr;
                        info1.nFrameType = 1;
                        info1.nFunc = 1;
                        info1.nDataType = nNum;
                        info1.nDataOff = nOwnAddr;
                        info1.nNumber = item.nNumber;
                        info1.nByteLen = nLen;

                        m_RcvAttrList.Add(info1);
                        bodyIndex++;
                    }

                    // Likewise, the payload takes one acknowledge slot.
                    nAckOff++;

                }

            }


            // Appends the send tail by the same slot rule, checking the end, reserved and checksum
            // fields in that order and stopping at nCnt 3. If nSendOff is 5 after the payload,
            // with CRC at 5 and End at 6, the first pass adds the checksum, the second the end
            // bytes, and an empty third pass ends the loop.
            item.sDataEnd = "";
            item.sRcvDataEnd = "";
            nCnt = 0;

            for (; ; )
            {

                nStep = nCnt;

                if (ProSendInfo.EndOff == nSendOff && ProSendInfo.EndFlag == 1)
                {

                    item.sDataEnd = "";
                    // Unlike sDataTop, sDataEnd puts a space after every byte, so two end bytes
                    // yield text such as "AB CD ".
                    item.nDataEndLen = endHeadData.Length;
                    for (int i = 0; i < endHeadData.Length; i++)
                    {
                        info = new DataInfo();
                        info.nFrameSource = nType;
                        info.nFrameNum = item.nFrameNum;
                        info.nAttrNum = headIndex;
                        info.nFrameType = 0;
                        info.nFunc = 0;
                        sValue = endHeadData[i].ToString("X2");
                        item.sDataEnd += sValue + " ";
                        info.sDataValue = sValue;

                        m_SendAttrList.Add(info);
                        headIndex++;
                    }
                    nCnt++;
                    nSendOff++;
                }

                //保留域
                if (ProSendInfo.RetainOff == nSendOff && ProSendInfo.RetainFlag == 1)
                {

                    // sDataEnd and nDataEndLen are reset here, so when both end and reserved bytes
                    // are emitted they describe only the group written last.
                    item.sDataEnd = "";
                    item.nDataEndLen = retHeadData.Length;
                    for (int i = 0; i < retHeadData.Length; i++)
                    {
                        info = new DataInfo();
                        info.nFrameSource = nType;
                        info.nFrameNum = item.nFrameNum;
                        info.nAttrNum = headIndex;
                        info.nFrameType = 0;
                        info.nFunc = 0;
                        sValue = retHeadData[i].ToString("X2");
                        item.sDataEnd += sValue + " ";
                        info.sDataValue = sValue;

                        m_SendAttrList.Add(info);
                        headIndex++;
                    }
                    nCnt++;
                    nSendOff++;
                }

                //校验
                if (ProSendInfo.CrcOff == nSendOff && ProSendInfo.CrcFlag == 1)
                {
                    // The checksum range runs from the template's CrcStart to the last attribute
                    // added so far, and the checksum sits at the next index.
                    item.nECCType = ProSendInfo.CrcType;
                    item.nECCStart = ProSendInfo.CrcStart;
                    item.nECCEnd = headIndex - 1;
                    item.nECCPos = headIndex;
                    nStartAttr = headIndex;

                    // Checksum width in bytes by CrcType: types 1, 3 and 4 use one byte, types 2
                    // and 5 use two, and any other type uses none. In ASCII format each byte is
                    // two characters, so a two-byte checksum reserves four attributes.
                    nEnd = 0;
                    switch (item.nECCType)
                    {
                        case 1:
                        case 3:
                        case 4:
                            nEnd = 1;
                            break;
                        case 2:
                        case 5:
                            nEnd = 2;
                            break;

                    }

                    if (item.nDataFormat == 1)
                    {
                        nEnd *= 2;
                    }

                    // Each checksum placeholder (nFrameType 2) repeats the type, the range, the
                    // first placeholder index and the total width.
                    for (int i = 0; i < nEnd; i++)
                    {
                        info = new DataInfo();
                        info.nFrameSource = nType;
                        info.nFrameNum = item.nFrameNum;
                        info.nAttrNum = headIndex;

                        info.nStartAttrNum = nStartAttr;
                        info.nFrameType = 2;
                        info.nFunc = 0;
                        info.nECCType = item.nECCType;
                        info.nECCStart = item.nECCStart;
                        info.nECCEnd = item.nECCEnd;
                        info.nByteLen = nEnd;
                        m_SendAttrList.Add(info);
                        headIndex++;
                    }
                    nCnt++;
                    nSendOff++;
                }

                if (nStep == nCnt)
                {
                    nCnt++;
                }

                if (nCnt >= 3)
                {
                    break;
                }

            }



            //发送和接收的第二列
            nCnt = 0;

            // The acknowledge tail follows the same slot rules on nAckOff. It must run after the
            // send tail, because its checksum width reuses nEnd from there.
            for (; ; )
            {

                nStep = nCnt;

                //结束
                if (ProAckInfo.EndOff == nAckOff && ProAckInfo.EndFlag == 1)
                {

                    item.sRcvDataEnd = "";
                    item.nRcvDataEndLen = endBodyData.Length;
                    for (int i = 0; i < endBodyData.Length; i++)
                    {
                        info1 = new DataInfo();
                        info1.nFrameSource = nType;
                        info1.nFrameNum = item.nFrameNum;
                        info1.nAttrNum = bodyIndex;
                        info1.nFrameType = 0;
                        info1.nFunc = 1;
                        sValue = endBodyData[i].ToString("X2");
                        item.sRcvDataEnd += sValue + " ";
                        info1.sDataValue = sValue;

                        m_RcvAttrList.Add(info1);
                        bodyIndex++;
                    }
                    nCnt++;
                    nAckOff++;
                }
                if (ProAckInfo.RetainOff == nAckOff && ProAckInfo.RetainFlag == 1)
                {

                    item.sRcvDataEnd = "";
                    item.nRcvDataEndLen = retBodyData.Length;
                    for (int i = 0; i < retBodyData.Length; i++)
                    {
                        info1 = new DataInfo();
                        info1.nFrameSource = nType;
                        info1.nFrameNum = item.nFrameNum;
                        info1.nAttrNum = bodyIndex;
                        info1.nFrameType = 0;
                        info1.nFunc = 1;
                        sValue = retBodyData[i].ToString("X2");
                        item.sRcvDataEnd += sValue + " ";
                        info1.sDataValue = sValue;

                        m_RcvAttrList.Add(info1);
                        bodyIndex++;
                    }
                    nCnt++;
                    nAckOff++;
                }

                if (ProAckInfo.CrcOff == nAckOff && ProAckInfo.CrcFlag == 1)
                {
                    item.nRcvECCType = ProAckInfo.CrcType;
                    item.nRcvECCStart = ProAckInfo.CrcStart;
                    item.nRcvECCEnd = bodyIndex - 1;
                    item.nRcvECCPos = bodyIndex;
                    nStartAttr = bodyIndex;


                    // nEnd comes from the send template's CrcType, so the receive checksum gets
                    // the same width, and none at all when the send template emitted no checksum.
                    for (int i = 0; i < nEnd; i++)
                    {
                        info1 = new DataInfo();
                        info1.nFrameSource = nType;
                        info1.nFrameNum = item.nFrameNum;
                        info1.nAttrNum = bodyIndex;
                        info1.nStartAttrNum = nStartAttr;
                        info1.nFrameType = 2;
                        info1.nFunc = 1;
                        info1.nECCType = item.nRcvECCType;
                        info1.nECCStart = item.nRcvECCStart;
                        info1.nECCEnd = item.nRcvECCEnd;
                        info1.nByteLen = nEnd;
                        m_RcvAttrList.Add(info1);
                        bodyIndex++;
                    }
                    nCnt++;
                    nAckOff++;
                }

                if (nStep == nCnt)
                {
                    nCnt++;
                }


                if (nCnt >= 3)
                {
                    break;
                }


            }
        }

        /// <summary>
        /// Assigns consecutive nCurStep values after UpdataDataStep, in three groups: lists 1 and
        /// 2, then lists 3 and 4, then sync-source frames. One counter runs through all three
        /// groups, so if the first group numbers three frames, the first frame of the second group
        /// gets 4.
        /// </summary>
        public static void UpdateFrameAddr()
        {
            int i = 0;
            int j = 0;
            int nStep = 0;

            ObservableCollection<FrameDataItem> dataLis = null;
            ObservableCollection<FrameDataItem> dataLis2 = new ObservableCollection<FrameDataItem>();
            FrameDataItem iter = new FrameDataItem();
            FrameDataItem item = new FrameDataItem();
            dataLis2.Clear();


            UpdataDataStep();

            //重新排序帧数据

            //Com和net合并
            for (i = 1; i <= 2; i++)
            {
                dataLis = GetDataItem(i);
                for (j = 0; j < dataLis.Count; j++)
                {
                    item = dataLis[j];
                    dataLis2.Add(item);
                }
            }
            // For each step value from 1 up to the list size, the first frame whose nStep matches
            // gets the next number. Steps 3, 1, 2 become 3, 1, 2 in order. With steps 1, 2, 5 in
            // three frames, only the first two are numbered, since only values up to the count are
            // searched. A duplicated step numbers only its first frame.
            for (i = 0; i < dataLis2.Count; i++)
            {
                item = dataLis2[i];

                for (j = 0; j < dataLis2.Count; j++)
                {
                    item = dataLis2[j];
                    if (item.nStep == i + 1)
                    {
                        break;
                    }
                }

                if (j < dataLis2.Count)
                {
                    nStep++;
                    // The merged index is mapped back by position. Indexes below
                    // m_ComFrameData.Count go to m_ComFrameData, and the rest go to
                    // m_FreeComFrameData at j minus that count, which requires lists 1 and 2 to
                    // line up with those collections.
                    if (j >= m_ComFrameData.Count)
                    {
                        iter = m_FreeComFrameData[j - m_ComFrameData.Count];
                        iter.nCurStep = nStep;
                    }
                    else
                    {
                        iter = m_ComFrameData[j];
                        iter.nCurStep = nStep;
                    }
                }
            }

            //自由协议socket帧数据
            dataLis2.Clear();
            for (int nType = 3; nType <= 4; nType++)
            {
                dataLis = GetDataItem(nType);
                for (j = 0; j < dataLis.Count; j++)
                {
                    item = dataLis[j];
                    dataLis2.Add(item);
                }
            }
            for (i = 0; i < dataLis2.Count; i++)
            {
                item = dataLis2[i];
                for (j = 0; j < dataLis2.Count; j++)
                {
                    item = dataLis2[j];
                    if (item.nStep == i + 1)
                    {
                        break;
                    }
                }

                if (j < dataLis2.Count)
                {
                    nStep++;
                    // Same mapping onto m_NetFrameData and m_FreeNetFrameData.
                    if (j >= m_NetFrameData.Count)
                    {
                        iter = m_FreeNetFrameData[j - m_NetFrameData.Count];
                        iter.nCurStep = nStep;
                    }
                    else
                    {
                        iter = m_NetFrameData[j];
                        iter.nCurStep = nStep;
                    }
                }
            }

            //同步源
            for (i = 0; i < m_LocatFrameData.Count; i++)
            {
                item = m_LocatFrameData[i];

                for (j = 0; j < m_LocatFrameData.Count; j++)
                {
                    item = m_LocatFrameData[j];
                    if (item.nStep == i + 1)
                    {
                        break;
                    }
                }

                // Sync-source frames are numbered in place, continuing the shared counter.
                if (j < m_LocatFrameData.Count)
                {
                    nStep++;
                    item.nCurStep = nStep;
                }
            }
        }

        /// <summary>
        /// Checks character by character that a non-empty string uses only the characters allowed
        /// for nType. Type 1 allows digits and '-'; type 2 adds '.'; type 3 allows hex digits; type
        /// 4 allows letters, digits, '_' and '.', with a letter or digit first; type 5 allows octal
        /// digits 0 to 7. Placement is not checked, so "1-2" and "1..2" pass. Null or empty input
        /// returns false, and an nType outside 1 to 5 accepts any non-empty string.
        /// </summary>
        public static bool isNumberic(string _string, int nType)
        {
            int nCnt = 0;
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            foreach (char c in _string)
            {
                switch (nType)
                {
                    case 1:

                        // char.IsDigit also accepts non-ASCII decimal digits, such as Arabic-Indic
                        // ones, in types 1 to 4.
                        if (!char.IsDigit(c) && (c != '-'))
                        {
                            return false;
                        }

                        break;
                    case 2:
                        if (!char.IsDigit(c) && (c != '.') && (c != '-'))
                        {
                            return false;
                        }
                        break;
                    case 3:
                        if (!char.IsDigit(c) && (c < 'A' || c > 'F') && (c < 'a' || c > 'f'))
                        {
                            return false;
                        }


                        break;
                    case 4:
                        if (!char.IsDigit(c) && (c < 'A' || c > 'Z') && (c < 'a' || c > 'z') && c != '_' && c != '.')
                        {
                            return false;
                        }
                        // nCnt is the index of the current character, so only the first character
                        // must be a letter or digit: "_a" fails while "a_" passes.
                        if (nCnt == 0 && !char.IsDigit(c) && (c < 'A' || c > 'Z') && (c < 'a' || c > 'z'))
                        {
                            return false;
                        }
                        break;
                    case 5:
                        if (c < '0' || c > '7')
                        {
                            return false;
                        }
                        break;
                }
                nCnt++;
            }
            return true;
        }

    }
}
