/*
 * Computes per-frame attribute data and assigns the step numbers that order frames within each
 * channel's main and free frame lists. The attribute helpers walk a frame's send or acknowledge
 * attribute list by attribute number. They pack compare flags, parse hex values, or find the first
 * check field. UpdataDataStep drives step numbering: it first rebuilds m_HandProtocols and numbers
 * handshake groups through UpdateHandProtocols, then numbers the remaining frames after those
 * steps, handing forward, listen and mixed-mode serial channels to UpdateFrameSort for key-ordered
 * numbering. CheckFreeFrameData checks attribute numbering and stores an error code on each bad
 * frame. The methods share static window state (m_HandProtocols, m_CurCOMItem, m_CurNetItem,
 * m_AllCOMItem), so the handshake counts are only current after UpdateHandProtocols has run.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace EBOX
{
    public partial class EBoxMainWindow : Window
    {
        #region 通用帧计算函数
        /// <summary>
        /// Packs the nCMPflag of each normal attribute into bit fields, eight flags per int, in
        /// attribute-number order. The 50-int result holds at most 400 flags, and array and
        /// function attributes take no bit.
        /// </summary>
        public static int[] GetFrameCMPFlag(FrameDataItem iter, int nMode)
        {
            // nIndex is the attribute number being looked for next; nFlagCount counts the normal
            // attributes packed so far and picks the int and bit for the next one.
            int nIndex = 0;
            int nFlagCount = 0;
            int i = 0;
            int[] nCMPFlags = new int[50];

            ObservableCollection<DataInfo> lstData = new ObservableCollection<DataInfo>();
            // The acknowledge list is read in mode 0, and in mode 2 only when the frame has status
            // 0 and listen mode 1; every other case reads the send list.
            if (nMode == 0 //收，发 
                || (nMode == 2 && iter.nStatus == 0 && iter.nListenMode == 1)) //监听状态下，只1发2收两种数据
            {
                lstData = iter.lAckAttr;
            }
            else
            {
                lstData = iter.lSendAttr;
            }
            // The bound is the entry count, not the highest attribute number, so attribute numbers
            // at or beyond the count are never visited. Each pass scans the whole list for the
            // entry whose nAttrNum equals nIndex.
            while (nIndex < lstData.Count)
            {
                for (i = 0; i < lstData.Count; i++)
                {
                    DataInfo iterinfo = lstData[i];
                    if (nIndex != iterinfo.nAttrNum)
                    {
                        continue;
                    }

                    switch (iterinfo.nFrameType)
                    {
                        case (int)EFRAMETYPE.EFT_NORMAL:
                            // Worked example: flags 1, 0, 1 on attributes 0, 1, 2 set bits 0 and 2
                            // of element 0, giving 5. The ninth normal attribute lands in bit 0 of
                            // element 1.
                            nCMPFlags[(nFlagCount / 8)] += (iterinfo.nCMPflag << (nFlagCount % 8));
                            nIndex++;
                            nFlagCount++;
                            break;
                        case (int)EFRAMETYPE.EFT_ARRAY:
                        case (int)EFRAMETYPE.EFT_FUNC:
                            // An array or function field spans nByteLen attribute numbers, so the
                            // walk jumps past all of them at once without packing a flag.
                            nIndex += iterinfo.nByteLen;
                            break;


                        default:
                            break;
                    }
                    // Only the first entry carrying the attribute number is used; later entries
                    // with the same number are ignored.
                    break;
                }
                // The scan found no entry with this attribute number, so the number is skipped to
                // keep the walk moving.
                if (i >= lstData.Count)
                {
                    nIndex++;
                }
            }

            return nCMPFlags;
        }

        /// <summary>
        /// Collects one value per normal or function attribute into consecutive slots of a 300-int
        /// array, walking attribute numbers as GetFrameCMPFlag does. nFunc picks the send or
        /// receive list; any other value leaves the list empty and returns 300 zeros.
        /// </summary>
        public static int[] GetFrameHTCData(FrameDataItem iter, int nFunc)
        {
            int nIndex = 0;
            int nFlagCount = 0;
            int i = 0;

            int[] nHTCLongAddr = new int[300];

            ObservableCollection<DataInfo> lstData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case (int)EDATAFLOW.EDF_SEND:
                    lstData = iter.lSendAttr;
                    break;
                case (int)EDATAFLOW.EDF_RECEIVE:
                    lstData = iter.lAckAttr;
                    break;
            }
            while (nIndex < lstData.Count)
            {
                for (i = 0; i < lstData.Count; i++)
                {
                    DataInfo iterinfo = lstData[i];
                    if (nIndex != iterinfo.nAttrNum)
                    {
                        continue;
                    }

                    switch (iterinfo.nFrameType)
                    {
                        case (int)EFRAMETYPE.EFT_NORMAL:
                            // sDataValue is parsed as hexadecimal, so "1A" yields 26; text that is
                            // not valid hex makes Convert.ToInt32 throw a FormatException.
                            nHTCLongAddr[nFlagCount] = Convert.ToInt32(iterinfo.sDataValue, 16);
                            nIndex++;
                            nFlagCount++;
                            break;
                        case (int)EFRAMETYPE.EFT_ARRAY:
                            // An array span takes no slot at all, unlike a function field, so
                            // later values shift down to close the gap.
                            nIndex += iterinfo.nByteLen;
                            break;
                        case (int)EFRAMETYPE.EFT_FUNC:
                            // A function entry takes a zero slot and advances only one attribute
                            // number, not nByteLen, so each attribute number of a check field that
                            // has its own entry gets its own zero slot.
                            nHTCLongAddr[nFlagCount] = 0;  //校验域项，下标 = 256.
                            nIndex++;
                            nFlagCount++;
                            break;
                        default:
                            break;

                    }
                    break;
                }
                if (i >= lstData.Count)
                {
                    nIndex++;
                }
            }
            return nHTCLongAddr;
        }

		/// <summary>
		/// Finds the first entry that starts a check field, that is a function entry whose
		/// nStartAttrNum equals its own nAttrNum. It stores that attribute number in iter.nECCPos
		/// for send or iter.nRcvECCPos for receive, and returns it. When no such entry exists, or
		/// nFunc is neither direction, it returns 0 and leaves iter untouched, the same value as a
		/// check field at attribute 0.
		/// </summary>
		public static int GetFrameHTCCrcoffset(FrameDataItem iter, int nFunc)
        {
            int retNum = 0;
            ObservableCollection<DataInfo> lstData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case (int)EDATAFLOW.EDF_SEND:
                    lstData = iter.lSendAttr;
                    break;
                case (int)EDATAFLOW.EDF_RECEIVE:
                    lstData = iter.lAckAttr;
                    break;
            }
            for (int i = 0; i < lstData.Count; i++)
            {
                DataInfo iterinfo = lstData[i];
                // bfind is re-created for every entry; it only serves to stop the loop right after
                // the first match.
                Boolean bfind = false;
                if (iterinfo.nFrameType == (int)EFRAMETYPE.EFT_FUNC
                        && (iterinfo.nStartAttrNum == iterinfo.nAttrNum))
                {
                    switch (nFunc)
                    {
                        case (int)EDATAFLOW.EDF_SEND:
                            iter.nECCPos = iterinfo.nAttrNum;
                            break;
                        case (int)EDATAFLOW.EDF_RECEIVE:
                            iter.nRcvECCPos = iterinfo.nAttrNum;
                           break;
                    }
                    retNum = iterinfo.nAttrNum;
                    bfind = true;
                }
                if (bfind) break;
            }
            return retNum;
        }

        /// <summary>
        /// Returns the byte length of the first check field when its nECCType is positive. It
        /// returns 0 when that check field has no positive type, when no check field exists, or
        /// when nFunc is neither direction.
        /// </summary>
        public static int GetFrameCrcLen(FrameDataItem iter, int nFunc)
        {
            int retNum = 0;
            ObservableCollection<DataInfo> lstData = new ObservableCollection<DataInfo>();
            switch (nFunc)
            {
                case (int)EDATAFLOW.EDF_SEND:
                    lstData = iter.lSendAttr;
                    break;
                case (int)EDATAFLOW.EDF_RECEIVE:
                    lstData = iter.lAckAttr;
                    break;
            }
            for (int i = 0; i < lstData.Count; i++)
            {
                DataInfo iterinfo = lstData[i];
                Boolean bfind = false;
                if (iterinfo.nFrameType == (int)EFRAMETYPE.EFT_FUNC
                        && (iterinfo.nStartAttrNum == iterinfo.nAttrNum))
                {
                    // A first check field whose nECCType is 0 or below ends the search with 0;
                    // later check fields in the list are not examined.
                    if (iterinfo.nECCType <= 0) break;
                    retNum = iterinfo.nByteLen;
                    bfind = true;
                }
                if (bfind) break;
            }
            return retNum;
        }
        #endregion

        #region 帧步骤计算函数
        /// <summary>
        /// Rebuilds m_HandProtocols from scratch and numbers the frames that belong to handshake
        /// groups. For each list type, the main frames followed by the free frames are treated as
        /// one sequence indexed 0 to nSum-1. Group entries are appended in the order their first
        /// frame is met. Steps are then assigned group by group in that order, with nIndex carrying
        /// on from one group to the next within the same list type.
        /// </summary>
        public static void UpdateHandProtocols()
        {
            int nMode = (int)EMODE.EM_NORMAL;
            int nIndex = 1;
            int nHandIndex = -1;
            int nCount = 0;
            int nSum = 0;
            HandProtocolInfo handprotocol = new HandProtocolInfo();
            ObservableCollection<FrameDataItem> lMainData = new ObservableCollection<FrameDataItem>();
            ObservableCollection<FrameDataItem> lFreeData = new ObservableCollection<FrameDataItem>();
            FrameDataItem frameitem = new FrameDataItem();
            // Clearing first means nHandTimes, nFrameCount and nCurStep describe only the current
            // lists; GetHandProtocolsCount and IsInHandProtocols read this collection afterwards.
            m_HandProtocols.Clear();
            // nType walks the main list types two apart; nType + 1 is read as the paired free
            // list.
            for (int nType = (int)ELISTTYPE.ELST_MAIN_COM1; nType <= (int)ELISTTYPE.ELST_MAIN_NET1; nType += 2)
            {
                lMainData = GetDataItem(nType);
                lFreeData = GetDataItem(nType + 1);
                nCount = lMainData.Count;
                nSum = nCount;
                nSum += lFreeData.Count;
                if (nSum > 0)
                {
                    // Serial numbering starts after the configured count, so nWCOMNum 2 gives a
                    // first step of 3. A listening network channel restarts at 1. A list type not
                    // named here keeps the mode and start step left by the previous one.
                    switch (nType)
                    {
                        case (int)ELISTTYPE.ELST_MAIN_COM1:
                            nMode = EBoxMainWindow.m_CurCOMItem.nMode;
                            nIndex = EBoxMainWindow.m_configItem.nWCOMNum + 1;
                            break;
                        case (int)ELISTTYPE.ELST_MAIN_NET1:
                            nMode = EBoxMainWindow.m_CurNetItem.nMode;
                            if (nMode != (int)EMODE.EM_LISTEN)
                                nIndex = EBoxMainWindow.m_configItem.nWNetNum + 1;
                            else
                                nIndex = 1; //重新计算所有监听
                            break;
                    }
                    for (int i = 0; i < nSum; i++)
                    {
                        // Combined index: below nCount it reads the main list, otherwise the free
                        // list at i - nCount. With 3 main and 2 free frames, i = 4 reads
                        // lFreeData[1].
                        if (i < nCount)
                            frameitem = lMainData[i];
                        else
                            frameitem = lFreeData[i - nCount];
                        if (frameitem.nHandFlags > 0)
                        {
                            // IsInHandProtocols returns an index into m_HandProtocols, or a
                            // negative value when no entry matches. A repeated handshake frame
                            // only raises the existing entry's nHandTimes instead of adding a new
                            // entry.
                            nHandIndex = IsInHandProtocols(frameitem, nType);
                            if (nHandIndex >= 0)
                                m_HandProtocols[nHandIndex].nHandTimes += 1;
                            else
                            {
                                handprotocol = new HandProtocolInfo();
                                handprotocol.nHandProtocol = frameitem.nProtocol;
                                handprotocol.nHandFlags = frameitem.nHandFlags;
                                handprotocol.nDesPort = frameitem.nDesPort;
                                handprotocol.nSlaveIP = frameitem.nSlaveIP;
                                handprotocol.nComType = nType;
                                handprotocol.nHandTimes = 1;
                                handprotocol.nFrameCount = 0;
                                m_HandProtocols.Add(handprotocol);
                            }
                        }
                    }
                    // In normal mode on network lists, each frame that no entry matches yet also
                    // gets an entry, with nHandFlags 0 and no hand times, so that the branch
                    // without a handshake below numbers it.
                    if (nType >= (int)ELISTTYPE.ELST_MAIN_NET1)
                    {
                        if (nMode == (int)EMODE.EM_NORMAL)
                        {
                            for (int k = 0; k < nSum; k++)
                            {
                                if (k < nCount)
                                    frameitem = lMainData[k];
                                else
                                    frameitem = lFreeData[k - nCount];
                                nHandIndex = IsInHandProtocols(frameitem, nType);
                                if (nHandIndex < 0)
                                {
                                    handprotocol = new HandProtocolInfo();
                                    handprotocol.nHandProtocol = frameitem.nProtocol;
                                    handprotocol.nHandFlags = 0;
                                    handprotocol.nDesPort = frameitem.nDesPort;
                                    handprotocol.nSlaveIP = frameitem.nSlaveIP;
                                    handprotocol.nComType = nType;
                                    handprotocol.nHandTimes = 0;
                                    handprotocol.nFrameCount = 0;
                                    handprotocol.nCurStep = 0;
                                    m_HandProtocols.Add(handprotocol);
                                }
                            }
                        }
                    }
                    // Only entries of the current list type are processed. nIndex is shared across
                    // them, so each group's steps follow directly after the previous group's.
                    for (int j = 0; j < m_HandProtocols.Count; j++) //按顺序计算步骤,建链-》节点ip地址 》协议  *所以循环一次，j++
                    {
                        if (m_HandProtocols[j].nComType == nType)
                        {
                            handprotocol = m_HandProtocols[j];
                            if (handprotocol.nHandFlags > 0)
                            {
                                // Gives the group's first handshake frame with the same protocol
                                // and slave IP the step nIndex without advancing it, and keeps
                                // that step in nCurStep for later lookups.
                                for (int i = 0; i < nSum; i++)
                                {
                                    if (i < nCount)
                                        frameitem = lMainData[i];
                                    else
                                        frameitem = lFreeData[i - nCount];
                                    if (frameitem.nHandFlags > 0) // 帧常规步骤计算，建链在上面已经计算
                                    {
                                        if (handprotocol.nHandProtocol == frameitem.nProtocol && handprotocol.nSlaveIP == frameitem.nSlaveIP && handprotocol.nComType == nType)
                                        { //节点ip一致说明是建链
                                            frameitem.nStep = nIndex;
                                            m_HandProtocols[j].nCurStep = nIndex; // 保存结果，查询时使用
                                            break; //因为一个节点只有一帧握手包
                                        }
                                    }
                                }
                                // Numbers every handshake frame of the group consecutively from
                                // nIndex. The nHandFlags != 0 clause lets each of them past the
                                // status filter, so the frame marked above receives the same step
                                // again. Each numbered frame raises nFrameCount.
                                for (int i = 0; i < nSum; i++)
                                {
                                    if (i < nCount)
                                        frameitem = lMainData[i];
                                    else
                                        frameitem = lFreeData[i - nCount];
                                    if (frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK || frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nHandFlags != 0)
                                    {
                                        if (handprotocol.nHandProtocol == frameitem.nProtocol && handprotocol.nSlaveIP == frameitem.nSlaveIP && handprotocol.nComType == nType && frameitem.nHandFlags > 0) // 帧常规步骤计算，建链在上面已经计算
                                        {
                                            frameitem.nStep = nIndex;
                                            nIndex++;
                                            m_HandProtocols[j].nFrameCount += 1;
                                        }
                                    }
                                }
                                // Non-handshake frames of the same protocol and slave IP follow
                                // the handshake frames, except in listen mode. Worked example:
                                // with nIndex at 3, one handshake frame and two data frames get 3,
                                // 4 and 5, nFrameCount becomes 3, and the next group starts at 6.
                                for (int i = 0; i < nSum; i++)
                                {
                                    if (i < nCount)
                                        frameitem = lMainData[i];
                                    else
                                        frameitem = lFreeData[i - nCount];
                                    if (frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK || frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nHandFlags != 0)
                                    {
                                        if (handprotocol.nHandProtocol == frameitem.nProtocol && handprotocol.nSlaveIP == frameitem.nSlaveIP && handprotocol.nComType == nType && frameitem.nHandFlags == 0 && nMode != (int)EMODE.EM_LISTEN) // 帧常规步骤计算，建链在上面已经计算
                                        {
                                            frameitem.nStep = nIndex;
                                            nIndex++;
                                            m_HandProtocols[j].nFrameCount += 1;
                                        }
                                    }
                                }
                            }
                            else if (nMode == (int)EMODE.EM_NORMAL)//握手停止协议
                            {                               
                                for (int i = 0; i < nSum; i++)
                                {
                                    if (i < nCount)
                                        frameitem = lMainData[i];
                                    else
                                        frameitem = lFreeData[i - nCount];
                                    if (frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK || frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE)
                                    {
                                        if (handprotocol.nHandProtocol == frameitem.nProtocol && handprotocol.nSlaveIP == frameitem.nSlaveIP && frameitem.nDesPort == handprotocol.nDesPort && handprotocol.nComType == nType) // 帧常规步骤计算，建链在上面已经计算
                                        {
                                            frameitem.nStep = nIndex;
                                            nIndex++;
                                            m_HandProtocols[j].nFrameCount += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Total steps taken by all handshake groups of a list type, summed from nFrameCount.
        /// Callers add it to skip past those steps, so it is meaningful only after
        /// UpdateHandProtocols has rebuilt the collection.
        /// </summary>
        public static int GetHandProtocolsCount(int nType)
        {
            int nCount = 0;
            for (int i = 0; i < m_HandProtocols.Count; i++)
            {
                if (m_HandProtocols[i].nComType == nType)
                    nCount += m_HandProtocols[i].nFrameCount;
            }
            return nCount;
        }
        /// <summary>
        /// Returns the nFrameCount of the last entry matching both list type and protocol, not a
        /// sum over several entries, and 0 when none matches.
        /// </summary>
        public static int GetHandProtocolsNum(int nType, int nProtocol)
        {
            int nCount = 0;
            for (int i = 0; i < m_HandProtocols.Count; i++)
            {
                if (m_HandProtocols[i].nComType == nType)
                {
                    if (nProtocol == m_HandProtocols[i].nHandProtocol)
                        nCount = m_HandProtocols[i].nFrameCount;
                }
            }
            return nCount;
        }
        /// <summary>
        /// Counts frames with the given protocol in the main list of nType only; the paired free
        /// list is not included.
        /// </summary>
        public static int GetCurProtocolsCount(int nType,int nProtocol)
        {
            int nCount = 0;
            ObservableCollection<FrameDataItem> lMainData = new ObservableCollection<FrameDataItem>();
            lMainData = GetDataItem(nType);
            for (int i = 0; i < lMainData.Count; i++)
            {
                FrameDataItem frameitem = lMainData[i];
                if (frameitem.nProtocol == nProtocol)
                    nCount++;
            }
            return nCount;
        }
        /// <summary>
        /// Assigns nStep to every frame of the main and free lists and then to the local frame
        /// list. Handshake groups are numbered first, then the remaining frames are numbered either
        /// here, in two status passes, or by UpdateFrameSort for forward and listen channels and
        /// for serial ports in a non-zero mode.
        /// </summary>
        public static void UpdataDataStep()
        {
            int nIndex = 1;  //未知帧步骤编号
            int nMode = 0;
            int nRMode = 0;
            ObservableCollection<FrameDataItem> lMainData = new ObservableCollection<FrameDataItem>();
            ObservableCollection<FrameDataItem> lFreeData = new ObservableCollection<FrameDataItem>();
            // This must run first: GetHandProtocolsCount and IsInHandProtocols below read the
            // rebuilt m_HandProtocols.
            UpdateHandProtocols(); //更新握手类协议
            for (int nType = (int)ELISTTYPE.ELST_MAIN_COM1; nType <= (int)ELISTTYPE.ELST_MAIN_NET1; nType += 2)
            {
                switch (nType)
                {
                    case (int)ELISTTYPE.ELST_MAIN_COM1:
                    case (int)ELISTTYPE.ELST_MAIN_COM2:
                        lMainData = GetDataItem(nType);
                        lFreeData = GetDataItem(nType + 1);
                        // nMode takes serial port 0's mode and nRMode port 1's. m_CurCOMItem is
                        // left pointing at m_AllCOMItem[1], which other code reading that field
                        // will see.
                        m_CurCOMItem = m_AllCOMItem[0];
                        nMode = m_CurCOMItem.nMode;
                        m_CurCOMItem = m_AllCOMItem[1];
                        nRMode = m_CurCOMItem.nMode;
                        /* nListenMode 目前用来区分 前置机 规约分析工具  
                         （注意：还未用在计算时） */
                        int nListenMode = m_CurCOMItem.nListenMode;
                        break;
                    case (int)ELISTTYPE.ELST_MAIN_NET1:
                    case (int)ELISTTYPE.ELST_MAIN_NET2:
                        lMainData = GetDataItem(nType);
                        lFreeData = GetDataItem(nType + 1);
                        // Network lists leave nRMode as the serial branch set it; it is only
                        // compared when nType is COM1.
                        nMode = m_CurNetItem.nMode;
                        nListenMode = m_CurNetItem.nListenMode;
                        break;
                }
                // Both lists empty: nothing to number, and nIndex carries over unchanged.
                if (lMainData.Count == 0 && lFreeData.Count == 0)
                    continue;
                // The two serial ports are in different modes. Frames on a port in mode 0 are
                // numbered here and the rest by UpdateFrameSort. nIndex is not reset on this path.
                if (nType == (int)ELISTTYPE.ELST_MAIN_COM1 && nMode != nRMode)
                {
                    // Pass j numbers frames whose nStatus differs from j, plus OK free frames.
                    // Before the second pass nIndex jumps over the handshake steps; for example 2
                    // frames numbered 1 and 2 with a hand count of 3 make the second pass start at
                    // 6.
                    for (int j = 0; j < 2; j++)
                    {
                        if (j == 1)
                            nIndex += GetHandProtocolsCount(nType);
                        int i = 0;
                        for (i = 0; i < lMainData.Count; i++)
                        {
                            FrameDataItem frameitem = lMainData[i];
                            // nCOMType indexes m_AllCOMItem. Frames on a port with a non-zero mode
                            // are skipped here and left for UpdateFrameSort.
                            COMItem curcomitem = m_AllCOMItem[frameitem.nCOMType];
                            if (curcomitem.nMode != 0)
                                continue;
                            // Eligibility test, repeated in every numbering loop below and in
                            // UpdateFrameSort: the frame is in no handshake group, or its status
                            // is not EFS_NO and it is not an OK free frame.
                            if (IsInHandProtocols(frameitem, nType) < 0 ||
                                (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)))
                            {
                                // The first pass leaves out handshake frames and free frames, so
                                // these can only be numbered in the second pass.
                                if (!(j== 0 && (frameitem.nHandFlags > 0 ||
                                    frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE)))  // 协议握手帧 , 或者自由帧默认为握手功能帧   跳过
                                {                                    
                                    if (frameitem.nStatus != j || (frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE && frameitem.nStatus == (int)EFRAMESTATUS.EFS_OK))
                                    {
                                        frameitem.nStep = nIndex;
                                        nIndex++;
                                    }
                                }
                            }
                        }
                        // The free list is not filtered by port mode, so all its eligible frames
                        // are numbered on this path.
                        for (i = 0; i < lFreeData.Count; i++)
                        {
                            FrameDataItem frameitem = lFreeData[i];
                            if (IsInHandProtocols(frameitem, nType) < 0 ||
                                (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)))
                            {
                                if (j == (int)EHANDPROTOCOLFLAG.EHP_FALSE && (frameitem.nHandFlags > 0 ||
                                    frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE)) // 协议握手帧 , 或者自由帧默认为握手功能帧
                                    continue;
                                if (frameitem.nStatus != j || (frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE && frameitem.nStatus == (int)EFRAMESTATUS.EFS_OK))
                                {
                                    frameitem.nStep = nIndex;
                                    nIndex++;
                                }
                            }
                        }                       
                    }
                    // Passes the last step used; UpdateFrameSort adds the hand count plus one
                    // before continuing.
                    UpdateFrameSort(nType, nIndex - 1); //后面还有别的，这里就是一个初始索引
                }
                else
                {
                    // Every path except mixed serial modes restarts numbering at 1 for the list
                    // type.
                    nIndex = 1; //重新计算
                    switch (nMode) // 主站1工作模式
                    {
                        case (int)EMODE.EM_NORMAL:
                            // Normal mode runs the same two passes over all frames, without the
                            // port-mode filter.
                            for (int j = 0; j < 2; j++)
                            {
                                if (j == (int)EHANDPROTOCOLFLAG.EHP_TRUE)
                                    nIndex += GetHandProtocolsCount(nType);    //同上
                                int i = 0;
                                for (i = 0; i < lMainData.Count; i++) //串口时还没有计算完成
                                {
                                    FrameDataItem frameitem = lMainData[i];
                                    if (IsInHandProtocols(frameitem, nType) < 0 ||
                                (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)))
                                    {
                                        if (!(j == (int)EHANDPROTOCOLFLAG.EHP_FALSE && (frameitem.nHandFlags > 0 ||
                                            frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE))) // 协议握手帧 , 或者自由帧默认为握手功能帧
                                        {
                                            if (frameitem.nStatus != j || (frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE && frameitem.nStatus == (int)EFRAMESTATUS.EFS_OK))
                                            {
                                                frameitem.nStep = nIndex;
                                                nIndex++;
                                            }
                                        }
                                    }
                                }

                                for (i = 0; i < lFreeData.Count; i++)
                                {
                                    FrameDataItem frameitem = lFreeData[i];
                                    if (IsInHandProtocols(frameitem, nType) < 0 ||
                                (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)))
                                    {
                                        if (j == 0 && (frameitem.nHandFlags > 0 || frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE)) // 协议握手帧 , 或者自由帧默认为握手功能帧
                                            continue;
                                        if (frameitem.nStatus != j || (frameitem.nDataType == (int)EFRAMEDATATYPE.EFT_FREE && frameitem.nStatus == (int)EFRAMESTATUS.EFS_OK))
                                        {
                                            frameitem.nStep = nIndex;
                                            nIndex++;
                                        }
                                    }
                                }
                            }
                            break;
                        // Forward and listen channels are ordered entirely by UpdateFrameSort from
                        // 0, so their first step is the hand count plus one.
                        case (int)EMODE.EM_FORWORD:
                        case (int)EMODE.EM_LISTEN: // 转发  监听 ，  相同处理
                            UpdateFrameSort(nType, 0);
                            break;
                        default:
                            break;
                    }
                }
            }
            // The local frame list is numbered on its own from 1, in two status passes with no
            // handshake gap. Statuses 1, 0, 1 give the first and third frames steps 1 and 2, then
            // the second frame step 3.
            nIndex = 1;
            lMainData = m_LocatFrameData;
            for (int j = 0; j < 2; j++) //j 应该是等级，只用于2级，所以for循环仅用于简便代码。
            {
                for (int i = 0; i < lMainData.Count; i++)
                {
                    FrameDataItem frameitem = lMainData[i];
                    if (frameitem.nStatus != j)
                    {
                        frameitem.nStep = nIndex;
                        nIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Numbers non-handshake frames in key order, starting after nDataStep and the handshake
        /// steps. It copies main then free frames into one list, clears the steps of eligible
        /// frames, and repeatedly numbers the smallest unnumbered frame with its linked frames. The
        /// results are then copied back by position.
        /// </summary>
        public static void UpdateFrameSort(int nType, int nDataStep)
        {
            int nMinIndex = 0;
            int nIndex = 1;
            int nMode = 0;
            int nListenMode = 0;

            string s1 = "";
            string s2 = "";
            string s3 = "";
            string s4 = "";
            FrameDataItem frameitem, iter;
            ObservableCollection<FrameDataItem> lMainData = new ObservableCollection<FrameDataItem>();
            ObservableCollection<FrameDataItem> lFreeData = new ObservableCollection<FrameDataItem>();
            // Main frames come first and then free frames, so an index here is the combined index
            // used elsewhere; the copy-back at the end depends on this order.
            ObservableCollection<FrameDataItem> newFreeDataStep = new ObservableCollection<FrameDataItem>();
            lMainData = GetDataItem(nType);
            lFreeData = GetDataItem(nType + 1);
            // The resets test the same mode as the sort below: the frame's port on COM1, else the
            // network item.
            nMode = m_CurNetItem.nMode;
            for (int i = 0; i < lMainData.Count; i++)
            {
                frameitem = lMainData[i];
                newFreeDataStep.Add(frameitem);
                // On COM1, frames on a port in mode 0 keep the steps UpdataDataStep gave them. For
                // other frames, nMode becomes the frame's own port mode for the eligibility test.
                if (nType == (int)ELISTTYPE.ELST_MAIN_COM1)
                {
                    COMItem curcomitem = m_AllCOMItem[frameitem.nCOMType];
                    if (curcomitem.nMode == 0) //串口跳过接收区，后面会添加接收区
                        continue;
                    nMode = curcomitem.nMode;
                }
                if (IsInHandProtocols(frameitem, nType) < 0 ||
                                ((frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)) ||
                                  nMode == (int)EMODE.EM_LISTEN))
                {
                    // Only non-handshake frames are cleared, so the steps UpdateHandProtocols
                    // assigned to handshake frames survive.
                    if (frameitem.nHandFlags == (int)EHANDPROTOCOLFLAG.EHP_FALSE)
                    {
                        frameitem.nStep = 0;
                    }
                }
                    
            }

            for (int i = 0; i < lFreeData.Count; i++)
            {
                frameitem = lFreeData[i];
                newFreeDataStep.Add(frameitem);
                if (nType == (int)ELISTTYPE.ELST_MAIN_COM1)
                {
                    COMItem curcomitem = m_AllCOMItem[frameitem.nCOMType];
                    if (curcomitem.nMode == 0) //串口跳过接收区，后面会添加接收区
                        continue;
                    nMode = curcomitem.nMode;
                }
                if (IsInHandProtocols(frameitem, nType) < 0 ||
                                ((frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)) ||
                                  nMode == (int)EMODE.EM_LISTEN))
                {
                    if (frameitem.nHandFlags == (int)EHANDPROTOCOLFLAG.EHP_FALSE)
                    {
                        frameitem.nStep = 0;

                    }
                }
            }

            nMinIndex = 0;
            int j = 0;
            // COM1 sorts each of its two serial ports separately; network lists have a single
            // channel.
            if (nType == (int)ELISTTYPE.ELST_MAIN_COM1)
                j = 2;
            else
                j = 1;
            // Worked example: called with 4 and a hand count of 2, the first step assigned here is
            // 7.
            nDataStep += GetHandProtocolsCount(nType) + 1; //握手对话的扫描 
            for (int i = 0; i < j; i++)
            {
                if (nType == (int)ELISTTYPE.ELST_MAIN_COM1)
                {
                    COMItem curcomitem = m_AllCOMItem[i];
                    // A port in mode 0 was already numbered by UpdataDataStep, so it is not sorted
                    // again.
                    if (curcomitem.nMode == 0) //对于接收区，会跳过循环
                        continue;
                    nMode = curcomitem.nMode;
                    nListenMode = curcomitem.nListenMode;
                }
                else
                {
                    nMode = m_CurNetItem.nMode;
                    nListenMode = m_CurNetItem.nListenMode;
                }
                // Each round picks the unnumbered frame with the smallest key and numbers it with
                // its linked frames. Rounds run for each eligible non-handshake frame, which is
                // enough to number them all. A round that finds none does nothing.
                for (int m = 0; m < newFreeDataStep.Count; m++)
                {
                    frameitem = newFreeDataStep[m];
                    if (frameitem.nHandFlags > 0)
                        continue; // 握手类协议跳过 ，已经计算完 nStep 
                    if (IsInHandProtocols(frameitem, nType) < 0 ||
                                  (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)) ||
                                  nMode == (int)EMODE.EM_LISTEN)
                    {
                        // Finds the first eligible unnumbered frame (on port i when sorting COM1)
                        // as the starting candidate for the minimum.
                        for (nIndex = 0; nIndex < newFreeDataStep.Count; nIndex++)
                        {
                            frameitem = newFreeDataStep[nIndex];
                            if (nType == (int)ELISTTYPE.ELST_MAIN_COM1 && j == 2 && i != frameitem.nCOMType)
                                continue;
                            if (!(IsInHandProtocols(frameitem, nType) < 0 ||
                                  (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                  (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)) ||
                                  nMode == (int)EMODE.EM_LISTEN))
                                continue;
                            if (frameitem.nStep == (int)EFRAMESTEPDEF.EFSD_NONE)
                            {
                                nMinIndex = nIndex;
                                for (int n = 0; n < newFreeDataStep.Count; n++)
                                {
                                    iter = newFreeDataStep[n];
                                    if (iter.nHandFlags > 0)
                                        continue; // 因为已经计算完毕
                                    if (!(IsInHandProtocols(frameitem, nType) < 0 ||
                                          (frameitem.nStatus != (int)EFRAMESTATUS.EFS_NO &&
                                          (frameitem.nDataType != (int)EFRAMEDATATYPE.EFT_FREE || frameitem.nStatus != (int)EFRAMESTATUS.EFS_OK)) ||
                                          nMode == (int)EMODE.EM_LISTEN))
                                        continue;
                                    if (nType == (int)ELISTTYPE.ELST_MAIN_COM1 && j == 2 && i != iter.nCOMType)
                                        continue;
                                    if (n != nMinIndex && (iter.nStep == (int)EFRAMESTEPDEF.EFSD_NONE)) //不是相同，并且 未计算
                                    {
                                        // Listen mode orders by send start, send end, receive
                                        // start, then receive end. A later frame replaces the
                                        // candidate only when the candidate is greater, so ties
                                        // keep the earlier frame. These are string comparisons, so
                                        // "9" sorts after "10".
                                        if (nMode == (int)EMODE.EM_LISTEN) //监听使用开始数据域排序
                                        {
                                            if (frameitem.sDataTop.CompareTo(iter.sDataTop) > 0)
                                            {
                                                nMinIndex = n;
                                                frameitem = newFreeDataStep[nMinIndex];
                                            }
                                            else
                                            {
                                                if (frameitem.sDataTop.CompareTo(iter.sDataTop) == 0)
                                                {
                                                    if (frameitem.sDataEnd.CompareTo(iter.sDataEnd) > 0)
                                                    {
                                                        nMinIndex = n;
                                                        frameitem = newFreeDataStep[nMinIndex];
                                                    }
                                                    else if (frameitem.sDataEnd.CompareTo(iter.sDataEnd) == 0)
                                                    {
                                                        if (frameitem.sRcvDataTop.CompareTo(iter.sRcvDataTop) > 0)
                                                        {
                                                            nMinIndex = n;
                                                            frameitem = newFreeDataStep[nMinIndex];
                                                        }
                                                        else if (frameitem.sRcvDataTop.CompareTo(iter.sRcvDataTop) == 0)
                                                        {
                                                            if(frameitem.sRcvDataEnd.CompareTo(iter.sRcvDataEnd) > 0)
                                                            {
                                                                nMinIndex = n;
                                                                frameitem = newFreeDataStep[nMinIndex];
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The key pair is chosen from the current candidate's
                                            // status: OK or initiative listen uses the send start
                                            // and end, otherwise the receive start and end. It is
                                            // chosen again at each comparison as the candidate
                                            // changes.
                                            if (frameitem.nStatus == (int)EFRAMESTATUS.EFS_OK || nListenMode == (int)ELISTENMODE.ELSM_INITIATIVE)
                                            {
                                                s1 = frameitem.sDataTop;
                                                s3 = frameitem.sDataEnd;
                                                s2 = iter.sDataTop;
                                                s4 = iter.sDataEnd;
                                            }
                                            else
                                            {
                                                s1 = frameitem.sRcvDataTop;
                                                s3 = frameitem.sRcvDataEnd;
                                                s2 = iter.sRcvDataTop;
                                                s4 = iter.sRcvDataEnd;
                                            }
                                            if (s1.CompareTo(s2) > 0)
                                            {
                                                nMinIndex = n;
                                                frameitem = newFreeDataStep[nMinIndex];
                                            }
                                            else
                                            {
                                                if (s1.CompareTo(s2) == 0)
                                                {
                                                    if (s3.CompareTo(s4) > 0)
                                                    {
                                                        nMinIndex = n;
                                                        frameitem = newFreeDataStep[nMinIndex];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }

                        // nIndex below the count means an unnumbered candidate was found;
                        // otherwise this round assigns nothing.
                        if (nIndex < newFreeDataStep.Count)
                        {
                            frameitem.nStep = nDataStep;
                            nDataStep++;
                            // nFrameFlags >> 8 is the size of the linked group, and the frames
                            // right after the candidate in combined order take the next steps. For
                            // example, 0x0300 gives the candidate and the next two frames steps n,
                            // n+1 and n+2.
                            for (int k = 1; k < (frameitem.nFrameFlags >> 8); k++)  //连同帧
                            {
                                frameitem = newFreeDataStep[nMinIndex + k];
                                frameitem.nStep = nDataStep;
                                nDataStep++;
                            }
                        }
                    }
                }
            }

            //将步骤排序集合覆盖原有数据
            for (int i = 0; i < lMainData.Count; i++)
            {
                // Copy-back by position: main frame i takes newFreeDataStep[i], and free frame i
                // takes the entry offset by the main count.
                iter = lMainData[i];
                FrameDataItem newiter = newFreeDataStep[i];

                iter.nStep = newiter.nStep;
            }
            for (int i = 0; i < lFreeData.Count; i++)
            {
                iter = lFreeData[i];
                FrameDataItem newiter = newFreeDataStep[i + lMainData.Count];

                iter.nStep = newiter.nStep;

            }


        }
        #endregion

        #region 位置帧类型检测
        /// <summary>
        /// Checks that each frame's send and acknowledge attribute numbers form a gap-free run from
        /// 0, with at most one check field and at most one array field. It sets nErrorFlag on each
        /// bad frame and returns false if any frame fails. A frame that fails several tests keeps
        /// only the last code set.
        /// </summary>
        public static Boolean CheckFreeFrameData()
        {
            int nMode = 0;
            int nListenMode = 0;
            int nMaxAttrNum = 0;
            int nResNum = 0;
            int nEcsNum = 0;
            Boolean bIsOK = true;
            ObservableCollection<FrameDataItem> datas = new ObservableCollection<FrameDataItem>();
            // Walks the list types from ELST_MAIN_COM2 to ELST_MAIN_NET2 in steps of two.
            for (int nType = (int)ELISTTYPE.ELST_MAIN_COM2; nType <= (int)ELISTTYPE.ELST_MAIN_NET2; nType += 2)
            {
                switch (nType)
                {
                    case (int)ELISTTYPE.ELST_MAIN_COM1:
                    case (int)ELISTTYPE.ELST_MAIN_COM2:
                        nMode = m_CurCOMItem.nMode;
                        nListenMode = m_CurCOMItem.nListenMode;
                        break;
                    case (int)ELISTTYPE.ELST_MAIN_NET1:
                    case (int)ELISTTYPE.ELST_MAIN_NET2: // 目前没有多通道
                        nMode = m_CurNetItem.nMode;
                        nListenMode = m_CurNetItem.nListenMode;
                        break;
                }
                datas = GetDataItem(nType);
                for (int i = 0; i < datas.Count; i++)
                {
                    FrameDataItem iter = datas[i];
                    nEcsNum = 0;
                    nResNum = 0;
                    nMaxAttrNum = 0;
                    // The flag is cleared first so it reflects only this check.
                    iter.nErrorFlag = 0;
                    // Serial frames use their own port's mode. m_CurCOMItem is left pointing at
                    // the port of the last serial frame checked.
                    if (nType <= (int)ELISTTYPE.ELST_MAIN_COM2)
                    {
                        m_CurCOMItem = m_AllCOMItem[iter.nCOMType];
                        nMode = m_CurCOMItem.nMode;
                        nListenMode = m_CurCOMItem.nListenMode;
                    }
                    // 接收检查发送，发送检查接收
                    if (nMode < (int)EMODE.EM_FORWORD ||
                                (nMode == (int)EMODE.EM_FORWORD &&
                                iter.nStatus == (int)EFRAMESTATUS.EFS_OK && nListenMode == (int)ELISTENMODE.ELSM_PASSIVE || nListenMode == (int)ELISTENMODE.ELSM_INITIATIVE))
                    {
                        // The send check runs below forward mode, or in forward mode with OK
                        // status and passive listen. Because && binds tighter than ||, initiative
                        // listen enables it alone. nMaxAttrNum becomes the largest attribute
                        // number plus one.
                        for (int k = 0; k < iter.lSendAttr.Count; k++)
                        {
                            DataInfo attr = iter.lSendAttr[k];
                            if (nMaxAttrNum <= attr.nAttrNum)
                                nMaxAttrNum = attr.nAttrNum + 1; //属性范围不是0和1，所以最大值可以限定自由帧最大属性范围
                        }
                        // Distinct numbers 0 to n-1 give exactly Count, so a gap shows as a larger
                        // value: attributes 0, 1, 3 give 4, which exceeds 3. An empty list gives
                        // 0. Both cases flag the frame, and continue skips its receive check.
                        if (nMaxAttrNum == 0 || nMaxAttrNum > iter.lSendAttr.Count) //nMaxAttrNum == 0 可能不太合适，ECC是 = 0
                        {
                            iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_SENDATTRNONMAX;
                            bIsOK = false;
                            continue;
                        }
                        else
                        {
                            // Every number below nMaxAttrNum needs an entry. The first entry found
                            // for each number is counted as a check-field start or an array start.
                            for (int r = 0; r < nMaxAttrNum; r++)
                            {
                                int j = 0;
                                for (j = 0; j < iter.lSendAttr.Count; j++)
                                {
                                    DataInfo infoattr = iter.lSendAttr[j];
                                    if (r == infoattr.nAttrNum)
                                    {

                                        if (infoattr.nFrameType == (int)EFRAMETYPE.EFT_FUNC && infoattr.nAttrNum == infoattr.nStartAttrNum)
                                        {
                                            nEcsNum += 1;
                                            break;
                                        }
                                        else if (infoattr.nFrameType == (int)EFRAMETYPE.EFT_ARRAY && infoattr.nAttrNum == infoattr.nStartAttrNum)
                                        {
                                            nResNum += 1;
                                            break;
                                        }
                                        else
                                            break;
                                    }
                                }

                                // A missing number flags the frame but checking goes on, so a
                                // later test may overwrite this code.
                                if (j == iter.lSendAttr.Count)
                                {
                                    iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_SENDATTRLESS;
                                    bIsOK = false;
                                }
                            }
                            // More than one check field on the send side ends this frame's checks,
                            // skipping the receive side.
                            if (nEcsNum > 1) //已经在EBOX中通过纠正方式保证最多一个校验属性存在
                            {
                                iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_ECCATTRNUMERR;
                                bIsOK = false;
                                continue;
                            }

                        }
                    }
                    //对串口进行修补，因为打开监听模式依然是 模式==1， 监听状态0/1 ，监听方式1/2 

                    if (nMode < (int)EMODE.EM_FORWORD ||
                                (nMode == (int)EMODE.EM_FORWORD &&
                                iter.nStatus == (int)EFRAMESTATUS.EFS_NO && nListenMode == (int)ELISTENMODE.ELSM_PASSIVE || nListenMode == (int)ELISTENMODE.ELSM_INITIATIVE))
                    //备注：监听工作的主要功能是解析主\从站正确接完的数据，另一个功能是从机帮助主机应答 (只为完成通约定义的功能)，
                    //这种情况下被监听的协议不会在从机监听口上显示
                    {
                        // The receive check runs below forward mode, or in forward mode with
                        // EFS_NO status and passive listen, or with initiative listen. nResNum is
                        // not cleared here, so array starts from the send list still count.
                        nMaxAttrNum = 0;
                        nEcsNum = 0;
                        for (int k = 0; k < iter.lAckAttr.Count; k++)
                        {
                            DataInfo attr = iter.lAckAttr[k];
                            if (nMaxAttrNum <= attr.nAttrNum)
                                nMaxAttrNum = attr.nAttrNum + 1;
                        }
                        // The same gap rule applies as on the send side, but without continue, so
                        // nothing further runs for this frame after the flag.
                        if (nMaxAttrNum == 0 || nMaxAttrNum > iter.lAckAttr.Count)
                        {
                            iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_RCVATTRNONMAX;
                            bIsOK = false;
                        }
                        else
                        {
                            for (int r = 0; r < nMaxAttrNum; r++)
                            {
                                int j = 0;
                                for (j = 0; j < iter.lAckAttr.Count; j++)
                                {
                                    DataInfo infoattr = iter.lAckAttr[j];
                                    if (r == infoattr.nAttrNum)
                                    {
                                        if (infoattr.nFrameType == (int)EFRAMETYPE.EFT_FUNC && infoattr.nAttrNum == infoattr.nStartAttrNum)
                                        {
                                            nEcsNum += 1;
                                            break;
                                        }
                                        else if (infoattr.nFrameType == (int)EFRAMETYPE.EFT_ARRAY && infoattr.nAttrNum == infoattr.nStartAttrNum)
                                        {
                                            nResNum += 1;
                                            break;
                                        }
                                        else
                                            break;
                                    }
                                }
                                if (j == iter.lAckAttr.Count)
                                {
                                    iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_RCVATTRLESS;
                                    bIsOK = false;
                                }
                            }
                            // A duplicate check field is reported ahead of a duplicate array. More
                            // than one array start, counted over both lists, sets
                            // EREE_SENDATTRNUMERR.
                            if (nEcsNum > 1) //已经在EBOX中通过纠正方式保证最多一个校验属性存在
                            {
                                iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_RCVECCATTRNUMERR;
                                bIsOK = false;
                            }
                            else if (nResNum > 1) //信息域不能是自由帧
                            {
                                iter.nErrorFlag = (int)EFRAMERLEUSERR.EREE_SENDATTRNUMERR;
                                bIsOK = false;
                            }
                        }
                    }
                }
            }
            // true only when no frame in any walked list was flagged.
            return bIsOK;
        }
        #endregion
    }
}
