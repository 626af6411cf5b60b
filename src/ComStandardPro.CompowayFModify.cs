/*
 * Builds a frame's send and receive attribute lists for one protocol, loads a stored frame into
 * the form, and handles the delete, clear, modify and export buttons. UpdateProtocolData clears
 * m_SendAttrList and m_RcvAttrList and then dispatches on nProtocol to a builder, such as
 * UpdateCompowayFProtocol, which appends DataInfo entries to both lists. btModify_Click then
 * copies those lists into a FrameDataItem in m_FrameData through EBoxMainWindow.AddAttrList.
 * Related frames form groups through nFrameFlags: the high byte holds the group size and the low
 * byte holds the 1-based position within the group. m_ComItem, m_nCurItem and m_nCurDataItem are
 * shared by the handlers as the current port, selected row and edited item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EBOX
{
    /// <summary>
    /// ComStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class ComStandardPro : Window
    {
        /// <summary>
        /// Builds the hex header as ASCII-encoded hex byte pairs, with data placeholders, an end
        /// byte and a two-entry checksum for both directions. It then turns every byte pair into a
        /// DataInfo on m_SendAttrList (nFunc 0) or m_RcvAttrList (nFunc 1). nStatus and the port's
        /// nMode choose the sub-command bytes, the item counts and which offset is sent. Any
        /// exception is shown in a message box, and the entries added before it stay in the lists.
        /// </summary>
        public void UpdateCompowayFProtocol(FrameDataItem item)
        {
            Byte[] byStr = new Byte[4];
            int len = 0, i = 0, j;
            int nFrameTpye;
            int nAttrNum = 0;
            int nRcvAttrNum = 0;
            int nType = 0;
            int nOff = 0;
            string dataTop = "";
            string dataEnd = "";
            string ecc = "";
            string sAttr = "";
            string sSendOff = "";
            string sRcvDataTop = "";
            string sRcvDataEnd = "";
            // Labels for the send header, one per byte, used as each entry's note by index; the
            // trailing commas add empty labels so indexes past the named bytes still exist.
            string strAttrNote = "起始,节点号,节点号,子地址,子地址,SID,MRC,MRC,SRC,SRC,变量类型,变量类型,变量地址,变量地址,变量地址,变量地址,位地址,位地址,要素数,要素数,要素数,要素数,数据补0,数据补0,数据补0,数据补0,数据补0,数据补0,数据补0,,,,,,";
            string[] strAttrList = new string[50];
            string[] strRcvAttrList = new string[50];
            string[] strRcvAttrNote = new string[50];
            strAttrList = strAttrNote.Split(',');
            // Labels for the receive header bytes, used the same way for m_RcvAttrList notes.
            strAttrNote = "起始,节点号,节点号,子地址,子地址,MRC,MRC,SRC,SRC,响应代码,响应代码,响应代码,响应代码,数据补0,数据补0,数据补0,数据补0,数据补0,数据补0,数据补0,,,";
            strRcvAttrNote = strAttrNote.Split(',');
            // Note for the single end byte; only index 0 is set, which is enough because dataEnd
            // and sRcvDataEnd each hold one byte pair.
            strRcvAttrList[0] = "结束符";


           
            try
            {
                DataInfo nfo = new DataInfo();
                DataInfo delta = new DataInfo();

                // Port settings for the item's COM type; nMode from here drives every branch
                // below.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                // Both frames start with the byte pair "02" and end with "03"; the receive header
                // is built in step with the send header until the command-specific fields.
                dataTop = "02";
                dataEnd = "03";
                sRcvDataTop = "02";
                sRcvDataEnd = "03";
                item.nCopyFlags = 1;

                // The station is written as two hex digits and each digit goes in as its ASCII
                // code, e.g. nStation 1 gives "01", which becomes the bytes 0x30 0x31, appended as
                // "3031".
                byStr = System.Text.Encoding.ASCII.GetBytes(item.nStation.ToString("X2"));
                for (i = 0; i < byStr.Length; i++)
                {
                    dataTop += byStr[i].ToString("X2");
                    sRcvDataTop += byStr[i].ToString("X2");
                }


                // Fixed bytes after the station: two on both sides, plus one more on the send side
                // only.
                dataTop += "3030";
                dataTop += "30";//MRC1


                sRcvDataTop += "3030";


                // Four cases come from nStatus and nMode: each one picks the four sub-command
                // bytes, the data length len, the element count nRcvAttrNum, the two-character
                // code ecc and whether nDesOff or nDataOff is sent as the address.
                if (item.nStatus == 0
                    )
                {
                    if (m_ComItem.nMode == 1)
                    {
                        dataTop += "30313032";//SRC2
                        sRcvDataTop += "30313032";//SRC2
                        switch (item.nDataType)
                        {

                            // Bit-sized data: len counts bytes at 8 items per byte and the element
                            // count rounds up per 32, e.g. nNumber 20 gives len 3 and nRcvAttrNum
                            // 1.
                            case 1:
                                len = (item.nNumber + 7) / 8;
                                nRcvAttrNum = (item.nNumber + 31) / 32;
                                break;
                            case 0:
                            case 2:
                                // Word-sized data: two bytes per item and one element per two
                                // items, e.g. nNumber 5 gives len 10 and nRcvAttrNum 3.
                                len = item.nNumber * 2;
                                nRcvAttrNum = (item.nNumber + 1) / 2;
                                break;
                        }
                        // Here the code comes from the source type; any other nDesType leaves ecc
                        // empty, so no code bytes are sent.
                        switch (item.nDesType)
                        {
                            case 0:
                                ecc = "C1";
                                break;
                            case 1:
                                ecc = "C3";
                                break;
                        }
                        // Address as four hex digits, e.g. nDesOff 256 gives "0100".
                        sSendOff = item.nDesOff.ToString("X4");
                    }
                    else
                    {
                        dataTop += "30313031";//SRC2
                        sRcvDataTop += "30313031";//SRC2
                        switch (item.nDesType)
                        {
                            case 0:
                                // With source type 0, the cloud type decides between bit sizing
                                // (0) and word sizing (any other value).
                                if (item.nCloudType == 0)
                                {
                                    len = (item.nNumber + 7) / 8;
                                    nRcvAttrNum = (item.nNumber + 31) / 32;
                                }
                                else
                                {
                                    len = item.nNumber * 2;
                                    nRcvAttrNum = (item.nNumber + 1) / 2;
                                }
                                break;
                            case 1:
                                len = item.nNumber * 2;
                                nRcvAttrNum = (item.nNumber + 1) / 2;
                                break;
                            // Type 2 takes four bytes per item and one element per item.
                            case 2:
                                len = item.nNumber * 4;
                                nRcvAttrNum = item.nNumber;
                                break;
                        }
                        // In this branch the code follows nDataType rather than nDesType, which is
                        // the reverse of the branch above.
                        switch (item.nDataType)
                        {
                            case 0:
                                ecc = "C0";
                                break;
                            case 1:
                                ecc = "C1";
                                break;
                            case 2:
                                ecc = "C3";
                                break;
                        }
                        sSendOff = item.nDataOff.ToString("X4");
                    }
                }
                else
                {
                    if (m_ComItem.nMode == 1)
                    {
                        dataTop += "30313031";//SRC2
                        sRcvDataTop += "30313031";//SRC2
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    len = (item.nNumber + 7) / 8;
                                    nRcvAttrNum = (item.nNumber + 31) / 32;
                                }
                                else
                                {
                                    len = item.nNumber * 2;
                                    nRcvAttrNum = (item.nNumber + 1) / 2;
                                }
                                break;
                            case 1:
                                len = item.nNumber * 2;
                                nRcvAttrNum = (item.nNumber + 1) / 2;
                                break;
                            case 2:
                                len = item.nNumber * 4;
                                nRcvAttrNum = item.nNumber;
                                break;
                        }
                        switch (item.nDataType)
                        {
                            case 0:
                                ecc = "C0";
                                break;
                            case 1:
                                ecc = "C1";
                                break;
                            case 2:
                                ecc = "C3";
                                break;
                        }
                        sSendOff = item.nDataOff.ToString("X4");
                    }
                    else if (m_ComItem.nMode == 2)
                    {
                        dataTop += "30313031";//SRC2
                        sRcvDataTop += "30313031";//SRC2
                        switch (item.nDesType)
                        {
                            case 0:
                                if (item.nCloudType == 0)
                                {
                                    len = (item.nNumber + 7) / 8;
                                    nRcvAttrNum = (item.nNumber + 31) / 32;
                                }
                                else
                                {
                                    len = item.nNumber * 2;
                                    nRcvAttrNum = (item.nNumber + 1) / 2;
                                }
                                break;
                            case 1:
                                len = item.nNumber * 2;
                                nRcvAttrNum = (item.nNumber + 1) / 2;
                                break;
                            case 2:
                                len = item.nNumber * 4;
                                nRcvAttrNum = item.nNumber;
                                break;
                        }
                        switch (item.nDataType)
                        {
                            case 0:
                                ecc = "C1";
                                break;
                            case 1:
                                ecc = "C3";
                                break;
                        }
                        sSendOff = item.nDataOff.ToString("X4");
                    }
                    else
                    {
                        // The remaining modes with nStatus not 0 mirror the mode-1 read layout:
                        // the other sub-command bytes, sizing by nDataType and the address from
                        // nDesOff.
                        dataTop += "30313032";//SRC2
                        sRcvDataTop += "30313032";//SRC2
                        switch (item.nDataType)
                        {
                            case 1:
                                len = (item.nNumber + 7) / 8;
                                nRcvAttrNum = (item.nNumber + 31) / 32;
                                ////特殊处理-2018-01-31
                                if(item.nNumber == 1)
                                {
                                    len = 1;
                                    nRcvAttrNum = 1;
                                }
                                break;
                            case 0:
                            case 2:
                                len = item.nNumber * 2;
                                nRcvAttrNum = (item.nNumber + 1) / 2;
                                break;
                        }
                        switch (item.nDesType)
                        {
                            case 0:
                                ecc = "C1";
                                break;
                            case 1:
                                ecc = "C3";
                                break;
                        }
                        sSendOff = item.nDesOff.ToString("X4");
                    }
                }

                // The receive header then carries four more fixed bytes.
                sRcvDataTop += "30303030";//MRC1-2 and res_code
                // The same direction test as in SetFrameDataPara picks whether the data
                // placeholders describe the data side or the source side.
                if ((item.nStatus == 1 && m_ComItem.nMode == 0) ||
                     (item.nStatus == 0 && m_ComItem.nMode == 1))
                {
                    nType = item.nDataType;
                    nOff = item.nDataOff;
                }
                else
                {
                    nType = item.nDesType;
                    nOff = item.nDesOff;
                }

                // The code characters are appended as ASCII hex; when no case matched, ecc is ""
                // and this adds nothing.
                byStr = System.Text.Encoding.ASCII.GetBytes(ecc);
                for (i = 0; i < byStr.Length; i++)
                {
                    dataTop += byStr[i].ToString("X2");
                }

                // e.g. sSendOff "0100" becomes "30313030", four bytes in the header.
                byStr = System.Text.Encoding.ASCII.GetBytes(sSendOff);
                for (i = 0; i < byStr.Length; i++)
                {
                    dataTop += byStr[i].ToString("X2");
                }
                //要素数
                dataTop += "3030";
                // The element count goes in as four hex digits, e.g. 3 gives "0003", which becomes
                // "30303033".
                byStr = System.Text.Encoding.ASCII.GetBytes(nRcvAttrNum.ToString("X4"));
                for (i = 0; i < byStr.Length; i++)
                {
                    dataTop += byStr[i].ToString("X2");
                }

                // The byte count is doubled here, and this doubled len is both the padding base
                // and the number of data placeholders.
                len *= 2;
                // For a single-item write, the doubled size is replaced by a fixed length by type:
                // 4 for types 0 and 2, 1 for type 1.
                if (item.nNumber == 1 && item.nStatus == 1)
                {
                    switch (nType)
                    {
                        case 0:
                        case 2:
                            len = 4;
                            break;
                        case 1:
                            len = 1;
                            break;
                    }
                }
                else if (item.nNumber == 1 && item.nStatus == 0)
                {
                    // For a single-item read, cloud type 0 gives 1 for type 0 and 4 for type 1;
                    // cloud type 1 always gives 4.
                    if (item.nCloudType == 0)
                    {
                        switch (nType)
                        {
                            case 0:
                                len = 1;
                                break;
                            case 1:
                                len = 4;
                                break;
                        }
                    }
                    else if (item.nCloudType == 1)
                    {
                        len = 4;
                    }
                }
                // Pads the header on the side that will carry the data (receive for reads, send
                // for writes) up to a multiple of 8, e.g. len 20 gives 20 % 8 = 4, so four "30"
                // bytes are added; len 16 adds none.
                if ((len % 8) > 0)
                {
                    for (i = 0; i < 8 - (len % 8); i++)
                    {
                        if (item.nStatus == 0)
                        {
                            sRcvDataTop += "30";
                        }
                        else
                        {
                            dataTop += "30";
                        }
                    }
                }


                // Both counters are reused from here on as the running index of the next entry in
                // each list; these indexes become nStartAttrNum and the checksum positions.
                nAttrNum = 0;
                nRcvAttrNum = 0;
                item.sDataTop = dataTop;
                // Header length in bytes is half the hex string length; each two-character slice
                // becomes one fixed entry (nFrameType 0) with its label as the note.
                item.nDataTopLen = dataTop.Length / 2;
                for (i = 0; i < item.nDataTopLen; i++)
                {
                    nfo = new DataInfo();
                    nfo.nFrameSource = m_nType;
                    nfo.nFrameNum = item.nFrameNum;
                    nfo.nAttrNum = nAttrNum;
                    nfo.nFrameType = 0;
                    nfo.nFunc = 0;
                    nfo.nCMPflag = 1;
                    sAttr = dataTop.Substring(i * 2, 2).Trim();
                    nfo.sDataValue = sAttr;
                    nfo.sNote = strAttrList[i];
                    m_SendAttrList.Add(nfo);
                    nAttrNum++;

                }

                // The receive header is stored on the item and split into entries the same way,
                // with nFunc 1.
                item.sRcvDataTop = sRcvDataTop;
                item.nRcvDataTopLen = sRcvDataTop.Length / 2;
                for (i = 0; i < item.nRcvDataTopLen; i++)
                {
                    delta = new DataInfo();
                    delta.nFrameSource = m_nType;
                    delta.nFrameNum = item.nFrameNum;
                    delta.nAttrNum = nRcvAttrNum;
                    delta.nFrameType = 0;
                    delta.nFunc = 1;
                    delta.nCMPflag = 1;
                    sAttr = item.sRcvDataTop.Substring(i * 2, 2).Trim();
                    delta.sDataValue = sAttr;
                    delta.sNote = strRcvAttrNote[i];
                    m_RcvAttrList.Add(delta);
                    nRcvAttrNum++;

                }
                // Writes put len placeholder entries (nFrameType 1) on the send side. Each entry
                // records the first placeholder's index, the type, the offset, the count and the
                // total length, so the value can be filled in later.
                if (item.nStatus == 1)
                {

                    nFrameTpye = nAttrNum;
                    for (j = 0; j < len; j++)
                    {
                        nfo = new DataInfo();
                        nfo.nFrameSource = m_nType;
                        nfo.nFrameNum = item.nFrameNum;
                        nfo.nAttrNum = nAttrNum;
                        nfo.nStartAttrNum = nFrameTpye;
                        nfo.nFrameType = 1;
                        nfo.nFunc = 0;
                        nfo.nDataType = nType;
                        nfo.nDataOff = nOff;
                        nfo.nNumber = item.nNumber;
                        nfo.nByteLen = len;
                        m_SendAttrList.Add(nfo);
                        nAttrNum++;
                    }
                }
                else if (item.nStatus == 0)
                {
                    // Reads put the placeholders on the receive side instead, so exactly one list
                    // gets data entries.
                    nFrameTpye = nRcvAttrNum;
                    for (j = 0; j < len; j++)
                    {
                        delta = new DataInfo();
                        delta.nFrameSource = m_nType;
                        delta.nFrameNum = item.nFrameNum;
                        delta.nAttrNum = nRcvAttrNum;
                        delta.nStartAttrNum = nFrameTpye;
                        delta.nFrameType = 1;
                        delta.nFunc = 1;
                        delta.nDataType = nType;
                        delta.nDataOff = nOff;
                        delta.nNumber = item.nNumber;
                        delta.nByteLen = len;
                        m_RcvAttrList.Add(delta);
                        nRcvAttrNum++;
                    }
                }

                // The end byte is stored on the item and added as one fixed entry per list.
                item.sDataEnd = dataEnd;
                item.nDataEndLen = dataEnd.Length / 2;
                for (j = 0; j < item.nDataEndLen; j++)
                {
                    nfo = new DataInfo();
                    nfo.nFrameSource = m_nType;
                    nfo.nFrameNum = item.nFrameNum;
                    nfo.nAttrNum = nAttrNum;
                    nfo.nFrameType = 0;
                    nfo.nFunc = 0;
                    sAttr = dataEnd.Substring(j * 2, 2).Trim();
                    nfo.sDataValue = sAttr;
                    nfo.sNote = strRcvAttrList[j];
                    m_SendAttrList.Add(nfo);
                    nAttrNum++;

                }

                item.sRcvDataEnd = sRcvDataEnd;
                item.nRcvDataEndLen = item.sRcvDataEnd.Length / 2;
                for (j = 0; j < item.nRcvDataEndLen; j++)
                {
                    delta = new DataInfo();
                    delta.nFrameSource = m_nType;
                    delta.nFrameNum = item.nFrameNum;
                    delta.nAttrNum = nRcvAttrNum;
                    delta.nFrameType = 0;
                    delta.nFunc = 1;
                    sAttr = item.sRcvDataEnd.Substring(j * 2, 2).Trim();
                    delta.sDataValue = sAttr;
                    delta.sNote = strRcvAttrList[j];
                    m_RcvAttrList.Add(delta);
                    nRcvAttrNum++;

                }

                //checkSum
                item.nECCType = 4;
                // Checksum type 4 covers the bytes from index 1 (just after the start byte)
                // through the entry before the checksum, which includes the end byte. For example,
                // a 22-byte send header plus one end byte puts the checksum at index 23 and ends
                // the range at 22.
                item.nECCStart = 1;
                item.nECCPos = nAttrNum;
                item.nECCEnd = nAttrNum - 1;

                // These receive values are first set from the send count and then replaced with
                // the receive count in the block below.
                item.nRcvECCType = 4;
                item.nRcvECCStart = 1;
                item.nRcvECCPos = nAttrNum;
                item.nRcvECCEnd = nAttrNum - 1;

                // Two checksum entries (nFrameType 2) share the start index and declare a two-byte
                // length.
                nFrameTpye = nAttrNum;
                for (i = 0; i < 2; i++)
                {

                    nfo = new DataInfo();
                    nfo.nFrameSource = m_nType;
                    nfo.nFrameNum = item.nFrameNum;
                    nfo.nAttrNum = nAttrNum;
                    nfo.nStartAttrNum = nFrameTpye;
                    nfo.nFrameType = 2;
                    nfo.nFunc = 0;
                    nfo.nECCType = item.nECCType;
                    nfo.nECCStart = item.nECCStart;
                    nfo.nECCEnd = item.nECCEnd;
                    nfo.nByteLen = 2;
                    m_SendAttrList.Add(nfo);
                    nAttrNum++;

                }

                // nRcvECCType was set to 4 just above, so this block runs and sets the receive
                // checksum position to the current receive index.
                if (item.nRcvECCType != 0)
                {
                    item.nRcvECCPos = nRcvAttrNum;
                    item.nRcvECCEnd = nRcvAttrNum - 1;
                    nFrameTpye = nRcvAttrNum;
                    for (j = 0; j < 2; j++)
                    {
                        delta = new DataInfo();
                        delta.nFrameSource = m_nType;
                        delta.nFrameNum = item.nFrameNum;
                        delta.nAttrNum = nRcvAttrNum;
                        delta.nStartAttrNum = nFrameTpye;
                        delta.nFrameType = 2;
                        delta.nFunc = 1;
                        delta.nECCType = item.nRcvECCType;
                        delta.nECCStart = item.nRcvECCStart;
                        delta.nECCEnd = item.nRcvECCEnd;
                        delta.nByteLen = 2;
                        m_RcvAttrList.Add(delta);
                        nRcvAttrNum++;

                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported to the user instead of being rethrown, so the caller still
                // gets whatever was appended before the failure.
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// Rebuilds m_SendAttrList and m_RcvAttrList for one frame item; callers read both lists
        /// right after this returns.
        /// </summary>
        public void UpdateProtocolData(FrameDataItem item)
        {
            try
            {
                m_ComItem = EBoxMainWindow.m_AllCOMItem[item.nCOMType];
                // The builders only append, so both lists must be emptied first or the previous
                // frame's entries would carry over.
                m_SendAttrList.Clear();
                m_RcvAttrList.Clear();
                // Protocol codes 2 and 10 share one builder; code 9 goes to
                // UpdateCompowayFProtocol above.
                switch (item.nProtocol)
                {
                    case 0:
                        Update30Protocol(item, 1);
                        break;
                    case 1:
                        Update30LinkProtocol(item);
                        break;
                    case 2:
                    case 10:
                        UpdatePPIProtocol(item);
                        break;
                    case 11:
                        UpdateMPIProtocol(item);
                        break;
                    case 3:
                        UpdateModbusProtocol(item);
                        break;
                    case 4:
                        UpdateOmronHostlinkProtocol(item);
                        break;
                    case 5:
                        UpdateMeWtocolProtocol(item);
                        break;
                    case 6:
                        Update30MC24Protocol(item);
                        break;
                    case 12:
                        UpdateES660Protocol(item);
                        break;
                    case 7:
                        UpdateFatekProtocol(item);
                        break;
                    case 8:
                        UpdateMEModbusProtocol(item);
                        break;
                    case 9:
                        UpdateCompowayFProtocol(item);
                        break;
                    default:
                        // Unlisted codes are built by the main window's auto-add routine, and this
                        // window's list fields are then pointed at the main window's lists.
                        EBoxMainWindow.UpdateAutoAddProtocol(item, m_proInfo, m_nType,m_ComItem.nMode);
                        m_SendAttrList = EBoxMainWindow.m_SendAttrList;
                        m_RcvAttrList = EBoxMainWindow.m_RcvAttrList;
                        break;

                }
            }
            catch (Exception e)
            {
                MessageBox.Show("UpdateProtocolData: " + e.Message);
            }
        }

        /// <summary>
        /// Fills the form controls from a stored frame item. It returns false on an exception, and
        /// on success it records the item as the current data item.
        /// </summary>
        public bool SetFrameDataPara(FrameDataItem dataItem)
        {
            try
            {
                // Combo indices are taken directly from the item's numeric codes, so each code
                // must be a valid index in its combo box.
                comboxProtocol.SelectedIndex = dataItem.nProtocol;
                comboxFrameType.SelectedIndex = dataItem.nStatus;
                comboxDataType.SelectedIndex = dataItem.nDataType;
                comboxSource.SelectedIndex = dataItem.nDesType;
                comboBoxCloud.SelectedIndex = dataItem.nCloudType;
                comboBoxComType.SelectedIndex = dataItem.nCOMType;
                comboBoxDFrame.SelectedIndex = dataItem.nDataMode;

                m_ComItem =  EBoxMainWindow.m_AllCOMItem[dataItem.nCOMType];
                {
                    // Same direction test as the builder: for these status/mode pairs, the source
                    // position box shows nDesOff and is enabled.
                    if ((dataItem.nStatus == 1 && m_ComItem.nMode == 0) ||
                         (dataItem.nStatus == 0 && m_ComItem.nMode == 1))
                    {
                        // Protocol 5 shows the offset in decimal followed by one hex digit for the
                        // sub-address, e.g. nDesOff 12 and nDesOff2 10 give "12A"; an offset of 0
                        // shows only "A".
                        if (dataItem.nProtocol == 5 && dataItem.nDesType <= 2)
                        {
                            if ((dataItem.nDesOff) > 0)
                            {
                                txtSourcePos.Text = dataItem.nDesOff.ToString() + dataItem.nDesOff2.ToString("X1");
                            }
                            else
                            {
                                txtSourcePos.Text = dataItem.nDesOff2.ToString("X1");
                            }
                        }
                        else if (dataItem.nProtocol == 6 && dataItem.nDesType == 0)//3C
                        {
                            // Protocol 6 with source type 0 shows the offset in hex, e.g. 255
                            // gives "FF".
                            txtSourcePos.Text = dataItem.nDesOff.ToString("X");
                        }
                        else
                        {
                            txtSourcePos.Text = dataItem.nDesOff.ToString();
                        }
                        // Protocols 2, 10 and 11 rebuild the text as an optional "DB." prefix, the
                        // offset and an optional ".bit". For example, type 3 with DB 1, offset 20
                        // and bit 3 gives "1.20.3"; types 0 and 1 always show the bit part, even
                        // when it is 0.
                        if (dataItem.nProtocol == 2 || dataItem.nProtocol == 10 || dataItem.nProtocol == 11)
                        {
                            txtSourcePos.Text = "";
                            if (dataItem.nDesType == 3)
                                txtSourcePos.Text = dataItem.nDataDBNo.ToString() + ".";
                            txtSourcePos.Text += dataItem.nDesOff.ToString();
                            if (dataItem.nDesOff2 > 0 || dataItem.nDesType <= 1)
                                txtSourcePos.Text += ("." + dataItem.nDesOff2.ToString());
                        }
                        else if(dataItem.nDesOff2> 0 && dataItem.nProtocol != 5)
                            txtSourcePos.Text += ("." + dataItem.nDesOff2.ToString());
                        // In this direction the data position is always plain decimal.
                        txtDataPos.Text = dataItem.nDataOff.ToString();
                        txtSourcePos.IsEnabled = true;
                    }
                    else
                    {
                        // deltaType is the largest nDataType treated as bit-addressed for the
                        // protocol and direction; protocols not listed keep 0.
                        Int32 deltaType = 0;
                        switch (dataItem.nProtocol)
                        {
                            case 2:
                            case 10:
                            case 11:
                                if (m_ComItem.nMode == 2 && dataItem.nStatus == 1)
                                    deltaType = 1;
                                else
                                    deltaType = 2;
                                break;
                            case 5:
                                if (m_ComItem.nMode == 2 && dataItem.nStatus == 1)
                                    deltaType = 2;
                                else
                                    deltaType = 3;
                                break;
                            case 6:
                                if (m_ComItem.nMode == 2 && dataItem.nStatus == 1)
                                    deltaType = 0;
                                else
                                    deltaType = 1;
                                break;
                        }

                        // e.g. protocol 2 with nMode 2 and nStatus 1 gives deltaType 1, so data
                        // type 3 gets the "DB." prefix and data types 0 and 1 always get the
                        // ".bit" suffix.
                        if (dataItem.nProtocol == 11 || dataItem.nProtocol == 2  || dataItem.nProtocol == 10 )
                        {
                            txtDataPos.Text = "";
                            if (dataItem.nDataType == deltaType + 2)
                                txtDataPos.Text = dataItem.nDataDBNo.ToString() + ".";
                            txtDataPos.Text += dataItem.nDataOff.ToString();
                            if (dataItem.nDataType <= deltaType || dataItem.nDataOff2 > 0)
                                txtDataPos.Text += ("." + dataItem.nDataOff2.ToString());
                        }
                        else if (dataItem.nProtocol == 5 && dataItem.nDataType <= deltaType)
                        {
                            // Same decimal offset plus one hex digit layout as the protocol 5
                            // source field.
                            if ((dataItem.nDataOff) > 0)
                            {
                                txtDataPos.Text = dataItem.nDataOff.ToString() + dataItem.nDataOff2.ToString("X1");
                            }
                            else
                            {
                                txtDataPos.Text = dataItem.nDataOff2.ToString("X1");
                            }
                        }
                        else if (dataItem.nProtocol == 6 && dataItem.nDataType <= deltaType )//3C
                        {
                            txtDataPos.Text = dataItem.nDataOff.ToString("X");
                        }
                        else
                        {
                            txtDataPos.Text = dataItem.nDataOff.ToString();
                        }
                        // In this direction the source box is used only for cloud type 1;
                        // otherwise it is emptied and locked.
                        if (dataItem.nCloudType == 1)//cloud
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
                    // Count, delay and timeout are shown in decimal whichever branch ran.
                    txtDataNum.Text = dataItem.nNumber.ToString();
                    txtDelayTime.Text = dataItem.nDelayTime.ToString();
                    txtFrameTimeout.Text = dataItem.nFrameTimeout.ToString();
                }

                // Protocols 0 and 4 hide the station number and clear m_nSationFlag; every other
                // code shows and enables it.
                switch (dataItem.nProtocol)
                {
                    case 0:
                    case 4:
                        txtStation.Text = "";
                        txtStation.IsEnabled = false;
                        m_nSationFlag = 0;

                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        m_nSationFlag = 1;
                        txtStation.Text = dataItem.nStation.ToString();
                        txtStation.IsEnabled = true;
                        break;
                    default:
                        m_nSationFlag = 1;
                        txtStation.Text = dataItem.nStation.ToString();
                        txtStation.IsEnabled = true;
                        
                        break;
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                // Returning here skips the copy below, so a failed load leaves m_nCurDataItem
                // unchanged.
                return (false);
            }
            // Records the loaded item as the current data item, in the same argument order
            // btModify_Click uses to fill a new item from m_nCurDataItem.
            EBoxMainWindow.CopyFrameData(m_nCurDataItem, dataItem);
            return (true);
        }

        /// <summary>
        /// Deletes either the multi-selection or the whole group containing the current row, after
        /// a confirmation, and then renumbers and refreshes.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            int i, j, nStart, nLen, len;
            int SelNum = 0;

            // A non-zero selection count takes priority over the single current row.
            SelNum = SelectFrameNum();
            if (m_nCurItem < 0 && SelNum == 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }


            if (m_FrameData.Count <= 0)
            {
                MessageBox.Show("数据列表为空。。。", "错误");
                return;
            }

            MessageBoxResult dr = MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);

            if (MessageBoxResult.Yes == dr)
            {
                if (SelNum > 0)
                {
                    DelSelectFrame();
                }
                else
                {
                    FrameDataItem item = m_FrameData[m_nCurItem];
                    // Items with nHandFlags set are deleted together with every frame that shares
                    // their protocol and slave IP, and the method returns after refreshing.
                    if (item.nHandFlags >= 1)
                    {
                        nLen = m_FrameData.Count;
                        // Walking backwards keeps the indexes not yet visited valid while RemoveAt
                        // shifts later items down.
                        for (i = nLen - 1; i >= 0; i--)
                        {
                            FrameDataItem delta = m_FrameData[i];
                            if (item.nProtocol == delta.nProtocol && item.nSlaveIP == delta.nSlaveIP)
                            {
                                m_FrameData.RemoveAt(i);
                            }
                        }
                        EBoxMainWindow.UpdateFrameNum(m_nType);
                        UpdateReportData();
                        UpdateFrameData();
                        return;
                    }
                    // Resets the edited item's position to 1 within its group while keeping the
                    // group size.
                    m_nCurDataItem.nFrameFlags = (item.nFrameFlags & 0xff00) + 1;
                    nLen = (item.nFrameFlags >> 8) & 0xff;
                    len = item.nFrameFlags & 0xff;
                    // nStart is the group's first row, e.g. nFrameFlags 0x0302 at row 10 means a
                    // group of 3 with this row second, so nStart is 9.
                    nStart = m_nCurItem - (len - 1);
                    j = 1;
                    i = nStart + 1;
                    // Removing at nStart nLen times deletes the whole group, because each removal
                    // moves the next member into that index.
                    while (j <= nLen)
                    {
                        {
                            i++;
                            m_FrameData.RemoveAt(nStart);
                        }
                        j++;
                    }
                }
                // Frame numbers are recomputed before the report and frame views are redrawn,
                // since removals leave gaps.
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
            }

        }

        /// <summary>
        /// Empties the entire frame list after confirmation and redraws both views.
        /// </summary>
        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否要清空当前所有数据帧配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);

            if (MessageBoxResult.Yes == dr)
            {
                m_FrameData.Clear();

                UpdateReportData();
                UpdateFrameData();
            }


        }

        /// <summary>
        /// Replaces the selected frame group with the form's settings. For a single-item write on a
        /// mode-0 port with a non-zero data type, it also splits a multi-item request into one
        /// group per item with stepped addresses.
        /// </summary>
        private void btModify_Click(object sender, RoutedEventArgs e)
        {
            int j, nStart, nLen, len, nNumber, SelNum = 0;


            SelNum = SelectFrameNum();
            if (m_nCurItem < 0 && SelNum == 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }

            // GetFrameDataPara loads the form into m_nCurDataItem; a false result aborts before
            // any confirmation.
            if (GetFrameDataPara() == false)
            {
                return;
            }

            MessageBoxResult dr = MessageBox.Show("是否要修改本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);

            if (MessageBoxResult.Yes == dr)
            {
                if (SelNum > 0)
                {
                    // A multi-selection is changed as a whole through ModifySelectFrameCom, and
                    // the group logic below is skipped.
                    ModifySelectFrameCom(m_nCurDataItem);
                }
                else
                {
                    FrameDataItem item = m_FrameData[m_nCurItem];
                    // Only a frame of the same protocol can be rewritten in place, because the
                    // group size is kept from the existing rows.
                    if (m_nCurDataItem.nProtocol != item.nProtocol)
                    {
                        MessageBox.Show("不同协议间的数据帧无法进行修改！");
                        return;
                    }
                    m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];

                    // The requested count is saved before it may be forced to 1, and it drives how
                    // many extra groups are appended below.
                    nNumber = m_nCurDataItem.nNumber;
                    if ((m_ComItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0))
                    {
                        m_nCurDataItem.nNumber = 1;
                    }
                    // Group size and position come from the existing row's flags, as in
                    // btDel_Click.
                    nLen = (item.nFrameFlags >> 8) & 0xff;
                    len = item.nFrameFlags & 0xff;
                    nStart = m_nCurItem - (len - 1);
                    m_nCurDataItem.nFrameFlags = (item.nFrameFlags & 0xff00) + 1;

                    j = 1;
                    // Frame numbers are 1-based, so the group's first row index plus one is its
                    // frame number.
                    m_nCurDataItem.nFrameNum = nStart+1;
                    while (j <= nLen)
                    {
                        {
                            // Each member is rebuilt from the current item and then written over
                            // the existing row, with fresh send (0) and acknowledge (1) attribute
                            // lists.
                            UpdateProtocolData(m_nCurDataItem);
                            item = m_FrameData[nStart];
                            EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                            EBoxMainWindow.AddAttrList(item,
                                                        m_SendAttrList, 0);
                            EBoxMainWindow.AddAttrList(item,
                                                        m_RcvAttrList, 1);

                        }
                        // Advancing the frame number and the low-byte position keeps each member's
                        // flags in sequence.
                        m_nCurDataItem.nFrameNum++;
                        m_nCurDataItem.nFrameFlags++;
                        j++;
                        nStart++;
                    }
                    // Resets the position to 1 so the appended groups below start their own
                    // sequence.
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;

                    // The first item has already been written in place, so e.g. a count of 4
                    // leaves three more groups to append.
                    nNumber--;
                    if ((m_ComItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0))
                    {
                        m_nCurDataItem.nNumber = 1;
                        // Each extra item moves the data offset by one and the source address by
                        // the protocol-specific step, and then appends a complete group.
                        while (nNumber > 0)
                        {
                            m_nCurDataItem.nNumber = 1;
                            m_nCurDataItem.nDataOff++;
                            switch (m_nCurDataItem.nProtocol)
                            {
                                case 0:
                                case 1:
                                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                                    {
                                        // For protocols 0 and 1 with source type 0, the offset is
                                        // stored as octal digits, read as octal, stepped and
                                        // written back as octal digits. For example, 17 is read as
                                        // 15, becomes 16 and is stored as "20", i.e. 20.
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                                    }
                                    else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                                    {
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                                    }
                                    else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)
                                    {
                                        // Decimal source types step by 16 for word data and by 1
                                        // otherwise.
                                        m_nCurDataItem.nDesOff += 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                case 2:
                                case 10:
                                case 11:
                                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 1)
                                    {
                                        // The sub-address counts bits 0–7 and carries into the
                                        // offset, e.g. offset 10 with bit 7 becomes offset 11 with
                                        // bit 0.
                                        m_nCurDataItem.nDesOff2 += 1;
                                        m_nCurDataItem.nDesOff += (m_nCurDataItem.nDesOff2 >> 3);
                                        m_nCurDataItem.nDesOff2 = (m_nCurDataItem.nDesOff2 & 0x07);
                                    }
                                    else if (m_nCurDataItem.nDataType >= 2)//MPI/PPI source
                                    {
                                        // Data types 2 and above step by two units.
                                        m_nCurDataItem.nDesOff += 2;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                case 3:
                                    // Protocol 3 steps by 16 only for word data from source type
                                    // 0.
                                    if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                                    {
                                        m_nCurDataItem.nDesOff += 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                case 8:
                                case 9:
                                    // Protocol codes 8 and 9 always step by one.
                                    m_nCurDataItem.nDesOff += 1;
                                    break;
                                case 4:
                                    if (m_nCurDataItem.nDataType == 1)
                                    {
                                        // Protocol 4 bit data counts the sub-address 0–15 and
                                        // carries into the offset, e.g. 15 plus one becomes 0 with
                                        // the offset increased by one.
                                        m_nCurDataItem.nDesOff2 += 1;
                                        m_nCurDataItem.nDesOff += (m_nCurDataItem.nDesOff2 >> 4);
                                        m_nCurDataItem.nDesOff2 = (m_nCurDataItem.nDesOff2 & 0x0f);
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                case 5:
                                    // Protocol 5 uses the same base-16 carry for source types up
                                    // to 2.
                                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)
                                    {
                                        m_nCurDataItem.nDesOff2 += 1;
                                        m_nCurDataItem.nDesOff += (m_nCurDataItem.nDesOff2 >> 4);
                                        m_nCurDataItem.nDesOff2 = (m_nCurDataItem.nDesOff2 & 0x0f);
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                case 6:
                                case 7:
                                    // Protocols 6 and 7 step by 16 for word data from source types
                                    // 0 and 1.
                                    if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)
                                    {
                                        m_nCurDataItem.nDesOff += 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff += 1;
                                    }
                                    break;
                                default:
                                    m_nCurDataItem.nDesOff += 1;
                                    break;
                            }
                            // Appends nLen new rows, each with the next frame number in the list,
                            // so the new group mirrors the size of the one just rewritten.
                            for (j = 1; j <= nLen; j++)
                            {
                                m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                                m_nCurDataItem.nDIDataFlag = 1;
                                m_nCurDataItem.nDIOffFlag = 1;
                                UpdateProtocolData(m_nCurDataItem);
                                // Every new row gets its own attribute collections before the copy
                                // and list fill, so rows do not share entries.
                                item = new FrameDataItem();
                                item.lSendAttr = new ObservableCollection<DataInfo>();
                                item.lAckAttr = new ObservableCollection<DataInfo>();
                                EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                                EBoxMainWindow.AddAttrList(item,
                                                            m_SendAttrList, 0);
                                EBoxMainWindow.AddAttrList(item,
                                                            m_RcvAttrList, 1);
                                m_FrameData.Add(item);
                                m_nCurDataItem.nFrameFlags += 1;

                            }
                            // Resets the position before the next appended group.
                            m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;
                            nNumber--;
                        }
                    }
                }

                // Both views are redrawn once after all in-place and appended changes.
                UpdateReportData();
                UpdateFrameData();
            }
        }

        /// <summary>
        /// Writes the frame list and display data to a file chosen by the user.
        /// </summary>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            int nFlags = 1;
            string strFileName = "";

            System.Windows.Forms.SaveFileDialog SaveFC = new System.Windows.Forms.SaveFileDialog();
            SaveFC.Title = "请选择保存文件";

            SaveFC.Filter = "所有文件(*.*)|*.*";
            // A cancelled dialog returns before the comment prompt or any export.
            if (SaveFC.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                strFileName = SaveFC.FileName;//获取文件的名字  
            }
            else
            {
                strFileName = "";
                return;
            }
            MessageBoxResult dr = MessageBox.Show("是否在导出数据中显示注释信息！", "确定", MessageBoxButton.YesNo);

            // Yes sets the flag to 0 and No leaves it at 1; ExportComFrameData receives that
            // value.
            if (MessageBoxResult.Yes == dr)
            {
                nFlags = 0;
            }


            // Exports the current frame list, the display data and the chosen file name together
            // with the flag.
            App.ExportComFrameData(m_FrameData, m_DisPlayData,strFileName,nFlags);
        }
    }
}
