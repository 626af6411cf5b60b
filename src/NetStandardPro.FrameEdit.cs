/*
 * Edits the list of network frames shown in the window by inserting, pasting, copying, deleting,
 * clearing and modifying frames, then rebuilds the two grids that display them. Frames are grouped
 * by nFrameFlags. Its high byte holds the frame count of a chained group and its low byte the
 * 1-based position inside it, so most edits first step back from the selected row m_nCurItem to
 * the group's first frame. After GetFrameDataPara succeeds, insert and modify use m_nCurDataItem
 * as a template, which is copied into FrameDataItem objects in m_FrameData. Afterwards
 * UpdateReportData and UpdateFrameData reload m_FrameData from
 * EBoxMainWindow.GetDataItem(m_nType), rebuild m_DisPlayReportData and m_DisPlayData, and reset
 * the selection indexes and the copy state shared by btCopy_Click and btInSert_Click.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EBOX
{
    /// <summary>
    /// NetStandardPro.xaml 的交互逻辑
    /// </summary>
    public partial class NetStandardPro : Window
    {
        /// <summary>
        /// Inserts frames in front of the group that holds the selected row. They are either the
        /// frames held by a pending copy, or new frames built from m_nCurDataItem. New frames may
        /// be preceded by handshake frames and may be split into one frame per polled address.
        /// </summary>
        private void btInSert_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            int m = 0;
            int n = 0;

            #region 插入指令配置
            // m_nCurItem is -1 when no row is selected; UpdateFrameData and UpdateReportData both
            // set it back to -1 at the end of every rebuild.
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            if (m_nCurDataItem.nProtocol == 16)
            {
                MessageBox.Show("OPCUA协议当前版本不可用。。。");
                return;
            }
            FrameDataItem frameItem = m_FrameData[m_nCurItem];
            // j is the group's frame count (high byte) and k the selected frame's 1-based position
            // (low byte); stepping back k-1 rows gives the group's first row. For example, flags
            // 0x0302 at row 7 give j=3, k=2 and i=6, so new frames land before row 6 rather than
            // inside the group.
            j = (frameItem.nFrameFlags >> 8) & 0xFF;
            k = frameItem.nFrameFlags & 0xFF;
            i = m_nCurItem - (k - 1);
            k = 1;
            FrameDataItem FirstItem = new FrameDataItem();

            #region 复制操作 
            // btCopy_Click sets m_nCopyFlag to 1 and both grid rebuilds set it back to 0; while it
            // is 1, this click pastes the group stored in m_CopyData and skips reading the form.
            if (m_nCopyFlag == 1)
            {

                k = 0;
                for (; k < m_CopyData.Count; k++)
                {
                    FrameDataItem curItem = m_CopyData[k];
                    // A fresh FrameDataItem with new attribute collections is built for each
                    // pasted frame instead of inserting the m_CopyData entry itself.
                    var item = new FrameDataItem();
                    item.lSendAttr = new ObservableCollection<DataInfo>();
                    item.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(item, curItem);
                    EBoxMainWindow.AddAttrList(item, curItem.lSendAttr, 0);
                    EBoxMainWindow.AddAttrList(item, curItem.lAckAttr, 1);
                    // i advances after each insert so the pasted frames keep their original order
                    // in front of the selected group.
                    m_FrameData.Insert(i, item);
                    i++;
                }
                // After renumbering, both grids are rebuilt; the rebuild sets m_nCopyFlag to 0 and
                // empties m_CopyData, so this copy is pasted once and the button text returns to
                // insert.
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
                return;
            }
            #endregion
            // When GetFrameDataPara returns false the insert stops with m_FrameData unchanged.
            if (GetFrameDataPara() == false)
            {
                return;
            }

            #region 插入操作
            // These flags are set on the template before any frame is built from it, so each frame
            // created below is built with them.
            m_nCurDataItem.nDIDataFlag = 1;
            m_nCurDataItem.nDIOffFlag = 1;
            m_nCurDataItem.nSelectFlag = 0;
            // n keeps the group layout read from the form, because nFrameFlags is overwritten
            // while handshake frames are built.
            n = m_nCurDataItem.nFrameFlags;//暂存插入内容中 总帧数 配置信息
                                           //增加首帧 并 获取ID号
            if (IsAddFristFrameData(m_nCurDataItem) && m_NetItem.nMode < 2)
            {
                // Handshake frames are added only when IsAddFristFrameData agrees and nMode is
                // below 2. The high byte set here is the handshake length: 0x101 is one frame,
                // 0x201 two and 0x401 four, each starting at position 1. For protocols not listed,
                // nFrameFlags keeps the value read from the form.
                switch (m_nCurDataItem.nProtocol)
                {
                    case 1:     //Omron
                    case 14:     //Omron Ext
                        m_nCurDataItem.nFrameFlags = 0x101;
                        break;
                    case 2:     //Siemens TCP
                    case 3:     //Siemens ISO
                    case 4:     //Siemens TPro
                    case 5:     //Siemens UDP
                    case 6:     //Siemens S7 Plus
                    case 15:     //Siemens Ext
                        m_nCurDataItem.nFrameFlags = 0x201;
                        break;
                    case 16:     //OPC UA
                        m_nCurDataItem.nFrameFlags = 0x401;
                        m_nCurDataItem.nOpcUaId = EBoxMainWindow.m_nOPCUAID;
                        break;
                    default:
                        break;
                }

                j = (m_nCurDataItem.nFrameFlags >> 8) & 0xFF;             //串帧数
                k = 1;
                // Each pass builds one handshake frame: nHandFlags 1 marks it, nFrameNum is one
                // past the current count, the protocol routine fills the template, and a copy is
                // inserted at i.
                while (k <= j)
                {
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    m_nCurDataItem.nHandFlags = 1;

                    // The protocol routine is called after nFrameNum and nFrameFlags are set, so
                    // it receives the position of the frame being built.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 1:     //Omron
                            UpdateOmronHandProtocol(m_nCurDataItem);
                            break;
                        case 2:     //Siemens TCP
                        case 3:     //Siemens ISO
                        case 4:     //Siemens TPro
                        case 5:     //Siemens UDP
                        case 6:     //Siemens s7plus
                        case 15:     //Siemens ext
                            UpdateS7HandProtocol(m_nCurDataItem);
                            break;
                        case 14:     //FANUC
                            UpdateFANUCHandProtocol(m_nCurDataItem);
                            break;
                        case 16:     //OPC UA
                            UpdateOPCUAHandProtocol(m_nCurDataItem);
                            break;
                        default:
                            break;
                    }

                    FrameDataItem item = new FrameDataItem();
                    item.lSendAttr = new ObservableCollection<DataInfo>();
                    item.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(item, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(item, m_RcvAttrList, 1);
                    m_FrameData.Insert(i, item);
                    // The low byte rises to 2, 3 and so on, so consecutive handshake frames carry
                    // consecutive positions within the same group.
                    m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                    k++;
                    i++;
                }
            }
            else
            {//组装首帧部分暂存的配置信息
                // With no handshake added, n is forced to a one-frame layout, so the non-polled
                // path below inserts the user data as a single frame whatever layout the form
                // held.
                n = 0x0101;
            }
            // Cleared before the data frames are built so that none of them is marked as a
            // handshake frame.
            m_nCurDataItem.nHandFlags = 0;
            // In nMode 0 a write (nStatus 1) with a data type is split into nNumber single-frame
            // groups, one per address. Any other case takes the else branch and inserts one group
            // shaped by n.
            if (m_NetItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0)    //组装轮询数据
            {
                // m counts the remaining addresses, and nNumber becomes 1 because each frame
                // covers one address. If nNumber is 0 or below, the loop does not run and no data
                // frame is inserted.
                m = m_nCurDataItem.nNumber;
                m_nCurDataItem.nNumber = 1;
                while (m > 0)
                {
                    // Each polled address forms its own one-frame group, so j is 1 and the inner
                    // loop runs once per address.
                    m_nCurDataItem.nFrameFlags = 0x0101;    //单帧
                    j = (m_nCurDataItem.nFrameFlags >> 8) & 0xFF;             //串帧数
                    k = 1;
                    while (k <= j)
                    {
                        m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                        m_nCurDataItem.nDIDataFlag = 1;
                        m_nCurDataItem.nDIOffFlag = 1;
                        if (m_NetItem.nMode == 2)
                        {
                            m_nCurDataItem.nListenMode = 2;
                        }
                        // UpdateProtocolData runs after the per-frame fields are set and before
                        // the copy, so whatever it derives from them is what the inserted frame
                        // receives.
                        UpdateProtocolData(m_nCurDataItem);
                        FrameDataItem item = new FrameDataItem();
                        item.lSendAttr = new ObservableCollection<DataInfo>();
                        item.lAckAttr = new ObservableCollection<DataInfo>();
                        EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(item, m_SendAttrList, 0);
                        EBoxMainWindow.AddAttrList(item, m_RcvAttrList, 1);
                        m_FrameData.Insert(i, item);
                        m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                        k++;
                        i++;
                    }
                    // Resets the low byte to position 1 for the next address while keeping the
                    // high byte.
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) + 1;
                    m--;
                    m_nCurDataItem.nNumber = 1;     //修改轮询数

                    //修改轮询地址
                    m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                    // Moves nDesOff, and for bit types nDesOff2, to the next address. The step
                    // depends on the protocol and on nDataType/nDesType.
                    switch (m_nCurDataItem.nProtocol)
                    {
                        case 1:     //Omron
                        case 13:
                            // For BOOL, nDesOff2 is a bit index from 0 to 15 that carries into
                            // nDesOff. With nDesOff 100 and nDesOff2 15, the step gives nDesOff2
                            // 16, then nDesOff 101 and nDesOff2 0.
                            if (m_nCurDataItem.nDataType == 1)  //BOOL
                            {
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0xF;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        case 2:     //Siemens TCP
                        case 3:     //Siemens ISO
                        case 4:     //Siemens TPro
                        case 5:     //Siemens UDP
                        case 6:     //Siemens s7plus
                        case 15:     //Siemens ext
                            // BOOL bits carry every 8, so nDesOff2 7 becomes 0 and nDesOff goes up
                            // by 1. Other data types move nDesOff by 2.
                            if (m_nCurDataItem.nDataType == 1)  //BOOL
                            {
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 3);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x7;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 2;
                            }
                            break;
                        case 0:     //Mitsubishi A
                            // Data type 2 with nDesType 0 moves by 16; every other combination
                            // moves by 1.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)  //Char D
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        case 7:         //Mitsubishi iQ-R
                        case 10:        //Mitsubishi iQ-2
                        case 11:        //Fuji SPBUS
                            // As in the case above, but nDesType 0 and 1 both take the step of 16.
                            if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)  //Char D;W
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        case 8:         //Keyence
                        case 12:        //modbus
                            // Here nDesOff holds an octal number written with decimal digits. It
                            // is read as octal, stepped, then written back as octal digits: 17
                            // reads as 15, plus 1 is 16, stored as 20. A digit 8 or 9 in nDesOff
                            // makes Convert.ToInt32 throw a FormatException.
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)  //XB
                            {
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)  //CR
                            {
                                // Same octal round trip with a step of 16: 17 reads as 15, plus 16
                                // is 31, stored back as 37.
                                m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                            }
                            else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)  //GR
                            {
                                // This type keeps plain decimal numbering and moves by 16.
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        case 9:     //Keyence KV(TF)
                            // X, Y and M bits (nDesType 0 to 2) carry into nDesOff every 16, like
                            // the Omron BOOL case.
                            if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)    //X\Y\M
                            {
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0xF;
                            }
                            else
                            {
                                m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            }
                            break;
                        default:
                            m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                            break;
                    }
                }
            }
            else//插入用户数据
            {
                // Non-polled data goes in as one group shaped by n: its high byte gives the frame
                // count and positions start at 1. After a handshake, n keeps the form's layout;
                // otherwise it is 0x0101.
                m_nCurDataItem.nFrameFlags = (n & 0xFF00) + 1;
                j = (n >> 8) & 0xFF;             //串帧数
                k = 1;
                while (k <= j)
                {
                    m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                    m_nCurDataItem.nDIDataFlag = 1;
                    m_nCurDataItem.nDIOffFlag = 1;
                    if (m_NetItem.nMode == 2)
                    {
                        m_nCurDataItem.nListenMode = 2;
                    }
                    UpdateProtocolData(m_nCurDataItem);

                    FrameDataItem item = new FrameDataItem();
                    item.lSendAttr = new ObservableCollection<DataInfo>();
                    item.lAckAttr = new ObservableCollection<DataInfo>();
                    EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                    EBoxMainWindow.AddAttrList(item, m_SendAttrList, 0);
                    EBoxMainWindow.AddAttrList(item, m_RcvAttrList, 1);
                    m_FrameData.Insert(i, item);
                    m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                    k++;
                    i++;
                }
                // Leaves the template at position 1 with the same frame count for the next edit.
                m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) + 1;
            }
            #endregion
            // After all inserts, UpdateFrameNum is called for m_nType and both grids are rebuilt;
            // the rebuild reloads m_FrameData and clears the selection.
            EBoxMainWindow.UpdateFrameNum(m_nType);
            UpdateReportData();
            UpdateFrameData();
            #endregion
        }

        /// <summary>
        /// Copies the whole group that holds the selected row into m_CopyData and switches btInSert
        /// into paste mode. Handshake frames are refused. Nothing is inserted until btInSert_Click
        /// runs.
        /// </summary>
        private void btCopy_Click(object sender, RoutedEventArgs e)
        {

            int i = 0;
            int j = 0;
            int k = 0;
            int m = 0;
            if (m_nCurItem < 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            FrameDataItem frameItem = m_FrameData[m_nCurItem];

            if (frameItem.nHandFlags > 0)
            {
                MessageBox.Show("握手协议无法复制", "错误");
                return;
            }
            j = (frameItem.nFrameFlags >> 8) & 0xFF;
            k = frameItem.nFrameFlags & 0xFF;
            // This is the same group walk as in btInSert_Click. i moves back to the group's first
            // row, so the copy starts at position 1 and takes all j frames.
            i = m_nCurItem - (k - 1);
            k = 1;
            m = frameItem.nFrameFlags;
            // Any earlier copy is dropped, so m_CopyData holds one group at a time.
            m_CopyData.Clear();
            FrameDataItem item = new FrameDataItem();
            while (k <= j)
            {
                frameItem = m_FrameData[i];
                item = new FrameDataItem();
                item.lSendAttr = new ObservableCollection<DataInfo>();
                item.lAckAttr = new ObservableCollection<DataInfo>();
                EBoxMainWindow.CopyFrameData(item, frameItem);
                EBoxMainWindow.AddAttrList(item, frameItem.lSendAttr, 0);
                EBoxMainWindow.AddAttrList(item, frameItem.lAckAttr, 1);
                m_CopyData.Add(item);
                k++;
                i++;
            }
            // m kept the selected frame's flags. The template takes the copied group's frame count
            // at position 1.
            m_nCurDataItem.nFrameFlags = (m & 0xFF00) + 1;
            m_nCopyFlag = 1;
            // The button now reads as paste. UpdateFrameData or UpdateReportData sets it back and
            // empties m_CopyData, which cancels the pending paste.
            btInSert.Content = "粘贴";
        }
        /// <summary>
        /// Deletes either every ticked frame through DelSelectFrame, or the group of the selected
        /// row. Deleting a handshake frame removes every frame with the same protocol and slave IP.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            int m = 0;
            int nLen = 0;
            int port = 0;
            int protocol = 0;
            uint ipaddr = 0;

            // When SelectFrameNum returns more than 0, the ticked frames are deleted and the
            // selected row is ignored, even if no row is selected.
            nLen = SelectFrameNum();
            if (m_nCurItem < 0 && nLen == 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            if (m_FrameData.Count <= 0)
            {
                MessageBox.Show("数据列表为空。。。", "错误");
                return;
            }

            MessageBoxResult res = MessageBox.Show("是否要删除本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (MessageBoxResult.Yes == res)
            {
                if (nLen > 0)
                {
                    DelSelectFrame();
                }
                else
                {
                    FrameDataItem frameItem = m_FrameData[m_nCurItem];
                    FrameDataItem item = new FrameDataItem();
                    // The scan over all frames with the handshake frame's protocol and nSlaveIP
                    // runs from the end, so RemoveAt does not shift rows not yet visited. This
                    // path returns before DelHandProtocol is called.
                    if (frameItem.nHandFlags >= 1)    //握手指令i查找本IP本端口的配置
                    {
                        i = m_FrameData.Count;
                        for (int ii = i - 1; ii >= 0; ii--)
                        {
                            item = m_FrameData[ii];
                            if (frameItem.nProtocol == item.nProtocol && frameItem.nSlaveIP == item.nSlaveIP)
                            {
                                m_FrameData.RemoveAt(ii);
                            }
                        }
                        EBoxMainWindow.UpdateFrameNum(m_nType);
                        UpdateReportData();
                        UpdateFrameData();
                        return;
                    }
                    ipaddr = frameItem.nSlaveIP;
                    port = frameItem.nDesPort;
                    protocol = frameItem.nProtocol;
                    m_nCurDataItem.nFrameFlags = ((frameItem.nFrameFlags) & 0xFF00) + 1;
                    j = (frameItem.nFrameFlags >> 8) & 0xFF;
                    k = frameItem.nFrameFlags & 0xFF;
                    // i is the group's first row. Removing at i j times deletes the whole group,
                    // since each removal moves the next row down to i: a selected frame with flags
                    // 0x0302 at row 5 removes rows 4, 5 and 6.
                    i = m_nCurItem - (k - 1);

                    k = 1;
                    m = i + 1;
                    while (k <= j)
                    {
                        m++;
                        m_FrameData.RemoveAt(i);
                        k++;
                    }
                }
                // DelHandProtocol receives the deleted group's protocol, slave IP and port; on the
                // ticked-frame path these keep their initial values of 0.
                DelHandProtocol(protocol, ipaddr, port);
                EBoxMainWindow.UpdateFrameNum(m_nType);
                UpdateReportData();
                UpdateFrameData();
            }
        }

        /// <summary>
        /// Empties m_FrameData after a Yes answer, then rebuilds both grids from the emptied list.
        /// </summary>
        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult res = MessageBox.Show("是否要清空当前所有数据帧配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (MessageBoxResult.Yes == res)
            {
                m_FrameData.Clear();
                UpdateReportData();
                UpdateFrameData();
            }
        }

        /// <summary>
        /// Applies the form to the ticked frames through ModifySelectFrameIP, or rewrites the group
        /// of the selected row in place. For polled writes, the first address goes into the
        /// existing group and each further address is appended to the end of the list as its own
        /// single frame.
        /// </summary>
        private void btModify_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            int m = 0;
            int n = 0;
            int nLen = 0;
            uint ipaddr = 0;

            // Ticked frames take priority over the selected row, as in btDel_Click.
            nLen = SelectFrameNum();
            if (m_nCurItem < 0 && nLen == 0)
            {
                MessageBox.Show("请先选中一条指令后再操作", "错误");
                return;
            }
            if (GetFrameDataPara() == false)
            {
                return;
            }
            MessageBoxResult res = MessageBox.Show("是否要修改本条配置？ 此操作不可逆！", "警告", MessageBoxButton.YesNo);
            if (MessageBoxResult.Yes == res)
            {
                if (nLen > 0)
                {
                    ModifySelectFrameIP(m_nCurDataItem);
                }
                else
                {
                    FrameDataItem frameItem = m_FrameData[m_nCurItem];
                    if (m_nCurDataItem.nProtocol != frameItem.nProtocol)
                    {
                        MessageBox.Show("不同协议间的数据帧无法进行修改！");
                        return;
                    }
                    // The template takes the existing group's frame count at position 1, so the
                    // rewritten group keeps its size.
                    m_nCurDataItem.nFrameFlags = ((frameItem.nFrameFlags) & 0xFF00) + 1;
                    j = (frameItem.nFrameFlags >> 8) & 0xFF;
                    k = frameItem.nFrameFlags & 0xFF;
                    // A handshake frame may not be changed to nStatus 1. Every frame with the same
                    // protocol and the old nSlaveIP, data frames included, receives the new slave
                    // IP, destination port and host port.
                    if (frameItem.nHandFlags >= 1)
                    {
                        if (m_nCurDataItem.nStatus == 1)
                        {
                            MessageBox.Show("握手协议帧不能修改为写操作！");
                            return;
                        }
                        ipaddr = frameItem.nSlaveIP;
                        i = m_FrameData.Count;
                        for (int ii = i - 1; ii >= 0; ii--)
                        {
                            FrameDataItem item = m_FrameData[ii];
                            if (frameItem.nProtocol == item.nProtocol && ipaddr == item.nSlaveIP)
                            {
                                item.nSlaveIP = m_nCurDataItem.nSlaveIP;
                                item.nDesPort = m_nCurDataItem.nDesPort;
                                item.nHostPort = m_nCurDataItem.nHostPort;
                            }
                        }
                    }
                    // n keeps the address count from the form. For a polled write, nNumber is cut
                    // to 1 because the existing group covers only the first address.
                    n = m_nCurDataItem.nNumber;
                    if (m_NetItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0)    //组装轮询数据
                    {
                        m_nCurDataItem.nNumber = 1;
                    }

                    i = m_nCurItem - (k - 1);
                    k = 1;
                    // Each frame of the group is overwritten in place: the FrameDataItem at row i
                    // receives the template and the form's attribute lists, and nHandFlags comes
                    // from the original frame.
                    m_nCurDataItem.nFrameNum = i + 1;
                    m_nCurDataItem.nHandFlags = frameItem.nHandFlags;
                    while (k <= j)
                    {
                        UpdateProtocolData(m_nCurDataItem);
                        frameItem = m_FrameData[i];
                        EBoxMainWindow.CopyFrameData(frameItem, m_nCurDataItem);
                        EBoxMainWindow.AddAttrList(frameItem, m_SendAttrList, 0);
                        EBoxMainWindow.AddAttrList(frameItem, m_RcvAttrList, 1);
                        m_nCurDataItem.nFrameNum = m_nCurDataItem.nFrameNum + 1;
                        m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                        k++;
                        i++;
                    }
                    // One address now sits in the rewritten group, so n drops by 1 below; with
                    // nNumber 4, three more frames are appended.
                    m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) + 1;
                    n--;
                    // frameItem is the last row rewritten in the loop, so extra addresses are
                    // added only when that frame is not a handshake frame.
                    if (m_NetItem.nMode == 0 && m_nCurDataItem.nStatus == 1 && m_nCurDataItem.nDataType > 0 && frameItem.nHandFlags == 0)    //组装轮询数据
                    {
                        m_nCurDataItem.nNumber = 1;
                        while (n > 0)
                        {
                            m_nCurDataItem.nNumber = 1;
                            //修改轮询地址
                            m_nCurDataItem.nDataOff = m_nCurDataItem.nDataOff + 1;
                            // The address steps match those in btInSert_Click, but here the step
                            // comes before each new frame is built, because the first address
                            // already sits in the rewritten group.
                            switch (m_nCurDataItem.nProtocol)
                            {
                                case 1:     //Omron
                                case 13:     //Omron Ext                                
                                    if (m_nCurDataItem.nDataType == 1)  //BOOL
                                    {
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0xF;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    }
                                    break;
                                case 2:     //Siemens TCP
                                case 3:     //Siemens ISO
                                case 4:     //Siemens TPro
                                case 5:     //Siemens UDP
                                case 6:     //Siemens s7plus
                                case 15:     //Siemens ext
                                    if (m_nCurDataItem.nDataType == 1)  //BOOL
                                    {
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 3);
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0x7;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 2;
                                    }
                                    break;
                                case 0:     //Mitsubishi A
                                    if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)  //Char D
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    }
                                    break;
                                case 7:     //Mitsubishi iQ-R
                                case 10:     //Mitsubishi iQ-F/Q/L
                                case 11:     //Fuji
                                    if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType <= 1)  //Char D;W
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    }
                                    break;
                                case 8:     //Keyence
                                case 12:     //Modbus
                                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType == 0)  //XB
                                    {
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 1;
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                                    }
                                    else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 0)  //CR
                                    {
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(m_nCurDataItem.nDesOff.ToString(), 8) + 16;
                                        m_nCurDataItem.nDesOff = Convert.ToInt32(Convert.ToString(m_nCurDataItem.nDesOff, 8));
                                    }
                                    else if (m_nCurDataItem.nDataType == 2 && m_nCurDataItem.nDesType == 1)  //GR
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 16;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    }
                                    break;
                                case 9:     //Keyence V
                                    if (m_nCurDataItem.nDataType == 1 && m_nCurDataItem.nDesType <= 2)    //X\Y\M
                                    {
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 + 1;
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + (m_nCurDataItem.nDesOff2 >> 4);
                                        m_nCurDataItem.nDesOff2 = m_nCurDataItem.nDesOff2 & 0xF;
                                    }
                                    else
                                    {
                                        m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    }
                                    break;
                                default:
                                    m_nCurDataItem.nDesOff = m_nCurDataItem.nDesOff + 1;
                                    break;
                            }
                            m_nCurDataItem.nFrameFlags = 0x0101;    //单帧
                            j = (m_nCurDataItem.nFrameFlags >> 8) & 0xFF;             //串帧数
                            k = 1;
                            while (k <= j)
                            {
                                m_nCurDataItem.nFrameNum = m_FrameData.Count + 1;
                                m_nCurDataItem.nDIDataFlag = 1;
                                m_nCurDataItem.nDIOffFlag = 1;
                                if (m_NetItem.nMode == 2)
                                {
                                    m_nCurDataItem.nListenMode = 2;
                                }
                                UpdateProtocolData(m_nCurDataItem);
                                FrameDataItem item = new FrameDataItem();
                                item.lSendAttr = new ObservableCollection<DataInfo>();
                                item.lAckAttr = new ObservableCollection<DataInfo>();
                                EBoxMainWindow.CopyFrameData(item, m_nCurDataItem);
                                EBoxMainWindow.AddAttrList(item, m_SendAttrList, 0);
                                EBoxMainWindow.AddAttrList(item, m_RcvAttrList, 1);
                                // Appended at the end of m_FrameData, not next to the rewritten
                                // group.
                                m_FrameData.Add(item);
                                m_nCurDataItem.nFrameFlags = m_nCurDataItem.nFrameFlags + 1;
                                k++;
                                i++;
                            }
                            m_nCurDataItem.nFrameFlags = (m_nCurDataItem.nFrameFlags & 0xFF00) + 1;
                            n--;
                        }
                    }
                }
                UpdateReportData();
                UpdateFrameData();
            }

        }

        /// <summary>
        /// Reloads m_FrameData and rebuilds m_DisPlayData with two rows per frame, labelled with
        /// sFuncType[0] and sFuncType[1]. Then it resets the selection and paste state.
        /// </summary>
        public void UpdateFrameData()
        {
            // i is the group number and j the row within the group; together they form labels such
            // as 2.3.
            int i = 1;
            int j = 1;
            int k = 0;
            // m_FrameData is replaced with whatever GetDataItem returns for m_nType, so the rows
            // follow that list.
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);

            m_DisPlayData.Clear();
            DisplayAllItem DisplayItem = new DisplayAllItem();
            for (int m = 0; m < m_FrameData.Count; m++)
            {
                DisplayItem = new DisplayAllItem();
                FrameDataItem item = m_FrameData[m];
                k = 0;
                DisplayItem.Number = i.ToString() + "." + j.ToString();
                DisplayItem.Protocol = sProtocol[item.nProtocol];
                DisplayItem.Status = sStatus[item.nStatus];
                DisplayItem.COMType = sCOMType[item.nCOMType];
                // nSlaveIP holds the IPv4 address with the first octet in the highest byte, so
                // 0x01020304 shows as 1.2.3.4.
                DisplayItem.COMType = DisplayItem.COMType + ":" + ((item.nSlaveIP >> 24) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 16) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 8) & 0xFF).ToString() + "." + (item.nSlaveIP & 0xFF).ToString();
                DisplayItem.COMType = DisplayItem.COMType + " 端口号:" + item.nDesPort.ToString();
                DisplayItem.Func = sFuncType[0];
                DisplayItem.DelayTime = item.nDelayTime.ToString();
                DisplayItem.nSelectFlag = item.nSelectFlag;
                DisplayItem.sThickness = "0";
                DisplayItem.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                DisplayItem.BFColor = Brushes.Green;
                DisplayItem.FrameData = new string[m_MaxColumn];
                DisplayItem.DataColor = new SolidColorBrush[m_MaxColumn];
                // Fills one cell per column up to m_MaxColumn. The third GetDataDisplay argument
                // is 0 for this first row and 1 for the second row of the same frame.
                for (int n = 0; n < m_MaxColumn; n++)
                {
                    DisplayItem.FrameData[n] = EBoxMainWindow.GetDataDisplay(item, n, k, m_NetItem.nMode, 0);
                    // Cells whose GetDataFrameType is 1 are drawn blue and all others black.
                    if (EBoxMainWindow.GetDataFrameType(item, n, k) == 1)   //0-head 1-fun 2-data 3-addr 4-len  
                    {
                        DisplayItem.DataColor[n] = Brushes.Blue;
                    }
                    else
                    {
                        DisplayItem.DataColor[n] = Brushes.Black;
                    }
                }
                // Report text is set on a group's first frame. Later frames get text only when
                // they are handshake frames, which names their position.
                if ((item.nFrameFlags & 0xFF) == 1)
                {
                    if (item.nHandFlags > 0)
                    {
                        DisplayItem.sReport = "握手协议帧。";
                    }
                    else
                    {
                        ReprotConfig rcItem = EBoxMainWindow.GetReportItem(item, m_nType);
                        if (rcItem != null)
                        {
                            // && binds tighter than ||, so this means nStatus 1 in nMode 0, or
                            // nStatus 0 in nMode 1. Those rows show the data source; other rows
                            // show a storage target, local when nCloudType is 1.
                            if (item.nStatus == 1 && m_NetItem.nMode == 0 || item.nStatus == 0 && m_NetItem.nMode == 1)
                            {
                                DisplayItem.sReport = "数据来源：" + rcItem.sDesAddr;
                            }
                            else
                            {
                                if (item.nCloudType == 1)
                                {
                                    DisplayItem.sReport = "本地存储地址：" + rcItem.sDesAddr;
                                }
                                else
                                {
                                    DisplayItem.sReport = "上云地址：" + rcItem.sDesAddr;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (item.nHandFlags > 0)
                    {
                        DisplayItem.sReport = "第" + (item.nFrameFlags & 0xFF).ToString() + "次握手协议帧。";
                    }
                }
                // The first row of each group gets a thicker border, which marks where a group
                // starts.
                if (j == 1)
                {
                    DisplayItem.sThickness = "1.25";
                }
                m_DisPlayData.Add(DisplayItem);

                #region 下半部分
                j = j + 1;
                DisplayItem = new DisplayAllItem();
                DisplayItem.Number = i.ToString() + "." + j.ToString();
                DisplayItem.Protocol = sProtocol[item.nProtocol];
                DisplayItem.Status = sStatus[item.nStatus];
                DisplayItem.COMType = sCOMType[item.nCOMType];
                DisplayItem.COMType = DisplayItem.COMType + ":" + ((item.nSlaveIP >> 24) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 16) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 8) & 0xFF).ToString() + "." + (item.nSlaveIP & 0xFF).ToString();
                DisplayItem.COMType = DisplayItem.COMType + " 端口号:" + item.nDesPort.ToString();
                DisplayItem.Func = sFuncType[1];
                DisplayItem.DelayTime = item.nFrameTimeout.ToString();
                DisplayItem.nSelectFlag = item.nSelectFlag;
                DisplayItem.sThickness = "0";
                DisplayItem.AFColor = new SolidColorBrush(Color.FromRgb(217, 68, 209));
                DisplayItem.FrameData = new string[m_MaxColumn];
                DisplayItem.DataColor = new SolidColorBrush[m_MaxColumn];
                for (int n = 0; n < m_MaxColumn; n++)
                {
                    DisplayItem.FrameData[n] = EBoxMainWindow.GetDataDisplay(item, n, 1, m_NetItem.nMode, 0);
                    if (EBoxMainWindow.GetDataFrameType(item, n, 1) == 1)   //0-head 1-fun 2-data 3-addr 4-len  
                    {
                        DisplayItem.DataColor[n] = Brushes.Blue;
                    }
                    else
                    {
                        DisplayItem.DataColor[n] = Brushes.Black;
                    }
                }

                m_DisPlayData.Add(DisplayItem);
                #endregion
                j = j + 1;
                // When a frame's position equals the group's frame count it is the group's last
                // frame, and the next frame starts group i+1 at row 1. A two-frame group gives
                // rows 1.1 to 1.4, then 2.1.
                if ((item.nFrameFlags & 0xFF) == (item.nFrameFlags >> 8))
                {
                    i = i + 1;
                    j = 1;
                }
            }

            // Every rebuild drops the current selection, the copy flag and m_CopyData, which the
            // edit handlers above depend on.
            mainDataGrid.Items.Refresh();
            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInSert.Content = "插入";
            m_CopyData.Clear();
            return;

        }

        /// <summary>
        /// Rebuilds m_DisPlayReportData with one row per data group, skipping handshake frames and
        /// later frames of a group. It then resets the same selection and copy state as
        /// UpdateFrameData and relabels the delete, modify and select-all buttons from the tick
        /// count.
        /// </summary>
        public void UpdateReportData()
        {
            int i = 1;
            int k = 0;
            ReprotConfig reportItem = new ReprotConfig();
            EBoxMainWindow.UpdateReportType();
            m_FrameData = EBoxMainWindow.GetDataItem(m_nType);
            m_DisPlayReportData.Clear();

            DisplayReportItem DisplayItem = new DisplayReportItem();
            for (int m = 0; m < m_FrameData.Count; m++)
            {
                DisplayItem = new DisplayReportItem();
                FrameDataItem item = m_FrameData[m];
                DisplayItem.Number = i.ToString();
                DisplayItem.Protocol = sProtocol[item.nProtocol];
                DisplayItem.Status = sStatus[item.nStatus];
                DisplayItem.COMType = sCOMType[item.nCOMType];
                DisplayItem.COMType = DisplayItem.COMType + ":" + ((item.nSlaveIP >> 24) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 16) & 0xFF).ToString() + "." + ((item.nSlaveIP >> 8) & 0xFF).ToString() + "." + (item.nSlaveIP & 0xFF).ToString();
                DisplayItem.COMType = DisplayItem.COMType + " 端口号:" + item.nDesPort.ToString();
                DisplayItem.DelayTime = item.nDelayTime.ToString();
                DisplayItem.nSelectFlag = item.nSelectFlag;

                // Rows are added for non-handshake frames at position 0 or 1, and i counts only
                // these rows. Only position 1 fills the address and report columns from
                // GetReportItem, so a position-0 frame shows the basic columns only.
                if ((item.nFrameFlags & 0xFF) <= 1 && item.nHandFlags <= 0)
                {
                    //解析反馈的报文内容，转化成结构显示
                    if ((item.nFrameFlags & 0xFF) == 1)
                    {
                        reportItem = EBoxMainWindow.GetReportItem(item, m_nType);
                        DisplayItem.sSourceAdd = reportItem.sSourceAdd;
                        DisplayItem.sDesAddr = reportItem.sDesAddr;
                        DisplayItem.sPLCAddr = reportItem.sPLCAddr;
                        DisplayItem.sAllPLCAddr = reportItem.sAllPLCAddr;
                        DisplayItem.sReport = reportItem.sReport + "  " + reportItem.sSourceAddlist;
                    }
                    m_DisPlayReportData.Add(DisplayItem);
                    i = i + 1;
                }

            }

            DGReport.Items.Refresh();
            m_nCurReport = -1;
            m_nCurDisplay = -1;
            m_nCurItem = -1;
            m_nCopyFlag = 0;
            m_oldgrid = null;
            btInSert.Content = "插入";
            // k is the result of SelectFrameNum. Any result above 0 switches delete and modify to
            // the ticked-items labels. When it equals the frame count, m_nSelectFlag becomes 1 and
            // the select-all button offers to cancel.
            k = SelectFrameNum();
            if (k > 0)
            {
                btDel.Content = "删除勾选项";
                btModify.Content = "修改勾选项IP和站号";
                if (k == m_FrameData.Count)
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
            return;

        }
    }
}
