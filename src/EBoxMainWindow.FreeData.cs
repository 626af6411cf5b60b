/*
 * Defining DEBUG here turns on any code in this file guarded by that symbol, whatever the build
 * configuration. UpdateFreeData rebuilds each free frame's header, trailer, data-area and checksum
 * settings from its numbered send and acknowledge attribute lists, for serial (types 1 and 2) or
 * network (types 3 and 4) interfaces. While doing so it drops duplicate attributes from those
 * lists and, for serial types, repoints the shared m_CurCOMItem at each item's port. CloseWindow
 * decides whether the application may exit, offering to save first. GetReportItem finds the report
 * configuration for a frame by interface type and frame number.
 */
#define DEBUG
using System.Windows;
using System.Data.SqlClient;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.IO.Ports;
using System.Windows.Shell;
using System.Net.Sockets;
using System.Security;

using Newtonsoft.Json;

namespace EBOX
{
	public partial class EBoxMainWindow : Window
	{
        /****************************************************************************
        功能: 根据属性列表更新自由帧的帧头、帧尾、数据区及校验信息
        调用:
        参数: nType    - 通信接口类型: 若nType=1或2,则更新串口数据， 若nType=3或4,则更新网络数据
        返回: 无
        */
        public static void UpdateFreeData(int nType)
        {
            int nMaxAttrNum = 0;
            int nComMode = 0;
            int nNetMode = 0;
            int nTypeFlag = 0;
            int nAttrType = 0;
            int nNo = 0;
            int nCount = 0;

            ObservableCollection<FrameDataItem> lFrameItem1 = new ObservableCollection<FrameDataItem>();

            // 串口自由帧
            if (nType == 1 || nType == 2)
            {
                // Serial types take their modes from the current port, but the loop below reloads
                // them per item from that item's own port.
                nComMode = m_CurCOMItem.nMode;
                nNetMode = m_CurCOMItem.nListenMode;
            }
                // 网络自由帧
            else if (nType == 3 || nType == 4)
            {
                // Network types read the modes only once here, so every item in the list is judged
                // with the same modes.
                nComMode = m_CurNetItem.nMode;
                nNetMode = m_CurNetItem.nListenMode;
            }

            // 得到数据项：包括自由帧
            lFrameItem1 = GetDataItem(nType);

            // Each item is processed in two independent passes, send and then receive, each gated
            // by the communication and listen modes.
            for (int nItemNo = 0; nItemNo < lFrameItem1.Count; nItemNo++)
            {
                FrameDataItem Item = lFrameItem1[nItemNo];

                if (nType <= 2)
                {
                    // This overwrites the shared current-port selection, so after the call
                    // m_CurCOMItem refers to the last item's port. A missing key or out-of-range
                    // nCOMType makes this lookup fail.
                    m_CurCOMItem = m_AllCOMItem[Item.nCOMType];
                    nComMode = m_CurCOMItem.nMode;
                    nNetMode = m_CurCOMItem.nListenMode;
                }

                // 发送已更新
                if ((nComMode < 2)
                    || ((nComMode == 2 && Item.nStatus == 1 && nNetMode == 1) || nNetMode == 2))
                {
                    // The send pass runs when nComMode is below 2, when nComMode is 2 with nStatus
                    // 1 and nNetMode 1, or whenever nNetMode is 2 regardless of the other two
                    // values.
                    nMaxAttrNum = 0;

                    // Attribute numbers are frame positions; the largest one bounds the position
                    // loop. An empty list leaves it at 0, so only position 0 is tried.
                    for (int i = 0; i < Item.lSendAttr.Count; i++)
                    {
                        DataInfo info = Item.lSendAttr[i];

                        if (nMaxAttrNum < info.nAttrNum)
                        {
                            nMaxAttrNum = info.nAttrNum;
                        }
                    }

                    // Clearing these first makes the rebuild start from nothing, so stale header
                    // or trailer text never carries over.
                    Item.nCopyFlags = 0;
                    Item.sDataTop = "";
                    Item.sDataEnd = "";
                    Item.nDataTopLen = 0;
                    Item.nDataEndLen = 0;
                    Item.nECCType = 0;
                    nTypeFlag = 0;

                    // Positions run from 0 up to the maximum in order, which is what makes the
                    // header, data area, checksum and trailer come out in frame order. Positions
                    // with no attribute are skipped, and negative attribute numbers are never
                    // visited or removed.
                    for (nAttrType = 0; nAttrType <= nMaxAttrNum; nAttrType++)
                    {
                        nCount = 0;

                        nNo = Item.lSendAttr.Count;
                        // Scanning backwards lets RemoveAt drop an entry without shifting the
                        // indices still to be visited.
                        for (int i = nNo; i > 0; i--)
                        {

                            DataInfo info = Item.lSendAttr[i - 1];

                            // 更新数据列表中位置
                            if (nAttrType == info.nAttrNum)
                            {
                                // Only the first match found from the end is used, so for
                                // duplicate positions the last one in the list wins and earlier
                                // ones are deleted. An unknown frame type leaves nCount at 0, so a
                                // later duplicate is still processed.
                                if (nCount > 0)
                                {
                                    Item.lSendAttr.RemoveAt(i - 1);
                                    continue;
                                }

                                switch (info.nFrameType)
                                {
                                    // Type 0 is fixed content: it goes to the header until a data
                                    // area or checksum has been seen, and to the trailer after.
                                    // For example, positions 0 and 1 holding "AA" and "55", data
                                    // at 2, checksum at 3 and "0D" at 4 give header "AA55" with
                                    // length 2 and trailer "0D" with length 1. The lengths count
                                    // attributes, not characters.
                                    case 0:
                                        if (nTypeFlag == 0)
                                        {
                                            Item.sDataTop += info.sDataValue;
                                            Item.nDataTopLen++;
                                        }
                                            // 数据区之后
                                        else if (nTypeFlag == 1)
                                        {
                                            Item.sDataEnd += info.sDataValue;
                                            Item.nDataEndLen++;
                                        }
                                        nCount++;
                                        break;

                                    // 发送数据区
                                    case 1:
                                        // The data area is taken only when it starts at this
                                        // position. A non-matching entry still fills the slot
                                        // through nCount.
                                        if (info.nStartAttrNum == nAttrType)
                                        {
                                            nTypeFlag = 1;
                                            Item.nCloudType = info.nCloudType;

                                            // When nStatus is 0 or the mode is 2, the type and
                                            // offset go to the destination fields; otherwise they
                                            // go to the source fields.
                                            if (Item.nStatus == 0 || nComMode == 2)
                                            {
                                                Item.nDesType = info.nDataType;
                                                Item.nDesOff = info.nDataOff;
                                            }
                                            else
                                            {
                                                Item.nDataType = info.nDataType;
                                                Item.nDataOff = info.nDataOff;
                                            }

                                            Item.nNumber = info.nNumber;
                                            Item.nDataMode = info.nDataMode;

                                            // 改变数据区位置
                                            Item.nCopyFlags = 1;
                                        }
                                        nCount++;
                                        break;

                                    // 计算并验证校验
                                    case 2:
                                        // A checksum also switches later fixed content to the
                                        // trailer. Its position is stored so the checksum can be
                                        // placed within the frame.
                                        if (info.nStartAttrNum == nAttrType)
                                        {
                                            nTypeFlag = 1;

                                            Item.nECCType = info.nECCType;
                                            Item.nECCStart = info.nECCStart;
                                            Item.nECCEnd = info.nECCEnd;

                                            Item.nECCPos = info.nStartAttrNum;
                                        }

                                        nCount++;
                                        break;
                                }
                            }
                        }
                    }
                }

                // 接收已更新
                if (nComMode < 2
                    || ((nComMode == 2 && Item.nStatus == 0 && nNetMode == 1) || nNetMode == 2))
                {
                    // The receive pass mirrors the send pass on lAckAttr, gated by nStatus 0
                    // instead of 1. It does not reset nCopyFlags.
                    nMaxAttrNum = 0;
                    Item.sRcvDataTop = "";
                    Item.sRcvDataEnd = "";
                    Item.nRcvDataTopLen = 0;
                    Item.nRcvDataEndLen = 0;
                    Item.nRcvECCType = 0;
                    nTypeFlag = 0;

                    for (int i = 0; i < Item.lAckAttr.Count; i++)
                    {
                        DataInfo info = Item.lAckAttr[i];

                        if (nMaxAttrNum < info.nAttrNum)
                        {
                            nMaxAttrNum = info.nAttrNum;
                        }
                    }

                    // Same position loop as the send pass, filling the receive header, trailer and
                    // checksum fields.
                    for (nAttrType = 0; nAttrType <= nMaxAttrNum; nAttrType++)
                    {
                        nCount = 0;

                        nNo = Item.lAckAttr.Count;
                        for (int i = nNo; i > 0; i--)
                        {
                            DataInfo info = Item.lAckAttr[i - 1];

                            // 更新数据列表中位置
                            if (nAttrType == info.nAttrNum)
                            {
                                // Duplicate positions in the acknowledge list are removed the same
                                // way, keeping the last entry.
                                if (nCount > 0)
                                {
                                    Item.lAckAttr.RemoveAt(i - 1);
                                    continue;
                                }

                                switch (info.nFrameType)
                                {
                                    case 0:
                                        if (nTypeFlag == 0)
                                        {
                                            Item.sRcvDataTop += info.sDataValue;
                                            Item.nRcvDataTopLen++;
                                        }
                                            // 数据区之后
                                        else if (nTypeFlag == 1)
                                        {
                                            Item.sRcvDataEnd += info.sDataValue;
                                            Item.nRcvDataEndLen++;
                                        }
                                        nCount++;
                                        break;

                                    // 接收数据区
                                    case 1:
                                        // The receive data area writes the same cloud, type,
                                        // offset, count, mode and copy fields as the send pass.
                                        // When both passes run, these values end up as the receive
                                        // ones.
                                        if (info.nStartAttrNum == nAttrType)
                                        {
                                            nTypeFlag = 1;
                                            Item.nCloudType = info.nCloudType;

                                            if (Item.nStatus == 0 || nComMode == 2)
                                            {
                                                Item.nDesType = info.nDataType;
                                                Item.nDesOff = info.nDataOff;
                                            }
                                            else
                                            {
                                                Item.nDataType = info.nDataType;
                                                Item.nDataOff = info.nDataOff;
                                            }

                                            Item.nNumber = info.nNumber;
                                            Item.nDataMode = info.nDataMode;

                                            // 改变数据区位置
                                            Item.nCopyFlags = 1;
                                        }
                                        nCount++;
                                        break;

                                    // 计算并验证校验
                                    case 2:
                                        if (info.nStartAttrNum == nAttrType)
                                        {
                                            nTypeFlag = 1;

                                            // Only the checksum settings have separate receive
                                            // fields, so send and receive checksums can differ.
                                            Item.nRcvECCType = info.nECCType;
                                            Item.nRcvECCStart = info.nECCStart;
                                            Item.nRcvECCEnd = info.nECCEnd;

                                            Item.nRcvECCPos = info.nStartAttrNum;
                                        }
                                        nCount++;
                                        break;
                                }

                            }
                        }
                    }
                }
            }
        }

        /****************************************************************************
        功能: 关闭窗口
        调用:
        参数: 无
        返回: 是否允许关闭
        */
        public static bool CloseWindow()
        {
            // Once the flag is set, later calls, such as those made while the shutdown closes
            // windows, return at once without asking again.
            if (InfoFlag.m_nCloseFlag == 1)
            {
                return (true);
            }

            // With no file name there is nothing to save, so closing is allowed without a prompt.
            if (m_sFileName == "")
            {
                return (true);
            }

            // Yes saves and exits, No exits without saving, and Cancel keeps the window open.
            MessageBoxResult result = MessageBox.Show("是否保存修改的数据？此操作不可逆！", "警告", MessageBoxButton.YesNoCancel);

            // 取消
            if (MessageBoxResult.Cancel == result)
            {
                return (false);
            }

            // 保存
            if (MessageBoxResult.Yes == result)
            {
                // A failed save keeps the window open so the data is not lost.
                if (!App.SaveAllFrameData())
                {
                    return (false);
                }
            }

            // The flag is set before Shutdown so any close handling that Shutdown triggers takes
            // the early return above.
            InfoFlag.m_nCloseFlag = 1;
            App.Current.Shutdown();

            return (true);
        }

        /****************************************************************************
        功能: 得到帧对应的报文配置
        调用:
        参数: item     - 帧数据项
              nType    - 通信接口类型
        返回: 对应的报文配置，未找到则返回null
        */
        public static ReprotConfig GetReportItem(FrameDataItem item, int nType)
        {
            // This instance is only a placeholder: the loop overwrites it, and it is never
            // returned.
            ReprotConfig lItem = new ReprotConfig();

            // 查找对应的报文配置
            for (int nItemNo = 0; nItemNo < m_ReportCfgData.Count; nItemNo++)
            {
                lItem = m_ReportCfgData[nItemNo];
                // A match needs both the interface type and the frame number. The first match in
                // list order is returned, so later duplicates are never reached.
                if (lItem.nComType == nType && lItem.nFrameNum == item.nFrameNum)
                {
                    return (lItem);
                }
            }

            // A null result means no configuration matches, and callers must check for it.
            return (null);
        }

    }

}
