/*
 * Maintains the per-slot attribute lists of protocol frames and the five static frame collections
 * that an nType of 1–5 selects. From them it builds display strings, poll numbers, the remote
 * object layout and step chains. lSendAttr is nFunc 0 and lAckAttr is nFunc 1. Each DataInfo entry
 * is one slot identified by nAttrNum, and the slots of a multi-slot data group (nFrameType 1) or
 * checksum group (nFrameType 2) share one nStartAttrNum. Inserting or resizing a group shifts the
 * nAttrNum of later slots by the size change. AddAttrData runs the edit sequence: delete, add,
 * re-expand the checksum for the frame's read/write format, then resize at most one stale data
 * group per list. UpdataReadDataOff resets the shared m_configItem counters and m_RmoteData before
 * UpdataFrameDataOff packs frame points into numbered remote objects.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;

namespace EBOX
{
    /// <summary>
    /// EBoxMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EBoxMainWindow : Window
    {
        /// <summary>
        /// Picks the target list from info.nFunc (0 send, 1 ack; any other value returns with no
        /// change), opens a gap after info.nStartAttrNum, then appends the new slots. New entries
        /// go to the end of the collection, so collection order does not follow nAttrNum and
        /// lookups elsewhere scan for a matching number.
        /// </summary>
        public static void AddAttrDataCfg(FrameDataItem item, DataInfo info)//协议属性帧中添加数据信息，用于配置信息
        {
            int i = 0;
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (info.nFunc)
            {
                case 0:
                    lAttrData = item.lSendAttr;
                    break;
                case 1:
                    lAttrData = item.lAckAttr;
                    break;
                default:
                    return;
            }

            int _nDataLen = lAttrData.Count;
            // Only groups wider than one slot need room, and the gap is nByteLen - 1. Example:
            // adding a 4-slot group that starts at 3 moves an existing slot at 5 to 8. It also
            // raises that slot's nStartAttrNum by 3, which keeps the slot inside its own group.
            // Slots at or before nStartAttrNum keep their numbers.
            if (info.nByteLen > 1)//修改的后续属性帧的偏移位置
            {
                for (i = 0; i < lAttrData.Count; i++)
                {
                    DataInfo dataInfo = lAttrData[i];

                    if (dataInfo.nAttrNum > info.nStartAttrNum)
                    {
                        dataInfo.nAttrNum += (info.nByteLen - 1);
                        dataInfo.nStartAttrNum += (info.nByteLen - 1);
                    }
                }
            }

            // Type 0 adds info as a single entry, whatever its nByteLen.
            if (info.nFrameType == 0)//数据帧
            {
                lAttrData.Add(info);
            }
            else//非数据帧根据需要重新增加属性帧
            {
                // Other types expand into nByteLen fresh entries numbered info.nAttrNum,
                // info.nAttrNum + 1 and so on. All of them carry info.nStartAttrNum, so the group
                // can later be found by its start. A nByteLen of 0 or less adds nothing.
                for (i = 0; i < info.nByteLen; i++)
                {
                    DataInfo _sDataInfo = new DataInfo();
                    _sDataInfo.nFrameNum = info.nFrameNum;
                    _sDataInfo.nFrameSource = info.nFrameSource;
                    _sDataInfo.nAttrNum = info.nAttrNum + i;
                    _sDataInfo.nStartAttrNum = info.nStartAttrNum;
                    _sDataInfo.nFrameType = info.nFrameType;
                    _sDataInfo.nFunc = info.nFunc;
                    // Each slot gets only the fields of its kind: data layout for type 1, checksum
                    // range for type 2. Every slot keeps the full group length in nByteLen.
                    if (info.nFrameType == 1)//该子属性帧为数据
                    {
                        _sDataInfo.nCloudType = info.nCloudType;
                        _sDataInfo.nDataType = info.nDataType;
                        _sDataInfo.nDataOff = info.nDataOff;
                        _sDataInfo.nNumber = info.nNumber;
                        _sDataInfo.nByteLen = info.nByteLen;
                        _sDataInfo.nDataFormat = info.nDataFormat;
                        _sDataInfo.nDataMode = info.nDataMode;
                    }
                    else if (info.nFrameType == 2)//该子属性帧为校验
                    {
                        _sDataInfo.nECCType = info.nECCType;
                        _sDataInfo.nECCStart = info.nECCStart;
                        _sDataInfo.nECCEnd = info.nECCEnd;
                        _sDataInfo.nByteLen = info.nByteLen;
                    }

                    lAttrData.Add(_sDataInfo);
                }
            }
        }

        /// <summary>
        /// Runs over the send list and then the ack list. For each it pulls every checksum slot out
        /// and recomputes the slot count from item.nDataFormat and nECCType. It then shifts later
        /// slots by the size change and re-adds that many checksum slots from the same start.
        /// </summary>
        public static void UpdateCrcDataCfg(FrameDataItem item)//根据协议格式修改帧中校验的字，校验的字允许放在任意位置
        {
            int i = 0;
            int tempLen = 0;
            DataInfo dataInfo = new DataInfo();
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();

            for (int j = 0; j < 2; j++)
            {
                switch (j)
                {
                    case 0:
                        lAttrData = item.lSendAttr;
                        break;
                    case 1:
                        lAttrData = item.lAckAttr;
                        break;
                    default:
                        return;
                }

                // Reset for each list, so checksum fields from the send pass cannot carry into the
                // ack pass.
                dataInfo = new DataInfo();
                int tlen = lAttrData.Count;

                // Walks backwards so RemoveAt does not skip entries. Later matches overwrite
                // dataInfo, so the fields kept are those of the checksum slot lowest in the
                // collection.
                for (i = tlen - 1; i >= 0; i--)//找到该校验所在属性帧并进行处理
                {
                    DataInfo iter = lAttrData[i];

                    if (iter.nFrameType == 2)
                    {
                        dataInfo.nFrameNum = iter.nFrameNum;
                        dataInfo.nFrameSource = iter.nFrameSource;
                        dataInfo.nAttrNum = iter.nAttrNum;
                        dataInfo.nStartAttrNum = iter.nStartAttrNum;
                        dataInfo.nFrameType = iter.nFrameType;
                        dataInfo.nFunc = iter.nFunc;
                        dataInfo.nECCType = iter.nECCType;
                        dataInfo.nECCStart = iter.nECCStart;
                        dataInfo.nECCEnd = iter.nECCEnd;
                        dataInfo.nByteLen = iter.nByteLen;
                        lAttrData.RemoveAt(i);
                    }
                }

                // tempLen keeps the old slot count so the size change can be measured after the
                // table below.
                tempLen = dataInfo.nByteLen;
                // The rebuild depends on dataInfo carrying the nFrameType 2 copied from a checksum
                // slot above.
                if (dataInfo.nFrameType == 2)
                {
                    // Format 0 gives 0 slots for nECCType 0, 1 slot for types 1, 3 and 4, and 2
                    // slots for types 2 and 5; format 1 doubles each count. Example: nECCType 2
                    // under format 1 needs 4 slots. Any other format or ECC type keeps the copied
                    // nByteLen.
                    switch (item.nDataFormat)//读写方式，利用读写方式决定校验多少个字
                    {
                        case 0:
                            switch (dataInfo.nECCType)//校验的类型，例如CRC8，CRC16等
                            {
                                case 0:
                                    dataInfo.nByteLen = 0;
                                    break;
                                case 1:
                                case 3:
                                case 4:
                                    dataInfo.nByteLen = 1;
                                    break;
                                case 2:
                                case 5:
                                    dataInfo.nByteLen = 2;
                                    break;
                            }
                            break;
                        case 1:
                            switch (dataInfo.nECCType)
                            {
                                case 0:
                                    dataInfo.nByteLen = 0;
                                    break;
                                case 1:
                                case 3:
                                case 4:
                                    dataInfo.nByteLen = 2;
                                    break;
                                case 2:
                                case 5:
                                    dataInfo.nByteLen = 4;
                                    break;

                            }
                            break;
                    }
                    // The difference may be negative, which pulls later slots back. Example: a
                    // checksum at 5 shrinking from 4 slots to 2 moves a slot at 9 to 7.
                    if (tempLen != dataInfo.nByteLen)//长度错误进行修改,增加字后改变偏移位置
                    {
                        for (i = 0; i < lAttrData.Count; i++)
                        {
                            DataInfo iter1 = lAttrData[i];

                            // Both nAttrNum and nStartAttrNum are moved here. Example: a checksum at 5 growing from 2
                            // to 4 slots moves entry 7 to 9.
                            if (iter1.nAttrNum > dataInfo.nStartAttrNum)
                            {
                                iter1.nAttrNum += dataInfo.nByteLen - tempLen;
                                iter1.nStartAttrNum += dataInfo.nByteLen - tempLen;
                            }
                        }
                    }

                    // Re-adds the checksum as nByteLen slots from nStartAttrNum upward. With
                    // nECCType 0 the length is 0, so the checksum disappears and later slots have
                    // been pulled back by its whole old length.
                    for (i = 0; i < dataInfo.nByteLen; i++)
                    {
                        DataInfo _sDataInfo = new DataInfo();
                        _sDataInfo.nFrameNum = dataInfo.nFrameNum;
                        _sDataInfo.nFrameSource = dataInfo.nFrameSource;
                        _sDataInfo.nAttrNum = dataInfo.nStartAttrNum + i;
                        _sDataInfo.nStartAttrNum = dataInfo.nStartAttrNum;
                        _sDataInfo.nFrameType = dataInfo.nFrameType;
                        _sDataInfo.nFunc = dataInfo.nFunc;
                        _sDataInfo.nECCType = dataInfo.nECCType;
                        _sDataInfo.nECCStart = dataInfo.nECCStart;
                        _sDataInfo.nECCEnd = dataInfo.nECCEnd;
                        _sDataInfo.nByteLen = dataInfo.nByteLen;

                        lAttrData.Add(_sDataInfo);
                    }
                }
            }
        }

        /// <summary>
        /// For each list, finds the first head slot of a type 1 data group whose nDataFormat
        /// differs from the frame's and rebuilds that group at the size the frame's format needs. A
        /// head slot is one whose nAttrNum equals nStartAttrNum. At most one group per list is
        /// resized per call.
        /// </summary>
        public static void UpdateAllDataCfg(FrameDataItem item)//利用读写方式修改对应的读帧或写帧属性帧中ALLDATA
        {
            int i = 0;
            DataInfo dataInfo = new DataInfo();
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();

            for (int j = 0; j < 2; j++)
            {
                switch (j)
                {
                    case 0:
                        lAttrData = item.lSendAttr;
                        break;
                    case 1:
                        lAttrData = item.lAckAttr;
                        break;
                    default:
                        return;
                }

                dataInfo = new DataInfo();
                int tlen = lAttrData.Count;

                for (i = 0; i < tlen; i++)
                {
                    DataInfo iter = lAttrData[i];

                    // Testing only the head slot considers each group once rather than once per
                    // slot.
                    if (iter.nDataFormat != item.nDataFormat && iter.nFrameType == 1 && iter.nAttrNum == iter.nStartAttrNum)
                    {
                        // Leaving format 0 doubles the slot count; any other stored format halves
                        // it with integer division. Example: 3 slots become 6 when moving to
                        // format 1, and 3 slots become 1 when moving back.
                        if (iter.nDataFormat == 0)
                            dataInfo.nByteLen = iter.nByteLen * 2;
                        else
                            dataInfo.nByteLen = iter.nByteLen / 2;
                        dataInfo.nFrameNum = iter.nFrameNum;
                        dataInfo.nFrameSource = iter.nFrameSource;
                        // The rebuilt group reuses the head's start position and nFunc, so
                        // AddAttrDataCfg puts it back into the same list at the same place.
                        dataInfo.nAttrNum = iter.nStartAttrNum;
                        dataInfo.nStartAttrNum = iter.nStartAttrNum;
                        dataInfo.nFrameType = iter.nFrameType;
                        dataInfo.nFunc = iter.nFunc;
                        dataInfo.nDataFormat = item.nDataFormat;
                        dataInfo.nDataMode = iter.nDataMode;
                        dataInfo.nDataType = iter.nDataType;
                        dataInfo.nDataOff = iter.nDataOff;
                        dataInfo.nCloudType = iter.nCloudType;
                        dataInfo.nNumber = iter.nNumber;

                        // The group description goes to DelAttrDataCfg and then to AddAttrDataCfg.
                        // The break leaves the scan right after the list changes, so tlen, taken
                        // before the change, is not used again.
                        DelAttrDataCfg(item, dataInfo);
                        AddAttrDataCfg(item, dataInfo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the edit steps in a fixed order: DelAttrDataCfg, AddAttrDataCfg, then
        /// UpdateCrcDataCfg and UpdateAllDataCfg over both lists. After every add, the checksum
        /// slot count and any data group size therefore follow the frame's current nDataFormat.
        /// </summary>
        public static void AddAttrData(FrameDataItem item, DataInfo info)//协议属性帧中添加数据信息
        {
            //更新CRCDATA,ALLDATA
            DelAttrDataCfg(item, info);
            AddAttrDataCfg(item, info);
            UpdateCrcDataCfg(item);
            UpdateAllDataCfg(item);
        }

        /// <summary>
        /// Copies notes from info onto the first slot in the chosen list whose nAttrNum equals
        /// info.nAttrNum. An nFunc other than 0 or 1, or a number with no match, changes nothing.
        /// </summary>
        public static void ModifyAttrDataNote(FrameDataItem item, DataInfo info, int nFunc)
        {
            int i = 0;

            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case 0:
                    lAttrData = item.lSendAttr;
                    break;
                case 1:
                    lAttrData = item.lAckAttr;
                    break;
                default:
                    return;
            }

            DataInfo tempInfo;
            for (i = 0; i < lAttrData.Count; i++)
            {
                tempInfo = lAttrData[i];

                if (tempInfo.nAttrNum == info.nAttrNum)
                {
                    // What is copied depends on the slot kind. Type 0 takes sNote, plus nCMPflag
                    // when nFunc is 1 (the ack list). Type 1 takes sDataNote for that one slot
                    // only, not for the rest of its group. Checksum slots take nothing.
                    switch (tempInfo.nFrameType)
                    {
                        case 0:
                            if (nFunc == 1)
                                tempInfo.nCMPflag = info.nCMPflag;
                            tempInfo.sNote = info.sNote;
                            break;
                        case 1:
                            tempInfo.sDataNote = info.sDataNote;
                            break;
                        case 2:
                            break;
                        default:
                            break;
                    }
                    // Returns at the first match, so any later slot with the same nAttrNum is left
                    // untouched.
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the chosen list's contents with Attrlist's entries, in order. The existing
        /// collection is cleared and refilled rather than swapped, so the FrameDataItem keeps the
        /// same collection instance and its change notifications fire.
        /// </summary>
        public static void AddAttrList(FrameDataItem dataItem, ObservableCollection<DataInfo> Attrlist, int nFunc)
        {
            int i = 0;
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case 0:
                    lAttrData = dataItem.lSendAttr;
                    break;
                case 1:
                    lAttrData = dataItem.lAckAttr;
                    break;
                default:
                    return;
            }

            lAttrData.Clear();
            DataInfo tempInfo;
            for (i = 0; i < Attrlist.Count; i++)
            {
                tempInfo = Attrlist[i];
                lAttrData.Add(tempInfo);
            }
        }

        //更新对话框号
        public static void UpdateFrameNum(int nType)
        {
            ObservableCollection<FrameDataItem> _lFrameData = new ObservableCollection<FrameDataItem>();
            // nType must be 1–5; for any other value GetDataItem returns null and reading Count
            // below throws NullReferenceException.
            _lFrameData = GetDataItem(nType);

            // Numbers frames 1, 2, 3 and so on in collection order and writes each number into
            // every slot of both attribute lists. Slots therefore keep matching their frame after
            // frames are moved or removed. A null attribute list is skipped.
            for (int i = 0; i < _lFrameData.Count; i++)
            {
                FrameDataItem _sFrameDataItem = _lFrameData[i];
                _sFrameDataItem.nFrameNum = i + 1;
                if (_sFrameDataItem.lSendAttr != null)
                {
                    for (int j = 0; j < _sFrameDataItem.lSendAttr.Count; j++)
                    {
                        DataInfo _sDataInfo = _sFrameDataItem.lSendAttr[j];
                        _sDataInfo.nFrameNum = _sFrameDataItem.nFrameNum;
                    }
                }
                if (_sFrameDataItem.lAckAttr != null)
                {
                    for (int j = 0; j < _sFrameDataItem.lAckAttr.Count; j++)
                    {
                        DataInfo _sDataInfo = _sFrameDataItem.lAckAttr[j];
                        _sDataInfo.nFrameNum = _sFrameDataItem.nFrameNum;
                    }
                }
            }
        }

        //更新轮询帧中的协议组号
        public static int UpdateHandDataPro(int nType)
        {
            int _nHandsrc = 1;
            ObservableCollection<FrameDataItem> _lFrameData = new ObservableCollection<FrameDataItem>();
            _lFrameData = GetDataItem(nType);

            // Each frame's nHandSrc becomes its 1-based position in m_HandProtocols, or 0 when
            // IsInHandProtocols finds no match (-1 + 1). Example: a match at index 2 stores 3.
            for (int i = 0; i < _lFrameData.Count; i++)
            {
                FrameDataItem _sFrameDataItem = _lFrameData[i];
                _nHandsrc = IsInHandProtocols(_sFrameDataItem, nType);
                _sFrameDataItem.nHandSrc = _nHandsrc + 1;
            }
            // The result is 0 whatever the frames hold.
            return 0;
        }

        //更新轮询帧中的轮询号
        public static int UpdateHandNum(int nType)
        {
            // Poll frames (nHandFlags 1) get group numbers from 1 upward. A new group starts
            // whenever the protocol, destination port or slave IP differs from the previous poll
            // frame's, so only consecutive matching poll frames share a number.
            int _nHandNum = 1;
            int _srcHandNum = 1;
            // The -1 starting values make a first poll frame whose protocol or port is not -1 open
            // group 1.
            int nCurPro = -1;
            long _AddrPort = -1;
            uint _nSlaveIP = 0;

            ObservableCollection<FrameDataItem> _lFrameData = new ObservableCollection<FrameDataItem>();
            _lFrameData = GetDataItem(nType);

            for (int i = 0; i < _lFrameData.Count; i++)
            {
                FrameDataItem _sFrameDataItem = _lFrameData[i];
                // Reset first, so every frame that is not a poll frame ends with 0.
                _sFrameDataItem.nHandNum = 0;
                if (_sFrameDataItem.nHandFlags == 1)
                {
                    // Frames with other nHandFlags in between do not reset the comparison key.
                    // Example: poll frames A and B with protocol 1 and port 502, then C with
                    // protocol 2 on the same slave, get 1, 1 and 2.
                    if (nCurPro != _sFrameDataItem.nProtocol || _sFrameDataItem.nDesPort != _AddrPort || _sFrameDataItem.nSlaveIP != _nSlaveIP)
                    {
                        nCurPro = _sFrameDataItem.nProtocol;
                        _AddrPort = _sFrameDataItem.nDesPort;
                        _nSlaveIP = _sFrameDataItem.nSlaveIP;
                        _sFrameDataItem.nHandNum = _nHandNum;
                        _srcHandNum = _nHandNum;
                        _nHandNum = _nHandNum + 1;
                        continue;
                    }
                }
                // A poll frame that matches the previous key reuses _srcHandNum, the number of the
                // group it continues.
                if (_sFrameDataItem.nHandFlags == 1)
                {
                    _sFrameDataItem.nHandNum = _srcHandNum;
                }
            }
            // Returns the next unused number, one more than the groups created, or 1 when there
            // are no poll frames. In the example above it returns 3.
            return _nHandNum;
        }


        /// <summary>
        /// Slot count of the send (0) or ack (1) list; any other nFunc gives 0.
        /// </summary>
        public static int GetAttrDataLen(FrameDataItem dataItem, int nFunc)
        {
            int nLen = 0;
            switch (nFunc)
            {
                case 0:
                    nLen = dataItem.lSendAttr.Count;
                    break;
                case 1:
                    nLen = dataItem.lAckAttr.Count;
                    break;
                default:
                    break;
            }
            return nLen;
        }

        /// <summary>
        /// Copies the frame-level settings of srcItem onto item field by field. lSendAttr,
        /// lAckAttr, nHandNum and nHandSrc are not copied, so item keeps its own slots and poll
        /// numbering. nFrameNum is copied as is, so item carries the source's frame number until
        /// UpdateFrameNum runs.
        /// </summary>
        public static void CopyFrameData(FrameDataItem item, FrameDataItem srcItem)
        {
            item.sDataTop = srcItem.sDataTop;
            item.sDataEnd = srcItem.sDataEnd;
            item.sRcvDataTop = srcItem.sRcvDataTop;
            item.sRcvDataEnd = srcItem.sRcvDataEnd;
            item.sUADataID = srcItem.sUADataID;
            item.nDataFormat = srcItem.nDataFormat;
            item.nDataMode = srcItem.nDataMode;
            item.nDataTopLen = srcItem.nDataTopLen;
            item.nDataEndLen = srcItem.nDataEndLen;
            item.nRcvDataTopLen = srcItem.nRcvDataTopLen;
            item.nRcvDataEndLen = srcItem.nRcvDataEndLen;
            item.nDataType = srcItem.nDataType;
            item.nDataOff = srcItem.nDataOff;
            item.nDataOff2 = srcItem.nDataOff2;
            item.nDataDBNo = srcItem.nDataDBNo;
            item.nModeOff = srcItem.nModeOff;
            item.nNumber = srcItem.nNumber;
            item.nStatus = srcItem.nStatus;
            item.nDesType = srcItem.nDesType;
            item.nDesOff = srcItem.nDesOff;
            item.nDesOff2 = srcItem.nDesOff2;
            item.nECCType = srcItem.nECCType;
            item.nECCStart = srcItem.nECCStart;
            item.nECCEnd = srcItem.nECCEnd;
            item.nECCPos = srcItem.nECCPos;
            item.nRcvECCType = srcItem.nRcvECCType;
            item.nRcvECCStart = srcItem.nRcvECCStart;
            item.nRcvECCEnd = srcItem.nRcvECCEnd;
            item.nRcvECCPos = srcItem.nRcvECCPos;
            item.nFrameTimeout = srcItem.nFrameTimeout;
            item.nDelayTime = srcItem.nDelayTime;
            item.nCOMType = srcItem.nCOMType;
            item.nSlaveIP = srcItem.nSlaveIP;
            item.nHostPort = srcItem.nHostPort;
            item.nDesPort = srcItem.nDesPort;
            item.nFrameNum = srcItem.nFrameNum;
            item.nDIDataFlag = srcItem.nDIDataFlag;
            item.nDIOffFlag = srcItem.nDIOffFlag;
            item.nProtocol = srcItem.nProtocol;
            item.nStep = srcItem.nStep;
            item.nCurStep = srcItem.nCurStep;
            item.nStationFlag = srcItem.nStationFlag;
            item.nStation = srcItem.nStation;
            item.nDesStation = srcItem.nDesStation;
            item.nPLCStation = srcItem.nPLCStation;
            item.nIONum = srcItem.nIONum;
            item.nFrameFlags = srcItem.nFrameFlags;
            item.nCopyFlags = srcItem.nCopyFlags;
            item.nHandFlags = srcItem.nHandFlags;
            item.nCloudType = srcItem.nCloudType;
            item.nOpcUaId = srcItem.nOpcUaId;
            item.nTokenId = srcItem.nTokenId;
            item.nNodeIdLen = srcItem.nNodeIdLen;
            item.nListenMode = srcItem.nListenMode;
            item.nSelectFlag = srcItem.nSelectFlag;
            item.nSortFlag = srcItem.nSortFlag;
        }

        /// <summary>
        /// Removes every frame whose nCOMType equals nCom from both the regular and free-edit COM
        /// collections. Network and local collections are not touched.
        /// </summary>
        public static void ClearComData(int nCom)//删除一路串口帧数据
        {
            int i = 0, nLen = 0;

            nLen = m_ComFrameData.Count;
            // Iterates backwards so RemoveAt does not shift entries still to be visited; the
            // free-edit loop below does the same.
            for (i = nLen - 1; i >= 0; i--)
            {
                FrameDataItem _FrameItem = m_ComFrameData[i];
                if (_FrameItem.nCOMType == nCom)
                {
                    m_ComFrameData.RemoveAt(i);
                }
            }
            //自由编辑帧区
            nLen = m_FreeComFrameData.Count;
            for (i = nLen - 1; i >= 0; i--)
            {
                FrameDataItem _FrameItem = m_FreeComFrameData[i];
                if (_FrameItem.nCOMType == nCom)
                {
                    m_FreeComFrameData.RemoveAt(i);
                }
            }
        }

        //获取对话框数据
        public static ObservableCollection<FrameDataItem> GetDataItem(int nType)
        {
            // Maps nType 1–5 to the COM, free COM, network, free network and local collections;
            // any other value returns null. It returns the live static collection itself, so
            // changes made through the result land in the shared data.
            switch (nType)
            {
                case 1:
                    return m_ComFrameData;
                case 2:
                    return m_FreeComFrameData;
                case 3:
                    return m_NetFrameData;
                case 4:
                    return m_FreeNetFrameData;
                case 5:
                    return m_LocatFrameData;
                default:
                    return null;
            }
        }

        //添加对话框数据
        public static void SetDataItem(ObservableCollection<FrameDataItem> frameData, int nType)
        {
            // Replaces the static reference for nType 1–5 with frameData; other values do nothing.
            // Any code still holding the old collection keeps the old one.
            switch (nType)
            {
                case 1:
                    m_ComFrameData = frameData;
                    break;
                case 2:
                    m_FreeComFrameData = frameData;
                    break;
                case 3:
                    m_NetFrameData = frameData;
                    break;
                case 4:
                    m_FreeNetFrameData = frameData;
                    break;
                case 5:
                    m_LocatFrameData = frameData;
                    break;
                default:
                    break;
            }
        }

         /// <summary>
         /// Returns the frame at index nCurItem of the collection for nType, so nCurItem must be in
         /// range. For an nType outside 1–5 the newly created empty collection stays selected, and
         /// any index throws ArgumentOutOfRangeException.
         /// </summary>
         public static FrameDataItem GetSeleteFramePara(int nType, int nCurItem)
        {
            ObservableCollection<FrameDataItem> _ComFrameData = new ObservableCollection<FrameDataItem>();
            FrameDataItem sFrameDataItem;

            switch (nType)
            {
                case 1:
                    _ComFrameData = m_ComFrameData;
                    break;
                case 2:
                    _ComFrameData = m_FreeComFrameData;
                    break;
                case 3:
                    _ComFrameData = m_NetFrameData;
                    break;
                case 4:
                    _ComFrameData = m_FreeNetFrameData;
                    break;
                case 5:
                    _ComFrameData = m_LocatFrameData;
                    break;
                default:
                    break;
            }
            sFrameDataItem = _ComFrameData[nCurItem];
            return sFrameDataItem;
        }

        /// <summary>
        /// Builds the text shown for slot nAttrNum of the send (nFunc 0) or ack (nFunc 1) list from
        /// the first slot with that number. No match, or any other nFunc, yields an empty string.
        /// </summary>
        public static string GetDataDisplay(FrameDataItem item, int nAttrNum, int nFunc, int nMode, int NoteFlag)
        {
            int nOff = 0;
            string sDataStyle = "";
            string sData = "";
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case 0:
                    lAttrData = item.lSendAttr;
                    break;
                case 1:
                    lAttrData = item.lAckAttr;
                    break;
            }

            for (int i = 0; i < lAttrData.Count; i++)
            {
                DataInfo data = lAttrData[i];
                if (data.nAttrNum == nAttrNum)
                {
                    switch (data.nFrameType)
                    {
                        case 0:
                            // Type 0 shows its value followed by the note in brackets, but only
                            // when NoteFlag is 0 and the note is non-empty.
                            if (data.sNote != null && data.sNote != "" && NoteFlag == 0)
                            {
                                sData = data.sDataValue + "(" + data.sNote + ")";
                            }
                            else
                            {
                                sData = data.sDataValue;
                            }
                            return sData;
                        case 1:
                            // The slot's nCloudType is overwritten with the frame's before the
                            // cloud test below uses it.
                            data.nCloudType = item.nCloudType;
                            // nOff is the slot's offset inside its data group.
                            nOff = data.nAttrNum - data.nStartAttrNum;
                            // The address form is used when status and mode differ: status 1 with
                            // mode 0, or status 0 with mode 1. Each address covers 2 *
                            // (nDataFormat + 1) slots. Example: nDataOff 100 and nOff 5 give 100 +
                            // 5 / 2 = 102 under format 0, and 100 + 5 / 4 = 101 under format 1.
                            if ((item.nStatus == 1 && nMode == 0) || (item.nStatus == 0 && nMode == 1))
                            {
                                // The label is sDataType entry nDataType + 3 followed by the
                                // address. For nDataType 0 that label is replaced by the address
                                // plus 40000, for example 40102.
                                sDataStyle = sDataType[(data.nDataType) + 3];
                                int m_nDataOff;
                                m_nDataOff = data.nDataOff + nOff / (2 * (item.nDataFormat + 1));

                                sDataStyle += m_nDataOff;

                                if (data.nDataType == 0)
                                {
                                    m_nDataOff = 40000 + data.nDataOff + nOff / (2 * (item.nDataFormat + 1));
                                    sDataStyle = m_nDataOff.ToString();
                                }
                            }
                            else if (data.nCloudType == 1)
                            {
                                // Otherwise a frame with cloud type 1 also shows the 40000-based
                                // address, with the same slots-per-address division.
                                int m_nDataOff = 40000 + data.nDataOff + nOff / (2 * (item.nDataFormat + 1));
                                sDataStyle = m_nDataOff.ToString();
                            }
                            else
                            {
                                // In all remaining cases only the sDataType name for nDataType is
                                // shown.
                                sDataStyle = sDataType[data.nDataType];
                            }
                            // The result has the form 数据<offset>(<label>), for example 数据5(40102).
                            sData = "数据" + (data.nAttrNum - data.nStartAttrNum).ToString() + "(" + sDataStyle + ")";
                            return sData;
                        case 2:
                            // Checksum slots show the algorithm name and, for any nECCType other
                            // than 0, the covered range, for example CRC16(1-6). An unlisted
                            // nECCType leaves the name empty but still appends the range.
                            switch (data.nECCType)
                            {
                                case 0:
                                    sData = "";
                                    break;
                                case 1:
                                    sData = "CRC8";
                                    break;
                                case 2:
                                    sData = "CRC16";
                                    break;
                                case 3:
                                    sData = "校验和";
                                    break;
                                case 4:
                                    sData = "异或和";
                                    break;
                                case 5:
                                    sData = "CRC16Xmodem";
                                    break;
                            }
                            if (data.nECCType != 0)
                            {
                                sData += "(" + data.nECCStart + "-" + data.nECCEnd + ")";
                            }
                            return sData;
                        default:
                            return sData;
                    }
                }
            }
            return sData;
        }

        /// <summary>
        /// Returns nCMPflag of the first slot numbered nAttrNum. It returns 0 when nothing matches
        /// or nFunc is not 0 or 1, which cannot be told apart from a stored 0.
        /// </summary>
        public static int GetExportDataCMP(FrameDataItem item, int nAttrNum, int nFunc)
        {
            int ncmp = 0;

            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case 0:
                    lAttrData = item.lSendAttr;
                    break;
                case 1:
                    lAttrData = item.lAckAttr;
                    break;
            }

            for (int i = 0; i < lAttrData.Count; i++)
            {
                DataInfo data = lAttrData[i];
                if (data.nAttrNum == nAttrNum)
                {
                    ncmp = data.nCMPflag;
                    break;
                }
            }
            return ncmp;
        }

        /// <summary>
        /// Returns the nFrameType of the first slot numbered nAttrNum, or -1 when nothing matches
        /// or nFunc is not 0 or 1.
        /// </summary>
        public static int GetDataFrameType(FrameDataItem item, int nAttrNum, int nFunc)
        {
            int i = 0;
            int nDataType = 0;
            ObservableCollection<DataInfo> lAttrData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case 0:
                    lAttrData = item.lSendAttr;
                    break;
                case 1:
                    lAttrData = item.lAckAttr;
                    break;
            }

            for (i = 0; i < lAttrData.Count; i++)
            {
                DataInfo data = lAttrData[i];
                if (data.nAttrNum == nAttrNum)
                {
                    nDataType = data.nFrameType;
                    break;
                }
            }

            // i only reaches Count when the loop ran out without hitting the break.
            if (i >= lAttrData.Count)
                nDataType = -1;

            return nDataType;
        }

        /// <summary>
        /// Copies m_nAllSortFlag onto every frame of every tab from MainTabIndex.COM through LOCA.
        /// Each of those enum values is passed to GetDataItem as an nType.
        /// </summary>
        public static void UpdateAllDataSortFlag()
        {
            int i = 0;
            ObservableCollection<FrameDataItem> _lFrameData = new ObservableCollection<FrameDataItem>();

            for (int j = (int)MainTabIndex.COM; j <= (int)MainTabIndex.LOCA; j++)
            {
                _lFrameData = GetDataItem(j);
                for (i = 0; i < _lFrameData.Count; i++)
                {
                    FrameDataItem _sFrameDataItem = _lFrameData[i];
                    _sFrameDataItem.nSortFlag = m_nAllSortFlag;
                }
            }
        }

        /// <summary>
        /// Packs the points of frames whose nSortFlag equals nSortFlag into numbered remote objects
        /// appended to m_RmoteData. It also tallies read and write frame counts into m_configItem.
        /// It only adds to both, so the caller resets them first, as UpdataReadDataOff does.
        /// </summary>
        public static void UpdataFrameDataOff(int nSortFlag)
        {
            int nOff = 0;
            int nNum = 1;
            int nMode = 0;
            // nNum is the number of the next remote object. Every Add below is followed by nNum +=
            // 1, so nNum stays equal to m_RmoteData.Count + 1 and m_RmoteData[nNum - 2] is always
            // the last object added.
            nNum = m_RmoteData.Count + 1;

            for (int i = 0; i < 3; i++)//配置生成的远程对象，包括开关量，模拟量，32位模拟量
            {
                // nOff counts the points already placed in the open object of the current pass.
                // Restarting it at 0 keeps each object to a single kind.
                nOff = 0;
                ObservableCollection<FrameDataItem> dataItemList;

                for (int j = (int)MainTabIndex.COM; j <= (int)MainTabIndex.LOCA; j++)
                {
                    dataItemList = GetDataItem(j);
                    // This tab-level mode is only a default. For COM tabs it is replaced per frame
                    // by the mode of the frame's own COM port.
                    switch (j)
                    {
                        case (int)MainTabIndex.COM:
                        case (int)MainTabIndex.FCOM:
                            nMode = m_CurCOMItem.nMode;
                            break;
                        case (int)MainTabIndex.NET:
                        case (int)MainTabIndex.FNET:
                            nMode = m_CurNetItem.nMode;
                            break;
                        case (int)MainTabIndex.LOCA:
                            nMode = 0;
                            break;
                    }

                    for (int k = 0; k < dataItemList.Count; k++)
                    {
                        FrameDataItem iter = dataItemList[k];
                        COMItem _sCOMItem;
                        if (j == (int)MainTabIndex.COM || j == (int)MainTabIndex.FCOM)
                        {
                            // nCOMType indexes m_AllCOMItem directly, so it must be a valid index
                            // there.
                            _sCOMItem = m_AllCOMItem[iter.nCOMType];
                            nMode = _sCOMItem.nMode;
                        }
                        if (iter.nSortFlag == nSortFlag)
                        {
                            // The read condition is status 0 with mode 0, status 1 with mode 1, or
                            // mode 2. A frame enters a pass when its nDesType equals the pass
                            // number, and enters every pass when the read condition fails.
                            if (iter.nDesType == i || !((iter.nStatus == 0 && nMode == 0) || (iter.nStatus == 1 && nMode == 1) || nMode == 2))
                            {
                                // Frames meeting the read condition, and poll frames, take the
                                // read branch; the rest take the write branch below.
                                if ((iter.nStatus == 0 && nMode == 0) || (iter.nStatus == 1 && nMode == 1) || (nMode == 2) || (iter.nHandFlags > 0))
                                {

                                    // A frame that passes all three passes is counted on the first only.
                                    if (i == 0 || (iter.nStatus == 0 && nMode == 0) || (iter.nStatus == 1 && nMode == 1) || nMode == 2)
                                    {
                                        switch (j)
                                        {
                                            case (int)MainTabIndex.COM:
                                            case (int)MainTabIndex.FCOM:
                                                m_configItem.nRCOMNum += 1;
                                                break;
                                            case (int)MainTabIndex.NET:
                                            case (int)MainTabIndex.FNET:
                                                m_configItem.nRNetNum += 1;
                                                break;
                                            case (int)MainTabIndex.LOCA:
                                                m_configItem.nRLocalNum += 1;
                                                break;
                                        }
                                    }
                                    // Points are placed only for frames with nCopyFlags other than
                                    // 0 that are neither poll frames nor cloud type 1. Poll frames
                                    // leave here, so placement happens only on the pass matching
                                    // nDesType.
                                    if (iter.nCopyFlags == 0 || iter.nHandFlags > 0 || iter.nCloudType == 1)
                                    {
                                        continue;
                                    }

                                    switch (iter.nDesType)
                                    {
                                        case 0:
                                            // nModeOff holds the object number shifted into the
                                            // high byte, plus the 1-based position inside the
                                            // object (up to 240 for switch points). Example: nNum
                                            // 1, nOff 230 and nNumber 20 give 256 + 231 = 487.
                                            // nOff becomes 250, so object 1 closes with 240 points
                                            // and 10 carry into object 2.
                                            iter.nModeOff = ((nNum & 0xFF) << 8);
                                            iter.nModeOff += ((nOff % 240) + 1);
                                            nOff += iter.nNumber;
                                            // A frame can overflow into following objects: each
                                            // full 240 closes one object, so a frame of more than
                                            // 240 points can close several.
                                            while (nOff >= 240)
                                            {
                                                RmoteItem item = new RmoteItem();
                                                item.nType = 1;
                                                item.nDINum = 240;
                                                if (nNum == 1)
                                                {
                                                    // The first object starts at m_AddrStartOff plus its
                                                    // own size in 16-point words, rounded up; 240 points
                                                    // give 15.
                                                    item.nStartOff = m_AddrStartOff + ((item.nDINum + 15) / 16);
                                                }
                                                else
                                                {
                                                    // A later object starts at the previous object's
                                                    // nStartOff plus that object's size, plus this
                                                    // object's own word count. Previous sizes count
                                                    // switch points in 16-point words rounded up, analog
                                                    // points as one each and 32-bit analog points as two
                                                    // each. Example: a previous analog object at 100
                                                    // with 90 points and a new 240-point switch object
                                                    // give 100 + 90 + 15 = 205.
                                                    RmoteItem PreItemTemp = m_RmoteData[nNum - 2];
                                                    switch (PreItemTemp.nType)
                                                    {
                                                        case 1:
                                                            item.nStartOff = PreItemTemp.nStartOff + ((PreItemTemp.nDINum + 15) / 16) + (((item.nDINum) + 15) / 16);
                                                            break;
                                                        case 2:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAINum + (((item.nDINum) + 15) / 16);
                                                            break;
                                                        case 3:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAI32Num * 2 + (((item.nDINum) + 15) / 16);
                                                            break;
                                                    }
                                                }

                                                m_RmoteData.Add(item);
                                                nNum += 1;
                                                nOff -= 240;
                                            }
                                            break;
                                        case 1:
                                            iter.nModeOff = ((nNum & 0xFF) << 8);
                                            // Analog objects hold 90 points; nModeOff and overflow
                                            // work as for switches, with 90 in place of 240.
                                            iter.nModeOff += (nOff % 90) + 1;
                                            nOff += iter.nNumber;

                                            while (nOff >= 90)
                                            {
                                                RmoteItem item = new RmoteItem();
                                                item.nType = 2;
                                                item.nAINum = 90;
                                                if (nNum == 1)
                                                {
                                                    // The own-size term still divides by 16 here, so 90
                                                    // analog points add (90 + 15) / 16 = 6.
                                                    item.nStartOff = m_AddrStartOff + ((item.nAINum + 15) / 16);
                                                }
                                                else
                                                {
                                                    RmoteItem PreItemTemp = m_RmoteData[nNum - 2];
                                                    switch (PreItemTemp.nType)
                                                    {
                                                        case 1:
                                                            item.nStartOff = PreItemTemp.nStartOff + ((PreItemTemp.nDINum + 15) / 16) + (((item.nAINum) + 15) / 16);
                                                            break;
                                                        case 2:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAINum + (((item.nAINum) + 15) / 16);
                                                            break;
                                                        case 3:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAI32Num * 2 + (((item.nAINum) + 15) / 16);
                                                            break;
                                                    }
                                                }
                                                m_RmoteData.Add(item);
                                                nNum += 1;
                                                nOff -= 90;
                                            }
                                            break;
                                        case 2:
                                            iter.nModeOff = ((nNum & 0xFF) << 8);
                                            // 32-bit analog objects hold 45 points, and their
                                            // own-size term is (45 + 15) / 16 = 3.
                                            iter.nModeOff += (nOff % 45) + 1;
                                            nOff += iter.nNumber;

                                            while (nOff >= 45)
                                            {
                                                RmoteItem item = new RmoteItem();
                                                item.nType = 3;
                                                item.nAI32Num = 45;
                                                if (nNum == 1)
                                                {
                                                    item.nStartOff = m_AddrStartOff + ((item.nAI32Num + 15) / 16);
                                                }
                                                else
                                                {
                                                    RmoteItem PreItemTemp = m_RmoteData[nNum - 2];
                                                    switch (PreItemTemp.nType)
                                                    {
                                                        case 1:
                                                            item.nStartOff = PreItemTemp.nStartOff + ((PreItemTemp.nDINum + 15) / 16) + (((item.nAI32Num) + 15) / 16);
                                                            break;
                                                        case 2:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAINum + (((item.nAI32Num) + 15) / 16);
                                                            break;
                                                        case 3:
                                                            item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAI32Num * 2 + (((item.nAI32Num) + 15) / 16);
                                                            break;
                                                    }
                                                }
                                                m_RmoteData.Add(item);
                                                nNum += 1;
                                                nOff -= 45;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    // Write-branch frames reach this point on every pass, so they
                                    // are counted only on pass 0.
                                    if (i == 0)
                                    {
                                        // On COM and network tabs, a status 1 frame with nDataType
                                        // 0 under mode 0 is counted as a read frame instead of a
                                        // write frame, and no points are placed for it.
                                        if (iter.nStatus == 1 && iter.nDataType == 0 && nMode == 0 && j < (int)MainTabIndex.LOCA)
                                        {
                                            switch (j)
                                            {
                                                case (int)MainTabIndex.COM:
                                                case (int)MainTabIndex.FCOM:
                                                    m_configItem.nRCOMNum += 1;
                                                    break;
                                                case (int)MainTabIndex.NET:
                                                case (int)MainTabIndex.FNET:
                                                    m_configItem.nRNetNum += 1;
                                                    break;
                                            }
                                            continue;//主站516，508问题，1.0.5.29
                                        }

                                        switch (j)
                                        {
                                            case (int)MainTabIndex.COM:
                                            case (int)MainTabIndex.FCOM:
                                                m_configItem.nWCOMNum += 1;
                                                break;
                                            case (int)MainTabIndex.NET:
                                            case (int)MainTabIndex.FNET:
                                                m_configItem.nWNetNum += 1;
                                                break;
                                            case (int)MainTabIndex.LOCA:
                                                m_configItem.nWLocalNum += 1;
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Points left after the last frame of a pass form one partly filled object of that
                // pass's kind. Its start offset follows the same rule, with nOff as the count.
                // Example: 10 leftover switch points add (10 + 15) / 16 = 1 word for the object
                // itself.
                if (nOff > 0)
                {
                    RmoteItem item = new RmoteItem();
                    switch (i)
                    {
                        case 0:
                            item.nType = 1;
                            item.nDINum = nOff;
                            break;
                        case 1:
                            item.nType = 2;
                            item.nAINum = nOff;
                            break;
                        case 2:
                            item.nType = 3;
                            item.nAI32Num = nOff;
                            break;
                    }
                    if (nNum == 1)
                    {
                        item.nStartOff = m_AddrStartOff + (nOff + 15) / 16;
                    }
                    else
                    {
                        RmoteItem PreItemTemp = m_RmoteData[nNum - 2];
                        switch (PreItemTemp.nType)
                        {
                            case 1:
                                item.nStartOff = PreItemTemp.nStartOff + ((PreItemTemp.nDINum + 15) / 16) + ((nOff + 15) / 16);
                                break;
                            case 2:
                                item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAINum + ((nOff + 15) / 16);
                                break;
                            case 3:
                                item.nStartOff = PreItemTemp.nStartOff + PreItemTemp.nAI32Num * 2 + ((nOff + 15) / 16);
                                break;
                        }
                    }
                    m_RmoteData.Add(item);
                    nNum += 1;
                    nOff = 0;
                }
            }
        }

        //显示映射
        public static void UpdataReadDataOff()
        {
            // A fresh ConfigItem zeroes the counters that UpdataFrameDataOff only increments, and
            // clearing m_RmoteData restarts object numbering at 1.
            m_configItem = new ConfigItem();

            m_RmoteData.Clear();
            // When m_nAllSortFlag is 1, App.ReadRmoteData runs before the layout. Anything it
            // leaves in m_RmoteData is numbered ahead of the new objects, since nNum starts at
            // Count + 1.
            if (m_nAllSortFlag == 1)
            {
                App.ReadRmoteData();
            }
            // Only frames whose nSortFlag is 0 are laid out here.
            UpdataFrameDataOff(0);
        }

        /// <summary>
        /// Returns the index of the first hand protocol that matches the frame's protocol, slave IP
        /// and destination port and the given comm type nType, or -1 when none matches.
        /// UpdateHandDataPro adds 1 to the result.
        /// </summary>
        public static int IsInHandProtocols(FrameDataItem iter, int nType)
        {
            int nHandsrc = -1;
            for (int i = 0; i < m_HandProtocols.Count; i++)
            {
                HandProtocolInfo sHandProtocolInfo = m_HandProtocols[i];
                if (iter.nProtocol == sHandProtocolInfo.nHandProtocol && iter.nSlaveIP == sHandProtocolInfo.nSlaveIP
                  && nType == sHandProtocolInfo.nComType && iter.nDesPort == sHandProtocolInfo.nDesPort)
                {
                    nHandsrc = i;
                    break;
                }
            }
            return nHandsrc;
        }

        /// <summary>
        /// Fills stepInfo with the current, next and error step for a frame at step nCurStep of a
        /// run of nRMaxStep steps. m_HandProtocols[l].nCurStep is shared state: a poll group's
        /// first frame stores its step there and later frames read it. Frames must therefore be
        /// passed in step order.
        /// </summary>
        public static StepInfo GetStepInfo(FrameDataItem iter, int nType, StepInfo stepInfo, int nRMaxStep, int nCurStep, int nModeType)
        {
            stepInfo.nCurStep = nCurStep;
            // The next and error steps both go back to 1 at the last step. They also go back to 1
            // for a frame that is not a poll frame with status 1, nDataType other than 0 and
            // nModeType 0. Whenever that second condition holds, nCurStep is also set to 0.
            if (nRMaxStep == nCurStep || (iter.nHandFlags == 0 && (iter.nStatus == 1 && iter.nDataType != 0 && nModeType == 0)))//只支持主站pc模式下非03功能码的错误处理
            {
                stepInfo.nNextStep = 1;
                stepInfo.nErrStep = 1;
                if ((iter.nStatus == 1 && nModeType == 0 && iter.nDataType != 0 && iter.nHandFlags == 0))
                {
                    stepInfo.nCurStep = 0;
                }
                return stepInfo;
            }

            stepInfo.nNextStep = nCurStep + 1;
            // The match here checks only the protocol, the comm type and a non-zero nHandFlags on
            // the protocol entry. Unlike IsInHandProtocols, it ignores slave IP and port.
            for (int l = 0; l < m_HandProtocols.Count; l++)
            {
                if (iter.nProtocol == m_HandProtocols[l].nHandProtocol &&
                    nType == m_HandProtocols[l].nComType && m_HandProtocols[l].nHandFlags > 0)
                {
                    if (iter.nHandFlags > 0)//如果和onenet交互,且为轮询帧的第一帧
                    {
                        // A low byte of 1 in nFrameFlags marks the group's first frame, which
                        // records its step for the frames after it.
                        if ((iter.nFrameFlags & 0xFF) == 1)
                        {
                            m_HandProtocols[l].nCurStep = nCurStep;
                        }
                        // A failing poll frame jumps past its whole group. Example: a group
                        // starting at step 5 with nFrameCount 3 gives error step 8, which wraps to
                        // 1 when nRMaxStep is 8 or less.
                        stepInfo.nErrStep = m_HandProtocols[l].nFrameCount + m_HandProtocols[l].nCurStep;
                        if (nRMaxStep <= stepInfo.nErrStep)
                        {
                            stepInfo.nErrStep = 1;
                        }
                        return stepInfo;
                    }
                    else//和上位机交互,上位机分支
                    {
                        // A frame that is not a poll frame but shares the protocol returns to the
                        // recorded start step of the poll group.
                        stepInfo.nErrStep = m_HandProtocols[l].nCurStep;
                        return stepInfo;
                    }
                }
            }
            // With no matching protocol, a failure moves on to the same step as success.
            stepInfo.nErrStep = nCurStep + 1;
            return stepInfo;
        }
    }
}
