/*
 * Inserts, copies and pastes groups of protocol frames in the frame list, and rebuilds the two
 * grid views and the offset text box that show them. Frames come in groups: the high byte of
 * nFrameFlags holds the group's frame count and the low byte holds the frame's 1-based position in
 * it, so the click handlers find a group's first row by stepping back from the selected row.
 * btCopy_Click fills m_CopyData and sets m_nCopyFlag, which turns the next btInSert_Click into a
 * paste; otherwise btInSert_Click builds new frames from the m_nCurDataItem template. Every insert
 * ends with UpdateFrameNum, UpdateReportData and UpdateFrameData, which reload m_FrameData,
 * rebuild the display collections and reset the selection, the copy state and the button labels.
 * UpdateDataPos parses txtDataPos into the template's source offset fields, using a different
 * format for each protocol.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace EBOX
{
    public partial class ComStandardPro : Window
    {

        /// <summary>
        /// Inserts frames ahead of the group that holds the selected row. These are either the
        /// pasted copies, or nPack frames per tag built from m_nCurDataItem, with the tag's
        /// addresses stepped between tags. Each new frame is inserted at index i and i then
        /// advances, so the new frames keep their order and the selected group moves down behind
        /// them.
        /// </summary>
        private void btInSert_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int nPack = 0;
            int j = 0;
            int nDataNo = 0;
            // m_nCurItem is -1 when nothing is selected, and both update methods reset it to -1
            // after each rebuild, so a new selection is needed before every insert.
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem frameItem = m_FrameData[m_nCurItem];
            // Example: flags 0x0302 mark the second frame of a three-frame group, so nPack is 3, j
            // is 2 and i lands one row above, on the group's first frame. The paste path does not
            // use nPack, and the build path overwrites it from the template.
            nPack = (frameItem.nFrameFlags >> 8) & 0xff;
            j = frameItem.nFrameFlags & 0xff;
            i = m_nCurItem - (j - 1);
            j = 1;
            FrameDataItem newItem = new FrameDataItem();
            // Paste mode: each buffered frame is rebuilt into a fresh item with its own send and
            // ack attribute collections and inserted at i, so the buffer arrives as new rows ahead
            // of the selected group.
            if (m_nCopyFlag == 1)
            {
                j = 0;
                while (j < m_CopyData.Count)
                {
                    FrameDataItem copyItem = m_CopyData[j];
                    newItem = new FrameDataItem();
                    newItem.lSendAttr = new ObservableCollection<DataInfo>();
                    newItem.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(newItem, copyItem);
                    EBoxMainWindow.AddAttrList(newItem, copyItem.lSendAttr, 0);
                    EBoxMainWindow.AddAttrList(newItem, copyItem.lAckAttr, 1);
                    m_FrameData.Insert(i, newItem);
                    i++;
                    j++;
                }
                // UpdateReportData and UpdateFrameData both set m_nCopyFlag to 0, clear m_CopyData
                // and restore the insert label, so a copied group can be pasted only once.
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
                return;
            }
            // Sets the template to position 1 while keeping its group size in the high byte. The
            // loops below add 1 per inserted frame, so a group of 3 gets flags 0x0301, 0x0302 and
            // 0x0303.
            m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;
            nPack = (m_nCurDataItem.nFrameFlags >> 8) & 0xff;
            // GetFrameDataPara fills the template from the form; when it returns false, nothing is
            // inserted and the lists are not refreshed.
            if (!GetFrameDataPara())
            {
                return;
            }
            // m_ComItem gives the port mode (nMode), which picks the batch branch below and
            // decides whether the listen mode is forced to 2.
            m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
            // Batch path for port mode 0, status 1 and a positive data type. Here nNumber counts
            // tags, and each tag gets its own nPack-frame group with nNumber forced to 1. Between
            // tags, nDataOff steps by 1 and nDesOff steps by a protocol-specific amount. A
            // non-positive nNumber inserts nothing but still runs the refresh calls.
            if (m_ComItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0)
            {
                //批量添加多个TAG分帧
                nDataNo = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                while (nDataNo > 0)
                {
                    j = 1;
                    //单个TAG分帧
                    while (j <= nPack)
                    {
                        // nFrameNum is set to one past the list's current length before each
                        // insert; UpdateFrameNum runs once after all inserts are done.
                        m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;

                        m_nCurDataItem.nDIDataFlag = 1;
                        m_nCurDataItem.nDIOffFlag = 1;
                        if (m_ComItem.nMode == 2)
                        {//如果为OPC-DA
                            m_nCurDataItem.nListenMode = 2;
                        }
                        // UpdateProtocolData runs on the template after this frame's flags and
                        // frame number are set and before the template is copied into the new
                        // item.
                        UpdateProtocolData(m_nCurDataItem);
                        newItem = new FrameDataItem();
                        newItem.lSendAttr = new ObservableCollection<DataInfo>();
                        newItem.lAckAttr = new ObservableCollection<DataInfo>();
                        // A new FrameDataItem with fresh attribute collections is filled for each
                        // frame, so the template can be reused for the next frame and tag. As in
                        // the paste path, 0 goes with the send list and 1 with the ack list.
                        EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(newItem, m_SendAttrList, 0);
                        EBoxMainWindow.AddAttrList(newItem, m_RcvAttrList, 1);
                        m_FrameData.Insert(i, newItem);
                        // Moves the low byte to the next position in the group; after the loop it
                        // is set back to 1 for the next tag.
                        m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                        j++;
                        i++;
                    }
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;
                    nDataNo--;
                    m_nCurDataItem.nNumber = 1;
                    // Next tag: the source offset moves by one, and the switch below moves the
                    // destination address by one step in the protocol's addressing.
                    m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                    switch (m_nCurDataItem.nProtocol)
                    {
                        //0.I7000M/8*
                        //1:Q800
                        case 0:
                        case 1:
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)
                            {
                                // nDesOff holds an octal address written with decimal digits, so
                                // it is read as octal, stepped, and written back the same way.
                                // Example: 17 reads as 15, plus 1 gives 16, which prints in octal
                                // as 20 and is stored as 20. A digit 8 or 9 makes the base-8
                                // Convert.ToInt32 throw FormatException.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                // Same octal round trip with a step of 16: stored 17 reads as 15,
                                // plus 16 gives 31, which is stored as 37.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)
                            {//10进制
                                // Decimal form of the same word address, so the step of 16 is
                                // added directly.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        //2:DL/T645-2007、S7(扩展PPI)
                        case 2:
                        case 10:
                        case 11:
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 1)
                            {
                                // Bit address: nDesOff2 is a bit index 0..7 inside byte nDesOff,
                                // and the step carries into the byte when it reaches 8. Example:
                                // nDesOff 10 with nDesOff2 7 becomes nDesOff 11 with nDesOff2 0.
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 3);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x7;
                            }
                            else if (m_nCurDataItem.nDataType >= 2)
                            {
                                // Data types 2 and above step the byte address by 2; type 1 with
                                // other destination types and type 0 step by 1.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 2;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        //3.LdxxV5V6-Serial
                        case 3:
                            // Only data type 2 with destination type 0 steps by 16; every other
                            // combination steps by 1.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        //8.MFS协议-Cloud（MODBUS）
                        //9.MFS协议-Net
                        case 8:
                        case 9:
                            m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            break;
                        //4.Kingview-Serial
                        case 4:
                            if (m_nCurDataItem.nDataType == 1)
                            {
                                // Bit index 0..15 in nDesOff2, carrying into nDesOff at 16.
                                // Example: nDesOff 4 with nDesOff2 15 becomes 5 and 0.
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x0f;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        //5.Sanyo-NET
                        case 5:
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)
                            {//BOOL/BIT系统内部16进制
                                // Same 16-bit carry as case 4, used here for data type 1 with
                                // destination types 0 to 2.
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x0f;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        //6:MFP-Cloud
                        case 6:
                        //7:MFP-Serial
                        case 7:
                            // Data type 2 with destination type 0 or 1 steps by 16; all others
                            // step by 1.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)
                            {//系统内部用16进制
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        // Any other protocol number steps the destination by 1.
                        default:
                            m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            break;
                    }
                }
            }
            else if (m_nCurDataItem.nProtocol == 12)
            {
                // Protocol 12 path. The original nNumber becomes the total to cover, and the
                // template's nNumber is replaced by a per-frame count (32, 16, 2 or 1) chosen from
                // the data type and destination type.
                nDataNo = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                switch (m_nCurDataItem.nDataType)
                {
                    case 1:
                    case 7:
                        if (m_nCurDataItem.nDesType == 0)
                        {//系统内部用16进制
                            m_nCurDataItem.nNumber = 32;
                        }
                        else if (m_nCurDataItem.nDesType == 1)
                        {//2#128个字符
                            m_nCurDataItem.nNumber = 2;
                        }
                        else
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        break;  
                    default:
                        if (m_nCurDataItem.nDesType == 0)
                        {//系统内部用16进制
                            m_nCurDataItem.nNumber = 16;
                        }
                        else if (m_nCurDataItem.nDesType == 1)
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        else
                        {
                            m_nCurDataItem.nNumber = 1;
                        }
                        break;
                }
                // Each pass inserts one nPack-frame group and subtracts the per-frame count, which
                // is never 0, so the loop ends. Example: a total of 40 with a count of 32 gives
                // two passes (40, then 8, then -24). nDesOff is not stepped on this path.
                while (nDataNo > 0)
                {
                    j = 1;
                    //单个TAG分帧
                    while (j <= nPack)
                    {
                        m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                        m_nCurDataItem.nDIDataFlag = 1;
                        m_nCurDataItem.nDIOffFlag = 1;
                        if (m_ComItem.nMode == 2)
                        {//如果为OPC-DA
                            m_nCurDataItem.nListenMode = 2;
                        }
                        UpdateProtocolData(m_nCurDataItem);
                        newItem = new FrameDataItem();
                        newItem.lSendAttr = new ObservableCollection<DataInfo>();
                        newItem.lAckAttr = new ObservableCollection<DataInfo>();
                        EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(newItem, m_SendAttrList, 0);
                        EBoxMainWindow.AddAttrList(newItem, m_RcvAttrList, 1); 
                        m_FrameData.Insert(i, newItem);
                        m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                        j++;
                        i++;
                    }
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;
                    nDataNo -= m_nCurDataItem.nNumber;
                    // Between groups the source offset steps by 4 for data type 7, by 2 for types
                    // 6 and 8, and by 1 otherwise, whatever the per-frame count is.
                    switch (m_nCurDataItem.nDataType)
                    {
                        case 7:
                            m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 4;
                            break;
                        case 6:
                        case 8:
                            m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 2;
                            break;
                        default:
                            m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                            break;
                    }
                }
            }
            else
            {
                //单个TAG分帧
                j = 1;
                // Default path: one group of nPack frames from the template, with no address
                // stepping.
                while (j <= nPack)
                {
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    m_nCurDataItem.nDIDataFlag = 1;
                    m_nCurDataItem.nDIOffFlag = 1;
                    if (m_ComItem.nMode == 2)
                    {//如果为OPC-DA
                        m_nCurDataItem.nListenMode = 2;
                    }
                    UpdateProtocolData(m_nCurDataItem);
                    newItem = new FrameDataItem();
                    newItem.lSendAttr = new ObservableCollection<DataInfo>();
                    newItem.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(newItem, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(newItem, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(newItem, m_RcvAttrList, 1); 
                    m_FrameData.Insert(i, newItem);
                    m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                    j++;
                    i++;
                }
                // Leaves the template at position 1 of its group size, ready for the next insert.
                m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xff00) + 1;
            }
            // UpdateFrameNum runs before the two rebuilds; the rebuilds reload m_FrameData from
            // EBoxMainWindow.GetDataItem and redraw both grids.
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateReportData();
            UpdateFrameData();
        }

        /// <summary>
        /// Copies the whole group that holds the selected row into m_CopyData and turns on paste
        /// mode, so the next btInSert_Click inserts these copies instead of building new frames.
        /// </summary>
        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int nPack = 0;
            int j = 0;
            int k = 0;
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem frameItem = m_FrameData[m_nCurItem];
            // Frames with nHandFlags above 0 are refused with a message, and the buffer is left
            // unchanged.
            if (frameItem.nHandFlags > 0)
            {
                MessageBox.Show("握手协议无法复制", "错误");
                return;
            }
            nPack = (frameItem.nFrameFlags >> 8) & 0xff;
            j = frameItem.nFrameFlags & 0xff;
            i = m_nCurItem - (j - 1);
            j = 1;
            // k keeps the selected frame's flags, because frameItem is reassigned to each group
            // member inside the loop.
            k = frameItem.nFrameFlags;

            // Clearing first means the buffer holds only the most recently copied group.
            m_CopyData.Clear();
            FrameDataItem newItem = new FrameDataItem();
            while (j <= nPack)
            {
                frameItem = m_FrameData[i];
                newItem = new FrameDataItem();
                newItem.lSendAttr = new ObservableCollection<DataInfo>();
                newItem.lAckAttr = new ObservableCollection<DataInfo>();
                // Each buffered frame is a new item with its own attribute collections, filled
                // from the matching list row.
                EBoxMainWindow.CopyFrameData(newItem, frameItem);
                EBoxMainWindow.AddAttrList(newItem, frameItem.lSendAttr, 0);
                EBoxMainWindow.AddAttrList(newItem, frameItem.lAckAttr, 1);
                m_CopyData.Add(newItem);
                j++;
                i++;
            }
            // The template gets the copied group's size with position 1, which is the state
            // btInSert_Click sets up at its start.
            m_nCurDataItem.nFrameFlags = (k & 0xff00) + 1;
            // Paste mode lasts until the next UpdateFrameData or UpdateReportData, which set
            // m_nCopyFlag back to 0 and restore the insert label.
            m_nCopyFlag = 1;
            btInSert.Content = "粘贴";
        }

        /// <summary>
        /// Rebuilds m_DisPlayData from a freshly loaded m_FrameData, with a send row and an ack row
        /// per frame, numbered group.row. Example: a two-frame group gives rows 1.1 and 1.2 for its
        /// first frame and 1.3 and 1.4 for its second, and the next group starts at 2.1. It ends by
        /// clearing the selection and the copy buffer.
        /// </summary>
        public void UpdateFrameData()
        {
            int nFNo = 1;
            int nFTNo = 1;
            int i = 0;
            ReprotConfig reportItem;
            // m_FrameData is replaced by the list EBoxMainWindow.GetDataItem returns for m_nType.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            m_DisPlayData.Clear();
            DisplayAllItem diplayItem = new DisplayAllItem();
            for (int k = 0; k < m_FrameData.Count; k++)
            {
                diplayItem = new DisplayAllItem();
                FrameDataItem frameItem = m_FrameData[k];
                // m_ComItem is a shared field; it is set per frame here, so after the loop it
                // refers to the last frame's port, or is left unchanged when the list is empty.
                m_ComItem = EBoxMainWindow.m_AllCOMItem[frameItem.nCOMType];
                i = 0;
                //塞入发送帧零件
                diplayItem.Number = nFNo.ToString() + "." + nFTNo.ToString();
                diplayItem.Protocol = sProtocol[frameItem.nProtocol];
                diplayItem.Status = sStatus[frameItem.nStatus];
                diplayItem.COMType = sComType[frameItem.nCOMType];
                diplayItem.Func = sFuncType[m_ComItem.nMode, 0];
                diplayItem.DelayTime = frameItem.nDelayTime.ToString();
                diplayItem.nSelectFlag = frameItem.nSelectFlag;
                diplayItem.AFColor = new SolidColorBrush(Color.FromRgb(0xD9, 0x44, 0xD1));
                diplayItem.BFColor = Brushes.Green;
                diplayItem.FrameData = new string[ComStandardPro.m_MaxColumn];
                diplayItem.DataColor = new SolidColorBrush[ComStandardPro.m_MaxColumn];
                // Each of the m_MaxColumn cells takes its text from GetDataDisplay (0 for the send
                // row, 1 for the ack row). A cell is blue where GetDataFrameType returns 1 and
                // black otherwise.
                for (int l = 0; l < ComStandardPro.m_MaxColumn; l++)
                {
                    diplayItem.sThickness = "0";
                    diplayItem.FrameData[l] = EBoxMainWindow.GetDataDisplay(frameItem, l, i, m_ComItem.nMode, 0);
                    if (EBoxMainWindow.GetDataFrameType(frameItem, l, i) == 1)
                    {
                        diplayItem.DataColor[l] = Brushes.Blue;
                    }
                    else
                    {
                        diplayItem.DataColor[l] = Brushes.Black;
                    }
                }
                // Report text goes only on a group's first frame (low byte 1). Handshake groups
                // are labelled as handshake frames; other groups show the address from
                // GetReportItem. Later handshake frames show their position, so low byte 3 reads
                // as the 3rd handshake frame.
                if ((frameItem.nFrameFlags & 0xff) == 1)
                {
                    if (frameItem.nHandFlags > 0)
                    {
                        diplayItem.sReport = "握手协议帧。";
                    }
                    else
                    {
                        //组织反馈信息
                        reportItem = EBoxMainWindow.GetReportItem(frameItem, m_nType);
                        // When GetReportItem returns null, the send row gets no report text.
                        if (reportItem != null)
                        {
                            // Mode 0 with status 1, or mode 1 with status 0, labels the address as
                            // the data source. Any other combination labels it as the local
                            // storage address when nCloudType is 1, and as the cloud address
                            // otherwise.
                            if ((frameItem.nStatus == 1 && m_ComItem.nMode == 0)
                                || (frameItem.nStatus == 0 && m_ComItem.nMode == 1))
                            {
                                diplayItem.sReport = "数据来源：" + reportItem.sDesAddr;
                            }
                            else
                            {
                                if (frameItem.nCloudType == 1)
                                {
                                    diplayItem.sReport = "本地存储地址：" + reportItem.sDesAddr;
                                }
                                else
                                {
                                    diplayItem.sReport = "上云地址：" + reportItem.sDesAddr;
                                }
                            }
                        }
                    }
                }
                else if (frameItem.nHandFlags > 0)
                {
                    diplayItem.sReport = "第" + (frameItem.nFrameFlags & 0xff).ToString() + "次握手协议帧。";
                }
                // Only the first row of a group, which is the send row of its first frame, gets
                // thickness 1.25; every other row keeps the 0 set in the column loop.
                if (nFTNo == 1)
                {
                    diplayItem.sThickness = "1.25";
                }
                m_DisPlayData.Add(diplayItem);
                nFTNo++;

                //塞入返回帧节点
                diplayItem = new DisplayAllItem();
                diplayItem.Number = nFNo.ToString() + "." + nFTNo.ToString();
                diplayItem.Protocol = sProtocol[frameItem.nProtocol];
                diplayItem.Status = sStatus[frameItem.nStatus];
                diplayItem.COMType = sComType[frameItem.nCOMType];
                // The ack row takes its function name from column 1 of sFuncType and shows
                // nFrameTimeout where the send row shows nDelayTime.
                diplayItem.Func = sFuncType[m_ComItem.nMode, 1];
                diplayItem.DelayTime = frameItem.nFrameTimeout.ToString();
                diplayItem.nSelectFlag = frameItem.nSelectFlag;
                diplayItem.AFColor = new SolidColorBrush(Color.FromRgb(0xD9, 0x44, 0xD1));
                diplayItem.FrameData = new string[ComStandardPro.m_MaxColumn];
                diplayItem.DataColor = new SolidColorBrush[ComStandardPro.m_MaxColumn];
                for (int l = 0; l < ComStandardPro.m_MaxColumn; l++)
                {
                    diplayItem.sThickness = "0";
                    diplayItem.FrameData[l] = EBoxMainWindow.GetDataDisplay(frameItem, l, 1, m_ComItem.nMode, 0);
                    if (EBoxMainWindow.GetDataFrameType(frameItem, l, 1) == 1)
                    {
                        diplayItem.DataColor[l] = Brushes.Blue;
                    }
                    else
                    {
                        diplayItem.DataColor[l] = Brushes.Black;
                    }
                }
                // With listening on (m_nListenFlag 1), the ack row shows the success and failure
                // counts and a green or red BFColor taken from nSucessFlag. Otherwise its report
                // text and BFColor are left unset.
                if (EBoxMainWindow.m_nListenFlag == 1)
                {
                    diplayItem.sReport = "成功次数：" + frameItem.nSucessTimes.ToString()
                    + ",失败次数：" + frameItem.nFailTimes.ToString();
                    if (frameItem.nSucessFlag == 1)
                    {
                        diplayItem.BFColor = Brushes.Green;
                    }
                    else
                    {
                        diplayItem.BFColor = Brushes.Red;
                    }
                }
                m_DisPlayData.Add(diplayItem);
                nFTNo++;
                // Compares the position byte with flags >> 8, so the group closes after frame n of
                // n, for example 0x0202, and the next row is numbered as the first row of the next
                // group.
                if ((frameItem.nFrameFlags & 0xff) == (frameItem.nFrameFlags >> 8))
                {
                    nFNo++;
                    nFTNo = 1;
                }
            }
            // After the refresh, every selection index is -1 and the copy buffer is empty, so any
            // rebuild drops a pending paste.
            this.mainDataGrid.Items.Refresh();
            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInSert.Content = "插入";
            m_CopyData.Clear();
        }
        /// <summary>
        /// Rebuilds m_DisPlayReportData with one row per non-handshake frame whose position byte is
        /// 0 or 1, numbered 1, 2, 3 in list order. It then resets the selection and copy state and
        /// relabels the delete, modify and select-all buttons from the checked count.
        /// </summary>
        public void UpdateReportData()
        {
            int nFNo = 1;
            int nNum = 0;
            ReprotConfig config = new ReprotConfig();
            // UpdateReportType runs before the list is read and before any GetReportItem call
            // below.
            EBoxMainWindow.UpdateReportType();
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            m_DisPlayReportData.Clear();
            DisplayReportItem diplayItem = new DisplayReportItem();

            for (int i = 0; i < m_FrameData.Count; i++)
            {
                diplayItem = new DisplayReportItem();
                FrameDataItem frameItem = m_FrameData[i];
                diplayItem.Number = nFNo.ToString();
                diplayItem.Protocol = sProtocol[frameItem.nProtocol];
                diplayItem.Status = sStatus[frameItem.nStatus];
                diplayItem.COMType = sComType[frameItem.nCOMType];
                diplayItem.DelayTime = frameItem.nDelayTime.ToString();
                diplayItem.nSelectFlag = frameItem.nSelectFlag;
                // Later positions and all handshake frames are skipped, so each group adds at most
                // one row; a frame at position 0 gets a row with only the basic columns filled.
                if ((frameItem.nFrameFlags & 0xff) <= 1 && frameItem.nHandFlags <= 0)
                {//握手协议帧不展示
                    if ((frameItem.nFrameFlags & 0xff) == 1)
                    {
                        //组织反馈信息
                        config = EBoxMainWindow.GetReportItem(frameItem, m_nType);
                        // The address columns and the report text (report plus source address
                        // list) all come from the GetReportItem result, which is used without a
                        // null test here.
                        diplayItem.sSourceAdd = config.sSourceAdd;
                        diplayItem.sDesAddr = config.sDesAddr;
                        diplayItem.sPLCAddr = config.sPLCAddr;
                        diplayItem.sAllPLCAddr = config.sAllPLCAddr;
                        diplayItem.sReport = config.sReport + "  " + config.sSourceAddlist;
                    }
                    m_DisPlayReportData.Add(diplayItem);
                    nFNo++;
                }
            }
            this.DGReport.Items.Refresh();
            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInSert.Content = "插入";
            // Button labels follow the checked count. Any checked frame switches delete and modify
            // to act on the checked set. Select-all becomes cancel-all, with m_nSelectFlag 1, only
            // when the count equals the full m_FrameData count.
            nNum = SelectFrameNum();
            if (nNum > 0)
            {
                btDel.Content = "删除勾选项";
                btModify.Content = "修改勾选项串口号";
                if (nNum == m_FrameData.Count)
                {
                    m_nSelectFlag = 1;
                    btAll.Content = "取消全选";
                }
                else
                {
                    m_nSelectFlag = 0;
                    btAll.Content = "全选";
                }
            }
            else
            {
                btDel.Content = "删除选中项";
                btModify.Content = "修改选中项";
                btAll.Content = "全选";
                m_nSelectFlag = 0;
            }
            m_CopyData.Clear();
        }

        //手动更新 格式框内的源采集数据偏移
        private void UpdateDataPos()
        {
            // Parses txtDataPos into the template's nDataOff, and for some protocols also
            // nDataOff2 and nDataDBNo, using the protocol chosen in comboxProtocol. A rejected
            // value shows a message and puts the stored value back in the text. Parse exceptions
            // go to the catch, which rewrites the text in the protocol's format and shows the
            // exception message.
            int shortDataOff = 0;
            // nPtotrolType is a data type threshold set per protocol and side; it is declared
            // outside the try so the catch can rebuild the text with it.
            int nPtotrolType = 0;
            //S7协议的DB模块 分两种情况
            //未经过PLC监听修改的 需要弹出.获取模块号信息  否则 不出现点  显示模块号信息
            string[] sdataPoint = new string[1];
            try
            {
                m_ComItem = EBoxMainWindow.m_AllCOMItem[m_nCurDataItem.nCOMType];
                // Status 0 on a mode-0 port, status 1 on a mode-1 port, or any mode-2 port uses
                // the protocol-specific formats below; every other case is read as a plain decimal
                // offset.
                if ((m_nCurDataItem.nStatus == 0 && m_ComItem.nMode == 0)
                    || (m_nCurDataItem.nStatus == 1 && m_ComItem.nMode == 1)
                    || m_ComItem.nMode == 2)
                {
                    int num;
                    switch (comboxProtocol.SelectedIndex)
                    {
                        case 0://I7000M/8*
                        case 1://Q800
                            // The threshold drops by one when a mode-2 port has status 1; the same
                            // pattern is used for protocols 6, 2/10/11 and 5.
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nPtotrolType = 1;
                            }
                            else
                            {
                                nPtotrolType = 2;
                            }
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (comboxDataType.SelectedIndex < nPtotrolType)
                            {
                                // The base-8 result is discarded; the call only throws on the
                                // digits 8 or 9, which sends the text to the catch. The stored
                                // offset keeps the decimal reading of the digits, so text 17
                                // stores 17.
                                Convert.ToInt32(txtDataPos.Text, 8);
                            }
                            if (shortDataOff >= 0)
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            else
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            return;
                        case 6://MFP-Cloud
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                                nPtotrolType = 0;
                            else
                                nPtotrolType = 1;
                            if (m_nCurDataItem.nDataType <= nPtotrolType)
                            {
                                // Bit and bool types are typed in hex, so text 1A stores 26. Text
                                // FFFFFFFF parses to -1 and is rejected as negative below.
                                shortDataOff = Convert.ToInt32(txtDataPos.Text, 16);//16进制转10进制
                            }
                            else
                            {
                                shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            }
                            if (shortDataOff >= 0)
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            else
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                if (m_nCurDataItem.nDataType <= nPtotrolType)
                                {
                                    // Puts the old value back in the base the user types in, which
                                    // is hex for the bit types.
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString("X");
                                }
                                else
                                {
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                                }
                            }
                            return;
                        case 7://MFP-Serial
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (shortDataOff < 0)
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            return;
                        //10:S7(扩展PPI)
                        //11:S7 TCP(扩展PPI)
                        //2:DL/T645-2007
                        case 2:
                        case 10:
                        case 11:
                            // Accepted forms are offset or offset.bit. For the DB data type
                            // (threshold plus 2) they are DBNo.offset or DBNo.offset.bit, so 15.16
                            // stores DB 15, offset 16, bit 0.
                            sdataPoint = txtDataPos.Text.Split('.');
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nPtotrolType = 1;
                            }
                            else
                            {
                                nPtotrolType = 2;
                            }
                            shortDataOff = m_nCurDataItem.nDataOff;
                            // nDataOff2 is cleared first, so a form without a bit part stores bit
                            // 0.
                            m_nCurDataItem.nDataOff2 = 0;
                            //DB数据的特殊源地址偏移 需要显示类似的15.16的情况
                            if (m_nCurDataItem.nDataType == nPtotrolType + 2)
                            {
                                // A wrong part count restores the text from the stored values and
                                // returns before any field changes.
                                if (sdataPoint.Length < 2 || sdataPoint.Length > 3)
                                {
                                    txtDataPos.Text = m_nCurDataItem.nDataDBNo.ToString() + "." + m_nCurDataItem.nDataOff.ToString();
                                    MessageBox.Show("源数据偏移填写错误");
                                    return;
                                }
                                // Fields are assigned as each part parses, so when a later part
                                // throws, the earlier fields already hold their new values when
                                // the catch rebuilds the text.
                                m_nCurDataItem.nDataDBNo = Convert.ToInt32(sdataPoint[0]);
                                m_nCurDataItem.nDataOff = Convert.ToInt32(sdataPoint[1]);
                                if (sdataPoint.Length == 3)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(sdataPoint[2]);
                                }
                            }
                            else
                            {
                                if (sdataPoint.Length < 1 || sdataPoint.Length > 2)
                                {
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                                    if (m_nCurDataItem.nDataType <= nPtotrolType)
                                    {
                                        txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                                    }
                                    MessageBox.Show("源数据偏移填写错误");
                                    return;
                                }
                                m_nCurDataItem.nDataOff = Convert.ToInt32(sdataPoint[0]);
                                if (sdataPoint.Length == 2)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(sdataPoint[1]);
                                }
                            }
                            // Reads back the offset just stored, so the shared assignment after
                            // the switch writes the new value and not the one read before parsing.
                            shortDataOff = m_nCurDataItem.nDataOff;
                            break;
                        case 3://LdxxV5V6-Serial
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            // This protocol rejects zero as well as negative offsets.
                            if (shortDataOff <= 0)
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            return;
                        case 8://MFS协议-Cloud（MODBUS）
                        case 9://MFS协议-Net
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (shortDataOff < 0)
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            return;
                        case 4://Kingview-Serial
                            sdataPoint = txtDataPos.Text.Split('.');
                            // The bit is cleared before the check, so rejected input also leaves
                            // nDataOff2 at 0, and the restored text shows only the offset.
                            m_nCurDataItem.nDataOff2 = 0;
                            // Accepts offset or offset.bit with the bit at most 15, so 20.7 stores
                            // offset 20, bit 7; more than one dot or a larger bit is rejected.
                            if (sdataPoint.Length > 2
                                || (sdataPoint.Length == 2 && Convert.ToInt32(sdataPoint[1]) > 0x0f))
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else
                            {
                                shortDataOff = Convert.ToInt32(sdataPoint[0]);
                                if (sdataPoint.Length == 2)
                                {
                                    m_nCurDataItem.nDataOff2 = Convert.ToInt32(sdataPoint[1]);
                                }
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            return;
                        //5.Sanyo-NET
                        case 5:
                            //BOOL/BIT为系统按16进制填  剩余的1st 11st某个继续填
                            if (m_ComItem.nMode == 2 && m_nCurDataItem.nStatus == 1)
                            {
                                nPtotrolType = 2;
                            }
                            else
                            {
                                nPtotrolType = 3;
                            }
                            // Bit types take the last character as a hex bit 0..F and any
                            // characters before it as a decimal offset. So 12A stores offset 12,
                            // bit 10, and A alone stores offset 0, bit 10. Empty text makes
                            // Substring throw, and the catch handles it.
                            if (m_nCurDataItem.nDataType <= nPtotrolType)
                            {
                                num = txtDataPos.Text.Length;
                                shortDataOff = 0;
                                m_nCurDataItem.nDataOff2 = Convert.ToInt32(txtDataPos.Text.Substring(num - 1, 1), 16);
                                if (num > 1)
                                {
                                    shortDataOff = Convert.ToInt32(txtDataPos.Text.Substring(0, num - 1));
                                }
                            }
                            else
                            {
                                shortDataOff = Convert.ToInt32(txtDataPos.Text);
                                //自然数顺序数据
                            }
                            if (shortDataOff >= 0)
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            else
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                if (m_nCurDataItem.nDataType <= nPtotrolType)
                                {
                                    if (m_nCurDataItem.nDataOff > 0)
                                    {
                                        // Rebuilds the offset-plus-hex-digit text, leaving out the
                                        // offset when it is 0.
                                        txtDataPos.Text = m_nCurDataItem.nDataOff.ToString()
                                            + m_nCurDataItem.nDataOff2.ToString("X1");
                                    }
                                    else
                                    {
                                        txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                                    }
                                }
                                else
                                {
                                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                                }
                            }
                            return;
                        case 12:
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            if (shortDataOff < 0)
                            {
                                MessageBox.Show("源数据偏移填写错误");
                                txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                            }
                            else
                            {
                                m_nCurDataItem.nDataOff = shortDataOff;
                            }
                            return;
                        default:
                            shortDataOff = Convert.ToInt32(txtDataPos.Text);
                            break;
                    }
                    // Only the DB-style cases and the default case get here; every other case
                    // returns inside the switch.
                    m_nCurDataItem.nDataOff = shortDataOff;
                }
                else
                {
                    // Outside those port and status combinations, the text is always read as a
                    // plain decimal offset.
                    shortDataOff = Convert.ToInt32(txtDataPos.Text);
                    m_nCurDataItem.nDataOff = shortDataOff;
                }
            }
            catch (Exception ex)
            {
                // For combo indexes 2, 10 and 11, the text is rebuilt from the stored fields as
                // [DBNo.]offset[.bit]. The bit is shown for bit types or whenever it is nonzero.
                if (comboxProtocol.SelectedIndex == 2 || comboxProtocol.SelectedIndex == 11 || comboxProtocol.SelectedIndex == 10)
                {
                    //S7(扩展PPI) 还原错误的配置
                    txtDataPos.Text = "";
                    if (m_nCurDataItem.nDataType == nPtotrolType + 2)
                    {
                        txtDataPos.Text = m_nCurDataItem.nDataDBNo.ToString() + ".";
                    }
                    txtDataPos.Text += m_nCurDataItem.nDataOff.ToString();
                    if (m_nCurDataItem.nDataType <= nPtotrolType || m_nCurDataItem.nDataOff2 > 0)
                    {
                        txtDataPos.Text += "." + m_nCurDataItem.nDataOff2.ToString();
                    }
                }
                else if (m_nCurDataItem.nProtocol == 5 && m_nCurDataItem.nDataType <= nPtotrolType)
                {//Sanyo-NET协议BOOL/BIT十六进制格式  还原
                    // Sanyo bit types get back their offset-plus-hex-digit form; this branch and
                    // the MFP-Cloud one test the template's nProtocol, not the combo index.
                    if (m_nCurDataItem.nDataOff > 0)
                    {
                        txtDataPos.Text = m_nCurDataItem.nDataOff.ToString() + m_nCurDataItem.nDataOff2.ToString("X1");
                    }
                    else
                    {
                        txtDataPos.Text = m_nCurDataItem.nDataOff2.ToString("X1");
                    }
                }
                else if (m_nCurDataItem.nProtocol == 6 && m_nCurDataItem.nDataType <= nPtotrolType)
                {//MFP-Cloud协议 Bit/Bool型 还原 16进制
                    // MFP-Cloud bit types are shown in hex, the same base they are typed in.
                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString("X");
                }
                else
                {
                    // All other protocols show the decimal offset and clear nDataOff2.
                    txtDataPos.Text = m_nCurDataItem.nDataOff.ToString();
                    m_nCurDataItem.nDataOff2 = 0;
                }
                // The exception message is shown after the text is restored; the template keeps
                // any fields that were assigned before the throw.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
